/// <summary>
/// Item kinds, with -1 for an unknown item; EventUseItem logs their names.
/// </summary>
public enum EItemType
{
    Item_Unknown = -1,
    Item_Undo = 0,
    Item_Constructor = 1,
    Item_Cleaner = 2,
    Item_Vaccine = 3,
    Item_Hammer = 4,
    Item_Heart = 5,
    Item_All = 6,
}

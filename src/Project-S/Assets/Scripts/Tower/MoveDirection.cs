/// <summary>
/// Four directions plus Unknown, which is zero and so the default.
/// </summary>
public enum MoveDirection
{
    Unknown,
    Right,
    Top,
    Left,
    Bottom,
}

/*
 * Component whose turn countdown restarts at the configured value on every enable, with both child
 * visuals hidden; callers step it down with DecreaseHP and switch the visuals between the
 * in-progress and the completed object.
 */
using UnityEngine;

//The wrecked-building block (value 0): it counts down turns, shows the rebuilding, then TileManager clears it.
public class DestoryBuildingBlock : MonoBehaviour
{
    public GameObject buildingAnimationObject;
    public GameObject completeBuildingObject;

    int towerTurnHP;

    public int TowerTurnHP { get { return towerTurnHP; } }

    void OnEnable()
    {
        towerTurnHP = Config.DESTORY_TOWER_RESTORE_TURNS;
        SetChildActive(buildingAnimationObject, false);
        SetChildActive(completeBuildingObject, false);
    }

    public void DecreaseHP()
    {
        towerTurnHP--;
    }

    public void ShowBuildingAnimationObject()
    {
        SetChildActive(buildingAnimationObject, true);
        SetChildActive(completeBuildingObject, false);
    }

    public void CompleteBuildingObject()
    {
        SetChildActive(buildingAnimationObject, false);
        SetChildActive(completeBuildingObject, true);
    }

    /// <summary>
    /// Either child may be left unassigned; a null one is skipped instead of throwing.
    /// </summary>
    void SetChildActive(GameObject child, bool active)
    {
        if (child != null)
        {
            child.SetActive(active);
        }
    }
}

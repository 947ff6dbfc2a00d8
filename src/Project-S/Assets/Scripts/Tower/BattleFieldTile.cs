/*
 * Tile component holding its grid coordinate and the zombies registered on it; AddZombie skips
 * duplicates, so one RemoveZombie clears a zombie.
 */
using System.Collections.Generic;
using UnityEngine;

//One square of the road around the board: remembers the zombies standing on it.
public class BattleFieldTile : MonoBehaviour
{
    [SerializeField] Vector2 coord;

    List<Zombie> zombieList = new List<Zombie>();

    public Vector2 Coord { get { return coord; } }
    /// <summary>
    /// The live list, not a copy: a caller's changes alter this tile's zombies.
    /// </summary>
    public List<Zombie> Zombies { get { return zombieList; } }

    public void SetCoord(int col, int row)
    {
        this.coord = new Vector2(col, row);
    }

    public void AddZombie(Zombie zombie)
    {
        if (!zombieList.Contains(zombie))
        {
            zombieList.Add(zombie);
        }
    }

    public void RemoveZombie(Zombie zombie)
    {
        zombieList.Remove(zombie);
    }

    public void ClearAllZombie()
    {
        zombieList.Clear();
    }
}

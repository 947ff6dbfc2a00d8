/*
 * Keeps a static, scene-wide registry of move-way objects keyed by GameObject name, and hides
 * their child waypoints at startup. Lookups go through Get, and GetAllPoints flattens every
 * registered way's children into one list, which the camera fit uses. Because the dictionary is
 * static, entries are removed in OnDestroy.
 */
using UnityEngine;
using System.Collections.Generic;

public class MoveWay : MonoBehaviour
{
    static Dictionary<string, MoveWay> moveWayDict = new Dictionary<string, MoveWay>();

    void Awake()
    {
        if (moveWayDict == null)
        {
            moveWayDict = new Dictionary<string, MoveWay>();
        }

        // The first object with a given name wins; later objects with the same name are not
        // registered.
        if (!moveWayDict.ContainsKey(this.name))
        {
            moveWayDict.Add(this.name, this);
        }

        for (int i = 0; i < this.transform.childCount; i++)
        {
            Transform child = this.transform.GetChild(i);
            child.gameObject.SetActive(false);
        }
    }

    public static MoveWay Get(string name)
    {
        if (moveWayDict.ContainsKey(name))
            return moveWayDict[name];
        else
            return null;
    }
    
    void OnDestroy()
    {
        // Removes the entry only if this instance is the registered one, so destroying a
        // same-named duplicate leaves the original in place.
        if (Get(this.name) == this)
            moveWayDict.Remove(this.name);
    }

    /// <summary>
    /// Returns a new list of every child of every registered way, in dictionary order and then
    /// child order; the children may be inactive.
    /// </summary>
    public static List<GameObject> GetAllPoints()
    {
        List<GameObject> points = new List<GameObject>();
        foreach(var mv in moveWayDict.Values)
        {
            for(int i = 0; i < mv.transform.childCount; i++)
            {
                Transform child = mv.transform.GetChild(i);
                points.Add(child.gameObject);
            }
        }
        return points;
    }
}

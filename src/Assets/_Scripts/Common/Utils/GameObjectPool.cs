/*
 * Recycles GameObjects through static queues keyed by name instead of creating and destroying
 * them. Instantiate reuses a queued instance for the prefab's name or clones the prefab and gives
 * the clone that name. Destroy deactivates and enqueues objects whose name matches a pool and
 * truly destroys the rest. A second map caches components per object for the generic Instantiate.
 * Clear destroys everything queued and empties both maps.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System;

public class GameObjectPool
{
    // Store pool in dictionary, prefab name as string & value as pool of GameObjects
    private static Dictionary <string, Queue <GameObject>> _pools;
    // ComponentDict
    private static Dictionary<GameObject, Dictionary<Type, Component>> _componentDict;

    /// <summary>
    /// Built lazily on first access, so the pool needs no setup call.
    /// </summary>
    private static Dictionary<string, Queue<GameObject>> _Pools
    {
        get
        {
            if (_pools == null)
            {
                _pools = new Dictionary<string, Queue<GameObject>>();
            }
            return _pools;
        }
    }

    private static Dictionary<GameObject, Dictionary<Type, Component>> ComponentDict
    {
        get
        {
            if (_componentDict == null)
            {
                _componentDict = new Dictionary<GameObject, Dictionary<Type, Component>>();
            }
            return _componentDict;
        }
    }


    public static GameObject Instantiate (GameObject prefab, Vector3 position, Quaternion rotation)
    {
        // Find the correct pool by prefab name
        Queue <GameObject> pool = null;
        if (_Pools.ContainsKey(prefab.name))
        {
            pool = _Pools[prefab.name];
        } else {
            // If a pool doesn't exist, create one
            pool = new Queue <GameObject>();
            _Pools[prefab.name] = pool;
        }

        GameObject pooled = null;
        // Find an inactive instance in the pool
        while (pooled == null && pool.Count > 0) {
            // Active and return the first inactive instance in the pool
            pooled = pool.Dequeue();
        }

        if (pooled != null) {
            pooled.SetActive(true);
        } else
        {
            // No active instance found in the pool, a new instance is instantiated.
            pooled = GameObject.Instantiate(prefab) as GameObject;
            // Renaming drops Unity's "(Clone)" suffix; Destroy depends on the name matching the
            // pool key.
            pooled.name = prefab.name;            
        }
        pooled.transform.position = position;
        pooled.transform.rotation = rotation;
        return pooled;
    }

    public static GameObject Instantiate (GameObject prefab)
    {
        return Instantiate (prefab, Vector3.zero, Quaternion.identity);
    }

    public static T Instantiate<T> (GameObject prefab) where T : Component
    {
        GameObject pooledObj = Instantiate(prefab);

        if(!ComponentDict.ContainsKey(pooledObj))
        {
            Dictionary<Type, Component> comDict = new Dictionary<Type, Component>();
            // _componentDict is non-null here because the ComponentDict access just above created
            // it.
            _componentDict.Add(pooledObj, comDict);
        }

        Dictionary<Type, Component> compDict = _componentDict[pooledObj];
        if(!compDict.ContainsKey(typeof(T)))
        {
            // The GetComponent result is cached even when it is null, so an object lacking T logs
            // the error on every later call.
            compDict.Add(typeof(T), pooledObj.GetComponent<T>());
        }

        T comp = compDict[typeof(T)] as T;
        if(comp == null)
        {
            Debug.LogError("is not contain Componet : " + typeof(T));
            return null;
        }
        return comp;
    }

    public static void Destroy (GameObject pooled)
    {
        // If pooling, deactivate instead of destroying

        if (_Pools.ContainsKey(pooled.name)) {
            Queue <GameObject> pool = _Pools[pooled.name];
            // Already queued means already released; returning keeps a double Destroy from
            // enqueuing it twice.
            if(pool.Contains(pooled))
                return;

            pooled.SetActive(false);
            pool.Enqueue(pooled);
        } else {
            // Objects whose name matches no pool key are destroyed outright.
            UnityEngine.Object.Destroy (pooled);
        }
    }

    public static void Clear ()
    {
        foreach (Queue <GameObject> pool in _Pools.Values) {
            while (pool.Count > 0) {
                GameObject pooled = pool.Dequeue();
                if (pooled != null) {
                    UnityEngine.Object.Destroy (pooled);
                }
            }
        }
        _Pools.Clear();
        ComponentDict.Clear();
    }
}

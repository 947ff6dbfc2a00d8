/*
 * Lazily supplies the scene's one T: an active T found in the scene, else a new GameObject given
 * one, then cached.
 */
using UnityEngine;

public class SceneSingleton<T> : MonoBehaviour where T : MonoBehaviour
{
    static T instance;

    public static T Instance
    {
        get
        {
            // Unity's null check is also true for a destroyed instance, so a new lookup follows.
            if (instance == null)
            {
                instance = FindObjectOfType<T>();
                if (instance == null)
                {
                    // Added while inactive so that Instance is set before T's Awake runs.
                    GameObject go = new GameObject(typeof(T).Name);
                    go.SetActive(false);
                    instance = go.AddComponent<T>();
                    go.SetActive(true);
                }
            }
            return instance;
        }
    }
}

/*
 * Each time the object is enabled, it waits duration seconds and then hands itself back to
 * GameObjectPool.Destroy, so pooled effects recycle themselves.
 */
using UnityEngine;
using System.Collections;

public class AutoDestoryEffect : MonoBehaviour
{
    public float duration = 1.0f;

    // Use this for initialization
    void Start ()
    {
    }
    // Update is called once per frame
    void Update ()
    {
    
    }
    
    #region Mono	
    void OnEnable()
    {
        System.Func<IEnumerator> updateFunc = CheckAutoDestory;
        // Stopping by name first means a re-enable restarts the countdown rather than running two
        // timers.
        StopCoroutine(updateFunc.Method.Name);
        StartCoroutine(updateFunc.Method.Name);

    }

    #endregion
       
    #region AutoDestory
    IEnumerator CheckAutoDestory()
    {
        yield return new WaitForSeconds(duration);

        GameObjectPool.Destroy(gameObject);
    }
    #endregion
}

/*
 * Of all enabled BackKeys, only the one enabled last reacts to Escape, by sending methodName to
 * target via SendMessage. Because OnDisable removes it from the list, Escape goes back to the one
 * enabled before.
 */
using UnityEngine;
using System.Collections.Generic;

public class BackKey : MonoBehaviour
{
    public MonoBehaviour target;
    public string methodName;

    public static List<BackKey> backKeyList = new List<BackKey>(); // 이 인스턴스는 다른 class에서 사용할 것

    void OnEnable()
    {
        backKeyList.Add(this);
    }

    void OnDisable()
    {
        backKeyList.Remove(this);
    }

    void Update()
    {
        if(backKeyList[backKeyList.Count-1] == this)
        {
            if(Input.GetKeyDown(KeyCode.Escape))
            {
                BackKeyAction();
            }
        }
    }

    void BackKeyAction()
    {
        if (target != null && !string.IsNullOrEmpty(methodName))
        {
            target.SendMessage(methodName);
        }
    }
}

// Stand-in for NGUI's UIRoot: lists the enabled roots; the UI is as tall as the screen.
using System.Collections.Generic;
using UnityEngine;

public class UIRoot : MonoBehaviour
{
	public static List<UIRoot> list = new List<UIRoot>();

	public int activeHeight { get { return Screen.height; } }

	void OnEnable()
	{
		list.RemoveAll(r => r == null);
		list.Add(this);
	}

	void OnDisable()
	{
		list.Remove(this);
	}
}

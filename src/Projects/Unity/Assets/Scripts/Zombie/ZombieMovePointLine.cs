/*
 * In both editor and play mode, draws a debug line each frame between consecutive objects in list,
 * so 4 points give 3 segments and an empty or single-item list draws nothing.
 */
using UnityEngine;
using System.Collections.Generic;

[ExecuteInEditMode]
public class ZombieMovePointLine : MonoBehaviour 
{
	public List<GameObject> list;
	// Update is called once per frame
	void Update () 
	{
		for(int i = 0; i < list.Count -1; i++)
		{
			GameObject startPos = list[i];
			GameObject targetPos = list[i+1];
			Debug.DrawLine(startPos.transform.position, targetPos.transform.position);
		}
	}
}

// Stand-in for NGUI's UIButton: holds the click delegates; enabled while its collider is.
using System.Collections.Generic;
using UnityEngine;

public class UIButton : UIButtonColor
{
	public List<EventDelegate> onClick = new List<EventDelegate>();

	public new bool isEnabled
	{
		get
		{
			BoxCollider col = GetComponent<BoxCollider>();
			return col == null || col.enabled;
		}
	}
}

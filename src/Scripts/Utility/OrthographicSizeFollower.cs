/*
 * Each LateUpdate, in edit mode too, scales this object uniformly by the camera's orthographic
 * size unless that size is zero.
 */
using UnityEngine;

[ExecuteInEditMode]
public class OrthographicSizeFollower : MonoBehaviour 
{
	public Camera camera;

	void LateUpdate ()
	{
		if(camera != null)
		{
			if(camera.orthographicSize != 0)
			{
				this.transform.localScale = Vector3.one * camera.orthographicSize;
			}
		}
	}
}

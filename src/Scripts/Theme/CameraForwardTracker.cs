using UnityEngine;

/// <summary>
/// Turns this object every frame so its forward axis points at the assigned camera.
/// </summary>
public class CameraForwardTracker : MonoBehaviour
{
	public Camera mainCamera;

	// Use this for initialization
	void Start ()
	{
		
	}
	
	// Update is called once per frame
	void Update ()
	{
		if(mainCamera != null)
		{
			Vector3 direction = mainCamera.transform.position - this.gameObject.transform.position;
			direction.Normalize();
			this.gameObject.transform.forward = direction;
		}
	}
}

using UnityEngine;

public class PinchZoom : MonoBehaviour
{
	public Camera camera;

	public UIScrollView scrollView;

	public float perspectiveZoomSpeed = 0.5f;        // The rate of change of the field of view in perspective mode.
	public float orthoZoomSpeed = 0.5f;        // The rate of change of the orthographic size in orthographic mode.
	

	void Update()
	{
		// If there are two touches on the device...
		if (Input.touchCount == 2)
		{
			// Store both touches.
			Touch touchZero = Input.GetTouch(0);
			Touch touchOne = Input.GetTouch(1);
			
			// Find the position in the previous frame of each touch.
			Vector2 touchZeroPrevPos = touchZero.position - touchZero.deltaPosition;
			Vector2 touchOnePrevPos = touchOne.position - touchOne.deltaPosition;
			
			// Find the magnitude of the vector (the distance) between the touches in each frame.
			float prevTouchDeltaMag = (touchZeroPrevPos - touchOnePrevPos).magnitude;
			float touchDeltaMag = (touchZero.position - touchOne.position).magnitude;
			
			// Find the difference in the distances between each frame.
			float deltaMagnitudeDiff = prevTouchDeltaMag - touchDeltaMag;
			
			if (camera.orthographic)
			{
				camera.orthographicSize += deltaMagnitudeDiff * orthoZoomSpeed;
				// Orthographic size is held between 0.5 and 1.5.
				camera.orthographicSize = Mathf.Max(camera.orthographicSize, 0.5f);
				camera.orthographicSize = Mathf.Min(camera.orthographicSize, 1.5f);
			}
			else
			{
				camera.fieldOfView += deltaMagnitudeDiff * perspectiveZoomSpeed;
				camera.fieldOfView = Mathf.Clamp(camera.fieldOfView, 0.1f, 179.9f);
			}

			// Scrolling is off while two fingers touch and on again otherwise, so a pinch does not
			// also drag the view.
			if(scrollView != null && scrollView.enabled == true)
			{
				scrollView.enabled = false;
			}
		}
		else if(scrollView != null && scrollView.enabled == false)
		{
			scrollView.enabled = true;
		}
	}
}

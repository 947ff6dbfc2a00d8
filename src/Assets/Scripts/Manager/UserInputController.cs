/*
 * Turns mouse button 0 into input events: a press reports Touched with the press position, and the
 * release reports DragEnded with the press-to-release vector if it is at least minDragDistance
 * long.
 */
using UnityEngine;

public class UserInputController : SceneSingleton<UserInputController>
{
	public enum EDragStatus
	{
		Touched,
		DragEnded
	}

	public delegate void UserInputEvent(EDragStatus status, Vector3 vecDirection);

	public event UserInputEvent eventDeleage;

	// shorter moves (in pixels) count as a tap, not a swipe
	public float minDragDistance = 20f;

	private bool pressed = false;
	private Vector3 pressPosition;

	void Update()
	{
		if (Input.GetMouseButtonDown(0))
		{
			pressed = true;
			pressPosition = Input.mousePosition;

			if (eventDeleage != null)
			{
				eventDeleage(EDragStatus.Touched, pressPosition);
			}
		}

		if (pressed && Input.GetMouseButtonUp(0))
		{
			pressed = false;
			// Example: a press at (100,100) and release at (110,105) give a length of about 11.2,
			// under 20, so no DragEnded is sent.
			Vector3 vecDirection = Input.mousePosition - pressPosition;

			if (vecDirection.magnitude >= minDragDistance && eventDeleage != null)
			{
				eventDeleage(EDragStatus.DragEnded, vecDirection);
			}
		}
	}
}

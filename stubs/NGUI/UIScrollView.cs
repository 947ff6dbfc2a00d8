// Stand-in for NGUI's UIScrollView: a drag moves its panel's clip offset within the content, then it stops.
using UnityEngine;

public class UIScrollView : MonoBehaviour
{
	public delegate void OnDragNotification();

	public OnDragNotification onStoppedMoving;
	public OnDragNotification onMomentumMove;

	// how far the content reaches past the view (the scene's layout)
	internal float contentOverflow;

	// A finger drag of dx pixels: the content follows the finger, the view moves the other way.
	internal void Drag(float dx)
	{
		UIPanel panel = GetComponent<UIPanel>();
		panel.clipOffset = new Vector2(Mathf.Clamp(panel.clipOffset.x - dx, 0f, contentOverflow), panel.clipOffset.y);
		if (onStoppedMoving != null) onStoppedMoving();
	}
}

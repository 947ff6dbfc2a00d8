// Stand-in for NGUI's UIPanel: keeps alpha and the clip offset.
using UnityEngine;

public class UIPanel : UIRect
{
	[SerializeField] float mAlpha = 1f;
	[SerializeField] Vector2 mClipOffset = new Vector2(0f, 0f);

	public override float alpha { get { return mAlpha; } set { mAlpha = value; } }
	public Vector2 clipOffset { get { return mClipOffset; } internal set { mClipOffset = value; } }
}

// Stand-in for NGUI's UIWidget: keeps color, size and alpha; draws nothing.
using UnityEngine;

/// <summary>
/// MakePixelPerfect does nothing here, unlike NGUI's, which snaps to pixels.
/// </summary>
public class UIWidget : UIRect
{
	[SerializeField] protected Color mColor = Color.white;
	[SerializeField] protected int mWidth = 100;
	[SerializeField] protected int mHeight = 100;

	public Color color { get { return mColor; } set { mColor = value; } }
	public int width { get { return mWidth; } set { mWidth = value; } }
	public int height { get { return mHeight; } set { mHeight = value; } }
	public override float alpha { get { return mColor.a; } set { mColor.a = value; } }

	public virtual void MakePixelPerfect() { }
}

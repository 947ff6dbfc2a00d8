// Stand-in for NGUI's UIProgressBar: keeps a value clamped to 0..1.
using System;
using UnityEngine;

public class UIProgressBar : UIWidgetContainer
{
	public UIWidget foregroundWidget;
	[SerializeField] protected float mValue = 1f;

	public float value { get { return mValue; } set { Set(value, true); } }

	public void Set(float val, bool notify)
	{
		mValue = Math.Clamp(val, 0f, 1f);
	}
}

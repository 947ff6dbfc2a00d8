// Stand-in for NGUI's NGUITools: AddChild instantiates under a parent; PlaySound plays nothing.
using UnityEngine;

public static class NGUITools
{
	static AudioSource soundSource;

	public static GameObject AddChild(GameObject parent, GameObject prefab)
	{
		GameObject go = (GameObject)Object.Instantiate(prefab);
		if (go != null && parent != null)
		{
			Transform t = go.transform;
			Transform p = prefab.transform;
			t.parent = parent.transform;
			t.localPosition = p.localPosition;
			t.localRotation = p.localRotation;
			t.localScale = p.localScale;
		}
		return go;
	}

	/// <summary>
	/// volume and pitch are ignored; NGUI plays the clip with both.
	/// </summary>
	public static AudioSource PlaySound(AudioClip clip, float volume, float pitch)
	{
		if (clip == null)
			return null;
		if (soundSource == null)
			soundSource = new GameObject("NGUITools.PlaySound").AddComponent<AudioSource>();
		return soundSource;
	}
}

/*
 * One sound entry: an EGameSceneSound name, its clip and its playback volume.
 */
using UnityEngine;

[System.Serializable]
public class SFXClip
{
	// an EGameSceneSound name
	public string name;
	public AudioClip clip;
	public float volume = 1f;
}

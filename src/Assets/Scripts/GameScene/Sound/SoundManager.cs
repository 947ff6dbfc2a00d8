/*
 * A base for scene sound players. SoundCanPlay plays a clip on an AudioSource it keeps for that
 * clip on this object, adding the source the first time, and records clips that loop so a second
 * loop request leaves them running. StopLoopSFX stops the clip and clears that record. The static
 * helpers forward to GameSceneSound only when an instance exists.
 */
using UnityEngine;
using System.Collections.Generic;

public class SoundManager : MonoBehaviour
{
	protected HashSet<AudioClip> playingClipHashSet = new HashSet<AudioClip>();

	private Dictionary<AudioClip, AudioSource> audioSourceDict = new Dictionary<AudioClip, AudioSource>();

	protected bool SoundCanPlay(AudioClip clip, float volume, bool loop)
	{
		if (!OptionManager.Instance.SFX)
		{
			return false;
		}

		if (clip == null)
		{
			return false;
		}

		// A loop that is already playing reports true and leaves its source untouched.
		if (loop && playingClipHashSet.Contains(clip))
		{
			return true;
		}

		AudioSource source;
		// A source that was destroyed compares equal to null, so a fresh one is added in its
		// place.
		if (!audioSourceDict.TryGetValue(clip, out source) || source == null)
		{
			source = gameObject.AddComponent<AudioSource>();
			audioSourceDict[clip] = source;
		}

		source.clip = clip;
		source.loop = loop;
		source.volume = volume;
		// Stopping first makes a clip that is still playing start again from the beginning.
		source.Stop();
		source.Play();

		if (loop)
		{
			playingClipHashSet.Add(clip);
		}

		return true;
	}

	public void StopLoopSFX(AudioClip clip)
	{
		if (clip == null)
		{
			return;
		}

		AudioSource source;
		if (audioSourceDict.TryGetValue(clip, out source) && source != null)
		{
			source.Stop();
		}

		playingClipHashSet.Remove(clip);
	}

	public static void PlayGameSceneSound(EGameSceneSound sound)
	{
		if (GameSceneSound.Instance != null)
		{
			GameSceneSound.Instance.PlaySound(sound);
		}
	}

	public static void StopGameSceneSound(EGameSceneSound sound)
	{
		if (GameSceneSound.Instance != null)
		{
			GameSceneSound.Instance.StopSound(sound);
		}
	}
}

/*
 * Plays looping background music from a single GameObject that is kept across scene loads. Each
 * EBgm value indexes bgmResourceNames, and that entry is loaded from Resources under "BGM/". The
 * clip stays cached in audioClipDict until StopAndUnloadBGM or UnloadAudioClip releases it.
 * storedBGMClip holds the default track, which PauseBGM(false) restarts and ChangeBGM compares
 * against. Playback is skipped while OptionManager's BGM option is off.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class BgmSoundManager : MonoBehaviour {

	private static BgmSoundManager __instance;
	
	public enum EBgm
	{
		NormalGame = 0,
		BonusAppear = 1,
	}
	
	
	public string[] bgmResourceNames;
	public AudioSource currentBGMAudioSource;
	protected AudioClip storedBGMClip;
	public float volume = 1;
	
	private Dictionary<string, AudioClip> audioClipDict = new Dictionary<string, AudioClip>();
	
	/// <summary>
	/// Finds the scene instance on first use and returns null while none exists; MuteBGM checks for
	/// that null.
	/// </summary>
	public static BgmSoundManager Instance {
		get
		{
			if( __instance == null )
				__instance = GameObject.FindObjectOfType<BgmSoundManager>();
			
			return __instance;
		}
	}

	void Awake()
	{
		BgmSoundManager[] managers = GameObject.FindObjectsOfType<BgmSoundManager>();
		
		// A second copy arriving with a later scene counts two managers and destroys itself,
		// leaving the first one in charge.
		if( 1 < managers.Length ){
			GameObject.Destroy( this.gameObject );
			return;
		}
		
		this.gameObject.name = this.GetType().ToString();
		GameObject.DontDestroyOnLoad( this );
	}
	

	
	protected bool SoundCanPlay(AudioClip _clip, float _volume, bool _loop)
	{		
		if(!OptionManager.Instance.BGM)
		 	return false;

		if(_clip == null)
			return false;
		
		// Looping music plays on this object's own AudioSource, which is added if missing, while
		// other clips use a one-shot source from NGUITools. Either source becomes
		// currentBGMAudioSource.
		AudioSource clipSource = _loop ? this.GetComponent<AudioSource>() : NGUITools.PlaySound(_clip, _volume, 1);
		
		if(_loop)
		{
				if(clipSource == null)
					clipSource = this.gameObject.AddComponent<AudioSource>();
				
				clipSource.clip = _clip;
				clipSource.loop = _loop;
				clipSource.volume = _volume;
				// Calling Stop and then Play restarts the clip from the beginning even if it was
				// already playing.
				clipSource.Stop();
				clipSource.Play();
		}
		
		this.currentBGMAudioSource = clipSource;
		
		return true;
	}
	
	
	protected void PlayBGM(AudioClip clip)
	{
		Debug.Log("BgmSoundManager::playBGM");
		SoundCanPlay(clip, volume, true);
	}
	
	
	public static void MuteBGM()
	{
		if(BgmSoundManager.Instance != null)
			BgmSoundManager.Instance.MuteCurrentBGM();
	}
	
	public void StopAndUnloadBGM()
	{
		if(this.currentBGMAudioSource != null)
		{
			currentBGMAudioSource.Stop();
			// Because the clip is removed from the cache, the next LoadAudioClip for it reads it
			// from Resources again.
			this.UnloadAudioClip(currentBGMAudioSource.clip);
			this.currentBGMAudioSource = null;
		}
	}
	
	public void MuteCurrentBGM()
	{
		if(this.currentBGMAudioSource != null)
		{
			this.currentBGMAudioSource.Stop();
		}
	}
	
	public void PauseBGM(bool _value)
	{
		if(_value)
		{
			if(this.currentBGMAudioSource != null)
			{
				this.currentBGMAudioSource.Stop();
			}
		}
		else
		{
			if(this.storedBGMClip != null)
			{
				Debug.Log("pauseBGM -> playBGM");
				this.PlayBGM(this.storedBGMClip);
			}
		}
	}
	
	public void SetDefaultBGM(EBgm _b)
	{
		storedBGMClip = LoadAudioClip(_b);
	}
	
	public void PlayBGMWithType(EBgm _b)
	{
		PlayBGM(LoadAudioClip(_b));
	}
	
	public void ChangeBGM(EBgm ebgm)
	{
		if(!OptionManager.Instance.BGM)
		 	return;
		
		AudioClip clip = this.LoadAudioClip(ebgm);
		// Example: with NormalGame as the stored default, a call with BonusAppear plays the bonus
		// track and makes it the default. A call with NormalGame while the current source holds
		// that clip but is stopped just resumes it. With no current source, nothing plays.
		if(storedBGMClip != clip)
		{
			this.PlayBGMWithType(ebgm);
			SetDefaultBGM(ebgm);
		}
		else
		{
			if(this.currentBGMAudioSource != null)
			{
				if(this.currentBGMAudioSource.clip == clip) 
				{
					if(!this.currentBGMAudioSource.isPlaying)
						this.currentBGMAudioSource.Play();
				}
				else {
					this.PlayBGMWithType(ebgm);
				}
			}
		}
	}
	
	public AudioClip LoadAudioClip(EBgm ebgm)
	{
		int index = (int)ebgm;
		// Enum values 0 and 1 serve as indexes, so bgmResourceNames needs at least two entries.
		string audioClipName = this.bgmResourceNames[index];
		
		if(audioClipDict.ContainsKey(audioClipName))
		{
			return audioClipDict[audioClipName];
		}
		else
		{
			AudioClip audioClip = Resources.Load<AudioClip>("BGM/" + audioClipName);
			// A missing resource is not cached, so each later call tries Resources.Load again.
			if(audioClip != null)
			{
				audioClipDict.Add(audioClipName, audioClip);
			}
			return audioClip;
		}
	}
	
	public void UnloadAudioClip(EBgm ebgm)
	{
		int index = (int)ebgm;
		string audioClipName = this.bgmResourceNames[index];

		if(audioClipDict.ContainsKey(audioClipName))
		{
			AudioClip audioClip = audioClipDict[audioClipName];
			this.audioClipDict.Remove(audioClipName);
			Resources.UnloadAsset(audioClip);
		}
	}
	
	public void UnloadAudioClip(AudioClip clip)
	{
		string clipName = string.Empty;
		foreach(var kp in this.audioClipDict)
		{
			if(kp.Value == clip)
			{
				clipName = kp.Key;
				// When no cached entry holds the clip, nothing is unloaded or removed.
				Resources.UnloadAsset(clip);
				break;
			}
		}
		if(audioClipDict.ContainsKey(clipName))
		{
			this.audioClipDict.Remove(clipName);
		}
	}
	
	System.Collections.IEnumerator CheckSoundCoroutine()
	{
		while( true )
		{
			if(OptionManager.Instance.BGM)
			{
				if(storedBGMClip != null)
				{

				}
			}

			
			yield return new WaitForSeconds(1);
		}
	}
	
}

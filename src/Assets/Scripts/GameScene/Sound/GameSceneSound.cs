/*
 * Plays game-scene sound effects chosen by an EGameSceneSound key. Awake builds a table from
 * clipList by parsing each SFXClip's name into the enum. The PlaySound overloads look up the clip
 * and pass its AudioClip and volume to SoundCanPlay. Every play path checks OptionManager's SFX
 * switch and skips keys that are not in the table, and the delayed paths run their checks only
 * after waiting. A static Instance finds the component in the scene on first use, and OnDestroy
 * stops looping clips and clears that cache.
 */
using UnityEngine;
using System.Collections;

public class GameSceneSound : SoundManager
{
    static GameSceneSound __instance;

    #region SFX
    System.Collections.Generic.Dictionary<EGameSceneSound, SFXClip> sfxClipDict;
    #endregion

    #region BGM
    public AudioClip[] bgmList;
    #endregion

    public System.Collections.Generic.List<SFXClip> clipList;
    int sfxCount = 0;

    public static GameSceneSound Instance
    {
        get
        {
            // The component is cached after the first FindObjectOfType search. If no
            // GameSceneSound exists, the cache stays null and the next access searches again.
            if (__instance == null)
            {
                __instance = FindObjectOfType(typeof(GameSceneSound)) as GameSceneSound;
            }

            return __instance;
        }
    }

    protected void Awake()
    {
        if (sfxClipDict == null)
        {
            sfxClipDict = new System.Collections.Generic.Dictionary<EGameSceneSound, SFXClip>();

            for (int i = 0; i < clipList.Count; i++)
            {
                // An SFXClip named "ShotRiffle" maps to EGameSceneSound.ShotRiffle. Enum.Parse
                // throws on a name with no matching member, and Add throws when two clips share a
                // name.
                EGameSceneSound eSound = (EGameSceneSound)System.Enum.Parse(typeof(EGameSceneSound), clipList[i].name);

                sfxClipDict.Add(eSound, clipList[i]);
            }
        }
		
		Init();
    }

    public virtual void OnDestroy()
    {
        // Calls StopLoopSFX for every registered clip before the object goes away.
        foreach (SFXClip sfx in sfxClipDict.Values)
        {
            StopLoopSFX(sfx.clip);
        }

        // Only the cached instance clears the static field, so the next Instance access searches
        // the scene again.
        if (__instance != null && __instance == this)
        {
            GameObject.Destroy(__instance);
            __instance = null;
        }
    }

    void Init()
    {
        NotificationCenter notificationCenter = SceneSingleton<NotificationCenter>.Instance;
        if (notificationCenter != null)
        {
        }
    }

    bool IsAllowedMultipleSFX()
    {
        if (playingClipHashSet.Count < 2)
        {
            return true;
        }

        return true;
    }
    
    public void PlaySound(EGameSceneSound sound)
    {
        if (OptionManager.Instance.SFX == false)
        {
            return;
        }

        if (IsAllowedMultipleSFX() == false)
        {
            return;
        }

        if (sfxClipDict.ContainsKey(sound) == false)
        {
            return;
        }

        SoundCanPlay(sfxClipDict[sound].clip, sfxClipDict[sound].volume, false);
    }

    /// <summary>
    /// Waits delay seconds before any check is made, so turning SFX off during the wait cancels the
    /// sound.
    /// </summary>
    public void PlaySound(EGameSceneSound sound, float delay)
    {
        StartCoroutine(DelayPlaySoundCoroutine(sound, delay));
    }

    /// <summary>
    /// Runs the same checks as the plain overload except IsAllowedMultipleSFX, and passes loop on
    /// to SoundCanPlay.
    /// </summary>
    public void PlaySound(EGameSceneSound sound, bool loop)
    {
        if (OptionManager.Instance.SFX == false)
        {
            return;
        }

        if (sfxClipDict.ContainsKey(sound) == false)
        {
            return;
        }

        SoundCanPlay(sfxClipDict[sound].clip, sfxClipDict[sound].volume, loop);
    }

    public void StopSound(EGameSceneSound sound)
    {
        // With SFX off this returns before calling StopLoopSFX, so a loop started while SFX was on
        // is not stopped here.
        if (OptionManager.Instance.SFX == false)
        {
            return;
        }

        if (sfxClipDict.ContainsKey(sound) == false)
        {
            return;
        }

        StopLoopSFX(sfxClipDict[sound].clip);
    }
    
    IEnumerator DelayPlaySoundCoroutine(object obj)
    {
        // The dictionary must hold the keys "sound" and "delay". The delay must be a boxed float,
        // because unboxing a boxed double or int as float throws InvalidCastException.
        System.Collections.Generic.Dictionary<string, object> dict = (System.Collections.Generic.Dictionary<string, object>)obj;

        EGameSceneSound sound = (EGameSceneSound)dict["sound"];
        float delay = (float)dict["delay"];

        yield return new WaitForSeconds(delay);

        if (OptionManager.Instance.SFX == false)
        {
            yield break;
        }

        if (IsAllowedMultipleSFX() == false)
        {
            yield break;
        }

        if (sfxClipDict.ContainsKey(sound) == false)
        {
            yield break;
        }

        SoundCanPlay(sfxClipDict[sound].clip, sfxClipDict[sound].volume, false);
    }

    IEnumerator DelayPlaySoundCoroutine(EGameSceneSound sound, float delay)
    {
        yield return new WaitForSeconds(delay);

        if (OptionManager.Instance.SFX == false)
        {
            yield break;
        }

        if (IsAllowedMultipleSFX() == false)
        {
            yield break;
        }

        if (sfxClipDict.ContainsKey(sound) == false)
        {
            yield break;
        }

        SoundCanPlay(sfxClipDict[sound].clip, sfxClipDict[sound].volume, false);
    }
}

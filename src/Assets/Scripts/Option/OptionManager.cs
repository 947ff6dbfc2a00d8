/*
 * Holds the sound-effect and background-music switches in a lazily created singleton, persisted
 * through Utility under two keys. The constructor loads the stored values, writing true for any
 * key not yet stored. Each setter saves the new value at once.
 */
using UnityEngine;

/// <summary>
/// Option manager.
/// </summary>
public class OptionManager
{
	private static OptionManager __instance = null;
	
	private bool mSfx = true;
	private bool mBgm = true;
	private bool mPush = true;

	private string sfxFileName = "option_sfx_on_off";
	private string bgmFileName = "option_bgm_on_off";

	private OptionManager ()
	{
		if( !Utility.isValueStored( sfxFileName ) ) {
			// Going through the SFX setter also saves the default, as the BGM branch below does by
			// hand.
			SFX = true;
		} else {
			mSfx = Utility.loadValue<bool>( sfxFileName );
		}
		
		if( !Utility.isValueStored( bgmFileName ) ) {
			mBgm = true;
			Utility.saveValue<bool>( bgmFileName, mBgm );
		} else {
			mBgm = Utility.loadValue<bool>( bgmFileName );
		}
	}

	public bool SFX {
		set {
			this.mSfx = value;

			Utility.saveValue<bool>( sfxFileName, mSfx );
		}
		
		get {
			return this.mSfx;
		}
	}

	public bool BGM {
		set {
			this.mBgm = value;

			Utility.saveValue<bool>( bgmFileName, mBgm );
		}
		
		get {
			return this.mBgm;
		}
	}

	public static OptionManager Instance {
		get {
			if (__instance == null) {
				__instance = new OptionManager ();
				
				if (__instance == null) {
					Debug.Log ("OptionManager make FAIL.");
				}
			}
			
			return __instance;
		}
	}
}

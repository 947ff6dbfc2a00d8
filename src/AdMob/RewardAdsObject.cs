/*
 * Keeps a gift icon turned toward the main camera every frame. On animation events it swaps the
 * music between the bonus track and the normal game track through BgmSoundManager. Two coroutines
 * grow or shrink the icon between scale 0 and 1 over 0.1 seconds.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class RewardAdsObject : MonoBehaviour
{
	public GameObject giftIconObject;
	public Camera mainCamera;
	
	void Start()
	{
	
	}
	
	void Update()
	{
		if(this.giftIconObject != null && this.mainCamera != null)
		{
			// Pointing the icon's forward axis opposite the camera's keeps it facing the camera
			// whichever way the camera turns.
			this.giftIconObject.transform.forward = this.mainCamera.transform.forward * -1;
		}
		
	}

	public void OnAnimationEventStart()
	{
		// Stopping first also drops the previous clip from the manager's cache before the bonus
		// track loads.
		BgmSoundManager.Instance.StopAndUnloadBGM();
		BgmSoundManager.Instance.PlayBGMWithType(BgmSoundManager.EBgm.BonusAppear);
	}
	
	public void OnAnimationEventFinish()
	{
		BgmSoundManager.Instance.StopAndUnloadBGM();
		BgmSoundManager.Instance.PlayBGMWithType(BgmSoundManager.EBgm.NormalGame);
	}
	
	public void OnAnimationEventIdle()
	{
	
	}
	
	public void OnAnimationEventRun()
	{

	}

	IEnumerator ScaleUpCoroutine()
	{
		float duration = 0.1f;
		
		float startScale = 0;
		float endScale = 1;
		
		this.giftIconObject.transform.localScale = Vector3.one * Mathf.LerpUnclamped(startScale, endScale, 0);
		
		float accumTime = 0;
		while (accumTime < duration)
		{
			accumTime += Time.deltaTime;
			
			// t can pass 1 on the last frame. With 0.06 s frames, accumTime reaches 0.12, so t =
			// 1.2 and the scale is 1.2 for that frame, until the line after the loop sets exactly
			// 1.
			this.giftIconObject.transform.localScale = Vector3.one * Mathf.LerpUnclamped(startScale, endScale, accumTime / duration);
			yield return null;
		}
		this.giftIconObject.transform.localScale = Vector3.one * Mathf.LerpUnclamped(startScale, endScale, 1);
	}
	
	IEnumerator ScaleDownCoroutine()
	{
		float duration = 0.1f;
		
		float startScale = 1;
		float endScale = 0;
		
		this.giftIconObject.transform.localScale = Vector3.one * Mathf.LerpUnclamped(startScale, endScale, 0);
		
		float accumTime = 0;
		while (accumTime < duration)
		{
			accumTime += Time.deltaTime;
			
			this.giftIconObject.transform.localScale = Vector3.one * Mathf.LerpUnclamped(startScale, endScale, accumTime / duration);
			yield return null;
		}
		
		// This sets exactly 0 after a last frame that may have gone below it, for example t = 1.2
		// giving -0.2.
		this.giftIconObject.transform.localScale = Vector3.one * Mathf.LerpUnclamped(startScale, endScale, 1);
	}
}

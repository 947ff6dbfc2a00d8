/*
 * Drives the wave HUD: the wave number, a progress bar with its label, a looping warning flash and
 * a short alert that pulls the timer toward the centre. Set shows progress as cur/total, while
 * SetTime shows the remainder total - cur and, near the end, plays the alert and a tick sound.
 * StartWaveWarningAnimation hides the time labels and starts the flash, which loops until
 * StopWaveWarningAnimation. The alert flag keeps repeated ticks from stacking alerts.
 */
using UnityEngine;
using System.Collections;

public class ZombieWaveCanvas : MonoBehaviour 
{
	// 움직인 패널
	public UIProgressBar progressBar;
	public UILabel guageBarLabel;
	public UILabel waveTitleLabel;
	public UILabel timeTitleLabel; // web 다음 웨이브 시간	
	
	public UILabel waveNextRewardLabel; // 다음 웨이브 보상

	public GameObject waveProgressTimer;
	public GameObject alertOriginPos;
	public GameObject alertCenterPos;
	public UISprite waveWaringSprite;
	/// <summary>
	/// True while the flash coroutine runs; StopWaveWarningAnimation resets the sprite only when it
	/// is set.
	/// </summary>
	private bool doingWaveWarning;

	/// <summary>
	/// Guards AlertCoroutine so only one alert plays at a time; cleared on disable, since
	/// coroutines stop with the object.
	/// </summary>
	private bool alert;
	// Use this for initialization
	public void Start () 
	{
		waveWaringSprite.alpha = 0.0f;
		doingWaveWarning = false;
	}
	void OnDisable()
	{
		alert = false;
	}
	public void Set(ZombieWaveData data, int waveIndex, int total, int cur)
	{
		//웨이브 드는 경우
		waveTitleLabel.gameObject.SetActive(true);
		// Shows a one-based wave number: index 0 displays as 1.
		waveTitleLabel.text = string.Format("{0}", waveIndex + 1 );
		progressBar.value = GetGuageNormalized(total, cur);
		guageBarLabel.text = string.Format("{0}/{1}", cur, total);
	}
	public void SetTime(ZombieWaveData data, int waveIndex, int total, int cur)
	{
		progressBar.value = GetGuageNormalized(total, cur);
		// With cur 0 the raw index is shown; otherwise it is one-based, so index 2 shows 3.
		if( cur == 0 )
		{
			waveTitleLabel.text = string.Format("{0}", waveIndex);
			guageBarLabel.text = string.Format("{0}", total - cur);
		}
		else
		{
			waveTitleLabel.text = string.Format("{0}", waveIndex + 1);
			guageBarLabel.text = string.Format("{0}", total - cur);
			// With total 10 the alert and tick run at cur 7, 8, 9 and 10, where diff is 3 down to
			// 0.
			int diff = total - cur;

			if(diff <= 3)
			{
				if(gameObject.activeSelf)
				{
					StartCoroutine(AlertCoroutine());
				}
				// play sound
				SoundManager.PlayGameSceneSound(EGameSceneSound.TimerTick);
			}
		}
		
		

	}
	// 게이지 정규화
	private float GetGuageNormalized(int total, int cur)
	{
		// Float division: cur 3 of total 12 gives 0.25; a total of 0 gives Infinity or NaN rather
		// than an exception.
		return System.Convert.ToSingle(cur) / System.Convert.ToSingle(total);
	}
	public void UpdateRewardCondition(int curWaveIndex)
	{
		
	}
	
	// 다음 wave 진행
	public void StartWaveWarningAnimation()
	{
		timeTitleLabel.gameObject.SetActive(false);
		guageBarLabel.gameObject.SetActive(false);
		if(gameObject.activeSelf)
		{
			StartCoroutine(new System.Func<IEnumerator>(CreateWaveWarningCoroutine).Method.Name);
		}
	}
	
	public void StopWaveWarningAnimation()
	{
		
		timeTitleLabel.gameObject.SetActive(true);
		guageBarLabel.gameObject.SetActive(true);
		if(!doingWaveWarning)
		{
			return;
		}
		waveWaringSprite.alpha = 0.0f;
		doingWaveWarning = false;
		if(gameObject.activeSelf)
		{
			// Stopped by the same method name it was started with, since stopping by name only
			// reaches coroutines started by name.
			StopCoroutine(new System.Func<IEnumerator>(CreateWaveWarningCoroutine).Method.Name);
		}
	}
	private IEnumerator CreateWaveWarningCoroutine()
	{
		doingWaveWarning = true;
		while(true)
		{
			if(waveWaringSprite == null)
			{
				doingWaveWarning = false;
				yield break;
			}
			TransformBehaviour tb = waveWaringSprite.gameObject.GetComponent<TransformBehaviour>();
			if(tb == null)
			{
				tb = waveWaringSprite.gameObject.AddComponent<TransformBehaviour>();
			}
			float aniTime = 1.0f;
			float targetAlpha = 1.0f;
			// Each loop replays a 1 s bounce of alpha from 0 toward 1 and waits for it, so the
			// flash repeats every second.
			tb.PlayAnimation<float>(tb.alphaFunc, new TransformData<float>(0.0f, targetAlpha, aniTime, TransformMethod.Bounce));
			yield return new WaitForSeconds(aniTime );
		}
	}
	
	/// <summary>
	/// 시간 다되면 진행 연출
	/// </summary>
	/// <returns>The coroutine.</returns>
	private IEnumerator AlertCoroutine()
	{
		
		if(waveProgressTimer == null || alertCenterPos == null)
		{
			yield break;
		}
		if(alert)
		{
			yield break;
		}
		alert = true;
		TransformBehaviour tb = TransformBehaviour.GetTransformBehaviour(waveProgressTimer);
		Vector3 startPos = alertOriginPos.transform.position;
		Vector3 targetPos = alertCenterPos.transform.position;
		// Moves and doubles the scale in 0.2 s, holds for the rest of the 3 s wait, then returns
		// in 0.2 s; alert clears only after the return finishes.
		tb.PlayAnimation<Vector3>(tb.moveWorldFunc, new TransformData<Vector3>(startPos, targetPos, 0.2f, TransformMethod.EaseOut));
		tb.PlayAnimation<float>(tb.scaleFunc, new TransformData<float>(1.0f, 2.0f, 0.2f, TransformMethod.EaseOut));
		yield return new WaitForSeconds(3.0f);
		tb.PlayAnimation<Vector3>(tb.moveWorldFunc, new TransformData<Vector3>(targetPos, startPos, 0.2f, TransformMethod.EaseIn));
		tb.PlayAnimation<float>(tb.scaleFunc, new TransformData<float>(2.0f, 1.0f, 0.2f, TransformMethod.EaseIn));
		yield return new WaitForSeconds(0.2f);
		alert = false;
	}

	
}

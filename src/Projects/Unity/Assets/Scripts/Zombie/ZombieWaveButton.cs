/*
 * Gates the wave button: during a cooldown it cannot be touched and its radial sprite drains from
 * full to empty, and while a wave runs it is also untouchable and dimmed to half alpha. Update
 * refreshes this state each frame while a ZombieManager exists.
 */
using UnityEngine;
using System.Collections;


public class ZombieWaveButton : MonoBehaviour 
{
	private BoxCollider boxCollider;
	public UIWidget widget;


	// cool time 
	private bool isCoolTime;
	private float coolTime;
	public UISprite coolTimeSprite;

	
	// Use this for initialization
	void Awake () 
	{
		boxCollider = GetComponent<BoxCollider>();
		isCoolTime = false;
		coolTimeSprite.fillAmount = 0.0f; // 채워지지 않게 시적

		
	}
	void Start()
	{
		
	}
	void OnEnable()
	{
		// Coroutines stop when the object is disabled, so an interrupted cooldown restarts here
		// from its full time.
		if(isCoolTime)
		{
			StartCoolTimeTimer(coolTime);
		}
	}
	// Update is called once per frame
	void Update () 
	{
		if(SceneSingleton<ZombieManager>.Instance != null)
		{
			UpdateButtonStatus();
		}
	}
	public void UpdateButtonStatus()
	{
		if(isCoolTime) // 쿨타임 일 때, 터치 x
		{
			boxCollider.enabled = false;
			widget.alpha = 1.0f;
			return;
		}
		if(SceneSingleton<ZombieManager>.Instance.doingZombieWave) // 웨이브가 실행 중에는 터치불가
		{
			boxCollider.enabled = false;
			widget.alpha = 0.5f;
		}
		else // 아군 상태
		{
			boxCollider.enabled = true;
			widget.alpha = 1.0f;
		}
	
	}

	public void StartCoolTimeTimer(float time)
	{
		isCoolTime = true;
		coolTime = time;
		if(gameObject.activeSelf)
		{
			StartCoroutine(new System.Func<IEnumerator>(CreateCoolTimeAnimationCoroutine).Method.Name);
		}
	}
	private IEnumerator CreateCoolTimeAnimationCoroutine()
	{
		float accumTime = 0.0f;
		while(accumTime < coolTime)
		{
			accumTime += Time.deltaTime;
			// After 1.5 s of a 6 s cooldown the fill is 1 - 0.25 = 0.75.
			float fillAmount = accumTime / coolTime;
			coolTimeSprite.fillAmount = 1.0f - fillAmount;
			yield return null;
		}
		isCoolTime = false;
		UpdateButtonStatus();
	}
}

/*
 * Health bar for one zombie on the damage panel. SetZombie binds the zombie and starts
 * CheckHealthCoroutine, which polls HP each frame. On a change it snaps the front bar to the new
 * value and lets MiddleHealthCoroutine ease the middle bar behind it. Update keeps the bar over
 * the zombie while it has HP. The bar fades out and is handed to GameObjectPool.Destroy when the
 * zombie's HP reaches zero, when it is inactive with no HP, or when it arrives at the cage.
 */
using UnityEngine;
using System.Collections;

public class UIZombieHealth : MonoBehaviour
{
	public UIDamageEffectPanel uiDamageEffectPanel;

	public UIProgressBar frontProgress;
	public UIProgressBar middleProgress;
	public UILabel valueLabel;
	Zombie zombie;
	public Color fullColor;
	public Color halfColor;
	public Color lowColor;


	void Awake()
	{
		// Registered in Awake, so each pooled instance subscribes once. It then hears cage
		// arrivals for every zombie and filters them by reference below.
		if(SceneSingleton<NotificationCenter>.Instance != null)
		{
			NotificationCenter nc = SceneSingleton<NotificationCenter>.Instance;
			nc.AddObserver(On_Zombie_ArrivedCage, Message.Zombie_ArrivedCage);
		}
	}

	void OnEnable()
	{
	}

	void OnDisable()
	{
		// Clearing the zombie and the coroutines lets a pooled instance start clean on its next
		// SetZombie.
		zombie = null;
		StopAllCoroutines();
	}

	void Update() {
		if(zombie != null
			&& zombie.HP > 0)
		{
			// With a heathBar object the bar follows that object directly; otherwise it sits 20
			// units below the zombie's own position.
			if(zombie.heathBar != null)
			{

				transform.localPosition = uiDamageEffectPanel.GetUICameraPosition(zombie.heathBar.gameObject);
			}
			else
			{
				transform.localPosition = uiDamageEffectPanel.GetUICameraPosition(zombie.gameObject);
				transform.localPosition += Vector3.down* 20.0f;
			}
		}
	}
	public void SetZombie(Zombie zombie)
	{
		this.zombie = zombie;
		// The value is shown without its sign.
		valueLabel.text = Mathf.Abs(zombie.Value).ToString();
		System.Func<IEnumerator> coroutine = CheckHealthCoroutine;
		StopCoroutine(coroutine.Method.Name);
		StartCoroutine(coroutine.Method.Name);

		// Started from an IEnumerator rather than by name, so only StopAllCoroutines can stop it.
		StartCoroutine(SelfDestroyCoroutine());
	}

	void On_Zombie_ArrivedCage(Notification notification)
	{
		Zombie target = (Zombie)notification.userInfo["zombie"];
		if(target == zombie)
		{
			StopAllCoroutines();
			StartCoroutine(DestroyCoroutine());
		}
	}

	IEnumerator SelfDestroyCoroutine()
	{
		// Waits until the zombie reference is cleared, or until the zombie is both inactive and
		// out of HP.
		while(zombie != null && (zombie.gameObject.activeSelf || zombie.HP > 0))
		{
			yield return null;
		}
		StartCoroutine(DestroyCoroutine());
	}

	IEnumerator DestroyCoroutine()
	{
		// Cleared first so that Update stops following and the polling loops see no zombie.
		zombie = null;
		TransformBehaviour tb = TransformBehaviour.GetTransformBehaviour(gameObject);
		tb.PlayAnimation<float>(tb.alphaFunc, new TransformData<float>(1.0f, 0.0f, 0.5f));
		yield return new WaitForSeconds(0.5f);
		
		GameObjectPool.Destroy(gameObject);
	}
	
	IEnumerator CheckHealthCoroutine()
	{


		TransformBehaviour tb = TransformBehaviour.GetTransformBehaviour(gameObject);
		tb.PlayAnimation<float>(tb.alphaFunc, new TransformData<float>(0.0f, 1.0f, 0.1f));

		System.Func<IEnumerator> middleFunc = MiddleHealthCoroutine;
		
		// Both bars start full, with the front bar in fullColor, whatever the zombie's current HP.
		frontProgress.value = 1.0f;
		middleProgress.value = 1.0f;
		frontProgress.foregroundWidget.color = fullColor;

		int hp = zombie.HP;

		while(zombie.HP > 0)
		{
			if(hp != zombie.HP)
			{
				frontProgress.value = zombie.HPValue;
				hp = zombie.HP;
				
				// if mid progress is working, stop it.
				StopCoroutine(middleFunc.Method.Name);
				// Restarting from the middle bar's current value lets quick successive hits chain
				// smoothly.
				StartCoroutine(middleFunc.Method.Name);
				
				
				// Above 0.5 the bar uses fullColor, above 0.2 halfColor, and lowColor otherwise;
				// exactly 0.5 gives halfColor.
				if(frontProgress.value > 0.5f)
				{
					frontProgress.foregroundWidget.color = fullColor;
				}
				else if(frontProgress.value > 0.2f)
				{
					frontProgress.foregroundWidget.color = halfColor;
				}
				else
				{
					frontProgress.foregroundWidget.color = lowColor;
				}
				
			}
			yield return null;
		}
		
		frontProgress.foregroundWidget.color = lowColor;
		frontProgress.value = 0.0f;

		StopCoroutine(middleFunc.Method.Name);
		StartCoroutine(middleFunc.Method.Name);

		StartCoroutine(DestroyCoroutine());
	}

	IEnumerator MiddleHealthCoroutine()
	{
		float start = middleProgress.value;
		float target = frontProgress.value;
		float accumTime = 0.0f;
		float aniTime = 0.3f;
		
		while (accumTime < aniTime)
		{
			accumTime += Time.deltaTime;
			// LerpUnclamped can overshoot the target on the last frame, so the value is snapped to
			// it afterwards. Going from 1.0 toward 0.4, the value is 0.7 after 0.15 s.
			middleProgress.value = Mathf.LerpUnclamped(start, target, accumTime / aniTime);
			yield return null;
		}
		middleProgress.value = target;
	}
}

/*
 * Shows a zombie's Value as a positive number in a label that follows the zombie on screen.
 * SetZombie sets the text and fades the label in, and Update keeps it over the zombie until the
 * zombie is missing or its HP is 0 or below, then pools it. A throw-end notice for the same
 * zombie, or game over, also pools it. The notice handlers check and set the destroy flag so they
 * skip an object already pooled; OnEnable clears the flag and OnDisable drops the zombie,
 * coroutines and observers for the next reuse.
 */
using UnityEngine;
using System.Collections;

public class UIZombieValue : MonoBehaviour 
{
	public UIDamageEffectPanel uiDamageEffectPanel;
	public UILabel valueLabel;
	private Zombie zombie;
	private bool destroy;
	void Awake()
	{
		// Falls back to the scene's single panel when none is assigned in the inspector.
		if(uiDamageEffectPanel == null)
		{
			uiDamageEffectPanel = SceneSingleton<UIDamageEffectPanel>.Instance;
		}
	}
	void OnEnable()
	{
		// Observers are added on enable and removed on disable, matching the pooled object's
		// active lifetime.
		if(SceneSingleton<NotificationCenter>.Instance != null)
		{
			NotificationCenter notificationCenter = SceneSingleton<NotificationCenter>.Instance;
			notificationCenter.AddObserver(On_GameManager_Zombie_Throw_End, Message.GameManager_Zombie_Throw_End);
			notificationCenter.AddObserver(On_GameManager_GameOver, Message.GameManager_GameOver);
		}
		destroy = false;
	}
	void OnDisable()
	{
		zombie = null;
		StopAllCoroutines();
		if(SceneSingleton<NotificationCenter>.Instance != null)
		{
			NotificationCenter notificationCenter = SceneSingleton<NotificationCenter>.Instance;
			notificationCenter.RemoveObserver(On_GameManager_Zombie_Throw_End);
			notificationCenter.RemoveObserver(On_GameManager_GameOver);
		}
	}
	
	// Update is called once per frame
	void Update () 
	{
		if(zombie != null && zombie.HP > 0)
		{
			// With a health bar the label sits right on it; without one it sits 20 units below the
			// zombie's position.
			if(zombie.heathBar != null)
			{
				transform.localPosition = uiDamageEffectPanel.GetUICameraPosition(zombie.heathBar.gameObject);
			}
			else
			{
				transform.localPosition = uiDamageEffectPanel.GetUICameraPosition(zombie.gameObject);
				transform.localPosition += Vector3.down * 20.0f;
			}
			
		}
		else
		{
			// Setting destroy tells the notice handlers this object is already back in the pool.
			destroy = true;
			GameObjectPool.Destroy(gameObject);
		}
		
	}
	
	public void SetZombie(Zombie zombie)
	{
		this.zombie = zombie;
		// Mathf.Abs shows only the magnitude: a Value of -4 displays as 4.
		valueLabel.text = Mathf.Abs(zombie.Value).ToString();
		
		TransformBehaviour tb = TransformBehaviour.GetTransformBehaviour(gameObject);
		tb.PlayAnimation<float>(tb.alphaFunc, new TransformData<float>(0.0f, 1.0f, 0.5f));
		
	}
	private void On_GameManager_Zombie_Throw_End(Notification notification)
	{
		Zombie zombie = (Zombie)notification.userInfo["zombie"];
		if(zombie == this.zombie)
		{
			StopAllCoroutines();
			if(!destroy)
			{
				GameObjectPool.Destroy(gameObject);
			}
			destroy = true;
		}
	}
	// 게임오버 감지
	private void On_GameManager_GameOver(Notification notification)
	{
		if(!destroy)
		{
			GameObjectPool.Destroy(gameObject);
		}
		destroy = true;
	}
	private IEnumerator SelfDestroyCoroutine()
	{
		while(zombie != null && (zombie.gameObject.activeSelf || zombie.HP > 0))
		{
			yield return null;
		}
		if(!destroy)
		{
			GameObjectPool.Destroy(gameObject);
		}
		destroy = true;
	}
	IEnumerator DestroyCoroutine()
	{
		zombie = null;
		TransformBehaviour tb = TransformBehaviour.GetTransformBehaviour(gameObject);
		tb.PlayAnimation(tb.alphaFunc, new TransformData<float>(1.0f, 0.0f, 0.5f));
		yield return new WaitForSeconds(0.5f);
		GameObjectPool.Destroy(gameObject);
	}
}

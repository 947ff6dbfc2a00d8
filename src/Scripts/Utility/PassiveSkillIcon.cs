/*
 * Shows one passive skill as Locked, Unlocked or Enabled, recomputed from MissionManager's
 * unlocked and completed key sets at Start and on each check-passive notification. Locked shows a
 * gray icon with a lock, and Unlocked shows a gray icon with a localized build condition. Enabled
 * shows a white icon with no condition. A rotate coroutine, restarted on every enable, spins the
 * back sprite once per two seconds while the state is Enabled.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;

public class PassiveSkillIcon : MonoBehaviour
{
	public UISprite sprite;
	public UISprite backSprite;
	public UILabel conditionLabel;
	public UISprite spriteLock;

	public string passiveType = string.Empty;

	public EPassiveSkillIconState state;


	private PassiveData passiveData;
	void Awake()
	{
		if(SceneSingleton<NotificationCenter>.Instance != null)
		{
			NotificationCenter notiCenter = SceneSingleton<NotificationCenter>.Instance;
			notiCenter.AddObserver(On_MissionManager_CheckPassive, Message.MissionManager_CheckPassive);
		}
	}

	void OnEnable()
	{
		Func<IEnumerator> rotateCoroutine = RotateCoroutine;
		StopCoroutine(rotateCoroutine.Method.Name);
		// Restarting by name on each enable leaves exactly one rotate loop after the object is
		// toggled off and on.
		StartCoroutine(rotateCoroutine.Method.Name);
	}

	// Use this for initialization
	void Start ()
	{
		// Passing null is fine here because the handler never reads its notification argument.
		On_MissionManager_CheckPassive(null);
	}

	
	void OnDestroy()
	{
		if(SceneSingleton<NotificationCenter>.Instance != null)
		{
			NotificationCenter notiCenter = SceneSingleton<NotificationCenter>.Instance;
			
			notiCenter.RemoveObserver(On_MissionManager_CheckPassive);
		}
	}

	private void On_MissionManager_CheckPassive(Notification notification)
	{
		if(sprite == null)
		{
			return;
		}

		// Every recompute first resets to Locked, so an icon whose keys have left the sets falls
		// back to the locked look.
		sprite.alpha = 0f;
		spriteLock.alpha = 0f;
		state = EPassiveSkillIconState.Locked;

		ICollection<PassiveData> passiveDataList = SceneSingleton<MissionManager>.Instance.GetPassiveDataListByType(this.passiveType);
		List<PassiveData> knownDataList = new List<PassiveData>();
		foreach(PassiveData data in passiveDataList)
		{
			if(SceneSingleton<MissionManager>.Instance.unlockedPassiveKeyHashSet.Contains(data.Key))
			{
				sprite.alpha = 1f;
				sprite.color = Color.gray;

				state = EPassiveSkillIconState.Unlocked;
				backSprite.color = Color.gray;

				knownDataList.Add(data);

				// When several entries are unlocked, the label ends up with the condition of the
				// last one in iteration order.
				string conditionValue2Text = Localization.Get("enabled_at_build_###", true);
				conditionValue2Text = conditionValue2Text.Replace("###", data.Condition2);
				this.conditionLabel.alpha = 1f;
				this.conditionLabel.text = conditionValue2Text;
			}
		}

		// Enabled needs an entry that is unlocked and whose condition key is completed; one such
		// entry is enough.
		if(state == EPassiveSkillIconState.Unlocked)
		{
			foreach(PassiveData data in knownDataList)
			{
				if(SceneSingleton<MissionManager>.Instance.completePassiveConditionKeyHashSet.Contains(data.ConditionKey))
				{
					sprite.alpha = 1f;
					sprite.color = Color.white;

					backSprite.color = Color.white;
					state = EPassiveSkillIconState.Enabled;
					this.conditionLabel.alpha = 0f;
				}
			}
		}
		// 최소한 Locked 상태인 경우..
		else if(state == EPassiveSkillIconState.Locked)
		{
			sprite.alpha = 1f;
			sprite.color = Color.gray;

			spriteLock.alpha = 1f;
			this.conditionLabel.alpha = 0f;
			backSprite.color = Color.gray;
		}
	}

	private IEnumerator RotateCoroutine()
	{
		TransformBehaviour tb = TransformBehaviour.GetTransformBehaviour(backSprite.gameObject);

		// Clears any tween still running on the back sprite before the new loop begins.
		tb.StopAllCoroutines();

		while(true)
		{
			if(state == EPassiveSkillIconState.Enabled)
			{
				tb.PlayAnimation<float>(tb.localRotateFunc, new TransformData<float>(0f, -360f, 2f));

				yield return new WaitForSeconds(2f);
			}
			else
			{
				// Checks the state every frame, so a switch to Enabled starts spinning on the next
				// frame.
				yield return null;
			}

		}
	}
}

/*
 * Item slot button. Start sets the localized name for its type. SetItemCount updates the count and
 * then UpdateButtonStatus chooses enabled or disabled art, collider and label color from the
 * matching manager's can-use check, or from the count alone for the hammer. A click asks
 * ItemManager to use the item. StartCoroutine-driven watchers alternate: one waits for game over
 * while items remain and starts a wobble, and the other waits for the items to run out or game
 * over to clear, then stops the wobble and restarts the first.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;

public class ItemButton : MonoBehaviour
{
	/// <summary>
	/// Set in the inspector; it selects which branch every method below takes.
	/// </summary>
	[SerializeField]
	private EItemType itemType;

	public UILabel itemCountLabel;
	public UILabel itemTitleLabel;
	public BoxCollider boxCollider;
	public UISprite buttonBgSprite;
	public UISprite countBgSprite;
	/// <summary>
	/// Holds the last count given to SetItemCount. It drives the badge art and both watcher
	/// coroutines.
	/// </summary>
	private int itemCount;

	public UISprite itemIconSprite;
	public UILabel itemNameLabel;

	readonly private Color colorLabelEnable = Color.white; // White : #FFFFFF
	readonly private Color colorLabelDisable = new Color(40/255f, 36/255f, 28/255f); // Gray : #28241C

	public EItemType ItemType
	{
		get 
		{
			return itemType;
		}
	}


	// Use this for initialization
	void Start ()
	{
		// 이름을 설정하고..
		if(itemType == EItemType.Item_Undo)
		{
			// Types other than the five checked here keep the name label text from the prefab.
			itemNameLabel.text = Localization.Get("item_undo_title", true);
		}
		else if(itemType == EItemType.Item_Constructor)
		{
			itemNameLabel.text = Localization.Get("item_constructor_title", true);
		}
		else if(itemType == EItemType.Item_Cleaner)
		{
			itemNameLabel.text = Localization.Get("item_cleaner_title", true);
		}
		else if(itemType == EItemType.Item_Vaccine)
		{
			itemNameLabel.text = Localization.Get("item_vaccine_title", true);
		}
		else if(itemType == EItemType.Item_Hammer)
		{
			itemNameLabel.text = Localization.Get("item_hammer_title", true);
		}
	}

	void OnDestroy()
	{

	}

	public void SetItemCount(int count)
	{
		itemCountLabel.text = string.Format("{0}", count);
		itemCount = count;

		// The status is refreshed on every count change because the disabled badge art depends on
		// the count.
		UpdateButtonStatus();
	}

	public void OnItemUseButtonClicked()
	{
		// Validation and counting happen in ItemManager; this button only forwards its type.
		SceneSingleton<ItemManager>.Instance.UseItem(itemType);
	}
	
	public void UpdateButtonStatus()
	{
		// undo 아이템 경우에는, 하나도 게임 진행이 않된 경우에는, 사용할 수 없다.
		if(itemType == EItemType.Item_Undo)
		{
			// 디스 에이블
			if(SceneSingleton<GameManager>.Instance.CanUndo() == false)
			{
				// The collider gates taps on this NGUI button; the sprite and color changes are
				// only visual.
				boxCollider.enabled = false;
				buttonBgSprite.spriteName = "2048_ui_itemslot02";
				itemIconSprite.spriteName = "2048_ui_icon_item01_02";
				itemNameLabel.color = colorLabelDisable;

				// While disabled, the badge still tells an empty slot (count 0) from a stocked
				// one.
				if(itemCount == 0)
				{
					countBgSprite.spriteName = "2048_ui_icon_mark02";
				}
				else
				{
					countBgSprite.spriteName = "2048_ui_icon_mark";
				}
			}
			else // 에이블
			{
				boxCollider.enabled = true;
				buttonBgSprite.spriteName = "2048_ui_itemslot01";
				// When enabled, the badge always uses the normal mark, even at count 0, because
				// availability here comes from the manager check.
				countBgSprite.spriteName = "2048_ui_icon_mark";
				itemIconSprite.spriteName = "2048_ui_icon_item01_01";
				itemNameLabel.color = colorLabelEnable;
			}
		}
		else if(itemType == EItemType.Item_Constructor)
		{
			// 디스 에이블
			if(SceneSingleton<TileManager>.Instance.CanUseContructTower() == false)
			{
				boxCollider.enabled = false;
				buttonBgSprite.spriteName = "2048_ui_itemslot02";

				// For this type and the types below, a missing icon sprite is tolerated.
				if(itemIconSprite != null)
				{
					itemIconSprite.spriteName = "2048_ui_icon_item05_02";
				}
				itemNameLabel.color = colorLabelDisable;

				if(itemCount == 0)
				{
					countBgSprite.spriteName = "2048_ui_icon_mark02";
				}   
				else
				{
					countBgSprite.spriteName = "2048_ui_icon_mark";
				}
			}
			else // 에이블
			{
				boxCollider.enabled = true;
				buttonBgSprite.spriteName = "2048_ui_itemslot01";
				countBgSprite.spriteName = "2048_ui_icon_mark";

				if(itemIconSprite != null)
				{
					itemIconSprite.spriteName = "2048_ui_icon_item05_01";
				}
				itemNameLabel.color = colorLabelEnable;
			}
		}
		else if(itemType == EItemType.Item_Cleaner)
		{
			// 디스 에이블
			if(SceneSingleton<TileManager>.Instance.CanUseCleaner() == false)
			{
				boxCollider.enabled = false;
				buttonBgSprite.spriteName = "2048_ui_itemslot02";

				if(itemIconSprite != null)
				{
					itemIconSprite.spriteName = "2048_ui_icon_item03_02";
				}
				itemNameLabel.color = colorLabelDisable;

				if(itemCount == 0)
				{
					countBgSprite.spriteName = "2048_ui_icon_mark02";
				}
				else
				{
					countBgSprite.spriteName = "2048_ui_icon_mark";
				}
			}
			else // 에이블
			{
				boxCollider.enabled = true;
				buttonBgSprite.spriteName = "2048_ui_itemslot01";
				countBgSprite.spriteName = "2048_ui_icon_mark";
				if(itemIconSprite != null)
				{
					itemIconSprite.spriteName = "2048_ui_icon_item03_01";
				}
				itemNameLabel.color = colorLabelEnable;
			}
		}
		else if(itemType == EItemType.Item_Vaccine)
		{
			// 디스 에이블
			if(SceneSingleton<TileManager>.Instance.CanUseVaccine() == false)
			{
				boxCollider.enabled = false;
				buttonBgSprite.spriteName = "2048_ui_itemslot02";

				if(itemIconSprite != null)
				{
					itemIconSprite.spriteName = "2048_ui_icon_item04_02";
				}
				itemNameLabel.color = colorLabelDisable;

				if(itemCount == 0)
				{
					countBgSprite.spriteName = "2048_ui_icon_mark02";
				}
				else
				{
					countBgSprite.spriteName = "2048_ui_icon_mark";
				}
			}
			else // 에이블
			{
				boxCollider.enabled = true;
				buttonBgSprite.spriteName = "2048_ui_itemslot01";
				countBgSprite.spriteName = "2048_ui_icon_mark";
				if(itemIconSprite != null)
				{
					itemIconSprite.spriteName = "2048_ui_icon_item04_01";
				}
				itemNameLabel.color = colorLabelEnable;
			}
		}
		else if(itemType == EItemType.Item_Hammer)
		{
			// The hammer has no manager check: it is usable whenever its count is not 0.
			if(itemCount == 0)
			{
				boxCollider.enabled = false;
				buttonBgSprite.spriteName = "2048_ui_icon_skillslot";
				if(itemIconSprite != null)
				{
					itemIconSprite.spriteName = "2048_ui_icon_skill04_02";
				}
				
				// The hammer keeps the enable label color even while disabled, unlike the other
				// types.
				itemNameLabel.color = colorLabelEnable;

				if(itemCount == 0)
				{
					countBgSprite.spriteName = "2048_ui_icon_mark02";
				}
				else
				{
					countBgSprite.spriteName = "2048_ui_icon_mark";
				}
			}
			else
			{
				boxCollider.enabled = true;
				buttonBgSprite.spriteName = "2048_ui_icon_skillslot";
				countBgSprite.spriteName = "2048_ui_icon_mark";
				if(itemIconSprite != null)
				{
					itemIconSprite.spriteName = "2048_ui_icon_skill04_01";
				}
				
				itemNameLabel.color = colorLabelEnable;
			}
		}
	}


	/// <summary>
	/// item이 남아 있을 경우 애니메이션 플레이  
	/// </summary>
	public void PlayRemainAnimation()
	{
		// A count of 0 or below stops the wobble instead of starting it.
		if(itemCount > 0)
		{
			Func<IEnumerator> remainCoroutine = RemainAnimationCoroutine;
			StopCoroutine(remainCoroutine.Method.Name);
			StartCoroutine(remainCoroutine.Method.Name);
		}
		else
		{
			StopRemainAnimation();
		}
	}

	public void StopRemainAnimation()
	{
		TransformBehaviour tb = GetComponent<TransformBehaviour>();
		if(tb == null)
		{
			tb = gameObject.AddComponent<TransformBehaviour>();
		}
		
		tb.StopAllCoroutines();
		// Also stops every coroutine on this button, including the check and stop watchers, not
		// only the wobble.
		StopAllCoroutines();
		// Clears any tilt the wobble left behind.
		transform.localRotation = Quaternion.identity;
	}

	public void StartCheckRemainCoroutine()
	{
		StartCoroutine(CheckItemAnimationCoroutine());
	}
	
	private IEnumerator CheckItemAnimationCoroutine()
	{
		// The manager is looked up once. If it is absent, the loop ends at once and no wobble ever
		// starts.
		TileManager tileManager = SceneSingleton<TileManager>.Instance;
		while(true)
		{
			if(tileManager == null)
			{
				yield break;
			}

			// Leaves the loop only when items remain and the game is over. For example, a count of
			// 2 at game over starts the wobble.
			if(itemCount > 0)
			{
				if(tileManager.isGameOverState)
				{
					break;
				}
			}

			yield return null;
		}

		PlayRemainAnimation();
		StartCoroutine(StopRemainAimationCoroutine());
	}

	private IEnumerator StopRemainAimationCoroutine()
	{
		// vaccine은 이 조건식을 만족하지 않음. 항상 남은 경우를 표시해 준다.
		if(itemType == EItemType.Item_Vaccine)
		{
			// Vaccine returns here, so its wobble never stops and the check watcher is not
			// restarted.
			yield break;
		}

		TileManager tileManager = SceneSingleton<TileManager>.Instance;
		while(true)
		{
			if(tileManager == null)
			{
				yield break;
			}

			// The wobble ends when the items run out or the game-over state clears.
			if(itemCount == 0)
			{
				break;
			}

			if(tileManager.isGameOverState == false)
			{
				break;
			}

			yield return null;
		}

		// Stopping first and starting the check watcher afterwards keeps StopAllCoroutines from
		// cancelling the new watcher.
		StopRemainAnimation();
		// 다시 체크 코루틴 시작
		StartCoroutine(CheckItemAnimationCoroutine());

	}

	private  IEnumerator RemainAnimationCoroutine()
	{
		TransformBehaviour tb = GetComponent<TransformBehaviour>();
		if(tb == null)
		{
			tb = gameObject.AddComponent<TransformBehaviour>();
		}
		
		float aniTime = 0.1f;
		
		while(true)
		{
			// Swings from -5 to 5 degrees and back, 0.1 s per half scaled by Time.timeScale, so
			// one full cycle takes 0.2 s at scale 1.
			tb.PlayAnimation<float>(tb.localRotateFunc, new TransformData<float>(-5f, 5f, aniTime * Time.timeScale));
			yield return new WaitForSeconds(aniTime * Time.timeScale);
			
			tb.PlayAnimation<float>(tb.localRotateFunc, new TransformData<float>(5f, -5f, aniTime * Time.timeScale));
			yield return new WaitForSeconds(aniTime * Time.timeScale);
		}
	}
}

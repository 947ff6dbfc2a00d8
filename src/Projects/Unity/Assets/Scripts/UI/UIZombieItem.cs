/*
 * Shows an item icon above a zombie and, when the zombie dies, flies the icon to the matching item
 * button and grants the item. SetZombie starts CheckHPCoroutine, which waits until HP drops to 0
 * or below while Update keeps the icon over the zombie. A Zombie_ArrivedCage notice for the same
 * zombie stops that coroutine and fades the icon out instead, so no item is granted. The icon is
 * released with GameObjectPool.Destroy rather than destroyed outright.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class UIZombieItem : MonoBehaviour 
{
	public UISprite ItemSprite;
	private Zombie zombie;
	private EItemType itemType;
	public UIDamageEffectPanel uiDamageEffectPanel;
	void Awake()
	{
		if(SceneSingleton<NotificationCenter>.Instance != null)
		{
			NotificationCenter notificationCenter = SceneSingleton<NotificationCenter>.Instance;
			notificationCenter.AddObserver(On_Zombie_ArrivedCage, Message.Zombie_ArrivedCage);
		}
	}	
	private void Update () 
	{
		if(zombie != null && zombie.HP > 0)
		{
			// Offsets are in UI units: 35 above the health bar, or 100 above the zombie's own
			// position when it has no bar.
			if(zombie.heathBar != null)
			{
				transform.localPosition = uiDamageEffectPanel.GetUICameraPosition(zombie.heathBar.gameObject);
				transform.localPosition += Vector3.up * 35.0f;
			}
			else
			{
				transform.localPosition = uiDamageEffectPanel.GetUICameraPosition(zombie.gameObject);
				transform.localPosition += Vector3.up * 100.0f;
			}
			
		}
	}
	public void SetZombie(Zombie zombie)
	{
		this.zombie = zombie;
		// The coroutine is started by its method name and reads this.zombie, so the zombie must be
		// assigned first, as it is here.
		StartCoroutine(new System.Func<IEnumerator>(CheckHPCoroutine).Method.Name);
	}

	public void SetItemType(EItemType itemType)
	{
		this.itemType = itemType;
		// Item types not listed here keep whatever sprite the icon already had.
		if(itemType == EItemType.Item_Hammer)
		{
			ItemSprite.spriteName = "2048_ui_icon_skill04_01";
		}
		else if(itemType == EItemType.Item_Heart)
		{
			ItemSprite.spriteName = "2048_ui_icon_item01_03";
		}
		else if(itemType == EItemType.Item_Constructor)
		{
			ItemSprite.spriteName = "2048_ui_icon_item02_03";
		}
		else if(itemType == EItemType.Item_Cleaner)
		{
			ItemSprite.spriteName = "2048_ui_icon_item03_03";
		}
		else if(itemType == EItemType.Item_Vaccine)
		{
			ItemSprite.spriteName = "2048_ui_icon_item04_03";
		}
	}
	
	private void On_Zombie_ArrivedCage(Notification notification)
	{
		// The payload is read under the key zombie; only the icon bound to that same zombie
		// reacts.
		Zombie zombie = (Zombie)notification.userInfo["zombie"];
		if(zombie == this.zombie)
		{
			StopAllCoroutines();
			// Unity cannot start a coroutine on an inactive object, hence the check.
			if(gameObject.activeSelf)
			{
				StartCoroutine(DestroyCoroutine());
			}
		}
	}
	IEnumerator DestroyCoroutine()
	{
		TransformBehaviour tb = TransformBehaviour.GetTransformBehaviour(gameObject);
		tb.PlayAnimation(tb.alphaFunc, new TransformData<float>(1.0f, 0.0f, 0.5f));
		// Waits the same 0.5 s as the fade so the icon is fully transparent before it is pooled.
		yield return new WaitForSeconds(0.5f);
		GameObjectPool.Destroy(gameObject);
	}
	
	private IEnumerator CheckHPCoroutine()
	{
		while(zombie.HP > 0)
		{
			yield return null;
		}
		// A zombie whose status is Unknown once its HP runs out grants nothing; the icon is just
		// pooled.
		if(zombie.status == Zombie.EZombieStatus.Unknown)
		{
			GameObjectPool.Destroy(gameObject);
			yield break;
		}
		
		GameObject targetObj = null;
		// The first button for this item type is the flight target; with no button the icon is
		// pooled and the item is not granted.
		List<ItemButton> itemButtons = SceneSingleton<ItemManager>.Instance.GetItemButton(itemType);
		if(itemButtons.Count > 0)
		{
			targetObj = itemButtons[0].gameObject;
		}
		
		
		if(targetObj == null)
		{
			GameObjectPool.Destroy(gameObject);
			yield break;
		}
		
		TransformBehaviour tb = TransformBehaviour.GetTransformBehaviour(gameObject);
		// The icon first rises 50 units in 0.5 s, then holds until a full second has passed before
		// it flies.
		tb.PlayAnimation<Vector3>(tb.moveLocalFunc, new TransformData<Vector3>(tb.transform.localPosition, tb.transform.localPosition + Vector3.up * 50.0f, 0.5f, TransformMethod.EaseOut));
		yield return new WaitForSeconds(1.0f);

		
		// Flight, bounce and scale all run together for 1 s; AddItem is called only after that
		// wait, so the item count changes when the icon lands.
		tb.PlayAnimation<Vector3>(tb.moveWorldFunc, new TransformData<Vector3>(tb.transform.position, targetObj.transform.position, 1.0f, TransformMethod.EaseIn));
		tb.PlayAnimation<Vector3>(tb.moveLocalRelativeFunc, new TransformData<Vector3>(Vector3.zero, Vector3.up * 100.0f , 1.0f, TransformMethod.Bounce)); // 위로 튕기기
		tb.PlayAnimation<float>(tb.scaleFunc, new TransformData<float>(1.0f, 1.5f , 1.0f, TransformMethod.Bounce));
		yield return new WaitForSeconds(1.0f);
		SceneSingleton<ItemManager>.Instance.AddItem(itemType, 1);
		
		GameObjectPool.Destroy(gameObject);

	}
}

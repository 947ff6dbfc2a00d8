/*
 * Spawns floating UI feedback on one scene-wide panel: damage numbers, upgrade and perfect labels,
 * block values, and per-zombie health bars and item markers. Each effect takes an instance from
 * GameObjectPool, parents it under this panel and places it with GetUICameraPosition. That method
 * maps a world object onto panel coordinates using the camera and the UIRoot height cached in
 * Awake. Most effects then hand their motion, fade and scale to a TransformBehaviour, while
 * PerfectEffect sequences its stages in a coroutine. Damage numbers and health bars are driven by
 * NotificationCenter messages registered in Awake, and zombies whose option contains "gold" get
 * neither.
 */
using System;
using System.Collections;
using UnityEngine;

public class UIDamageEffectPanel : SceneSingleton<UIDamageEffectPanel>
{
	public AnimationCurve criticalScaleCurve;
	public AnimationCurve normalScaleCurve;

	public UnityEngine.Camera camera;
	public UIRoot uiRoot;

	public UILabel normalDamageLabelPrefab;
	public UILabel criticalDamageLabelPrefab;
	public UILabel damageUpgradeEffectLabelPrefab;
	public UILabel criticalUpgradeEffectLabelPrefab;
	public UILabel perfectEffectLabelPrefab;
	public UIZombieHealth uiZombieHealthPrefab;
	public UIZombieItem uiZombieItemPrefab;
	public UIZombieValue uiZombieValuePrefab;
	public UILabel blockValueEffectLabelPrefab;

	/// <summary>
	/// The virtual size of the UI in UIRoot units. It is filled once in Awake and used to scale
	/// viewport coordinates.
	/// </summary>
	float height;
	float width;

	void Awake()
	{
		// Observers are added only if a NotificationCenter already exists when this Awake runs.
		// Otherwise no damage numbers or health bars appear.
		if(SceneSingleton<NotificationCenter>.Instance != null)
		{
			NotificationCenter nc = SceneSingleton<NotificationCenter>.Instance;
			nc.AddObserver(On_Bullet_MakeDamage, Message.Bullet_MakeDamage);
			nc.AddObserver(On_Zombie_Initialized, Message.Zombie_Initialized);
		}

		// Width follows the camera aspect at Awake time: an activeHeight of 720 with a 16:9 camera
		// gives a width of 1280. Later aspect changes are not picked up.
		float aspect = camera.aspect;
		height = uiRoot.activeHeight;
		width = height * aspect;
	}	

	public Vector3 GetUICameraPosition(GameObject go)
	{
		// Viewport coordinates run from 0 to 1 starting at the bottom-left. Scaling by the virtual
		// size and subtracting half of it gives an offset from the screen centre. With a 1280 ×
		// 720 size, viewport (0.75, 0.5) becomes (960, 360) and then (320, 0).
		Vector3 vp = camera.WorldToViewportPoint(go.transform.position);
		vp.x *= width;
		vp.y *= height;

		vp.x -= width/2.0f;
		vp.y -= height/2.0f;
		// z is cleared so labels sit flat on the panel whatever the object's depth.
		vp.z = 0.0f;
		return vp;
	}

	public void DamageUpgradeEffect(GameObject target)
	{
		UILabel instance = GameObjectPool.Instantiate<UILabel>(damageUpgradeEffectLabelPrefab.gameObject);
		// Assigning transform.parent keeps the world transform, so position, scale and rotation
		// are set afterwards in panel space. Every spawned widget here follows the same order.
		instance.transform.parent = transform;
		instance.transform.localPosition = GetUICameraPosition(target.gameObject);
		instance.transform.localScale = Vector3.one;
		instance.transform.localRotation = Quaternion.identity;

		TransformBehaviour tb = TransformBehaviour.GetTransformBehaviour(instance.gameObject);
		Vector3 startPos = tb.transform.localPosition;
		// The label rises 30 units while fading out over one second, both with ease-in.
		Vector3 targetPos = startPos + Vector3.up * 30;
		float aniTime = 1.0f;

		tb.PlayAnimation<Vector3>(tb.moveLocalFunc, new TransformData<Vector3>(startPos, targetPos, aniTime, TransformMethod.EaseIn));
		tb.PlayAnimation<float>(tb.alphaFunc, new TransformData<float>(1.0f, 0.0f, aniTime, TransformMethod.EaseIn));	
	
	}

	/// <summary>
	/// Same rise and fade as DamageUpgradeEffect, using the critical upgrade label.
	/// </summary>
	public void CriticalUpgradeEffect(GameObject target)
	{
		UILabel instance = GameObjectPool.Instantiate<UILabel>(criticalUpgradeEffectLabelPrefab.gameObject);
		instance.transform.parent = transform;
		instance.transform.localPosition = GetUICameraPosition(target.gameObject);
		instance.transform.localScale = Vector3.one;
		instance.transform.localRotation = Quaternion.identity;

		TransformBehaviour tb = TransformBehaviour.GetTransformBehaviour(instance.gameObject);
		Vector3 startPos = tb.transform.localPosition;
		Vector3 targetPos = startPos + Vector3.up * 30;
		float aniTime = 1.0f;
		
		tb.PlayAnimation<Vector3>(tb.moveLocalFunc, new TransformData<Vector3>(startPos, targetPos, aniTime, TransformMethod.EaseIn));
		tb.PlayAnimation<float>(tb.alphaFunc, new TransformData<float>(1.0f, 0.0f, aniTime, TransformMethod.EaseIn));	
	}
	

	void CriticalDamageEffect(float damage, GameObject target)
	{
		UILabel instance = GameObjectPool.Instantiate<UILabel>(criticalDamageLabelPrefab.gameObject);
		instance.text = damage.ToString();
		instance.transform.parent = transform;
		instance.transform.localPosition = GetUICameraPosition(target.gameObject);
		instance.transform.localScale = Vector3.one;
		instance.transform.localRotation = Quaternion.identity;

		TransformBehaviour tb = TransformBehaviour.GetTransformBehaviour(instance.gameObject);
		Vector3 startPos = tb.transform.localPosition;
		Vector3 targetPos = startPos + Vector3.down * 30;
		// The number drops 30 units and drifts sideways by 20 to 30 units in a random direction. A
		// positive first roll sends it left; otherwise it goes right.
		targetPos.x += UnityEngine.Random.Range(-1.0f, 1.0f) > 0.0f ? UnityEngine.Random.Range(-20.0f, -30.0f) : UnityEngine.Random.Range(20.0f, 30.0f);
		float aniTime = 1.0f;

		tb.PlayAnimation<Vector3>(tb.moveLocalFunc, new TransformData<Vector3>(startPos, targetPos, aniTime, TransformMethod.EaseIn));
		// A relative bounce of up to 100 units is layered on the base move, and scale grows from 0
		// to 1 along criticalScaleCurve.
		tb.PlayAnimation<Vector3>(tb.moveLocalRelativeFunc, new TransformData<Vector3>(Vector3.zero, Vector3.up* 100, aniTime, TransformMethod.Bounce));	
		tb.PlayAnimation<float>(tb.alphaFunc, new TransformData<float>(2.0f, 0.0f, aniTime));
		tb.PlayAnimation<float>(tb.scaleFunc, new TransformData<float>(0.0f, 1, aniTime, criticalScaleCurve));
	}
	void NormalDamageEffect(float damage, GameObject target)
	{
		UILabel instance = GameObjectPool.Instantiate<UILabel>(normalDamageLabelPrefab.gameObject);
		instance.text = damage.ToString();
		instance.transform.parent = transform;
		instance.transform.localPosition = GetUICameraPosition(target.gameObject);
		instance.transform.localScale = Vector3.one;
		instance.transform.localRotation = Quaternion.identity;

		TransformBehaviour tb = TransformBehaviour.GetTransformBehaviour(instance.gameObject);
		Vector3 startPos = tb.transform.localPosition;
		Vector3 targetPos = startPos + Vector3.up * 30;
		// Normal hits are shorter than criticals: half a second rising 30 units, with a fade and a
		// scale along normalScaleCurve.
		float aniTime = 0.5f;
		tb.PlayAnimation<Vector3>(tb.moveLocalFunc, new TransformData<Vector3>(startPos, targetPos, aniTime));
		tb.PlayAnimation<float>(tb.alphaFunc, new TransformData<float>(1.0f, 0.0f, aniTime));	
		tb.PlayAnimation<float>(tb.scaleFunc, new TransformData<float>(0.0f, 1, aniTime, normalScaleCurve));
	}
	public void PerfectEffect(GameObject target)
	{
		UILabel instance = GameObjectPool.Instantiate<UILabel>(perfectEffectLabelPrefab.gameObject);
		instance.transform.parent = transform;
		instance.transform.localPosition = GetUICameraPosition(target.gameObject);
		instance.transform.localScale = Vector3.one;
		instance.transform.localRotation = Quaternion.identity;

		Func<object, IEnumerator> coroutine = PerfectEffectCoroutine;
		// The label is passed as the single object argument that StartCoroutine by name allows.
		StartCoroutine(coroutine.Method.Name, instance);
	}
	public void BlockValueEffect(Block block)
	{
		UILabel instance = GameObjectPool.Instantiate<UILabel>(blockValueEffectLabelPrefab.gameObject);
		instance.text = block.Value.ToString();
		instance.transform.parent = transform;
		instance.transform.localPosition = GetUICameraPosition(block.gameObject);
		instance.transform.localScale = Vector3.one;
		instance.transform.localRotation = Quaternion.identity;
		
		TransformBehaviour tb = TransformBehaviour.GetTransformBehaviour(instance.gameObject);
		// Set before PlayAnimation so it applies to this fade. The label does not move; it only
		// fades over 0.5 s at the block's position.
		tb.ignoreTimeScale = true;
		float aniTime = 0.5f;
		tb.PlayAnimation<float>(tb.alphaFunc, new TransformData<float>(1.0f, 0.0f, aniTime, TransformMethod.EaseIn));	
	}

	public void SetZombieValue(Zombie zombie)
	{
		// The value prefab is optional, and without it no value widget is made. Only parent, scale
		// and rotation are set here, not position.
		if(uiZombieValuePrefab == null)
			return;

		UIZombieValue instance = GameObjectPool.Instantiate<UIZombieValue>(uiZombieValuePrefab.gameObject);
		instance.SetZombie(zombie);
		instance.transform.parent = transform;	
		instance.transform.localScale = Vector3.one;
		instance.transform.localRotation = Quaternion.identity;
	}

	/// <summary>
	/// Uses case-sensitive exact matches for five names. Anything else, including different casing,
	/// gives Item_Unknown.
	/// </summary>
	EItemType GetItemTypeFromString(string item)
	{
		if(item == "Hammer")
			return EItemType.Item_Hammer;
		if(item == "Undo")
			return EItemType.Item_Undo;
		if(item == "Constructor")
			return EItemType.Item_Constructor;
		if(item == "Cleaner")
			return EItemType.Item_Cleaner;
		if(item == "Vaccine")
			return EItemType.Item_Vaccine;
		
		return EItemType.Item_Unknown;
	}

	IEnumerator PerfectEffectCoroutine(object obj)
	{
		UILabel label = (UILabel)obj;
		
		TransformBehaviour tb = TransformBehaviour.GetTransformBehaviour(label.gameObject);
		Vector3 sPos = tb.transform.localPosition;
		Vector3 tPos = sPos + Vector3.up * 100;

		float time = 0.5f;

		// The 1.5 s rise spans the whole effect: 0.5 s of fade and scale in, a 0.5 s hold, then a
		// 0.5 s fade out.
		tb.PlayAnimation<Vector3>(tb.moveLocalFunc, new TransformData<Vector3>(sPos, tPos, time*3.0f));
		tb.PlayAnimation<float>(tb.alphaFunc, new TransformData<float>(0.0f, 1.0f, time));	
		tb.PlayAnimation<float>(tb.scaleFunc, new TransformData<float>(0.0f, 1.0f, time));
		yield return new WaitForSeconds(time);

		yield return new WaitForSeconds(time);

		tb.PlayAnimation<float>(tb.alphaFunc, new TransformData<float>(1.0f, 0.0f, time));
	}


	void On_Bullet_MakeDamage(Notification notification)
	{
		Bullet bullet = (Bullet)notification.userInfo["bullet"];
		BulletShotData data = (BulletShotData)notification.userInfo["shotData"];
		float damage = (float)notification.userInfo["damage"];
		bool isCritical = (bool)notification.userInfo["isCritical"];

		Zombie zombie = (Zombie)notification.userInfo["target"];

		// Zombies whose option text contains "gold" show no damage numbers.
		if(string.IsNullOrEmpty(zombie.ZombieData.Option) == false
		   && zombie.ZombieData.Option.Contains("gold"))
			return;

		// Rounded to a whole number so the label shows, for example, 13 rather than 12.6.
		damage = Mathf.RoundToInt(damage);
		if(isCritical)
		{
			CriticalDamageEffect(damage, zombie.gameObject);
		}
		else
		{
			NormalDamageEffect(damage, zombie.gameObject);
		}
	}
	
	void On_Zombie_Initialized(Notification notification)
	{
		Zombie zombie = (Zombie)notification.userInfo["zombie"];

		if(string.IsNullOrEmpty(zombie.ZombieData.Option) == false
		   && zombie.ZombieData.Option.Contains("gold"))
			return;

		// Each health bar gets a reference to this panel, which it uses to follow its zombie on
		// screen.
		UIZombieHealth instance = GameObjectPool.Instantiate<UIZombieHealth>(uiZombieHealthPrefab.gameObject);
		instance.SetZombie(zombie);
		instance.uiDamageEffectPanel = this;
		instance.transform.parent = transform;	
		instance.transform.localScale = Vector3.one;
		instance.transform.localRotation = Quaternion.identity;

		// An item marker is added only when the zombie's item name maps to a known single item
		// type.
		if(string.IsNullOrEmpty(zombie.ZombieData.Item) == false)
		{
			EItemType itemType = GetItemTypeFromString(zombie.ZombieData.Item);
			if(itemType != EItemType.Item_Unknown
			   && itemType != EItemType.Item_All)
			{
				UIZombieItem itemInstance = GameObjectPool.Instantiate<UIZombieItem>(uiZombieItemPrefab.gameObject);
				itemInstance.SetItemType(itemType);
				itemInstance.SetZombie(zombie);
				itemInstance.uiDamageEffectPanel = this;
				itemInstance.transform.parent = transform;	
				itemInstance.transform.localScale = Vector3.one;
				itemInstance.transform.localRotation = Quaternion.identity;
			}
		}
	}
}

/*
 * Shows a slide-in tutorial panel whose icon, text and narrator depend on an ETutoralType.
 * SetTutorialType fills the widgets, resizes the icon and restarts TutorialUIAnimationCoroutine.
 * That coroutine slides aniObject in from x = -800 and, for every type except ItemConstructor and
 * ItemHammer, fades the panel out after two seconds. For StartZombieWave it also pulses
 * alertEffectSprite in a separate coroutine, which SetTutorialType does not stop. The widget
 * cached in Awake carries the panel alpha.
 */
using UnityEngine;
using System.Collections;

public class TutorialUI : MonoBehaviour
{
	public UILabel itemDescLabel;
	public UISprite itemIconSprite;
	public UISprite itemIconBgSprite;
	public UISprite narratorSprite;
	public UISprite alertEffectSprite;
	UIWidget widget;

	public TransformBehaviour aniObject;

	void Awake()
	{
		// Needs a UIWidget on this same GameObject, because every alpha change in this class goes
		// through it.
		widget = gameObject.GetComponent<UIWidget>();
	}
	
	void Start()
	{
		widget.alpha = 1.0f;
		// Parks the panel 800 units to the left, the same point the slide-in animation starts
		// from.
		aniObject.transform.localPosition = new Vector3(-800, 0, 0);
	}

	void Update()
	{
	}

	public void SetTutorialType(ETutoralType tutorialType)
	{
		System.Func<object, IEnumerator> coroutine = TutorialUIAnimationCoroutine;
		// Stops a slide or fade still running from an earlier call before the new content is set.
		// This only works because the coroutine is started by name below.
		StopCoroutine(coroutine.Method.Name);

		// The panel stays hidden until the coroutine starts, which sets alpha back to 1.
		widget.alpha = 0.0f;
		bool autoDisappear = true;

		if(tutorialType ==  ETutoralType.PlayGame)
		{
			itemIconSprite.spriteName = "2048_icon_exclam";
			itemDescLabel.text = Localization.Get("playgame_desc", true);
			itemDescLabel.color = Color.white;
			narratorSprite.spriteName = "G_H3";
			itemIconBgSprite.gameObject.SetActive(true);
		}
		else if(tutorialType == ETutoralType.ItemConstructor)
		{
			itemIconSprite.spriteName = "2048_ui_icon_item05_01";
			itemDescLabel.text = Localization.Get("item_constructor_desc", true);
			itemDescLabel.color = Color.white;
			narratorSprite.spriteName = "G_H3";
			itemIconBgSprite.gameObject.SetActive(true);
			// Item tutorials keep the panel on screen: the coroutine returns right after the
			// slide-in and never fades.
			autoDisappear = false;
		}
		else if(tutorialType == ETutoralType.ItemHammer)
		{
			itemIconSprite.spriteName = "2048_ui_icon_skill04_01";
			itemDescLabel.text = Localization.Get("item_hammer_desc", true);
			itemDescLabel.color = Color.white;
			narratorSprite.spriteName = "G_H3";
			itemIconBgSprite.gameObject.SetActive(true);
			autoDisappear = false;
		}
		else if(tutorialType == ETutoralType.SkillDamageUpgrade)
		{
			itemIconSprite.spriteName = "2048_ui_icon_skill01_01";
			itemDescLabel.text = Localization.Get("completed_skill_tower_upgrade", true);
			itemDescLabel.color = Color.white;
			narratorSprite.spriteName = "G_H3";
			itemIconBgSprite.gameObject.SetActive(true);
		}
		else if(tutorialType == ETutoralType.SkillCriticalHit)
		{
			itemIconSprite.spriteName = "2048_ui_icon_skill02_01";
			itemDescLabel.text = Localization.Get("completed_skill_critical_upgade", true);
			itemDescLabel.color = Color.white;
			narratorSprite.spriteName = "G_H3";
			itemIconBgSprite.gameObject.SetActive(true);
		}
		else if(tutorialType == ETutoralType.SkillAttakRange)
		{
			itemIconSprite.spriteName = "2048_ui_icon_skill03_01";
			itemDescLabel.text = Localization.Get("completed_skill_attack_speed", true);
			itemDescLabel.color = Color.white;
			narratorSprite.spriteName = "G_H3";
			itemIconBgSprite.gameObject.SetActive(true);
		}
		else if(tutorialType == ETutoralType.StartZombieWave)
		{
			itemIconSprite.spriteName = "2048_icon_zombie";
			itemDescLabel.text = Localization.Get("start_zombie_wave", true);
			itemDescLabel.color = Color.white;
			narratorSprite.spriteName = "Billy_H4";
			itemIconBgSprite.gameObject.SetActive(true);

			// Restarted by name, so a second wave alert begins its three pulses again instead of
			// running two sets at once.
			System.Func<IEnumerator> alertCoroutine = AlertEffectCoroutine;
			StopCoroutine(alertCoroutine.Method.Name);
			StartCoroutine(alertCoroutine.Method.Name);
		}
		else
		{
			itemIconSprite.spriteName = "2048_icon_exclam";
			itemDescLabel.text = Localization.Get("item_unknown_desc", true);
			itemDescLabel.color = Color.blue;
			narratorSprite.spriteName = "G_H3";
			itemIconBgSprite.gameObject.SetActive(true);
		}
		// MakePixelPerfect sets the sprite to its native size, and the icon is then scaled to a
		// width of 70 keeping its aspect ratio. A 140 × 100 sprite becomes 70 × 50. Multiplying
		// before the integer division keeps precision, since 100 / 140 alone would be 0.
		itemIconSprite.MakePixelPerfect();
		int height = itemIconSprite.height * 70/itemIconSprite.width;
		itemIconSprite.width = 70;
		itemIconSprite.height = height;

		// StartCoroutine by name passes one object argument, which is why the coroutine receives
		// autoDisappear as an object and casts it back.
		StartCoroutine(coroutine.Method.Name, autoDisappear);
	}

	public IEnumerator TutorialUIAnimationCoroutine(object obj)
	{
		bool autoDisappear = (bool)obj;
		float appearTime = 0.5f;

		widget.alpha = 1.0f;

		// Slides aniObject from x = -800 to its local origin over appearTime with an ease-out,
		// from the same start point on every call.
		aniObject.PlayAnimation(aniObject.moveLocalFunc, new TransformData<Vector3>(new Vector3(-800, 0, 0), Vector3.zero, appearTime, TransformMethod.EaseOut));
		if(autoDisappear == false)
			yield break;

		// The panel stays fully visible for two seconds before fading.
		yield return new WaitForSeconds(2.0f);


		float duration = 0.0f;
		while(duration <= appearTime)
		{
			// A linear fade over appearTime, driven by frame time. With 0.2 s frames, alpha goes
			// 1, 0.6, 0.2; the loop then ends at 0.6 s and alpha is forced to 0 below.
			float alpha = Mathf.Lerp(1.0f, 0.0f, duration / appearTime);
			widget.alpha = alpha;
			
			duration += Time.deltaTime;
			
			yield return null;
		}
		widget.alpha = 0.0f;
	}

	public IEnumerator AlertEffectCoroutine()
	{

		if(alertEffectSprite == null)
			yield break;

		// Reuses the TransformBehaviour already on the effect sprite, or adds one the first time.
		TransformBehaviour tb = alertEffectSprite.gameObject.GetComponent<TransformBehaviour>();
		if(tb == null)
		{
			tb = alertEffectSprite.gameObject.AddComponent<TransformBehaviour>();
		}
		float aniTime = 1.4f;
		float targetAlpha = 0.3f;

		// Three alpha bounces from 0 up to 0.3, each lasting 1.4 s, about 4.2 s in all.
		tb.PlayAnimation(tb.alphaFunc, new TransformData<float>(0.0f, targetAlpha, aniTime, TransformMethod.Bounce));
		yield return new WaitForSeconds(aniTime);

		tb.PlayAnimation(tb.alphaFunc, new TransformData<float>(0.0f, targetAlpha, aniTime, TransformMethod.Bounce));
		yield return new WaitForSeconds(aniTime);

		tb.PlayAnimation(tb.alphaFunc, new TransformData<float>(0.0f, targetAlpha, aniTime, TransformMethod.Bounce));
		yield return new WaitForSeconds(aniTime);
	}

}

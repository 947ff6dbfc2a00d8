/*
 * Shows one tutorial guide step. SetTutorialData fills the dialogue, the narrator face and the
 * arrow orientation from a TutorialData. ShowAlertAnimation pulses the guide object, and
 * CompleteTutorial removes the guide through GameObjectPool.
 */
using UnityEngine;
using System.Collections;

public class TutorialSwifeGuideUI : MonoBehaviour
{
	public UILabel dialogueLabel;
	public UISprite narratorSprite;

	public GameObject swifeGuideObject;
	public UISprite arrowSprite;

	void Awake()
	{
	}
	
	void Start()
	{
	}

	void Update()
	{
	}

	public void SetTutorialData(TutorialData tutorialData)
	{
		dialogueLabel.text = Localization.Get(tutorialData.Dialogue, true);
		dialogueLabel.color = Color.white;

		// A FaceType other than 0 or 1 leaves the narrator sprite as it was.
		if(tutorialData.FaceType == 0)
		{
			narratorSprite.spriteName = "G_H3";
		}
		else if(tutorialData.FaceType == 1)
		{
			narratorSprite.spriteName = "Billy_H4";
		}

		// The arrow is turned only by flipping the sprite. An ActionData outside these four
		// strings keeps the previous flip.
		if(tutorialData.ActionData.Equals("right"))
		{
			arrowSprite.flip = UIBasicSprite.Flip.Horizontally;
		}
		else if(tutorialData.ActionData.Equals("left"))
		{
			arrowSprite.flip = UIBasicSprite.Flip.Vertically;
		}
		else if(tutorialData.ActionData.Equals("up"))
		{
			arrowSprite.flip = UIBasicSprite.Flip.Nothing;
		}
		else if(tutorialData.ActionData.Equals("down"))
		{
			arrowSprite.flip = UIBasicSprite.Flip.Both;
		}

	}

	public void ShowAlertAnimation()
	{
		// Unity cannot start a coroutine on an inactive GameObject, so this call does nothing
		// while the guide is hidden.
		if(gameObject.activeSelf == false)
			return;
		
		// Stopping and then starting by the method's name restarts the pulse from its first bounce
		// if it is called mid-animation. The string form is needed because only coroutines started
		// by name can be stopped by name.
		System.Func<IEnumerator> coroutine = AlertAnimationCoroutine;
		StopCoroutine(coroutine.Method.Name);
		StartCoroutine(coroutine.Method.Name);
	}

	public void CompleteTutorial()
	{
		GameObjectPool.Destroy(gameObject);
	}

	IEnumerator AlertAnimationCoroutine()
	{
		TransformBehaviour tb = TransformBehaviour.GetTransformBehaviour(swifeGuideObject.gameObject);
		// Three scale bounces from 1.0 to 1.3. Each wait is 0.3 × timeScale scaled seconds, which
		// lasts 0.3 real seconds whenever timeScale is nonzero: at timeScale 2 it is 0.6 scaled
		// seconds.
		tb.PlayAnimation(tb.scaleFunc, new TransformData<float>(1.0f, 1.3f, 0.3f * Time.timeScale, TransformMethod.Bounce));
		yield return new WaitForSeconds(0.3f * Time.timeScale);

		tb.PlayAnimation(tb.scaleFunc, new TransformData<float>(1.0f, 1.3f, 0.3f * Time.timeScale, TransformMethod.Bounce));
		yield return new WaitForSeconds(0.3f * Time.timeScale);

		tb.PlayAnimation(tb.scaleFunc, new TransformData<float>(1.0f, 1.3f, 0.3f * Time.timeScale, TransformMethod.Bounce));
		yield return new WaitForSeconds(0.3f * Time.timeScale);

		yield return null;
	}

}

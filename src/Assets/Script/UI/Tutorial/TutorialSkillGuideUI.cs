/*
 * Points at a skill button during the tutorial: it shows localized narrator text, moves a guide
 * marker onto the damage or critical skill button, and bounces it until the object is removed.
 * ShowAlertAnimation pulses the marker when the player presses the wrong thing. Coroutines are
 * started by name so each can be stopped and restarted without stacking copies.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class TutorialSkillGuideUI : MonoBehaviour
{
  public UILabel dialogueLabel;
  public UISprite narratorSprite;
  public GameObject skillGuideObject;

  public TutorialData tutorialData;
	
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
    this.tutorialData = tutorialData;

    dialogueLabel.text = Localization.Get(tutorialData.Dialogue);
    dialogueLabel.color = Color.white;
    
    if (tutorialData.FaceType == 0)
    {
      narratorSprite.spriteName = "G_H3";
    }
    else if (tutorialData.FaceType == 1)
    {
      narratorSprite.spriteName = "Billy_H4";
    }

    // ActionData must not be null, as Equals is called on it; "damage" targets skill button 0 and
    // "critical" button 1, and any other value leaves the marker where it was.
    if (tutorialData.ActionData.Equals("damage"))
    {
      skillGuideObject.transform.position = SceneSingleton<SkillManager>.Instance.skillButtonList[0].transform.position;
    }
    else if (tutorialData.ActionData.Equals("critical"))
    {
      skillGuideObject.transform.position = SceneSingleton<SkillManager>.Instance.skillButtonList[1].transform.position;
    }

    // Unity cannot start a coroutine on an inactive object, so the bounce is skipped while hidden.
    if (!gameObject.activeSelf)
    {
      return;
    }
    // Stopping by name first makes repeated calls restart the bounce instead of running two loops.
    StopCoroutine(nameof(NotifyAnimationCoroutine));
    StartCoroutine(nameof(NotifyAnimationCoroutine));
  }

  public void ShowAlertAnimation()
  {
    if (!gameObject.activeSelf)
    {
      return;
    }
    StopCoroutine(nameof(AlertAnimationCoroutine));
    StartCoroutine(nameof(AlertAnimationCoroutine));
  }

  public void CompleteTutorial()
  {
    GameObjectPool.Destroy(gameObject);
  }

  /// <summary>
  /// Captures the position once, so every bounce runs from the same start 30 units down to 30 units
  /// up, never drifting upward.
  /// </summary>
  IEnumerator NotifyAnimationCoroutine()
  {
    var startPos = skillGuideObject.transform.localPosition;
    var finishPos = startPos + new Vector3(0f, 30f, 0f);

    var tb = TransformBehaviour.GetTransformBehaviour(skillGuideObject.gameObject);

    // Loops until stopped by name or until the object is removed through CompleteTutorial.
    while (true)
    {
      tb.PlayAnimation(tb.moveLocalFunc, new TransformData<Vector3>(startPos, finishPos, 0.5f * Time.timeScale, TransformMethod.Bounce));
      // WaitForSeconds runs on scaled time, so multiplying by timeScale keeps each cycle at about
      // 0.5 real seconds.
      yield return new WaitForSeconds(0.5f * Time.timeScale);
    }  
  }
  
  /// <summary>
  /// Three bouncing pulses from scale 1.0 to 1.3, about 0.3 real seconds apart, then it ends.
  /// </summary>
  IEnumerator AlertAnimationCoroutine()
  {
    var tb = TransformBehaviour.GetTransformBehaviour(skillGuideObject.gameObject);
    tb.PlayAnimation(tb.scaleFunc, new TransformData<float>(1.0f, 1.3f, 0.3f * Time.timeScale, TransformMethod.Bounce));
    yield return new WaitForSeconds(0.3f * Time.timeScale);
    tb.PlayAnimation(tb.scaleFunc, new TransformData<float>(1.0f, 1.3f, 0.3f * Time.timeScale, TransformMethod.Bounce));
    yield return new WaitForSeconds(0.3f * Time.timeScale);
    tb.PlayAnimation(tb.scaleFunc, new TransformData<float>(1.0f, 1.3f, 0.3f * Time.timeScale, TransformMethod.Bounce));
    yield return new WaitForSeconds(0.3f * Time.timeScale);
    yield return null;
  }
}

/*
 * Shows one tutorial dialogue box: it fills the label with localized text, picks a narrator
 * portrait and slides the box in. When the OK button is pressed it removes itself and posts a
 * tutorial-finished notification carrying its TutorialData. SetTutorialData must run before the OK
 * button is pressed, since the notification sends whatever data was last set.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class TutorialDialogUI : MonoBehaviour
{
  public UILabel dialogueLabel;
  public UISprite narratorSprite;
  
  private UIWidget widget;
  public TransformBehaviour aniObject;
  private TutorialData tutorialData;

  void Awake()
  {
    // Cached in Awake so Start and the animation coroutine can set alpha without looking it up
    // again.
    widget = this.gameObject.GetComponent<UIWidget>();
  }

  void Start()
  {
    widget.alpha = 1f;
  }

  void Update()
  {
    
  }

  public void SetTutorialData(TutorialData tutorialData)
  {
    this.tutorialData = tutorialData;

    dialogueLabel.text = Localization.Get(tutorialData.Dialogue);
    dialogueLabel.color = Color.white;
    
    // Only face types 0 and 1 choose a portrait; any other value keeps the sprite the box already
    // had.
    if (tutorialData.FaceType == 0)
    {
      narratorSprite.spriteName = "G_H3";
    }
    else if (tutorialData.FaceType == 1)
    {
      narratorSprite.spriteName = "Billy_H4";
    }
  }

  public void OnOkButtonClicked()
  {
    // The object is removed before the notification is posted, so handlers run with this box
    // already gone.
    GameObjectPool.Destroy(gameObject);

    var notificationData = new Dictionary<string, object>();
    notificationData.Add("tutorialData", tutorialData);
    SceneSingleton<NotificationCenter>.Instance.PostNotification(Message.TutorialManager_Tutorial_Finished, notificationData);
  }

  public IEnumerator TutorialUIAnimationCoroutine()
  {
    float appearTime = 0.5f;
		
    widget.alpha = 1f;
    // Slides the box from 800 units left of its resting spot to its local origin over 0.5 seconds
    // with ease-out.
    this.aniObject.PlayAnimation(this.aniObject.moveLocalFunc, new TransformData<Vector3>(new Vector3(-800f, 0f, 0f), Vector3.zero, appearTime, TransformMethod.EaseOut));
		
    // Yields a single frame; it does not wait for the 0.5 second slide to finish.
    yield return null;
  }
}

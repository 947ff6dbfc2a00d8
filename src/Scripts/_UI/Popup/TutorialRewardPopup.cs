/*
 * Tutorial reward popup. Start shows a fixed two of each listed item. OK grants those items,
 * closes and destroys the popup, and posts a tutorial-finished notification carrying the stored
 * tutorial data.
 */
using UnityEngine;
using System.Collections.Generic;

public class TutorialRewardPopup : MonoBehaviour
{
	public List<TutorialRewardItem> itemList;

	private TutorialData tutorialData;

	/// <summary>
	/// The same constant feeds both the display and the grant, so the shown and given amounts
	/// always match.
	/// </summary>
	private readonly int rewardCount = 2;

	private void Awake()
	{
	}

	private void OnDestroy()
	{
	}

	// Use this for initialization
	void Start ()
	{
		for(int i=0;i<itemList.Count;++i)
		{
			TutorialRewardItem rewardItem =  itemList[i];
			rewardItem.SetItemCount(rewardCount);
		}
	}

	public void OnOkButtonClicked()
	{
		GameSceneSound.Instance.PlaySound(EGameSceneSound.ButtonClick);


		// ItemCount를 저장한다.
		for(int i=0;i<itemList.Count;++i)
		{
			TutorialRewardItem rewardItem =  itemList[i];
			SceneSingleton<ItemManager>.Instance.AddItem(rewardItem.itemType, rewardCount, true);
		}

		SceneSingleton<PopupManager>.Instance.ClosedPopup(this.gameObject);
		// Destruction is deferred to the end of the frame, so the notification below still gets
		// posted.
		DestroyObject (this.gameObject);

		Dictionary<string,object> userInfo = new Dictionary<string, object>();
	    // Carries whatever SetTutorialData stored, which is null if it was never called.
	    userInfo.Add("tutorialData", tutorialData);
		SceneSingleton<NotificationCenter>.Instance.PostNotification(Message.TutorialManager_Tutorial_Finished, userInfo, 1f);
	}

	public void SetTutorialData(TutorialData tutorialData)
	{
		this.tutorialData = tutorialData;
	}
}

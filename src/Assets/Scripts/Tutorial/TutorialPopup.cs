/*
 * Tutorial popup with a horizontal scroll view and a row of page markers. When scrolling stops or
 * momentum moves it, the page under the clip offset is highlighted.
 */
using UnityEngine;
using System.Collections.Generic;

public class TutorialPopup : MonoBehaviour {
	public UIScrollView 		scroll;
	private UIPanel 			scrollPanel;
	public List<UISprite> 		pager;
	private int		pageWidth = 544;
			
	// Use this for initialization
	void Start () {
		if( scroll != null )
		{
			scroll.onStoppedMoving 	= OnStopScrollMoving;
			scroll.onMomentumMove	= OnStopScrollMoving;
			scrollPanel 			= scroll.GetComponent<UIPanel>();
		}
		
		SetPager(0);
	}
	
	// Update is called once per frame
	void Update () {
	}
	
	public void OnStopScrollMoving()
	{
		// Adds 200 to the offset, divides by the 544-pixel page width and truncates. An offset of
		// 400 gives 600/544, page 1; 300 gives page 0; -100 also truncates to page 0.
		int page = (int)( (scrollPanel.clipOffset.x+200)/pageWidth );
		SetPager( page );
	}
	
	public void OnOkButtonClicked()
	{
		GameSceneSound.Instance.PlaySound (EGameSceneSound.ButtonClick);
		SceneSingleton<PopupManager>.Instance.ClosedPopup (gameObject);
		DestroyObject (gameObject);
	}
	
	/// <summary>
	/// Only the marker at index page gets the page02 sprite; a page outside the list leaves every
	/// marker as page01.
	/// </summary>
	private void SetPager( int page ) {
		for( int i=0; i<pager.Count; ++i ) {
			if( i == page ) {
				pager[i].spriteName = "2048_ui_tutorial_page02";
			} else {
				pager[i].spriteName = "2048_ui_tutorial_page01";
			}
		}
	}
}

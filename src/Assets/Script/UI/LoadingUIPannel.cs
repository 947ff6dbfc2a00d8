using UnityEngine;

/// <summary>
/// Loading UI 패널. SceneSingleton<LoadingUIPannel>.Instance.Show(); 로 띄우고 구매 로직 완료후 Hide()로 닫는거 기억할것.
/// </summary>
public class LoadingUIPannel : SceneSingleton<LoadingUIPannel> {

	public GameObject loadingObject; 
	
	// Use this for initialization
	void Start () {
		// Starts hidden so the overlay appears only after an explicit Show.
		Hide();
	}
	
	// Update is called once per frame
	void Update () {
	
	}
	
	public void Show() {
		// With loadingObject unassigned, Show and Hide do nothing.
		if( loadingObject ) {
			loadingObject.SetActive(true);
		}
	}
	
	public void Hide() {
		if( loadingObject ) {
			loadingObject.SetActive(false);
		}
	}
}

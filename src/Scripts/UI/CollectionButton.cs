using UnityEngine;

/// <summary>
/// Shows the new badge while a newly collected zombie or tower exists. The check runs at start and
/// again on three notifications.
/// </summary>
public class CollectionButton : MonoBehaviour
{
	public UISprite notiNewIcon;


	// Use this for initialization
	void Start ()
	{
		// Sets the badge once at start, before any notification can arrive.
		if(SceneSingleton<ZombieManager>.Instance.ExistNewCollectedZombie()
			|| SceneSingleton<BlockManager>.Instance.ExistNewCollectionTower())
		{
			notiNewIcon.gameObject.SetActive(true);
		}
		else
		{
			notiNewIcon.gameObject.SetActive(false);
		}
	}
	
	// Update is called once per frame
	void Update ()
	{
		
	}

	/// <summary>
	/// These observers are removed in OnDestroy, so a handler added here must also be removed
	/// there.
	/// </summary>
	private void Awake()
	{
		NotificationCenter notiCenter = SceneSingleton<NotificationCenter>.Instance;
		if(notiCenter != null)
		{
			// 모든 어플이 Move 끝이 되면 new 아이콘  노티 업데이트
			notiCenter.AddObserver(On_BlockManager_AllBlockMoveEnded, Message.BlockManager_AllBlockMoveEnded);
			// 좀비를 다 처리히면 new 아이콘  노티 업데이트
			notiCenter.AddObserver(On_ZombiekManager_ZombieWave_Finish, Message.ZombieManager_ZombieWave_Finish);
			// 콜렉션 상태가 변화할 경우 new 아이콘 노티 업데이트
			notiCenter.AddObserver(On_Update_Collection_Status, Message.Update_Collection_Status);
		}
	}

	private void OnDestroy()
	{
		NotificationCenter notiCenter = SceneSingleton<NotificationCenter>.Instance;
		if(notiCenter != null)
		{
			notiCenter.RemoveObserver(On_BlockManager_AllBlockMoveEnded);
			
			notiCenter.RemoveObserver(On_ZombiekManager_ZombieWave_Finish);
			
			notiCenter.RemoveObserver(On_Update_Collection_Status);
		}
	}

	// 모든 어플이 Move 끝이 되면 new 아이콘  노티 업데이트
	private void On_BlockManager_AllBlockMoveEnded(Notification notification)
	{
		if(SceneSingleton<ZombieManager>.Instance.ExistNewCollectedZombie()
			|| SceneSingleton<BlockManager>.Instance.ExistNewCollectionTower())
		{
			notiNewIcon.gameObject.SetActive(true);
		}
		else
		{
			notiNewIcon.gameObject.SetActive(false);
		}
	}

	// 좀비를 다 처리히면 new 아이콘  노티 업데이트
	private void On_ZombiekManager_ZombieWave_Finish(Notification notification)
	{
		if(SceneSingleton<ZombieManager>.Instance.ExistNewCollectedZombie()
			|| SceneSingleton<BlockManager>.Instance.ExistNewCollectionTower())
		{
			notiNewIcon.gameObject.SetActive(true);
		}
		else
		{
			notiNewIcon.gameObject.SetActive(false);
		}
	}

	// 콜렉션 상태가 변화할 경우 new 아이콘 노티 업데이트
	private void On_Update_Collection_Status(Notification notification)
	{
		// Collection status changes are ignored while this button is inactive. The other two
		// handlers update the badge regardless.
		if(!this.gameObject.activeSelf)
		{
			return;
		}

		if(SceneSingleton<ZombieManager>.Instance.ExistNewCollectedZombie()
			|| SceneSingleton<BlockManager>.Instance.ExistNewCollectionTower())
		{
			notiNewIcon.gameObject.SetActive(true);
		}
		else
		{
			notiNewIcon.gameObject.SetActive(false);
		}
	}

}

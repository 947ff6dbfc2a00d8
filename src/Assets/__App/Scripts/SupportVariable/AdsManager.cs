/*
 * Keeps one persistent ad coordinator that maps game zone names to per-platform ad unit ids, asks
 * registered platforms whether an ad is ready, loads and shows ads, and passes platform callbacks
 * to the game as NotificationCenter messages. Platforms register through AdsPlatformInitialized
 * into adsPlatformDict, and AdsLoadComplete and AdsLoadFail add them to or remove them from
 * loadedAdsDict. IsReady picks readyAdsPlatform from loadedAdsDict in priority order, and ShowAds
 * acts on that cached choice, so IsReady has to succeed before ShowAds does anything.
 * currentZoneId is shared state: the last zone passed to IsReady, LoadAd or ShowAds is the one the
 * callbacks report. A coroutine counts real seconds after the player's first move and, once an
 * item reward video is ready, plays the reward object's appear animation.
 */
using System.Collections;
using System.Collections.Generic;
using System.Diagnostics;
using UnityEngine;

public class AdsManager : MonoBehaviour
{
    /// <summary>
    /// Order in which IsReady and LoadAd consult platforms; each name must match an
    /// IAdsPlatform.Name and a key of zoneIdDictByAdsPlatform, otherwise LoadAd's nested lookup
    /// throws KeyNotFoundException.
    /// </summary>
    string[] priority = {
        "admob"
    };
    /// <summary>
    /// Platforms whose last load succeeded, keyed by Name; AdsLoadComplete adds them, AdsLoadFail
    /// removes them, and this is the only set IsReady searches.
    /// </summary>
    Dictionary<string, IAdsPlatform> loadedAdsDict = new Dictionary<string, IAdsPlatform>();
    /// <summary>
    /// Platforms that announced initialization; LoadAd sends load requests only to platforms found
    /// here.
    /// </summary>
    Dictionary<string, IAdsPlatform> adsPlatformDict = new Dictionary<string, IAdsPlatform>();
    /// <summary>
    /// Platform chosen by the latest IsReady call, or null after a failed check; both ShowAds
    /// overloads act on it.
    /// </summary>
    IAdsPlatform readyAdsPlatform = null;

    /// <summary>
    /// Game zone name to platform name to AdZoneIdType, which holds that platform's unit id and ad
    /// type; filled once by InitPlacement.
    /// </summary>
    public Dictionary<string, Dictionary<string, AdZoneIdType>> zoneIdDictByAdsPlatform = new Dictionary<string, Dictionary<string, AdZoneIdType>>(); 

    /// <summary>
    /// Echoed as "zoneId" in load and watch notifications, so a load callback reports the zone
    /// requested most recently, not necessarily the one that loaded.
    /// </summary>
    string currentZoneId;

    /// <summary>
    /// Seconds left before the reward object may appear; StartRewardAdsAppearTimer resets it to
    /// Config.REWARD_ADS_TIMES, which replaces any Inspector value.
    /// </summary>
    [SerializeField] private int adCountdownTimes = Config.REWARD_ADS_TIMES;
    /// <summary>
    /// Forwarded as the "watchCountDict" entry of every watch-finished notification.
    /// </summary>
    Dictionary<string, int> adsWatchCountDict;

    public GameObject rewardAdsObject_IceCreamTruck;
    public bool isOutOfFocusForAds = false;

    public AdsManager() { }

    static AdsManager __instance;
    /// <summary>
    /// Lazy accessor: reuses a manager already in the scene, otherwise creates a new GameObject for
    /// one, and in both cases marks it to survive scene loads.
    /// </summary>
    public static AdsManager Instance
    {
        get
        {
            if (__instance == null)
            {
                // 이미 생성된 AdsManager를 찾아본다.
                __instance = Object.FindObjectOfType<AdsManager>();
                if (__instance == null)
                {
                    // 없으면 새로 생성한다.
                    GameObject obj = new GameObject("AdsManager");
                    __instance = obj.AddComponent<AdsManager>();
                }

                // Scene이 변경될 때 파괴되는 것을 막는다.
                Object.DontDestroyOnLoad(__instance.gameObject);
            }
            return __instance;
        }
    }

    /// <summary>
    /// Destroys this object when another manager already exists; the early return keeps the
    /// duplicate from building placements or adding a second AdsAdMob.
    /// </summary>
    void Awake()
    {
        AdsManager[] objs = FindObjectsOfType<AdsManager>();
        if (objs.Length > 1)
        {
            DestroyImmediate(this.gameObject);
            return;
        }

        DontDestroyOnLoad(this.gameObject);

        InitPlacement();
        InitRewardAdObject();

        gameObject.AddComponent<AdsAdMob>();
    }

    /// <summary>
    /// Clears the static reference only when it points at this object, so destroying a duplicate in
    /// Awake does not drop the live instance.
    /// </summary>
    private void OnDestroy()
    {
        if (__instance != null && __instance == this)
        {
            __instance = null;
        }
    }

    public void Reset()
    {
        InitRewardAdObject();
    }

    /// <summary>
    /// Builds five zone entries per table, with both rewarded zones sharing one unit id. Only one
    /// table is registered, under "admob", chosen by Utility.IsAmazonDevice; a second call would
    /// throw because Dictionary.Add rejects the existing key.
    /// </summary>
    void InitPlacement()
    {
        Dictionary<string, AdZoneIdType> admobAdZoneIdDict = new Dictionary<string, AdZoneIdType>();
        admobAdZoneIdDict.Add("ItemRewardVideo", new AdZoneIdType("<ADMOB_REWARD_VIDEO_UNIT_ID>", EAdsType.RewardedVideo));
        admobAdZoneIdDict.Add("TowerContinueVideo", new AdZoneIdType("<ADMOB_REWARD_VIDEO_UNIT_ID>", EAdsType.RewardedVideo));
        admobAdZoneIdDict.Add("RetryVideo", new AdZoneIdType("<ADMOB_RETRY_INTERSTITIAL_UNIT_ID>", EAdsType.Interstitial));
        admobAdZoneIdDict.Add("GameOverVideo", new AdZoneIdType("<ADMOB_GAMEOVER_INTERSTITIAL_UNIT_ID>", EAdsType.Interstitial));
        admobAdZoneIdDict.Add("PauseVideo", new AdZoneIdType("<ADMOB_PAUSE_INTERSTITIAL_UNIT_ID>", EAdsType.Interstitial));

        Dictionary<string, AdZoneIdType> admobAdZoneIdDictAOS = new Dictionary<string, AdZoneIdType>();
        admobAdZoneIdDictAOS.Add("ItemRewardVideo", new AdZoneIdType("<ADMOB_REWARD_VIDEO_UNIT_ID>", EAdsType.RewardedVideo));
        admobAdZoneIdDictAOS.Add("TowerContinueVideo", new AdZoneIdType("<ADMOB_REWARD_VIDEO_UNIT_ID>", EAdsType.RewardedVideo));
        admobAdZoneIdDictAOS.Add("RetryVideo", new AdZoneIdType("<ADMOB_RETRY_INTERSTITIAL_UNIT_ID>", EAdsType.Interstitial));
        admobAdZoneIdDictAOS.Add("GameOverVideo", new AdZoneIdType("<ADMOB_GAMEOVER_INTERSTITIAL_UNIT_ID>", EAdsType.Interstitial));
        admobAdZoneIdDictAOS.Add("PauseVideo", new AdZoneIdType("<ADMOB_PAUSE_INTERSTITIAL_UNIT_ID>", EAdsType.Interstitial));

        Dictionary<string, AdZoneIdType> admobAdZoneIdDictAmazon = new Dictionary<string, AdZoneIdType>();
        admobAdZoneIdDictAmazon.Add("ItemRewardVideo", new AdZoneIdType("<ADMOB_REWARD_VIDEO_UNIT_ID_AMAZON>", EAdsType.RewardedVideo));
        admobAdZoneIdDictAmazon.Add("TowerContinueVideo", new AdZoneIdType("<ADMOB_REWARD_VIDEO_UNIT_ID_AMAZON>", EAdsType.RewardedVideo));
        admobAdZoneIdDictAmazon.Add("RetryVideo", new AdZoneIdType("<ADMOB_RETRY_INTERSTITIAL_UNIT_ID_AMAZON>", EAdsType.Interstitial));
        admobAdZoneIdDictAmazon.Add("GameOverVideo", new AdZoneIdType("<ADMOB_GAMEOVER_INTERSTITIAL_UNIT_ID_AMAZON>", EAdsType.Interstitial));
        admobAdZoneIdDictAmazon.Add("PauseVideo", new AdZoneIdType("<ADMOB_PAUSE_INTERSTITIAL_UNIT_ID_AMAZON>", EAdsType.Interstitial));

        if (Utility.IsAmazonDevice)
        {
            zoneIdDictByAdsPlatform.Add("admob", admobAdZoneIdDictAOS);
        }
        else
        {
            zoneIdDictByAdsPlatform.Add("admob", admobAdZoneIdDict);
        }
    }

    /// <summary>
    /// Returns true at the first loaded platform that reports ready and caches it in
    /// readyAdsPlatform. For a mapped zone it asks with that platform's unit id; for a null or
    /// unmapped zone it falls back to the parameterless IsReady. Example: IsReady("RetryVideo")
    /// with admob loaded checks admob's retry unit id, while IsReady("Unknown") calls
    /// platform.IsReady(). If no platform is ready, the cache is cleared.
    /// </summary>
    public bool IsReady(string zoneId)
    {
        for (int i = 0; i < priority.Length; ++i)
        {
            string platformName = priority[i];
            UnityEngine.Debug.Log("ads platform check = " + platformName);
            if (loadedAdsDict.ContainsKey(platformName))
            {
                IAdsPlatform platform = loadedAdsDict[platformName];

                if(zoneId != null && zoneIdDictByAdsPlatform.ContainsKey(platformName) && zoneIdDictByAdsPlatform[platformName].ContainsKey(zoneId))
                {
                    currentZoneId = zoneId;

                    AdZoneIdType platformAdZoneIdType = zoneIdDictByAdsPlatform[platformName][zoneId];
                    string platformZoneId = platformAdZoneIdType.zoneId;

                    if (platform.IsReady(platformZoneId) == true)
                    {
                        readyAdsPlatform = platform;
                        UnityEngine.Debug.Log(string.Format("ready platform {0}", platform.Name));
                        return true;
                    }
                    UnityEngine.Debug.Log(string.Format("not ready platform {0}", platform));
                }
                else
                {
                    if (platform.IsReady() == true)
                    {
                        readyAdsPlatform = platform;
                        UnityEngine.Debug.Log(string.Format("ready platform {0}", platform.Name));
                        return true;
                    }
                    UnityEngine.Debug.Log(string.Format("not ready platform {0}", platform));
                }
            }
            else
            {
                UnityEngine.Debug.LogWarning("not exist platform name : " + platformName);
            }
        }
        readyAdsPlatform = null;
        return false;
    }
    /// <summary>
    /// Unlike IsReady, this does not stop at the first platform: every initialized platform in
    /// priority order gets a load request. The zone must be mapped for each such platform, or the
    /// nested indexer throws. Results arrive later through AdsLoadComplete or AdsLoadFail.
    /// </summary>
    public void LoadAd(string zoneId)
    {
        UnityEngine.Debug.Log("AdsManager.LoadAd :" + zoneId);

        for (int i = 0; i < priority.Length; ++i)
        {
            string platformName = priority[i];
            UnityEngine.Debug.Log("ads platform check = " + platformName);
            if (adsPlatformDict.ContainsKey(platformName))
            {
                IAdsPlatform platform = adsPlatformDict[platformName];

                currentZoneId = zoneId;

                AdZoneIdType platformAdZoneIdType = zoneIdDictByAdsPlatform[platformName][zoneId];
                string platformZoneId = platformAdZoneIdType.zoneId;

                platform.Load(platformZoneId);
            }
            else
            {
                UnityEngine.Debug.LogWarning("not exist platform name : " + platformName);
            }
        }
    }
    /// <summary>
    /// When USE_AD is not defined, calls to this and to the other [Conditional] methods are removed
    /// at compile time.
    /// </summary>
    [Conditional("USE_AD")]
    public void ShowAds()
    {
        if (readyAdsPlatform != null)
        {
            readyAdsPlatform.Show();
        }
    }

    /// <summary>
    /// Pauses the game and shows an ad on the cached platform, passing the mapped unit id when the
    /// zone is known and the raw zone name otherwise. If IsReady has not succeeded, only a warning
    /// is logged and the game is not paused.
    /// </summary>
    [Conditional("USE_AD")]
    public void ShowAds(string zoneId)
    {
        UnityEngine.Debug.Log("AdsManager :: ShowAds : " + zoneId);
        if (readyAdsPlatform != null)
        {
            string readyPlatformName = readyAdsPlatform.Name;

            UnityEngine.Debug.Log("AdsManager :: ShowAds : 1 " + readyPlatformName);

            // 멈춘다.
            SceneSingleton<GameSpeedManager>.Instance.Pause();

            if (zoneIdDictByAdsPlatform.ContainsKey(readyPlatformName) == true)
            {
                UnityEngine.Debug.Log("AdsManager :: ShowAds : 2 " + readyPlatformName);

                Dictionary<string, AdZoneIdType> readyPlatformAdZoneIdDict = zoneIdDictByAdsPlatform[readyPlatformName];
                if (readyPlatformAdZoneIdDict.ContainsKey(zoneId) == true)
                {
                    UnityEngine.Debug.Log("AdsManager :: ShowAds : 3 " + zoneId);

                    currentZoneId = zoneId;

                    string platformZoneId = readyPlatformAdZoneIdDict[zoneId].zoneId;

                    readyAdsPlatform.Show(platformZoneId);
                }
                else
                {
                    UnityEngine.Debug.Log("AdsManager :: ShowAds : 4 " + zoneId);

                    currentZoneId = zoneId;

                    readyAdsPlatform.Show(zoneId);
                }
            }
            else
            {
                UnityEngine.Debug.Log("AdsManager :: ShowAds : 2 -1 " + readyPlatformName);

                currentZoneId = zoneId;

                readyAdsPlatform.Show(zoneId);
            }
        }
        else
        {
            UnityEngine.Debug.LogWarning("AdPlatformNotReady");
        }
    }

    [Conditional("USE_AD")]
    public void AdsPlatformInitialized(IAdsPlatform platform)
    {
        // Assigning through the indexer lets a platform that initializes again replace its entry
        // instead of throwing.
        adsPlatformDict[platform.Name] = platform;
    }
    [Conditional("USE_AD")]
    public void AdsLoadComplete(IAdsPlatform platform)
    {
        if (platform == null)
            return;

        // Marks the platform as loaded, then posts AdsManager_Ads_RequestFinished with state
        // Ready; the post is skipped when no NotificationCenter exists.
        loadedAdsDict[platform.Name] = platform;
        if (SceneSingleton<NotificationCenter>.Instance != null)
        {
            Dictionary<string, object> infoDict = new Dictionary<string, object>();
            infoDict.Add("state", EAdsReadyState.Ready);
            infoDict.Add("zoneId", currentZoneId);
            SceneSingleton<NotificationCenter>.Instance.PostNotification(Message.AdsManager_Ads_RequestFinished, infoDict, 0.1f);
        }
    }
    [Conditional("USE_AD")]
    public void AdsLoadFail(IAdsPlatform platform) 
    {
        // Removing the platform stops IsReady from choosing it until it loads again.
        if (loadedAdsDict.ContainsKey(platform.Name) == true)
        {
            loadedAdsDict.Remove(platform.Name);
        }

        Dictionary<string, object> infoDict = new Dictionary<string, object>();
        infoDict.Add("state", EAdsReadyState.NotReady);
        infoDict.Add("zoneId", currentZoneId);
        SceneSingleton<NotificationCenter>.Instance.PostNotification(Message.AdsManager_Ads_RequestFinished, infoDict, 0.1f);
    }
    /// <summary>
    /// The switch only logs. Every result, including Skipped and Failed, is then posted as
    /// AdsManager_Ads_WatchFinished together with currentZoneId.
    /// </summary>
    [Conditional("USE_AD")]
    public void AdsCallbackhandler(EAdsResult result)
    {
        switch (result)
        {
            case EAdsResult.Finished:
                UnityEngine.Debug.Log("AdsManager :: Ad Finished. Rewarding player...");
                break;
            case EAdsResult.Skipped:
                UnityEngine.Debug.Log("AdsManager :: Ad skipped. Son, I am dissapointed in you");
                // Do nothing.
                break;
            case EAdsResult.Failed:
                UnityEngine.Debug.Log("AdsManager :: I swear this has never happened to me before");
                // Do nothing.
                break;
        }

        Dictionary<string, object> infoDict = new Dictionary<string, object>();
        infoDict.Add("result", result);
        infoDict.Add("zoneId", currentZoneId);
        infoDict.Add("watchCountDict", adsWatchCountDict);

        SceneSingleton<NotificationCenter>.Instance.PostNotification(Message.AdsManager_Ads_WatchFinished, infoDict);
    }

    /// <summary>
    /// Returns the reward object to Idle, which also restarts the normal game BGM, then restarts
    /// the countdown; Awake and Reset both call this.
    /// </summary>
    public void InitRewardAdObject()
    {
        HideRewardAdsObject();

        StartRewardAdsAppearTimer();
    }

    /// <summary>
    /// Stopping and starting by method name cancels a timer that was started the same way, so
    /// repeated calls never leave two countdowns running.
    /// </summary>
    public void StartRewardAdsAppearTimer()
    {
        adCountdownTimes = Config.REWARD_ADS_TIMES;

        System.Func<IEnumerator> func = RewardAdsAppearTimer;
        StopCoroutine(func.Method.Name);
        StartCoroutine(func.Method.Name);
    }
    /// <summary>
    /// Waits frame by frame until the first move, then ticks once per real-time second, so
    /// scaled-time changes do not stall it. At zero, and only outside tutorial mode while the
    /// ending cinema exists but is inactive, it checks for an item reward video each second.
    /// Example: with REWARD_ADS_TIMES = 3, the first check comes three seconds after the first
    /// move. The loop ends once the object is shown.
    /// </summary>
    IEnumerator RewardAdsAppearTimer()
    {
        while (true)
        {
            if(SceneSingleton<GameManager>.Instance.finishedFirstMove == false)
            {
                yield return null;
                continue;
            }

            yield return new WaitForSecondsRealtime(1.0f);

            this.adCountdownTimes -= 1;

            if (this.adCountdownTimes <= 0 && SceneSingleton<TutorialManager>.Instance.tutorialMode == false
                && SceneSingleton<GameManager>.Instance.endingCinema != null && SceneSingleton<GameManager>.Instance.endingCinema.gameObject.activeSelf == false)
            {
                // Clamped so the countdown stays at zero while waiting, which means every later
                // tick repeats the check.
                this.adCountdownTimes = 0;

                if (Instance.IsReady("ItemRewardVideo") == true)
                {
                    ShowRewardAdsObject();
                    this.adCountdownTimes = Config.REWARD_ADS_TIMES;
                    break;
                }
                else
                {
                    // Requests another load each second until IsReady succeeds.
                    LoadAd("ItemRewardVideo");
                }
            }
        }
    }

    public void ShowRewardAdsObject()
    {
        if (rewardAdsObject_IceCreamTruck != null)
        {
            Animator anim = rewardAdsObject_IceCreamTruck.GetComponent<Animator>();
            if (anim != null)
            {
                anim.Play("Appear");
            }
        }
    }
    /// <summary>
    /// Besides setting the Idle animation, this stops and unloads the BGM and then plays the normal
    /// game track, so every timer restart also restarts the music.
    /// </summary>
    public void HideRewardAdsObject()
    {
        if (rewardAdsObject_IceCreamTruck != null)
        {
            Animator anim = rewardAdsObject_IceCreamTruck.GetComponent<Animator>();
            if (anim != null)
            {
                anim.Play("Idle");
            }
        }

        BgmSoundManager.Instance.StopAndUnloadBGM();
        BgmSoundManager.Instance.PlayBGMWithType(BgmSoundManager.EBgm.NormalGame);
    }
}

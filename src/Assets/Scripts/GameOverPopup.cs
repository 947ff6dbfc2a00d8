/*
 * Runs the end-of-game screen: it fills result, score, time, turn, kill and wave labels, reports
 * the game to event tracking, and may ask for a review. Start clears the saved game archive, so no
 * archive remains once this popup appears. The popup switches between a result view and a share
 * view that show the same stats. OnShareButtonClicked opens the share view with a camera button.
 * OnCameraButtonClicked captures a screenshot in a coroutine, which then swaps in the share
 * button. OnSicalShareButtonClicked shares that screenshot, and OnCloseShareModeButtonClicked
 * returns to the result view and deletes it.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System;
using UnityEngine.UI;

using RenlavioJSON;

public class GameOverPopup : MonoBehaviour {

    public UILabel scoreLabel;
	public UILabel timeLabel;
	public UILabel turnLable;
	public UILabel zombieKillLabel;

    public UILabel shareScoreLabel;
    public UILabel shareTimeLabel;
    public UILabel shareTurnLable;
    public UILabel shareZombieKillLabel;
    public UILabel shareZombieWaveLabel;

    public UISprite shareMainImage;

    public GameObject sharePopupObject;
    public GameObject sharePannelObject;

    public GameObject gameOverPopupObject;

    public UISprite mainImage;
    public UILabel popupTitleLabel;

    public UIButton buttonShare;
    public UIButton buttonCameara;

    public UISprite whiteSprite;

    /// <summary>
    /// Holds the file name returned by the last MakeScreenshot. OnSicalShareButtonClicked reads it,
    /// and it is null until a capture finishes.
    /// </summary>
    private string lastScreenShotFileName;

    private readonly string downloadUrl = "http://download.example/dead2048";

    void Start()
    {
        SceneSingleton<GameArchiveManager>.Instance.ClearArchiveData();
    }

    void Update()
    {

    }

    /// <summary>
    /// Fills every label first, then shows the result view with both share objects hidden.
    /// </summary>
    public void SetSuccess(bool success)
    {
        this.UpdateUI(success);

        this.gameOverPopupObject.gameObject.SetActive(true);
        this.sharePopupObject.gameObject.SetActive(false);
        this.sharePannelObject.gameObject.SetActive(false);
    }

    private void UpdateUI(bool success)
    {
        if(success)
        {
            // Random.Range with int arguments excludes the upper bound, so the index runs from 1
            // to 8. For example, index 3 formats with the suffix "zombie03".
            int spriteIndex = UnityEngine.Random.Range(1, 9);
            string spriteName = string.Format("2048_popup_result_zombie{0:00}", spriteIndex);
            this.mainImage.spriteName = spriteName;

            // On success the sprite name is still set, because the share view copies it below. The
            // result image itself is hidden.
            this.mainImage.gameObject.SetActive(false);
            this.popupTitleLabel.text = Localization.Get("game_over_success");
            this.popupTitleLabel.color = new Color(197f / 255f, 235f / 255f, 230f/ 255f);
        }
        else
        {
            int spriteIndex = UnityEngine.Random.Range(1, 9);
            string spriteName = string.Format("2048_popup_result_zombie{0:00}", spriteIndex);
            this.mainImage.gameObject.SetActive(true);
            this.mainImage.spriteName = spriteName;

            this.popupTitleLabel.text = Localization.Get("game_over_fail");
            this.popupTitleLabel.color = new Color(169f / 255f, 39f / 255f, 36f / 255f);
        }

        // The share view mirrors whichever sprite was picked in either branch.
        this.shareMainImage.spriteName = this.mainImage.spriteName;

        int score = SceneSingleton<ScoreManager>.Instance.GetCurrentScore();
        this.scoreLabel.text = string.Format("{0:N0}", score);
        this.shareScoreLabel.text = string.Format("{0:N0}", score);

        string durationString = SceneSingleton<GameManager>.Instance.GetGameDuration();
        this.timeLabel.text = durationString;
        this.shareTimeLabel.text = durationString;

        int turn = SceneSingleton<GameManager>.Instance.GetTotalTurns();
        this.turnLable.text = string.Format("{0:N0}", turn);
        this.shareTurnLable.text = string.Format("{0:N0}", turn);

        int zombieKills = SceneSingleton<ZombieManager>.Instance.GetZombieKills();
        this.zombieKillLabel.text = string.Format("{0:N0}", zombieKills);
        this.shareZombieKillLabel.text = string.Format("{0:N0}", zombieKills);

        // The label shows the wave index plus one, so index 0 displays as 1.
        this.shareZombieWaveLabel.text = string.Format("{0:N0}", SceneSingleton<GameManager>.Instance.GetWaveIndex() + 1);

        // The finished game is reported each time UpdateUI runs, which means on every SetSuccess
        // call.
        SceneSingleton<EventTrackingManager>.Instance.EventGameOver(turn,
                                                                    SceneSingleton<GameManager>.Instance.GetWaveIndex(),
                                                                    SceneSingleton<GameManager>.Instance.GetWaveCallCount(),
                                                                    SceneSingleton<SkillManager>.Instance.upgradeTowerCount,
                                                                    SceneSingleton<SkillManager>.Instance.attackSpeedCount,
                                                                    SceneSingleton<ItemManager>.Instance.hammerUseCount,
                                                                    SceneSingleton<CoinManager>.Instance.Coin,
                                                                    SceneSingleton<GameManager>.Instance.IsAdStartGame());

        if(this.CheckReviewPopupCondition())
        {
            SceneSingleton<GameManager>.Instance.ShowReviewRequestPopup();
        }
    }

    /// <summary>
    /// Returns false once "already_write_review" is stored as 1. Otherwise it returns true only on
    /// play counts that are positive multiples of Config.REVIEW_CONDITION_COUNT. With a value of 5,
    /// for example, counts 5 and 10 qualify but 0 and 7 do not.
    /// </summary>
    private bool CheckReviewPopupCondition()
    {
        if(PlayerPrefs.HasKey("already_write_review"))
        {
            int alreadyValue = PlayerPrefs.GetInt("already_write_review");
            if(alreadyValue == 1)
            {
                return false;
            }
        }

        if(SceneSingleton<UserDataTrackingManager>.Instance.GetPlayCount() > 0 && SceneSingleton<UserDataTrackingManager>.Instance.GetPlayCount() % Config.REVIEW_CONDITION_COUNT == 0)
        {
            return true;
        }

        return false;
    }

    public void OnShareButtonClicked()
    {
        this.gameOverPopupObject.SetActive(false);
        this.sharePopupObject.SetActive(true);
        this.sharePannelObject.SetActive(true);

        // The share view hides the banner ad and starts with the camera button. The share button
        // appears only after a screenshot has been taken.
        SceneSingleton<GameManager>.Instance.endingCinema.SetShareMode(true);

        SceneSingleton<AdsBannerManager>.Instance.Hide();

        this.ChangeShareMode(false);
        SceneSingleton<CameraEffectController>.Instance.SetScreenShotMode(true);

        SceneSingleton<EventTrackingManager>.Instance.EventShare("gameover_popup");
    }

    public void OnOkButtonClicked()
    {
        GameSceneSound.Instance.PlaySound(EGameSceneSound.ButtonClick);

        SceneSingleton<PopupManager>.Instance.ClosedPopup (this.gameObject);

        // Unity defers the destroy to the end of the frame, so the game restart and ad calls below
        // still run.
        GameObject.DestroyObject(this.gameObject);

        SceneSingleton<GameManager>.Instance.OnStartGameButtonClicked();

        // Users who bought ad removal skip this block. For everyone else the video plays if it is
        // ready; if not, a load is started instead.
        if (!SceneSingleton<GameManager>.Instance.IsNoAdPurchasedUser())
        {
            if (AdsManager.Instance.IsReady("GameOverVideo"))
            {
                AdsManager.Instance.ShowAds("GameOverVideo");
            }
            else
            {
                AdsManager.Instance.LoadAd("GameOverVideo");
            }
        }
    }

    public void OnShowRankButtonClicked()
    {
        GameSceneSound.Instance.PlaySound(EGameSceneSound.ButtonClick);

        Singleton<SocialPlatformManager>.Instance.ShowLeaderboardUI();
        AdsManager.Instance.isOutOfFocusForAds = true;
    }

    public void OnCloseShareModeButtonClicked()
    {
        this.gameOverPopupObject.SetActive(true);
        this.sharePopupObject.SetActive(false);
        this.sharePannelObject.SetActive(false);

        SceneSingleton<GameManager>.Instance.endingCinema.SetShareMode(false);
        // Leaving the share view deletes the captured screenshot. The banner is reloaded unless
        // ads were removed.
        SceneSingleton<NativeShareManager>.Instance.DeleteScreenshot();

        if (!SceneSingleton<GameManager>.Instance.IsNoAdPurchasedUser())
        {
            SceneSingleton<AdsBannerManager>.Instance.Load();
        }
    }

    public void OnCameraButtonClicked()
    {
        // 공유모드에서는 카메라 캡쳐 수행
        StartCoroutine(this.ProcessScreenshotCoroutine());
    }
   
    public void OnSicalShareButtonClicked()
    {
        string shareTag = Localization.Get("share_tag");
        // Falls back to a fixed tag when the localized "share_tag" is null or empty.
        if(string.IsNullOrEmpty(shareTag))
        {
            shareTag = "#DEAD2048";
        }
        string hashTag = string.Format("{0}", shareTag);
        SceneSingleton<NativeShareManager>.Instance.ShareScreenshotShare(this.lastScreenShotFileName, hashTag, string.Empty, false);
        SceneSingleton<EventTrackingManager>.Instance.EventShare("share_popup");
    }

    private void ChangeShareMode(bool showShareButton)
    {
        if(showShareButton)
        {
            this.buttonShare.gameObject.SetActive(true);
            this.buttonCameara.gameObject.SetActive(false);
        }
        else
        {
            this.buttonShare.gameObject.SetActive(false);
            this.buttonCameara.gameObject.SetActive(true);
        }
    }

    private IEnumerator ProcessScreenshotCoroutine()
    {
        // Waits for the end of the frame, then moves the share panel far out of view (y = 10000).
        // It waits one more frame before capturing, so the panel's new position applies to the
        // capture. Afterwards the panel is put back.
        yield return new WaitForEndOfFrame();

        Vector3 orginalPosition = this.sharePannelObject.transform.localPosition;
        this.sharePannelObject.transform.localPosition = new Vector3(0.0f, 10000, 0);

        yield return new WaitForEndOfFrame();

        this.lastScreenShotFileName = SceneSingleton<NativeShareManager>.Instance.MakeScreenshot();
       

        // After the capture, an alpha animation plays on whiteSprite with ignoreTimeScale set.
        TransformBehaviour tb = TransformBehaviour.GetTransformBehaviour(this.whiteSprite.gameObject);
        tb.ignoreTimeScale = true;
        if (tb != null)
        {
            tb.PlayAnimation<float>(tb.alphaFunc, new TransformData<float>(1.0f, 0.0f, 0.5f));
        }

        yield return new WaitForEndOfFrame();

        this.sharePannelObject.transform.localPosition = orginalPosition;
        // The camera button is swapped for the share button only now, after lastScreenShotFileName
        // has been set.
        this.ChangeShareMode(true);        
    }
	    
}

/*
 * Slide-in panel listing the current missions and tower stats. Show animates it in real time from
 * its starting scene position to x -280. It then either pauses the game until closed or hides
 * itself after two seconds, and a second Show while it is out closes it instead. A mission-clear
 * notification lights the new badge and refreshes every stat row.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;

public class CurrentMissionUI : TransformBehaviour
{
    public List<CompleteMissionObject> missionObjectList;

    /// <summary>
    /// 처음 받았을 때 배지, 그 UI를 보고 나면 배지 초기화
    /// </summary>
    public UISprite newBadgeSprite;

    /// <summary>
    /// disappearPos is taken from the panel's position at Start, so the scene must place the panel
    /// in its hidden spot.
    /// </summary>
    Vector3 appearPos;
    Vector3 disappearPos;
    public GameObject dimmedObject;
    public List<TowerStatObject> towerStatObjectList;

    /// <summary>
    /// Set by the appear coroutine and cleared by the disappear one, so the timed hide skips a
    /// panel that is already closed.
    /// </summary>
    bool isAppear;
    public BackKey backKey;

    void Start()
    {
        var notificationCenter = NotificationCenter.Instance;
        if (notificationCenter != null)
        {
            notificationCenter.AddObserver(On_MissionManager_Clear_Mission, Message.MissionManager_Clear_Mission);
        }

        appearPos = new Vector3(-280, 0, 0);
        disappearPos = gameObject.transform.localPosition;

        dimmedObject.SetActive(false);
        newBadgeSprite.alpha = 0;
    }

    void Update()
    {
    }

    /// <summary>
    /// Hides every slot, then fills slot i from key i. Empty keys leave their slot hidden, and the
    /// list must not be longer than missionObjectList.
    /// </summary>
    public void SetMissions(List<string> missionKeyList)
    {
        foreach (var missionObject in missionObjectList)
        {
            missionObject.gameObject.SetActive(false);
        }

        if (missionKeyList == null || missionKeyList.Count == 0)
        {
            return;
        }

        for (int i = 0; i < missionKeyList.Count; i++)
        {
            var missionKey = missionKeyList[i];
            if (string.IsNullOrEmpty(missionKey))
                continue;

            var missionObject = missionObjectList[i];
            missionObject.gameObject.SetActive(true);
            missionObject.SetMissionData(missionKey);
        }
    }

    public void OnOkButtonClicked()
    {
        GameSceneSound.Instance.PlaySound(EGameSceneSound.ButtonClick);
        Hide();
    }

    public void Hide()
    {
        backKey.enabled = false;
        PopupManager.Instance.ClosedPopup(gameObject);
        dimmedObject.SetActive(false);

        // Stopping the appear coroutine keeps its timed Hide or pause from firing after the panel
        // starts leaving.
        StopCoroutine(nameof(AppearAnimationCoroutine));
        Func<IEnumerator> disappearCoroutine = DisappearAnimationCoroutine;
        StopCoroutine(disappearCoroutine.Method.Name);
        StartCoroutine(disappearCoroutine.Method.Name);
    }

    public void Show(bool autoDisappear)
    {
        // 이미 나와 있는 상태면 닫음
        if (gameObject.transform.localPosition != disappearPos)
        {
            Hide();
            return;
        }

        newBadgeSprite.alpha = 0;

        dimmedObject.SetActive(true);

        PopupManager.Instance.currentPopup = gameObject;

        Func<object, IEnumerator> appearCoroutine = AppearAnimationCoroutine;
        StopCoroutine(appearCoroutine.Method.Name);

        // The string overload passes autoDisappear as an object, which is why the coroutine takes
        // an object parameter.
        StartCoroutine(appearCoroutine.Method.Name, autoDisappear);
    }

    public IEnumerator AppearAnimationCoroutine(object obj)
    {
        isAppear = true;
        backKey.enabled = true;
        var autoDisappear = (bool)obj;

        ignoreTimeScale = true;

        float appearTime = 0.5f;

        this.PlayAnimation(moveLocalFunc, new TransformData<Vector3>(disappearPos, appearPos, appearTime, TransformMethod.EaseOut));

        // Real-time waits keep the slide moving while game time is paused or scaled.
        yield return new WaitForSecondsRealtime(appearTime);

        gameObject.transform.localPosition = (appearPos);


        if (!autoDisappear)
        {
            GameSpeedManager.Instance.Pause();
            yield break;
        }

        yield return new WaitForSecondsRealtime(2);

        if (isAppear)
        {
            Hide();
        }
    }

    public IEnumerator DisappearAnimationCoroutine()
    {
        isAppear = false;

        float disappearTime = 0.5f;
        ignoreTimeScale = true;

        this.PlayAnimation<Vector3>(moveLocalFunc, new TransformData<Vector3>(appearPos, disappearPos, disappearTime, TransformMethod.EaseOut));

        yield return new WaitForSecondsRealtime(disappearTime);

        gameObject.transform.localPosition = (disappearPos);
    }

    void On_MissionManager_Clear_Mission(Notification notification)
    {
        newBadgeSprite.alpha = 1;

        foreach(TowerStatObject towerStatObject in towerStatObjectList)
        {
            towerStatObject.UpdateStat();
        }
    }
}

/*
 * Handles animation events from the reward ad object by switching background music: the bonus
 * track when its animation starts, and normal game music when it finishes.
 */
using UnityEngine;

public class RewardAdsObjectAnimationEvent : MonoBehaviour
{
    // Use this for initialization
    void Start ()
    {
    
    }
    // Update is called once per frame
    void Update ()
    {
    
    }
    
    public void OnAnimationEventStart()
    {
        // The current track is stopped and unloaded first, then the bonus track plays in its
        // place.
        BgmSoundManager.Instance.StopAndUnloadBGM();
        BgmSoundManager.Instance.PlayBGMWithType(BgmSoundManager.EBgm.BonusAppear);
    }

    public void OnAnimationEventFinish()
    {
        BgmSoundManager.Instance.StopAndUnloadBGM();
        BgmSoundManager.Instance.PlayBGMWithType(BgmSoundManager.EBgm.NormalGame);

        // Hides the object before restarting its appear timer.
        AdsManager.Instance.HideRewardAdsObject();
        AdsManager.Instance.StartRewardAdsAppearTimer();
    }
    
    public void OnAnimationEventIdle()
    {
    }

    public void OnAnimationEventRun()
    {    
    }
}

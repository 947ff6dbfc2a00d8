/*
 * Switches the scene's HUD panels on and off as groups for different game states through the scene
 * singleton. Callers pick a preset (all hidden, all shown, tutorial layout) or toggle a single
 * panel. It also sizes the top button strip's background to whether the no-ad purchase is owned.
 * Every GameObject field must be assigned in the scene, since each preset calls SetActive on them
 * without a null check.
 */
using UnityEngine;

public class UIControlManager : SceneSingleton<UIControlManager>
{
  public GameObject topUI = null;
  public GameObject itemUI = null;
  public GameObject tutorialUI = null;
  public GameObject waveUI = null;
  public GameObject skillUI = null;
  public GameObject coinUI = null;
  public GameObject gameLifeUI = null;
  public GameObject currentMissionUI = null;

  public UISprite topUIButtonBundleBg = null;

  public GameObject iphoneXObject = null;

  void Start()
  {
    
  }

  void Update()
  {
    
  }
  
  /// <summary>
  /// Turns off all eight panels; a later ShowAll or preset is needed to bring any of them back.
  /// </summary>
  public void HideAll()
  {
    topUI.SetActive(false);
    itemUI.SetActive(false);
    tutorialUI.SetActive(false);
    waveUI.SetActive(false);
    skillUI.SetActive(false);
    coinUI.SetActive(false);
    gameLifeUI.SetActive(false);
    currentMissionUI.SetActive(false);
  }

  public void ShowAll()
  {
    topUI.SetActive(true);
    itemUI.SetActive(true);
    tutorialUI.SetActive(true);
    waveUI.SetActive(true);
    skillUI.SetActive(true);
    coinUI.SetActive(true);
    gameLifeUI.SetActive(true);
    currentMissionUI.SetActive(true);
  }
  
  /// <summary>
  /// Turns off the same eight panels as HideAll.
  /// </summary>
  public void HideForGameOver()
  {
    topUI.SetActive(false);
    itemUI.SetActive(false);
    tutorialUI.SetActive(false);
    waveUI.SetActive(false);
    skillUI.SetActive(false);
    coinUI.SetActive(false);
    gameLifeUI.SetActive(false);
    currentMissionUI.SetActive(false);
  }

  public void ShowZombieWaveUI()
  {
    waveUI.SetActive(true);
  }

  public void HideZombieWaveUI()
  {
    waveUI.SetActive(false);
  }

  /// <summary>
  /// Tutorial layout: the top bar, tutorial, wave and life panels stay visible, while items,
  /// skills, coins and the current mission are hidden until ShowCoinUI or ShowSkillUI reveal them.
  /// </summary>
  public void SetTutorialMode()
  {
    topUI.SetActive(true);
    itemUI.SetActive(false);
    tutorialUI.SetActive(true);
    waveUI.SetActive(true);
    skillUI.SetActive(false);
    coinUI.SetActive(false);
    gameLifeUI.SetActive(true);
    currentMissionUI.SetActive(false);
  }

  public void ShowCoinUI()
  {
    coinUI.SetActive(true);
  }

  public void ShowSkillUI()
  {
    skillUI.SetActive(true);
  }

  /// <summary>
  /// A no-ad buyer gets a 170-wide strip instead of 210; RemoveAdButton hides itself for such
  /// users, so the strip shrinks to match.
  /// </summary>
  public void UpdateTopUIButtonBundleBg()
  {
    if (SceneSingleton<GameManager>.Instance.IsNoAdPurchasedUser())
    {
      topUIButtonBundleBg.width = 170;
    }
    else
    {
      topUIButtonBundleBg.width = 210;
    }
  }
}

/*
 * Lets the player buy the next level of one skill with coins. SetSkillData supplies the current
 * and next level, OnUseSkillButtonClicked checks data, cooldown, coins and the active tutorial
 * step before spending, and UpdateButtonStatus mirrors all of that in the icon, the collider and
 * the percent label. A cooldown started through StartCoolTimeTimer blocks clicks and drains a fill
 * sprite, then refreshes the button when it ends.
 */
using System;
using System.Collections;
using UnityEngine;

public class SkillButton : MonoBehaviour
{
  public ESkillType type;

  /// <summary>
  /// Kept only for reference; price and level come from nextSkillData.
  /// </summary>
  private SkillData curSkillData = null;
  private SkillData nextSkillData = null;

  public UILabel priceLabel = null;
  public UILabel titleLabel = null;
  public UISprite skillIconSprite = null;

  private BoxCollider boxCollider;

  public UISprite buttonBgSprite;

  private bool isCoolTime;

  private float coolTime;

  public UISprite coolTimeSprite = null;

  public UILabel skillLevelLabel = null;
  
  private void Awake()
  {
    boxCollider = GetComponent<BoxCollider>();
    isCoolTime = false;
    coolTimeSprite.fillAmount = 0f;
  }

  public void SetSkillData(SkillData currentSkillData, SkillData nextSkillData)
  {
    // Without a next level the price reads "NO DATA" and curSkillData keeps its previous value.
    if (nextSkillData == null)
    {
      this.nextSkillData = null;
      priceLabel.text = string.Format("NO DATA");
    }
    else
    {
      curSkillData = currentSkillData;
      this.nextSkillData = nextSkillData;

      // N0 adds group separators for the current culture, so 12500 reads "12,500" in English.
      priceLabel.text = string.Format("{0:N0}", nextSkillData.Price);
    }

    UpdateButtonStatus();
  }

  public void OnUseSkillButtonClicked()
  {
    // Guards run from cheapest to costliest; coins are checked before the tutorial so a step is
    // never completed by a press that cannot be paid for.
    if (nextSkillData == null)
    {
      return;
    }

    if (isCoolTime)
    {
      return;
    }

    if (!SceneSingleton<CoinManager>.Instance.CanUseCoin(nextSkillData.Price))
    {
      return;
    }

    // Checks every processing UseSkill step: the wrong skill alerts and returns before any coins
    // are spent, and the matching skill completes the step.
    if (SceneSingleton<TutorialManager>.Instance.tutorialMode && SceneSingleton<TutorialManager>.Instance.GetProcessingTutorialDataList().Count > 0)
    {
      var tutorialDataList = SceneSingleton<TutorialManager>.Instance.GetProcessingTutorialDataList();
      foreach (var tutorialData in tutorialDataList)
      {
        if (tutorialData.Type == TutorialType.Type_UseSkill)
        {
          if ((tutorialData.ActionData.Equals("damage") && type != ESkillType.Skill_AddTowerDamageByPercent)
              || (tutorialData.ActionData.Equals("critical") && type != ESkillType.Skill_TowerCriticalHit))
          {
            SceneSingleton<TutorialManager>.Instance.AlertInvalidInput(tutorialData);
            return;
          }
          else
          {
            SceneSingleton<TutorialManager>.Instance.CompleteCurrentTutorial(tutorialData);
          }
        }
      }
    }

    // UseCoin can still fail; the skill is applied at the next level's number and the mission is
    // counted only after payment succeeds.
    if (SceneSingleton<CoinManager>.Instance.UseCoin(nextSkillData.Price))
    {
      SceneSingleton<SkillManager>.Instance.UseSkill(type, nextSkillData.Level);
      SceneSingleton<MissionManager>.Instance.Check("upgrade_skill", string.Empty, string.Empty);
    }
  }

  public void UpdateButtonStatus()
  {
    if (nextSkillData == null)
    {
      // With no next level the collider is off so the button cannot be tapped, and the icon shows
      // its _02 variant.
      boxCollider.enabled = false;
      if (type == ESkillType.Skill_AddTowerDamageByPercent)
      {
        skillIconSprite.spriteName = "2048_ui_icon_skill01_02";
      }
      else if (type == ESkillType.Skill_TowerCriticalHit)
      {
        skillIconSprite.spriteName = "2048_ui_icon_skill02_02";
      }

      return;
    }
    
    // During cooldown the fill sprite shows the _01 icon over the _02 base, so the draining fill
    // reveals the normal icon.
    if (isCoolTime)
    {
      boxCollider.enabled = false;
      if (type == ESkillType.Skill_AddTowerDamageByPercent)
      {
        skillIconSprite.spriteName = "2048_ui_icon_skill01_02";
        coolTimeSprite.spriteName = "2048_ui_icon_skill01_01";
      }
      else if (type == ESkillType.Skill_TowerCriticalHit)
      {
        skillIconSprite.spriteName = "2048_ui_icon_skill02_02";
        coolTimeSprite.spriteName = "2048_ui_icon_skill02_01";
      }
      else if (type == ESkillType.Skill_AttackRange)
      {
        skillIconSprite.spriteName = "2048_ui_icon_skill03_02";
        coolTimeSprite.spriteName = "2048_ui_icon_skill03_01";
      }
      return;
    }

    // _02 icons mark an unaffordable skill and _01 an affordable one; only an affordable skill
    // enables the collider.
    if (!SceneSingleton<CoinManager>.Instance.CanUseCoin(nextSkillData.Price))
    {
      boxCollider.enabled = false;
      if (type == ESkillType.Skill_AddTowerDamageByPercent)
      {
        skillIconSprite.spriteName = "2048_ui_icon_skill01_02";
      }
      else if (type == ESkillType.Skill_TowerCriticalHit)
      {
        skillIconSprite.spriteName = "2048_ui_icon_skill02_02";
      }
      else if (type == ESkillType.Skill_AttackRange)
      {
        skillIconSprite.spriteName = "2048_ui_icon_skill03_02";
      }
    }
    else
    {
      boxCollider.enabled = true;
      if (type == ESkillType.Skill_AddTowerDamageByPercent)
      {
        skillIconSprite.spriteName = "2048_ui_icon_skill01_01";
      }
      else if (type == ESkillType.Skill_TowerCriticalHit)
      {
        skillIconSprite.spriteName = "2048_ui_icon_skill02_01";
      }
      else if (type == ESkillType.Skill_AttackRange)
      {
        skillIconSprite.spriteName = "2048_ui_icon_skill03_01";
      }
      
      // The pulse plays from 1.0 to 0.7 scale only outside tower select mode and the tutorial.
      if (!SceneSingleton<ItemManager>.Instance.IsTowerSelectItemMode() && !SceneSingleton<TutorialManager>.Instance.tutorialMode)
      {
        TransformBehaviour tb = TransformBehaviour.GetTransformBehaviour(gameObject);
        tb.PlayAnimation(tb.scaleFunc, new TransformData<float>(1.0f, 0.7f, 0.3f, TransformMethod.Bounce));
      }
    }

    if (skillLevelLabel != null)
    {
      // Shows the next level's value as a percent; G7 keeps at most seven significant digits, so
      // 0.15 displays as "15%".
      skillLevelLabel.text = string.Format("{0}%", nextSkillData.ValuePercent.ToString("G7"));
    }
  }

  public void StartCoolTimeTimer(float time)
  {
    // Sets the flag and duration first, since the coroutine reads coolTime and clicks check
    // isCoolTime.
    isCoolTime = true;
    coolTime = time;
    StartCoroutine(nameof(CreateCoolTimeAnimationCoroutine));
  }

  private IEnumerator CreateCoolTimeAnimationCoroutine()
  {
    var accumTime = 0.0f;
    
    // Uses scaled deltaTime, so cooldown pauses when timeScale is 0; with coolTime 10 the fill
    // reads 0.75 after 2.5 seconds.
    while (accumTime < coolTime)
    {
      accumTime += Time.deltaTime;
      
      var fillAmount = accumTime / coolTime;
      coolTimeSprite.fillAmount = 1f - fillAmount;
      
      yield return null;
    }

    // Clears the flag before refreshing so UpdateButtonStatus takes the coin branch and may
    // re-enable the collider.
    isCoolTime = false;
    UpdateButtonStatus();
  }
}

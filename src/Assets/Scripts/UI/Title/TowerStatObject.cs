/*
 * Shows one tower or skill stat, picked by towerStat, as a localized title, a value label and a
 * progress bar. Each branch reads a static PassiveData value, converts it to display units and
 * fills the bar with that value divided by a fixed cap. Slow and splash stats read as zero until a
 * passive of the matching unlock type is in MissionManager's unlocked set. The stat refreshes on
 * Start and when CurrentMissionUI receives a mission clear.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class TowerStatObject : MonoBehaviour
{
    public ETowerStat towerStat;
    public UIProgressBar progress;
    public UILabel labelTitle;
    public UILabel labelValue;
    public UISprite guageSprite;

    /// <summary>
    /// Colors are given as 0 to 255 channel values divided by 255.
    /// </summary>
    readonly Color colorTower = new Color(255.0f / 255.0f, 221.0f / 255.0f, 56.0f / 255.0f);
    readonly Color colorSlow = new Color(33.0f / 255.0f, 197.0f / 255.0f, 245.0f / 255.0f);
    readonly Color colorSplash = new Color(255.0f / 255.0f, 117.0f / 255.0f, 49.0f / 255.0f);

    void Start()
    {
        UpdateStat();
    }

    void Update()
    {

    }

    /// <summary>
    /// Every caller passes a non-zero cap, and values above the cap give a rate over 1.
    /// </summary>
    float GetRate(float cur, float total)
    {
        return cur / total;
    }

    public void UpdateStat()
    {
        // 공격적

        if (towerStat == ETowerStat.Tower_Critical_Rate)
        {
            //크리티컬 
            labelTitle.text = Localization.Get("mission_ui_tower_critical_rate");
            float percent = PassiveData.CRITICAL_CHANCE;
            // N0 shows the value with no decimals; the bar is full at 45.
            string valueText = string.Format("{0:N0}%", percent);
            labelValue.text = valueText;
            guageSprite.spriteName = "2048_ui_stat bar_01";
            labelValue.color = colorTower;
            progress.Set(GetRate(percent, 45), true);
        }
        else if (towerStat == ETowerStat.Tower_Attack_Speed)
        {
            // 공격 속도
            labelTitle.text = Localization.Get("mission_ui_tower_attackspeed");
            // Shows 1 minus ATTACK_SPEED as a percentage: 0.8 gives (1 - 0.8) * 100 = 20,
            // displayed as +20% and filling 20/50 = 0.4 of the bar.
            float percent = (1 - PassiveData.ATTACK_SPEED) * 100;
            string valueText = string.Format("+{0:N0}%", percent);
            labelValue.text = valueText;
            guageSprite.spriteName = "2048_ui_stat bar_01";
            labelValue.color = colorTower;

            progress.Set(GetRate(percent, 50), true);
        }
        else if (towerStat == ETowerStat.Tower_Attack_Range)
        {
            labelTitle.text = Localization.Get("mission_ui_tower_range");
            // 1.2 gives 120%, filling 120/270, about 0.44 of the bar.
            float percent = PassiveData.ATTACK_RANGE * 100;
            string valueText = string.Format("{0:N0}%", percent);
            labelValue.text = valueText;
            guageSprite.spriteName = "2048_ui_stat bar_01";
            labelValue.color = colorTower;
            progress.Set(GetRate(percent, 270), true);
        }
        else if (towerStat == ETowerStat.Slow_Time)
        {
            labelTitle.text = Localization.Get("mission_ui_slow_time");
            float slowTime = PassiveData.SLOW_TIME;
            bool canUse = false;
            // Returns null when no passive of this type exists, so the data must contain
            // unlock_slow rows for the loop to run.
            ICollection<PassiveData> list = MissionManager.Instance.GetPassiveDataListByType("unlock_slow");
            foreach (var item in list)
            {
                if (MissionManager.Instance.unlockedPassiveKeyHashSet.Contains(item.Key))
                {
                    canUse = true;
                    break;
                }
            }
            // Only unlocking is checked here, not whether the unlock condition has been met.
            if (!canUse)
            {
                slowTime = 0;
            }
            string valueText = string.Format("{0}s", slowTime);
            labelValue.text = valueText;
            guageSprite.spriteName = "2048_ui_stat bar_02";
            labelValue.color = colorSlow;
            // The bar is full at one second, so 0.5 fills half.
            progress.Set(GetRate(slowTime, 1), true);
        }
        else if (towerStat == ETowerStat.Slow_Rate)
        {
            labelTitle.text = Localization.Get("mission_ui_slow_rate");
            // 0.7 gives 30%, filling 30/50 = 0.6 of the bar.
            float percent = (1 - PassiveData.SLOW_Rate) * 100;
            bool canUse = false;
            ICollection<PassiveData> list = MissionManager.Instance.GetPassiveDataListByType("unlock_slow");
            foreach (var item in list)
            {
                if (MissionManager.Instance.unlockedPassiveKeyHashSet.Contains(item.Key))
                {
                    canUse = true;
                    break;
                }
            }
            if (!canUse)
            {
                percent = 0;
            }
            string valueText = string.Format("{0:N0}%", percent);            
            labelValue.text = valueText;   
            guageSprite.spriteName = "2048_ui_stat bar_02";            
            labelValue.color = colorSlow;            
            progress.Set(GetRate(percent, 50), true);
        }
        else if (towerStat == ETowerStat.Splash_Range)
        {
            labelTitle.text = Localization.Get("mission_ui_splash_range");
            // Range times ten is shown in metres: 0.3 gives 3m and fills 3/7 of the bar.
            float percent = PassiveData.SPLASH_RAGNE * 10;
            bool canUse = false;
            ICollection<PassiveData> list = MissionManager.Instance.GetPassiveDataListByType("unlock_splash");
            foreach (var item in list)
            {
                if (MissionManager.Instance.unlockedPassiveKeyHashSet.Contains(item.Key))
                {
                    canUse = true;
                    break;
                }
            }
            if (!canUse)
            {
                percent = 0;
            }
            string valueText = string.Format("{0}m", percent);
            labelValue.text = valueText;
            guageSprite.spriteName = "2048_ui_stat bar_03";
            labelValue.color = colorSplash;
            progress.Set(GetRate(percent, 7), true);
        }
        
    }
}

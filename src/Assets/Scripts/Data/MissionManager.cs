/*
 * Tracks mission progress and applies the passive bonuses that completed missions unlock. Mission
 * and passive rows are read from CSV, and per-mission user progress is loaded from and saved to a
 * JSON file. At any time the first three unfinished missions in CSV order form the processing set.
 * Gameplay calls Check with a condition, which advances the counters of matching processing
 * missions. When one completes, the set is recomputed, clears and new missions are broadcast
 * through NotificationCenter, passives are reapplied to PassiveData's static values, and a save is
 * queued for the next frame.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;

public class MissionManager : SceneSingleton<MissionManager>
{
    /// <summary>
    /// File name passed to Utility both when loading and when saving the user progress dictionary.
    /// </summary>
    const string USER_MISSION_DATA_FILE = "user_mission_data_log";

    #region Mission data
    /// <summary>
    /// All mission rows in CSV order. That order decides which unfinished missions become
    /// processing, and a non-null list also marks the data as already loaded.
    /// </summary>
    List<MissionData> missionDataList;
    /// <summary>
    /// Mission by key. On duplicate keys the first row wins, while the list and the two grouped
    /// dictionaries below keep every row.
    /// </summary>
    Dictionary<string, MissionData> missionDataDict;
    /// <summary>
    /// Rows grouped by condition key, so one condition can reach every mission it feeds.
    /// </summary>
    Dictionary<string, List<MissionData>> missionDataDictByConditionKey;
    Dictionary<string, List<MissionData>> missionDataDictByGroup;    
    /// <summary>
    /// Saved progress keyed by mission key. Entries are created lazily, so a missing key means zero
    /// progress and not complete.
    /// </summary>
    Dictionary<string, UserMissionData> userMissionDataDict;

    /// <summary>
    /// Keys of at most three unfinished missions, replaced after each clear.
    /// </summary>
    public List<string> processingMissionKeyList;
    /// <summary>
    /// Progress records for processingMissionKeyList in the same order. Clear is called on it
    /// before refilling, so it must already exist when Initialize runs.
    /// </summary>
    public List<UserMissionData> processingUserMissionDataList;
    /// <summary>
    /// Condition keys of the processing missions, letting Check reject unrelated conditions before
    /// walking the list.
    /// </summary>
    public HashSet<string> processingConditionKeyHashSet;
    #endregion

    #region Passive data
    List<PassiveData> passiveDataList;
    Dictionary<string, PassiveData> passiveDataDict;
    Dictionary<string, List<PassiveData>> passiveDataDictByType;

    /// <summary>
    /// Distinct non-empty passive condition keys; AddPassiveConditionKey accepts only these.
    /// </summary>
    public List<string> passiveConditionKeyList;
    /// <summary>
    /// Passive conditions met so far; Reset clears it.
    /// </summary>
    public HashSet<string> completePassiveConditionKeyHashSet = new HashSet<string>();
    /// <summary>
    /// Reward keys of completed missions, rebuilt by GetNextProcessingMissionList; CheckPassive
    /// applies only passives whose key is in here.
    /// </summary>
    public HashSet<string> unlockedPassiveKeyHashSet = new HashSet<string>();
    #endregion

    /// <summary>
    /// Held so the coroutine name can be taken from the method itself for the string-based
    /// StopCoroutine and StartCoroutine calls.
    /// </summary>
    Func<IEnumerator> saveUserDataFunc;

    public HashSet<string> completeMissionKeyHashSet = new HashSet<string>(); // GetNextProcessingMissionList 할 때 마다 리셋했다가 체크

    #region MonoBehaviour func

    public void Awake()
    {       
        saveUserDataFunc = SaveUserDataCoroutine;

        Initialize();
    }

    public void OnDestroy()
    {
    }

    #endregion
    #region public func

    /// <summary>
    /// 전체 초기화.
    /// 초기화 시 순서에 의존하는 애들도 있으니 순서 변경하기 전에 확인
    /// </summary>
    public void Initialize()
    {
        // Passive data must exist before the validation step, which looks reward keys up in
        // passiveDataDict.
        CreateMissionData();
        CreatePassiveData();
        CheckDataValidation();

        // 이 순서도 중요하다
        processingMissionKeyList = GetNextProcessingMissionList();
        // Both this and the next step read processingMissionKeyList. CheckPassive reads the
        // unlocked set that GetNextProcessingMissionList just refilled, so all three must follow
        // it.
        UpdateProcessingUserMissionDataList();
        SetProcessingConditionKeyHashSet();
        CheckPassive();
    }

    /// <summary>
    /// Clears per-game state. Incomplete missions whose key contains "one_game" return to 0 while
    /// completed ones keep their state. Met passive conditions are forgotten, PassiveData is reset,
    /// unlocked passives are reapplied, then a save is queued. Nothing happens when called at app
    /// launch.
    /// </summary>
    public void Reset(bool whenAppLaunch)
    {
        if (whenAppLaunch)
            return;

        foreach (var userMissionData in userMissionDataDict.Values)
        {
            if (userMissionData.key.Contains("one_game"))
            {
                if (!userMissionData.complete)
                    userMissionData.value = 0;
            }
        }

        completePassiveConditionKeyHashSet.Clear();
        PassiveData.ResetValues();
        CheckPassive();

        SaveUserData();
    }

    #endregion

    #region 마스터, 유저 데이터 생성

    /// <summary>
    /// Loads mission rows once and builds the three lookups; a second call returns early because
    /// missionDataList is already set. User progress is then read from JSON, and a null result is
    /// replaced by an empty dictionary.
    /// </summary>
    void CreateMissionData()
    {
        if (missionDataList != null)
            return;

        missionDataList = CSVReader.Read<MissionData>(@"CSV/rawMissionData");
        missionDataDict = new Dictionary<string, MissionData>();
        missionDataDictByConditionKey = new Dictionary<string, List<MissionData>>();
        missionDataDictByGroup = new Dictionary<string, List<MissionData>>();

        foreach (var missionData in missionDataList)
        {
            if (!missionDataDict.ContainsKey(missionData.Key))
            {
                missionDataDict.Add(missionData.Key, missionData);
            }

            // condition key 별 딕셔너리
            if (!missionDataDictByConditionKey.ContainsKey(missionData.ConditionKey))
            {
                List<MissionData> list = new List<MissionData>();
                missionDataDictByConditionKey.Add(missionData.ConditionKey, list);
                list.Add(missionData);
            }
            else
            {
                var list = missionDataDictByConditionKey[missionData.ConditionKey];
                list.Add(missionData);
            }

            if (!missionDataDictByGroup.ContainsKey(missionData.Group))
            {
                List<MissionData> list = new List<MissionData>();
                list.Add(missionData);
                missionDataDictByGroup.Add(missionData.Group, list);
            }
            else
            {
                var list = missionDataDictByGroup[missionData.Group];
                list.Add(missionData);
            }
        }

        userMissionDataDict = Utility.LoadDataFromJSON<Dictionary<string, UserMissionData>>(USER_MISSION_DATA_FILE);
        if (userMissionDataDict == null)
            userMissionDataDict = new Dictionary<string, UserMissionData>();
    }
    
    /// <summary>
    /// Loads passive rows once, indexing them by key (the first row wins on duplicates) and by Type
    /// in CSV order; GetLastPassiveData relies on that order.
    /// </summary>
    void CreatePassiveData()
    {
        if (passiveDataList != null)
            return;

        passiveDataList = CSVReader.Read<PassiveData>(@"CSV/rawPassiveData");
        passiveDataDict = new Dictionary<string, PassiveData>();
        passiveDataDictByType = new Dictionary<string, List<PassiveData>>();
        passiveConditionKeyList = new List<string>();

        foreach (var passiveData in passiveDataList)
        {
            if (!passiveDataDict.ContainsKey(passiveData.Key))
            {
                passiveDataDict.Add(passiveData.Key, passiveData);
            }

            if (!passiveDataDictByType.ContainsKey(passiveData.Type))
            {
                List<PassiveData> list = new List<PassiveData>();
                passiveDataDictByType.Add(passiveData.Type, list);
                list.Add(passiveData);
            }
            else
            {
                var list = passiveDataDictByType[passiveData.Type];
                list.Add(passiveData);
            }

            string conditionKey = passiveData.ConditionKey;
            if (!string.IsNullOrEmpty(conditionKey))
            {
                // Checking the list before adding keeps each condition key once, at a linear cost
                // per row.
                if (!passiveConditionKeyList.Contains(conditionKey))
                {
                    passiveConditionKeyList.Add(conditionKey);
                }
            }
        }
    }

    /// <summary>
    /// Logs an error for each mission whose non-empty reward key names no passive; loading
    /// continues regardless.
    /// </summary>
    void CheckDataValidation()
    {
        foreach (var missionData in missionDataList)
        {
            if (!string.IsNullOrEmpty(missionData.RewardKey))
            {
                if (!passiveDataDict.ContainsKey(missionData.RewardKey))
                {
                    Debug.LogError(string.Format("미션 데이터의 보상 키 값이 페시브 데이터에 존재하지 않음 {0}", missionData.RewardKey));
                }
            }            
        }
    }

    #endregion

    #region 마스터, 유저 데이터관련 public

    public List<MissionData> GetAllMissionDataList()
    {
        return missionDataList;
    }

    public List<string> GetProcessingMissionKeyList()
    {
        return processingMissionKeyList;
    }

    /// <summary>
    /// Rebuilds the progress records for the processing keys. A key with no saved record gets a new
    /// one at value 0, stored in userMissionDataDict as well so the next save includes it.
    /// </summary>
    void UpdateProcessingUserMissionDataList()
    {
        processingUserMissionDataList.Clear();
        foreach (string key in processingMissionKeyList)
        {
            if (userMissionDataDict.ContainsKey(key))
            {
                processingUserMissionDataList.Add(userMissionDataDict[key]);
            }
            else
            {
                UserMissionData userMissionData = new UserMissionData();
                userMissionDataDict.Add(key, userMissionData);
                processingUserMissionDataList.Add(userMissionData);

                userMissionData.key = key;
                userMissionData.value = 0;
                userMissionData.complete = false;
            }
        }
    }

    /// <summary>
    /// Like the two lookups below, returns null instead of throwing for an unknown key; the list
    /// returned is the stored one, so changing it changes the lookup.
    /// </summary>
    public List<MissionData> GetMissionListByGroup(string group)
    {
        if (missionDataDictByGroup.ContainsKey(group))
        {
            return missionDataDictByGroup[group];
        }
        else
        {
            return null;
        }
    }

    public MissionData GetMissionData(string key)
    {
        if (missionDataDict.ContainsKey(key))
        {
            return missionDataDict[key];
        }
        else
        {
            return null;
        }
    }

    public UserMissionData GetUserMissionData(string key)
    {
        if (userMissionDataDict.ContainsKey(key))
        {
            return userMissionDataDict[key];
        }
        else
        {
            return null;
        }
    }

    /// <summary>
    /// Counts one event for a mission: an existing record goes to value + 1, a missing one is
    /// created at 1 and stored. Returns null in tutorial mode without counting. The count rises
    /// even for a completed mission; the complete flag is what stops repeat clear notifications.
    /// </summary>
    UserMissionData UpdateUserMissionData(string key)
    {
        if (SceneSingleton<TutorialManager>.Instance.tutorialMode)
            return null;

        if (userMissionDataDict.ContainsKey(key))
        {
            UserMissionData userMissionData = userMissionDataDict[key];
            userMissionData.value++;
            return userMissionData;
        }
        else
        {
            UserMissionData userMissionData = new UserMissionData();
            userMissionDataDict.Add(key, userMissionData);

            userMissionData.key = key;
            userMissionData.value = 1;
            userMissionData.complete = false;

            return userMissionData;
        }
    }
    #endregion



    #region 관련 계산

    /// <summary>
    /// Walks missions in CSV order and takes the first three unfinished keys. Each completed
    /// mission goes into completeMissionKeyHashSet and its reward key into
    /// unlockedPassiveKeyHashSet. Example: with A complete and B, C, D, E unfinished, the result is
    /// B, C, D and A's reward is unlocked. Both sets are cleared first, so they reflect only the
    /// current saved state.
    /// </summary>
    List<string> GetNextProcessingMissionList()
    {
        List<string> list = new List<string>();

        completeMissionKeyHashSet.Clear();
        unlockedPassiveKeyHashSet.Clear();


        for (int i = 0; i < missionDataList.Count; i++)
        {
            MissionData missionData = missionDataList[i];

            // 미완료상태면
            if (!IsComplete(missionData.Key))
            {
                // Further unfinished missions are skipped, but the loop continues so completed
                // ones lower down still unlock their rewards.
                if (list.Count < 3)
                {
                    list.Add(missionData.Key);
                }
            }
            // 완료 상태면 패시브 잠금 해제
            else
            {
                completeMissionKeyHashSet.Add(missionData.Key);

                var rewardKey = missionData.RewardKey;
                if (!string.IsNullOrEmpty(missionData.RewardKey))
                {
                    unlockedPassiveKeyHashSet.Add(rewardKey);

                    if (passiveDataDict.ContainsKey(rewardKey))
                    {
                        var passiveData = passiveDataDict[rewardKey];
                        var conditionKey = passiveData.ConditionKey;
                        if (!string.IsNullOrEmpty(conditionKey))
                        {
                            if (!completePassiveConditionKeyHashSet.Contains(conditionKey))
                            {
                                // Posted once for each completed mission whose reward passive
                                // still has an unmet condition.
                                NotificationCenter.Instance.PostNotification(Message.MissionManager_CheckPassive);
                            }
                        }
                    }
                }
            }
        }

        return list;
    }

    /// <summary>
    /// Creates the set on first use, then fills it from the processing missions, skipping keys
    /// absent from missionDataDict.
    /// </summary>
    void SetProcessingConditionKeyHashSet()
    {
        if (processingConditionKeyHashSet == null)
            processingConditionKeyHashSet = new HashSet<string>();

        processingConditionKeyHashSet.Clear();

        foreach (var missionId in processingMissionKeyList)
        {
            if (missionDataDict.ContainsKey(missionId))
            {
                var missionData = missionDataDict[missionId];
                string conditionKey = missionData.ConditionKey;

                if (!processingConditionKeyHashSet.Contains(conditionKey))
                {
                    processingConditionKeyHashSet.Add(conditionKey);
                    Debug.Log(conditionKey);
                }
            }
        }
    }
    /// <summary>
    /// A mission with no saved record counts as not complete.
    /// </summary>
    public bool IsComplete(string key)
    {
        if (userMissionDataDict.ContainsKey(key))
        {
            var userMissionData = userMissionDataDict[key];
            return userMissionData.complete;
        }
        return false;
    }


    /// <summary>
    /// 정수형으로 직접 확인. 크거나 같음 과 작거나 같음
    /// </summary>
    /// <param name="condition0"></param>
    /// <param name="condition1"></param>
    /// <param name="conditionValue"></param>
    public void Check(string condition0, string condition1, int conditionValue)
    {
        // Numeric check. The condition key is condition0_condition1, and condition1 must equal one
        // of the two comparison constants or nothing is counted. Each matching processing mission
        // whose threshold the value meets counts one step. Example: in the greater-or-equal form
        // with ConditionValueInt 10, a value of 12 counts and 7 does not. Nothing is recorded in
        // tutorial mode.
        if (SceneSingleton<TutorialManager>.Instance.tutorialMode)
            return;

        bool clear = false;

        var conditionKey = string.Format("{0}_{1}", condition0, condition1);

        if (condition1.Equals(MissionData.EQUAL_OR_GREATER_THEN))
        {
            clear = CheckInProcessingMissions(conditionKey, conditionValue, CheckEqualOrGreaterThen);
        }
        else if (condition1.Equals(MissionData.EQUAL_OR_LESS_THEN))
        {
            clear = CheckInProcessingMissions(conditionKey, conditionValue, CheckEqualOrLessThen);
        }

        if (clear)
        {
            // After a clear the processing set is recomputed, and keys missing from the old list
            // are announced as new missions before the old list is replaced.
            List<string> newProcessingKey = GetNextProcessingMissionList();
            Debug.LogWarning("newProcessingKey");
            foreach (var key in newProcessingKey)
            {
                if (!processingMissionKeyList.Contains(key))
                {
                    var dic = new Dictionary<string, object>();
                    var missionData = GetMissionData(key);
                    dic.Add("missionData", missionData);
                    NotificationCenter.Instance.PostNotification(Message.MissionManager_New_Mission, dic);
                }
            }

            // The condition set and user records are rebuilt from the new list. Passives are
            // reapplied because the unlocked set may have changed, then a save is queued.
            processingMissionKeyList = newProcessingKey;
            SetProcessingConditionKeyHashSet();
            UpdateProcessingUserMissionDataList();
            CheckPassive();

            SaveUserData();
        }
    }

    /// <summary>
    /// String check over three keys of rising detail: with "a", "b", "c", missions keyed "a", "a_b"
    /// or "a_b_c" all count. Because |= evaluates every call, one event can advance missions at all
    /// three levels. The follow-up after a clear matches the numeric overload.
    /// </summary>
    public void Check(string condition0, string condition1, string conditionValue)
    {
        if (SceneSingleton<TutorialManager>.Instance.tutorialMode)
            return;

        bool clear = false;

        var conditionKey = string.Format("{0}", condition0);
        var conditionKey2 = string.Format("{0}_{1}", condition0, condition1);
        var conditionKey3 = string.Format("{0}_{1}_{2}", condition0, condition1, conditionValue);

        clear |= CheckInProcessingMissions(conditionKey);
        clear |= CheckInProcessingMissions(conditionKey2);
        clear |= CheckInProcessingMissions(conditionKey3);

        if (clear)
        {
            List<string> newProcessingKey = GetNextProcessingMissionList();
            Debug.LogWarning("newProcessingKey");
            foreach (var key in newProcessingKey)
            {
                if (!processingMissionKeyList.Contains(key))
                {
                    var dic = new Dictionary<string, object>();
                    var missionData = GetMissionData(key);
                    dic.Add("missionData", missionData);
                    NotificationCenter.Instance.PostNotification(Message.MissionManager_New_Mission, dic);
                }
            }
            processingMissionKeyList = newProcessingKey;            
            SetProcessingConditionKeyHashSet();
            UpdateProcessingUserMissionDataList();
            CheckPassive();

            SaveUserData();
        }
    }



    /// <summary>
    /// Counts the event for every mission with this condition key, processing or not, and marks and
    /// announces clears. Unlike the processing path, it returns nothing and leaves the processing
    /// list unchanged.
    /// </summary>
    void CheckInAllMissions(string conditionKey)
    {
        if (!missionDataDictByConditionKey.ContainsKey(conditionKey))
            return;

        List<MissionData> list = missionDataDictByConditionKey[conditionKey];
        foreach (var missionData in list)
        {
            var userMissionData = UpdateUserMissionData(missionData.Key);

            if (userMissionData.value >= missionData.Value)
            {
                if (!userMissionData.complete)
                {
                    userMissionData.complete = true;

                    var dic = new Dictionary<string, object>();
                    dic.Add("missionData", missionData);
                    dic.Add("userMissionData", userMissionData);
                    NotificationCenter.Instance.PostNotification(Message.MissionManager_Clear_Mission, dic);
                }
            }
        }
    }

    /// <summary>
    /// Returns true only when at least one processing mission became complete in this call.
    /// Missions that were already complete never post a second notification. The dictionary lookup
    /// finds every key, because processing keys come from missionDataList.
    /// </summary>
    bool CheckInProcessingMissions(string conditionKey)
    {
        if (!processingConditionKeyHashSet.Contains(conditionKey))
            return false;

        bool clear = false;

        foreach (string key in processingMissionKeyList)
        {
            var missionData = missionDataDict[key];
            if (missionData.ConditionKey != conditionKey)
                continue;

            var userMissionData = UpdateUserMissionData(key);

            if (userMissionData.value >= missionData.Value)
            {
                if (!userMissionData.complete)
                {
                    userMissionData.complete = true;
                    clear = true;
                    var dic = new Dictionary<string, object>();
                    dic.Add("missionData", missionData);
                    dic.Add("userMissionData", userMissionData);
                    NotificationCenter.Instance.PostNotification(Message.MissionManager_Clear_Mission, dic);
                }
            }
        }

        return clear;
    }

    delegate bool CheckMissionDelegate(string conditionKey, int value, MissionData missionData);
    /// <summary>
    /// Passes every processing mission to the comparer, which does the key filtering and counting;
    /// |= keeps the loop running after the first clear.
    /// </summary>
    bool CheckInProcessingMissions(string conditionKey, int value, CheckMissionDelegate checkMission)
    {
        if (!processingConditionKeyHashSet.Contains(conditionKey))
            return false;

        bool clear = false;

        foreach (string key in processingMissionKeyList)
        {
            var missionData = missionDataDict[key];

            clear |= checkMission(conditionKey, value, missionData);
        }

        return clear;
    }

    /// <summary>
    /// Counts the mission only when its key matches and value is at least ConditionValueInt, and
    /// completes it once the count reaches Value. Example: ConditionValueInt 10 with Value 3 needs
    /// three calls, each with 10 or more.
    /// </summary>
    bool CheckEqualOrGreaterThen(string conditionKey, int value, MissionData missionData)
    {
        if (missionData.ConditionKey != conditionKey)
            return false;

        if (value < missionData.ConditionValueInt)
            return false;

        var missionId = missionData.Key;
        var userMissionData = UpdateUserMissionData(missionId);

        if (userMissionData.value >= missionData.Value)
        {
            if (!userMissionData.complete)
            {
                userMissionData.complete = true;

                var dic = new Dictionary<string, object>();
                dic.Add("missionData", missionData);
                dic.Add("userMissionData", userMissionData);
                NotificationCenter.Instance.PostNotification(Message.MissionManager_Clear_Mission, dic);
                return true;
            }
        }

        return false;
    }

    /// <summary>
    /// Mirror of the greater-or-equal check: value must be at most ConditionValueInt, so a
    /// threshold of 60 accepts 45 and rejects 61.
    /// </summary>
    bool CheckEqualOrLessThen(string conditionKey, int value, MissionData missionData)
    {
        if (missionData.ConditionKey != conditionKey)
            return false;

        if (value > missionData.ConditionValueInt)
            return false;

        var missionId = missionData.Key;
        var userMissionData = UpdateUserMissionData(missionId);

        if (userMissionData.value >= missionData.Value)
        {
            if (!userMissionData.complete)
            {
                userMissionData.complete = true;

                var dic = new Dictionary<string, object>();
                dic.Add("missionData", missionData);
                dic.Add("userMissionData", userMissionData);
                NotificationCenter.Instance.PostNotification(Message.MissionManager_Clear_Mission, dic);
                return true;
            }
        }

        return false;
    }

    #region passive

    /// <summary>
    /// Marks a passive condition as met under the key condition1_condition2. Unknown keys and
    /// repeats are ignored, and passives are reapplied only on the first hit.
    /// </summary>
    public void AddPassiveConditionKey(string condition1, string condition2)
    {
        var conditionKey = string.Format("{0}_{1}", condition1, condition2);

        if (passiveConditionKeyList.Contains(conditionKey))
        {
            if (!completePassiveConditionKeyHashSet.Contains(conditionKey))
            {
                completePassiveConditionKeyHashSet.Add(conditionKey);
                CheckPassive();
            }
        }
    }

    /// <summary>
    /// Applies every unlocked passive to PassiveData's static values in list order. Unlock rows
    /// need their condition met. Slow and splash values apply only after their enable flag is set,
    /// so an enable row earlier in the list takes effect in the same pass and a later one only on
    /// the next call. Rows of one type overwrite each other, so the last unlocked row wins, and the
    /// enable flags are never cleared here.
    /// </summary>
    public void CheckPassive()
    {
        foreach (var passiveData in passiveDataList)
        {
            // 해금 된것만 갱신
            if (unlockedPassiveKeyHashSet.Contains(passiveData.Key))
            {
                if (passiveData.Type == "unlock_slow")
                {
                    if (completePassiveConditionKeyHashSet.Contains(passiveData.ConditionKey))
                    {
                        PassiveData.SLOW_ENABLED = true;
                    }
                }
                else if (passiveData.Type == "unlock_splash")
                {
                    if (completePassiveConditionKeyHashSet.Contains(passiveData.ConditionKey))
                    {
                        PassiveData.SPLASH_ENABLED = true;
                    }
                }
                else if (passiveData.Type == "slow_time")
                {
                    if (PassiveData.SLOW_ENABLED)
                    {
                        PassiveData.SLOW_TIME = passiveData.Value;
                    }
                }
                else if (passiveData.Type == "slow_rate")
                {
                    if (PassiveData.SLOW_ENABLED)
                    {
                        PassiveData.SLOW_Rate = passiveData.Value;
                    }
                }
                else if (passiveData.Type == "splash_range")
                {
                    if (PassiveData.SPLASH_ENABLED)
                    {
                        PassiveData.SPLASH_RAGNE = passiveData.Value;
                    }
                }
                else if (passiveData.Type == "zombie_cage_hp")
                {
                    // Cage HP only rises. Each raise plays the effect at the first cage and resets
                    // the maximum life, so cageList must hold at least one cage.
                    if(PassiveData.ZOMBIE_CAGE_HP < (int)passiveData.Value)
                    {                        
                        SceneSingleton<EffectManager>.Instance.DamageUpgradeEffect(SceneSingleton<GameManager>.Instance.cageList[0].transform.position);
                        PassiveData.ZOMBIE_CAGE_HP = (int)passiveData.Value;
                        SceneSingleton<GameManager>.Instance.ResetMaxGameLife();
                    }
                }
                else if (passiveData.Type == "start_coin")
                {
                    PassiveData.START_COIN = (int)passiveData.Value;

                }
                else if (passiveData.Type == "gold_zombie_chance")
                {
                    PassiveData.GOLD_ZOMBIE_CHANCE = (int)passiveData.Value;

                }
                else if (passiveData.Type == "gold_zombie_coin")
                {
                    PassiveData.GOLD_ZOMBIE_COIN = (int)passiveData.Value;

                }
                else if (passiveData.Type == "attack_speed")
                {
                    PassiveData.ATTACK_SPEED = passiveData.Value;
                }
                else if (passiveData.Type == "attack_range")
                {
                    PassiveData.ATTACK_RANGE = passiveData.Value;
                }
                else if (passiveData.Type == "critical_chance")
                {
                    PassiveData.CRITICAL_CHANCE = passiveData.Value;
                }
            }
        }
        // Posted on every call, even when no value changed.
        NotificationCenter.Instance.PostNotification(Message.MissionManager_CheckPassive);
    }

    /// <summary>
    /// Progress is count divided by target: 3 of 10 gives 0.3, and no saved record gives 0. An
    /// unknown key throws from the dictionary indexer.
    /// </summary>
    public float GetProgress(string key)
    {
        MissionData md = missionDataDict[key];
        if (userMissionDataDict.ContainsKey(key))
        {
            UserMissionData ud = userMissionDataDict[key];
            return (float)ud.value / md.Value;
        }
        return 0f;
    }

    public List<PassiveData> GetPassiveDataListByType(string type)
    {
        if (passiveDataDictByType.ContainsKey(type))
        {
            return passiveDataDictByType[type];
        }
        else
            return null;
    }

    public PassiveData GetPassiveData(string key)
    {
        if (passiveDataDict.ContainsKey(key))
        {
            return passiveDataDict[key];
        }
        else
            return null;
    }

    /// <summary>
    /// Returns the row just before this one in its Type list, in CSV order: in p1, p2, p3, key p3
    /// gives p2. The first row or an unknown key gives null.
    /// </summary>
    public PassiveData GetLastPassiveData(string key)
    {
        if (!passiveDataDict.ContainsKey(key))
            return null;

        PassiveData lastPassiveData = null;

        PassiveData pd = passiveDataDict[key];
        List<PassiveData> list = GetPassiveDataListByType(pd.Type);
        for (int i = 1; i < list.Count; i++)
        {
            if (pd == list[i])
            {
                lastPassiveData = list[i - 1];
            }
        }

        return lastPassiveData;
    }

    #endregion
    #endregion

    #region 데이터 저장


    /// <summary>
    /// Restarting the coroutine by name drops any save still waiting for the next frame, so several
    /// saves in one frame produce a single write.
    /// </summary>
    void SaveUserData()
    {
        StopCoroutine(saveUserDataFunc.Method.Name);
        StartCoroutine(saveUserDataFunc.Method.Name);
    }

    // 강종 시 저장
    public void SaveUserDataImmediate()
    {
        // Writes synchronously, with no frame delay.
        Utility.SaveDataToJSON(USER_MISSION_DATA_FILE, userMissionDataDict);
    }

    IEnumerator SaveUserDataCoroutine()
    {
        // Waiting one frame lets further changes made in the same frame join this write.
        yield return null;
        Utility.SaveDataToJSON(USER_MISSION_DATA_FILE, userMissionDataDict);
    }
    #endregion
}

/// <summary>
/// Saved progress for one mission: value counts matching events, and complete latches once the
/// target is reached.
/// </summary>
[System.Serializable]
public class UserMissionData
{
    public string key = string.Empty;
    public int value = 0;
    public bool complete = false;
}

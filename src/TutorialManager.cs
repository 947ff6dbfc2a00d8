/*
 * Runs the scripted tutorial as a chain of TutorialData steps loaded from CSV/rawTutorialData,
 * plus the zombie waves in CSV/rawTutorialZombieWaveData. StartTutorial begins step 1;
 * ProcessTutorialCoroutine waits each step's StartDelay, and ProcessTutorial carries the step out
 * by type and then sends TutorialManager_Tutorial_Started. The Started handler records the step
 * and its UI object in processingTutorialDataDict and may queue OnStartedNextIndex. The Finished
 * handler removes the step, completes its UI, saves that the tutorial is done at the end step, and
 * queues OnFinishedNextIndex. A step finishes either through CompleteCurrentTutorial from outside
 * or through a delayed notification this class posts.
 */
using UnityEngine;
using System.Collections;
using System;
using System.Collections.Generic;
using System.Linq;

public class TutorialManager : SceneSingleton<TutorialManager> {
    /// <summary>
    /// Stays null until CreateTutorialData runs; after that, CreateTutorialData returns early on
    /// later calls.
    /// </summary>
    private List<TutorialData> tutorialDataList = null;
    /// <summary>
    /// Steps keyed by Index; when two rows share an index, the first row read is kept.
    /// </summary>
    private Dictionary<int, TutorialData> tutorialDataDict = new Dictionary<int, TutorialData>();

    private List<ZombieWaveData> tutorialZombieWaveDataList = new List<ZombieWaveData>();
    private Dictionary<int, ZombieWaveData> tutorialZombieWaveDataDict = new Dictionary<int, ZombieWaveData>();

    public GameObject tutorialDialogueUiSample;
    public GameObject tutorialSwifeGuideUiSample;
    public GameObject tutorialSkillGuideUiSample;
    public GameObject uiParent;

    /// <summary>
    /// Awake overwrites this with the saved value, or true when nothing has been saved yet.
    /// </summary>
    public bool tutorialMode = true;
    /// <summary>
    /// MakeBlock and FreeSwife are copied here from each processed step, and Reset sets both back
    /// to true.
    /// </summary>
    public bool makeBlock = true;
    public bool freeSwife = true;

    private string tutorialFileName;

    public void Awake() {
        // One fixed key is used both to load here and to save at the end step, so the saved value
        // turns false only after the end step finishes.
        tutorialFileName = "tutorial.file.name";
        if(!Utility.isValueStored(tutorialFileName)) {
            this.tutorialMode = true;
        } else {
            tutorialMode = Utility.loadValue<bool>(tutorialFileName);
        }
        
        // Runs in Awake so the step tables and observers exist before Start calls Reset.
        Initialize();
    }

    void Start() {
        Reset();
    }
    
    void Update() {
    }

    /// <summary>
    /// Clears per-run state: the flags, a pending wave check and the open steps. It does not
    /// destroy their UI objects or stop ProcessTutorialCoroutine runs that are already waiting.
    /// </summary>
    public void Reset() {
        makeBlock = true;
        freeSwife = true;
        StopCoroutine("CheckZombieWaveFinishedCoroutine");
        processingTutorialDataDict.Clear();
    }

    public void Initialize() {
        CreateTutorialData();

        NotificationCenter notificationCenter = NotificationCenter.Instance;
        // Observers are added only when an instance exists; without them this class records no
        // open steps and cannot advance the chain.
        if(notificationCenter != null) {
            notificationCenter.AddObserver(On_TutorialManager_Tutorial_Started, Message.TutorialManager_Tutorial_Started);
            notificationCenter.AddObserver(On_TutorialManager_Tutorial_Finished, Message.TutorialManager_Tutorial_Finished);
        }
    }

    private void CreateTutorialData() {
        if(this.tutorialDataList != null) {
            return;
        }
        this.tutorialDataList = CSVReader.Read<TutorialData>("CSV/rawTutorialData");
        for(int i = 0; i < this.tutorialDataList.Count; i++) {
            TutorialData tutorialData = this.tutorialDataList[i];
            // Duplicate indexes are dropped so Add cannot throw on them.
            if(!tutorialDataDict.ContainsKey(tutorialData.Index)) {
                this.tutorialDataDict.Add(tutorialData.Index, tutorialData);
            }
        }

        // Replaces the empty list the field started with, and runs once because the early return
        // above checks tutorialDataList.
        this.tutorialZombieWaveDataList = CSVReader.Read<ZombieWaveData>("CSV/rawTutorialZombieWaveData");
        for(int i = 0; i < this.tutorialZombieWaveDataList.Count; i++) {
            ZombieWaveData zombieWaveData = this.tutorialZombieWaveDataList[i];
            if(!tutorialZombieWaveDataDict.ContainsKey(zombieWaveData.Index)) {
                this.tutorialZombieWaveDataDict.Add(zombieWaveData.Index, zombieWaveData);
            }
        }
    }

    /// <summary>
    /// Open steps mapped to the UI object they created, or to null for steps with none; a step
    /// stays here from its Started notification until its Finished notification.
    /// </summary>
    private Dictionary<TutorialData, GameObject> processingTutorialDataDict = new Dictionary<TutorialData, GameObject>();
    public List<TutorialData> GetProcessingTutorialDataList() {
        // Returns a new list, so the dictionary may change while the caller loops over the result.
        return processingTutorialDataDict.Keys.ToList();
    }

    public void StartTutorial() {
        // 튜토리얼 모드일 때는 UI를 갖가지로 숨겨둔다.
        SceneSingleton<UIControlManager>.Instance.SetTutorialMode();

        // Step 1 must exist in the table, otherwise the indexer throws KeyNotFoundException.
        int index = 1;
        TutorialData tutorialData = tutorialDataDict[index];
        // Started by name with the step as the single argument, which matches the object parameter
        // of ProcessTutorialCoroutine.
        StartCoroutine("ProcessTutorialCoroutine", tutorialData);
    }

    protected void ProcessTutorial(TutorialData tutorialData) {
        if(tutorialData == null) { return; }
        
        this.makeBlock = tutorialData.MakeBlock;
        this.freeSwife = tutorialData.FreeSwife;

        GameObject uiObject = null;
        // Before a new dialogue is created, each open dialogue step gets OnOkButtonClicked; the
        // loop walks a copied key list rather than the dictionary itself.
        if(tutorialData.Type == TutorialType.Type_Dialogue) {
            List<TutorialData> removeTutorialDataList = GetProcessingTutorialDataList();
            foreach(TutorialData freeTutorialData in removeTutorialDataList) {
                if(freeTutorialData.Type == TutorialType.Type_Dialogue) {
                    GameObject freeUiObject = processingTutorialDataDict[freeTutorialData];
                    if(freeUiObject != null) {
                        TutorialDialogUI tutorialDialogUI = freeUiObject.GetComponent<TutorialDialogUI>();
                        if(tutorialDialogUI != null) {
                            tutorialDialogUI.OnOkButtonClicked();
                        }
                    }
                }
            }

            // CreateDialogue returns null without a sample prefab; the step is still announced,
            // just without a uiObject entry.
            uiObject = CreateDialogue(tutorialData);
        } else if(tutorialData.Type == TutorialType.Type_MakeTower) {
            // Tower and wave steps create no UI; they finish by posting
            // TutorialManager_Tutorial_Finished themselves, after a delay.
            MakeTowerBlock(tutorialData);
        } else if(tutorialData.Type == TutorialType.Type_Swife) {
            uiObject = MakeSwiftGuide(tutorialData);
        } else if(tutorialData.Type == TutorialType.Type_ZombieWave) {
            MakeZombieWave(tutorialData);
        } else if(tutorialData.Type == TutorialType.Type_UseSkill) {
            uiObject = MakeSkillGuide(tutorialData);
        } else if(tutorialData.Type == TutorialType.Type_ZombieThrow) {
            MakeZombieBlock(tutorialData);
        } else if(tutorialData.Type == TutorialType.Type_TutorialEnd) {
            MakeTutorialEnd(tutorialData);
        }

        // The Finished handler ignores steps the Started handler has not recorded yet, so the
        // finishes posted by tower and wave steps rely on their delay to arrive after this
        // notification.
        var userInfo = new Dictionary<string, object>();
        userInfo.Add("tutorialData", tutorialData);
        if(uiObject != null) {
            userInfo.Add("uiObject", uiObject);
        }

        SceneSingleton<NotificationCenter>.Instance.SendNotification(Message.TutorialManager_Tutorial_Started, userInfo);
    }

    private GameObject CreateDialogue(TutorialData tutorialData) {
        if(this.tutorialDialogueUiSample == null) {
            return null;
        }

        // The pooled instance goes under uiParent with unit scale, zero local position and
        // identity rotation, so it sits at the parent's origin.
        TutorialDialogUI tutorialDialogUI = GameObjectPool.Instantiate<TutorialDialogUI>(this.tutorialDialogueUiSample);
        tutorialDialogUI.transform.parent = this.uiParent.transform;
        tutorialDialogUI.transform.localScale = Vector3.one;
        tutorialDialogUI.transform.localPosition = Vector3.zero;
        tutorialDialogUI.transform.localRotation = Quaternion.identity;
        tutorialDialogUI.SetTutorialData(tutorialData);
        return tutorialDialogUI.gameObject;
    }

    private void MakeTowerBlock(TutorialData tutorialData) {
        string actionData = tutorialData.ActionData;
        // ActionData is col:row:type entries joined by '-'. For example, "2:3:1-4:0:2" places
        // block type 1 at column 2, row 3 and block type 2 at column 4, row 0. Entries without
        // exactly three parts are skipped, and non-numeric parts make Convert.ToInt32 throw.
        string[] actionDataArr = actionData.Split(new char[]{'-'});
        for(int i = 0; i < actionDataArr.Length; i++) {
            string[] actionBuffer = actionDataArr[i].Split(new char[]{':'});
            if(actionBuffer.Length == 3) {
                int tileCol = System.Convert.ToInt32(actionBuffer[0]);
                int tileRow = System.Convert.ToInt32(actionBuffer[1]);
                int blockType = System.Convert.ToInt32(actionBuffer[2]);

                SceneSingleton<GameManager>.Instance.MakeBlockOnTile(tileCol, tileRow, blockType);
            }
        }

        var userInfo = new Dictionary<string, object>();
        userInfo.Add("tutorialData", tutorialData);
        // The step finishes 1 second later with no player input needed.
        SceneSingleton<NotificationCenter>.Instance.PostNotification(Message.TutorialManager_Tutorial_Finished, userInfo, 1f/*delayTime*/);
    }

    private GameObject MakeSwiftGuide(TutorialData tutorialData) {
        TutorialSwifeGuideUI tutorialSwifeGuideUI = GameObjectPool.Instantiate<TutorialSwifeGuideUI>(this.tutorialSwifeGuideUiSample);
        tutorialSwifeGuideUI.transform.parent = uiParent.transform;
        tutorialSwifeGuideUI.transform.localScale = Vector3.one;
        tutorialSwifeGuideUI.transform.localPosition = Vector3.zero;
        tutorialSwifeGuideUI.transform.localRotation = Quaternion.identity;
        tutorialSwifeGuideUI.SetTutorialData(tutorialData);
        return tutorialSwifeGuideUI.gameObject;
    }

    private void MakeZombieWave(TutorialData tutorialData) {
        string actionData = tutorialData.ActionData;
        // ActionData holds one wave index. An index missing from the wave table logs an error and
        // returns, leaving the step open with no finish posted.
        int zombieWaveDataIndex = System.Convert.ToInt32(actionData);

        if(!tutorialZombieWaveDataDict.ContainsKey(zombieWaveDataIndex)) {
            Debug.LogError("Error Tutorial Data is wrong!!!");
            return;
        }

        SceneSingleton<UIControlManager>.Instance.ShowCoinUI();

        ZombieWaveData zombieWaveData = tutorialZombieWaveDataDict[zombieWaveDataIndex];
        SceneSingleton<GameManager>.Instance.MakeZombieWaveForTutorial(zombieWaveData);

        // Stopping first keeps a single wave check alive, so a later wave step replaces the
        // earlier check and only one of them posts a finish.
        StopCoroutine("CheckZombieWaveFinishedCoroutine");
        StartCoroutine("CheckZombieWaveFinishedCoroutine", tutorialData);
    }

    private GameObject MakeSkillGuide(TutorialData tutorialData) {
        SceneSingleton<UIControlManager>.Instance.ShowSkillUI();

        TutorialSkillGuideUI tutorialSkillGuideUI = GameObjectPool.Instantiate<TutorialSkillGuideUI>(this.tutorialSkillGuideUiSample);
        tutorialSkillGuideUI.transform.parent = uiParent.transform;
        tutorialSkillGuideUI.transform.localScale = Vector3.one;
        tutorialSkillGuideUI.transform.localPosition = Vector3.zero;
        tutorialSkillGuideUI.transform.localRotation = Quaternion.identity;
        tutorialSkillGuideUI.SetTutorialData(tutorialData);
        
        // 100 coins are granted each time a UseSkill step runs, alongside the guide.
        SceneSingleton<CoinManager>.Instance.AddCoin(100);
        return tutorialSkillGuideUI.gameObject;
    }
    
    /// <summary>
    /// ZombieThrow
    /// </summary>
    /// <param name="tutorialData"></param>
    public void MakeZombieBlock(TutorialData tutorialData) {
        string actionData = tutorialData.ActionData;
        // ActionData is col:row entries joined by '-'. The first entry asks GameManager for a
        // zombie block on that tile and keeps its type; the second places a block of the negated
        // type, so a returned 3 becomes -3. A type of 0 skips the second entry, entries after the
        // second are ignored, and no finish is posted here.
        string[] actionDataArr = actionData.Split(new char[]{'-'});
        int zombieBlockType = 0;
        for(int i = 0; i < actionDataArr.Length; i++) {
            string[] actionBuffer = actionDataArr[i].Split(new char[]{':'});
            if(actionBuffer.Length == 2) {
                int tileFromColumn = System.Convert.ToInt32(actionBuffer[0]);
                int tileFromRow = System.Convert.ToInt32(actionBuffer[1]);
                
                if(i == 0) {
                    zombieBlockType = SceneSingleton<GameManager>.Instance.MakeZombieBlockForTutorial(tileFromColumn, tileFromRow);
                } else if(i == 1 && zombieBlockType != 0) {
                    SceneSingleton<GameManager>.Instance.MakeBlockOnTile(tileFromColumn, tileFromRow, (zombieBlockType * -1));
                }
            }
        }
    }

    public void MakeTutorialEnd(TutorialData tutorialData) {
        // Shows all UI again and asks for the reward popup; when this step later finishes, the
        // handler clears tutorialMode, saves it and restarts the game.
        SceneSingleton<UIControlManager>.Instance.ShowAll();
        
        var userInfo = new Dictionary<string, object>();
        userInfo.Add("tutorialData", tutorialData);
        SceneSingleton<NotificationCenter>.Instance.SendNotification(Message.Create_TutorialReward_Popup, userInfo);
    }

    public void AlertInvalidInput(TutorialData tutorialData) {
        // Only open swipe and skill steps play an alert; null, unrecorded steps and other types do
        // nothing.
        if(tutorialData == null) {
            return;
        }

        if(!processingTutorialDataDict.ContainsKey(tutorialData)) {
            return;
        }

        GameObject uiObject = processingTutorialDataDict[tutorialData];
        if(tutorialData.Type == TutorialType.Type_Swife) {
            TutorialSwifeGuideUI tutorialSwifeGuideUI = uiObject.GetComponent<TutorialSwifeGuideUI>();
            if(tutorialSwifeGuideUI != null) {
                tutorialSwifeGuideUI.ShowAlertAnimation();
            }
        } else if(tutorialData.Type == TutorialType.Type_UseSkill) {
            TutorialSkillGuideUI tutorialSkillGuideUI = uiObject.GetComponent<TutorialSkillGuideUI>();
            if(tutorialSkillGuideUI != null) {
                tutorialSkillGuideUI.ShowAlertAnimation();
            }
        }
    }

    /// <summary>
    /// Lets other code end a step. The Finished handler ignores steps that are not open, so
    /// completing the same step twice has no further effect.
    /// </summary>
    public void CompleteCurrentTutorial(TutorialData tutorialData) {
        if(tutorialData == null) {
            return;
        }

        var userInfo = new Dictionary<string, object>();
        userInfo.Add("tutorialData", tutorialData);
        SceneSingleton<NotificationCenter>.Instance.SendNotification(Message.TutorialManager_Tutorial_Finished, userInfo);
    }

    /// <summary>
    /// Coroutine
    /// </summary>
    private IEnumerator CheckZombieWaveFinishedCoroutine(object obj) {
        var tutorialData = (TutorialData)obj;
        while(true) {
            // Checked each frame; once doingZombieWave is false and IsExistZombiesOnWave reports
            // none, the finish is posted with a 0.1 s delay and the check ends.
            if(!SceneSingleton<ZombieManager>.Instance.doingZombieWave && (!SceneSingleton<ZombieManager>.Instance.IsExistZombiesOnWave())) {
                var userInfo = new Dictionary<string, object>();
                userInfo.Add("tutorialData", tutorialData);
                SceneSingleton<NotificationCenter>.Instance.PostNotification(Message.TutorialManager_Tutorial_Finished, userInfo, 0.1f/*delayTime*/);
                
                yield break;
            }
            yield return null;
        }
    }

    private IEnumerator ProcessTutorialCoroutine(object obj) {
        TutorialData tutorialData = (TutorialData)obj;
        if(tutorialData != null) {
            // StartDelay counts scaled time, so it stretches or shrinks with Time.timeScale; a
            // null step is skipped.
            yield return new WaitForSeconds(tutorialData.StartDelay);
            ProcessTutorial(tutorialData);
        }
    }

    /// <summary>
    /// NotificationCenter
    /// </summary>
    
    protected void On_TutorialManager_Tutorial_Started(Notification notification) {
        // userInfo must carry tutorialData; uiObject appears only for steps that created UI.
        TutorialData tutorialData = (TutorialData)notification.userInfo["tutorialData"];
        GameObject uiObject = null;
        if(notification.userInfo.Contains("uiObject")) {
            uiObject = (GameObject)notification.userInfo["uiObject"];
        }

        if(tutorialData != null) {
            // A step that is already open is not added again, but its OnStartedNextIndex is still
            // queued again.
            if(!processingTutorialDataDict.ContainsKey(tutorialData)) {
                processingTutorialDataDict.Add(tutorialData, uiObject);
            }

            // Index 0 means no follow-up, and an index missing from the table is ignored; a
            // follow-up queued here runs while this step stays open.
            if(tutorialData.OnStartedNextIndex != 0) {
                if(tutorialDataDict.ContainsKey(tutorialData.OnStartedNextIndex)) {
                    TutorialData nextTutorialData = tutorialDataDict[tutorialData.OnStartedNextIndex];
                    StartCoroutine("ProcessTutorialCoroutine", nextTutorialData);
                }
            }
        }
    }

    protected void On_TutorialManager_Tutorial_Finished(Notification notification) {
        TutorialData tutorialData = (TutorialData)notification.userInfo["tutorialData"];
        if(tutorialData != null) {
            // Steps that are not open are ignored, which drops duplicate or late finishes.
            if(!processingTutorialDataDict.ContainsKey(tutorialData)) {
                return;
            }
            
            // analysis
            SceneSingleton<EventTrackingManager>.Instance.EventTutorial(tutorialData.Index);
            
            // uiObject is null for steps without UI; only swipe and skill steps read it, and
            // ProcessTutorial creates one for both.
            GameObject uiObject = processingTutorialDataDict[tutorialData];
            processingTutorialDataDict.Remove(tutorialData);

            if(tutorialData.Type == TutorialType.Type_Swife) {
                TutorialSwifeGuideUI tutorialSwifeGuideUI = uiObject.GetComponent<TutorialSwifeGuideUI>();
                if(tutorialSwifeGuideUI != null) {
                    tutorialSwifeGuideUI.CompleteTutorial();
                }
            } else if(tutorialData.Type == TutorialType.Type_UseSkill) {
                TutorialSkillGuideUI tutorialSkillGuideUI = uiObject.GetComponent<TutorialSkillGuideUI>();
                if(tutorialSkillGuideUI != null) {
                    tutorialSkillGuideUI.CompleteTutorial();
                }
            } else if(tutorialData.Type == TutorialType.Type_TutorialEnd) {
                // The false value is saved before ReStartGame, so later runs of Awake load it and
                // leave tutorial mode off.
                this.tutorialMode = false;
                Utility.saveValue<bool>(tutorialFileName, tutorialMode);

                SceneSingleton<GameManager>.Instance.ReStartGame();
            }

            // Follow-ups queued on finish wait for their own StartDelay, whatever other steps are
            // still open.
            if(tutorialData.OnFinishedNextIndex != 0) {
                if(tutorialDataDict.ContainsKey(tutorialData.OnFinishedNextIndex)) {
                    TutorialData nextTutorialData = tutorialDataDict[tutorialData.OnFinishedNextIndex];
                    StartCoroutine("ProcessTutorialCoroutine", nextTutorialData);
                }
            }
        }
    }

}

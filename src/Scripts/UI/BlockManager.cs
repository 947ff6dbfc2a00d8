/*
 * Builds board blocks from prefabs loaded from Resources, keyed by the number after the first
 * underscore in each prefab name, and animates their moves and merges. Awake loads that catalogue,
 * warms GameObjectPool with instances, and resets the per-play record of values seen.
 * MoveNMergeBlock starts one coroutine per moving block and records it in animationObjectList. The
 * coroutine that empties the list posts the all-moves-ended notification and releases every
 * tracked block no tile holds. Negative values become zombie blocks; positive values get tower
 * data and update the max value, achievements, score and new-collection list.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class BlockManager : SceneSingleton<BlockManager> {
   /// <summary>
   /// Filled only by LoadBlockPrefabs; each key is a parsed block value, and a second prefab with
   /// the same value makes Dictionary.Add throw.
   /// </summary>
   public Dictionary<int, GameObject> blockPrefabSampleDic;
   public GameObject blockParent;

   /// <summary>
   /// Largest positive value created since the last Reset, raised by both CreateBlock and
   /// CreateRandomBlock.
   /// </summary>
   private int maxBlockValue;

   /// <summary>
   /// One entry per move still running; when the count reaches zero, every move of the current
   /// MoveNMergeBlock call has finished.
   /// </summary>
   private List<BlockMoveData> animationObjectList = new List<BlockMoveData>();

   /// <summary>
   /// Used both as the tween length and as the coroutine's wait, so a block reaches its tile before
   /// the merge or placement step runs.
   /// </summary>
   private readonly float BLOCK_MOVE_TIME = 0.16f;

   /// <summary>
   /// Keys are 2 through 65536 (2^1 to 2^16); the value is true once that value or a higher one has
   /// been merged this play.
   /// </summary>
   Dictionary<int, bool> blockCreatedInPlayDict = new Dictionary<int, bool>();

   List<int> towerNewCollectionList;

   /// <summary>
   /// Every block returned by CreateBlock is stored here so RemoveUpnormalBlocks can find the ones
   /// left off the board.
   /// </summary>
   HashSet<Block> createdBlockHashSet = new HashSet<Block>();

   void Awake() {
      blockPrefabSampleDic = new Dictionary<int, GameObject>();
      towerNewCollectionList = new List<int>();

      // Must run before PreLoadBlocks, which looks up prefabs in the dictionary this fills.
      LoadBlockPrefabs();

      PreLoadBlocks();

      InitBlockCreatedInPlayDict();
   }

   void Update() {
   }

   void PreLoadBlocks() {
      List<Block> blockList = new List<Block>();
      int blockValue = 1;
      // Warms values 2^0 to 2^17 (1 to 131072): eight positive and four zombie instances each,
      // skipping any value without a prefab.
      for (int ii = 0; ii < 18; ++ii) {
         blockValue = (int)(Mathf.Pow(2, ii));
         for (int jj = 0; jj < 8; ++jj) {
            Block newBlock = CreateBlockForPooling(blockValue);
            if (newBlock != null) {
               blockList.Add(newBlock);
            }
         }
         for (int jj = 0; jj < 4; ++jj) {
            Block newBlock = CreateBlockForPooling(-blockValue);
            if (newBlock != null) {
               blockList.Add(newBlock);
            }
         }
      }
      for (int ii = 0; ii < blockList.Count; ++ii) {
         Block block = blockList[ii];
         // Each warmed instance goes straight to GameObjectPool.Destroy; none is placed on a tile
         // or added to createdBlockHashSet.
         GameObjectPool.Destroy(block.gameObject);
      }
      blockList.Clear();
   }

   /// <summary>
   /// Replaces each tile's block with one of double the value, e.g. 8 becomes 16 and zombie -8
   /// becomes -16. Because it goes through CreateBlock, max value, achievement and collection
   /// updates still apply.
   /// </summary>
   void ForceUpgradeAllBlock() {
      List<Tile> allTiles = SceneSingleton<TileManager>.Instance.GetAllTiles();
      foreach (Tile each in allTiles) {
         if (each.CurrentBlock != null) {
            Block curBlock = each.CurrentBlock;
            int newBlockValue = curBlock.Value * 2;
            Block newBlock = CreateBlock(newBlockValue);
            if (newBlock != null) {
               // The old block is released only after its replacement exists, so a missing prefab
               // or tower data leaves the tile unchanged.
               GameObjectPool.Destroy(curBlock.gameObject);

               newBlock.transform.localPosition = each.transform.localPosition;
               each.SetBlock(newBlock);
            }
         }
      }
   }

   void ForceDowngradeAllBlock() {
      List<Tile> allTiles = SceneSingleton<TileManager>.Instance.GetAllTiles();
      foreach (Tile each in allTiles) {
         if (each.CurrentBlock != null) {
            Block curBlock = each.CurrentBlock;
            // Integer division, so 2 becomes 1, and 1 becomes 0, which is kept only if a prefab
            // for 0 was loaded.
            int newBlockValue = curBlock.Value / 2;
            Block newBlock = CreateBlock(newBlockValue);
            if (newBlock != null) {
               GameObjectPool.Destroy(curBlock.gameObject);

               newBlock.transform.localPosition = each.transform.localPosition;
               each.SetBlock(newBlock);
            }
         }
      }
   }

   void LoadBlockPrefabs() {
      blockPrefabSampleDic.Clear();
      GameObject[] blockObjArray = Resources.LoadAll<GameObject>("Prefabs/Block");
      for (int ii = 0; ii < blockObjArray.Length; ++ii) {
         // A name such as "Block_16" gives 16. Names with no underscore are skipped; a non-numeric
         // second part makes int.Parse throw.
         string[] splitedName = blockObjArray[ii].name.Split('_');
         if (splitedName.Length < 2) {
            continue;
         }
         int blockValue = int.Parse(splitedName[1]);
         Block blockScript = blockObjArray[ii].GetComponent<Block>();
         // Sets Value on the loaded prefab's own component, so instances made from it start with
         // that value.
         blockScript.Value = blockValue;

         blockPrefabSampleDic.Add(blockValue, blockObjArray[ii]);
      }
   }

   /// <summary>
   /// Leaves the new-collection list and createdBlockHashSet as they are.
   /// </summary>
   public void Reset() {
      maxBlockValue = 0;
      InitBlockCreatedInPlayDict();
   }

   public void InitBlockCreatedInPlayDict() {
      for (int ii = 1; ii < 17; ++ii) {
         int blockValue = (int)Mathf.Pow(2, ii);
         blockCreatedInPlayDict[blockValue] = false;
      }
   }

   /// <summary>
   /// Marks every tracked value up to and including value. For example, 16 marks 2, 4, 8 and 16, so
   /// merging an 8 later is not treated as a first.
   /// </summary>
   public void SetBlockCreatedInPlay(int value) {
      for (int ii = 1; ii < 17; ++ii) {
         int blockValue = (int)Mathf.Pow(2, ii);
         if (blockValue <= value) {
            blockCreatedInPlayDict[blockValue] = true;
         }
      }
   }

   public Block CreateRandomBlock() {
      // Weighted pick: the int Range excludes its upper bound, so 2 is chosen with probability
      // BLOCK_RATIO_VALUE_2 divided by the total.
      int totalRatioValue = Config.BLOCK_RATIO_VALUE_2 + Config.BLOCK_RATIO_VALUE_4;

      int ratioValue = Random.Range(0, totalRatioValue);
      int blockValue = 2;
      if (ratioValue < Config.BLOCK_RATIO_VALUE_2) {
         blockValue = 2;
      } else {
         blockValue = 4;
      }
      if (!blockPrefabSampleDic.ContainsKey(blockValue)) {
         return null;
      }

      GameObject sampleBlock = blockPrefabSampleDic[blockValue];
      // Unlike CreateBlock, this path does not add the block to createdBlockHashSet or report
      // achievements or collection entries.
      Block newBlock = GameObjectPool.Instantiate<Block>(sampleBlock);
      newBlock.transform.parent = blockParent.transform;
      newBlock.transform.localScale = Vector3.one;

      TowerData towerData = Singleton<GameDataManager>.Instance.GetTowerData(blockValue);
      if (towerData == null) {
         return null;
      }
      newBlock.SetTowerData(towerData);

      if (maxBlockValue < blockValue) {
         maxBlockValue = blockValue;
      }

      //애니메이션
      StartCoroutine(new System.Func<object, IEnumerator>(BlockCreateAnimationCoroutine).Method.Name, newBlock.gameObject);

      // The block is returned before its scale bounce plays; that coroutine is started by method
      // name so the GameObject can be passed as its argument.
      return newBlock;
   }

   /// <summary>
   /// Used only for warming the pool: no scale reset, tower data, max-value update or tracking.
   /// </summary>
   Block CreateBlockForPooling(int blockValue) {
      if (!blockPrefabSampleDic.ContainsKey(blockValue)) {
         return null;
      }

      GameObject sampleBlock = blockPrefabSampleDic[blockValue];
      Block newBlock = GameObjectPool.Instantiate<Block>(sampleBlock);
      newBlock.transform.parent = blockParent.transform;
      return newBlock;
   }

   public Block CreateBlock(int blockValue) {

      if (!blockPrefabSampleDic.ContainsKey(blockValue)) {
         return null;
      }

      GameObject sampleBlock = blockPrefabSampleDic[blockValue];
      Block newBlock = GameObjectPool.Instantiate<Block>(sampleBlock);
      newBlock.transform.parent = blockParent.transform;
      newBlock.transform.localScale = Vector3.one;

      // Positive values are towers. Negative values are zombies and skip tower data, achievements
      // and max-value tracking.
      if (blockValue > 0) {
         if (maxBlockValue < blockValue) {
            maxBlockValue = blockValue;
         }

         TowerData towerData = Singleton<GameDataManager>.Instance.GetTowerData(blockValue);
         if (towerData == null) {
            // Without tower data the new instance is released again and null is returned, so
            // callers must handle null.
            GameObjectPool.Destroy(newBlock.gameObject);
            return null;
         }
         newBlock.SetTowerData(towerData);
         if (Singleton<AchievementExManager>.Instance != null) {
            // Achievements are reported only for towers of 256 and above, and only when that
            // manager exists.
            if (blockValue >= 256) {
               Singleton<AchievementExManager>.Instance.ReportAchievementCreateTower(blockValue);
            }
         }
         // Only a value above the saved max tower score saves the score and marks the tower index
         // as a new collection entry.
         if (SceneSingleton<ScoreManager>.Instance.GetMaxTowerScore() < blockValue) {
            SceneSingleton<ScoreManager>.Instance.SaveMaxTowerScore();
            AddNewCollectionTower(towerData.Index);
         }

      } else {
         newBlock.InitZombieBlock();
      }

      //애니메이션
      StartCoroutine(new System.Func<object, IEnumerator>(BlockCreateAnimationCoroutine).Method.Name, newBlock.gameObject);

      createdBlockHashSet.Add(newBlock);

      return newBlock;
   }

   public int GetMaxBlockValue() {
      return maxBlockValue;
   }

   /// <summary>
   /// dicDestinationCoords maps each target coordinate to the blocks moving there; mergeDataDic
   /// maps the coordinates where they merge to the resulting value.
   /// </summary>
   public void MoveNMergeBlock(
      Dictionary<Vector2, List<Block>> dicDestinationCoords, Dictionary<Vector2, int> mergeDataDic) {
      //move action
      foreach (KeyValuePair<Vector2, List<Block>> each in dicDestinationCoords) {
         Vector2 destCoord = each.Key;
         List<Block> originalBlockList = each.Value;
         Tile destinationTile = SceneSingleton<TileManager>.Instance.GetTile(destCoord);

         if (destinationTile == null) {
            Debug.LogError("Destination Coord is not valid!! => " + destCoord);
         }

         //merge with zombie or not
         bool mergeWithZombie = false;

         // A zombie merge needs exactly two blocks of opposite sign; two zombies or two towers do
         // not count.
         if (originalBlockList.Count == 2) {
            if (originalBlockList[0].Value < 0 && originalBlockList[1].Value > 0 || 
               originalBlockList[0].Value > 0 && originalBlockList[1].Value < 0) {
               mergeWithZombie = true;
            }
         }

         //animation
         for (int cc = 0; cc < originalBlockList.Count; ++cc) {
            BlockMoveData bmd = new BlockMoveData();
            bmd.tower = originalBlockList[cc];
            bmd.trasformData = TransformData<Vector3>.Init(originalBlockList[cc].transform.localPosition,
               destinationTile.transform.localPosition, BLOCK_MOVE_TIME, TransformMethod.EaseOut);
            bmd.destCoord = destCoord;

            // At a merge coordinate every mover is destroyed and only the first carries the
            // result, so one block is created. For example, two 8s into a coordinate mapped to 16
            // give one 16.
            if (mergeDataDic.ContainsKey(destCoord)) {
               bmd.selfDestory = true;
               if (cc == 0) {
                  bmd.mergeValue = mergeDataDic[destCoord];
               } else {
                  bmd.mergeValue = -1;
               }
            } else {
               bmd.selfDestory = false;
               bmd.mergeValue = -1;
            }

            bmd.mergeWithZombie = mergeWithZombie;

            // The coroutine runs only to its first yield before returning here, so each entry is
            // added before any coroutine can reach its removal step.
            StartCoroutine(new System.Func<object, IEnumerator>(BlockMoveNMergeCoroutine).Method.Name, bmd);
            animationObjectList.Add(bmd);
         }
      }
   }

   /// <summary>
   /// Truncated base-2 log: 16 gives 4, and a non-power such as 12 gives 3.
   /// </summary>
   public static int GetTowerLvFromValue(int towerValue) {
      return (int)Mathf.Log(towerValue, 2);
   }

   //-------------------------------------------------
   ////////// NEW TOWER COLLECTION /////////////
   public void AddNewCollectionTower(int towerIndex) {
      // Keeps each tower index at most once.
      if (towerNewCollectionList.Contains(towerIndex) == false) {
         towerNewCollectionList.Add(towerIndex);
      }
   }

   public bool IsNewCollectionTower(int towerIndex) {
      if (towerNewCollectionList.Contains(towerIndex) == false) {
         return false;
      }
      return true;
   }

   public bool ExistNewCollectionTower() {
      if (towerNewCollectionList.Count > 0) {
         return true;
      }
      return false;
   }

   public void ClearNewCollectionTower() {
      towerNewCollectionList.Clear();
   }
   //////////////////////////////////////////

   void RemoveUpnormalBlocks() {

      // Takes every created block, removes those currently on a tile, then releases the rest and
      // stops tracking them.
      List<Tile> allTiles = SceneSingleton<TileManager>.Instance.GetAllTiles();
      HashSet<Block> unnormalBlockHashSet = new HashSet<Block>();
      foreach (Block each in createdBlockHashSet) {
         unnormalBlockHashSet.Add(each);
      }
      foreach (Tile each in allTiles) {
         if (unnormalBlockHashSet.Contains(each.CurrentBlock)) {
            unnormalBlockHashSet.Remove(each.CurrentBlock);
         }
      }
      foreach (Block each in unnormalBlockHashSet) {
         createdBlockHashSet.Remove(each);
         GameObjectPool.Destroy(each.gameObject);
      }
   }

   IEnumerator BlockMoveNMergeCoroutine(object obj) {
      BlockMoveData blockMoveData = (BlockMoveData)obj;

      blockMoveData.tower.PlayAnimation<Vector3>(blockMoveData.tower.moveLocalFunc, blockMoveData.trasformData);
      yield return new WaitForSeconds(BLOCK_MOVE_TIME);

      // Read before the block is released, so the zombie effect still gets the first mover's
      // original, possibly negative, value.
      int prevTowerValue = blockMoveData.tower.Value;

      if (blockMoveData.selfDestory) {
         GameObjectPool.Destroy(blockMoveData.tower.gameObject);
      }

      // -1 means no block is created here; only the first mover into a merge coordinate carries
      // another value.
      if (blockMoveData.mergeValue != -1) {
         Block toBlock = CreateBlock(blockMoveData.mergeValue);
         SceneSingleton<MissionManager>.Instance.Check("build_tower", toBlock.Value.ToString(), string.Empty);
         SceneSingleton<MissionManager>.Instance.AddPassiveConditionKey("build_tower", toBlock.Value.ToString());

         Tile destinationTile = SceneSingleton<TileManager>.Instance.GetTile(blockMoveData.destCoord);
         toBlock.transform.localPosition = destinationTile.transform.localPosition;
         destinationTile.SetBlock(toBlock);

         if (toBlock.Value > 0) {
            SceneSingleton<UIDamageEffectPanel>.Instance.BlockValueEffect(toBlock);
         }

         SceneSingleton<ScoreManager>.Instance.AddScore(blockMoveData.mergeValue);

         // The first time a tracked value appears this play, the camera zooms in on it while a
         // swipe tutorial is in progress.
         if (blockCreatedInPlayDict.ContainsKey(toBlock.Value)) {
            if (!blockCreatedInPlayDict[toBlock.Value]) {
               SetBlockCreatedInPlay(toBlock.Value);
               if (SceneSingleton<TutorialManager>.Instance.tutorialMode && SceneSingleton<TutorialManager>.Instance.GetProcessingTutorialDataList().Count > 0) {
                  foreach (TutorialData tutorialData in SceneSingleton<TutorialManager>.Instance.GetProcessingTutorialDataList()) {
                     if (tutorialData.Type == TutorialType.Type_Swife) {
                        SceneSingleton<CameraEffectController>.Instance.ZoomInTarget(toBlock.gameObject);
                     }
                  }
               }
            }
         }

         if (blockMoveData.mergeWithZombie) {
            // The absolute value is used, so a -8 zombie is reported as "8".
            int bubbleBreakValue = Mathf.Abs(prevTowerValue);
            SceneSingleton<MissionManager>.Instance.Check("destroy_zombie_tower", bubbleBreakValue.ToString(), string.Empty);
            toBlock.CreateZombieMergeEffect(prevTowerValue);
         }
      } else if (blockMoveData.selfDestory == false) {
         Tile destinationTile = SceneSingleton<TileManager>.Instance.GetTile(blockMoveData.destCoord);
         blockMoveData.tower.transform.localPosition = destinationTile.transform.localPosition;
         destinationTile.SetBlock(blockMoveData.tower);
      }

      if (animationObjectList.Contains(blockMoveData)) {
         animationObjectList.Remove(blockMoveData);
      }

      // Only the last coroutine to finish sees an empty list, so it alone posts the notification
      // and runs the sweep.
      if (animationObjectList.Count == 0) {
         SceneSingleton<NotificationCenter>.Instance.PostNotification(Message.BlockManager_AllBlockMoveEnded);


         RemoveUpnormalBlocks();
      }
   }

   IEnumerator BlockCreateAnimationCoroutine(object obj) {
      GameObject go = (GameObject)obj;

      // Checks once per frame until the object is active, then starts the bounce from 1 to 1.3
      // over 0.15 seconds.
      while (go.activeSelf == false) {
         yield return null;
      }

      //scale size
      TransformBehaviour.PlayScaleAnimation(go,
         new TransformData<float>(1f, 1.3f, 0.15f, TransformMethod.Bounce));
   }
}

/*
 * Builds the 4×4 board of Tile components, keyed by (column,row) coordinate, and runs the
 * sliding-merge move on it. MoveNMergeBlock groups occupied tiles into rows or columns and plans
 * where each block lands and which pairs merge. If anything changes, it saves archive data through
 * GameManager, empties every tile and hands the plan to BlockManager. When nothing moves on a full
 * board it tests for game over and shows the matching popup. The rest serves items and saving:
 * snapshots and restores of block values, board highlighting, checks and bulk clears for value
 * ranges, and a per-turn countdown of destroyed-building blocks.
 */
using System.Collections.Generic;
using UnityEngine;
using System.Linq;
using System;

//16개의 타일 관리.
public class TileManager : SceneSingleton<TileManager>
{
    public GameObject centerOfTiles;
    public GameObject tilePrefabSample;
    public GameObject tileParent;

    public GameObject battleFieldPrefabSample;
    public GameObject battleFieldParent;

    /// <summary>
    /// Written by MoveNMergeBlock: true once any block slides or merges in the latest planned move.
    /// </summary>
    public bool isExistMoveBlock;
    /// <summary>
    /// Set by CheckGameOverCondition, cleared by Reset and at the start of each move.
    /// </summary>
    public bool isGameOverState;

    /// <summary>
    /// Board tiles keyed by (column,row), filled in MakeTiles.
    /// </summary>
    Dictionary<Vector2, Tile> dicTiles;
    Dictionary<Vector2, BattleFieldTile> dicBattleFieldTiles;

    /// <summary>
    /// Board side length; the board holds MAX_TILE × MAX_TILE tiles.
    /// </summary>
    public readonly int MAX_TILE = 4;

    /// <summary>
    /// Highest tower value: a pair at this value does not merge, and reaching it counts as success.
    /// </summary>
    private int lastTowerValue;

    void Start()
    {
        Init();
    }

    void Update()
    {
    }

    void Init()
    {
        // Pow returns a float; 2^17 is exact in float, so the cast gives 131072.
        lastTowerValue = (int)Mathf.Pow(2, 17f);

        dicTiles = new Dictionary<Vector2, Tile>();
        dicBattleFieldTiles = new Dictionary<Vector2, BattleFieldTile>();

        MakeTiles(MAX_TILE);
    }
    void OnDestory()
    {
    }

    void MakeTiles(int squareN)
    {
        dicTiles.Clear();
        float tileSize = 1f;
        float marginSize = 0.075f;
        Vector3 createCenterOfThisTempTile = Vector3.zero;

        for (int i = 0; i < squareN; i++)
        {
            for (int j = 0; j < squareN; j++)
            {
                GameObject item = NGUITools.AddChild(tileParent,tilePrefabSample);
                item.name = string.Format("Tile({0},{1})", j, i);
                // Row i steps along −x and column j along +z with a pitch of 1.075; for i=1, j=2
                // the tile sits at (−1.075, 0, 2.15) before centring.
                item.transform.localPosition = new Vector3(-1 * i * (tileSize + marginSize), 0, j * (tileSize + marginSize));
                createCenterOfThisTempTile += item.transform.localPosition;
                Tile element = item.GetComponent<Tile>();
                // Coordinates are (column,row), so Coord.x follows the z axis and Coord.y the −x
                // axis in scene space.
                element.SetCoord(j, i);
                dicTiles.Add(new Vector2(j, i), element);
            }
        }

        // The divisor is fixed at 16, the tile count of a 4×4 board. For that board the mean is
        // (−1.6125, 0, 1.6125), and every tile is then shifted so this mean lands on
        // centerOfTiles.
        createCenterOfThisTempTile = createCenterOfThisTempTile / 16f;
        Vector3 diffPos = centerOfTiles.transform.localPosition - createCenterOfThisTempTile;
        foreach (var tile in dicTiles.Values)
        {
            tile.transform.localPosition += diffPos;
        }
    }

    void MakeBattleField(int squareN)
    {
        dicBattleFieldTiles.Clear();
        float tileSize = 1f;
        float marginSize = 0.1f;

        // Walks a grid one cell larger on every side and keeps only its border: for squareN 4 that
        // gives 6×6 − 4×4 = 20 tiles with coordinates from −1 to 4.
        for (int i = -1; i < squareN + 1; i++)
        {
            for (int j = -1; j < squareN + 1; j++)
            {
                // Skips cells in the inner rows whose column also lies inside the board.
                if (i != -1 && i != squareN && (j >= 0 && j < squareN))
                {
                    continue;
                }

                GameObject item = NGUITools.AddChild(battleFieldParent, battleFieldPrefabSample);
                item.name = string.Format("BattleFieldTile({0},{1})", j, i);
                item.transform.localPosition = new Vector3(-1 * i * (tileSize + marginSize), 0, j * (tileSize + marginSize));
                BattleFieldTile element = item.GetComponent<BattleFieldTile>();
                element.SetCoord(j, i);
                dicBattleFieldTiles.Add(new Vector2(j, i), element);
            }
        }
    }

    public void Reset()
    {
        // Each placed block is handed to GameObjectPool.Destroy before its tile forgets it.
        foreach (var tile in dicTiles.Values)
        {
            if (!tile.IsEmpty())
            {
                GameObjectPool.Destroy(tile.CurrentBlock.gameObject);
                tile.MakeEmpty();
            }
        }

        foreach (var battleField in dicBattleFieldTiles.Values)
        {
            if (battleField != null)
            {
                battleField.ClearAllZombie();
            }
        }
        // Clears the flag that a final CheckGameOverCondition may have set.
        isGameOverState = false;
    }

    public void DrawAttakRange()
    {
        foreach (var tile in dicTiles.Values)
        {
            tile.DrawAttackRange(0.5f);
        }
    }

    public Tile GetTile(Vector2 coords)
    {
        // A coordinate off the board yields null instead of throwing.
        if (dicTiles.ContainsKey(coords))
        {
            return dicTiles[coords];
        }
        return null;
    }

    public List<Tile> GetAllTiles()
    {
        return dicTiles.Values.ToList<Tile>();
    }

    /// <summary>
    /// Picks uniformly among empty tiles; null when every tile is occupied.
    /// </summary>
    public Tile GetEmptyTile()
    {
        List<Tile> emptyTileList = new List<Tile>();
        foreach (var tile in dicTiles.Values)
        {
            if (tile.IsEmpty())
            {
                emptyTileList.Add(tile);
            }
        }

        if (emptyTileList.Count == 0)
        {
            return null;
        }

        // The int overload of Random.Range excludes its upper bound, so the index stays inside the
        // list.
        int randomIndex = UnityEngine.Random.Range(0, emptyTileList.Count);
        return emptyTileList[randomIndex];
    }

    public BattleFieldTile GetBattleFieldTile(Vector2 coords)
    {
        if (dicBattleFieldTiles.ContainsKey(coords))
        {
            return dicBattleFieldTiles[coords];
        }
        return null;
    }

    /// <summary>
    /// Writes mergeValue only when returning true. Opposite signs of equal size cancel to 0 (8 with
    /// −8). Two negatives never merge, and neither does any pair holding a 0. Equal positives merge
    /// to double (8 with 8 gives 16) unless they already equal lastTowerValue. Unequal positives
    /// fall through to false.
    /// </summary>
    bool CanMergeBlock(Block currentBlock, Block targetBlock, ref int mergeValue)
    {
        if (targetBlock.Value < 0 && currentBlock.Value > 0)
        {
            if (Mathf.Abs(targetBlock.Value) == currentBlock.Value)
            {
                mergeValue = 0;
                return true;
            }
            return false;
        }
        else if (targetBlock.Value > 0 && currentBlock.Value < 0)
        {
            if (Mathf.Abs(currentBlock.Value) == targetBlock.Value)
            {
                mergeValue = 0;
                return true;
            }
            return false;
        }
        else if (targetBlock.Value < 0 && currentBlock.Value < 0)
        {
            return false;
        }
        else if (targetBlock.Value == 0 || currentBlock.Value == 0)
        {
            return false;
        }
        else if (targetBlock.Value == currentBlock.Value && currentBlock.Value != lastTowerValue)
        {
            mergeValue = targetBlock.Value * 2;
            return true;
        }

        return false;
    }

    /// <summary>
    /// Plans the whole move before touching any tile and returns true only when something slides or
    /// merges.
    /// </summary>
    public bool MoveNMergeBlock(MoveDirection direction)
    {
        // Occupied tiles only; their count also tells below whether the board is full.
        List<Tile> existTileList = new List<Tile>();
        foreach (var tile in dicTiles.Values)
        {
            if (!tile.IsEmpty())
            {
                existTileList.Add(tile);
            }
        }

        Dictionary<int, List<Tile>> dicTilesSort = new Dictionary<int, List<Tile>>();

        // Horizontal moves group tiles by row (Coord.y) and order each row by column; vertical
        // moves group by column and order by row.
        if (direction == MoveDirection.Right || direction == MoveDirection.Left)
        {
            foreach (var item in existTileList)
            {
                int index = (int)item.Coord.y;

                List<Tile> tempList = null;
                if (!dicTilesSort.ContainsKey(index))
                {
                    tempList = new List<Tile>();
                    dicTilesSort.Add(index, tempList);
                }
                else
                {
                    tempList = dicTilesSort[index];
                }

                tempList.Add(item);
            }

            foreach (List<Tile> tileList in dicTilesSort.Values)
            {
                tileList.Sort(SortCol);
            }
        }
        else if (direction == MoveDirection.Bottom || direction == MoveDirection.Top)
        {
            foreach (var item in existTileList)
            {
                int index = (int)item.Coord.x;


                List<Tile> tempList = null;
                if (!dicTilesSort.ContainsKey(index))
                {
                    tempList = new List<Tile>();
                    dicTilesSort.Add(index, tempList);
                }
                else
                {
                    tempList = dicTilesSort[index];
                }

                tempList.Add(item);
            }

            foreach (List<Tile> tileList in dicTilesSort.Values)
            {
                tileList.Sort(SortRow);
            }
        }


        // Maps each destination cell to the blocks that end there: one for a slide, two for a
        // merge, with the block planned there first at index 0. mergeValueList holds the value a
        // merged cell becomes and marks it as already merged this move.
        Dictionary<Vector2, List<Block>> calculatedTileBlockList = new Dictionary<Vector2, List<Block>>();
        Dictionary<Vector2, int> mergeValueList = new Dictionary<Vector2, int>(); //합쳐진 값이 들어감.


        isExistMoveBlock = false;
        isGameOverState = false;

        foreach (var tileList in dicTilesSort.Values)
        {
            for (int i = 0; i < tileList.Count; i++)
            {
                if (direction == MoveDirection.Right)
                {
                    // Tiles are taken starting from the one nearest the right wall, so each lands
                    // beside blocks already placed.
                    Tile currentTile = tileList[tileList.Count - 1 - i];
                    // Scans from the wall toward the tile's own column, skipping claimed slots.
                    // Each earlier tile in the row claims at most one slot, so a free slot is
                    // found no further left than the tile's own column and a block never moves
                    // backwards.
                    for (int x = (MAX_TILE - 1); x >= (int)currentTile.Coord.x; x--)
                    {
                        if (calculatedTileBlockList.ContainsKey(new Vector2(x, currentTile.Coord.y)))
                        {
                            continue;
                        }

                        // Before claiming the free slot, try merging into the cell just nearer the
                        // wall, comparing with the first block planned there.
                        if (calculatedTileBlockList.ContainsKey(new Vector2(x + 1, currentTile.Coord.y)))
                        {
                            // A cell merges at most once per move. Row 2,2,2,2 moved right: x=3
                            // stays; x=2 merges into slot 3; x=1 finds slot 3 already merged and
                            // takes slot 2; x=0 merges into slot 2, giving 4 at x=2 and 4 at x=3.
                            if (!mergeValueList.ContainsKey(new Vector2(x + 1, currentTile.Coord.y)))
                            {
                                List<Block> resultBlockList = calculatedTileBlockList[new Vector2(x + 1, currentTile.Coord.y)];

                                int mergeValue = 0;
                                if (CanMergeBlock(currentTile.CurrentBlock, resultBlockList[0], ref mergeValue))
                                {
                                    resultBlockList.Add(currentTile.CurrentBlock);
                                    mergeValueList.Add(new Vector2(x + 1, currentTile.Coord.y), mergeValue);

                                    isExistMoveBlock = true;
                                    // A merged block claims no slot, leaving it for the next tile
                                    // in the row.
                                    break;
                                }
                            }
                        }

                        if (!calculatedTileBlockList.ContainsKey(new Vector2(x, currentTile.Coord.y)))
                        {
                            List<Block> newBlockList = new List<Block>();
                            newBlockList.Add(currentTile.CurrentBlock);
                            calculatedTileBlockList.Add(new Vector2(x, currentTile.Coord.y), newBlockList);
                        }
                        else
                        {
                            List<Block> newBlockList = calculatedTileBlockList[new Vector2(x, currentTile.Coord.y)];
                            newBlockList.Add(currentTile.CurrentBlock);
                        }

                        // A block that stays where it is does not count as movement.
                        if (currentTile.Coord != new Vector2(x, currentTile.Coord.y))
                        {
                            isExistMoveBlock = true;
                        }
                        break;
                    }
                }
                else if (direction == MoveDirection.Left)
                {
                    // Left mirrors Right: tiles are taken from the lowest column first and the
                    // scan runs up from column 0.
                    Tile currentTile = tileList[i];
                    for (int x = 0; x <= (int)currentTile.Coord.x; x++)
                    {
                        if (calculatedTileBlockList.ContainsKey(new Vector2(x, currentTile.Coord.y)))
                        {
                            continue;
                        }

                        // Left merges with the cell one column lower (x − 1).
                        if (calculatedTileBlockList.ContainsKey(new Vector2(x - 1, currentTile.Coord.y)))
                        {
                            if (!mergeValueList.ContainsKey(new Vector2(x - 1, currentTile.Coord.y)))
                            {
                                List<Block> resultBlockList = calculatedTileBlockList[new Vector2(x - 1, currentTile.Coord.y)];

                                int megerValue = 0;
                                if (CanMergeBlock(currentTile.CurrentBlock, resultBlockList[0], ref megerValue))
                                {
                                    resultBlockList.Add(currentTile.CurrentBlock);
                                    mergeValueList.Add(new Vector2(x - 1, currentTile.Coord.y), megerValue);
                                    isExistMoveBlock = true;
                                    break;
                                }
                            }
                        }

                        if (!calculatedTileBlockList.ContainsKey(new Vector2(x, currentTile.Coord.y)))
                        {
                            List<Block> newBlockList = new List<Block>();
                            newBlockList.Add(currentTile.CurrentBlock);
                            calculatedTileBlockList.Add(new Vector2(x, currentTile.Coord.y), newBlockList);
                        }
                        else
                        {
                            List<Block> newBlockList = calculatedTileBlockList[new Vector2(x, currentTile.Coord.y)];
                            newBlockList.Add(currentTile.CurrentBlock);
                        }

                        if (currentTile.Coord != new Vector2(x, currentTile.Coord.y))
                        {
                            isExistMoveBlock = true;
                        }
                        break;
                    }
                }
                else if (direction == MoveDirection.Top)
                {
                    // Top works like Right along columns: highest row first, scanning down from
                    // MAX_TILE − 1 and merging with y + 1.
                    Tile currentTile = tileList[tileList.Count - 1 - i];
                    for (int y = (MAX_TILE - 1); y >= (int)currentTile.Coord.y; y--)
                    {
                        if (calculatedTileBlockList.ContainsKey(new Vector2(currentTile.Coord.x, y)))
                        {
                            continue;
                        }

                        if (calculatedTileBlockList.ContainsKey(new Vector2(currentTile.Coord.x, y + 1)))
                        {
                            if (!mergeValueList.ContainsKey(new Vector2(currentTile.Coord.x, y + 1)))
                            {
                                List<Block> resultBlockList = calculatedTileBlockList[new Vector2(currentTile.Coord.x, y + 1)];

                                int megerValue = 0;
                                if (CanMergeBlock(currentTile.CurrentBlock, resultBlockList[0], ref megerValue))
                                {
                                    resultBlockList.Add(currentTile.CurrentBlock);
                                    mergeValueList.Add(new Vector2(currentTile.Coord.x, y + 1), megerValue);
                                    isExistMoveBlock = true;
                                    break;
                                }
                            }
                        }

                        if (!calculatedTileBlockList.ContainsKey(new Vector2(currentTile.Coord.x, y)))
                        {
                            List<Block> newBlockList = new List<Block>();
                            newBlockList.Add(currentTile.CurrentBlock);
                            calculatedTileBlockList.Add(new Vector2(currentTile.Coord.x, y), newBlockList);
                        }
                        else
                        {
                            List<Block> newBlockList = calculatedTileBlockList[new Vector2(currentTile.Coord.x, y)];
                            newBlockList.Add(currentTile.CurrentBlock);
                        }

                        if (currentTile.Coord != new Vector2(currentTile.Coord.x, y))
                        {
                            isExistMoveBlock = true;
                        }
                        break;
                    }
                }
                else if (direction == MoveDirection.Bottom)
                {
                    // Bottom takes the lowest row first and merges with the cell one row down (y −
                    // 1).
                    Tile currentTile = tileList[i];
                    for (int y = 0; y <= (int)currentTile.Coord.y; y++)
                    {
                        if (calculatedTileBlockList.ContainsKey(new Vector2(currentTile.Coord.x, y)))
                        {
                            continue;
                        }

                        if (calculatedTileBlockList.ContainsKey(new Vector2(currentTile.Coord.x, y - 1)))
                        {
                            if (!mergeValueList.ContainsKey(new Vector2(currentTile.Coord.x, y - 1)))
                            {
                                List<Block> resultBlockList = calculatedTileBlockList[new Vector2(currentTile.Coord.x, y - 1)];

                                int megerValue = 0;
                                if (CanMergeBlock(currentTile.CurrentBlock, resultBlockList[0], ref megerValue))
                                {
                                    resultBlockList.Add(currentTile.CurrentBlock);
                                    mergeValueList.Add(new Vector2(currentTile.Coord.x, y - 1), megerValue);
                                    isExistMoveBlock = true;
                                    break;
                                }
                            }
                        }

                        if (!calculatedTileBlockList.ContainsKey(new Vector2(currentTile.Coord.x, y)))
                        {
                            List<Block> newBlockList = new List<Block>();
                            newBlockList.Add(currentTile.CurrentBlock);
                            calculatedTileBlockList.Add(new Vector2(currentTile.Coord.x, y), newBlockList);
                        }
                        else
                        {
                            List<Block> newBlockList = calculatedTileBlockList[new Vector2(currentTile.Coord.x, y)];
                            newBlockList.Add(currentTile.CurrentBlock);
                        }

                        if (currentTile.Coord != new Vector2(currentTile.Coord.x, y))
                        {
                            isExistMoveBlock = true;
                        }
                        break;
                    }
                }
            }
        }

        // Nothing changed, so the move is refused; only a full board with no mergeable neighbours
        // also ends the game.
        if (!isExistMoveBlock)
        {
            //16개면서 합쳐질게 없으면 끝.
            if (existTileList.Count == (MAX_TILE * MAX_TILE) && CheckGameOverCondition() == true)
            {
                // Tutorial mode offers a further chance instead of the game-over popup.
                if (TutorialManager.Instance.tutorialMode)
                {
                    GameManager.Instance.ShowTutorialMoreChanceAlertPopup();
                }
                else
                {
                    GameManager.Instance.ShowGameOverAlertPopup();
                }
                return false;
            }
            else
            {
                return false;
            }
        }


        // The snapshot is taken while the tiles still hold the pre-move blocks, before they are
        // emptied below.
        GameManager.Instance.MakeTileArchiveData();


        // Tiles are emptied but their blocks are not destroyed; the blocks are passed in the plan
        // to BlockManager.
        foreach (var tile in dicTiles.Values)
        {
            if (!tile.IsEmpty())
            {
                tile.MakeEmpty();
            }
        }

        BlockManager.Instance.MoveNMergeBlock(calculatedTileBlockList, mergeValueList);

        return true;
    }

    /// <summary>
    /// True when any tile holds a block worth lastTowerValue.
    /// </summary>
    public bool CheckGameSuccessCondition()
    {
        foreach (Tile tile in dicTiles.Values)
        {
            if (tile.IsEmpty())
            {
                continue;
            }

            if (tile.CurrentBlock.Value == lastTowerValue)
            {
                return true;
            }
        }
        return false;
    }

    /// <summary>
    /// Returns the first tile found with lastTowerValue, or null.
    /// </summary>
    public Tile GetFinalTowerTile()
    {
        foreach (Tile tile in dicTiles.Values)
        {
            if (tile.IsEmpty())
            {
                continue;
            }

            if (tile.CurrentBlock.Value == lastTowerValue)
            {
                return tile;
            }
        }
        return null;
    }

    /// <summary>
    /// Checks each occupied tile's right and top neighbour, so every adjacent pair is seen once.
    /// Equal magnitudes with at least one positive count as a possible merge (8 and 8, or 8 and
    /// −8); two negatives or two zeros do not. Empty cells are skipped rather than counted, so
    /// callers needing a full-board test check the tile count themselves, as MoveNMergeBlock does.
    /// The result is also stored in isGameOverState.
    /// </summary>
    public bool CheckGameOverCondition()
    {
        isGameOverState = false;
        foreach (var tile in dicTiles.Values)
        {
            if (tile.IsEmpty())
            {
                continue;
            }
            Vector2 rightCoord = new Vector2(tile.Coord.x + 1, tile.Coord.y);
            if (dicTiles.ContainsKey(rightCoord))
            {
                Tile rightTile = dicTiles[rightCoord];

                if (!rightTile.IsEmpty() && Mathf.Abs(tile.CurrentBlock.Value) == Mathf.Abs(rightTile.CurrentBlock.Value))
                {
                    if (tile.CurrentBlock.Value > 0 || rightTile.CurrentBlock.Value > 0)
                    {
                        return false;
                    }
                }
            }


            Vector2 topCoord = new Vector2(tile.Coord.x, tile.Coord.y + 1);
            if (dicTiles.ContainsKey(topCoord))
            {
                Tile topTile = dicTiles[topCoord];

                if (!topTile.IsEmpty() && Mathf.Abs(tile.CurrentBlock.Value) == Mathf.Abs(topTile.CurrentBlock.Value))
                {
                    if (tile.CurrentBlock.Value > 0 || topTile.CurrentBlock.Value > 0)
                    {
                        return false;
                    }
                }
            }
        }

        isGameOverState = true;
        return true;
    }

    /// <summary>
    /// Writes MAX_TILE² values in x-major order, index x*4+y (coord (2,1) goes to index 9), with 0
    /// for an empty cell; RestoreArchiveData reads the same layout, so both loops must keep this
    /// order.
    /// </summary>
    public List<int> SaveArchiveData()
    {
        int size = MAX_TILE;
        List<int> archiveDataList = new List<int>();
        for (int x = 0; x < size; x++)
        {
            for (int y = 0; y < size; y++)
            {
                Tile tile = GetTile(new Vector2(x, y));
                if (tile == null)
                {
                    archiveDataList.Add(0);
                    continue;
                }

                if (tile.IsEmpty())
                {
                    //x*size+y
                    archiveDataList.Add(0);
                }
                else
                {
                    archiveDataList.Add(tile.CurrentBlock.Value);
                }
            }
        }
        return archiveDataList;
    }

    /// <summary>
    /// archiveData must hold at least 16 entries in the layout SaveArchiveData writes, or the list
    /// indexer throws.
    /// </summary>
    public void RestoreArchiveData(List<int> archiveData)
    {
        // Current blocks go to the pool first, so no old block stays under a restored one.
        foreach (var tile in dicTiles.Values)
        {
            if (!tile.IsEmpty())
            {
                GameObjectPool.Destroy(tile.CurrentBlock.gameObject);
                tile.MakeEmpty();
            }
        }

        int maxBlockValue = 0;

        int size = MAX_TILE;
        List<int> allTowerValueList = new List<int>();
        for (int x = 0; x < size; x++)
        {
            for (int y = 0; y < size; y++)
            {
                int index = x * size + y;
                int blockValue = archiveData[index];
                Tile tile = GetTile(new Vector2(x, y));
                if (blockValue == 0)
                {
                    tile.MakeEmpty();
                }
                else
                {
                    // A failed creation logs and returns at once, leaving the tiles restored so
                    // far and skipping SetBlockCreatedInPlay.
                    Block block = BlockManager.Instance.CreateBlock(blockValue);
                    if (block == null)
                    {
                        Debug.LogError("Fail to create block");
                        return;
                    }
                    maxBlockValue = Mathf.Max(maxBlockValue, block.Value);

                    MissionManager.Instance.AddPassiveConditionKey("build_tower", block.Value + "");
                    // The block is placed on the tile before SetBlock links it and starts its
                    // attack loop when it can attack.
                    block.transform.localPosition = tile.transform.localPosition;
                    tile.SetBlock(block);
                }
            }
        }

        // Passes the highest value restored; with no positive block this stays 0.
        BlockManager.Instance.SetBlockCreatedInPlay(maxBlockValue);
    }

    /// <summary>
    /// While enable is true, empty tiles are tinted; with Item_Constructor, occupied tiles
    /// highlight only when their block equals BlockManager's max value or is negative, and
    /// Item_Hammer highlights none. Disabling resets every tile and block.
    /// </summary>
    public void SetTowerSelectUI(EItemType itemType, bool enable)
    {
        foreach (var tile in dicTiles.Values)
        {
            if (tile.IsEmpty())
            {
                tile.SetTowerSelectUI(enable);
            }
            else
            {
                if (enable == true)
                {
                    if (itemType == EItemType.Item_Constructor)
                    {
                       if (tile.CurrentBlock.Value == BlockManager.Instance.GetMaxBlockValue() || tile.CurrentBlock.Value < 0)
                        {
                            tile.CurrentBlock.SetTowerSelectUI(enable);
                        }
                    }
                    else if (itemType == EItemType.Item_Hammer)
                    {
                    }
                }
                else
                {
                    tile.CurrentBlock.SetTowerSelectUI(enable);
                }               
            }
        }
    }

    /// <summary>
    /// Removes blocks worth 1 to 4; zero and negative values stay. The game-over flag is then
    /// recomputed for the new board.
    /// </summary>
    public void ClearAllLowBlocks()
    {
        foreach (var tile in dicTiles.Values)
        {
            if (!tile.IsEmpty())
            {
                if (tile.CurrentBlock.Value <= 4 && tile.CurrentBlock.Value > 0)
                {
                    GameObjectPool.Destroy(tile.CurrentBlock.gameObject);
                    tile.MakeEmpty();
                }
            }
        }

        CheckGameOverCondition();
    }

    /// <summary>
    /// Removes every block at or below zero, then recomputes the game-over flag.
    /// </summary>
    public void ClearAllZombieBlocks()
    {
        foreach (var tile in dicTiles.Values)
        {
            if (!tile.IsEmpty())
            {
                if (tile.CurrentBlock.Value <= 0)
                {
                    GameObjectPool.Destroy(tile.CurrentBlock.gameObject);
                    tile.MakeEmpty();
                }
            }
        }

        CheckGameOverCondition();
    }


    /// <summary>
    /// Counts down blocks of value 0 that carry DestoryBuildingBlock, one step per call; other
    /// blocks are untouched.
    /// </summary>
    public void ClearOrDecreaseHpDestoryBuildingLowBlocks()
    {
        foreach (var tile in dicTiles.Values)
        {
            if (!tile.IsEmpty())
            {
                if (tile.CurrentBlock.Value == 0)
                {
     
                    DestoryBuildingBlock destoryBuilingBlock = tile.CurrentBlock.GetComponent<DestoryBuildingBlock>();
                    if (destoryBuilingBlock != null)
                    {
                        // Tested before the HP 1 case, so if DESTORY_TOWER_RESTORE_TURNS − 1
                        // equals 1, this branch runs and CompleteBuildingObject is not reached on
                        // that step.
                        if (destoryBuilingBlock.TowerTurnHP == Config.DESTORY_TOWER_RESTORE_TURNS - 1)
                        {
                            destoryBuilingBlock.ShowBuildingAnimationObject();
                            destoryBuilingBlock.DecreaseHP();
                        }
                        else if(destoryBuilingBlock.TowerTurnHP == 1)
                        {
                            destoryBuilingBlock.CompleteBuildingObject();
                            destoryBuilingBlock.DecreaseHP();
                        }
                        else if(destoryBuilingBlock.TowerTurnHP <= 0)
                        {
                            // The value is read before the pool takes the block, for the debris
                            // effect.
                            int currentBlockValue = tile.CurrentBlock.Value;
                            GameObjectPool.Destroy(tile.CurrentBlock.gameObject);
                            tile.MakeEmpty();
                            //파편효과 
                            EffectManager.Instance.BlockDestroyEffect(tile.transform.position, currentBlockValue);
                            GameSceneSound.Instance.PlaySound(EGameSceneSound.DestroyTower);
                        }
                        else
                        {
                            destoryBuilingBlock.DecreaseHP();
                        }
                    }
                }
         
            }
        }

    }



    /// <summary>
    /// True when some positive block differs from BlockManager's max value; false before Init has
    /// built the board.
    /// </summary>
    public bool CanUseContructTower()
    {
        bool canUse = false;
        if(dicTiles == null)
        {
            return false;
        }
        foreach (var tile in dicTiles.Values)
        {
            if (!tile.IsEmpty())
            {
                if (tile.CurrentBlock.Value != BlockManager.Instance.GetMaxBlockValue() && tile.CurrentBlock.Value > 0)
                {
                    canUse = true;
                    break;
                }
            }
        }

        return canUse;
    }

    public bool CanUseCleaner()
    {
        bool canUse = false;
        if (dicTiles == null)
        {
            return false;
        }

        int maxBlockValue = 0;
        foreach (var tile in dicTiles.Values)
        {
            if (!tile.IsEmpty())
            {
                if (tile.CurrentBlock.Value > maxBlockValue)
                {
                    maxBlockValue = tile.CurrentBlock.Value;
                }
            }
        }

        // A board whose top block is 4 or lower returns false even when low blocks exist.
        if(maxBlockValue <= 4)
        {
            return false;
        }

        // Needs at least one block worth 1 to 4, the range ClearAllLowBlocks removes.
        foreach (var tile in dicTiles.Values)
        {
            if (!tile.IsEmpty())
            {
                if (tile.CurrentBlock.Value <= 4 && tile.CurrentBlock.Value > 0)
                {
                    canUse = true;
                    break;
                }
            }
        }

        return canUse;
    }

    /// <summary>
    /// True when any block is at or below zero, the range ClearAllZombieBlocks removes.
    /// </summary>
    public bool CanUseVaccine()
    {
        bool canUse = false;
        if (dicTiles == null)
        {
            return false;
        }
        foreach (var tile in dicTiles.Values)
        {
            if (!tile.IsEmpty())
            {
                if (tile.CurrentBlock.Value <= 0)
                {
                    canUse = true;
                    break;
                }
            }
        }

        return canUse;
    }


    /// <summary>
    /// Orders tiles by row (Coord.y) ascending; used to sort each column for vertical moves.
    /// </summary>
    static int SortRow(Tile a, Tile b)
    {
        int left = (int)a.Coord.y;
        int right = (int)b.Coord.y;

        if (left < right)
        {
            return -1;
        }
        else if (left > right)
        {
            return 1;
        }
        else
        {
            return 0;
        }
    }


    /// <summary>
    /// Orders tiles by column (Coord.x) ascending; used to sort each row for horizontal moves.
    /// </summary>
    static int SortCol(Tile a, Tile b)
    {
        int left = (int)a.Coord.x;
        int right = (int)b.Coord.x;

        if (left < right)
        {
            return -1;
        }
        else if (left > right)
        {
            return 1;
        }
        else
        {
            return 0;
        }
    }
}

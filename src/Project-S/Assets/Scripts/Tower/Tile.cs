/*
 * Holds one board cell: the block placed on it, its grid coordinate and the battlefield tiles
 * linked to it. Placing a block that can attack restarts a per-frame coroutine that picks the
 * first live zombie in range from ZombieManager and has the block attack it. Clearing the block
 * ends that loop on its next frame. Both placing and clearing can redraw a fading circle of the
 * block's attack range, drawn with a LineRenderer that is added on first use.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

//각 블럭이 위치하는 기그림.
public class Tile : MonoBehaviour
{
    /// <summary>
    /// Null while the cell is empty; IsEmpty and both coroutines test this field.
    /// </summary>
    [SerializeField] private Block currentBlock;
    [SerializeField] Vector2 coord;

    [SerializeField] List<BattleFieldTile> linkedBattleFieldTileList;

    public MeshRenderer plateMeshRender;

    protected readonly Color colorTile = Color.white;
    protected readonly Color colorDisableTile = new Color(98.0f / 255.0f, 105.0f / 255.0f, 19.0f / 255.0f);

    public List<BattleFieldTile> LinkedBattleFieldTiles { get { return linkedBattleFieldTileList; } }
    public Vector2 Coord { get { return coord; } }
    public Block CurrentBlock { get { return currentBlock; } }


    private void Awake()
    {
        // Replaces whatever the serializer loaded, so only links added through AddBattleFieldTile
        // after Awake are kept.
        linkedBattleFieldTileList = new List<BattleFieldTile>();
    }
    private void OnEnable()
    {
        // Each enable starts the plate in the normal colour, clearing a tint left by
        // SetTowerSelectUI.
        plateMeshRender.material.color = colorTile;
    }
    void Update()
    {

    }

    public void SetCoord(int col, int row)
    {
        // Column becomes x and row becomes y, matching the Vector2 keys TileManager uses for
        // lookup.
        this.coord = new Vector2(col, row);
    }

    public bool IsEmpty()
    {
        if (currentBlock == null)
        {
            return true;
        }
        return false;
    }

    public void MakeEmpty()
    {
        currentBlock = null;
        // With currentBlock already null, the range coroutine only hides the circle; the attack
        // loop ends on its next frame because its condition requires a block.
        DrawAttackRange(0.3f);
    }

    public void SetBlock(Block block)
    {
        // block must not be null, since CanAttack is read straight after.
        currentBlock = block;
        if (currentBlock.CanAttack)
        {
            // The coroutine is started by name, so it can only be stopped by that name; stopping
            // before starting keeps a single attack loop per tile when a block is replaced.
            StopCoroutine(new Func<IEnumerator>(ZombieAttckCoroutine).Method.Name);
            StartCoroutine(new Func<IEnumerator>(ZombieAttckCoroutine).Method.Name);
            block.DestoryTowerSleepEffect();
        }
        else
        {
            // A block that cannot attack still ends any loop left running for the previous block.
            StopCoroutine(new Func<IEnumerator>(ZombieAttckCoroutine).Method.Name);
            block.DestoryTowerSleepEffect();
        }
        block.SetCoord(coord);
    }


    public void AddBattleFieldTile(BattleFieldTile battleFieldTile)
    {
        // Duplicates are ignored, so linking the same battlefield tile twice has no effect.
        if (!linkedBattleFieldTileList.Contains(battleFieldTile))
        {
            linkedBattleFieldTileList.Add(battleFieldTile);
        }
    }

    public void SetTowerSelectUI(bool enable)
    {
        if(enable == false)
        {
            plateMeshRender.material.color = colorTile;
        }
        else
        {
            plateMeshRender.material.color = colorDisableTile;
        }
    }

    public void DrawAttackRange(float time)
    {
        // Stopping first ends a fade still running, so a new call restarts the circle at full
        // strength instead of two fades writing the colour.
        StopCoroutine(new Func<object, IEnumerator>(DrawAttackRangeCoroutine).Method.Name);
        StartCoroutine(new Func<object, IEnumerator>(DrawAttackRangeCoroutine).Method.Name, time);
    }

    private IEnumerator DrawAttackRangeCoroutine(object obj)
    {
        float time = (float)obj;
        LineRenderer lineRenderer = GetComponent<LineRenderer>();

        // The renderer is created on the first draw and reused afterwards.
        if (lineRenderer == null)
        {
            lineRenderer = this.gameObject.AddComponent<LineRenderer>();
            lineRenderer.material = new Material(Shader.Find("Particles/Additive"));
        }

        // An empty tile only hides the circle; this is how MakeEmpty removes it.
        if (currentBlock == null)
        {
            lineRenderer.enabled = false;
            yield break;
        }

        lineRenderer.enabled = true;

        float theta_scale = 0.1f;           //Set lower to add more points
        // 2π / 0.1 ≈ 62.8, so positionCount becomes 62 while the loop below yields about 63
        // angles; the index check drops the extra point and loop closes the ring.
        float size = ((2.0f * Mathf.PI) / theta_scale); //Total number of points in circle.


        Color startColor = new Color(1, 1, 1, 0.3f);
        Color targetColor = new Color(1, 1, 1, 0);

        lineRenderer.startWidth = 0.01f;
        lineRenderer.endWidth = 0.01f;
        lineRenderer.positionCount = (int)size;
        lineRenderer.startColor = startColor;
        lineRenderer.endColor = startColor;

        lineRenderer.loop = true;

        int i = 0;
        // Same range formula as the attack loop, so the circle matches the distance checked there;
        // the ring lies in the XZ plane around the tile.
        float range = currentBlock.TowerData.AttackRange * PassiveData.ATTACK_RANGE * SkillManager.Instance.GetCurrentSkillValue(ESkillType.Skill_AttackRange);
        for (float theta = 0.0f; theta < 2 * Mathf.PI; theta += theta_scale)
        {
            float x = range * Mathf.Cos(theta);
            float y = range * Mathf.Sin(theta);

            Vector3 pos = transform.position + new Vector3(x, 0, y);
            if (i < lineRenderer.positionCount)
            {
                lineRenderer.SetPosition(i, pos);
            }
            i++;
        }


        //Body of Colour fade code
        float accumTime = 0.0f;
        // Alpha falls from 0.3 to 0 over time seconds; with time 0.3, after 0.15 s alpha is 0.15.
        // Lerp clamps its factor, so the last frame's overshoot is harmless, and a time of zero
        // skips the loop.
        while (accumTime < time)
        {
            accumTime = accumTime + Time.deltaTime;
            Color c = Color.Lerp(startColor, targetColor, accumTime / time);
            lineRenderer.startColor = c;
            lineRenderer.endColor = c;
            yield return null;
        }

        // Sets the final colour exactly, also when the loop never ran.
        lineRenderer.startColor = targetColor;
        lineRenderer.endColor = targetColor;
    }


    //해당 블록이 공격시 주변 범위에 있는 Zombie 탐색 및 .
    private IEnumerator ZombieAttckCoroutine()
    {
        ZombieManager zombieManager = ZombieManager.Instance;
        SkillManager skillManager = SkillManager.Instance;

        // Runs once per frame until the block is removed or can no longer attack.
        while (currentBlock != null && currentBlock.CanAttack)
        {
            // Recomputed every frame so a change in the skill value applies at once.
            float range = currentBlock.TowerData.AttackRange * PassiveData.ATTACK_RANGE * skillManager.GetCurrentSkillValue(ESkillType.Skill_AttackRange);
            for (int i = 0; i < zombieManager.ZombiesOnWaveList.Count; i++)
            {
                Zombie zombie = zombieManager.ZombiesOnWaveList[i];
                var dist = Vector3.Distance(transform.position, zombie.transform.position);

                if (zombie.status == Zombie.EZombieStatus.Live && currentBlock != null && dist <= range)
                {
                    bool tryAttack = currentBlock.Attack(zombie);
                    if (tryAttack)
                    {
                        // A successful attack flashes the range circle briefly.
                        DrawAttackRange(0.2f);
                    }
                    // The scan stops at the first live zombie in range even when Attack returns
                    // false, so at most one attack is tried per frame and list order picks the
                    // target.
                    break;

                }
            }
            yield return null;
        }
    }

}

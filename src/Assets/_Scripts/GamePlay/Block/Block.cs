/*
 * Drives one board block that can act as a tower. It colors its plate by the sign of its value,
 * throttles attacks with a cooling timer and fires pooled bullets at zombies. Attack turns the
 * attacker model toward the target and, once the cooldown scaled by PassiveData.ATTACK_SPEED has
 * passed, calls Shot. Shot either fires at once or, when the model carries a TowerAnimationEvent,
 * stores the target until FireAnimationEffect runs. Idle models look around through
 * WatchModeCoroutine and run to a corner offset when SetCoord changes their cell. TowerData holds
 * the per-tower stats read from serialized fields.
 */
using UnityEngine;
using System.Collections;

/// <summary>
/// Everything a bullet needs for one shot: the firing block, its stats and the target.
/// </summary>
public class BulletShotData
{
    public Block tower;
    public TowerData towerData;
    public Zombie target;
}

public class Block : TransformBehaviour, ITowerAnimationEvent
{
    #region Public GameObject ForUI
    public Bullet bulletPrefabSample;
    /// <summary>
    /// Sentinel for "no cell yet"; when the previous coord equals it, MoveAttacker snaps the model
    /// into place instead of animating it.
    /// </summary>
    Vector2 defaultCoord = new Vector2(-1, -1);
    #endregion

    #region Coord & Value
    [SerializeField]
    Vector2 coord;
    [SerializeField]
    int value;

    [SerializeField]
    TowerData towerData;
    #endregion

    #region View
    public MeshRenderer plateMeshRender;

    float lastAttackTime;
    /// <summary>
    /// Seconds since the last shot, grown each frame in Update and compared against the scaled
    /// AttackSpeed in Attack.
    /// </summary>
    float attackCoolingTime;

    public GameObject attackerModel;
    public Animator attackAnimator;
    /// <summary>
    /// Distance of the attacker model from the block centre on both X and Z when it sits in a
    /// corner.
    /// </summary>
    public float attackerMoveRadius = 0.35f;
    TowerAnimationEvent towerAnimationEvent;
    public bool isAttackerMovePosition;
    public bool isAttackerUseWatchMode;
    System.Func<IEnumerator> watchModeFunc;

    public GameObject attackStartPoint;

    /// <summary>
    /// Target stored by Shot when firing is deferred; FireAnimationEffect fires at it.
    /// </summary>
    Zombie queueingTargetZombie;

    protected readonly Color colorTower = Color.white;
    protected readonly Color colorZombie = new Color(1.0f, 0.6313726f, 0.52156866f);

    /// <summary>
    /// Dimmed plate colors applied by SetTowerSelectUI while the selection UI is enabled.
    /// </summary>
    protected readonly Color colorDisableTower = new Color(89.0f / 255.0f, 111.0f / 255.0f, 68.0f / 255.0f);
    protected readonly Color colorDisableZombie = new Color(120.0f / 255.0f, 61.0f / 255.0f, 44.0f / 255.0f);

    public GameObject towerSleepEffectPoint;

    GameObject towerSleepEffectObject;
    GameObject attackSpeedUpEffect;
    #endregion

    #region Property
    public int Value
    {
        get { return value; }
        set { this.value = value; }
    }

    [SerializeField]
    public bool CanAttack
    {
        get
        {
            // Blocks without tower data never attack.
            if(towerData == null)
                return false;

            return towerData.CanAttck;
        }
    }

    public TowerData TowerData
    {
        get { return towerData; }
    }
    #endregion

    #region Mono
    protected void Awake()
    {
        base.Awake();

        // Kept as a delegate so its method name can drive the string-based StartCoroutine and
        // StopCoroutine calls.
        watchModeFunc = WatchModeCoroutine;
    }

    // Use this for initialization
    void Start ()
    {
        // While coord holds the sentinel, the next SetCoord places the attacker without animation.
        coord = defaultCoord;
    }
    
    // Update is called once per frame
    void Update ()
    {
        attackCoolingTime += Time.deltaTime;  
    }

    protected void OnEnable()
    {
        // Negative values mark zombie blocks, which get the reddish plate; zero and positive
        // values get white.
        if(value < 0)
        {
            plateMeshRender.material.color = colorZombie;
        }
        else
        {
            plateMeshRender.material.color = colorTower;
        }

        // Only attacking towers show the speed-up effect, and it follows the skill's current
        // state.
        if(CanAttack)
        {
            if (SceneSingleton<SkillManager>.Instance.IsAttakSpeedSkillEnabled)
            {
                AttackSpeedUpEffect(true);
            }
            else
            {
                AttackSpeedUpEffect(false);
            }
        
        }

        // Watch mode restarts on every enable because OnDisable stops all coroutines.
        StartCoroutine(watchModeFunc.Method.Name);
    }


    #region Disable
    void OnDisable()
    {
        AttackSpeedUpEffect(false);
        DestoryTowerSleepEffect();

        System.Func<object, IEnumerator> zombieMergeEffectCoroutine = ZombieMergeEffectCoroutine;
        StopCoroutine(zombieMergeEffectCoroutine.Method.Name);
        StopAllCoroutines();
        // Back to the sentinel, so the first placement after re-enable snaps the attacker instead
        // of animating it.
        coord = defaultCoord;
    }
    #endregion
    #endregion

    #region TowerData
    public void SetTowerData(TowerData towerData)
    {
        this.towerData = towerData;
        // With the cooling time reset, a newly assigned tower waits a full scaled AttackSpeed
        // before its first shot.
        lastAttackTime = 0;
        attackCoolingTime = 0;

        if (attackerModel != null)
        {
            var animator = attackerModel.GetComponent<Animator>();
            if (animator != null)
            {
                attackAnimator = animator;
                towerAnimationEvent = attackAnimator.GetComponent<TowerAnimationEvent>();
                if (towerAnimationEvent != null)
                {
                    // Makes this block the listener of the model's TowerAnimationEvent; Shot
                    // defers firing whenever that component is present.
                    towerAnimationEvent.SetAnimationEventListener(this);
                }
            }
            // Resets the model to face world +X.
            attackerModel.transform.forward = Vector3.right;
        }

        DestoryTowerSleepEffect();
    }

    public void InitZombieBlock()
    {
        // Zombie blocks with an animator are put into the Attack animation state.
        if (value < 0 && attackAnimator != null)
        {
            attackAnimator.Play("Attack");
        }

        if (towerSleepEffectObject != null)
        {
            GameObjectPool.Destroy(towerSleepEffectObject);
            towerSleepEffectObject = null;
        }
    }
    #endregion

    #region Merge
    public void CreateZombieMergeEffect(int towerValue)
    {
        System.Func<object, IEnumerator> zombieMergeEffectCoroutine = ZombieMergeEffectCoroutine;
        StopCoroutine(zombieMergeEffectCoroutine.Method.Name);
        // Stopping first by name restarts the flash rather than stacking a second one.
        StartCoroutine(zombieMergeEffectCoroutine.Method.Name, towerValue);
    }

    public void SetTowerSelectUI(bool enable)
    {
        if (enable == false)
        {
            if (value < 0)
            {
                plateMeshRender.material.color = colorZombie;
            }
            else
            {
                plateMeshRender.material.color = colorTower;
            }
        }
        else
        {
            if(value < 0)
            {
                plateMeshRender.material.color = colorDisableZombie;
            }
            else
            {
                plateMeshRender.material.color = colorDisableTower;
            }
        }
    }

    /// <summary>
    /// Flashes zombie and tower colors three times at 0.1 s each, about 0.6 s in all, and leaves
    /// the plate white.
    /// </summary>
    public virtual IEnumerator ZombieMergeEffectCoroutine(object obj)
    {
        int towerValue = (int)obj;
        int count = 0;
        while (count < 3)
        {
            plateMeshRender.material.color = colorZombie;
            yield return new WaitForSeconds(0.1f);
            
            plateMeshRender.material.color = colorTower;
            yield return new WaitForSeconds(0.1f);

            count++;
        }

        yield return null;
    }
    #endregion

    #region AttackForRange
    public void MoveAttacker(Vector2 coord, Vector2 oldCoord)
    {
        if (attackerModel == null || isAttackerMovePosition == false)
        {
            return;
        }

        Vector3 newRangePos;

        // Picks a corner from the cell. For example, coord (3,1) has y below 2 and x of 2 or more,
        // so with the default radius the model goes to local (0.35, -0.001, 0.35).
        if(coord.y < 2)
        {
            if(coord.x < 2)
            {
                newRangePos = new Vector3(attackerMoveRadius, -0.001f, -attackerMoveRadius);
            }
            else
            {
                newRangePos = new Vector3(attackerMoveRadius, -0.001f, attackerMoveRadius);
            }
        }
        else
        {
            if (coord.x < 2)
            {
                newRangePos = new Vector3(-attackerMoveRadius, -0.001f, -attackerMoveRadius);
            }
            else
            {
                newRangePos = new Vector3(-attackerMoveRadius, -0.001f, attackerMoveRadius);
            }
        }
        
        // The first placement after the sentinel jumps straight there; later moves animate only
        // when the spot actually changes.
        if(oldCoord == defaultCoord)
        {
            attackerModel.transform.localPosition = newRangePos;
        }
        else
        {
            if (attackerModel.transform.localPosition != newRangePos)
            {
                // Looking around is halted so it can't turn the model mid-run. Watch mode is
                // restarted only after the move coroutine has begun, and its 2 s initial wait
                // outlasts the 0.4 s run.
                StopCoroutine(watchModeFunc.Method.Name);
                StopCoroutine(lookForwardFunc.Method.Name);

                System.Func<object, IEnumerator> moveAttackerFunc = MoveAttackerCoroutine;

                StartCoroutine(moveAttackerFunc.Method.Name, newRangePos);
                StartCoroutine(watchModeFunc.Method.Name);
            }
        }
    }

    public bool Attack(Zombie targetZombie)
    {
        if(CanAttack == false)
        {
            return false;
        }

        if (attackerModel != null)
        {
            // The model turns toward the target over 0.1 s on every call, even when the cooldown
            // then rejects the shot; watch mode is restarted afterward.
            StopCoroutine(watchModeFunc.Method.Name);
            StopCoroutine(lookForwardFunc.Method.Name);

            Debug.DrawRay(attackerModel.transform.position, targetZombie.characterModelBody.transform.position);

            Vector3 worldTargetPos = targetZombie.transform.position - transform.position;
            // Flattened to the ground plane so the model only turns horizontally.
            worldTargetPos.y = 0;

            StartCoroutine(lookForwardFunc.Method.Name, new TransformData<Vector3>(attackerModel.transform.forward, worldTargetPos, 0.1f, attackerModel));
            StartCoroutine(watchModeFunc.Method.Name);
        }

        var attackCoolTime = towerData.AttackSpeed;
        // The cooldown is AttackSpeed times PassiveData.ATTACK_SPEED: with AttackSpeed 1.0 and a
        // multiplier of 0.8, a shot needs 0.8 s of cooling time.
        if (attackCoolingTime < attackCoolTime * (PassiveData.ATTACK_SPEED))
        {
            return false;
        }

        // A killed target still returns true without resetting the cooldown, so the next call can
        // fire at another zombie at once.
        if(targetZombie.status != Zombie.EZombieStatus.Killed)
        {
            attackCoolingTime = 0;
            Shot(targetZombie);
        }
        
        return true;
    }

    void Shot(Zombie targetZombie)
    {
        Vector3 dir = targetZombie.transform.position - transform.position;
        if (attackerModel != null)
        {              
            attackerModel.transform.forward = dir.normalized;

            if (attackAnimator != null)
            {
                
                // When a TowerAnimationEvent is present, no bullet is made here; only the target
                // is stored for FireAnimationEffect.
                if(towerAnimationEvent != null)
                {
                    queueingTargetZombie = targetZombie;
                }
                else
                {
                    CreateBulletFromTower(targetZombie);
                }

                attackAnimator.Play("Attack");
            }
            else
            {
                CreateBulletFromTower(targetZombie);
            }
        }
        else
        {            
            CreateBulletFromTower(targetZombie);
        }
    }

    public void CreateBulletFromTower(Zombie targetZombie)
    {
        // Blocks without a bullet prefab do nothing.
        if (bulletPrefabSample == null)
            return;

        // GameObjectPool.Instantiate<Bullet> returns null when the prefab has no Bullet component.
        Bullet bullet = GameObjectPool.Instantiate<Bullet>(bulletPrefabSample.gameObject);

        BulletShotData bulletShotData = new BulletShotData();
        bulletShotData.target = targetZombie;
        bulletShotData.tower = this;
        bulletShotData.towerData = towerData;
        
        bullet.Shot(bulletShotData);
    }
    

    public void CreateTowerSleepEffect()
    {
        // An existing sleep effect is reused and only repositioned; a null from EffectManager
        // leaves the block without one.
        if(towerSleepEffectObject == null)
        {
            GameObject effectObj = SceneSingleton<EffectManager>.Instance.TowerSleepEffect(gameObject.transform.position);
            if (effectObj == null)
            {
                return;
            }
            towerSleepEffectObject = effectObj;
        }

        if(towerSleepEffectPoint != null)
        {
            towerSleepEffectObject.transform.position = towerSleepEffectPoint.transform.position;
        }
        else
        {
            towerSleepEffectObject.transform.position = gameObject.transform.position;
            // Without an anchor point, the effect is raised 1.75 along Y in its local space.
            towerSleepEffectObject.transform.localPosition += new Vector3(0.0f, 1.75f, 0.0f);
        }

        towerSleepEffectObject.transform.forward = Vector3.right;
    }

    public void DestoryTowerSleepEffect()
    {
        if(towerSleepEffectObject != null)
        {
            GameObjectPool.Destroy(towerSleepEffectObject);
            towerSleepEffectObject = null;
        }
    }

    public void AttackSpeedUpEffect(bool enable)
    {
        if (SceneSingleton<EffectManager>.Instance == null)
        {
            return;
        }

        if (enable)
        {
            // A pooled effect is requested when none is held or the held one is inactive; blocks
            // that are inactive themselves create none.
            if(attackSpeedUpEffect == null || attackSpeedUpEffect.activeSelf == false)
            {
                if (gameObject.activeSelf == false)
                {
                    return;
                }

                attackSpeedUpEffect = GameObjectPool.Instantiate(SceneSingleton<EffectManager>.Instance.attackSpeedEffectPrefab.gameObject);
                // Parented to the block and centred on its origin, so it moves with the block.
                attackSpeedUpEffect.transform.parent = transform;
                attackSpeedUpEffect.transform.localPosition = Vector3.zero;
            }

            attackSpeedUpEffect.SetActive(enable);
        }
        else
        {
            if (attackSpeedUpEffect != null)
            {
                attackSpeedUpEffect.SetActive(false);
            }
        }
    }
    #endregion

    public void SetCoord(Vector2 coord)
    {
        // The previous coord lets MoveAttacker tell a first placement from a move.
        Vector2 oldCoord = this.coord;

        this.coord = coord;

        MoveAttacker(coord, oldCoord);
    }

    #region Coroutine
    IEnumerator WatchModeCoroutine()
    {
        if (attackerModel == null || isAttackerUseWatchMode == false)
        {
            yield break;
        }
            
        // After a 2 s pause, the model repeatedly turns toward a random horizontal direction (X
        // and Z drawn from -10 to 10, then normalized) over 4 to 5 s.
        yield return new WaitForSeconds(2.0f);

        while (true)
        {
            Vector3 dir = new Vector3(Random.Range(-10.0f, 10.0f), 0.0f, Random.Range(-10.0f, 10.0f));
            dir.Normalize();

            float time = Random.Range(4.0f, 5.0f);

            StartCoroutine(lookForwardFunc.Method.Name, new TransformData<Vector3>(attackerModel.transform.forward, dir, time, attackerModel));

            yield return new WaitForSeconds(time);
        }
    }


    IEnumerator MoveAttackerCoroutine(object targetPos)
    {
        if(isAttackerMovePosition == false)
        {
            yield break;
        }

        // Looking around is stopped so it can't override the run direction set below.
        StopCoroutine(watchModeFunc.Method.Name);
        StopCoroutine(lookForwardFunc.Method.Name);

        TransformBehaviour transformBehavour = attackerModel.GetComponent<TransformBehaviour>();
        
        Vector3 targetPosition = (Vector3)targetPos;

        Vector3 delta = targetPosition - attackerModel.transform.localPosition;
        attackerModel.transform.forward = delta.normalized;
        
        attackAnimator.Play("Run");

        // Moves linearly from the current local spot to the target in 0.4 s; the wait below
        // matches that, so the exact snap and the Idle state come when the motion ends.
        TransformData<Vector3> data = TransformData<Vector3>.Init(
            attackerModel.transform.localPosition, targetPosition,
            0.4f, TransformMethod.Linear );

        transformBehavour.PlayAnimation(transformBehavour.moveLocalFunc, data);
        
        yield return new WaitForSeconds(0.4f);
        
        attackerModel.gameObject.transform.localPosition = targetPosition;
        attackAnimator.Play("Idle");
    }

    public void FireAnimationEffect()
    {
        // Fires only while the stored target is still Live; a target killed during the animation
        // gets no bullet.
        if(queueingTargetZombie != null && queueingTargetZombie.status == Zombie.EZombieStatus.Live)
        {
            Zombie target = queueingTargetZombie;
            if(target != null)
            {
                CreateBulletFromTower(target);
            }
        }
    }
    #endregion
}

/// <summary>
/// Serialized tower stats exposed read-only; canAttack is stored as an int, and any non-zero value
/// means the tower attacks.
/// </summary>
[System.Serializable]
public class TowerData
{
    [SerializeField]
    private int index;

    [SerializeField]
    private int value;
    
    [SerializeField]
    private int canAttack;

    [SerializeField]
    private int damage;

    [SerializeField]
    private float attackSpeed;

    [SerializeField]
    private float attackRange;

    [SerializeField]
    private float splashRange;

    [SerializeField]
    private float frozenTime;

    [SerializeField]
    private float knuckBack;

    [SerializeField]
    private string name;


    #region Property
    public int Index { get { return index; } }

    public int Value { get { return value; } }

    public bool CanAttck
    {
        get
        {
            if (canAttack == 0)
            {
                return false;
            }

            return true;
        }
    }

    public int Damage
    {
        get { return damage; }
    }

    public float AttackSpeed
    {
        get { return attackSpeed; }
    }

    public float AttackRange
    {
        get { return attackRange; }
    }

    public float SplahRange
    {
        get { return splashRange; }
    }

    public float FrozenTime
    {
        get { return frozenTime; }
    }

    public float KnuckBack
    {
        get { return knuckBack; }
    }

    public string Name
    {
        get { return name; }
    }
    #endregion

}

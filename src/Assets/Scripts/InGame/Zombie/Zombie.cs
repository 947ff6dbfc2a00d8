/*
 * Drives one pooled zombie from spawn to death or to the cage. SetZombieData gives it its data and
 * full HP, and Move starts ZombieRoadMoveCoroutine, which tweens it along the current wave's
 * waypoints and reports arrival to ZombieManager. Bullets call BlowBackEffect and MakeDamage. When
 * HP reaches zero, Kill pays rewards once and starts a coroutine that lets the death animation
 * play before returning the object to the pool. Update feeds smoothed speed and HP to the
 * Animator. TimeScale, lowered by Slow, stretches the road waits.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

/*
 * ҹˡ ˴ϴ Ŭ.
 * Animator ͸ Ͽ  ִϸ̼ Ѵ.
 * (ȼ (״), ̵ (), ڵ (Ƽ)).
 */
public class Zombie : TransformBehaviour
{
	public enum EZombieAction
	{
		Move = 0,
		Idle,
	}

	/// <summary>
	/// Unknown while disabled, Live after enable, Killed when MakeDamage drops HP to zero, InCage
	/// after arriving.
	/// </summary>
	public enum EZombieStatus
	{
		Unknown = -1,
		Live = 0,
		Killed,
		InCage,
	}

	// ͷʹ 
	[SerializeField]
	protected EZombieAction			action = EZombieAction.Move;
	[SerializeField]
	public EZombieStatus			status = EZombieStatus.Unknown;
	public float					radius = 1f;		// Ž ̷. (ü  üũ뵵)
	public float					speedMultiplier = 1f;

	// ־ִ ҵ
	public Animator					animator;
	public GameObject				characterModel;
	public GameObject				characterModelBody;
	public GameObject				heathBar;
	public Vector3					lastPosition;
	public Vector3					deltaPosition;
	public float					velocity;
	public float					lastVelocity;

	// private					
	private bool					getReward = false;
	[SerializeField]
	public Vector2					battleFieldTileCoord;		// ̵ 
	[SerializeField]
	private ZombieData				zombieData;		// 
	public bool						isSlow;		// ȭҵ. ص οۿ ʴ´.
	[SerializeField]
	private int						hp = 0;

	public int HP
	{
		get
		{
			return hp;
		}
		// Writing HP here does not trigger Kill; only MakeDamage does.
		set
		{
			hp = value;
		}
	}

	public float HPValue
	{
		get
		{
			// Fraction of full health, e.g. 30 of 120 gives 0.25; zombieData must already be set.
			return (float)hp / (float)zombieData.Hp;
		}
	}

	// 
	public int Value
	{
		get
		{
			return zombieData.Value;
		}
	}

	// ٸ ִ
	public int Reward
	{
		get
		{
			return zombieData.Reward;
		}
	}

	// ε
	public int Index
	{
		get
		{
			return zombieData.Index;
		}
	}

	// 
	public ZombieData ZombieData
	{
		get
		{
			return zombieData;
		}
	}

	public int Score
	{
		get
		{
			return zombieData.Score;
		}
	}

	/// <summary>
	/// Runs on every reuse from the pool, so all per-life state is reset here. HP stays 1 until
	/// SetZombieData supplies the real value.
	/// </summary>
	void OnEnable()
	{
		characterModel.transform.localPosition = Vector3.zero;
		characterModel.transform.localRotation = Quaternion.identity;
		battleFieldTileCoord = new Vector2(-100f, -100f);
		status = EZombieStatus.Live;
		lastPosition = transform.position;
		// Clearing this lets the reused zombie pay its reward again on its next death.
		getReward = false;

		// ʱ担 ü.
		hp = 1;
	}

	void OnDisable()
	{
		status = EZombieStatus.Unknown;
		hp = 0;
	}

	// ִϸ̼ Ʈѷ large  Ʈ ٲ.
	void Update()
	{
		deltaPosition = transform.position - lastPosition;
		velocity = deltaPosition.magnitude;
		lastPosition = transform.position;

		// Speed is scaled by speedMultiplier and divided by scale, then blended 90/10 with the
		// last frame. A step of 0.05 at scale 0.5 gives 0.1, and with a previous 0.2 the result is
		// 0.09 + 0.02 = 0.11.
		velocity = velocity * speedMultiplier / transform.localScale.x;
		velocity = velocity * 0.9f + lastVelocity * 0.1f;
		// A dead zombie reports zero speed, and that zero is also kept as lastVelocity for the
		// next frame.
		if ( hp <= 0 )
		{
			velocity = 0f;
		}

		lastVelocity = velocity;

		deltaPosition.Normalize();
		// Turns to face the movement only while alive and actually moving, since a zero vector
		// cannot be a facing.
		if ( hp > 0 && deltaPosition.magnitude > 0f )
			transform.forward = deltaPosition;

		animator.SetFloat("velocity", velocity);
		animator.SetInteger("hp", hp);
	}

	// ͸   ִ
	public void SetZombieData(ZombieData data)
	{
		// Sets full HP from the data and announces the zombie to Zombie_Initialized listeners.
		zombieData = data;

		// ü .
		hp = zombieData.Hp;

		// 
		var userInfo = new Dictionary<string, object>();
		userInfo.Add("zombie", this);
		SceneSingleton<NotificationCenter>.Instance.PostNotification(Message.Zombie_Initialized, userInfo);
	}

	// ī  ־    ó.
	// ī ʰų, ϴ  ö ִ.
	// ȭ  ڸ Ѵ.
	public void Kill()
	{
		if ( gameObject.activeSelf == false )
			return;
		SceneSingleton<EffectManager>.Instance.GroundBloodBigEffect(transform.position );

		// Coins, score and missions are paid only once per life, even if Kill runs again from
		// later hits on a zombie already at zero HP.
		if (getReward == false)
		{
			SceneSingleton<EffectManager>.Instance.CoinEffect(transform.position);			// Ʈ ϳ ΰž.
			SceneSingleton<CoinManager>.Instance.AddCoin(Reward);
			SceneSingleton<ScoreManager>.Instance.AddScore(Score );
            // ̼
            SceneSingleton<MissionManager>.Instance.Check("kill_zombie", zombieData.PrefabName, string.Empty);
			if ( string.IsNullOrEmpty( zombieData.Item ) == false && zombieData.Item.Contains( "Hammer" ) == true )
				SceneSingleton<MissionManager>.Instance.Check("kill_zombie", "Item_Hammer", string.Empty);

			getReward = true;
		}

		// Stops the world-space tween and the road walk, so the body stays where it fell.
		StopCoroutine(moveWorldFunc.Method.Name);
		StopCoroutine(new System.Func<IEnumerator>(ZombieRoadMoveCoroutine).Method.Name);

		GameSceneSound.Instance.PlaySound(EGameSceneSound.ZombieDead);

		StartCoroutine(new System.Func<IEnumerator>(CheckZombieKillAnimationEndCoroutine).Method.Name);
	}

	// ȭ 
	//  θ ʹ ī尡 ɷ  
	public void KillGoldZombie()
	{
		// Same death path as Kill, but with no ground blood, coins, score or mission checks.
		if ( gameObject.activeSelf == false )
			return;

		StopCoroutine(moveWorldFunc.Method.Name);
		StopCoroutine(new System.Func<IEnumerator>(ZombieRoadMoveCoroutine).Method.Name);

		GameSceneSound.Instance.PlaySound(EGameSceneSound.ZombieDead);

		StartCoroutine(new System.Func<IEnumerator>(CheckZombieKillAnimationEndCoroutine).Method.Name);
	}

	// ȭ ۽Ű Ʈ ġ.
	public void Idle()
	{
		// Stops the local and world tweens and the town wander loop.
		StopCoroutine(moveLocalFunc.Method.Name);
		StopCoroutine(moveWorldFunc.Method.Name);		// site.

		StopCoroutine(new System.Func<IEnumerator>(StartIdleAnimation).Method.Name);
		StopCoroutine(new System.Func<object, IEnumerator>(StartZombieTownMoveAnimation).Method.Name);
	}

	public void Move()
	{
		if ( gameObject.activeSelf == false )
			return;

		// Stopping first keeps a single road walk when Move is called twice.
		StopCoroutine(new System.Func<IEnumerator>(ZombieRoadMoveCoroutine).Method.Name);
		StartCoroutine(new System.Func<IEnumerator>(ZombieRoadMoveCoroutine).Method.Name);
	}

	public void InCage()
	{
		status = EZombieStatus.InCage;

		// Also ends any SlowCoroutine before it can restore speed, which is why TimeScale is reset
		// here by hand.
		StopAllCoroutines();
		TimeScale = 1f;
		StopCoroutine(new System.Func<IEnumerator>(InCageCoroutine).Method.Name);
		StartCoroutine(new System.Func<IEnumerator>(InCageCoroutine).Method.Name);		// InCage ߿  ġ ̵ϱ.

		var userInfo = new Dictionary<string, object>();
		userInfo.Add("zombie", this);
		SceneSingleton<NotificationCenter>.Instance.PostNotification(Message.Zombie_ArrivedCage, userInfo);
	}

	// ӵҰ ð Ѱ.
	// ζǴ Ʈ, ư.
	public void Slow(float time)
	{
		// Each call starts its own slow. While several overlap, they keep setting the slow rate
		// each frame until the last one ends.
		StartCoroutine(new System.Func<object, IEnumerator>(SlowCoroutine).Method.Name, time);
		SceneSingleton<EffectManager>.Instance.ZombieSlowEffect(this);
	}

	// ǰ ޴´.
	public void MakeDamage(int damage, bool isCritical)
	{
		if ( zombieData == null )
		{
			return;
		}

		// Gold zombies take no HP loss; each hit pays PassiveData.GOLD_ZOMBIE_COIN instead.
		if ( string.IsNullOrEmpty( zombieData.Option ) == false && zombieData.Option.Contains( "gold" ) == true )
		{
			SceneSingleton<EffectManager>.Instance.CoinEffect(transform.position);			// Ʈ ϳ ΰž.
			SceneSingleton<CoinManager>.Instance.AddCoin( PassiveData.GOLD_ZOMBIE_COIN );
			SceneSingleton<MissionManager>.Instance.Check( "hit_zombie", string.Empty, string.Empty );
			return;
		}

		SceneSingleton<MissionManager>.Instance.Check( "damage", MissionData.EQUAL_OR_GREATER_THEN, damage );

		hp = hp - damage;

		// Kill runs on every hit that leaves HP at or below zero, and its reward guard prevents
		// double payment.
		if (hp <= 0)
		{
			status = EZombieStatus.Killed;
			Kill();
		}
		SceneSingleton<EffectManager>.Instance.ZombieBloodEffect(transform.position);			// ġ Ʈ ɷ϶.
		SceneSingleton<EffectManager>.Instance.GroundBloodEffect(transform.position);

		if ( isCritical == true )
		{
			SceneSingleton<EffectManager>.Instance.CriticalDamageEffect(transform.position );
		}
	}

	// Ʈο ִϸ̼.
	// ݹ   ƼĿƼ Ǿ .
	// /<- Ʈ  -/ Ʈ  Ű ߷ ư. -> -\> Ʈ  Űĭŭ ư.
	public void BlowBackEffect(Vector3 dir)
	{
		if ( gameObject.activeSelf == false )
			return;

		var direction = dir;
		// The hit direction is turned into local space and flattened, so only the character model
		// shifts horizontally.
		direction = transform.InverseTransformDirection( direction );
		direction.y = 0;
		direction.Normalize();
		// The model bounces 0.05 units over 0.1 s; the critical version below uses 0.2.
		StartCoroutine(moveLocalFunc.Method.Name, new TransformData<Vector3>(Vector3.zero, direction * 0.05f, 0.1f, characterModel, TransformMethod.Bounce) );
	}
	
	// ȿ
	// Ŭÿ ߰ 鸮Ⱑ ƼĿƼǰ. ִϸ̼ .
	public void CriticalBlowBackEffect(Vector3 dir)
	{
		if ( gameObject.activeSelf == false )
			return;

		var direction = dir;
		direction = transform.InverseTransformDirection( direction );
		direction.y = 0;
		direction.Normalize();
		StartCoroutine(moveLocalFunc.Method.Name, new TransformData<Vector3>(Vector3.zero, direction * 0.2f, 0.1f, characterModel, TransformMethod.Bounce));
	}

	// ũ  
	public void PlayZombieTownAnimation()
	{
		// The integer range excludes 2, so Move and Idle are each picked half the time. Each
		// branch calls this method again when it ends, so the wander runs until Idle stops it.
		action = (EZombieAction)Random.Range(0, 2);
		
		if ( action == EZombieAction.Move )
		{
			var x = Random.Range(-radius, radius);
			// Picks a random point inside a square of half-width radius around the goal object.
			var z = Random.Range(-radius, radius);
			
			var movePosition = SceneSingleton<ZombieManager>.Instance.goalPosObject.transform.position + new Vector3(x, 0f, z);
			StartCoroutine(new System.Func<object, IEnumerator>(StartZombieTownMoveAnimation).Method.Name, movePosition);
		}
		else if ( action == EZombieAction.Idle )
		{
			StartCoroutine(new System.Func<IEnumerator>(StartIdleAnimation).Method.Name);
		}
	}

	IEnumerator StartZombieTownMoveAnimation(object obj)
	{
		var targetPosition = (Vector3)obj;

		if ( animator != null )
		{
			// ̵ִϸ̼ .
		}

		var speed = 3f;
		var distance = Vector3.Distance( targetPosition, gameObject.transform.position );
		// Time grows with distance at 3 seconds per unit, so 2 units takes 6 s.
		var time = speed * distance;

		var transformData = TransformData<Vector3>.Init(gameObject.transform.position, targetPosition, time, TransformMethod.Linear );
		PlayAnimation(moveWorldFunc, transformData );
		yield return new WaitForSeconds(time);

		PlayZombieTownAnimation();
		yield return null;
	}

	// ִϸ̼ 
	public IEnumerator StartIdleAnimation()
	{
		var time = 1f;
		yield return new WaitForSeconds(time);
		
		PlayZombieTownAnimation();
		yield return null;
	}

	IEnumerator SlowCoroutine(object obj)
	{
		var time = (float)obj;
		float accumTime = 0f;
		// Counts unscaled frame time, so the slow lasts the given seconds whatever TimeScale is.
		while (accumTime < time)
		{
			accumTime += Time.deltaTime;
			TimeScale = PassiveData.SLOW_Rate;		//Ѵ. PassiveData.
			yield return null;
		}
		TimeScale = 1f;
	}

	/*
	 * ʿ Ž ϸ .
	 * ó : ڸ , , ù ܰ谡 
	 * ʿ ־ ִ  .
	 */
	IEnumerator ZombieRoadMoveCoroutine()
	{
		// ̵ Ѵ.
		var zombieSpeed = zombieData.Speed;

		// ̺긦  ´.
		var zombieWaveData = SceneSingleton<GameManager>.Instance.GetCurrentZombieWaveData();

		// ̺긦  ٴϴ  
		if ( zombieWaveData == null )
		{
			Debug.LogError("zombieWaveData == null");
			yield break;
		}

		// The path is the MoveWay named by the current wave; its children in order are the
		// waypoints.
		var zombieWay = MoveWay.Get(zombieWaveData.ZombieWay);
		if ( zombieWay == null )
		{
			Debug.LogError("zombieWay == null  " + zombieWaveData.ZombieWay);
			yield break;
		}

		var way = zombieWay.gameObject;

		// With n waypoints there are n − 1 legs; with fewer than two the zombie reaches the cage
		// at once.
		for (var i = 0; i < way.transform.childCount - 1; i++)
		{
			Transform currentTransform = way.transform.GetChild(i);
			Transform nextTransform = way.transform.GetChild(i + 1);

			// vector difference = ο -  ϱ ̴.
			var distanceVector = nextTransform.position - currentTransform.position;
			// A 10-unit leg at speed 2 takes 5 s.
			var moveTime = distanceVector.magnitude / zombieSpeed; 
			var trasformData = TransformData<Vector3>.Init(currentTransform.position, nextTransform.position, moveTime, TransformMethod.Linear);
			PlayAnimation(moveWorldFunc, trasformData );		// ڷƾ ƴ϶ ۼƮ,  ϰ  
			float accumTime = 0f;
			while (accumTime < moveTime)
			{
				// Waits by scaled time, so a slow of 0.5 doubles the wait before the next leg
				// starts.
				accumTime += (Time.deltaTime * TimeScale);
				yield return null;
			}
		}

		// ī忡 μ  ġ ˷ش.
		SceneSingleton<ZombieManager>.Instance.ArrivedCage(this);
		yield return null;
	}

	private IEnumerator CheckZombieKillAnimationEndCoroutine()
	{
		// The loop runs only once because of the break. It gives the death animation 0.5 s, tells
		// ZombieManager, then waits another second.
		while ( true )
		{
			yield return new WaitForSeconds( 0.5f );
			SceneSingleton<ZombieManager>.Instance.KillZombie( this );

			yield return new WaitForSeconds( 1f );
			break;
		}

		// Bullets still parented under this zombie, inactive ones included, are pooled first so
		// they do not go back into the pool with it.
		var comps = GetComponentsInChildren(typeof(Bullet), true);
		foreach (var c in comps)
		{
			var bullet = c as Bullet;
			bullet.DestoryBullet();
		}

		GameObjectPool.Destroy( gameObject );
	}

	// ī忡  Ŀ 鵹 
	// ̶  ӾƴѰ ֱ ε巴 ̵̵, ս̵̵ӽÿ
	//  Ư  ٸԾ ̻ ʴ´ٰ ع.
	IEnumerator InCageCoroutine()
	{
		// Ends only when its coroutine is stopped. Each 3–4 s tween is followed by a 4–5 s wait,
		// so a move finishes before the next cage position is fetched.
		while (true)
		{
			//ȵȴٰ 븰
			var cagePosition = SceneSingleton<ZombieManager>.Instance.GetCageMovePosition();

			var trasformData = TransformData<Vector3>.Init(transform.position, cagePosition, UnityEngine.Random.Range(3f, 4f), TransformMethod.Linear);
			PlayAnimation(moveWorldFunc, trasformData );
			yield return new WaitForSeconds(UnityEngine.Random.Range(4f, 5f));
			yield return null;
		}
	}
}

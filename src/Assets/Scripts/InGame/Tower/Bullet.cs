/*
 * Fires one projectile from a tower at one zombie and applies the hit. Shot stores the shot data,
 * fixes the base damage and the critical roll once, then starts ShotBulletCoroutine. That
 * coroutine places the bullet at the tower, tweens it to the target's launch-time position, calls
 * MakeDamage after 0.5 s and returns the object to the pool 0.2 s later. Update keeps
 * deltaPosition as the last non-zero frame step, and MakeDamage passes it to each zombie as the
 * knock-back direction.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

/*
 * Ÿ ϴ Ŭ.
 * Ÿ ִ source* İ ش  ̵Ѵ.
 * target  ϰ Ѵ.
 */
public class Bullet : TransformBehaviour
{
	// Ӽ
	protected BulletShotData shotData;
	public float bulletSpeed = 10f;
	/// <summary>
	/// Changes only in frames where the bullet moved, so after it stops it still holds its last
	/// direction of travel.
	/// </summary>
	public Vector3 deltaPosition = Vector3.zero;	// ʹ   Ȯϱ.
	public Vector3 lastPosition = Vector3.zero;
	private float bulletDamage;
	private bool isCritical;

	void Update()
	{
		if ( transform.position != lastPosition )
		{
			deltaPosition = transform.position - lastPosition;
			lastPosition = transform.position;
		}
	}

	// interface in TowerController
	public void Shot(BulletShotData shotData)
	{
		if ( shotData == null )
		{
			return;
		}

		this.shotData = shotData;
		// Damage and critical are rolled once per shot, and every zombie this shot touches reuses
		// them.
		bulletDamage = GetBulletDefaultDamage();
		isCritical = GetCriticalHit();

		// ܿ ȳ ´.
		var zombieManager = SceneSingleton<ZombieManager>.Instance;
		var lastZombie = zombieManager.LastOnWaveZombie();

		// ʷ ž縶 .
		if (
            ( lastZombie == shotData.target 
            && shotData.target.HP <= GetDamage(isCritical)) 
        )
		{
		}

		// Shot returns at once; the flight and the hit happen over the next 0.7 s inside the
		// coroutine.
		StartCoroutine(new System.Func<IEnumerator>(ShotBulletCoroutine).Method.Name);
	}

	// ϰ     Ѵ.
	public void DestoryBullet()
	{
		// Ÿ  ϰ.
		shotData = null;
		transform.parent = transform.root;
		// Ends the flight coroutine, so a bullet destroyed early does not still reach MakeDamage
		// or call DestoryBullet again.
		StopAllCoroutines();
		GameObjectPool.Destroy(gameObject);
	}

	// ݶ̴ ߵ Ŭ.
	public void MakeDamage()
	{
		// Without splash only the target is hit. With splash, each zombie in the wave list is
		// checked. The target takes the rolled critical whatever its distance, and the others
		// within towerData.SplahRange take a plain hit.
		if ( PassiveData.SPLASH_ENABLED == false || PassiveData.SPLASH_RAGNE <= 0f )
		{
			MakeDamage(shotData.target, isCritical );
		}
		else
		{
			var zombieList = SceneSingleton<ZombieManager>.Instance.ZombiesOnWaveList;
			foreach( var zombie in zombieList )
			{
				var distance = Vector3.Distance( transform.position, zombie.transform.position );
				if ( zombie == shotData.target )
				{
					MakeDamage(zombie, isCritical );
				}
				else if ( distance <= shotData.towerData.SplahRange )
				{
					MakeDamage(zombie, false);
				}
			}
		}
	}

	// ǰۼ.
	// Ÿϰ ȭս ̵.
	public void MakeDamage(Zombie target, bool isCriticalHit = false)
	{
		// Ÿ ü ´.
		// 뼺  

		var damage = GetDamage( isCriticalHit );

		// ʹ ǰ
		if ( isCriticalHit == true )
		{
			target.CriticalBlowBackEffect( deltaPosition );
		}
		else
		{
			target.BlowBackEffect( deltaPosition );
		}

		// The fraction is dropped, so 7.5 damage removes 7 HP.
		target.MakeDamage( Mathf.FloorToInt( damage ), isCriticalHit );

		// 캸ϵ .
		var userInfo = new Dictionary<string, object>();
		userInfo.Add( "bullet", this );
		userInfo.Add( "shotData", shotData );
		userInfo.Add( "target", target );
		userInfo.Add( "damage", damage );
		userInfo.Add( "isCritical", isCriticalHit );
		// Listeners get this hit under the keys bullet, shotData, target, damage (the unfloored
		// float) and isCritical.
		SceneSingleton<NotificationCenter>.Instance.PostNotification( Message.Bullet_MakeDamage, userInfo );

        // The slow lasts towerData.FrozenTime seconds; the passive flags only decide whether it is
        // applied.
        if ( PassiveData.SLOW_ENABLED == true && PassiveData.SLOW_TIME > 0f )
        {
            target.Slow( shotData.towerData.FrozenTime );
        }
	}

	// Ÿ⺻ 
	public float GetBulletDefaultDamage()
	{
		// Tower base damage scaled by the current tower-damage skill value, e.g. 5 × 1.5 = 7.5.
		return shotData.towerData.Damage * SceneSingleton<SkillManager>.Instance.GetCurrentSkillValue( ESkillType.Skill_TowerDamage );
	}

	// ġ Ȯ
	public bool GetCriticalHit()
	{
		// ܰ
		var criticalProb = PassiveData.CRITICAL_CHANCE;
		// The roll lies in 0–100, so CRITICAL_CHANCE works as a percentage: with 25, only rolls
		// below 25 are critical.
		var prob = Random.Range(0f, 100f);

		// Ȯ Ȯ 
		var result = false;
		if ( prob < criticalProb )
		{
			// ġ.
			result = true;
		}

		return result;
	}

	// ¥ 緮
	public float GetDamage(bool isCriticalHit)
	{
		// Ÿϼ.
		var result = bulletDamage;

		if ( isCriticalHit == true )
		{
			var skillValue = SceneSingleton<SkillManager>.Instance.GetCurrentSkillValue( ESkillType.Skill_TowerCriticalHit );
			// A skill value of 1 is raised to 2, so at that level a critical doubles: a base of 10
			// gives 20, and a skill value of 3 gives 30.
			if ( skillValue == 1 )
			{
				skillValue = 2;
			}
			result *= skillValue;
		}

		return result;
	}

	/*
	 * ÿ ݰ Ȱ ʹ ˻غνô
 	 * ʹ target ִ°  ĵ ʹ Ѿ.
 	 * ʹ ִ ʹ ִϸ̼ Ѵ.
	 */
	public virtual IEnumerator ShotBulletCoroutine()
	{
		// ü
		gameObject.transform.parent = SceneSingleton<BlockManager>.Instance.blockParent.transform;
		gameObject.transform.localScale = Vector3.one;

		// 
		// 翡 ߿ a. ־ִ.
		if ( shotData.tower.attackStartPoint != null )
			gameObject.transform.position = shotData.tower.attackStartPoint.transform.position;
		else
			gameObject.transform.position = shotData.tower.gameObject.transform.position;

		// Facing and the tween's end point both use the target's position at launch; the bullet
		// does not follow a zombie that keeps moving.
		var delta = shotData.target.gameObject.transform.position - gameObject.transform.position;
		gameObject.transform.forward = delta.normalized;

		// ߻Ϲ  ̼Ƿ ߻ Ÿ    ִ.
		var trasformData = TransformData<Vector3>.Init(gameObject.transform.position, shotData.target.gameObject.transform.position , 0.5f, TransformMethod.EaseIn);
		PlayAnimation(moveWorldFunc, trasformData );


		// ̻ ʹ ϴ Ÿ̹ .
		yield return new WaitForSeconds( 0.5f );
		// The first wait matches the 0.5 s tween, so damage lands as the bullet reaches its end
		// point.
		MakeDamage();
		yield return new WaitForSeconds(0.2f);

		// Ѿ λ.
		DestoryBullet();
	}
}

/*
 * Spawns visual effects for the whole scene. Each public effect method takes an object from
 * GameObjectPool, puts it under effectParent with unit local scale, and places it at the given
 * world position; if its prefab field is unassigned, the method does nothing. Some effects add a
 * second one: a rifle shot adds a short fire light, a critical hit adds big blood, and missile and
 * cannon explosions add a fire light. Start fills a value-to-prefab table for destroyed-building
 * effects from Resources. A coroutine, tracked through slowZombieHashSet, keeps one slow marker
 * per zombie and follows it until the slow ends.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class EffectManager : SceneSingleton<EffectManager>
{
    public GameObject effectParent = null;

    public GameObject coinEffectPrefab = null;
    public GameObject damageUpgradeEffectPrefab = null;
    public GameObject attackSpeedEffectPrefab = null;
    public GameObject gunShotEffectPrefab = null;
    public GameObject gunSmokeEffectPrefab = null;
    public GameObject shotgunExplosionEffectPrefab = null;
    public GameObject missileExplosionEffectPrefab = null;
    public GameObject cannonExplosionEffectPrefab = null;
    public GameObject towerSleepEffectPrefab = null;
    public GameObject bulletDamageEffectPrefab = null;
    public GameObject criticalDamageEffectPrefab = null;
    public GameObject headShopEffectPrefab = null;
    public GameObject zombieSlowEffectPrefab = null;

    /// <summary>
    /// Maps the number after the first underscore in an effect prefab's name to that prefab. It
    /// stays null until Start calls LoadDestoryBuildingObjectEffectPrefabs.
    /// </summary>
    Dictionary<int, GameObject> destroyBuildingObjectEffectPrefabDict = null;

    // Muzzle
    public GameObject fireLightShortEffectPrefab = null;
    public GameObject fireLightEffectPrefab = null;

    // Blood
    public GameObject zombieBloodEffectPrefab = null;
    public GameObject zombieBigBloodEffectPrefab = null;
    public GameObject groundBloodEffectPrefab = null;
    public GameObject groundBloodBigEffectPrefab = null;

    // Particle
    public GameObject zombieBlockDustEffectPrefab = null;
    public GameObject blockDestroyEffectPrefab = null;

    /// <summary>
    /// Holds the zombies that already have a slow marker, so a second marker is not spawned for the
    /// same zombie.
    /// </summary>
    HashSet<Zombie> slowZombieHashSet = new HashSet<Zombie>();

    void Awake()
    {
        // The observer is registered only when a NotificationCenter exists. OnDestroy removes it
        // under the same check.
        if (SceneSingleton<NotificationCenter>.Instance != null)
        {
            NotificationCenter notificationCenter = SceneSingleton<NotificationCenter>.Instance;
            notificationCenter.AddObserver(On_Bullet_MakeDamage, Message.Bullet_MakeDamage, null);
        }
    }

    void OnDestroy()
    {
        if (SceneSingleton<NotificationCenter>.Instance != null)
        {
            NotificationCenter notificationCenter = SceneSingleton<NotificationCenter>.Instance;
            notificationCenter.RemoveObserver(On_Bullet_MakeDamage);
        }
    }

    // Use this for initialization
    void Start()
    {
        LoadDestoryBuildingObjectEffectPrefabs();
    }

    // Update is called once per frame
    void Update()
    {

    }

    void LoadDestoryBuildingObjectEffectPrefabs()
    {
        if (destroyBuildingObjectEffectPrefabDict == null)
        {
            destroyBuildingObjectEffectPrefabDict = new Dictionary<int, GameObject>();
        }

        // Clearing first lets a repeat call rebuild the table instead of throwing on keys already
        // present.
        destroyBuildingObjectEffectPrefabDict.Clear();

        GameObject[] effects = Resources.LoadAll<GameObject>("Prefabs/Effect/DestoryTowerEffect");

        for (int i = 0; i < effects.Length; i++)
        {
            // A prefab named "Effect_3" gives the tokens "Effect" and "3" and is stored under 3.
            // Names without an underscore are skipped.
            string[] tokens = effects[i].name.Split('_');

            if (tokens.Length < 2)
                continue;

            // int.Parse throws when the second token is not a whole number, and Add below throws
            // when two prefabs share a value. Either exception stops the rest of the load.
            int value = int.Parse(tokens[1]);

            // The value is written onto the loaded prefab itself. A prefab without a
            // DestoryBuildingObjectEffect component throws here.
            DestoryBuildingObjectEffect effectComponent = effects[i].GetComponent<DestoryBuildingObjectEffect>();
			effectComponent.value = value;

            destroyBuildingObjectEffectPrefabDict.Add(value, effects[i]);
        }
    }

    /// <summary>
    /// Returns the prefab stored for a value, or null when none was loaded. Before Start runs the
    /// table is still null, so this lookup throws.
    /// </summary>
    public GameObject GetDestoryBuildingObjectEffectPrefab(int towerValue)
    {
        if (destroyBuildingObjectEffectPrefabDict.ContainsKey(towerValue) == true)
        {
            return destroyBuildingObjectEffectPrefabDict[towerValue];
        }

        return null;
    }

    public void CoinEffect(Vector3 position)
    {
        if (coinEffectPrefab == null)
            return;

        GameObject obj = GameObjectPool.Instantiate(coinEffectPrefab);
        // The parent is set first, and reparenting keeps world placement. Local scale is then
        // reset to one relative to effectParent. The world position is written last, so the parent
        // cannot shift it. The same order is used in every effect method below.
        obj.transform.parent = effectParent.transform;
        obj.transform.localScale = Vector3.one;
        obj.transform.position = position;

        CoinEffect effect = obj.GetComponent<CoinEffect>();
        // PlayEffect is called only when the spawned object has a CoinEffect component.
        if (effect != null)
        {
            effect.PlayEffect();
        }
    }

    public void DamageUpgradeEffect(Vector3 position)
    {
        if (damageUpgradeEffectPrefab == null)
            return;

        GameObject obj = GameObjectPool.Instantiate(damageUpgradeEffectPrefab);
        obj.transform.parent = effectParent.transform;
        obj.transform.localScale = Vector3.one;
        obj.transform.position = position;
        obj.transform.forward = Vector3.up;
    }

    public void RiffleShotEffect(Vector3 position, Vector3 forward)
    {
        if (gunShotEffectPrefab == null)
            return;

        GameObject obj = GameObjectPool.Instantiate(gunShotEffectPrefab);
        obj.transform.parent = effectParent.transform;
        obj.transform.localScale = Vector3.one;
        obj.transform.position = position;
        obj.transform.forward = forward;

        // The short fire light is added at the same spot. Because the method returns early when
        // gunShotEffectPrefab is missing, the fire light is skipped then too.
        FireLightShortEffect(position);
    }

    public void GunSmokeEffect(Vector3 position)
    {
        if (gunSmokeEffectPrefab == null)
            return;

        GameObject obj = GameObjectPool.Instantiate(gunSmokeEffectPrefab);
        obj.transform.parent = effectParent.transform;
        obj.transform.localScale = Vector3.one;
        obj.transform.position = position;
    }

    public void ShotgunExplosionEffect(Vector3 position)
    {
        if (shotgunExplosionEffectPrefab == null)
            return;

        GameObject obj = GameObjectPool.Instantiate(shotgunExplosionEffectPrefab);
        obj.transform.parent = effectParent.transform;
        obj.transform.localScale = Vector3.one;
        obj.transform.position = position;
    }

    public void BulletDamageEffect(Vector3 position)
    {
        if (bulletDamageEffectPrefab == null)
            return;

        GameObject obj = GameObjectPool.Instantiate(bulletDamageEffectPrefab);
        obj.transform.parent = effectParent.transform;
        obj.transform.localScale = Vector3.one;
        obj.transform.position = position;
    }

    public void CriticalDamageEffect(Vector3 position)
    {
        if (criticalDamageEffectPrefab == null)
            return;

        GameObject obj = GameObjectPool.Instantiate(criticalDamageEffectPrefab);
        obj.transform.parent = effectParent.transform;
        obj.transform.localScale = Vector3.one;
        obj.transform.position = position;

        // A critical hit also spawns the big blood effect at the same position, unless this method
        // returned early.
        ZombieBigBloodEffect(position);
    }

    public void HeadShotEffect(Vector3 position)
    {
        if (headShopEffectPrefab == null)
            return;

        GameObject obj = GameObjectPool.Instantiate(headShopEffectPrefab);
        obj.transform.parent = effectParent.transform;
        obj.transform.localScale = Vector3.one;
        obj.transform.position = position;
    }

    public void ZombieBloodEffect(Vector3 position)
    {
        if (zombieBloodEffectPrefab == null)
            return;

        GameObject obj = GameObjectPool.Instantiate(zombieBloodEffectPrefab);
        obj.transform.parent = effectParent.transform;
        obj.transform.localScale = Vector3.one;
        obj.transform.position = position;
        obj.transform.forward = Vector3.up;
    }

    public void ZombieBigBloodEffect(Vector3 position)
    {
        if (zombieBigBloodEffectPrefab == null)
            return;

        GameObject obj = GameObjectPool.Instantiate(zombieBigBloodEffectPrefab);
        obj.transform.parent = effectParent.transform;
        obj.transform.localScale = Vector3.one;
        obj.transform.position = position;
        obj.transform.forward = Vector3.up;
    }

    public void GroundBloodEffect(Vector3 position)
    {
        if (groundBloodEffectPrefab == null)
            return;

        GameObject obj = GameObjectPool.Instantiate(groundBloodEffectPrefab);
        obj.transform.parent = effectParent.transform;
        // A random scale between 1 and 1.5 and an x/z offset of up to 0.1 units make repeated
        // ground splashes look different.
        obj.transform.localScale = Vector3.one * Random.Range(1f, 1.5f);
        obj.transform.localRotation = Quaternion.Euler(0, Random.Range(90f, 90f), 0);
        obj.transform.position = position;
        obj.transform.position += new Vector3(Random.Range(-0.1f, 0.1f), 0, Random.Range(-0.1f, 0.1f));
    }

    public void GroundBloodBigEffect(Vector3 position)
    {
        if (groundBloodBigEffectPrefab == null)
            return;

        GameObject obj = GameObjectPool.Instantiate(groundBloodBigEffectPrefab);
        obj.transform.parent = effectParent.transform;
        obj.transform.localScale = Vector3.one * Random.Range(1f, 1.5f);
        obj.transform.localRotation = Quaternion.Euler(0, Random.Range(90f, 90f), 0);
        obj.transform.position = position;
        obj.transform.position += new Vector3(Random.Range(-0.1f, 0.1f), 0, Random.Range(-0.1f, 0.1f));
    }

    public void FireLightShortEffect(Vector3 position)
    {
        if (fireLightShortEffectPrefab == null)
            return;

        GameObject obj = GameObjectPool.Instantiate(fireLightShortEffectPrefab.gameObject);
        obj.transform.parent = effectParent.transform;
        obj.transform.localScale = Vector3.one;
        obj.transform.position = position;
    }

    public void FireLightEffect(Vector3 position)
    {
        if (fireLightEffectPrefab == null)
            return;

        GameObject obj = GameObjectPool.Instantiate(fireLightEffectPrefab.gameObject);
        obj.transform.parent = effectParent.transform;
        obj.transform.localScale = Vector3.one;
        obj.transform.position = position;
    }

    public void MissileExplosionEffect(Vector3 position)
    {
        if (missileExplosionEffectPrefab == null)
            return;

        GameObject obj = GameObjectPool.Instantiate(missileExplosionEffectPrefab);
        obj.transform.parent = effectParent.transform;
        obj.transform.localScale = Vector3.one;
        obj.transform.position = position;

        // Missile and cannon explosions both add the long fire light, not the short one used for
        // rifle shots.
        FireLightEffect(position);
    }

    public void CannonExplosionEffect(Vector3 position)
    {
        if (cannonExplosionEffectPrefab == null)
            return;

        GameObject obj = GameObjectPool.Instantiate(cannonExplosionEffectPrefab);
        obj.transform.parent = effectParent.transform;
        obj.transform.localScale = Vector3.one;
        obj.transform.position = position;

        FireLightEffect(position);
    }

    /// <summary>
    /// Returns the spawned sleep effect so the caller holds the instance, or null when no prefab is
    /// set.
    /// </summary>
    public GameObject TowerSleepEffect(Vector3 position)
    {
        if (towerSleepEffectPrefab == null)
            return null;

        GameObject obj = GameObjectPool.Instantiate(towerSleepEffectPrefab);
        obj.transform.parent = effectParent.transform;
        obj.transform.localScale = Vector3.one;
        obj.transform.position = position;

        return obj;
    }

    public void ZombieSlowEffect(Zombie zombie)
    {
        // The coroutine is started by method name, which passes a single object argument. The
        // coroutine casts that argument back to Zombie.
        StartCoroutine("ZombieShowEffectCoroutine", zombie);
    }

    public void ZombieBlockDustEffect(Vector3 position)
    {
        if (zombieBlockDustEffectPrefab == null)
            return;

        GameObject obj = GameObjectPool.Instantiate(zombieBlockDustEffectPrefab);
        obj.transform.parent = effectParent.transform;
        obj.transform.localScale = Vector3.one;
        obj.transform.position = position;
    }

    public void BlockDestroyEffect(Vector3 position, int value = 0)
    {
        if (blockDestroyEffectPrefab == null)
            return;

		// A value of 0 spawns nothing. Any other value is passed to SetColor on the spawned
		// particle effect.
		if (value == 0) {
			return;
		}

        GameObject obj = GameObjectPool.Instantiate(blockDestroyEffectPrefab);
        obj.transform.parent = effectParent.transform;
        obj.transform.localScale = Vector3.one;
        obj.transform.position = position;

        BlockDestroyParticleEffect component = obj.GetComponent<BlockDestroyParticleEffect>();
        if (component != null)
        {
            component.SetColor(value);
        }
    }

    IEnumerator ZombieShowEffectCoroutine(object obj)
    {
        Zombie zombie = (Zombie)obj;

        if (zombie == null)
            yield break;

        if (zombieSlowEffectPrefab == null)
            yield break;

        // Only the first slow request for a zombie spawns a marker. Later requests end here while
        // that zombie is still tracked.
        if (slowZombieHashSet.Contains(zombie) == true)
        {
            yield break;
        }
        else
        {
            slowZombieHashSet.Add(zombie);
        }

        GameObject effect = GameObjectPool.Instantiate(zombieSlowEffectPrefab);
        effect.transform.parent = effectParent.transform;
        effect.transform.localScale = Vector3.one;
        effect.transform.localRotation = Quaternion.Euler(new Vector3(90, 0, 0));

        // The marker follows the zombie 0.05 units above its position each frame. It stops when
        // the zombie's HP drops to 0 or below, its TimeScale reaches 1 or more, or its GameObject
        // is deactivated.
        while (zombie.HP > 0 && zombie.TimeScale < 1f && zombie.gameObject.activeSelf == true)
        {
            effect.transform.position = zombie.transform.position;
            effect.transform.position += Vector3.up * 0.05f;
            yield return null;
        }

        // The zombie is untracked before the 0.95 s wait. A new slow on the same zombie can then
        // start a fresh marker while this one waits to be passed to GameObjectPool.Destroy.
        slowZombieHashSet.Remove(zombie);

        yield return new WaitForSeconds(0.95f);


        GameObjectPool.Destroy(effect);
    }

    void On_Bullet_MakeDamage(Notification notification)
    {
        Bullet bullet = (Bullet)notification.userInfo["bullet"];
    }
}

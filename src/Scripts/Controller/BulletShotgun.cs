/*
 * Fires a shotgun round in a straight line from the tower to the target, with a muzzle effect at
 * launch and impact and explosion effects on arrival. It uses the same fixed-duration homing
 * scheme as the other bullets: time = starting distance / bulletSpeed, with a clamped Lerp toward
 * the target's current model position. After damage it waits 0.2 s, moves itself under its
 * hierarchy root and is released.
 */
using UnityEngine;
using System.Collections;

public class BulletShotgun : Bullet
{
	public GameObject flare;

    public override System.Collections.IEnumerator ShotBulletCoroutine()
    {
        GameSceneSound.Instance.PlaySound(EGameSceneSound.ShotShotgun);
        gameObject.transform.parent = SceneSingleton<BlockManager>.Instance.blockParent.transform;
        gameObject.transform.localScale = Vector3.one;

        if (shotData.tower.attackStartPoint != null)
            gameObject.transform.position = shotData.tower.attackStartPoint.transform.position;
        else
            gameObject.transform.position = shotData.tower.gameObject.transform.position;

        var delta = shotData.target.characterModelBody.transform.position - gameObject.transform.position;
        gameObject.transform.forward = delta.normalized;

        // Muzzle effect is placed and aimed before the flight starts, using the facing just
        // computed toward the target's body.
        SceneSingleton<EffectManager>.Instance.RiffleShotEffect(gameObject.transform.position, gameObject.transform.forward);

        float accumTime = 0.0f;
        float maxTime = delta.magnitude / bulletSpeed;

        Vector3 startPos = gameObject.transform.position;
        Vector3 targetPos = Vector3.zero;

        // A zero starting distance makes maxTime 0, so this loop is skipped and the impact effects
        // and damage happen in the launch frame.
        while (accumTime < maxTime)
        {
            accumTime += Time.deltaTime;
            float t = accumTime / maxTime;

            targetPos = shotData.target.characterModel.transform.position;
            Vector3 pos = Vector3.Lerp(startPos, targetPos, t);
            this.transform.position = pos;

            this.transform.forward = (targetPos - startPos); ;

            yield return null;
        }
        SceneSingleton<EffectManager>.Instance.BulletDamageEffect(this.transform.position);
        SceneSingleton<EffectManager>.Instance.ShotgunExplosionEffect(this.transform.position);

        MakeDamage();

        yield return new WaitForSeconds(0.2f);

        // Leaves blockParent for the top-level object of its current hierarchy before
        // DestoryBullet runs.
        this.transform.parent = this.transform.root;
        DestoryBullet();
    }
}

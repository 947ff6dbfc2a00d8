/*
 * Fires a visible cannonball that arcs toward the target while its smoke particle system emits. It
 * then explodes at the target's body, calls MakeDamage, and waits one second before DestoryBullet.
 * Horizontal progress is a clamped straight lerp driven by elapsed time over maxTime. Height comes
 * from the curve asset evaluated at the same t. The ball and the smoke emission are switched on at
 * launch and off after the hit.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class BulletCannon : Bullet
{
    public AnimationCurve curve;
    public ParticleSystem smokeParticleSystem;
    public GameObject cannonBall;

    public override IEnumerator ShotBulletCoroutine()
    {
        cannonBall.SetActive(true);
        GameSceneSound.Instance.PlaySound(EGameSceneSound.ShotCannon);

        gameObject.transform.parent = SceneSingleton<BlockManager>.Instance.blockParent.transform;
        gameObject.transform.localScale = Vector3.one;

        if (shotData.tower.attackStartPoint != null)
        {
            gameObject.transform.position = shotData.tower.attackStartPoint.transform.position;
        }
        else
        {
            gameObject.transform.position = shotData.tower.gameObject.transform.position;
        }

        Vector3 delta = shotData.target.characterModelBody.transform.position - gameObject.transform.position;
        gameObject.transform.forward = delta.normalized;

        float accumTime = 0f;
        float maxTime = delta.magnitude / bulletSpeed;

        Vector3 startPos = gameObject.transform.position;
        Vector3 targetPos = Vector3.zero;

        SceneSingleton<EffectManager>.Instance.RiffleShotEffect(gameObject.transform.position, gameObject.transform.forward);

        var module = smokeParticleSystem.emission;
        module.enabled = true;
        while (accumTime < maxTime)
        {
            accumTime += Time.deltaTime;

            float t = accumTime / maxTime;
            // The curve turns linear progress into height progress. Its values may leave the 0–1
            // range.
            float curveT = curve.Evaluate(t);

            // During flight the ball aims at characterModel, while the explosion below uses
            // characterModelBody.
            targetPos = shotData.target.characterModel.transform.position;

            Vector3 pos = Vector3.Lerp(startPos, targetPos, t);
            // Height uses LerpUnclamped, so curve values outside 0–1 carry the ball past the two
            // end heights. For example, start y 2, target y 0 and a curve value of −0.5 give y = 2
            // + (0 − 2)(−0.5) = 3.
            Vector3 curvePos = Vector3.LerpUnclamped(startPos, targetPos, curveT);
            pos.y = curvePos.y;
            transform.position = pos;
            transform.forward = targetPos - startPos;

            yield return null;
        }

        SceneSingleton<EffectManager>.Instance.CannonExplosionEffect(shotData.target.characterModelBody.transform.position);

        MakeDamage();

        // The ball is hidden and emission stopped before the one-second wait, so smoke already
        // emitted stays visible until DestoryBullet runs.
        cannonBall.SetActive(false);
        module.enabled = false;
        yield return new WaitForSeconds(1f);

        DestoryBullet();
    }
}

/*
 * Fires a guard tower bullet with a rifle muzzle effect and a straight flight that follows the
 * target. It then shows a hit effect, calls MakeDamage and calls DestoryBullet. Its facing is set
 * once at launch and is not updated during flight.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class BulletGuard : Bullet
{
    public override IEnumerator ShotBulletCoroutine()
    {
        GameSceneSound.Instance.PlaySound(EGameSceneSound.ShotRiffle);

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
        // Launch aims at characterModelBody, but the flight below ends at characterModel, so the
        // two points can differ.
        Vector3 delta = shotData.target.characterModelBody.transform.position - gameObject.transform.position;
        gameObject.transform.forward = delta.normalized;

        SceneSingleton<EffectManager>.Instance.RiffleShotEffect(gameObject.transform.position, gameObject.transform.forward);

        Vector3 startPos = gameObject.transform.position;
        Vector3 targetPos = Vector3.zero;

        float accumTime = 0f;
        float maxTime = delta.magnitude / bulletSpeed;

        // maxTime is the first distance divided by bulletSpeed. Lerp clamps t when it overshoots 1
        // on the last frame, so the bullet ends exactly on characterModel.
        while (accumTime < maxTime)
        {
            accumTime += Time.deltaTime;

            float t = accumTime / maxTime;

            targetPos = shotData.target.characterModel.transform.position;

            Vector3 pos = Vector3.Lerp(startPos, targetPos, t);
            transform.position = pos;

            yield return null;
        }

        SceneSingleton<EffectManager>.Instance.BulletDamageEffect(transform.position);
        MakeDamage();

        DestoryBullet();
    }
}

/*
 * Moves a plain bullet from the tower's attack start point toward the target's body over a time
 * set by bulletSpeed. It then shows a hit effect, calls MakeDamage and finally calls
 * DestoryBullet. Unlike the Balkan and Guard bullets, it spawns no muzzle effect.
 */
using UnityEngine;
using System.Collections;

public class BulletBasic : Bullet
{
    public override IEnumerator ShotBulletCoroutine()
    {
        GameSceneSound.Instance.PlaySound(EGameSceneSound.ShotRiffle);

        gameObject.transform.parent = SceneSingleton<BlockManager>.Instance.blockParent.transform;
        gameObject.transform.localScale = Vector3.one;

        // When no attackStartPoint is assigned, the bullet starts at the tower's own position.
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

        float maxTime = delta.magnitude / bulletSpeed;
        float accumTime = 0f;

        Vector3 startPos = gameObject.transform.position;
        Vector3 targetPos = Vector3.zero;

        // The loop ends once the summed frame time reaches the time set by the first distance. A
        // zero distance gives maxTime 0, which skips the loop and hits at once.
        while (accumTime < maxTime)
        {
            accumTime += Time.deltaTime;

            float t = accumTime / maxTime;

            targetPos = shotData.target.characterModelBody.transform.position;

            Vector3 pos = Vector3.Lerp(startPos, targetPos, t);
            transform.position = pos;
            transform.forward = targetPos - startPos;

            yield return null;
        }

        SceneSingleton<EffectManager>.Instance.BulletDamageEffect(transform.position);

        MakeDamage();

        DestoryBullet();
    }
}

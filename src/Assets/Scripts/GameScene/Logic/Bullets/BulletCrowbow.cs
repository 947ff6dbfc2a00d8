/*
 * Fires a crossbow bolt with a trail that follows the target over a time set by bulletSpeed. It
 * then calls MakeDamage, shows a hit effect, and pins the trail at the hit point for half a second
 * before DestoryBullet. Awake records the trail's local offset, and OnEnable and OnDisable restore
 * it. TrailCoroutine moves the trail in world space, so without this reset the trail would stay
 * displaced the next time the object is enabled.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class BulletCrowbow : Bullet
{
    public TrailRenderer trail;
    Vector3 trailOriginPosition = Vector3.zero;

    void Awake()
    {
        trailOriginPosition = trail.transform.localPosition;
    }

    void OnEnable()
    {
        trail.transform.localPosition = trailOriginPosition;
    }

    void OnDisable()
    {
        trail.transform.localPosition = trailOriginPosition;
    }

    /// <summary>
    /// Holds the trail at one world position every frame. It has no exit, so it runs until it is
    /// stopped by name or the object is deactivated or destroyed.
    /// </summary>
    IEnumerator TrailCoroutine(object obj)
    {
        Vector3 pos = (Vector3)obj;
        while(true)
        {
            trail.transform.position = pos;
            yield return null;
        }
    }

    public override IEnumerator ShotBulletCoroutine()
    {
        GameSceneSound.Instance.PlaySound(EGameSceneSound.ShotCrossbow);

        float bulletMoveTime = 0.2f;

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

        bulletMoveTime = delta.magnitude / bulletSpeed;

        float accumTime = 0f;
        float maxTime = bulletMoveTime;


        Vector3 startPos = gameObject.transform.position;
        Vector3 targetPos = Vector3.zero;

        // The bolt is parented to the target during flight; its world position is still written
        // every frame below.
        gameObject.transform.parent = shotData.target.transform;

        // Clears trail points laid while the bolt was moved to the launch point.
        trail.Clear();
        while (accumTime < maxTime)
        {
            accumTime += Time.deltaTime;

            float t = accumTime / maxTime;

            targetPos = shotData.target.characterModelBody.transform.position;

            Vector3 pos = Vector3.Lerp(startPos, targetPos, t);
            transform.position = pos;
            gameObject.transform.forward = targetPos - startPos;

            yield return null;
        }

        MakeDamage();

        SceneSingleton<EffectManager>.Instance.BulletDamageEffect(transform.position);

        // Freezes the trail at the hit point while the bolt, still parented to the target, moves
        // with it.
        StartCoroutine("TrailCoroutine", trail.transform.position);

        yield return new WaitForSeconds(0.5f);

        trail.Clear();

        DestoryBullet();
    }
}

/*
 * Fires a knife that flies in a straight, homing line from the tower to the target's body, deals
 * damage on arrival, then clears its trail and removes itself. The flight time is fixed at launch
 * from the starting distance and bulletSpeed, while the end point is re-read every frame, so the
 * knife always lands on the target's current body position at that moment. After impact a second
 * coroutine pins the trail in world space. The stored local offset is restored on enable and
 * disable, so the next shot starts with the trail in its authored place.
 */
using UnityEngine;

public class BulletKnife : Bullet
{
    public TrailRenderer trail;

    /// <summary>
    /// Local offset of the trail as authored, captured in Awake. TrailCoroutine moves the trail in
    /// world space, so this value is needed to put it back.
    /// </summary>
    Vector3 trailOriginPosition = Vector3.zero;

    void Awake()
    {
        base.Awake();

        trailOriginPosition = trail.transform.localPosition;
    }

    private void OnEnable()
    {
        trail.transform.localPosition = trailOriginPosition;
    }

    private void OnDisable()
    {
        trail.transform.localPosition = trailOriginPosition;
    }

    /// <summary>
    /// Holds the trail at a fixed world position every frame so it stays behind while the knife
    /// itself is released. The loop has no exit, so it runs until the object's coroutines stop.
    /// </summary>
    System.Collections.IEnumerator TrailCoroutine(object obj)
    {
        Vector3 pos = (Vector3)obj;

        while (true)
        {
            trail.transform.position = pos;
            yield return null;
        }
    }

    public override System.Collections.IEnumerator ShotBulletCoroutine()
    {
        GameSceneSound.Instance.PlaySound(EGameSceneSound.ShotKnife);

        gameObject.transform.parent = SceneSingleton<BlockManager>.Instance.blockParent.transform;
        gameObject.transform.localScale = Vector3.one;

        if (shotData.tower.attackStartPoint != null)
            gameObject.transform.position = shotData.tower.attackStartPoint.transform.position;
        else
            gameObject.transform.position = shotData.tower.gameObject.transform.position;

        var delta = (shotData.target.characterModelBody.transform.position - gameObject.transform.position);
        gameObject.transform.forward = delta.normalized;
        // Example: a target 10 units away with bulletSpeed 20 gives a 0.5 s flight. A zero
        // distance gives maxTime 0, so the loop is skipped and damage is dealt at once.
        float maxTime = (delta.magnitude) / bulletSpeed;
        float accumTime = 0.0f;

        Vector3 startPos = gameObject.transform.position;
        Vector3 targetPos = Vector3.zero;

        while (accumTime < maxTime)
        {
            accumTime += Time.deltaTime;
            float t = accumTime / maxTime;

            targetPos = shotData.target.characterModelBody.transform.position;
            // Vector3.Lerp clamps t, so the last frame's overshoot (t slightly above 1) lands
            // exactly on the target.
            Vector3 pos = Vector3.Lerp(startPos, targetPos, t);
            this.transform.position = pos;
            this.transform.forward = (targetPos - startPos); ;

            yield return null;
        }

        System.Func<object, System.Collections.IEnumerator> func = TrailCoroutine;
        // Started by method name, the string overload that passes one argument, so the pinned
        // trail position is the value at impact.
        StartCoroutine(func.Method.Name, trail.transform.position);

        MakeDamage();
        yield return new WaitForSeconds(0.3f);
        trail.Clear();
        DestoryBullet();
    }
}

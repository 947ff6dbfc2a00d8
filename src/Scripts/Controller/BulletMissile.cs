/*
 * Fires a missile along an arc from the tower to the target, then explodes, deals damage and
 * removes itself after a short delay. Two animation curves split the path: curveXZ sets horizontal
 * progress and curveY sets height, each evaluated against the same normalized time. Each frame the
 * missile faces a point 0.1 s further along the same curves. After impact the mesh is hidden, and
 * OnEnable shows it again whenever the object is enabled.
 */
using UnityEngine;

public class BulletMissile : Bullet
{
    public AnimationCurve curveXZ;
    public AnimationCurve curveY;
    public MeshRenderer meshRenderer;

    /// <summary>
    /// Re-shows the mesh that the previous impact hid.
    /// </summary>
    void OnEnable()
    {
        if (meshRenderer != null)
            meshRenderer.enabled = true;
    }

    public override System.Collections.IEnumerator ShotBulletCoroutine()
    {
        GameSceneSound.Instance.PlaySound(EGameSceneSound.ShotMissile);
        float bulletMoveTime = 0.8f;
        gameObject.transform.parent = SceneSingleton<BlockManager>.Instance.blockParent.transform;
        gameObject.transform.localScale = Vector3.one;

        if (shotData.tower.attackStartPoint != null)
            gameObject.transform.position = shotData.tower.attackStartPoint.transform.position;
        else
            gameObject.transform.position = shotData.tower.gameObject.transform.position;

        var delta = (shotData.target.characterModelBody.transform.position - gameObject.transform.position);
        float accumTime = 0.0f;
        // Flight time comes from the straight-line distance at launch, not the length of the arc.
        // For example, 8 units at speed 10 gives 0.8 s whatever shape the curves give.
        float maxTime = (delta.magnitude) / bulletSpeed;

        Vector3 startPos = gameObject.transform.position;
        Vector3 targetPos = Vector3.zero;

        transform.forward = Vector3.up;

        Vector3 lastPos = transform.position;

        float nextAccumTime = 0.0f;
        meshRenderer.enabled = true;

        while (accumTime < maxTime)
        {
            accumTime += Time.deltaTime;
            // Lookahead time used only to aim the missile. It runs 0.1 s ahead, so nt can exceed 1
            // near the end and reads the curves past their last key.
            nextAccumTime = accumTime + 0.1f;

            float ct = accumTime / maxTime;
            float nt = nextAccumTime / maxTime;

            float ty1 = curveY.Evaluate(ct);
            float ty2 = curveY.Evaluate(nt);

            float txz1 = curveXZ.Evaluate(ct);
            float txz2 = curveXZ.Evaluate(nt);

            targetPos = shotData.target.characterModel.transform.position;

            // LerpUnclamped lets curve values outside 0..1 carry the point past the start or the
            // target, which is how the curves shape the arc. The path uses characterModel, while
            // the explosion at impact uses characterModelBody.
            Vector3 posxz = Vector3.LerpUnclamped(startPos, targetPos, txz1);
            Vector3 posy = Vector3.LerpUnclamped(startPos, targetPos, ty1);

            Vector3 nPosxz = Vector3.LerpUnclamped(startPos, targetPos, txz2);
            Vector3 nposy = Vector3.LerpUnclamped(startPos, targetPos, ty2);


            // Merges the two curves: x and z come from the horizontal curve and y from the
            // vertical one, for both the current point and the lookahead point.
            posxz.y = posy.y;
            nPosxz.y = nposy.y;

            this.transform.position = posxz;

            this.transform.forward = (this.transform.position - lastPos);
            lastPos = this.transform.position;
            // Final facing for the frame is along the path toward the lookahead point.
            this.transform.forward = (nPosxz - posxz);


            yield return null;
        }

        SceneSingleton<EffectManager>.Instance.MissileExplosionEffect(shotData.target.characterModelBody.transform.position);
        MakeDamage();

        // The object stays alive for 0.5 s after impact with its mesh hidden and pointing down
        // before it is released.
        if (meshRenderer != null)
            meshRenderer.enabled = false;
        this.transform.forward = Vector3.down;

        yield return new WaitForSeconds(0.5f);
        DestoryBullet();
    }
}

/*
 * Moves an axe projectile from the firing tower toward its target, re-aiming at the target's body
 * every frame. On arrival it hides the axe, plays a hit effect, applies damage, and removes itself
 * after half a second. The trail's starting local position is saved in Awake and put back on
 * enable and disable. This undoes the pinning that TrailCoroutine applies after impact.
 */
using UnityEngine;
using System.Collections;

public class BulletAxe : Bullet {
	public TrailRenderer trail;
	public Animator animator;
	public MeshRenderer meshRenderer;

	private Vector3 trailOriginPosition = Vector3.zero;

	void Awake()
	{
		base.Awake ();

		trailOriginPosition = this.trail.transform.localPosition;
	}

	void OnEnable()
	{
		this.trail.transform.localPosition = this.trailOriginPosition;
	}

	void OnDisable()
	{
		this.trail.transform.localPosition = this.trailOriginPosition;
	}
	
	/// <summary>
	/// Holds the trail at one world position every frame, so it stays at the impact point while the
	/// rest of the hidden axe is removed.
	/// </summary>
	private IEnumerator TrailCoroutine(object obj)
	{
		Vector3 pos = (Vector3)obj;

		while (true)
		{
			this.trail.transform.position = pos;
			yield return null;
		}
	}

	public override IEnumerator ShotBulletCoroutine ()
	{
		GameSceneSound.Instance.PlaySound (EGameSceneSound.ShotAxe);

		this.gameObject.transform.parent = SceneSingleton<BlockManager>.Instance.blockParent.transform;
		this.gameObject.transform.localScale = Vector3.one;
		
		if (this.shotData.tower.attackStartPoint != null)
		{
			this.gameObject.transform.position = this.shotData.tower.attackStartPoint.transform.position;
		}
		else
		{
			this.gameObject.transform.position = this.shotData.tower.gameObject.transform.position;
		}

		Vector3 delta = shotData.target.characterModelBody.transform.position - this.gameObject.transform.position;
		this.gameObject.transform.forward = delta.normalized;
		
		// Flight time is fixed from the starting distance: 6 units at bulletSpeed 12 gives 0.5 s.
		// If the target moves, the axe still arrives in that time because the lerp end point is
		// re-read every frame. Vector3.Lerp clamps t, so an overshooting final frame lands exactly
		// on the target.
		float maxTime = delta.magnitude / bulletSpeed;
		float accumTime = 0;
		
		Vector3 startPos = this.gameObject.transform.position;
		Vector3 targetPos = Vector3.zero;

		this.meshRenderer.enabled = true;
		this.animator.enabled = true;
		
		while (accumTime < maxTime)
		{
			accumTime += Time.deltaTime;
			float t = accumTime / maxTime;
			
			targetPos = shotData.target.characterModelBody.transform.position;
			Vector3 pos = Vector3.Lerp(startPos, targetPos, t);
			this.transform.position = pos;
			this.transform.forward = targetPos - startPos;
			
			yield return null;
		}

		this.meshRenderer.enabled = false;
		this.animator.enabled = false;
		SceneSingleton<EffectManager>.Instance.BulletDamageEffect(this.transform.position);

		// Pins the trail where the hit happened, so it fades there rather than following the
		// object.
		this.StartCoroutine ("TrailCoroutine", this.trail.transform.position);
		
		MakeDamage();
		
		yield return new WaitForSeconds (0.5f);

		this.trail.Clear ();
		DestoryBullet();
	}
}

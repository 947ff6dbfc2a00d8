/*
 * Links a zombie's movement to its Animator. Each frame it measures how far the zombie moved,
 * feeds that speed to the animator and turns the zombie to face its movement. It also receives
 * animation events from a ZombieAnimationEvent on the animator's object. On the attack event it
 * posts a notification carrying the zombie, which the camera uses to shake for giants, and spawns
 * dust at each assigned hand.
 */
using UnityEngine;
using System.Collections.Generic;

public class ZombieAnimationController : MonoBehaviour, IZombieAnimationEvent
{
    public Animator animator;
    public GameObject rightHand;
    public GameObject leftHand;

    public Vector3 lastPosition = new Vector3(); 
    public Vector3 deltaPosition = new Vector3(); 
    public float velocity = 0.0f;
    public float speedMultiplier = 1.0f;
    public float moveSpeed = 1.0f;

    void Awake()
    {
        if(animator == null)
        {
            // Falls back to the first Animator on this object or its children when none is
            // assigned.
            animator = gameObject.GetComponentInChildren(typeof(Animator)) as Animator;
        }

        if(animator != null)
        {
            ZombieAnimationEvent zae = animator.GetComponent<ZombieAnimationEvent>();
            if(zae != null)
            {
                zae.AddAnimationEventListener(this);
            }
        }
    }
    void OnEnable()
    {
        // Resets the reference point so the first frame after enabling does not count a jump as
        // movement.
        lastPosition = transform.position;
    }

    void Update()
    {
        deltaPosition = transform.position - lastPosition;

        velocity = deltaPosition.magnitude;
        lastPosition = transform.position;
        // Velocity is distance per frame, not per second, scaled by speedMultiplier. For example,
        // 0.05 units in a frame at multiplier 2 gives 0.1.
        velocity = velocity * speedMultiplier;
        
        animator.SetFloat("velocity", velocity);

        // Only turns when the zombie moved, because a zero delta has no direction to face.
        if(velocity > 0.0f)
        {
            transform.forward = deltaPosition;
        }
    }

	public void AddAnimationEffect()
	{
	}

    public void DeadAnimationEnded()
    {
    }

    public void Attack()
    {
        Dictionary<string, System.Object> userInfo = new Dictionary<string, System.Object>();
		// Zombie can be null if the component is absent; the camera's handler then does nothing.
		Zombie zombie = this.gameObject.GetComponent<Zombie>();
		userInfo.Add("zombie", zombie);
        SceneSingleton<NotificationCenter>.Instance.PostNotification(Message.ZombieAnimationController_Attack, userInfo);

        if(rightHand != null)
        {
            SceneSingleton<EffectManager>.Instance.ZombieBlockDustEffect(rightHand.transform.position);
        }

        if (leftHand != null)
        {
            SceneSingleton<EffectManager>.Instance.ZombieBlockDustEffect(leftHand.transform.position);
        }
    }
}

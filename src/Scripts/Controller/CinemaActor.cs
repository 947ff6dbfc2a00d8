/*
 * Plays a scripted walk for a giant zombie along the child transforms of a waypoint object,
 * starting when this component is enabled. The zombie is placed on the first child, then tweened
 * to each following child in order at its controller's moveSpeed. It pauses to play an attack at
 * children whose names contain "[Attack]". The waypoint object is hidden but its children's
 * positions are still read.
 */
using UnityEngine;
using System.Collections;

public class CinemaActor : MonoBehaviour
{
    public Zombie giantZombie;
    public GameObject waypoint;

    void OnEnable()
    {
        waypoint.SetActive(false);
        StartCoroutine(CinemaCoroutine());
    }

    /// <summary>
    /// Travel time = distance / speed. For example, 6 units at moveSpeed 2 takes 3 s.
    /// </summary>
    float GetTime(Vector3 startPos, Vector3 targetPos, float moveSpeed)
    {
        float dist = Vector3.Distance(targetPos, startPos);
        
        return dist / moveSpeed;
    }

    System.Collections.IEnumerator DestroyBuildingCoroutine()
    {
        ZombieAnimationController zAniController = giantZombie.GetComponent<ZombieAnimationController>();
        TransformBehaviour tb = TransformBehaviour.GetTransformBehaviour(giantZombie.gameObject);

        Transform target = waypoint.transform.GetChild(0);
        giantZombie.transform.position = target.position;
        // One frame at the start position before the first move begins.
        yield return null;

        for(int i = 1; i < waypoint.transform.childCount; i++)
        {
            target = waypoint.transform.GetChild(i);
            float aniTime = GetTime(giantZombie.transform.position, target.position, zAniController.moveSpeed);
            tb.PlayAnimation<Vector3>(tb.moveWorldFunc, new TransformData<Vector3>(giantZombie.transform.position, target.position, aniTime));
            // Waits the same time the tween takes, so each leg finishes before the next is
            // started.
            yield return new WaitForSeconds(aniTime);

            if(target.name.Contains("[Attack]"))
            {
                giantZombie.animator.Play("Attack");
                // Holds for 1.5 s at an attack waypoint before moving on.
                yield return new WaitForSeconds(1.5f);
            }

        }
    }

	System.Collections.IEnumerator CinemaCoroutine()
    {
        ZombieAnimationController zAniController = giantZombie.GetComponent<ZombieAnimationController>();
        TransformBehaviour tb = TransformBehaviour.GetTransformBehaviour(giantZombie.gameObject);

        yield return StartCoroutine(DestroyBuildingCoroutine());
	}
}

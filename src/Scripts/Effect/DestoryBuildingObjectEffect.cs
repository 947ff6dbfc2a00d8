/*
 * Plays the "Attack" state on the assigned animator when PlayEffect is called, and does nothing if
 * no animator is set.
 */
using UnityEngine;

public class DestoryBuildingObjectEffect : MonoBehaviour
{
    public int value;
    public Animator animator;

	void Start ()
    {
	
	}
	
	void Update () {
	
	}

    public void PlayEffect()
    {
        if (animator != null)
        {
            animator.Play("Attack");
        }


    }
}

/*
 * Moves a trail-drawing object along the current wave's zombie path as a preview, then repeats.
 * Each pass clears the trail, waits a frame, finds the path object named by the wave data, moves
 * leg by leg between consecutive children at speed units per second, pauses 1 s and starts a fresh
 * pass. A missing wave or path ends the loop until the object is enabled again.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class ZombieWaveArrowTrail : TransformBehaviour
{
	public float speed = 1.0f;

	// Use this for initialization
	void Awake () 
	{
		base.Awake();
	}
	
	void OnEnable() 
	{
		StartCoroutine(MoveCoroutine());
	}
	private IEnumerator MoveCoroutine()
	{
		TrailRenderer tr = gameObject.GetComponent<TrailRenderer>();
		tr.Clear();
		yield return null;
		ZombieWaveData zombieWaveData = SceneSingleton<GameManager>.Instance.GetCurrentZombieWaveData();
		if(zombieWaveData == null)
		{
			yield break;

		}
		GameObject zombieWay = GameObject.Find(zombieWaveData.ZombieWay);
		if(zombieWay == null)
		{
			yield break;
		}
		
		for(int i = 0 ; i < zombieWay.transform.childCount - 1; i++)
		{
			
			Transform currentTransform = zombieWay.transform.GetChild(i);
			Transform nextTransform = zombieWay.transform.GetChild(i+1);
			
			Vector3 startPos = currentTransform.transform.position;
			Vector3 targetPos = nextTransform.transform.position;
			
			float distant = Vector3.Distance(startPos, targetPos);
			// A 3-unit leg at speed 1.5 takes 2 s, and the loop waits that long before starting
			// the next leg.
			float time = distant / speed;
			StartCoroutine(moveWorldFunc.Method.Name, new TransformData<Vector3>(startPos, targetPos, time));
			yield return new WaitForSeconds(time);
		}
		yield return new WaitForSeconds(1.0f);
		StartCoroutine(MoveCoroutine());
					
	}
}

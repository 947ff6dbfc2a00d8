/*
 * Drives a truck along named waypoint paths and keeps its animator, heading and particles in step
 * with the motion. Every instance joins a static list, and only the truck at its head runs MoveIn,
 * which follows TruckMoveIn and then TruckMoveBack; MoveOut follows TruckMoveOut and moves the
 * truck to the list's end so the next one leads. Notices run the cycle: the timer brings a resting
 * truck in near the end of the countdown, wave start opens its doors, and wave finish sends it
 * out. Update derives speed and direction from per-frame displacement.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class ZombieTruck : MonoBehaviour 
{
	/// <summary>
	/// Shared by all trucks in the scene; its order decides which truck answers MoveIn. Awake
	/// appends, OnDestroy removes.
	/// </summary>
	private static List<ZombieTruck> zombieTruckList = new List<ZombieTruck>();

	public Animator animator;
	public List<ParticleSystem >particles;

	public Vector3 lastPosition;
	public Vector3 deltaPosition;
	public Vector3 lastDeltaPosition;
	public float velocity;
	public float lastVelocity;
	/// <summary>
	/// Set at the start of MoveInCoroutine and cleared only after MoveOutCoroutine finishes its
	/// path, so it stays true while the truck is arriving, parked or leaving.
	/// </summary>
	private bool isTruckMoved;
	private TransformBehaviour tb;
	public TransformMethod tm;
	public bool canRotate = true;
	public float tRotationScale = 0.1f;
	/// <summary>
	/// World units per second; each waypoint leg lasts its length divided by this, so a 4.2-unit
	/// leg takes 2 s.
	/// </summary>
	private float truckSpeed = 2.1f;

	
	void Awake()
	{
		zombieTruckList.Add(this);
		if(SceneSingleton<NotificationCenter>.Instance != null)
		{
			NotificationCenter notificationCenter = SceneSingleton<NotificationCenter>.Instance;
			notificationCenter.AddObserver(On_ZombiekManager_ZombieWave_Start, Message.ZombieManager_ZombieWave_Start);
			notificationCenter.AddObserver(On_ZombiekManager_ZombieWave_Finish, Message.ZombieManager_ZombieWave_Finish);

			notificationCenter.AddObserver(On_GameManager_UpdateTimer, Message.GameManager_UpdateTimer);
		}	
		
		tb = TransformBehaviour.GetTransformBehaviour(gameObject);
	}
	
	
	void OnEnable()
	{
		// Resetting lastPosition keeps the first frame after re-enabling from reading a large jump
		// as speed.
		lastPosition = transform.position;	
		MoveIn();
	}
	
	void OnDestroy () 
	{
		zombieTruckList.Remove(this);
		if(SceneSingleton<NotificationCenter>.Instance != null)
		{
			NotificationCenter notificationCenter = SceneSingleton<NotificationCenter>.Instance;
			notificationCenter.RemoveObserver(On_ZombiekManager_ZombieWave_Start);
			notificationCenter.RemoveObserver(On_ZombiekManager_ZombieWave_Finish);
			notificationCenter.RemoveObserver(On_GameManager_UpdateTimer);
		}
	}
	
	// Update is called once per frame
	void Update () 
	{
		// Velocity is the distance moved since the last frame, not per second, and it feeds the
		// animator's MoveSpeed.
		deltaPosition = transform.position - lastPosition;
		velocity = deltaPosition.magnitude;
		lastPosition = transform.position;
		lastVelocity = velocity;
		// Normalizing a zero displacement leaves a zero vector, which the magnitude check below
		// uses to skip turning while standing still.
		deltaPosition.Normalize();
		
		// A turn starts only when the direction changes, and the running look-forward coroutine is
		// stopped by name first so two turns never run at once.
		if(deltaPosition.magnitude > 0 && canRotate && lastDeltaPosition != deltaPosition)
		{
			tb.StopCoroutine(tb.lookForwardFunc.Method.Name);
			tb.PlayAnimation(tb.lookForwardFunc, new TransformData<Vector3>(transform.forward, deltaPosition, tRotationScale, tm));
			lastDeltaPosition = deltaPosition;
		}

		animator.SetFloat("MoveSpeed", velocity);
	}	
	
	public void MoveIn()
	{
		// Only the head of the shared list moves in; any other truck ignores the call.
		if(zombieTruckList[0] != this)
		{
			return;
		}
		StartCoroutine(new System.Func<IEnumerator>(MoveInCoroutine).Method.Name);
	}
	
	public void MoveOut()
	{
		StartCoroutine(new System.Func<IEnumerator>(MoveOutCoroutine).Method.Name);
	}

	public void OpenDoor(bool door)
	{
		animator.SetBool("OpenDoors", door);
	}
	
	private void SetParticleEmittion(bool enable)
	{
		foreach(ParticleSystem ps in particles)
		{
			ParticleSystem.EmissionModule em = ps.emission;
			em.enabled = enable;
		}
	}
	
	private IEnumerator MoveInCoroutine()
	{
		isTruckMoved = true;
		// isTruckMoved is set before this one-frame wait, so a timer notice in that frame cannot
		// start MoveIn a second time.
		yield return null;
		
		
		canRotate = true;
		OpenDoor(false);
		
		MoveWay moveIn = MoveWay.Get("TruckMoveIn");
		MoveWay moveBack = MoveWay.Get("TruckMoveBack");
		// A missing path ends the entry early while isTruckMoved stays true.
		if(moveIn == null)
		{
			yield break;
		}
		if(moveBack == null)
		{
			yield break;
		}
		System.Func<object, IEnumerator> moveWayFunc = MoveWayCoroutine;
		// Yielding on the started coroutine waits until the whole path is driven; rotation is then
		// switched off for the back-up path so Update does not turn the truck toward its reverse
		// motion.
		yield return StartCoroutine(moveWayFunc.Method.Name, moveIn);
		canRotate = false; 
		yield return new WaitForSeconds(0.2f);
		
		yield return StartCoroutine(moveWayFunc.Method.Name, moveBack);
		canRotate = true;
	}
	
	private IEnumerator MoveOutCoroutine()
	{
		
		MoveWay moveWay = MoveWay.Get("TruckMoveOut");
		// Moves this truck from the head to the end of the list, making the next truck the one
		// MoveIn will accept.
		if(zombieTruckList[0] == this)
		{
			zombieTruckList.RemoveAt(0);
			zombieTruckList.Add(this);
		}
		OpenDoor(false);
		if(moveWay == null)
		{
			yield break;
		}
		yield return new WaitForSeconds(0.5f);
		System.Func<object, IEnumerator> moveWayFunc = MoveWayCoroutine;
		yield return StartCoroutine(moveWayFunc.Method.Name, moveWay);
		// Cleared only after the path is driven, so the timer cannot call MoveIn while the truck
		// is still leaving.
		isTruckMoved = false;
		
	}	
	
	/// <summary>
	/// Takes object so it can be started by name with a single argument. Plays one linear move per
	/// leg between consecutive children of the path object and waits out each leg before the next,
	/// so n children give n-1 legs; particles emit only during the drive.
	/// </summary>
	private IEnumerator MoveWayCoroutine(object obj)
	{
		MoveWay truckWay = (MoveWay)obj;
		TransformBehaviour tb = TransformBehaviour.GetTransformBehaviour(gameObject);
		if(truckWay == null)
		{
			Debug.LogError("truckWay == null  ");
			yield break;
		}
		GameObject way = truckWay.gameObject;
		SetParticleEmittion(true);
		
		for(int i = 0 ; i < way.transform.childCount - 1; i++)
		{
			Transform currentTransform = way.transform.GetChild(i);
			Transform nextTransform = way.transform.GetChild(i+1);
			
			Vector3 distanceVector = nextTransform.position - currentTransform.position;
			float moveTime = distanceVector.magnitude / truckSpeed;	
			
			TransformData<Vector3> trasformData = TransformData<Vector3>.Init(currentTransform.position, nextTransform.position, moveTime, TransformMethod.Linear);
			tb.PlayAnimation(tb.moveWorldFunc, trasformData);
			
			float accumTime = 0;
			while(accumTime < moveTime)
			{
				// Time is scaled by TimeScale, so a TimeScale of 0.5 doubles each leg's wait.
				accumTime += Time.deltaTime * tb.TimeScale;
				yield return null;
			}
		}
		SetParticleEmittion(false);
	}

	#region callback
	
	private void On_ZombiekManager_ZombieWave_Start(Notification notification)
	{
		if(isTruckMoved)
		{
			OpenDoor(true);
		}
	}
	
	private void On_ZombiekManager_ZombieWave_Finish(Notification notification)
	{
		if(isTruckMoved)
		{
			MoveOut();
		}
	}
	private void On_GameManager_UpdateTimer(Notification notification)
	{
		// remainTime arrives as a boxed int; at 5 or less a resting truck is brought in.
		int remainTime = (int)notification.userInfo["remainTime"];
		if(remainTime <= 5.0f)
		{
			if(!isTruckMoved)
			{
				MoveIn();
			}
		
		}
	}
	
	#endregion callback
	
}

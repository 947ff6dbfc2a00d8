/*
 * Drives the scene camera. It follows a set of targets by tweening the cameraMove object, shakes
 * on notifications, and zooms the orthographic size, including a slow-motion zoom on one target.
 * At Reset it grows the largest zoom-out size until every ZombieMoveWay point is inside the right
 * edge of the view. The follow list, the target zoom size and the saved time scale are shared by
 * the coroutines, so Reset stops all of them before restarting the fit and the follow loop. width
 * and height convert viewport coordinates into UI units centred on the screen, and the follow
 * logic and outside callers both use them.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class CameraEffectController : SceneSingleton<CameraEffectController> {
    public UIRoot       uiRoot;
    public UIPanel      uiPanel;
    public GameObject   cameraMove;
    public Camera       camera;
    public List<GameObject> cameraFollowTargetList;

    public float width = 0.0f;
    public float height = 0.0f;

    /// <summary>
    /// Static limits on the orthographic size; FindMaxCameraScale overwrites the maximum with its
    /// fitted size, and that value remains for later instances.
    /// </summary>
    static public float minOrthographicSize = 3.6f;
    static public float maxOrthographicSize = 6.0f;

    bool screenShotMode = false;

    public GameObject cameraBoundaryObjectLeft;
    public GameObject cameraBoundaryObjectRight;
    public GameObject cameraBoundaryObjectTop;
    public GameObject cameraBoundaryObjectBottom;

	public float orghographicTargetSize = 6.0f;
	public float zoomInTime = 1.0f;
    /// <summary>
    /// Time scale to restore after a slow-motion zoom; ZoomInCoroutine records it only when the
    /// current scale is at least 1.
    /// </summary>
    float originTimeScale = 1.0f;

	void Awake()
	{
        // Shakes are only wired up when a NotificationCenter exists in the scene.
        if(SceneSingleton<NotificationCenter>.Instance != null)
        {
            NotificationCenter.Observer observer = On_ZombieAnimationControll_Attack;
            SceneSingleton<NotificationCenter>.Instance.AddObserver(observer, Message.ZombieAnimationController_Attack);

            observer = On_Bullet_MakeDamage;
            SceneSingleton<NotificationCenter>.Instance.AddObserver(observer, Message.Bullet_MakeDamage);
        }
        
        // UI size in UI units: height is the UIRoot's active height and width is height times the
        // camera aspect. For example, 720 at 16:9 gives 1280.
        width = camera.aspect;
        height = uiRoot.activeHeight;
        width = height * width;

        Reset();
	}

    void OnDestroy()
    {
        if (SceneSingleton<NotificationCenter>.Instance != null)
        {
            SceneSingleton<NotificationCenter>.Instance.RemoveObserver(On_ZombieAnimationControll_Attack);
            SceneSingleton<NotificationCenter>.Instance.RemoveObserver(On_Bullet_MakeDamage);
        }
    }

    /// <summary>
    /// Returns the camera to a neutral state and restarts its loops. All running coroutines are
    /// stopped first, so only one follow loop and one fit run afterward.
    /// </summary>
    public void Reset()
    {
        TransformBehaviour tb = TransformBehaviour.GetTransformBehaviour(cameraMove);
        tb.StopAllCoroutines();
        StopAllCoroutines();
        // 0.1 is exactly the value ZoomInCoroutine sets, so this restores the time scale if a
        // slow-motion zoom was interrupted.
        if (Time.timeScale == 0.1f)
        {
            Time.timeScale = originTimeScale;
        }

        cameraFollowTargetList.Clear();
        screenShotMode = false;

        System.Func<System.Collections.IEnumerator> func = FindMaxCameraScale;
        StopCoroutine(func.Method.Name);
        StartCoroutine(func.Method.Name);

        // Started from an enumerator rather than by name, so only StopAllCoroutines (as in Reset)
        // can stop it.
        StartCoroutine(FollowTargetCoroutine());
    }

	/// <summary>
	/// Restarts the shake by name, so a new shake replaces one already running instead of stacking.
	/// </summary>
	public void Shake(float distance)
	{
		System.Func<object, System.Collections.IEnumerator> func = ShakeCoroutine;
		StopCoroutine(func.Method.Name);
		StartCoroutine(func.Method.Name, distance);
	}

	/// <summary>
	/// Null targets and duplicates are ignored here; AddTarget and ZoomInTarget add without these
	/// checks.
	/// </summary>
	public void AddFollow(GameObject target)
	{
        if(target == null)
        {
            return;
        }

        if(cameraFollowTargetList.Contains(target) == false)
        {
		    cameraFollowTargetList.Add(target);
        }
	}

	public void RemoveFollow(GameObject target)
	{
        if(cameraFollowTargetList.Contains(target))
        {
		    cameraFollowTargetList.Remove(target);
        }
	}

	public void ZoomIn()
	{
		orghographicTargetSize = minOrthographicSize;
		System.Func<System.Collections.IEnumerator> func = CameraZoomInCoroutine;
		StopCoroutine(func.Method.Name);
		StartCoroutine(func.Method.Name);
	}

	public void ZoomOut()
	{
		orghographicTargetSize = maxOrthographicSize;
		System.Func<System.Collections.IEnumerator> func = CameraZoomInCoroutine;
		StopCoroutine(func.Method.Name);
		StartCoroutine(func.Method.Name);	
	}

    /// <summary>
    /// Adds the target (duplicates allowed) and restarts the slow-motion zoom; the follow loop then
    /// pulls the camera toward it.
    /// </summary>
    public void ZoomInTarget(GameObject target)
    {
        cameraFollowTargetList.Add(target);
        System.Func<System.Collections.IEnumerator> func = ZoomInCoroutine;
        StopCoroutine(func.Method.Name);
        StartCoroutine(func.Method.Name);	
    }

    public void AddTarget(GameObject target)
    {
        cameraFollowTargetList.Add(target);
    }

    public void ClearTarget()
    {
        cameraFollowTargetList.Clear();
    }

    public void SetScreenShotMode(bool screenShotMode)
    {
        this.screenShotMode = screenShotMode;
    }

    public bool IsScreenShotMode()
    {
        return screenShotMode;
    }

    /// <summary>
    /// Converts a world position to UI units with the origin at the screen centre. Example at
    /// 1280x720: viewport (0.75, 0.5) becomes (960, 360), then (320, 0).
    /// </summary>
    public Vector3 GetUICameraPosition(GameObject go)
    {
        var pos = camera.WorldToViewportPoint(go.transform.position);
        pos.x = pos.x * width;
        pos.y = pos.y * height;
        pos.x = pos.x - width / 2;
        pos.y = pos.y - height / 2;
        pos.z = 0;

        return pos;
    }

    public Vector3 GetUICameraPositionFromWorldPoistion(Vector3 wPosition)
    {
        var pos = camera.WorldToViewportPoint(wPosition);
        pos.x = pos.x * width;
        pos.y = pos.y * height;
        pos.x = pos.x - width / 2;
        pos.y = pos.y - height / 2;
        pos.z = 0;

        return pos;
    }
	/// <summary>
	/// Only zombies whose name contains "Giant" shake the camera, with a strength of 80.
	/// </summary>
	void On_ZombieAnimationControll_Attack(Notification notification)
	{
		var zombie = (Zombie)notification.userInfo["zombie"];
		if (zombie != null)
		{
			if (zombie.name.Contains("Giant"))
				Shake(80);
		}
	}

    /// <summary>
    /// Expects the keys bullet, shotData, damage and isCritical; damage must be a boxed float and
    /// isCritical a boxed bool, because the unboxing casts need exact types. Critical hits shake
    /// with a strength of 30.
    /// </summary>
    void On_Bullet_MakeDamage(Notification notification)
    {
        var bullet = (Bullet)notification.userInfo["bullet"];
        var shotData = (BulletShotData)notification.userInfo["shotData"];
        var damage = (float)notification.userInfo["damage"];
        var isCritical = (bool)notification.userInfo["isCritical"];

		if (isCritical)
		{
			Shake (30);
		}

        if(shotData.target.HP <= damage)
        {
        }
    }
    
	/// <summary>
	/// Each step bounces this object's local position (not cameraMove) toward a random direction in
	/// the x/y plane at the current strength, then lowers the strength by 10. For example, 30 gives
	/// three steps (30, 20, 10) of 0.1 s each, and 80 gives eight.
	/// </summary>
	System.Collections.IEnumerator ShakeCoroutine(object obj)
	{
        TransformBehaviour tb = TransformBehaviour.GetTransformBehaviour(this.gameObject);
		tb.ignoreTimeScale = true;
        float distance = (float)obj;

        while (distance > 0.0f)
        {
            Vector3 dir = new Vector3(Random.Range(-1.0f, 1.0f), Random.Range(-1.0f, 1.0f), 0.0f);
            dir.Normalize();
            dir *= distance;
            
            tb.PlayAnimation<Vector3>(tb.moveLocalFunc, new TransformData<Vector3>(Vector3.zero, dir, 0.1f, TransformMethod.Bounce));
            distance -= 10.0f;
            yield return new WaitForSeconds(0.1f);
        }
	}

	/// <summary>
	/// Every frame, when not in screenshot mode, starts a new 0.5 s move of cameraMove by the
	/// average UI offset of the targets, scaled by the orthographic size. Because the move restarts
	/// each frame, the camera eases continuously toward the group. An empty list eases back to the
	/// origin. In screenshot mode the loop only waits.
	/// </summary>
	System.Collections.IEnumerator FollowTargetCoroutine()
	{
        TransformBehaviour tb = TransformBehaviour.GetTransformBehaviour(cameraMove);
		tb.ignoreTimeScale = true;
        Vector3 lastPos = Vector3.zero;
        int lastCount = 0;

		while(true)
		{
            if (screenShotMode == false)
            {
			    if(cameraFollowTargetList.Count > 0)
			    {
				    Vector3 pos = Vector3.zero;
				    for(int i = 0; i < cameraFollowTargetList.Count; i++)
				    {
                        if(cameraFollowTargetList[i] != null)
				            pos += GetUICameraPosition(cameraFollowTargetList[i]);
				    }
                    
				    // Null entries add nothing to the sum but are still counted in this divisor.
				    pos /= cameraFollowTargetList.Count;
                    pos *= camera.orthographicSize;

                    tb.StopCoroutine(tb.moveLocalFunc.Method.Name);
                    tb.PlayAnimation<Vector3>(tb.moveLocalFunc, new TransformData<Vector3>(tb.transform.localPosition, tb.transform.localPosition + pos, 0.5f));
			    }
			    else
			    {
                    tb.StopCoroutine(tb.moveLocalFunc.Method.Name);
                    tb.PlayAnimation<Vector3>(tb.moveLocalFunc, new TransformData<Vector3>(tb.transform.localPosition, Vector3.zero, 0.5f));
			    }
                lastCount = cameraFollowTargetList.Count;
            }
            else
            {
                yield return null;
            }
            yield return null;
		}
	}


	/// <summary>
	/// Tweens orthographicSize from its current value to orghographicTargetSize over zoomInTime,
	/// advancing by deltaTime times the TransformBehaviour's TimeScale, and then snaps to the exact
	/// target.
	/// </summary>
	System.Collections.IEnumerator CameraZoomInCoroutine()
	{
		TransformBehaviour tb = TransformBehaviour.GetTransformBehaviour(cameraMove);
		tb.ignoreTimeScale = true;
        float startSize = camera.orthographicSize;
		float targetSize = orghographicTargetSize;
		float accumTime = 0.0f;
		float aniTime = zoomInTime;

		while(accumTime < aniTime)
		{
            accumTime += Time.deltaTime * tb.TimeScale;
			camera.orthographicSize = Mathf.LerpUnclamped(startSize, targetSize, accumTime / aniTime);
        
			yield return null;
		}
		camera.orthographicSize = targetSize;
    }

    System.Collections.IEnumerator ZoomInCoroutine()
    {
        // Saves the scale only when it is normal or faster, so a zoom started during slow motion
        // does not record 0.1 as the value to restore.
        if (Time.timeScale >= 1.0f)
        {
            originTimeScale = Time.timeScale;
        }

        Time.timeScale = 0.1f;
		orghographicTargetSize = minOrthographicSize;
		TransformBehaviour tb = TransformBehaviour.GetTransformBehaviour(cameraMove);
		tb.ignoreTimeScale = true;
		yield return StartCoroutine(CameraZoomInCoroutine());
		// WaitForSeconds runs on scaled time, so multiplying by the 0.1 scale gives about 1 real
		// second of hold; the later 0.5 wait gives about 0.5 real seconds.
		yield return new WaitForSeconds(1.0f * Time.timeScale);

		cameraFollowTargetList.Clear();
		orghographicTargetSize = maxOrthographicSize;
		yield return StartCoroutine(CameraZoomInCoroutine());
        yield return new WaitForSeconds(0.5f * Time.timeScale);
        Time.timeScale = originTimeScale;
    }

    /// <summary>
    /// Fits the largest zoom-out size. Starting from maxOrthographicSize with cameraMove centred,
    /// it drops every point not under a ZombieMoveWay, along with any point already left of
    /// viewport x 0.99. If any point remains, the size grows by 0.1 and the remaining points are
    /// checked again. The whole search runs in one frame, checks only the right edge, and never
    /// shrinks below the starting size. No points means the size stays at the maximum.
    /// </summary>
    System.Collections.IEnumerator FindMaxCameraScale()
    {
        // Waits one frame before reading the move-way registry.
        yield return null;
        List<GameObject> list = MoveWay.GetAllPoints();
        cameraMove.transform.localPosition = Vector3.zero;

        float size = maxOrthographicSize;
        camera.orthographicSize = size;
        while(true)
        {
            for(int i = 0; i < list.Count; i++)
            {
                var obj = list[i];
                if(!obj.transform.parent.name.Contains("ZombieMoveWay"))
                {
                    list.Remove(obj);
                    // Removing the item shifts the list left, so the index is stepped back to
                    // check the element that moved into this slot.
                    i--;
                    continue;
                }

                var p = camera.WorldToViewportPoint(obj.transform.position);
                if (p.x < 0.99f)
                {
                    list.Remove(obj);
                    i--;
                }
            }

            if(list.Count > 0)
            {
                size += 0.1f;
                camera.orthographicSize = size;
                continue;
            }
            else
            {
                break;
            }
        }

        camera.orthographicSize = size;
        maxOrthographicSize = size;
        orghographicTargetSize = size;
        yield break;
    }

};

/*
 * Pans and zooms the main camera while CameraEffectController is in screenshot mode. A two-finger
 * pinch changes the orthographic size, a one-finger drag moves the camera, and a fling keeps it
 * sliding with friction. dStatus records which phase is running and gates which handler Update
 * calls. Every move is clamped to left, right, top and bottom limits derived from four boundary
 * objects and the zoom. After a pinch the limits are recomputed and the camera is animated back
 * inside them, and input is ignored until that animation ends.
 */
using System.Collections;
using UnityEngine;

public class ScreenShotCameraController : MonoBehaviour
{
  /// <summary>
  /// Stopped is idle, Touched is a drag in progress, Released is the fling slide, Animating is the
  /// snap-back after a pinch, and Pinch is two fingers down.
  /// </summary>
  enum EDragStatus
  {
    Stopped = 0,
    Released,
    Touched,
    Animating,
    Pinch
  }

  /// <summary>
  /// Starts at Stopped, the enum's zero value.
  /// </summary>
  private EDragStatus dStatus;

  /// <summary>
  /// World units of orthographic size added per pixel the pinch distance shrinks.
  /// </summary>
  public float orthoZoomSpeed = 0.03f;
  
  private Vector3 prevDirection;
  private Vector3 originPosition;
  private Vector3 prevTouchedPosition;
  private Vector3 touchedPosition;
  /// <summary>
  /// Real seconds since the drag began or last changed direction; the fling velocity divides by it.
  /// </summary>
  private float draggedTime;
  /// <summary>
  /// Fling speed in screen pixels per second, turned into camera movement each frame in OnRelease.
  /// </summary>
  private Vector3 slideVelocity;
  /// <summary>
  /// Pixels per second removed from the fling speed every second.
  /// </summary>
  private float friction;
  private Camera mainCamera;
  
  [SerializeField]
  private float leftBoundary, rightBoundary, topBoundary, bottomBoundary;

  private Vector3 animationTargetCameraPosition;

  private void Start()
  {
    friction = 300.0f;
    slideVelocity = Vector3.zero;
    
    mainCamera = Camera.main;
    mainCamera.transform.localPosition = Vector3.zero;

    // The camera is zeroed first so the boundary objects are measured with it at its origin; half
    // the screen size is added or taken away so a screen edge, not the center, stops at the
    // boundary, and the result scales with zoom. With a left marker at x -3, width 2 and size 2:
    // (-3 + 0 + 1) * 2 = -4.
    leftBoundary = (SceneSingleton<CameraEffectController>.Instance.GetUICameraPosition(SceneSingleton<CameraEffectController>.Instance.cameraBoundaryObjectLeft).x + mainCamera.transform.localPosition.x + (SceneSingleton<CameraEffectController>.Instance.width * 0.5f)) * mainCamera.orthographicSize;
    rightBoundary = (SceneSingleton<CameraEffectController>.Instance.GetUICameraPosition(SceneSingleton<CameraEffectController>.Instance.cameraBoundaryObjectRight).x + mainCamera.transform.localPosition.x - (SceneSingleton<CameraEffectController>.Instance.width * 0.5f)) * mainCamera.orthographicSize;
    topBoundary = (SceneSingleton<CameraEffectController>.Instance.GetUICameraPosition(SceneSingleton<CameraEffectController>.Instance.cameraBoundaryObjectTop).y + mainCamera.transform.localPosition.y - (SceneSingleton<CameraEffectController>.Instance.height * 0.5f)) * mainCamera.orthographicSize;
    bottomBoundary = (SceneSingleton<CameraEffectController>.Instance.GetUICameraPosition(SceneSingleton<CameraEffectController>.Instance.cameraBoundaryObjectBottom).y + mainCamera.transform.localPosition.y + (SceneSingleton<CameraEffectController>.Instance.height * 0.5f)) * mainCamera.orthographicSize;
  }

  private void Update()
  {
    if (SceneSingleton<CameraEffectController>.Instance.IsScreenShotMode())
    {
      // Touch and mouse input are ignored while the camera animates back within the limits.
      if (dStatus == EDragStatus.Animating) {
        return;
      }
      
      // If there are two touches on the device...
      if (Input.touchCount == 2)
      {
        // Store both touches.
        Touch touchZero = Input.GetTouch(0);
        Touch touchOne = Input.GetTouch(1);

        // Find the position in the previous frame of each touch.
        Vector2 touchZeroPrevPos = touchZero.position - touchZero.deltaPosition;
        Vector2 touchOnePrevPos = touchOne.position - touchOne.deltaPosition;

        // Find the magnitude of the vector (the distance) between the touches in each frame.
        float prevTouchDeltaMag = (touchZeroPrevPos - touchOnePrevPos).magnitude;
        float touchDeltaMag = (touchZero.position - touchOne.position).magnitude;

        // Find the difference in the distances between each frame.
        float deltaMagnitudeDiff = prevTouchDeltaMag - touchDeltaMag;

        // ... change the orthographic size based on the change in distance between the touches.
        mainCamera.orthographicSize += deltaMagnitudeDiff * orthoZoomSpeed;

        // Keep the orthographic size between 1 and 6.
        mainCamera.orthographicSize = Mathf.Max(mainCamera.orthographicSize, 1f);
        mainCamera.orthographicSize = Mathf.Min(mainCamera.orthographicSize, 6f);
        
        // Stays in Pinch while two fingers are down; the first frame without two touches goes to
        // UpdateBoundary.
        dStatus = EDragStatus.Pinch;
      }
      else if (dStatus == EDragStatus.Pinch)
      {
        // A new zoom changes the limits, so they are recomputed once before dragging can resume.
        UpdateBoundary();
      }
      else
      {
        // Single-finger drags are read through the mouse API, which Unity also feeds from the
        // first touch.
        if (Input.GetMouseButtonDown(0))
        {
          OnTouchBegan();
        }

        if (dStatus == EDragStatus.Touched && Input.GetMouseButton(0))
        {
          OnDrag();
        }
        
        if (Input.GetMouseButtonUp(0))
        {
          OnTouchEnded();
        }
        
        // Runs after OnTouchEnded in the same frame, so a fling starts sliding on the frame the
        // finger lifts.
        if (dStatus == EDragStatus.Released)
        {
          OnRelease();
        }
        else if (dStatus == EDragStatus.Animating)
        {
          
        }
      }
    }
  }

  /// <summary>
  /// Recomputes the four limits for the current zoom, then either animates the camera into range or
  /// returns to Stopped.
  /// </summary>
  private void UpdateBoundary()
  {
    Debug.Log("UpdateBoundary!!!");
    
    Vector3 tempCameraPosition = mainCamera.transform.localPosition;

    // The formula is the one used in Start and needs the camera at its origin; its real position
    // is put back right after.
    mainCamera.transform.localPosition = Vector3.zero;
    
    leftBoundary = (SceneSingleton<CameraEffectController>.Instance.GetUICameraPosition(SceneSingleton<CameraEffectController>.Instance.cameraBoundaryObjectLeft).x + mainCamera.transform.localPosition.x + (SceneSingleton<CameraEffectController>.Instance.width * 0.5f)) * mainCamera.orthographicSize;
    rightBoundary = (SceneSingleton<CameraEffectController>.Instance.GetUICameraPosition(SceneSingleton<CameraEffectController>.Instance.cameraBoundaryObjectRight).x + mainCamera.transform.localPosition.x - (SceneSingleton<CameraEffectController>.Instance.width * 0.5f)) * mainCamera.orthographicSize;
    topBoundary = (SceneSingleton<CameraEffectController>.Instance.GetUICameraPosition(SceneSingleton<CameraEffectController>.Instance.cameraBoundaryObjectTop).y + mainCamera.transform.localPosition.y - (SceneSingleton<CameraEffectController>.Instance.height * 0.5f)) * mainCamera.orthographicSize;
    bottomBoundary = (SceneSingleton<CameraEffectController>.Instance.GetUICameraPosition(SceneSingleton<CameraEffectController>.Instance.cameraBoundaryObjectBottom).y + mainCamera.transform.localPosition.y + (SceneSingleton<CameraEffectController>.Instance.height * 0.5f)) * mainCamera.orthographicSize;
    
    mainCamera.transform.localPosition = tempCameraPosition;

    // Each axis is clamped on its own, so only the axes that leave range change in the target.
    Vector3 newPosition = mainCamera.transform.localPosition;
    if (mainCamera.transform.localPosition.x < leftBoundary) newPosition.x = leftBoundary;
    if (mainCamera.transform.localPosition.x > rightBoundary) newPosition.x = rightBoundary;
    if (mainCamera.transform.localPosition.y > topBoundary) newPosition.y = topBoundary;
    if (mainCamera.transform.localPosition.y < bottomBoundary) newPosition.y = bottomBoundary;

    // Leaves Pinch either way: Animating when a move is needed, Stopped when the camera is already
    // inside.
    if (mainCamera.transform.localPosition != newPosition)
    {
      Debug.Log("Need to Animating!!!");
      animationTargetCameraPosition = newPosition;
      dStatus = EDragStatus.Animating;
      StartCoroutine(CameraAnimationCoroutine());
    }
    else
    {
      Debug.Log("Don't need to UpdateBoundary!!!");
      dStatus = EDragStatus.Stopped;
    }
  }
  
  void OnTouchBegan()
  {
    draggedTime = 0.0f;
    // All three points start at the press so the first OnDrag moves nothing and the fling distance
    // is measured from here.
    originPosition = prevTouchedPosition = touchedPosition = Input.mousePosition;
    dStatus = EDragStatus.Touched;
    Debug.Log("OnTouchBegan :: Touch Posistion  => " + touchedPosition);
  }

  void OnDrag()
  {
    draggedTime += Time.unscaledDeltaTime;
    Debug.Log("OnDrag :: Touch Posistion  => " + touchedPosition);

    touchedPosition = Input.mousePosition;
    
    var diff = touchedPosition - prevTouchedPosition;
    
    // The camera moves opposite the finger, and more per pixel when zoomed out: 10 pixels right at
    // size 3 moves it 30 units left.
    Vector3 newPosition = new Vector3(diff.x, diff.y, 0f) * -1.0f * mainCamera.orthographicSize;

    mainCamera.gameObject.transform.localPosition += newPosition;
    
    // Clamped after the move, so a drag past an edge pins the camera there instead of rejecting
    // the move.
    if (mainCamera.gameObject.transform.localPosition.x < leftBoundary)
    {
      var temp = mainCamera.gameObject.transform.localPosition;
      temp.x = leftBoundary;
      mainCamera.gameObject.transform.localPosition = temp;
    }

    if (mainCamera.gameObject.transform.localPosition.x > rightBoundary)
    {
      var temp = mainCamera.gameObject.transform.localPosition;
      temp.x = rightBoundary;
      mainCamera.gameObject.transform.localPosition = temp;
    }

    if (mainCamera.gameObject.transform.localPosition.y > topBoundary)
    {
      var temp = mainCamera.gameObject.transform.localPosition;
      temp.y = topBoundary;
      mainCamera.gameObject.transform.localPosition = temp;
    }

    if (mainCamera.gameObject.transform.localPosition.y < bottomBoundary)
    {
      var temp = mainCamera.gameObject.transform.localPosition;
      temp.y = bottomBoundary;
      mainCamera.gameObject.transform.localPosition = temp;
    }

    // Per-axis sign of the movement (+1 or -1); a frame with no movement on an axis keeps that
    // axis's previous sign.
    float xDir = (diff.x == 0) ? prevDirection.x : diff.x / Mathf.Abs(diff.x);
    float yDir = (diff.y == 0) ? prevDirection.y : diff.y / Mathf.Abs(diff.y);
    // A change of direction restarts the timer and moves the origin, so the fling speed reflects
    // only the last straight stretch of the drag.
    if (xDir != prevDirection.x || yDir != prevDirection.y)
    {
      draggedTime = 0.0f;
      prevDirection.x = xDir;
      prevDirection.y = yDir;
      originPosition = prevTouchedPosition;
    }
    
    prevTouchedPosition = touchedPosition;
  }
  
  void OnTouchEnded()
  {
    Debug.Log("OnTouchEnded :: Touch Posistion  => " + touchedPosition + " Origin Posistion  => " + originPosition);
    // Less than 30 pixels from the origin counts as a tap and stops without a fling.
    float dist = Vector3.Distance(touchedPosition, originPosition);
    
    if (dist < 30.0f)
    {
      dStatus = EDragStatus.Stopped;
    }
    else
    {
      dStatus = EDragStatus.Released;
      // Called after dStatus becomes Released, which StartRelease checks before it sets any
      // velocity.
      StartRelease();
    }
  }
  
  void OnRelease()
  {
    var dTime = Time.unscaledDeltaTime;
    // Uses this frame's velocity before friction lowers it, and the same minus sign and zoom
    // factor as OnDrag.
    Vector3 newPosition = new Vector3(slideVelocity.x * dTime, slideVelocity.y * dTime, 0f) * -1.0f * mainCamera.orthographicSize;
    
    // Friction works against the last drag direction on each axis, so speed decays toward zero.
    slideVelocity.x -= friction * dTime * prevDirection.x;
    slideVelocity.y -= friction * dTime * prevDirection.y;

    // Stops when either tracked axis falls below 1 pixel per second in its drag direction; an axis
    // whose direction is 0 is not checked. At 600 px/s and friction 300 the slide lasts about 2
    // seconds.
    if ((prevDirection.x != 0 && slideVelocity.x * prevDirection.x < 1.0f) || (prevDirection.y != 0 && slideVelocity.y * prevDirection.y < 1.0f))
    {
      slideVelocity = Vector3.zero;
      dStatus = EDragStatus.Stopped;
    }
    else
    {
      var overedPosition = mainCamera.gameObject.transform.localPosition + newPosition;
      Vector3 tempPosition = overedPosition;

      // Clamps the planned position; a slide that would cross an edge ends on that edge.
      if (overedPosition.x < leftBoundary) tempPosition.x = leftBoundary;
      if (overedPosition.x < leftBoundary) tempPosition.x = leftBoundary;
      if (overedPosition.x > rightBoundary) tempPosition.x = rightBoundary;
      if (overedPosition.y > topBoundary) tempPosition.y = topBoundary;
      if (overedPosition.y < bottomBoundary) tempPosition.y = bottomBoundary;

      // Touching a boundary kills the slide instead of letting the camera rest against it on later
      // frames.
      if (overedPosition != tempPosition)
      {
        slideVelocity = Vector3.zero;
        dStatus = EDragStatus.Stopped;
      }
      mainCamera.gameObject.transform.localPosition = tempPosition;
    }
  }
  
  private void StartRelease()
  {
    if (dStatus != EDragStatus.Released)
    {
      return;
    }
    
    // Displacement from the origin of the last straight stretch, in screen pixels.
    float dx = touchedPosition.x - originPosition.x;
    float dy = touchedPosition.y - originPosition.y;
    
    // A zero draggedTime yields zero speed instead of a division by zero; 300 pixels over 0.5
    // seconds gives 600 px/s.
    float initial_x_velocity = (draggedTime == 0) ? 0 : dx / draggedTime;
    float initial_y_velocity = (draggedTime == 0) ? 0 : dy / draggedTime;

    var dTime = Time.unscaledDeltaTime;
    
    // One frame of friction is taken off each axis before the slide begins.
    float x_velocity = initial_x_velocity - friction * dTime;
    float y_velocity = initial_y_velocity - friction * dTime;

    slideVelocity.x = x_velocity;
    slideVelocity.y = y_velocity;
    slideVelocity.z = 0;
  }

  /// <summary>
  /// Moves the camera linearly to animationTargetCameraPosition over 0.5 seconds of unscaled time,
  /// so it also runs while the game's timeScale is 0.
  /// </summary>
  private IEnumerator CameraAnimationCoroutine()
  {
    var time = 0.5f;
    var accumTime = 0.0f;
    var mainCameraOrginPos = mainCamera.transform.localPosition;
    // The last step can push the fraction past 1 and LerpUnclamped overshoots slightly, which the
    // line after the loop corrects.
    while (accumTime < time)
    {
      accumTime += Time.unscaledDeltaTime;
      mainCamera.transform.localPosition = Vector3.LerpUnclamped(mainCameraOrginPos, animationTargetCameraPosition,
        accumTime / time);
      Debug.Log("CameraAnimationCoroutine :: mainCamera Posistion  => " + mainCamera.transform.localPosition + " animationTargetCameraPosition Posistion  => " + animationTargetCameraPosition);
      yield return null;
    }

    // Fraction 1 puts the camera exactly on the target.
    mainCamera.transform.localPosition = Vector3.LerpUnclamped(mainCameraOrginPos, animationTargetCameraPosition, 1f);

    // Returning to Stopped lets Update handle input again.
    dStatus = EDragStatus.Stopped;
    yield break;
  }
}

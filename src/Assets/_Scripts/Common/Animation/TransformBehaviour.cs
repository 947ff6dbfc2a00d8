/*
 * A caller hands PlayAnimation one of the Func properties together with a TransformData.
 * PlayAnimation starts the coroutine of that method name, and the coroutine wraps a per-kind apply
 * step in Play. Play calls that step with normalized time every frame until the duration runs out,
 * then once with 1. All kinds take their values from TransformData.Evaluate, so curves and easing
 * work the same for moves, scale, alpha and rotation. Starting a kind stops the one of that kind
 * already running on the same runner.
 */
using System;
using System.Collections;
using UnityEngine;

// Tweens of a transform (or of the NGUI widget on it), each one a coroutine of this behaviour
// started by name with a TransformData argument; the data's target, when set, is the object moved.
public class TransformBehaviour : MonoBehaviour
{
    public bool ignoreTimeScale = false;
    /// <summary>
    /// Multiplies the time Play adds each frame: 2 finishes a one-second tween in about half a
    /// second, and 0 holds running tweens where they are.
    /// </summary>
    private float timeScale = 1f;

    public float TimeScale
    {
        get { return timeScale; }
        set { timeScale = value; }
    }

    // Properties, not fields set in Awake: subclasses hide Awake (BulletCrowbow).
    public Func<object, IEnumerator> moveWorldFunc { get { return MoveWorldCoroutine; } }
    public Func<object, IEnumerator> moveLocalFunc { get { return MoveLocalCoroutine; } }
    public Func<object, IEnumerator> moveWorldRelativeFunc { get { return MoveWorldRelativeCoroutine; } }
    public Func<object, IEnumerator> moveLocalRelativeFunc { get { return MoveLocalRelativeCoroutine; } }
    public Func<object, IEnumerator> lookForwardFunc { get { return LookForwardCoroutine; } }
    public Func<object, IEnumerator> scaleFunc { get { return ScaleCoroutine; } }
    public Func<object, IEnumerator> alphaFunc { get { return AlphaCoroutine; } }
    public Func<object, IEnumerator> localRotateFunc { get { return LocalRotateCoroutine; } }

    protected void Awake()
    {
    }

    public static TransformBehaviour GetTransformBehaviour(GameObject go)
    {
        TransformBehaviour tb = go.GetComponent<TransformBehaviour>();
        if (tb == null)
        {
            // Added on first use, so any object can be tweened.
            tb = go.AddComponent<TransformBehaviour>();
        }
        return tb;
    }

    public static void PlayScaleAnimation(GameObject go, TransformData<float> data)
    {
        TransformBehaviour tb = GetTransformBehaviour(go);
        tb.PlayAnimation(tb.scaleFunc, data);
    }

    // Runs on the target's behaviour when the data names a target; replaces a running tween of the same kind there.
    public void PlayAnimation<T>(Func<object, IEnumerator> func, TransformData<T> data)
    {
        // Both the stop and the start act on the runner, so two callers tweening one target
        // replace each other's tween of that kind.
        TransformBehaviour runner = data.target != null ? GetTransformBehaviour(data.target) : this;
        // The Func's method name, such as MoveLocalCoroutine, is the coroutine name; stopping by
        // string only reaches coroutines started by string, as the next line does.
        runner.StopCoroutine(func.Method.Name);
        runner.StartCoroutine(func.Method.Name, data);
    }

    protected IEnumerator MoveWorldCoroutine(object obj)
    {
        return Move((TransformData<Vector3>)obj, false, false);
    }

    protected IEnumerator MoveLocalCoroutine(object obj)
    {
        return Move((TransformData<Vector3>)obj, true, false);
    }

    protected IEnumerator MoveWorldRelativeCoroutine(object obj)
    {
        return Move((TransformData<Vector3>)obj, false, true);
    }

    protected IEnumerator MoveLocalRelativeCoroutine(object obj)
    {
        return Move((TransformData<Vector3>)obj, true, true);
    }

    // A relative move adds its steps to wherever the target is; an absolute one keeps what others
    // (a relative move) added since its last step, unless the target was put at the end by its owner.
    private IEnumerator Move(TransformData<Vector3> data, bool local, bool relative)
    {
        Transform target = TargetOf(data);
        Func<Vector3> get = () => local ? target.localPosition : target.position;
        // A relative move treats from as the previous value, so its first step adds nothing; an
        // absolute move starts from where the target is now.
        Vector3 last = relative ? data.from : get();
        return Play(data.time, delegate (float t)
        {
            Vector3 value = Value(data, t), current = get();
            // Unity's Vector3 == compares approximately. Example: an absolute move from x 0 to x
            // 10 places x 4, then another move adds 1 to give 5, and the next value 6 yields 5 + 2
            // = 7, so the offset is kept. A target sitting exactly at to, or at the last step,
            // simply takes the new value.
            Vector3 next = relative || !(current == last || current == data.to) ? current + (value - last) : value;
            if (local) target.localPosition = next; else target.position = next;
            last = value;
        });
    }

    protected IEnumerator LookForwardCoroutine(object obj)
    {
        TransformData<Vector3> data = (TransformData<Vector3>)obj;
        Transform target = TargetOf(data);
        // RotateTowards takes its step in radians, so progress p turns p of the whole angle from
        // from.
        float angle = Vector3.Angle(data.from, data.to) * Mathf.Deg2Rad;
        return Play(data.time, delegate (float t)
        {
            float p = data.Evaluate(t);
            Vector3 dir = p == 1f ? data.to : p == 0f ? data.from : Vector3.RotateTowards(data.from, data.to, angle * p, 0f);
            if (dir != Vector3.zero)
            {
                target.forward = dir;
            }
        });
    }

    protected IEnumerator ScaleCoroutine(object obj)
    {
        TransformData<float> data = (TransformData<float>)obj;
        Transform target = TargetOf(data);
        return Play(data.time, delegate (float t) { target.localScale = Vector3.one * Value(data, t); });
    }

    protected IEnumerator AlphaCoroutine(object obj)
    {
        TransformData<float> data = (TransformData<float>)obj;
        // Looked up once at the start; without a UIRect the tween still runs its time but changes
        // nothing.
        UIRect rect = TargetOf(data).GetComponent<UIRect>();
        return Play(data.time, delegate (float t)
        {
            if (rect != null)
            {
                rect.alpha = Value(data, t);
            }
        });
    }

    protected IEnumerator LocalRotateCoroutine(object obj)
    {
        TransformData<float> data = (TransformData<float>)obj;
        Transform target = TargetOf(data);
        return Play(data.time, delegate (float t) { target.localRotation = Quaternion.Euler(0f, 0f, Value(data, t)); });
    }

    /// <summary>
    /// With time 0.5 and 0.2-second frames, apply gets 0, 0.4 and 0.8, elapsed reaches 0.6 and the
    /// loop ends with apply(1). A time of 0 or less applies 1 at once in the starting frame.
    /// </summary>
    private IEnumerator Play(float time, Action<float> apply)
    {
        float elapsed = 0f;
        while (elapsed < time)
        {
            apply(elapsed / time);
            yield return null;
            elapsed += (ignoreTimeScale ? Time.unscaledDeltaTime : Time.deltaTime) * timeScale;
        }
        apply(1f);
    }

    private Transform TargetOf<T>(TransformData<T> data)
    {
        return data.target != null ? data.target.transform : transform;
    }

    private static Vector3 Value(TransformData<Vector3> data, float t)
    {
        float p = data.Evaluate(t);
        // Exact endpoints at 0 and 1 keep float error from stopping short, and the unclamped lerp
        // lets a curve go past to or before from.
        return p == 0f ? data.from : p == 1f ? data.to : Vector3.LerpUnclamped(data.from, data.to, p);
    }

    private static float Value(TransformData<float> data, float t)
    {
        float p = data.Evaluate(t);
        return p == 0f ? data.from : p == 1f ? data.to : Mathf.LerpUnclamped(data.from, data.to, p);
    }
}

/*
 * Holds the parameters of one tween: start and end values, a duration, an optional object to move
 * instead of the runner's own, and the shape of its progress. Every constructor ends in the
 * five-argument one. The curve constructor sets curve afterwards, and a curve that is set
 * overrides method in Evaluate.
 */
using UnityEngine;

public class TransformData<T>
{
    public T from;
    public T to;
    public float time;
    public GameObject target;
    public TransformMethod method;
    public AnimationCurve curve;

    public TransformData(T from, T to, float time) : this(from, to, time, null, TransformMethod.Linear)
    {
    }

    public TransformData(T from, T to, float time, TransformMethod method) : this(from, to, time, null, method)
    {
    }

    public TransformData(T from, T to, float time, AnimationCurve curve) : this(from, to, time, null, TransformMethod.Linear)
    {
        this.curve = curve;
    }

    public TransformData(T from, T to, float time, GameObject target) : this(from, to, time, target, TransformMethod.Linear)
    {
    }

    public TransformData(T from, T to, float time, GameObject target, TransformMethod method)
    {
        this.from = from;
        this.to = to;
        this.time = time;
        this.target = target;
        this.method = method;
    }

    public static TransformData<T> Init(T from, T to, float time)
    {
        return new TransformData<T>(from, to, time);
    }

    public static TransformData<T> Init(T from, T to, float time, TransformMethod method)
    {
        return new TransformData<T>(from, to, time, method);
    }

    // Shaped progress for t in 0..1: 0 means from, 1 means to (Bounce comes back to 0).
    public float Evaluate(float t)
    {
        if (curve != null)
        {
            // The curve's values are used as they are, so values outside 0..1 overshoot the ends.
            return curve.Evaluate(t);
        }
        switch (method)
        {
            case TransformMethod.EaseIn:
                // At t = 0.5, EaseIn gives 0.25, EaseOut 0.75 and Bounce 1; Bounce therefore
                // reaches to at the midpoint.
                return t * t;
            case TransformMethod.EaseOut:
                return t * (2f - t);
            case TransformMethod.Bounce:
                return 4f * t * (1f - t);
            default:
                return t;
        }
    }
}

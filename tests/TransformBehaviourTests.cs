using UnityEngine;
using Xunit;

public class TransformBehaviourTests
{
    [Fact]
    public void MoveGoesAlongAndEndsExactlyAtTheTarget()
    {
        Fresh.Start();
        GameObject go = new GameObject("mover");
        TransformBehaviour tb = TransformBehaviour.GetTransformBehaviour(go);
        Vector3 to = new Vector3(3f, 0f, 1f);

        // After 7 frames of a 0.5 second move, x must be 1.3 to 1.5 of 3, about 43 to 50 percent
        // of the way.
        tb.PlayAnimation(tb.moveLocalFunc, new TransformData<Vector3>(Vector3.zero, to, 0.5f));
        for (int i = 0; i < 7; i++) Engine.RunFrame();
        Assert.InRange(go.transform.localPosition.x, 1.3f, 1.5f);
        // These frames run past the duration; the end position must equal the target exactly, with
        // no leftover step.
        for (int i = 0; i < 10; i++) Engine.RunFrame();

        Assert.Equal(to.x, go.transform.localPosition.x);
        Assert.Equal(to.z, go.transform.localPosition.z);
        // A second lookup returns the same component instead of adding another.
        Assert.Same(tb, TransformBehaviour.GetTransformBehaviour(go));
        Assert.Empty(Engine.errors);
    }

    [Fact]
    public void BounceReachesTheTargetAndComesBackToTheStart()
    {
        Fresh.Start();
        GameObject go = new GameObject("button");
        float peak = 0f;

        // Bounce goes 1 to 1.5 and back to 1 within 0.4 seconds; the peak is sampled every frame.
        TransformBehaviour.PlayScaleAnimation(go, new TransformData<float>(1f, 1.5f, 0.4f, TransformMethod.Bounce));
        for (int i = 0; i < 14; i++)
        {
            Engine.RunFrame();
            peak = Mathf.Max(peak, go.transform.localScale.x);
        }

        Assert.InRange(peak, 1.45f, 1.5f);
        Assert.Equal(1f, go.transform.localScale.x);
        Assert.Equal(1f, go.transform.localScale.y);
    }

    [Fact]
    public void RelativeBounceLiftsAMoveIntoAnArc()
    {
        Fresh.Start();
        GameObject go = new GameObject("thrown");
        TransformBehaviour tb = TransformBehaviour.GetTransformBehaviour(go);
        float top = 0f;

        tb.PlayAnimation(tb.moveWorldFunc, new TransformData<Vector3>(Vector3.zero, new Vector3(4f, 0f, 0f), 0.5f));
        // The relative move adds a y offset on top of the world move over the same 0.5 seconds,
        // peaking near 3 and landing at y 0.
        tb.PlayAnimation(tb.moveWorldRelativeFunc, new TransformData<Vector3>(Vector3.zero, Vector3.up * 3f, 0.5f, TransformMethod.Bounce));
        for (int i = 0; i < 17; i++)
        {
            Engine.RunFrame();
            top = Mathf.Max(top, go.transform.position.y);
        }

        Assert.InRange(top, 2.9f, 3f);
        Assert.InRange(go.transform.position.x, 3.999f, 4.001f);
        Assert.InRange(go.transform.position.y, -0.001f, 0.001f);
    }
}

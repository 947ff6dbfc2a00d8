/// <summary>
/// Easing shapes for TransformData.Evaluate; its default case handles Linear.
/// </summary>
public enum TransformMethod
{
    Linear,
    EaseIn,
    EaseOut,
    Bounce,
}

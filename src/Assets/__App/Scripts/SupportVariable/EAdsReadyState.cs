/// <summary>
/// Two readiness values: Ready (0) and NotReady (1).
/// </summary>
public enum EAdsReadyState
{
    Ready,
    NotReady,
}

/// <summary>
/// Receives the tower attack animation's fire event, relayed by TowerAnimationEvent.
/// </summary>
public interface ITowerAnimationEvent
{
    void FireAnimationEffect();
}

/// <summary>
/// Zombie animation events, relayed to implementers by ZombieAnimationEvent.
/// </summary>
public interface IZombieAnimationEvent
{
    void AddAnimationEffect();
    void DeadAnimationEnded();
    void Attack();
}

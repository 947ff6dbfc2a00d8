using UnityEngine;

//Sits on the tower's animator object; the attack animation's fire event lands here and is passed to the tower.
public class TowerAnimationEvent : MonoBehaviour
{
    ITowerAnimationEvent listener;

    public void SetAnimationEventListener(ITowerAnimationEvent listener)
    {
        this.listener = listener;
    }

    public void FireAnimationEffect()
    {
        if (listener != null)
        {
            listener.FireAnimationEffect();
        }
    }
}

/*
 * Fan-out relay: each event method calls the same method on every registered listener in the order
 * they were added; adding a listener twice still gives one call per event.
 */
using UnityEngine;
using System.Collections.Generic;

//Sits on the zombie's animator object; the animation events land here and are passed to every listener.
public class ZombieAnimationEvent : MonoBehaviour
{
    List<IZombieAnimationEvent> listenerList = new List<IZombieAnimationEvent>();

    public void AddAnimationEventListener(IZombieAnimationEvent listener)
    {
        if (!listenerList.Contains(listener))
        {
            listenerList.Add(listener);
        }
    }

    public void AddAnimationEffect()
    {
        // A new listener added during this loop makes foreach throw, as a List can't change while
        // enumerated.
        foreach (IZombieAnimationEvent listener in listenerList)
        {
            listener.AddAnimationEffect();
        }
    }

    public void DeadAnimationEnded()
    {
        foreach (IZombieAnimationEvent listener in listenerList)
        {
            listener.DeadAnimationEnded();
        }
    }

    public void Attack()
    {
        foreach (IZombieAnimationEvent listener in listenerList)
        {
            listener.Attack();
        }
    }
}

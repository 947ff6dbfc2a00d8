/*
 * Drives a life gauge, a progress bar plus a "remaining/total" label, where callers pass the total
 * and how many points are used. Each Set bounces the gauge's scale. While two or fewer points
 * remain, a looping danger coroutine keeps pulsing the scale. Reset, StopDangerAnimation or a Set
 * with more than two left stops that loop and restores the scale.
 */
using UnityEngine;
using System.Collections;
using System;

public class GameLifeUI : MonoBehaviour 
{
    public UIProgressBar progressBar;
    public UILabel guageBarLabel;

    private bool doingDangerAnimation;
    private int total;
    private int cur;

    public void Reset(int total)
    {  
        progressBar.value = GetGuageNormalized(total, total);
        guageBarLabel.text = string.Format("{0}/{1}", total, total);

        StopDangerAnimation();
    }

    public bool Set(int total, int cur)
    {
        bool total_changed = false;

		// Only a nonzero total that differs from the stored one counts as a change. A total of 0
		// never reports true, though it is still stored below.
		if (total != 0 && this.total != total)
		{
			total_changed = true;
		}

        this.total = total;
        this.cur = cur;

        // The bar and label show what remains, not what was used. For example, total 10 and cur 3
        // give a fill of 0.7 and the text 7/10.
        progressBar.value = GetGuageNormalized(total, total - cur);
        guageBarLabel.text = string.Format("{0}/{1}", total - cur, total);

        TransformBehaviour tb = TransformBehaviour.GetTransformBehaviour(this.gameObject);
        tb.PlayAnimation<float>(tb.scaleFunc, new TransformData<float>(1.0f, 1.5f, 0.3f * Time.timeScale, TransformMethod.Bounce));

        // StartCoroutine needs an active GameObject, so inactive gauges skip this. The flag keeps
        // a running danger loop from being restarted on every Set.
        if (doingDangerAnimation == false && gameObject.activeSelf == true && total - cur <= 2)
        {
            Func<IEnumerator> dangerCoroutine = DangerAnimationCoroutine;
            // A coroutine started by string name can be stopped by that same name. The name comes
            // from a delegate, so renaming the method keeps both calls in step.
            StopCoroutine(dangerCoroutine.Method.Name);
            StartCoroutine(dangerCoroutine.Method.Name);
        }

        if(doingDangerAnimation == true && total - cur > 2)
        {
            StopDangerAnimation();
        }

        return total_changed;
    }

    private float GetGuageNormalized(int hp, int curHp)
    {
        return Convert.ToSingle(curHp) / Convert.ToSingle(hp);
    }


    private IEnumerator DangerAnimationCoroutine()
    {
        doingDangerAnimation = true;
        TransformBehaviour tb = GetComponent<TransformBehaviour>();
        if (tb == null)
        {
            tb = gameObject.AddComponent<TransformBehaviour>();
        }

        float aniTime = 0.5f;

        while(true)
        {
            tb.PlayAnimation<float>(tb.scaleFunc, new TransformData<float>(1.0f, 1.2f, aniTime * Time.timeScale, TransformMethod.Bounce));

            // Waits the same scaled time as the bounce, so each pulse finishes before the next one
            // starts.
            yield return new WaitForSeconds(aniTime * Time.timeScale);
        }
    }

    public void StopDangerAnimation()
    {
        TransformBehaviour tb = GetComponent<TransformBehaviour>();
        if (tb == null)
        {
            tb = gameObject.AddComponent<TransformBehaviour>();
        }

        // Stops every coroutine on the TransformBehaviour and on this component, then resets the
        // scale that a halted bounce may have left enlarged.
        tb.StopAllCoroutines();

        StopAllCoroutines();
        transform.localScale = Vector3.one;

        doingDangerAnimation = false;
    }
}

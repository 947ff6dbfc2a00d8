/*
 * Plays a coin pop: the model spins 1080 degrees (three turns) while bouncing from local y 0.5 to
 * 1.5, with both tweens running together over 0.5 s. When they finish, the object is returned to
 * GameObjectPool.
 */
using UnityEngine;
using System.Collections;

public class CoinEffect : MonoBehaviour {
	public TransformBehaviour model;

	void Start () {
	
	}
	
	void Update () {
	
	}

    public void PlayEffect()
    {
        System.Func<System.Collections.IEnumerator> func = CreateCoinEffectCoroutine;
        StartCoroutine(func.Method.Name);
    }

    System.Collections.IEnumerator CreateCoinEffectCoroutine()
    {
        float animationTime = 0.5f;


        TransformData<float> transformRotateData = TransformData<float>.Init(0.0f, 1080.0f, animationTime);
        model.PlayAnimation(model.localRotateFunc, transformRotateData);


        TransformData<Vector3> transformMoveData = TransformData<Vector3>.Init(
			new Vector3(0.0f, 0.5f, 0.0f),
			new Vector3(0.0f, 1.5f, 0.0f), 
            animationTime, TransformMethod.Bounce);
        model.PlayAnimation(model.moveLocalFunc, transformMoveData);

        // Waits for the shared animation time so the object is not returned to the pool
        // mid-animation.
        yield return new WaitForSeconds(animationTime);
        GameObjectPool.Destroy(gameObject);

    }
}

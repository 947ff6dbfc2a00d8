/*
 * Draws debug lines between each child and the next, in both edit and play mode; with fewer than
 * two children nothing is drawn.
 */
using UnityEngine;

[ExecuteInEditMode]
public class DrawDebugLine : MonoBehaviour {
    public Color color;

	void Update () 
    {
        var tr = transform;
        
        for (int i = 0, length = tr.childCount - 1; i < length; i++) {
            Debug.DrawLine(tr.GetChild(i).position, tr.GetChild(i + 1).position, color);
        }
	}
}

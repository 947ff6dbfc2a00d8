/*
 * Keeps a UI element over a world object by mapping the object's viewport point into UI-root
 * units; Awake stores the root size in statics shared by every instance and positions once, and
 * Update follows each frame only when runOnlyOnce is false.
 */
using UnityEngine;

public class UITargetFollower : MonoBehaviour 
{
	public GameObject target;
	public new Camera camera;
	public UIRoot uiRoot;
	private static float width;
	public bool runOnlyOnce = true;
	void Awake()
	{
		if(camera == null)
		{
			camera = Camera.main;
		}
		
		if(uiRoot == null)
		{
			uiRoot = UIRoot.list[0];
		}
		
		float ratio = camera.aspect;
		height = uiRoot.activeHeight;
		width = height * ratio;

		transform.localPosition = GetUICameraPosition(camera, target);
		
	}
	void Update () 
	{
		if(!runOnlyOnce)
			transform.localPosition = GetUICameraPosition(camera, target);
	}
	
	/// <summary>
	/// The viewport centre maps to (0,0): with height 720 and aspect 16/9 the width is 1280, so
	/// viewport (0.75, 0.5) becomes (320, 0, 0).
	/// </summary>
	public static Vector3 GetUICameraPosition(Camera camera, GameObject go)
	{
		Vector3 pos = camera.WorldToViewportPoint(go.transform.position);
		pos.x = pos.x * width;
		pos.y = pos.y * height;
		pos.x -= (width / 2);
		pos.y -= (height / 2);
		pos.z = 0;		
		return pos;
	}
	private static float height = 0;
}

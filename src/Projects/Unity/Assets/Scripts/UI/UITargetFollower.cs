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
	
	public static Vector3 GetUICameraPosition(Camera camera, GameObject go)
	{
		Vector3 pos = camera.WorldToViewportPoint(go.transform.position);
		Vector3 pos2 = pos;
		pos2.x = pos2.x * width;
		pos2.y = pos2.y * height;
		pos2.x -= (width / 2);
		pos2.y -= (height / 2);
		pos2.z = 0;		
		return pos2;
	}
	private static float height = 0;
}

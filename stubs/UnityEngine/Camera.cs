// Stand-in for UnityEngine's Camera (engine not available here): an orthographic view of the scene.
namespace UnityEngine
{
	public class Camera : Behaviour
	{
		static Camera mainCamera;

		public float orthographicSize { get; set; } = 5f;
		public bool orthographic { get; set; } = true;
		public float fieldOfView { get; set; } = 60f;

		public static Camera main => mainCamera ? mainCamera : FirstEnabled();
		public float aspect => (float)Screen.width / Screen.height;

		internal static void SetMain(Camera camera) => mainCamera = camera;

		static Camera FirstEnabled()
		{
			foreach (Object o in Engine.SceneObjects(typeof(Camera)))
				if (((Camera)o).enabled) return (Camera)o;
			return null;
		}

		/// <summary>
		/// Projection here is always orthographic, even when orthographic is false; Unity projects
		/// with fieldOfView in perspective mode.
		/// </summary>
		public Vector3 WorldToViewportPoint(Vector3 position)
		{
			Vector3 local = Quaternion.Inverse(transform.rotation) * (position - transform.position);
			return new Vector3(local.x / (2f * orthographicSize * aspect) + 0.5f, local.y / (2f * orthographicSize) + 0.5f, local.z);
		}

		public Ray ScreenPointToRay(Vector3 position)
		{
			float x = (position.x / Screen.width - 0.5f) * 2f * orthographicSize * aspect;
			float y = (position.y / Screen.height - 0.5f) * 2f * orthographicSize;
			return new Ray(transform.position + transform.rotation * new Vector3(x, y, 0f), transform.forward);
		}
	}
}

// Stand-in for UnityEngine's Touch (engine not available here); Input.touchCount is always 0.
namespace UnityEngine
{
	public struct Touch
	{
		public Vector2 position { get; internal set; }
		public Vector2 deltaPosition { get; internal set; }
	}
}

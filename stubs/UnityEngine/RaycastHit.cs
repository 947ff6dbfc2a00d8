// Stand-in for UnityEngine's RaycastHit (engine not available here).
namespace UnityEngine
{
	public struct RaycastHit
	{
		internal Collider collider;
		internal float distance;

		public Transform transform => collider ? collider.transform : null;
	}
}

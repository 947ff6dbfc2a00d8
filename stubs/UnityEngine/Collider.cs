// Stand-in for UnityEngine's Collider (engine not available here).
namespace UnityEngine
{
	public class Collider : Component
	{
		public bool enabled { get; set; } = true;
	}
}

// Stand-in for UnityEngine's TrailRenderer (engine not available here).
namespace UnityEngine
{
	public class TrailRenderer : Renderer
	{
		public void Clear() { }
	}
}

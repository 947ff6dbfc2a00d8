// Stand-in for UnityEngine's MeshRenderer (engine not available here).
namespace UnityEngine
{
	public class MeshRenderer : Renderer
	{
	}
}

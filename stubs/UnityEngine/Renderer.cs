// Stand-in for UnityEngine's Renderer (engine not available here): keeps its state, draws nothing.
namespace UnityEngine
{
	public class Renderer : Component
	{
		Material sharedMaterial;

		public bool enabled { get; set; } = true;
		public Material material { get => sharedMaterial ?? (sharedMaterial = new Material(null)); set => sharedMaterial = value; }
	}
}

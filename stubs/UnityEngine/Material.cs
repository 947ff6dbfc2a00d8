// Stand-in for UnityEngine's Material (engine not available here).
namespace UnityEngine
{
	public class Material : Object
	{
		internal Shader shader;

		public Material(Shader shader) { this.shader = shader; }

		public Color color { get; set; } = Color.white;
	}
}

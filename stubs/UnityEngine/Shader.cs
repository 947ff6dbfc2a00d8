// Stand-in for UnityEngine's Shader (engine not available here): just a name.
namespace UnityEngine
{
	public class Shader : Object
	{
		public static Shader Find(string name) => new Shader { name = name };
	}
}

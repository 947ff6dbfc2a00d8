// Stand-in for UnityEngine's AudioClip (engine not available here): no sound data.
namespace UnityEngine
{
	public class AudioClip : Object
	{
	}
}

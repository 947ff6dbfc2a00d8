// Stand-in for UnityEngine's WaitForEndOfFrame (engine not available here).
namespace UnityEngine
{
	public sealed class WaitForEndOfFrame : YieldInstruction
	{
	}
}

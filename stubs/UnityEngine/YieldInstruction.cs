// Stand-in for UnityEngine's YieldInstruction (engine not available here).
namespace UnityEngine
{
	public class YieldInstruction
	{
	}
}

// Stand-in for Unity UI's UIBehaviour (base of uGUI components).
namespace UnityEngine.EventSystems
{
	public abstract class UIBehaviour : MonoBehaviour
	{
	}
}

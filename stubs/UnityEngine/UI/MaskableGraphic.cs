// Stand-in for Unity UI's MaskableGraphic (base of Image).
namespace UnityEngine.UI
{
	public abstract class MaskableGraphic : Graphic
	{
	}
}

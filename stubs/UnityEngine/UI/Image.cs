// Stand-in for Unity UI's Image: keeps its fill amount (0..1).
namespace UnityEngine.UI
{
	public class Image : MaskableGraphic
	{
		[SerializeField] float m_FillAmount = 1f;

		public float fillAmount { get { return m_FillAmount; } set { m_FillAmount = System.Math.Clamp(value, 0f, 1f); } }
	}
}

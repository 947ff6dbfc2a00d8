// Stand-in for NGUI's UIWidgetContainer (base of buttons and progress bars).
using UnityEngine;

public abstract class UIWidgetContainer : MonoBehaviour
{
}

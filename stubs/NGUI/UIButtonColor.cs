// Stand-in for NGUI's UIButtonColor (base of UIButton; no colour tweening).
public class UIButtonColor : UIWidgetContainer
{
}

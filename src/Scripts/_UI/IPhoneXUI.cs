/*
 * Awake sets layout by device. An empty device model zeroes the local position and uses the normal
 * sprite. A device Utility reports as iPhone X moves 47 units down and uses the alternate sprite.
 * Other devices keep their position with the normal sprite.
 */
using UnityEngine;

public class IPhoneXUI : MonoBehaviour
{
    public UISprite changeSprite1;
   

    private void Awake()
    {
        if(string.IsNullOrEmpty(SystemInfo.deviceModel))
        {
            this.gameObject.transform.localPosition = Vector3.zero;
            changeSprite1.spriteName = "2048_ui_maininfo";

            return;
        }

        if(Utility.IsIPhoneXDevice())
        {
            this.gameObject.transform.localPosition = this.gameObject.transform.localPosition + new Vector3(0f, -47f, 0f);
            changeSprite1.spriteName = "2048_ui_maininfo03";
        }
        else
        {
            changeSprite1.spriteName = "2048_ui_maininfo";
        }
    }
}

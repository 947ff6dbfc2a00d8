/*
 * When the debug flag is set, Start writes the device model, name and type from SystemInfo into
 * the label; otherwise the label keeps its text.
 */
using UnityEngine;
using System.Collections;

public class DeviceNameUI : MonoBehaviour
{
    public UILabel label;
    public bool debug;

    // Use this for initialization
    void Start()
    {
        if(debug)
        {
            label.text = string.Format("SystemInfo [ deviceModel : {0}, deviceName : {1}, deiveType: {2} ]", SystemInfo.deviceModel, SystemInfo.deviceName, SystemInfo.deviceType);
        }
    }

    IEnumerable Coroutine()
    {
        yield return new WaitForSecondsRealtime(3);
        Destroy(this.gameObject);
    }
}

/*
 * Shows a title and message with either a single OK button or a yes/no pair, then reports the
 * player's choice. SetAlertMessage stores the text and type and refreshes the UI. Either button
 * handler unregisters the popup from PopupManager and posts a Closed_GameAlert_Popup notification.
 * That notification carries the caller's key/value pair plus an "action" entry, and then the popup
 * is destroyed.
 */
using UnityEngine;

public class GameAlertPopup : MonoBehaviour
{
    public UILabel labelTitle;

    public UILabel labelMessage;

    public GameObject okButtonBundleObject;
    public GameObject yesnoButtonBundleObject;


    private string title;

    private string message;

    /// <summary>
    /// Each is copied, as one userInfo entry, into the notification posted when either button is
    /// pressed.
    /// </summary>
    public string callbackParamKey = string.Empty;
    public string callbackParamValue = string.Empty;

    private EAlertType alertType;

    public enum EAlertType
    {
        TYPE_OK = 0,
        TYPE_YESNO = 1
    }

    void Awake()
    {

    }

    void OnDestroy()
    {
    }


    public void OnOkButtonClicked()
    {
        GameSceneSound.Instance.PlaySound(EGameSceneSound.ButtonClick);
        
        SceneSingleton<PopupManager>.Instance.ClosedPopup (this.gameObject);

        Notification noti = new Notification();
        noti.message = Message.Closed_GameAlert_Popup;
        noti.userInfo.Add(this.callbackParamKey, this.callbackParamValue);
        noti.userInfo.Add("action", "OK");

        // The notification is posted with a delay argument of 0.1f. Unity defers the destroy below
        // until the end of the frame, so this handler runs to completion.
        SceneSingleton<NotificationCenter>.Instance.PostNotification(noti, 0.1f);       

        GameObject.DestroyObject(this.gameObject);
    }


    public void OnCancelButtonClicked()
    {
        GameSceneSound.Instance.PlaySound(EGameSceneSound.ButtonClick);

        SceneSingleton<PopupManager>.Instance.ClosedPopup (this.gameObject);

        Notification noti = new Notification();
        noti.message = Message.Closed_GameAlert_Popup;  
        noti.userInfo.Add(this.callbackParamKey, this.callbackParamValue);      
        // This follows the same flow as the OK handler. Only the "action" value differs: "CANCEL"
        // instead of "OK".
        noti.userInfo.Add("action", "CANCEL");

        SceneSingleton<NotificationCenter>.Instance.PostNotification(noti, 0.1f);       

        GameObject.DestroyObject(this.gameObject);
    }


    public void SetAlertMessage(string title, string message, EAlertType alertType)
    {
        this.title = title;
        this.message = message;        
        this.alertType = alertType;

        this.UpdateUI();
    }

    public void UpdateUI()
    {
        this.labelTitle.text = this.title;
        this.labelMessage.text = this.message;

        switch(this.alertType)
        {
            case EAlertType.TYPE_OK:
                {
                    this.okButtonBundleObject.SetActive(true);
                    this.yesnoButtonBundleObject.SetActive(false);
                }
                break;
            // This case covers TYPE_YESNO and any other value. Only TYPE_OK shows the single OK
            // button.
            default:
                {
                    this.okButtonBundleObject.SetActive(false);
                    this.yesnoButtonBundleObject.SetActive(true);
                }
                break;
        }
    }
}

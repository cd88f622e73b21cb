/*
 * A two-button popup. Each OpenPopupYesNo overload stores two actions, adds them to the yes and no
 * buttons and shows the panel. ClosePopup hides the panel and removes those same two actions.
 */
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

public class PopupYesNo : MonoBehaviour
{
    string header;
    string message;
    [SerializeField] GameObject UI;
    [SerializeField] Text txtHeader, txtMessage;
    [SerializeField] Button btnYes, btnNo;

    /// <summary>
    /// These are kept so ClosePopup can remove the exact delegates that were added. Opening again
    /// before closing overwrites them and leaves the earlier ones attached.
    /// </summary>
    UnityAction action1, action2;
    [HideInInspector]
    public string Header
    {
        get
        {
            return header;
        }

        set
        {
            header = value;
            txtHeader.text = header;
        }
    }
    [HideInInspector]
    public string Message
    {
        get
        {
            return message;
        }

        set
        {
            message = value;
            txtMessage.text = message;
        }
    }
    protected void TogglePopup(bool state)
    {
        UI.SetActive(state);
    }
    public bool IsActive
    {
        get
        {
            return UI.activeSelf;
        }
    }
    public void ClosePopup()
    {
        TogglePopup(false);
        // Only the stored delegates are removed, so any other listeners on the buttons stay in
        // place, unlike RemoveAllListeners in PopupConfirm.
        btnYes.onClick.RemoveListener(action1);
        btnNo.onClick.RemoveListener(action2);
    }
    /// <summary>
    /// Leaves both button captions as they are, for example as the overload below last set them.
    /// </summary>
    public void OpenPopupYesNo(string header = "",
                               string message = "",
                               UnityAction action1 = null,
                               UnityAction action2 = null)
    {
        this.Header = header;
        this.Message = message;
        this.action1 = action1;
        this.action2 = action2;
        btnYes.onClick.AddListener(this.action1);
        btnNo.onClick.AddListener(this.action2);
        TogglePopup(true);
    }

    /// <summary>
    /// Also rewrites both captions, which default to "Yes" and "Cancel".
    /// </summary>
    public void OpenPopupYesNo(string header = "",
                               string message = "",
                               string button1 = "Yes",
                               string button2 = "Cancel",
                               UnityAction action1 = null,
                               UnityAction action2 = null)
    {
        this.Header = header;
        this.Message = message;
        this.action1 = action1;
        this.action2 = action2;
        btnYes.GetComponentInChildren<Text>().text = button1;
        btnNo.GetComponentInChildren<Text>().text = button2;
        btnYes.onClick.AddListener(this.action1);
        btnNo.onClick.AddListener(this.action2);
        TogglePopup(true);
    }
}

/*
 * Shows a popup whose header and message setters write straight to their Text fields, with two
 * buttons that run actions passed in by the caller. OpenPopupDisable stores both actions, attaches
 * them to the shutdown and logout buttons and shows the UI. ClosePopup hides it and detaches those
 * same stored actions, so each open should be paired with a close.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Events;

/// <summary>
/// Popup offering shutdown and logout actions.
/// </summary>
public class PopupDisable : MonoBehaviour
{
    string header;
    string message;
    [SerializeField] GameObject UI;
    [SerializeField] Text txtHeader, txtMessage;
    [SerializeField] Button btnShutdown, btnLogout;

    /// <summary>
    /// These hold the delegates added by the last open, so ClosePopup can remove exactly those
    /// listeners.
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
        // Only the stored actions are removed, so if the popup is reopened before closing, the
        // earlier listeners stay attached.
        btnShutdown.onClick.RemoveListener(action1);
        btnLogout.onClick.RemoveListener(action2);
    }

    public void OpenPopupDisable(string header = "", string message = "", UnityAction action1 = null, UnityAction action2 = null)
    {
        this.Header = header;
        this.Message = message;
        this.action1 = action1;
        this.action2 = action2;
        btnShutdown.onClick.AddListener(this.action1);
        btnLogout.onClick.AddListener(this.action2);
        TogglePopup(true);
    }
}

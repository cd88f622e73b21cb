/*
 * A loading popup with a header and message but no buttons. OpenPopup writes both texts through
 * setters that update the Text fields and then shows the panel; ClosePopup hides it.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Events;

public class PopupLoading : MonoBehaviour
{
    string header;
    string message;
    [SerializeField] GameObject UI;
    [SerializeField] Text txtHeader, txtMessage;
    [SerializeField] GameObject loadingIcon;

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
    /// <summary>
    /// Reads the panel's own active flag, so it is false while the panel is hidden even if this
    /// component is enabled.
    /// </summary>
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
    }
    public void OpenPopup(string header = "", string message = "")
    {
        this.Header = header;
        this.Message = message;
        TogglePopup(true);
    }
}

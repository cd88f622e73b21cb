/*
 * A confirm popup. OpenPopupConfirm sets the header, message and button caption, adds the given
 * action to the confirm button and shows the panel. ClosePopup hides the panel and removes the
 * action.
 */
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

public class PopupConfirm : MonoBehaviour
{
    string header;
    string message;
    [SerializeField] GameObject UI;
    [SerializeField] Text txtHeader, txtMessage;
    [SerializeField] Button btnConfirm;

    UnityAction action;
    [HideInInspector]
    public string Header
    {
        get
        {
            return header;
        }

        // Setting Header or Message also writes the Text field, so txtHeader and txtMessage must
        // be assigned first.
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
    public void TogglePopup(bool state)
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
        // All runtime listeners are removed, so an action from one opening cannot fire on a later
        // one.
        btnConfirm.onClick.RemoveAllListeners();
    }
    public void OpenPopupConfirm(string header = "", string message = "", string txtButton = "Confirm", UnityAction action = null)
    {
        this.Header = header;
        this.Message = message;
        this.action = action;
        btnConfirm.GetComponentInChildren<Text>().text = txtButton;
        btnConfirm.onClick.AddListener(this.action);
        TogglePopup(true);
    }
}

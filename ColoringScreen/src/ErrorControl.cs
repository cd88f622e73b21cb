/*
 * Shows this object and puts the given message into its serialized error Text.
 */
using UnityEngine;
using UnityEngine.UI;

public class ErrorControl : MonoBehaviour
{
    [SerializeField]
    private Text ErrorContent;

    public void OnNewError(string _content)
    {
        gameObject.SetActive(true);
        ErrorContent.text = _content;
    }
}

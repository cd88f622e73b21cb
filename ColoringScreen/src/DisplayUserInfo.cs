using UnityEngine;
using UnityEngine.UI;

public class DisplayUserInfo : MonoBehaviour
{
    private Text tmpInfo;

    private void Awake()
    {
        tmpInfo = GetComponent<Text>();
    }

    private void OnEnable()
    {
        if (tmpInfo == null)
        {
            return;
        }

        tmpInfo.text = string.Format("{0}-[{1}-{2}]-v{3}",
            GlobalData.Instance.UserInfo.id,
            GlobalData.Instance.DevicePackId,
            GlobalData.Instance.DeviceId,
            Preload.Instance.versionBundle);
    }
}

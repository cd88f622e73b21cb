using UnityEngine;
using UnityEngine.UI;

public class DisplayUserInfo : MonoBehaviour
{
    private Text txtInfo;

    private void Awake()
    {
        txtInfo = GetComponent<Text>();
    }

    private void OnEnable()
    {
        if (txtInfo == null)
        {
            return;
        }

        txtInfo.text = string.Format("{0}-[{1}-{2}]-v{3}",
            GlobalData.Instance.UserInfo.id,
            GlobalData.Instance.DevicePackId,
            GlobalData.Instance.DeviceId,
            Preload.Instance.versionBundle);
    }
}

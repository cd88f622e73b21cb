/*
 * Runs the login screen. On start it checks any stored token with the API and then goes to Main,
 * stays on Login, or enters the disabled-device state. When the user submits a code, the code is
 * posted to the device login endpoint and a loading modal is shown. The reply goes to
 * httpCallback, whose coroutine waits, closes the modal and parses the body. On success the token
 * and device fields are saved to PlayerPrefs, and the app joins the socket room and loads Main,
 * the same path a valid stored token takes.
 */
using Galtenix.Tools;
using Gravitons.UI.Modal;
using Newtonsoft.Json.Linq;
using System;
using System.Collections;
using UnityEngine;
using UnityEngine.Networking;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public class LoginController : MonoBehaviour {

    private WaitForSeconds waitForLoading = new WaitForSeconds(1);
    private WaitForSeconds waitForLoadingHalfASecond = new WaitForSeconds(0.5f);

    [SerializeField] private InputField inputDeviceID;
    [SerializeField] private ErrorControl errorControl;

    private Modal loadingModal;

    // Use this for initialization
    void Start()
    {
        CheckLogin();
    }

    void CheckLogin()
    {
        // The managers used below are only set up by the Preload scene, so without
        // Preload.Instance the app starts over from there.
        if (Preload.Instance == null)
        {
            SceneManager.LoadScene("Preload");
            return;
        }

        // With no stored token, reading UserToken already redirects to Login and returns empty, so
        // the API check is skipped.
        if (!string.IsNullOrEmpty(GlobalData.Instance.UserToken))
        {
            var result = ApiController.Instance.CheckToken(GlobalData.Instance.UserToken);
            var tokenCheckState = result.Item1;
            // 1 logs in directly. -1 loads Login if it is not the active scene. 0 logs in only
            // when Item2 is non-null and then calls DoDisableDevice. Every other value, and both
            // break cases, fall through to closing the loading screen so the form can be used.
            switch (tokenCheckState)
            {
                case 1:
                    ProceedLogin();
                    return;
                case -1:
                    if(!SceneManager.GetActiveScene().name.Equals("Login", StringComparison.OrdinalIgnoreCase))
                    {
                        LoadingScene.Instance.LoadScene("Login");
                    }
                    break;
                case 0:
                    if(result.Item2 != null)
                    {
                        ProceedLogin();
                        LoadingScene.Instance.DoDisableDevice();
                        return;
                    }
                    break;
            }
        }
        LoadingScene.Instance.CloseLoadingScene();
    }

    private void ProceedLogin()
    {
        // JoinRoom reads DevicePackId and DeviceName from GlobalData, so those values must already
        // be stored when this runs.
        SocketController.Instance.JoinRoom();
        LoadingScene.Instance.LoadScene("Main");
    }

    public void OnClickLogin()
    {
        // Spaces anywhere in the code are removed: "AB 12 CD" becomes "AB12CD". If nothing is
        // left, a notice is shown instead of a post.
        var inputCode = inputDeviceID.text.Replace(" ", "");
        if (!string.IsNullOrEmpty(inputCode))
        {
            ProcessLogin(inputCode);
        }
        else
        {
            ModalManager.Show(LoadingScene.PopupType.Default.ToString(), new GenericModalContent()
            {
                Title = "Notice",
                Body = "Invalid empty device id."
            },
                            new ModalButton()
                            {
                                Text = "Close",
                                CloseModalOnClick = true,
                                Color = GenericModal.ButtonColor.Gray,
                                IsActive = true
                            });
        }
    }

    public void ProcessLogin(string deviceID)
    {
        WWWForm form = new WWWForm();
        form.AddField("code", deviceID);
        form.AddField("deviceType", 2);

        HttpRequest.POST(gameObject,
            ConfigScript.DomainUrl + "/api/auth/logindevice",
            form);

        // Only one loading modal is created per instance; the callback coroutine closes it.
        if (loadingModal == null)
        {
            loadingModal = ModalManager.Show(LoadingScene.PopupType.Loading.ToString(),
                                     new LoadingModalContent()
                                     {
                                         Body = "Validating code..."
                                     },
                                     null);
        }
    }

    public void httpCallback(UnityWebRequest response)
    {
        StartCoroutine(C_ProcessHttpCallback(response));
    }

    IEnumerator C_ProcessHttpCallback(UnityWebRequest response)
    {
        yield return waitForLoading;

        if (loadingModal != null)
        {
            loadingModal.Close();
        }

        yield return waitForLoadingHalfASecond;

        // An empty body ends the coroutine with no message shown.
        if (string.IsNullOrEmpty(response.downloadHandler.text)) yield break;

        // A body that is not valid JSON becomes an empty object, so it has no statuscode and
        // control falls to the HTTP-status branch.
        JObject res = JsonHelper.IsValidJson(response.downloadHandler.text) ? JObject.Parse(response.downloadHandler.text) : new JObject();

        // Success depends on the statuscode inside the JSON body, while the failure branch checks
        // the HTTP response code.
        if (res["statuscode"]?.ToObject<int>() == 200)
        {
            // The "data" text is parsed again, and then its "device" text, to reach the token and
            // device fields.
            JObject data = JObject.Parse(JObject.Parse(res["data"].ToString())["device"].ToString());

            string token = data["token"].ToString();
            string deviceId = data["deviceId"].ToString();
            string devicePackId = data["devicePackId"].ToString();
            string deviceName = data["name"].ToString();

            PlayerPrefs.SetString(GlobalData.Pref_UserToken_string, token);
            PlayerPrefs.SetString(GlobalData.Pref_DevicePackId_string, devicePackId);
            PlayerPrefs.SetString(GlobalData.Pref_DeviceId_string, deviceId);
            PlayerPrefs.SetString(GlobalData.Pref_DeviceName_string, deviceName);

            // Clearing the cached token makes the next UserToken read pick up the new value from
            // PlayerPrefs.
            GlobalData.Instance.UserToken = string.Empty;

            ProceedLogin();
        }
        else if (response.responseCode == 400)
        {
            // A 400 reply that still carries a device object is shown as a disabled device, and
            // any other 400 as an invalid code. Replies that are neither 200 in the body nor 400
            // in HTTP show nothing.
            if (!string.IsNullOrEmpty(response.downloadHandler.text) && JsonHelper.IsValidJson(response.downloadHandler.text) && !JsonHelper.IsNullOrEmpty(JObject.Parse(response.downloadHandler.text)["data"]["device"]))
            {
                ModalManager.Show(LoadingScene.PopupType.Default.ToString(), new GenericModalContent()
                {
                    Title = "Notice",
                    Body = "Cannot login due to device is disabled."
                },
                                new ModalButton()
                                {
                                    Text = "Close",
                                    CloseModalOnClick = true,
                                    Color = GenericModal.ButtonColor.Gray,
                                    IsActive = true
                                });
                yield break;
            }
            ModalManager.Show(LoadingScene.PopupType.Default.ToString(), new GenericModalContent()
            {
                Title = "Notice",
                Body = "Invalid device id."
            },
                            new ModalButton()
                            {
                                Text = "Close",
                                CloseModalOnClick = true,
                                Color = GenericModal.ButtonColor.Gray,
                                IsActive = true
                            });
        }
    }

    public void ExitsApp()
    {
        Application.Quit();
    }
}

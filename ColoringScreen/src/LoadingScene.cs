/*
 * Keeps a persistent loading panel whose slider tracks an asynchronous scene load, and shows the
 * device-disabled and logout modals. LoadScene starts the load and resets the slider. Update then
 * moves the slider toward a cap that follows load progress but stops at 0.95 until
 * CloseLoadingScene lifts it to 1, after which the panel hides. The panel only closes once a
 * caller has called CloseLoadingScene.
 */
using Gravitons.UI.Modal;
using TMPro;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public class LoadingScene : MonoBehaviour
{
	public static LoadingScene Instance;

	[SerializeField]
	Slider loadingSlider;
	public GameObject PanelLoading;
	public  PopupConfirm PopupConfirm;
	public  PopupDisable PopupDisable;
	public PopupYesNo PopupYesNo;
	public PopupLoading PopupLoading;
	public GameObject NetworkIcon;

	bool isReadyToCloseLoadingScene;
	AsyncOperation operation;

	void Awake()
	{
		// Only the first instance registers itself and survives scene changes; later instances are
		// neither registered nor destroyed.
		if(Instance == null)
		{
			if (FindObjectOfType<LoadingScene>() == null)
			{
				SceneManager.LoadScene("Preload");
			}
			Instance = this;
			DontDestroyOnLoad(gameObject);
		}
	}

	[SerializeField]
	float loadingSceneMinDisplayTime = 2;
	/// <summary>
	/// Upper bound for the slider in Update; it stays below 1 until CloseLoadingScene runs.
	/// </summary>
	float targetValue = 1;
	public void LoadScene(string sceneName)
	{
		gameObject.SetActive(true);
		operation = SceneManager.LoadSceneAsync(sceneName);
		loadingSlider.value = 0;
		PanelLoading.SetActive(true);
		isReadyToCloseLoadingScene = false;
	}

	private void Update()
	{
		if (operation != null)
		{
			if (!isReadyToCloseLoadingScene)
			{
				// Capping at 0.95 keeps the slider from reaching 1, and so from hiding the panel,
				// while the load alone is finishing.
				targetValue = Mathf.Clamp(operation.progress, 0, 0.95f);
				if (operation.isDone)
				{
					operation.allowSceneActivation = true;
				}
			}

			// The slider rises by deltaTime / loadingSceneMinDisplayTime each frame. With the
			// default of 2 seconds, a 0.016 s frame adds 0.008, so a full bar takes at least 2
			// seconds however fast the scene loads.
			loadingSlider.value = Mathf.Clamp(loadingSlider.value + Time.deltaTime / loadingSceneMinDisplayTime, 0, targetValue);
			if (loadingSlider.value >= 1)
			{
				PanelLoading.SetActive(false);
				operation = null;
			}
		}
	}

	public void CloseLoadingScene()
	{
		isReadyToCloseLoadingScene = true;
		targetValue = 1;
	}

	/// <summary>
	/// Used through ToString as the key given to ModalManager.Show, so the member names themselves
	/// matter.
	/// </summary>
	public enum PopupType
	{
		Default,
		Loading
	}

	public void DoDisableDevice()
	{
        ModalManager.Show(
            PopupType.Default.ToString(),
            new GenericModalContent
            {
                Title = "Warning",
                Body = "Your device has been disabled"
            },
            new ModalButton
            {
                Text = "Close",
                Color = GenericModal.ButtonColor.Gray,
                CloseModalOnClick = true,
                IsActive = true
            },
            new ModalButton
            {
                Text = "Logout",
                Color = GenericModal.ButtonColor.Blue,
                CloseModalOnClick = true,
                IsActive = true,
                Callback = () => {
                    // Logout opens a second confirmation, and only its Yes button calls
                    // LogoutDevice.
                    ModalManager.Show(
                            PopupType.Default.ToString(),
                            new GenericModalContent
                            {
                                Title = "Logout device",
                                Body = "Are you sure logging out?"
                            },
                            new ModalButton
                            {
                                Text = "No",
                                Color = GenericModal.ButtonColor.Gray,
                                CloseModalOnClick = true,
                                IsActive = true
                            },
                            new ModalButton
                            {
                                Text = "Yes",
                                Color = GenericModal.ButtonColor.Blue,
                                CloseModalOnClick = true,
                                IsActive = true,
                                Callback = () => {
                                    ApiController.Instance.LogoutDevice();
                                }
                            });
                }
            });
	}
}

using System.Collections;
using System.IO;
using System.Linq;
using Newtonsoft.Json;
using Scripts.Behavior;
using UnityEngine;
using UnityEngine.SceneManagement;

/// <summary>
/// Main scene: loads the current theme, then turns each received coloured page into an animal
/// that walks under its sender's name.
/// </summary>
public class AppController : MonoBehaviour
{
    private static readonly string TAG = "AppController";
    public static AppController Instance;

    public GameObject sampleContainer;
    [SerializeField] QueueControl queueControl;
    // Inactive template of the name label; each animal gets a clone.
    [SerializeField] ModelUIName nameLabel;

    void Awake()
    {
        Instance = this;
    }

    void Start()
    {
        if (Preload.Instance == null)
        {
            SceneManager.LoadScene("Preload");
            return;
        }
        StartCoroutine(C_LoadTheme());
    }

    IEnumerator C_LoadTheme()
    {
        var theme = GlobalData.Instance.CurrentTheme;
        new BundleVersionChecker(theme).CheckVersion();

        // The models of an earlier Main went with that scene, so wait for this load's own.
        BundleManager.ListModels = null;
        BundleManager.LoadAssetBundle(theme, GlobalData.Instance.UserDlcs.Select(folder => new Dlc { content = folder }).ToList());
        while (BundleManager.ListModels == null)
        {
            yield return null;
        }

        var audioSource = Preload.Instance.GetComponent<AudioSource>();
        audioSource.clip = BundleManager.BackgroundMusic;
        audioSource.Play();

        var setting = JsonConvert.DeserializeObject<AppSetting>(File.ReadAllText(Path.Combine(Application.streamingAssetsPath, "AppSetting.json")));
        queueControl.InitData(setting.ModelExistTime, setting.TimeMoveOff, setting.ModelLimit);

        LoadingScene.Instance.CloseLoadingScene();
    }

    /// <summary>
    /// The file name starts with the model's name; the new animal shows once QueueControl's delay
    /// has passed.
    /// </summary>
    public void OnReceiveTexture(string base64, string fileName, string deviceName, string deviceId)
    {
        var sample = BundleManager.ListModels.FirstOrDefault(m => fileName.ToLower().StartsWith(m.Key)).Value;
        if (sample == null)
        {
            DebugUtils.PrintLog(TAG, "OnReceiveTexture", $"No model for {fileName}.", DebugUtils.LogType.Error);
            return;
        }

        var model = Instantiate(sample, sampleContainer.transform);
        var texture = new Texture2D(2, 2);
        texture.LoadImage(System.Convert.FromBase64String(base64));
        foreach (var rdr in model.GetComponentsInChildren<Renderer>())
        {
            rdr.material.mainTexture = texture;
        }

        var label = Instantiate(nameLabel, nameLabel.transform.parent);
        label.gameObject.SetActive(true);
        label.SetTarget(model.transform, deviceName);

        var delay = queueControl.AddAnimalToQueue(model.GetComponent<IAnimal>());
        StartCoroutine(C_ShowModel(model, delay));
        SocketController.Instance.ResponseReceiveTexture(deviceId, (int)delay);
    }

    IEnumerator C_ShowModel(GameObject model, float delay)
    {
        yield return new WaitForSeconds(delay);
        model.SetActive(true);
    }
}

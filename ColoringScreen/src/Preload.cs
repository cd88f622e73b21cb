/*
 * A persistent object that starts the app: it sets Preload.Instance, survives scene loads and
 * opens Login. Other screens check that instance and come back here if it is missing. It also
 * loads a theme's asset bundle from disk into BundleManager's models, boundaries and music.
 */
using System.Collections;
using System.Collections.Generic;
using System.IO;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using UnityEngine.Networking;

public class Preload : MonoBehaviour
{
    readonly string TAG = "Preload";
    public static Preload Instance;

    public Material unlitMaterial;
    public string versionBundle;

    private void Awake()
    {
        Instance = this;
        DontDestroyOnLoad(this);
        Application.targetFrameRate = 60;
    }

    void Start()
    {
        LoadingScene.Instance.LoadScene("Login");
    }

    public void ExitApplication()
    {
        Application.Quit();
    }
    public void LoadBundle(Theme theme, List<Dlc> dlcs)
    {
        StartCoroutine(C_LoadBundle(theme, dlcs));
    }

    public IEnumerator C_LoadBundle(Theme theme, List<Dlc> dlcs)
    {
        // Find name of asset bundle
        FileInfo[] files = new DirectoryInfo(Path.Combine(ConfigScript.AssetPath, theme.themeId.ToString())).GetFiles("*.unity3d");

        // A theme folder with no .unity3d file leaves BundleManager unchanged. If there are
        // several, only the first one returned is used.
        if (files.Length == 0)
        {
            yield break;
        }

        string fileName = files[0].FullName;
        AssetBundleCreateRequest assetBundleRequest = AssetBundle.LoadFromFileAsync(fileName);
        yield return assetBundleRequest;
        AssetBundle myLoadedAssetBundle = assetBundleRequest.assetBundle;

        BundleManager.ListModels = BundleManager.LoadModel(myLoadedAssetBundle, theme, dlcs);
        BundleManager.Boundaries = BundleManager.LoadBoundaries(myLoadedAssetBundle);
        BundleManager.BackgroundMusic = BundleManager.LoadThemeSound(myLoadedAssetBundle);

        // Unload(false) frees the bundle but keeps the assets already loaded from it, which
        // BundleManager still holds.
        myLoadedAssetBundle.Unload(false);
    }
}

/*
 * Loads a theme's content out of a Unity AssetBundle: model prefabs from the default folder and
 * from each DLC folder, behaviour components from two assemblies on disk, animator controllers,
 * the boundaries object and the background music. LoadModel drives the model path.
 * LoadModelFromBundle places, re-materials and hides each model in one dictionary keyed by object
 * name, and then LoadModelBehaviorScript and LoadModelAnimation attach components by matching
 * those keys against type names and asset paths. LoadAssetBundle only hands the work to Preload,
 * and the static properties are settable slots for loaded results.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public static class BundleManager
{
    private static readonly string TAG = "BundleManager";
    public enum AssetResource
    {
        Background,
        BackgroundMenu,
        BackgroundScan,
        BackgroundMusic,
        Boundaries,
        PlayButton,
        ScanButton,
        SendButton,
    }

    /// <summary>
    /// Indexed by the enum's integer value, so the order must match AssetResource entry for entry;
    /// for example, BackgroundMusic is 3 and maps to "backgroundmusic".
    /// </summary>
    public static readonly string[] AssetResource_string =
    {
        "background",
        "backgroundmenu",
        "backgroundscan",
        "backgroundmusic",
        "boundaries",
        "playbutton",
        "scanbutton",
        "sendbutton"
    };

    /// <summary>
    /// Casts the enum to int and indexes the array, so a value outside 0 to 7 throws
    /// IndexOutOfRangeException.
    /// </summary>
    public static string GetString(AssetResource assetResource)
    {
        return AssetResource_string[(int) assetResource];
    }

    public static Dictionary<string, GameObject> ListModels { get; set; }
    public static GameObject Boundaries { get; set; }

    public static AudioClip BackgroundMusic { get; set; }

    /// <summary>
    /// Returns true whatever happens, because the loading is delegated to
    /// Preload.Instance.LoadBundle, so the result does not report whether the bundle loaded.
    /// </summary>
    public static bool LoadAssetBundle(Theme theme, List<Dlc> dlcs = null)
    {
        Preload.Instance.LoadBundle(theme, dlcs);
        return true;
    }

    public static Dictionary<string, GameObject> LoadModel(AssetBundle bundle, Theme theme,
        List<Dlc> dlcs = null)
    {
        var dictModels = new Dictionary<string, GameObject>();

        // GetAllAssetNames returns lower-case full paths, so the filters below match path segments
        // such as "/model/default/".
        var assets = bundle.GetAllAssetNames().ToList();
        var models = assets.Where(w => w.Contains("/model/default/")).ToList(); //get all models.
        LoadModelFromBundle(bundle, dictModels, models);
        if (dlcs != null && dlcs.Count > 0) //theme has DLC.
        {
            foreach (var dlc in dlcs)
            {
                // An empty content is only logged and not skipped, so the search below still runs
                // with an empty folder segment.
                if (string.IsNullOrEmpty(dlc.content))
                {
                    DebugUtils.PrintLog(TAG, "LoadModel",
                        $"Dlc content is null or empty (dlcId {dlc.dlcId})", DebugUtils.LogType.Error);
                }
                // DLC models go into the same dictionary as the default ones, so a DLC model whose
                // object name equals an existing key makes Dictionary.Add throw ArgumentException.
                var dlcModels = assets.Where(w => w.Contains($"/model/{dlc.content}/")).ToList();
                LoadModelFromBundle(bundle, dictModels, dlcModels);
            }
        }//if (DLC).
        // Scripts and animators are attached only after every model is in the dictionary, because
        // both steps look models up by the dictionary keys.
        LoadModelBehaviorScript(dictModels, theme);
        LoadModelAnimation(dictModels, bundle, assets);
        
        return dictModels;
    }

    public static void LoadModelAnimation(Dictionary<string, GameObject> dictModels, AssetBundle bundle, List<string> assets)
    {
        foreach (var model in dictModels)
        {
            // Case-sensitive substring match against lower-case paths, so the model name must be
            // lower case to match; key "car" would also match ".../racecar_animator.controller",
            // and only the first match is used.
            var animPath = assets.Where(w => w.Contains($"{model.Key}_animator")).FirstOrDefault();
            if (!string.IsNullOrEmpty(animPath))
            {
                var anim = bundle.LoadAsset<RuntimeAnimatorController>(animPath);
                model.Value.GetComponent<Animator>().runtimeAnimatorController = anim;
            }
            else
            {
                DebugUtils.PrintLog(TAG, "LoadModelAnimation", $"ThemeCannot find animator for {model}", DebugUtils.LogType.Error);
            }
        }
    }

    public static GameObject LoadBoundaries(AssetBundle bundle)
    {
        // Instantiates a copy at the scene root with zero position and rotation; when the bundle
        // has no "boundaries" asset, it logs and returns null.
        if (bundle.Contains(GetString(AssetResource.Boundaries)))
        {
            var bound = GameObject.Instantiate(bundle.LoadAsset<GameObject>(GetString(AssetResource.Boundaries)));

            bound.transform.localPosition = new Vector3(0f, 0f, 0f);

            bound.transform.eulerAngles = new Vector3(0f, 0f, 0f);
            return bound;
        }
        else
        {
            DebugUtils.PrintLog(TAG, "LoadBoundaries", "Theme boundaries not found.", DebugUtils.LogType.Error);
            return null;
        }
    }

    public static void LoadModelFromBundle(AssetBundle bundle, Dictionary<string, GameObject> dictModels,
        List<string> models)
    {
        foreach (var m in models)
        {
            // The loaded asset is not instantiated, so the parent, transform, material and active
            // changes below are made on the object that LoadAsset returns.
            var model = bundle.LoadAsset<GameObject>(m);
            // The parent is set before localPosition so that (0, 0, -10) is measured from
            // sampleContainer; the -90 degree Y rotation is in world space.
            model.transform.parent = AppController.Instance.sampleContainer.transform;
            model.transform.eulerAngles = new Vector3(0f, -90f, 0f);
            model.transform.localScale = new Vector3(2f, 2f, 2f);
            model.transform.localPosition = new Vector3(0f, 0f, -10f);

            var renderers = model.GetComponentsInChildren<Renderer>();
            foreach (var rdr in renderers)
            {
                // Every renderer in the model's hierarchy gets Preload's unlit material as its
                // shared material, which replaces the materials from the bundle.
                rdr.sharedMaterial = Preload.Instance.unlitMaterial;
            }

            // Models start hidden, and each is keyed by its GameObject name, not by its asset
            // path.
            model.SetActive(false);
            dictModels.Add(model.name, model);
        }
    }

    public static void LoadModelBehaviorScript(Dictionary<string, GameObject> dicModels, Theme theme)
    {
        Assembly assembly = null;
        var scriptPath = Path.Combine(ConfigScript.AssetPath, theme.themeId.ToString(),
            "script.dll");
        var sharedLibraryPath = Path.Combine(ConfigScript.AssetPath, theme.themeId.ToString(),
            "SharedLibrary.dll");
        // Both DLLs must be in AssetPath/themeId; SharedLibrary.dll is loaded first and its
        // assembly is not kept, so only the types in script.dll are searched.
        if (File.Exists(scriptPath) && File.Exists(sharedLibraryPath))
        {
            Assembly.Load(File.ReadAllBytes(sharedLibraryPath));
            assembly = Assembly.Load(File.ReadAllBytes(scriptPath));
        }
        else
        {
            DebugUtils.PrintLog(TAG, "LoadModelBehaviorScript", "Scripts not found.", DebugUtils.LogType.Error);
            return;
        }

        foreach (var model in dicModels)
        {
            // Takes the first type whose lower-cased full name contains the model key, so key
            // "bear" matches "Theme.BearBehavior", and a key with capital letters never matches.
            var script = assembly.GetTypes().Where(w => w.FullName.ToLower().Contains(model.Key)).FirstOrDefault();
            if (script != null)
            {
                model.Value.AddComponent(script);
            }
            else
            {
                DebugUtils.PrintLog(TAG, "LoadModelBehaviorScript", $"Model: {model.Key} missing script.", DebugUtils.LogType.Error);
            }
        }
    }

    public static AudioClip LoadThemeSound(AssetBundle bundle)
    {
        // Logs and returns null when the bundle has no "backgroundmusic" asset.
        if (!bundle.Contains(GetString(AssetResource.BackgroundMusic)))
        {
            DebugUtils.PrintLog(TAG, "LoadThemeSound", "Background music not found.", DebugUtils.LogType.Error);
            return null;
        }

        return bundle.LoadAsset<AudioClip>(GetString(AssetResource.BackgroundMusic));
    }
}

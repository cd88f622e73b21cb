// Stand-in for the Unity engine (not Unity itself): time, logging, application paths,
// PlayerPrefs, input, scenes and the plain components the scripts touch (physics fields,
// renderers, audio, camera, animator, asset bundles). Nothing here renders or simulates.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text.Json;

namespace UnityEngine
{
    [AttributeUsage(AttributeTargets.Field)] public sealed class SerializeField : Attribute { }
    [AttributeUsage(AttributeTargets.Field | AttributeTargets.Property)] public sealed class HideInInspector : Attribute { }
    [AttributeUsage(AttributeTargets.Field)] public sealed class TooltipAttribute : Attribute { public TooltipAttribute(string tooltip) { } }
    [AttributeUsage(AttributeTargets.Field, AllowMultiple = true)] public sealed class HeaderAttribute : Attribute { public HeaderAttribute(string header) { } }

    public static class Time
    {
        public static float deltaTime { get; internal set; }
        public static float time { get; internal set; }
        /// <summary>
        /// This is the same value as time, but Unity's counts real seconds since startup, apart
        /// from pauses or time scale.
        /// </summary>
        public static float realtimeSinceStartup => time;
    }

    public static class Debug
    {
        public static void Log(object message) => Console.WriteLine($"[Log] {message}");
        public static void LogWarning(object message) => Console.WriteLine($"[Warning] {message}");
        public static void LogError(object message) => Console.WriteLine($"[Error] {message}");
        public static void LogException(Exception exception) => Console.WriteLine($"[Exception] {exception.GetType().Name}: {exception.Message}");
    }

    public static class Application
    {
        /// <summary>UNITY_PERSISTENT_DATA_PATH points it elsewhere, so each run can keep its own folder.</summary>
        public static string persistentDataPath =>
            Environment.GetEnvironmentVariable("UNITY_PERSISTENT_DATA_PATH") is string path && path.Length > 0
                ? path
                : Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData), "ColoringScreen");
        public static string streamingAssetsPath => Path.Combine(AppContext.BaseDirectory, "StreamingAssets");
        public static int targetFrameRate { get; set; }

        public static void Quit()
        {
            Console.WriteLine("[Application] Quit");
            Engine.quit = true;
        }
    }

    /// <summary>Kept in PlayerPrefs.json under persistentDataPath, so values survive a restart.</summary>
    public static class PlayerPrefs
    {
        static string loadedFrom;
        static Dictionary<string, string> values;

        static Dictionary<string, string> Values
        {
            get
            {
                var file = Path.Combine(Application.persistentDataPath, "PlayerPrefs.json");
                if (loadedFrom != file)
                {
                    loadedFrom = file;
                    values = File.Exists(file) ? JsonSerializer.Deserialize<Dictionary<string, string>>(File.ReadAllText(file)) : new Dictionary<string, string>();
                }
                return values;
            }
        }

        public static bool HasKey(string key) => Values.ContainsKey(key);
        public static string GetString(string key, string defaultValue = "") => Values.TryGetValue(key, out var v) ? v : defaultValue;

        public static void SetString(string key, string value)
        {
            Values[key] = value;
            // Each SetString writes the whole file at once, but Unity keeps changes in memory
            // until Save or quit.
            Save();
        }

        public static void Save()
        {
            Directory.CreateDirectory(Path.GetDirectoryName(loadedFrom));
            File.WriteAllText(loadedFrom, JsonSerializer.Serialize(Values));
        }
    }

    public enum KeyCode { None = 0, Return = 13, Escape = 27, Space = 32 }

    public static class Input
    {
        public static bool GetKeyDown(KeyCode key) => Engine.keysDown.Contains(key);
    }

    public static class Physics
    {
        static readonly HashSet<(int, int)> ignored = new HashSet<(int, int)>();

        /// <summary>
        /// Any layer numbers are accepted here; Unity throws for layers outside 0 to 31.
        /// </summary>
        public static void IgnoreLayerCollision(int layer1, int layer2, bool ignore = true)
        {
            var pair = (Math.Min(layer1, layer2), Math.Max(layer1, layer2));
            if (ignore) ignored.Add(pair); else ignored.Remove(pair);
        }

        public static bool GetIgnoreLayerCollision(int layer1, int layer2) => ignored.Contains((Math.Min(layer1, layer2), Math.Max(layer1, layer2)));
    }

    public enum CollisionDetectionMode { Discrete, Continuous, ContinuousDynamic, ContinuousSpeculative }
    public enum RigidbodyInterpolation { None, Interpolate, Extrapolate }
    [Flags] public enum RigidbodyConstraints { None = 0, FreezeRotation = 112 }

    public class Rigidbody : Component
    {
        public bool useGravity = true;
        public float mass = 1;
        public CollisionDetectionMode collisionDetectionMode;
        public RigidbodyInterpolation interpolation;
        public RigidbodyConstraints constraints;
    }

    public class Collider : Component { }

    public class CapsuleCollider : Collider
    {
        public Vector3 center;
        public float radius = 0.5f;
        public float height = 2f;
        public int direction = 1;
    }

    public class PhysicMaterial : Object { }

    public class Texture : Object { }

    public class Texture2D : Texture
    {
        public byte[] data;
        public Texture2D(int width, int height) { }
        /// <summary>
        /// Any non-empty bytes succeed and are stored undecoded; Unity returns false for data that
        /// is not a valid image.
        /// </summary>
        public bool LoadImage(byte[] bytes)
        {
            data = bytes;
            return bytes != null && bytes.Length > 0;
        }
    }

    public class Material : Object
    {
        public Texture mainTexture { get; set; }
        public Material(string name) { this.name = name; }
        public Material(Material source) : this(source.name) { mainTexture = source.mainTexture; }
    }

    public class Renderer : Component
    {
        Material instance;
        public Material sharedMaterial { get; set; }
        /// <summary>As in Unity, reading material gives this renderer its own copy.</summary>
        public Material material
        {
            // Here sharedMaterial never changes and the copy keeps its plain name; in Unity
            // sharedMaterial then returns this copy, named with an added (Instance).
            get => instance ??= sharedMaterial == null ? new Material(name) : new Material(sharedMaterial);
            set => instance = value;
        }
    }

    public class AudioClip : Object { }

    public class AudioSource : Behaviour
    {
        public AudioClip clip;
        public bool isPlaying { get; private set; }

        public void Play()
        {
            isPlaying = true;
            Console.WriteLine($"[Audio] play {clip?.name}");
        }

        public void Stop()
        {
            isPlaying = false;
            Console.WriteLine("[Audio] stop");
        }
    }

    public class Camera : Behaviour
    {
        /// <summary>
        /// When no camera is tagged MainCamera, any camera, enabled or not, is returned; Unity then
        /// returns null.
        /// </summary>
        public static Camera main => Object.FindObjectsOfType<Camera>().OrderBy(c => c.tag == "MainCamera" ? 0 : 1).FirstOrDefault();

        /// <summary>A plain projection: one world unit is 100 pixels from the centre of a 1920x1080 screen.</summary>
        public Vector3 WorldToScreenPoint(Vector3 position)
        {
            var p = position - transform.position;
            return new Vector3(960 + p.x * 100, 540 + p.y * 100, p.z);
        }
    }

    public class AnimationEvent
    {
        public string functionName;
        public float time;
    }

    public class AnimationClip : Object
    {
        internal readonly List<AnimationEvent> events = new List<AnimationEvent>();
        public float length { get; set; }
        public void AddEvent(AnimationEvent evt) => events.Add(evt);
    }

    public class RuntimeAnimatorController : Object
    {
        internal readonly Dictionary<int, AnimationClip> states = new Dictionary<int, AnimationClip>();
        /// <summary>Maps a state name to the clip that plays in it.</summary>
        public void SetState(string state, AnimationClip clip) => states[Animator.StringToHash(state)] = clip;
    }

    /// <summary>Plays the clip that its controller maps to a state, and fires the clip's events at their times.</summary>
    public class Animator : Behaviour
    {
        AnimationClip playing;
        float playTime;

        public RuntimeAnimatorController runtimeAnimatorController { get; set; }

        public static int StringToHash(string name)
        {
            unchecked
            {
                int hash = (int)2166136261;
                foreach (var ch in name) hash = (hash ^ ch) * 16777619;
                return hash;
            }
        }

        public void Play(int stateNameHash)
        {
            playing = null;
            // A state the controller does not map just stops playback silently, but Unity logs a
            // warning.
            runtimeAnimatorController?.states.TryGetValue(stateNameHash, out playing);
            playTime = 0;
        }

        void Update()
        {
            if (playing == null) return;
            var clip = playing;
            var before = playTime;
            playTime += Time.deltaTime;
            foreach (var evt in clip.events.Where(e => e.time > before - 1e-6f && e.time <= playTime).ToList())
                gameObject.SendMessage(evt.functionName);
            if (playTime >= clip.length && ReferenceEquals(playing, clip)) playing = null;
        }
    }

    public class AssetBundleCreateRequest : AsyncOperation
    {
        public AssetBundle assetBundle { get; internal set; }
    }

    /// <summary>
    /// The stand-in's bundle format: a text file with one asset path a line. Loaded assets are
    /// blank placeholders named after their file; a prefab GameObject has an Animator and a child
    /// Renderer.
    /// </summary>
    public class AssetBundle : Object
    {
        string[] assets;

        public static AssetBundleCreateRequest LoadFromFileAsync(string path)
        {
            var request = new AssetBundleCreateRequest();
            request.assetBundle = new AssetBundle
            {
                name = Path.GetFileName(path),
                assets = File.ReadAllLines(path).Select(l => l.Trim().ToLowerInvariant()).Where(l => l.Length > 0).ToArray()
            };
            // The bundle is read and the request completed within this call; Unity loads it over
            // later frames.
            request.Complete();
            return request;
        }

        public string[] GetAllAssetNames() => assets.ToArray();

        string Find(string name) => assets.FirstOrDefault(a => a == name.ToLowerInvariant() || ShortName(a) == name.ToLowerInvariant());
        static string ShortName(string path) => Path.GetFileNameWithoutExtension(path);

        public bool Contains(string name) => Find(name) != null;

        public T LoadAsset<T>(string name) where T : Object
        {
            var path = Find(name);
            if (path == null) return null;
            if (typeof(T) == typeof(GameObject))
            {
                // Each load creates a new active object in the scene, but in Unity a loaded prefab
                // stays an asset outside it.
                var go = new GameObject(ShortName(path));
                go.AddComponent<Animator>();
                new GameObject("Mesh").AddComponent<Renderer>().transform.parent = go.transform;
                return go as T;
            }
            var asset = (T)Activator.CreateInstance(typeof(T), true);
            asset.name = ShortName(path);
            if (asset is AnimationClip clip) clip.length = 1f;
            return asset;
        }

        /// <summary>
        /// The argument is ignored and only the names are cleared; Unity with true also destroys
        /// loaded objects.
        /// </summary>
        public void Unload(bool unloadAllLoadedObjects) => assets = Array.Empty<string>();
    }
}

namespace UnityEngine.SceneManagement
{
    public struct Scene
    {
        public string name { get; internal set; }
    }

    public static class SceneManager
    {
        public static Scene GetActiveScene() => new Scene { name = Engine.activeScene };
        /// <summary>As in Unity, the scene loads at the start of the next frame.</summary>
        public static void LoadScene(string sceneName) => Engine.RequestScene(sceneName);
        public static AsyncOperation LoadSceneAsync(string sceneName) => Engine.RequestScene(sceneName);
    }
}

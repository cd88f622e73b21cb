using System;
using System.Collections.Concurrent;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Http;
using System.Net.Sockets;
using System.Runtime.CompilerServices;
using System.Text;
using System.Threading;
using UnityEngine;
using Xunit;

// The engine stand-in and GlobalData are process-wide, as in Unity: tests run one at a time.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>
/// Test helper: runs the backend stand-in from stubs/server on a free loopback port, points the
/// app at it, and gives each test run its own persistent data folder.
/// </summary>
static class Backend
{
    public static readonly string Root = FindRoot(AppContext.BaseDirectory);
    public static readonly ConcurrentQueue<string> Lines = new ConcurrentQueue<string>();
    /// <summary>The app's console lines: its screen and logs.</summary>
    public static readonly ConcurrentQueue<string> Screen = new ConcurrentQueue<string>();
    public static string Url;
    static Process server;
    static string serverData;

    [ModuleInitializer]
    internal static void Init()
    {
        var listener = new TcpListener(IPAddress.Loopback, 0);
        listener.Start();
        Url = $"http://127.0.0.1:{((IPEndPoint)listener.LocalEndpoint).Port}";
        listener.Stop();
        Environment.SetEnvironmentVariable("COLORING_SERVER_URL", Url);
        Environment.SetEnvironmentVariable("UNITY_PERSISTENT_DATA_PATH", Directory.CreateTempSubdirectory("coloring-tests").FullName);
        AppDomain.CurrentDomain.ProcessExit += (s, e) => Stop();
        Console.SetOut(new Recorder());
    }

    class Recorder : StringWriter
    {
        public override void WriteLine(string value) => Screen.Enqueue(value);
    }

    static string FindRoot(string dir) => File.Exists(Path.Combine(dir, "ColoringScreen.slnx")) ? dir : FindRoot(Path.GetDirectoryName(dir.TrimEnd('/')));

    /// <summary>Starts the server on the given data file (default: the shipped one), once.</summary>
    public static void Start(string dataFile = null)
    {
        dataFile ??= Path.Combine(Root, "stubs", "server", "data.json");
        if (server != null && serverData == dataFile) return;
        Stop();
        Lines.Clear();
        var info = new ProcessStartInfo("node", "server.js")
        {
            WorkingDirectory = Path.Combine(Root, "stubs", "server"),
            RedirectStandardOutput = true,
        };
        info.Environment["COLORING_PORT"] = new Uri(Url).Port.ToString();
        info.Environment["COLORING_DATA"] = dataFile;
        var ready = new ManualResetEventSlim();
        server = Process.Start(info);
        serverData = dataFile;
        server.OutputDataReceived += (s, e) =>
        {
            if (e.Data == null) return;
            Lines.Enqueue(e.Data);
            if (e.Data.StartsWith("backend stand-in on")) ready.Set();
        };
        server.BeginOutputReadLine();
        Assert.True(ready.Wait(TimeSpan.FromSeconds(20)), "the backend stand-in did not start");
    }

    public static void Stop()
    {
        if (server == null) return;
        server.Kill();
        server.WaitForExit();
        server = null;
    }

    /// <summary>The admin endpoint: emits an event with its payload to a room.</summary>
    public static void Emit(string room, string eventName, object payload)
    {
        var body = Newtonsoft.Json.JsonConvert.SerializeObject(new { room, @event = eventName, payload });
        using var client = new HttpClient();
        client.PostAsync(Url + "/admin/emit", new StringContent(body, Encoding.UTF8, "application/json")).Result.EnsureSuccessStatusCode();
    }

    /// <summary>Waits for the server to print a line holding the text.</summary>
    public static string WaitForLine(string text, float seconds = 10) =>
        Frames.Until(() => Lines.Any(l => l.Contains(text)), seconds) ? Lines.First(l => l.Contains(text)) : null;

    /// <summary>Stores a device session in PlayerPrefs under LoginController's keys.</summary>
    public static void StoreSession(string token, string deviceId = "101", string packId = "501", string name = "Lobby screen")
    {
        GlobalData.Instance.ResetGlobalData();
        PlayerPrefs.SetString(GlobalData.Pref_UserToken_string, token);
        PlayerPrefs.SetString(GlobalData.Pref_DevicePackId_string, packId);
        PlayerPrefs.SetString(GlobalData.Pref_DeviceId_string, deviceId);
        PlayerPrefs.SetString(GlobalData.Pref_DeviceName_string, name);
    }
}

/// <summary>Test helper: steps the engine stand-in as the player loop would.</summary>
static class Frames
{
    /// <summary>Steps frames of the given length until the condition holds or the time is up.</summary>
    public static bool Until(Func<bool> condition, float seconds = 10, float frame = 1f / 60f)
    {
        var deadline = DateTime.UtcNow.AddSeconds(seconds);
        while (!condition())
        {
            if (DateTime.UtcNow > deadline) return false;
            Engine.Step(frame);
            Thread.Sleep(2);
        }
        return true;
    }

    /// <summary>Steps the given game time.</summary>
    public static void Run(float seconds, float frame = 1f / 60f)
    {
        for (var i = (int)System.Math.Round(seconds / frame); i > 0; i--) Engine.Step(frame);
    }

    /// <summary>A fresh start of the program on the given scene, as the start runs it.</summary>
    public static void Boot(string scene = "Preload")
    {
        Scenes.RegisterAll();
        Clear();
        UnityEngine.SceneManagement.SceneManager.LoadScene(scene);
        Engine.Step();
    }

    /// <summary>A start with the lobby screen's stored session, until Main has loaded its theme.</summary>
    public static void BootMain()
    {
        Backend.StoreSession("token-lobby-101");
        Boot();
        Assert.True(Until(() => InScene("Main") && BundleManager.ListModels != null && !LoadingScene.Instance.PanelLoading.activeSelf, 20));
    }

    /// <summary>The bodies of the open "Default" modals.</summary>
    public static string[] Notices() =>
        UnityEngine.Object.FindObjectsOfType<Gravitons.UI.Modal.GenericModal>().Select(m => m.Body).ToArray();

    public static bool InScene(string name) => UnityEngine.SceneManagement.SceneManager.GetActiveScene().name == name;

    /// <summary>
    /// Destroys every object, kept ones too, and takes up any scene load still pending with an
    /// empty scene, so a test starts from an empty world.
    /// </summary>
    public static void Clear()
    {
        foreach (var go in Engine.Objects) UnityEngine.Object.Destroy(go);
        Engine.RegisterScene("Empty", () => { });
        UnityEngine.SceneManagement.SceneManager.LoadScene("Empty");
        Engine.Step();
    }
}

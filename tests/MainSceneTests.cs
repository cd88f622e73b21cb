/*
 * These tests cover the Main scene. They check theme package download and version checking in the
 * theme-1 asset folder, the bundle's models and music, and incoming textures that become labelled
 * animals capped at a limit. They also check the info controls. Later tests rely on files that an
 * earlier BootMain has already downloaded into that folder.
 */
using System.IO;
using System.Linq;
using Newtonsoft.Json.Linq;
using Scripts.Behavior;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class MainSceneTests
{
    /// <summary>
    /// The download folder for the theme with id 1, under the app's asset path.
    /// </summary>
    static readonly string ThemeFolder = Path.Combine(ConfigScript.AssetPath, "1");

    public MainSceneTests()
    {
        Backend.Start();
    }

    static string[] Downloaded() => Directory.GetFiles(ThemeFolder).Select(Path.GetFileName).OrderBy(n => n, System.StringComparer.Ordinal).ToArray();

    [Fact]
    public void FirstRunDownloadsTheThemesPackagesAndASecondRunNothing()
    {
        // Removing the folder makes the first boot download every package.
        if (Directory.Exists(ThemeFolder)) Directory.Delete(ThemeFolder, true);

        Frames.BootMain();
        var written = Directory.GetFiles(ThemeFolder).ToDictionary(f => f, File.GetLastWriteTimeUtc);
        Frames.BootMain();

        Assert.Equal(new[] { "SharedLibrary.dll", "script.dll", "version.txt", "windows_bundle.unity3d" }, Downloaded());
        // version.txt holds one name:version line per package, in the server's package order
        // rather than the sorted file order.
        Assert.Equal(new[] { "windows_bundle.unity3d:1", "script.dll:1", "SharedLibrary.dll:1" }, File.ReadAllLines(Path.Combine(ThemeFolder, "version.txt")));
        Assert.All(written, w => Assert.Equal(w.Value, File.GetLastWriteTimeUtc(w.Key)));
    }

    [Fact]
    public void RaisedVersionDownloadsOnlyTheChangedFileAndRetriesAFailedDownload()
    {
        Frames.BootMain();
        var data = JObject.Parse(File.ReadAllText(Path.Combine(Backend.Root, "stubs", "server", "data.json")));
        // This raises the package at index 1 to version "2"; the assertions below show that it is
        // script.dll.
        data["themes"][0]["versions"][0]["packages"][1]["version"] = "2";
        var raised = Path.Combine(Path.GetTempPath(), "coloring-raised.json");
        File.WriteAllText(raised, data.ToString());
        var bundle = File.GetLastWriteTimeUtc(Path.Combine(ThemeFolder, "windows_bundle.unity3d"));
        var script = File.GetLastWriteTimeUtc(Path.Combine(ThemeFolder, "script.dll"));

        // The checker is built while the stub serves the raised data, then the backend stops
        // before CheckVersion. The download fails, so script.dll keeps its timestamp and
        // version.txt does not record script.dll:2.
        Backend.Start(raised);
        Backend.StoreSession("token-lobby-101");
        var interrupted = new BundleVersionChecker(GlobalData.Instance.CurrentTheme);
        Backend.Stop();
        interrupted.CheckVersion();
        Assert.Equal(script, File.GetLastWriteTimeUtc(Path.Combine(ThemeFolder, "script.dll")));
        Assert.DoesNotContain("script.dll:2", File.ReadAllLines(Path.Combine(ThemeFolder, "version.txt")));

        // With the backend back up, a new checker downloads only the changed script.dll.
        // Restarting with the default data afterwards keeps it from leaking into other tests.
        Backend.Start(raised);
        new BundleVersionChecker(GlobalData.Instance.CurrentTheme).CheckVersion();
        Backend.Start();

        Assert.Equal(bundle, File.GetLastWriteTimeUtc(Path.Combine(ThemeFolder, "windows_bundle.unity3d")));
        Assert.NotEqual(script, File.GetLastWriteTimeUtc(Path.Combine(ThemeFolder, "script.dll")));
        Assert.Contains("script.dll:2", File.ReadAllLines(Path.Combine(ThemeFolder, "version.txt")));
    }

    [Fact]
    public void WholeNumberAndDottedVersionsCompareAsEqual()
    {
        Frames.BootMain();
        // "1.0.0" matches the server's "1", so the bundle is left alone. "1.0.1" differs from "1",
        // so script.dll is downloaded again.
        File.WriteAllLines(Path.Combine(ThemeFolder, "version.txt"), new[] { "windows_bundle.unity3d:1.0.0", "script.dll:1.0.1", "SharedLibrary.dll:1" });
        var bundle = File.GetLastWriteTimeUtc(Path.Combine(ThemeFolder, "windows_bundle.unity3d"));
        var script = File.GetLastWriteTimeUtc(Path.Combine(ThemeFolder, "script.dll"));

        new BundleVersionChecker(GlobalData.Instance.CurrentTheme).CheckVersion();

        Assert.Equal(bundle, File.GetLastWriteTimeUtc(Path.Combine(ThemeFolder, "windows_bundle.unity3d")));
        Assert.NotEqual(script, File.GetLastWriteTimeUtc(Path.Combine(ThemeFolder, "script.dll")));
    }

    [Fact]
    public void BundleLoadsModelsWithBehaviourAndAnimatorBoundariesAndMusic()
    {
        Frames.BootMain();

        // The bundle yields 15 inactive template models. Each has AnimalBehavior and an animator
        // controller named after its key, for example "eagle" gives "eagle_animator".
        Assert.Equal(15, BundleManager.ListModels.Count);
        Assert.Contains("eagle", BundleManager.ListModels.Keys);
        Assert.All(BundleManager.ListModels, m =>
        {
            Assert.NotNull(m.Value.GetComponent<AnimalBehavior>());
            Assert.Equal(m.Key + "_animator", m.Value.GetComponent<Animator>().runtimeAnimatorController.name);
            Assert.False(m.Value.activeSelf);
        });
        Assert.NotNull(BundleManager.Boundaries);
        Assert.Equal("backgroundmusic", Preload.Instance.GetComponent<AudioSource>().clip.name);
        Assert.True(Preload.Instance.GetComponent<AudioSource>().isPlaying);
    }

    /// <summary>
    /// Emits a GetTexture message to room 501 carrying the image data, its file name, and the
    /// sender's name and device id 201.
    /// </summary>
    static void SendTexture(string fileName, string sender) => Backend.Emit("501", "GetTexture",
        new JObject { ["base64"] = "iVBORw0KGgo=", ["fileName"] = fileName, ["DeviceName"] = sender, ["DeviceId"] = "201" }.ToString());

    /// <summary>
    /// Only clones count, so the inactive templates from the bundle are left out.
    /// </summary>
    static GameObject[] Animals() => AppController.Instance.sampleContainer.GetComponentsInChildren<AnimalBehavior>()
        .Select(a => a.gameObject).Where(a => a.name.EndsWith("(Clone)")).ToArray();

    [Fact]
    public void ReceivedTextureBecomesALabelledAnimalAndTheOldestLeavesPastTheLimit()
    {
        Frames.BootMain();
        SendTexture("Bear_1.png", "Phone 1");
        Assert.True(Frames.Until(() => Animals().Any(a => a.activeSelf)));
        var first = Animals()[0];
        var label = Object.FindObjectsOfType<ModelUIName>().Single();

        // The label shows the sender's device name and follows the new animal's transform.
        Assert.Equal(("Phone 1", first.transform), (label.txtTargetName.text, label.target));
        Assert.NotNull(first.GetComponentInChildren<Renderer>().material.mainTexture);
        // The backend must log a reply addressed to device 201 from "Lobby screen" in pack 501.
        Assert.NotNull(Backend.WaitForLine("\"ToDeviceId\":\"201\",\"FromDeviceName\":\"Lobby screen\",\"ToDevicePackId\":\"501\",\"Time\":0"));

        // Ten more textures make 11 animals, but only 10 of them stay active.
        for (var i = 2; i <= 11; i++) SendTexture($"frog_{i}.png", $"Phone {i}");
        Assert.True(Frames.Until(() => Animals().Length == 11));
        Assert.NotNull(Backend.WaitForLine("\"Time\":61"));
        Assert.Equal(10, Animals().Count(a => a.activeSelf));

        // After 64 more frames the first animal and its label have been destroyed; Unity's ==
        // reports destroyed objects as null. Ten animals are still active.
        Frames.Run(64, 0.25f);
        Assert.True(first == null);
        Assert.True(label == null);
        Assert.Equal(10, Animals().Count(a => a.activeSelf));
    }

    [Fact]
    public void MainControlsSwitchSubScenesShowUserInfoAndSetTheLayerMatrix()
    {
        Frames.BootMain();
        // Main has a single Button at first, and its parent is checked after the press.
        var info = Object.FindObjectsOfType<Button>().Single().transform.parent;

        Program.Type("Show info");

        Assert.Equal("7-[501-101]-v1", Object.FindObjectOfType<DisplayUserInfo>().GetComponent<Text>().text);
        Assert.Equal("Hide info", Object.FindObjectsOfType<Button>().Single().Label);
        Assert.False(info.gameObject.activeSelf);
        // Layer 2 is Unity's built-in Ignore Raycast layer; the scene sets it to ignore collisions
        // with itself.
        Assert.True(Physics.GetIgnoreLayerCollision(2, 2));
    }
}

/*
 * These tests cover commands that the backend emits into room 501 while the Main scene is open.
 * Each covers logout, theme change, disable and enable, and reconnection.
 */
using System.IO;
using System.Linq;
using UnityEngine;
using Xunit;

public class SocketCommandTests
{
    /// <summary>
    /// Every test starts with Main booted and device 101 joined to room 501.
    /// </summary>
    public SocketCommandTests()
    {
        Backend.Start();
        Frames.BootMain();
        Assert.NotNull(Backend.WaitForLine("JoinRoom 501 Lobby screen"));
    }

    /// <summary>
    /// Builds the command payload, which carries only the target device id.
    /// </summary>
    static object Device(string id) => new { DeviceId = id };

    [Fact]
    public void LogOutForThisDeviceLeavesRoomClearsSessionStopsMusicAndReturnsToLogin()
    {
        // A LogOut for another device is ignored: half a second later the app is still in Main.
        Backend.Emit("501", "LogOut", Device("999"));
        Frames.Run(0.5f);
        Assert.True(Frames.InScene("Main"));

        // A LogOut for this device leaves the room, clears the token and device id, stops the
        // music and returns to Login.
        Backend.Emit("501", "LogOut", Device("101"));

        Assert.True(Frames.Until(() => Frames.InScene("Login")));
        Assert.NotNull(Backend.WaitForLine("LeaveRoom 501 Lobby screen"));
        Assert.Equal(string.Empty, PlayerPrefs.GetString(GlobalData.Pref_UserToken_string));
        Assert.Equal(string.Empty, GlobalData.Instance.DeviceId);
        Assert.False(Preload.Instance.GetComponent<AudioSource>().isPlaying);
    }

    [Fact]
    public void ChangedThemeReloadsMainWithTheNewCurrentTheme()
    {
        // The theme change is reset to 1 straight after the reload so other tests see theme 1,
        // while GlobalData still holds theme 2 and its version.txt exists.
        ApiController.Instance.SetUserCurrentTheme(2);
        Backend.Emit("501", "GetNotifyChangeTheme", new { });

        Assert.True(Frames.Until(() => LoadingScene.Instance.PanelLoading.activeSelf));
        Assert.True(Frames.Until(() => BundleManager.ListModels != null && !LoadingScene.Instance.PanelLoading.activeSelf, 20));
        ApiController.Instance.SetUserCurrentTheme(1);
        Assert.Equal(2, GlobalData.Instance.CurrentTheme.themeId);
        Assert.True(File.Exists(Path.Combine(ConfigScript.AssetPath, "2", "version.txt")));
    }

    [Fact]
    public void DisableShowsDialogWhoseLogoutLogsOutAndEnableClosesIt()
    {
        Backend.Emit("501", "DisableDevice", Device("101"));
        Assert.True(Frames.Until(() => Frames.Notices().Contains("Your device has been disabled")));
        Backend.Emit("501", "EnableDevice", Device("101"));
        // EnableDevice closes the disabled notice that DisableDevice opened.
        Assert.True(Frames.Until(() => Frames.Notices().Length == 0));

        Backend.Emit("501", "DisableDevice", Device("101"));
        Assert.True(Frames.Until(() => Frames.Notices().Length == 1));
        Program.Type("Logout");
        Program.Type("Yes");

        Assert.NotNull(Backend.WaitForLine("logoutdeviceapp 101"));
        Assert.Empty(Frames.Notices());
    }

    [Fact]
    public void AfterReconnectTheDeviceJoinsItsRoomAgainAndErrorsAreLogged()
    {
        // Clearing the screen log first means only the error produced by the stop can satisfy the
        // wait.
        Backend.Screen.Clear();
        Backend.Stop();
        Assert.True(Frames.Until(() => Backend.Screen.Contains("[Log] Internal error!"), 20));

        Backend.Start();

        // After the restart the device sends JoinRoom for room 501 again without a new boot.
        Assert.NotNull(Backend.WaitForLine("JoinRoom 501 Lobby screen", 20));
    }
}

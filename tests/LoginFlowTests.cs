/*
 * These tests drive the login flow end to end. Each test boots the app against the backend stub,
 * types codes and button presses through Program.Type, and then checks the scene, notices, the
 * stored session token and the backend's logged lines. The last test boots the TestGround scene
 * instead and counts spawned clones.
 */
using System.Linq;
using UnityEngine;
using Xunit;

public class LoginFlowTests
{
    /// <summary>
    /// xUnit builds a new instance for each test, so every test starts with a freshly started
    /// backend stub and reset global data.
    /// </summary>
    public LoginFlowTests()
    {
        Backend.Start();
        GlobalData.Instance.ResetGlobalData();
    }

    /// <summary>
    /// Typing waits until the Login scene is up and its loading panel is hidden, so the code and
    /// the Login press reach the settled Login screen.
    /// </summary>
    static void TypeCodeAndLogin(string code)
    {
        Frames.Boot();
        Assert.True(Frames.Until(() => Frames.InScene("Login") && !LoadingScene.Instance.PanelLoading.activeSelf));
        Program.Type(code);
        Program.Type("Login");
    }

    [Fact]
    public void WithoutStoredTokenLoadingClosesAndLoginWaits()
    {
        Frames.Boot();

        Assert.True(Frames.Until(() => Frames.InScene("Login") && !LoadingScene.Instance.PanelLoading.activeSelf));
        // One extra frame with no move away from Login shows that, with no stored token, nothing
        // leaves Login until the user acts.
        Frames.Run(1);
        Assert.True(Frames.InScene("Login"));
    }

    [Fact]
    public void ValidCodeStoresSessionJoinsRoomAndOpensMain()
    {
        TypeCodeAndLogin("ABC 123");
        Assert.Single(Object.FindObjectsOfType<LoadingModal>());

        Assert.True(Frames.Until(() => Frames.InScene("Main")));
        Assert.Empty(Object.FindObjectsOfType<LoadingModal>());
        // The token and device id "101" are what the stub returns for code "ABC 123".
        Assert.Equal("token-lobby-101", PlayerPrefs.GetString(GlobalData.Pref_UserToken_string));
        Assert.Equal("101", GlobalData.Instance.DeviceId);
        Assert.NotNull(Backend.WaitForLine("JoinRoom 501 Lobby screen"));
    }

    /// <summary>
    /// A blank code, an unknown code and a disabled device each end in their own notice, and the
    /// session token stays empty.
    /// </summary>
    [Theory]
    [InlineData(" ", "Invalid empty device id.")]
    [InlineData("NOPE99", "Invalid device id.")]
    [InlineData("DIS456", "Cannot login due to device is disabled.")]
    public void RejectedCodeShowsItsNotice(string code, string notice)
    {
        TypeCodeAndLogin(code);

        Assert.True(Frames.Until(() => Frames.Notices().Contains(notice)));
        Assert.True(Frames.InScene("Login"));
        Assert.Equal(string.Empty, PlayerPrefs.GetString(GlobalData.Pref_UserToken_string));
    }

    [Fact]
    public void RestartWithStoredTokenGoesStraightToMain()
    {
        // Seeding a stored token lets boot skip the Login scene entirely, and no notice is shown.
        Backend.StoreSession("token-lobby-101");
        Frames.Boot();

        Assert.True(Frames.Until(() => Frames.InScene("Main")));
        Assert.Empty(Frames.Notices());
    }

    [Fact]
    public void RestartOfDisabledDeviceOpensMainWithNoticeAndLogoutLogsOut()
    {
        Backend.StoreSession("token-hall-102", "102");
        Frames.Boot();
        Assert.True(Frames.Until(() => Frames.InScene("Main") && Frames.Notices().Contains("Your device has been disabled")));

        Program.Type("Logout");
        // Pressing Logout only asks for confirmation; the logout itself happens after Yes.
        Assert.Equal(new[] { "Are you sure logging out?" }, Frames.Notices());
        Program.Type("Yes");

        Assert.NotNull(Backend.WaitForLine("logoutdeviceapp 102"));
        Assert.Equal(string.Empty, PlayerPrefs.GetString(GlobalData.Pref_UserToken_string));
    }

    [Fact]
    public void TestGroundSpawnsModelsAndSpaceSpawnsAnother()
    {
        // A single Engine.Step lets TestGround spawn its models, which gives 400 clones. A space
        // press then adds one more, and every clone must have an animator controller.
        Frames.Boot("TestGround");
        Engine.Step();
        var spawned = Engine.Objects.Count(o => o.name.EndsWith("(Clone)"));

        Program.Type("space");
        Engine.Step();

        Assert.Equal(400, spawned);
        Assert.Equal(401, Engine.Objects.Count(o => o.name.EndsWith("(Clone)")));
        Assert.All(Engine.Objects.Where(o => o.name.EndsWith("(Clone)")), o => Assert.NotNull(o.GetComponent<Animator>().runtimeAnimatorController));
    }
}

using System.Linq;
using Newtonsoft.Json.Linq;
using UnityEngine;
using Xunit;

public class ApiControllerTests
{
    public ApiControllerTests()
    {
        Backend.Start();
        Backend.StoreSession("token-lobby-101");
    }

    [Fact]
    public void CurrentThemeIsReadAndSet()
    {
        Assert.Equal("safari", ApiController.Instance.GetUserCurrentTheme().name);

        ApiController.Instance.SetUserCurrentTheme(2);
        var theme = ApiController.Instance.GetUserCurrentTheme();
        ApiController.Instance.SetUserCurrentTheme(1);

        Assert.Equal(2, theme.themeId);
        Assert.Equal(new[] { "windows_bundle.unity3d", "script.dll", "SharedLibrary.dll" }, theme.versions[0].packages.Take(3).Select(p => p.fileName));
    }

    [Fact]
    public void CurrentThemeWithEmptyDataIsNull()
    {
        // Theme 99 has empty data on the server, and GetUserCurrentTheme must turn that into null.
        ApiController.Instance.SetUserCurrentTheme(99);
        var theme = ApiController.Instance.GetUserCurrentTheme();
        ApiController.Instance.SetUserCurrentTheme(1);

        Assert.Null(theme);
    }

    [Fact]
    public void UserContentFillsUserThemesAndDlcs()
    {
        Assert.Equal(7, GlobalData.Instance.UserInfo.id);
        Assert.Equal(1, GlobalData.Instance.UserInfo.status);
        // Themes keep the server's order, and a theme with no versions still gets an entry.
        Assert.Equal(new[] { "safari", "farm", "draft" }, GlobalData.Instance.UserContentDic.Keys);
        Assert.Empty(GlobalData.Instance.UserContentDic["draft"].versions);
        Assert.Equal(new[] { "dlc_birds" }, GlobalData.Instance.UserDlcs);
    }

    [Fact]
    public void ThemeListsHoldTheAccountsAndAllThemes()
    {
        Assert.Equal(3, JObject.Parse(ApiController.Instance.GetThemesInAccount())["recordsTotal"].ToObject<int>());
        Assert.Equal(4, JObject.Parse(ApiController.Instance.GetAllThemes())["recordsTotal"].ToObject<int>());
    }

    [Fact]
    public void CheckTokenTellsValidRejectedAndDisabledApart()
    {
        var valid = ApiController.Instance.CheckToken("token-lobby-101");
        var rejected = ApiController.Instance.CheckToken("no-such-token");
        // A disabled token still gives its device but status 0, while an unknown token gives no
        // device at all.
        var disabled = ApiController.Instance.CheckToken("token-hall-102");

        Assert.Equal((1, "101"), (valid.Item1, valid.Item2.DeviceId));
        Assert.Equal((0, null), (rejected.Item1, rejected.Item2));
        Assert.Equal((0, "102"), (disabled.Item1, disabled.Item2.DeviceId));
    }

    [Fact]
    public void RejectedOrClearedTokenSendsTheAppToLogin()
    {
        var calls = new System.Action[]
        {
            () => Assert.Null(ApiController.Instance.GetUserCurrentTheme()),
            () => ApiController.Instance.SetUserCurrentTheme(1),
            () => Assert.Equal(string.Empty, ApiController.Instance.GetUserContent()),
            () => Assert.Equal(string.Empty, ApiController.Instance.GetAllThemes()),
            () => { GlobalData.Instance.ResetGlobalData(); Assert.Equal(string.Empty, GlobalData.Instance.UserToken); },
        };
        // A token the server rejects must make the first boot end on the Login scene.
        Backend.StoreSession("no-such-token");
        Frames.Boot();
        Assert.True(Frames.Until(() => Frames.InScene("Login")));

        foreach (var call in calls)
        {
            // Each call starts from the Empty scene, so reaching Login within 5 s shows that this
            // call alone sent the app there; the last call empties the token by resetting
            // GlobalData.
            UnityEngine.SceneManagement.SceneManager.LoadScene("Empty");
            Engine.Step();
            call();
            Assert.True(Frames.Until(() => Frames.InScene("Login"), 5));
        }
    }

    [Fact]
    public void LogoutDeviceClearsSessionAndStoredPrefs()
    {
        Frames.Clear();
        // The user info must already be loaded once Preload is added, so that the logout below has
        // a session to clear.
        new GameObject("Preload").AddComponent<AudioSource>().gameObject.AddComponent<Preload>();
        Assert.NotNull(GlobalData.Instance.UserInfo);

        ApiController.Instance.LogoutDevice();

        Assert.Equal(string.Empty, PlayerPrefs.GetString(GlobalData.Pref_UserToken_string));
        Assert.Equal(string.Empty, PlayerPrefs.GetString(GlobalData.Pref_DeviceId_string));
        Assert.Equal(string.Empty, GlobalData.Instance.DeviceId);
        Assert.Equal(string.Empty, GlobalData.Instance.DevicePackId);
    }
}

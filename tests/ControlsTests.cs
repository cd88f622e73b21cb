/*
 * Tests the popups, the error panel and the name label that follows a model. The constructor boots
 * a fresh app from Preload so that LoadingScene.Instance and its popups exist. The tests open
 * popups, press buttons with Program.Type using their labels, and read the shown texts from child
 * Text objects named Header and Message.
 */
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class ControlsTests
{
    public ControlsTests()
    {
        Frames.Boot();
    }

    static string Shown(Component popup, string name) => popup.GetComponentsInChildren<Text>().First(t => t.gameObject.name == name).text;

    [Fact]
    public void PopupConfirmShowsItsTextsRunsItsActionAndCloses()
    {
        var popup = LoadingScene.Instance.PopupConfirm;
        var clicks = 0;

        popup.OpenPopupConfirm("Saved", "All done", "OK", () => clicks++);
        Assert.Equal(("Saved", "All done"), (Shown(popup, "Header"), Shown(popup, "Message")));
        Program.Type("OK");
        popup.ClosePopup();
        // The popup is opened again without an action, so pressing OK must not raise clicks above
        // 1.
        popup.OpenPopupConfirm("Again", "", "OK");
        Program.Type("OK");

        Assert.Equal(1, clicks);
        popup.ClosePopup();
        Assert.False(popup.IsActive);
    }

    [Fact]
    public void PopupYesNoRelabelsItsButtonsOrKeepsTheLastLabels()
    {
        var popup = LoadingScene.Instance.PopupYesNo;
        var said = "";

        popup.OpenPopupYesNo("Quit?", "Leave now", "Leave", "Stay", () => said += "yes ", () => said += "no ");
        Assert.True(popup.IsActive);
        Program.Type("Stay");
        popup.ClosePopup();
        // This overload passes no labels, so the buttons keep Leave and Stay from the first call,
        // and Leave runs the new yes action.
        popup.OpenPopupYesNo("Quit?", "Really", () => said += "yes2 ", () => said += "no2 ");
        Program.Type("Leave");
        popup.ClosePopup();

        Assert.Equal("no yes2 ", said);
        Assert.False(popup.IsActive);
    }

    [Fact]
    public void PopupDisableOffersShutdownAndLogout()
    {
        var popup = LoadingScene.Instance.PopupDisable;
        var said = "";

        popup.OpenPopupDisable("Disabled", "This screen is disabled", () => said += "shutdown ", () => said += "logout ");
        // Both buttons work while the popup stays open, and their actions run in the order they
        // are pressed.
        Program.Type("Logout");
        Program.Type("Shutdown");
        popup.ClosePopup();

        Assert.Equal("logout shutdown ", said);
        Assert.Equal("This screen is disabled", popup.Message);
        Assert.False(popup.IsActive);
    }

    [Fact]
    public void PopupLoadingShowsHeaderAndMessageUntilClosed()
    {
        var popup = LoadingScene.Instance.PopupLoading;

        popup.OpenPopup("Please wait", "Loading theme");
        Assert.Equal(("Please wait", "Loading theme", true), (Shown(popup, "Header"), Shown(popup, "Message"), popup.IsActive));
        popup.ClosePopup();

        Assert.False(popup.IsActive);
    }

    [Fact]
    public void ErrorControlShowsTheNewError()
    {
        // The Error object is looked up only after the boot has reached Login.
        Assert.True(Frames.Until(() => Frames.InScene("Login")));
        var error = Engine.Objects.First(o => o.name == "Error");

        error.GetComponent<ErrorControl>().OnNewError("Network is down");

        Assert.True(error.activeSelf);
        Assert.Equal("Network is down", error.GetComponentInChildren<Text>().text);
    }

    [Fact]
    public void ModelUINameFollowsItsTargetAndGoesWithIt()
    {
        Frames.Clear();
        var camera = new GameObject("Main Camera").AddComponent<Camera>();
        var target = new GameObject("bear");
        var label = new GameObject("NameLabel");
        label.AddComponent<Text>();
        var name = label.AddComponent<ModelUIName>();
        name.offset = new Vector3(0, 40, 0);
        var unset = new GameObject("Unset");
        unset.AddComponent<Text>();
        // A second label never gets a target; it checks that having no target does not destroy the
        // label.
        unset.AddComponent<ModelUIName>();

        name.SetTarget(target.transform, "Phone A");
        target.transform.position = new Vector3(2, 1, 5);
        Engine.Step();
        // After one step the label sits at the target's screen point plus its offset of 40 on y.
        Assert.Equal(camera.WorldToScreenPoint(target.transform.position) + name.offset, label.transform.position);

        Object.Destroy(target);
        Engine.Step();
        // Destroying the target destroys its label at the next step, while the label without a
        // target stays.
        Assert.True(label == null);
        Assert.True(unset != null);
    }
}

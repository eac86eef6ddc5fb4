using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class StartTests
{
    static ScreenControl Boot()
    {
        TestHost.NewRun();
        Engine.Start();
        Engine.Step(3);
        return CanvasSwitcher.getCurrentScreen();
    }

    static DialogControl PressBack()
    {
        Rewired.ReInput.players.GetPlayer(0).SetButton(PlayerInput.Back, true);
        Engine.Step();
        Rewired.ReInput.players.GetPlayer(0).SetButton(PlayerInput.Back, false);
        return (DialogControl)CanvasSwitcher.getCurrentScreen();
    }

    static void Click(ScreenControl screen, string button)
    {
        screen.GetComponentsInChildren<Button>().Single(b => b.name == button).onClick.Invoke();
        Engine.Step(3);
    }

    [Fact]
    public void J0_BootShowsMainAndBackAsksToQuitThenOkQuits()
    {
        ScreenControl main = Boot();
        Assert.Equal(CanvasSwitcher.MAIN, main.screenID);
        Assert.True(main.canvas.enabled);

        DialogControl prompt = PressBack();
        Assert.Equal(CanvasSwitcher.CONFIRM_DIALOG, prompt.screenID);
        Assert.Equal("Are you sure you want to quit?", prompt.caption.text);
        Assert.True(main.canvas.enabled);
        Assert.True(prompt.canvas.sortingOrder > main.canvas.sortingOrder);

        Click(prompt, "OK");
        Assert.True(Engine.quit);
    }

    [Fact]
    public void CancellingTheQuitPromptRebuildsMain()
    {
        ScreenControl main = Boot();
        DialogControl prompt = PressBack();

        Click(prompt, "Cancel");

        Assert.False(Engine.quit);
        Assert.True(prompt == null && main == null);
        Assert.Equal(CanvasSwitcher.MAIN, CanvasSwitcher.getCurrentScreen().screenID);
    }
}

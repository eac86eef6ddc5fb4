using UnityEngine;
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
        Ui.Back();
        return Ui.Dialog;
    }

    static void Click(string button)
    {
        Ui.Click(button);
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

        Click("OK");
        Assert.True(Engine.quit);
    }
}

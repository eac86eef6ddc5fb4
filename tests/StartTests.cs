using UnityEngine;
using Xunit;

public class StartTests
{
    [Fact]
    public void J0_BootShowsMainAndBackAsksToQuitThenOkQuits()
    {
        TestHost.NewRun();
        Engine.Start();
        // Boot needs three steps to show MAIN. The quit prompt then sits above MAIN without hiding
        // it, and OK quits three steps later.
        Engine.Step(3);
        ScreenControl main = CanvasSwitcher.getCurrentScreen();
        Assert.Equal(CanvasSwitcher.MAIN, main.screenID);
        Assert.True(main.canvas.enabled);

        Ui.Back();
        DialogControl prompt = Ui.Dialog;
        Assert.Equal(CanvasSwitcher.CONFIRM_DIALOG, prompt.screenID);
        Assert.Equal("Are you sure you want to quit?", prompt.caption.text);
        Assert.True(main.canvas.enabled);
        Assert.True(prompt.canvas.sortingOrder > main.canvas.sortingOrder);

        Ui.Click("OK");
        Engine.Step(3);
        Assert.True(Engine.quit);
    }
}

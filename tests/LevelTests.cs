/*
 * Tests level loading, antialiasing and the premium purchase flow through the Ui test helper,
 * whose Stack string lists screen names, each with a number, joined by |. Loading and unloading
 * are checked against Melderel.SceneManager's loaded scene and respawn checkpoint. Purchases are
 * checked against the dialog caption, the store's paid flag and the saved premium setting.
 */
using UnityEngine;
using Xunit;
using static I2.Loc.ScriptLocalization;
using Scene = Melderel.SceneManager;

public class LevelTests
{
    [Fact]
    public void J14_LoadLevelShowsLoadingThenPlaysAndUnloadReturnsToMainAtThatLevel()
    {
        Ui.NewRun();
        SaveManager.antialiasing = 2;
        // The quality antialiasing and the time scale start at values that the load must
        // overwrite.
        QualitySettings.antiAliasing = -1;
        Time.timeScale = 0f;
        LevelAsset level = Ui.Level(1);
        Ui.S.loadLevel(level, level.checkpoints[1]);
        Engine.Step();
        Assert.Equal("LOADING", Ui.Top);
        Engine.Step(2);
        // After loading, time runs again and the saved antialiasing of 2 shows up as a quality
        // setting of 4.
        Assert.Equal(("GAME 1", 1f, 4), (Ui.Stack(), Time.timeScale, QualitySettings.antiAliasing));
        Assert.Same(level, Scene.loadedScene.level);
        Assert.Same(level.checkpoints[1], Scene.respawnCheckpoint);
        Ui.S.unloadLevel();
        Engine.Step(3);
        // Unloading returns to the main screen with its snapper on page 1, the level just left.
        Assert.Equal(("MAIN 1", 1), (Ui.Stack(), Ui.Screen.snapper.page));
        Assert.True(Scene.loadedScene == null);
    }

    [Theory]
    [InlineData(true, 2)]
    [InlineData(false, 0)]
    public void NoAntialiasingWithPostprocessingOrLevelZero(bool postprocess, int antialiasing)
    {
        Ui.NewRun();
        SaveManager.postprocess = postprocess;
        SaveManager.antialiasing = antialiasing;
        QualitySettings.antiAliasing = -1;
        Ui.Load(0);
        // Both rows load level 0 and expect antialiasing off, whether postprocessing is on with 2
        // saved or off with 0 saved.
        Assert.Equal(0, QualitySettings.antiAliasing);
    }

    [Fact]
    public void J15_BuyPremiumShowsProgressThenTheUnpaidAnswerOnce()
    {
        Ui.NewRun();
        Ui.Show("MAIN");
        Ui.Show("GOPREMIUMSCREEN");
        Ui.Click("BuyPremium");
        Assert.Equal(("CONFIRM_DIALOG 32767|GOPREMIUMSCREEN 1", POPUP.IAP_STORE_CONNECTING), (Ui.Stack(), Ui.Dialog.caption.text));
        // A second click while connecting leaves the stack as it was; on the next frame the
        // caption turns to the failure text, and premium stays unset.
        Ui.Click("BuyPremium");
        Engine.Step();
        Assert.Equal(("CONFIRM_DIALOG 32767|GOPREMIUMSCREEN 1", POPUP.IAP_STORE_FAILED), (Ui.Stack(), Ui.Dialog.caption.text));
        Assert.False(SaveManager.globalSettings.premium);
    }

    [Fact]
    public void WithoutInternetBuyPremiumShowsTheDialogAndStartsNoPurchase()
    {
        Ui.NewRun();
        Ui.Show("GOPREMIUMSCREEN");
        Application.internetReachability = NetworkReachability.NotReachable;
        Ui.Click("BuyPremium");
        Engine.Step(2);
        Assert.Equal(("CONFIRM_DIALOG 32767|GOPREMIUMSCREEN 1", POPUP.NO_INTERNET_CONNECTION), (Ui.Stack(), Ui.Dialog.caption.text));
        // The no-internet dialog offers only OK.
        Assert.False(Ui.Dialog.cancelButton.gameObject.activeSelf);
        Ui.Click("OK");
        Application.internetReachability = NetworkReachability.ReachableViaCarrierDataNetwork;
        Ui.Click("BuyPremium");
        // With the network back, the same button goes straight to the connecting caption.
        Assert.Equal(POPUP.IAP_STORE_CONNECTING, Ui.Dialog.caption.text);
    }

    [Theory]
    [InlineData(false)]
    [InlineData(true)]
    public void PaidPurchaseSavesPremiumThenOkShowsTheLastScreenOrContinuesTheLevel(bool inGame)
    {
        Ui.NewRun();
        // With paid set, the store reports a completed purchase.
        Billing.Store.paid = true;
        if (inGame) Ui.Load(1, 1);
        else
        {
            Ui.Show("MAIN");
            Ui.Show("GOPREMIUMSCREEN");
        }
        Scene scene = Scene.loadedScene;
        new GameObject("Buy").AddComponent<CanvasGoPremium>().BuyPremium();
        Engine.Step();
        Assert.Equal((POPUP.IAP_STORE_SUCCESS, true), (Ui.Dialog.caption.text, SaveManager.globalSettings.premium));
        Ui.Click("OK");
        Engine.Step(5);
        Assert.Equal(inGame ? "GAME 1" : "MAIN 1", Ui.Stack());
        if (inGame)
        {
            // In game, OK loads a new scene object for level 1 at checkpoint 1 instead of keeping
            // the old one.
            Assert.NotSame(scene, Scene.loadedScene);
            Assert.Same(Ui.Level(1), Scene.loadedScene.level);
            Assert.Same(Ui.Level(1).checkpoints[1], Scene.respawnCheckpoint);
        }
        // Premium still reads true after LaterRun.Start.
        LaterRun.Start();
        Assert.True(SaveManager.globalSettings.premium);
    }
}

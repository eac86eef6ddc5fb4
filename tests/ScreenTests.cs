/*
 * Checks the screen switcher as a player drives it: which screen is on top, its tab page, which
 * screens are hidden, the audio mixer, and how Back and dialogs walk the history. Ui wraps the
 * switcher so tests read one Stack string, press Back for exactly one frame and click buttons by
 * name. Ui.NewRun clears statics the switcher and other screens keep between runs. Sorting orders
 * come straight from the canvases, so a dialog at 32767 lists above a screen at 1.
 */
using System.Linq;
using System.Reflection;
using Melderel;
using UnityEngine;
using UnityEngine.UI;
using Xunit;
using static I2.Loc.ScriptLocalization;

/// <summary>
/// The host's part for the screens: a new run without the statics a run starts without, frames, Back and clicks.
/// </summary>
static class Ui
{
    public static CanvasSwitcher S { get { return CanvasSwitcher.instance; } }
    /// <summary>
    /// Null when no screen is current, which lets a test assert an empty history.
    /// </summary>
    public static string Top { get { return CanvasSwitcher.getCurrentScreen()?.screenID; } }
    public static DialogControl Dialog { get { return (DialogControl)CanvasSwitcher.getCurrentScreen(); } }
    /// <summary>
    /// These casts throw if the current screen is of another type, failing the test at the line
    /// that reads it.
    /// </summary>
    public static CanvasControl Screen { get { return (CanvasControl)CanvasSwitcher.getCurrentScreen(); } }
    public static LevelAsset Level(int i) { return GameAsset.Instance.levels[i]; }

    public static void NewRun()
    {
        TestHost.NewRun();
        CanvasSwitcher.ResetHistory();
        Melderel.SceneManager.ResetLastLoadedScene();
        Melderel.SceneManager.gameType = Melderel.SceneManager.GameType.STORY;
        SaveManager.debugMode = false;
        // Reflection resets private statics: a payment flag and the toast queue would otherwise
        // carry over from one test into the next.
        const BindingFlags flags = BindingFlags.Static | BindingFlags.NonPublic;
        typeof(CanvasGoPremium).GetField("paymentInProgress", flags).SetValue(null, false);
        typeof(ToastManager).GetField("notifications", flags).SetValue(null, null);
    }

    public static void Show(string id) { S.showScreen(id); Engine.Step(); }

    public static void Load(int level, int checkpoint = 0)
    {
        S.loadLevel(Level(level), Level(level).checkpoints[checkpoint]);
        Engine.Step(3);
    }

    public static void Back()
    {
        // The button is held for exactly one step and then released, so each call counts as a
        // single press.
        Rewired.ReInput.players.GetPlayer(0).SetButton(PlayerInput.Back, true);
        Engine.Step();
        Rewired.ReInput.players.GetPlayer(0).SetButton(PlayerInput.Back, false);
    }

    public static void Click(string button)
    {
        // Only active, enabled buttons match, so a hidden button with the same name is skipped;
        // First throws if none is found.
        Object.FindObjectsOfType<Button>().First(b => b.name == button && b.isActiveAndEnabled).onClick.Invoke();
    }

    public static float Mixer(string name)
    {
        float value;
        // GetFloat returns false for an unknown parameter, which fails here instead of yielding a
        // stray 0.
        Assert.True(S.audioMixer.GetFloat(name, out value));
        return value;
    }

    /// <summary>The screens top first: id, sorting order and whether hidden.</summary>
    public static string Stack()
    {
        return string.Join("|", Object.FindObjectsOfType<ScreenControl>().OrderByDescending(c => c.canvas.sortingOrder)
            .Select(c => c.screenID + " " + c.canvas.sortingOrder + (c.canvas.enabled ? "" : " hidden")));
    }
}

public class ScreenTests
{
    [Fact]
    public void J12_SettingsTabShowsByNameAndBackReturnsToMain()
    {
        Ui.NewRun();
        Ui.Show(CanvasSwitcher.MAIN);
        Ui.Show(CanvasSwitcher.SKINS);
        // SKINS opens as page 2 of the SETTINGS screen, and Back returns to MAIN on page 0.
        Assert.Equal(("SETTINGS 1", 2), (Ui.Stack(), Ui.Screen.snapper.page));
        Ui.Back();
        Assert.Equal(("MAIN 1", 0), (Ui.Stack(), Ui.Screen.snapper.page));
    }

    [Theory]
    [InlineData("MAIN", 0)]
    [InlineData("SETTINGS", 1)]
    [InlineData("SKINS", 2)]
    [InlineData("SLOTS", 3)]
    [InlineData("STATS", 4)]
    [InlineData("LOADING", -1)]
    [InlineData("GAME", -1)]
    [InlineData("PAUSE", -1)]
    [InlineData("HINT", -1)]
    [InlineData("WINSCREEN", -1)]
    [InlineData("ENDSCREEN", -1)]
    [InlineData("DEATHSCREEN", -1)]
    [InlineData("GOPREMIUMSCREEN", -1)]
    [InlineData("MAPCONTROLS", -1)]
    public void EachNamedScreenShowsWithItsTabListenerBackgroundAndMenuMusic(string id, int page)
    {
        Ui.NewRun();
        CanvasSwitcher s = Ui.S;
        Ui.Show(id);
        // Ids above page 0 show SETTINGS on their tab, and -1 marks screens with no page to check.
        // Only GAME turns off the listener and the menu background, and only MAIN and PAUSE play
        // the menu clip.
        Assert.Equal(page > 0 ? "SETTINGS" : id, Ui.Top);
        Assert.True(Ui.Screen.canvas.enabled);
        if (page >= 0) Assert.Equal(page, Ui.Screen.snapper.page);
        Assert.Equal(id != "GAME", s.audioListener.enabled);
        Assert.Equal(id != "GAME", s.mainMenuBackground.gameObject.activeSelf);
        Assert.Equal(id == "MAIN" || id == "PAUSE", s.musicAudioSource.isPlaying && s.musicAudioSource.clip == s.menuMusicClip);
    }

    [Fact]
    public void HistoryGoesBackOneStepAndBackActsOnTheTopScreen()
    {
        Ui.NewRun();
        // With an empty history, going back or reshowing leaves no screen at all.
        Ui.S.showLastScreen();
        Ui.S.showCurrentScreen();
        Engine.Step();
        Assert.Null(Ui.Top);
        Ui.Show("GAME");
        // In GAME, Back opens PAUSE, and a second Back returns to GAME.
        Ui.Back();
        Assert.Equal("PAUSE", Ui.Top);
        Ui.Back();
        Assert.Equal("GAME", Ui.Top);
        Ui.Show("MAIN");
        Ui.Show("STATS");
        Ui.S.showCurrentScreen(false);
        Engine.Step();
        Ui.Back();
        Assert.Equal("MAIN", Ui.Top);
        // Back on MAIN opens a confirm dialog over it, and the next Back closes that dialog.
        Ui.Back();
        Assert.Equal("CONFIRM_DIALOG 32767|MAIN 1", Ui.Stack());
        Ui.Back();
        Assert.Equal("MAIN 1", Ui.Stack());
    }

    [Fact]
    public void AnOverlayingScreenHidesTheScreensBelowItUntilItCloses()
    {
        Ui.NewRun();
        Ui.Show("MAIN");
        Ui.S.showFacebookPrompt();
        // The Facebook dialog hides MAIN. A confirm dialog on top takes 32767 and pushes the
        // Facebook dialog down to 2, and MAIN stays hidden until the last OK.
        Assert.Equal("FACEBOOK_DIALOG 32767|MAIN 1 hidden", Ui.Stack());
        Ui.S.showConfirmDialog(DIALOG_TYPE.OK, "x");
        Assert.Equal("CONFIRM_DIALOG 32767|FACEBOOK_DIALOG 2|MAIN 1 hidden", Ui.Stack());
        Ui.Dialog.okButton.onClick.Invoke();
        Engine.Step();
        Assert.Equal("FACEBOOK_DIALOG 2|MAIN 1 hidden", Ui.Stack());
        Ui.Dialog.okButton.onClick.Invoke();
        Engine.Step();
        Assert.Equal("MAIN 1", Ui.Stack());
    }

    [Fact]
    public void MusicFadesInAgainstSoundInMenusAndBackInGame()
    {
        Ui.NewRun();
        SaveManager.musicVolume = 0.5f;
        // Music starts at -80 dB. -6.02 after the fade is 20·log10(0.5) for the saved 0.5, while
        // sound falls to -80 in menus. In GAME, music returns to -80 and sound to 0.
        Assert.Equal(-80f, Ui.Mixer("musicVolume"));
        Ui.Show("MAIN");
        Engine.Step(29);
        Assert.Equal(-20f, Ui.Mixer("musicVolume"), 2);
        Assert.Equal(-1.94f, Ui.Mixer("soundVolume"), 2);
        Engine.Step(125);
        Assert.Equal(-6.02f, Ui.Mixer("musicVolume"), 2);
        Assert.Equal(-80f, Ui.Mixer("soundVolume"));
        Ui.Show("GAME");
        Engine.Step(155);
        Assert.Equal((-80f, 0f), (Ui.Mixer("musicVolume"), Ui.Mixer("soundVolume")));
    }

    [Theory]
    [InlineData(0f, 1f, -80f, 0f)]
    [InlineData(0.1f, 2f, -20f, 0f)]
    [InlineData(1f, -1f, 0f, -80f)]
    public void UpdateAudioMixerSetsTheSavedVolumesInDecibels(float music, float sound, float musicDb, float uiDb)
    {
        Ui.NewRun();
        SaveManager.musicVolume = music;
        SaveManager.soundVolume = sound;
        Ui.S.UpdateAudioMixer();
        // Volumes map to 20·log10 of the saved value, with -80 as the floor: 0.1 gives -20 and 1
        // gives 0. Sound 2 still gives 0 and -1 gives -80, so values outside 0 to 1 are held at
        // the ends.
        Assert.Equal(musicDb, Ui.Mixer("musicVolume"), 3);
        Assert.Equal(uiDb, Ui.Mixer("uiVolume"), 3);
    }

    [Theory]
    [InlineData("showQuitPrompt", "CONFIRM_DIALOG", "UI_QUIT/ARE_YOU_SURE")]
    [InlineData("showMainMenuPrompt", "CONFIRM_DIALOG", "UI_MENU/ARE_YOU_SURE")]
    [InlineData("showFacebookPrompt", "FACEBOOK_DIALOG", "UI_FACEBOOK/INFO")]
    [InlineData("showHintbookPrompt", "CONFIRM_DIALOG", "UI_HINTS/BUY_BOOK")]
    public void J13_PromptsShowTheirTextAndCancelRebuildsTheCurrentScreenKeepingHistory(string prompt, string id, string term)
    {
        Ui.NewRun();
        Ui.Show("MAIN");
        Ui.Show("SETTINGS");
        ScreenControl settings = Ui.Screen;
        // Each prompt is called through its method name, and its caption must equal the localized
        // text of the given term.
        typeof(CanvasSwitcher).GetMethod(prompt).Invoke(Ui.S, null);
        Assert.Equal((id, Get(term)), (Ui.Dialog.screenID, Ui.Dialog.caption.text));
        Assert.True(Ui.Dialog.okButton.gameObject.activeSelf && Ui.Dialog.cancelButton.gameObject.activeSelf);
        Ui.Click("Cancel");
        Engine.Step();
        Assert.Equal("SETTINGS 1", Ui.Stack());
        // Cancel builds a new SETTINGS screen in place of the old one but keeps the history, so
        // Back still reaches MAIN.
        Assert.NotSame(settings, Ui.Screen);
        Ui.Back();
        Assert.Equal("MAIN", Ui.Top);
    }

    [Theory]
    [InlineData(Melderel.SceneManager.GameType.STORY, "UI_MENU/ARE_YOU_SURE", 1)]
    [InlineData(Melderel.SceneManager.GameType.CHALLENGE, "UI_MENU/ARE_YOU_SURE_CHALLENGE", 0)]
    public void MainMenuPromptOkUnloadsTheLevelAndShowsMainAtTheStoryLevel(Melderel.SceneManager.GameType type, string term, int page)
    {
        Ui.NewRun();
        Ui.Load(1);
        Melderel.SceneManager.gameType = type;
        Ui.S.showMainMenuPrompt();
        Assert.Equal(Get(term), Ui.Dialog.caption.text);
        // OK unloads the level and shows MAIN on page 1 in story mode or page 0 in challenge mode.
        // A later showLastScreen leaves MAIN on top.
        Ui.Click("OK");
        Engine.Step(3);
        Assert.Equal(("MAIN 1", page), (Ui.Stack(), Ui.Screen.snapper.page));
        Assert.True(Melderel.SceneManager.loadedScene == null);
        Ui.S.showLastScreen();
        Engine.Step();
        Assert.Equal("MAIN 1", Ui.Stack());
    }

    [Fact]
    public void DialogButtonsAndBackFollowTheTypeAndADialogClosesTheProgressBelow()
    {
        Ui.NewRun();
        Ui.Show("MAIN");
        int oks = 0;
        DialogControl progress = Ui.S.showConfirmDialog(DIALOG_TYPE.PROGRESS, "wait");
        // A progress dialog shows neither button, and Back does not close it.
        Assert.False(progress.okButton.gameObject.activeSelf || progress.cancelButton.gameObject.activeSelf);
        Ui.Back();
        Assert.Equal("CONFIRM_DIALOG 32767|MAIN 1", Ui.Stack());
        // An OK dialog replaces the progress dialog instead of stacking over it and shows only OK.
        // Back runs its callback once and closes it.
        DialogControl done = Ui.S.showConfirmDialog(DIALOG_TYPE.OK, "done", d => oks++);
        Engine.Step();
        Assert.Equal("CONFIRM_DIALOG 32767|MAIN 1", Ui.Stack());
        Assert.True(done.okButton.gameObject.activeSelf && !done.cancelButton.gameObject.activeSelf);
        Ui.Back();
        Assert.Equal((1, "MAIN 1"), (oks, Ui.Stack()));
    }
}

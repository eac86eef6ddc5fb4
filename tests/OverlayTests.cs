/*
 * Drives the in-level overlay and the toast queue frame by frame and checks what a player would
 * see. Each test starts with Ui.NewRun, then loads a level or queues toasts. It advances with
 * Engine.Step and reads labels, canvas-group alphas and active flags. Pickups are made by sending
 * a Collectible its trigger message by hand instead of moving bodies, so counts change on a known
 * frame and fade timings can be checked to the step.
 */
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class OverlayTests
{
    /// <summary>
    /// Starts a clean run and loads the level at its first checkpoint. Single throws unless exactly
    /// one overlay exists, so a missing or duplicated overlay fails here rather than in the
    /// asserts.
    /// </summary>
    static CanvasGameControlls PlayLevel(int level)
    {
        Ui.NewRun();
        Ui.Load(level);
        return Object.FindObjectsOfType<CanvasGameControlls>().Single();
    }

    static void Collect(GUIDAsset asset)
    {
        // The character carries a Collider2D because that collider is what the collectible
        // receives as the other party of the trigger contact.
        GameObject character = new GameObject("Character", typeof(Rigidbody2D), typeof(MPICharacterController), typeof(Collider2D));
        // The asset is set before the message is sent. Sending OnTriggerEnter2D by name runs the
        // handler at once, with no physics step.
        new GameObject("Collectible", typeof(Collectible)).GetComponent<Collectible>().Set("collectibleAsset", asset)
            .SendMessage("OnTriggerEnter2D", character.GetComponent<Collider2D>());
    }

    [Fact]
    public void J16_GameOverlayBuildsControlsCountsACollectWithItsFadeAndHidesPauseForJoysticks()
    {
        CanvasGameControlls ui = PlayLevel(0);
        Assert.Equal("PhoneControls", ui.container.GetChild(0).name);
        Collect(Ui.Level(0).bulbs[1]);
        Assert.Equal("1/2", ui.bulbCountLabel.text);
        // The expected alphas fit a rise of 0.02 per step: 25 steps give 0.5, and by step 101 the
        // group has faded back out to 0.
        Engine.Step(25);
        Assert.Equal(0.5f, ui.bulbGroup.alpha, 3);
        Engine.Step(76);
        Assert.Equal(0f, ui.bulbGroup.alpha, 3);
        Assert.True(ui.pauseButton.gameObject.activeSelf);
        // Reporting one joystick hides the pause button after a single further step, so
        // controllers are rechecked after the level has loaded.
        Rewired.ReInput.controllers.joystickCount = 1;
        Engine.Step();
        Assert.False(ui.pauseButton.gameObject.activeSelf);
    }

    [Fact]
    public void CountersShowCollectedOverTotalOfTheirKindAndAPickupRestartsTheFadeIn()
    {
        CanvasGameControlls ui = PlayLevel(1);
        // A bone saved for level 0 does not count toward level 1, so one level-1 pickup still
        // reads 1/2.
        SaveManager.SaveBone(Ui.Level(0).bones[0]);
        LevelAsset level = Ui.Level(1);
        Collect(level.bones[0]);
        Engine.Step(10);
        // The bulb label stays empty while no bulb is collected. A bone alpha of 0.2 after 10
        // steps matches the same 0.02 per step rise.
        Assert.Equal(("1/2", "", 0.2f, 0f), (ui.boneCountLabel.text, ui.bulbCountLabel.text, ui.boneGroup.alpha, ui.bulbGroup.alpha), Close);
        Engine.Step(50);
        Assert.Equal(("1/2", "", 0.8f, 0f), (ui.boneCountLabel.text, ui.bulbCountLabel.text, ui.boneGroup.alpha, ui.bulbGroup.alpha), Close);
        Collect(level.bones[1]);
        Collect(level.bulbs[0]);
        // Five steps later the bone group has gone on rising from 0.8 to 0.9, while the bulb group
        // starts from 0 and reaches 0.1.
        Engine.Step(5);
        Assert.Equal(("2/2", "1/2", 0.9f, 0.1f), (ui.boneCountLabel.text, ui.bulbCountLabel.text, ui.boneGroup.alpha, ui.bulbGroup.alpha), Close);
    }

    /// <summary>
    /// Strings must match exactly and alphas within 0.021, just over one 0.02 step, so a fade one
    /// frame early or late still passes.
    /// </summary>
    static bool Close((string, string, float, float) a, (string, string, float, float) b)
    {
        return a.Item1 == b.Item1 && a.Item2 == b.Item2 && Mathf.Abs(a.Item3 - b.Item3) <= 0.021f && Mathf.Abs(a.Item4 - b.Item4) <= 0.021f;
    }

    [Fact]
    public void DebugUiShowsLevelAndCheckpointOnlyInDebugMode()
    {
        Ui.NewRun();
        GameObject root = new GameObject("DebugRoot");
        CanvasDebugUI debug = new GameObject("Debug", typeof(CanvasDebugUI), typeof(Text)).GetComponent<CanvasDebugUI>();
        debug.Set("debugRoot", root.transform).Set("debugLabel", debug.GetComponent<Text>());
        Engine.Step();
        Assert.False(root.activeSelf);
        SaveManager.debugMode = true;
        Engine.Step();
        Assert.Equal((true, ""), (root.activeSelf, debug.debugLabel.text));
        // Loading checkpoint index 1 of level 0 fills the label with the level, the checkpoint and
        // the version, joined by bars.
        Ui.Load(0, 1);
        Assert.Equal("Level1 | Level1 Checkpoint 2 | v1.91", debug.debugLabel.text);
    }

    [Fact]
    public void J17_ToastsPlayInTurnFromTheShippedResourceAndTheObjectGoesAfterTheLast()
    {
        Ui.NewRun();
        // Two toasts queued in one frame share one ToastManager; Single fails if each call made
        // its own.
        ToastManager.ShowToast("First");
        ToastManager.ShowToast("Second");
        Engine.Step();
        ToastManager toast = Object.FindObjectsOfType<ToastManager>().Single();
        Assert.Equal("First", toast.title.text);
        Engine.Step(110);
        // Unity's overloaded comparison reports a destroyed object as null, so this checks the
        // same manager is still alive for the second toast.
        Assert.True(toast != null);
        Assert.Equal("Second", toast.title.text);
        Engine.Step(100);
        Assert.Empty(Object.FindObjectsOfType<ToastManager>());
    }

    [Fact]
    public void ToastsShownWhilePlayingJoinTheQueueAndANewToastAfterTheLastStartsAfresh()
    {
        Ui.NewRun();
        ToastManager.ShowToast("A");
        Engine.Step(51);
        ToastManager toast = Object.FindObjectsOfType<ToastManager>().Single();
        // After 51 steps the first toast sits at y 0, so B and C are queued while it is still
        // showing.
        Assert.Equal(0f, toast.toastTransform.anchoredPosition.y, 3);
        ToastManager.ShowToast("B", null);
        ToastManager.ShowToast("C", null, null);
        Engine.Step(60);
        Assert.True(toast != null);
        Assert.Equal("B", toast.title.text);
        Engine.Step(100);
        Assert.True(toast != null);
        Assert.Equal("C", toast.title.text);
        Engine.Step(100);
        Assert.Empty(Object.FindObjectsOfType<ToastManager>());
        // Once the manager is gone, a new toast builds a fresh one that shows D after a single
        // step.
        ToastManager.ShowToast("D");
        Engine.Step();
        Assert.Equal("D", Object.FindObjectsOfType<ToastManager>().Single().title.text);
    }
}

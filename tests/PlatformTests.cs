/*
 * Checks platform motion and rider tracking by building bare GameObjects, sending them collision
 * messages and stepping frames. The expected positions fit a step of 0.02, so most numbers can be
 * traced as rate times steps. The instance log records event names in firing order, so tests can
 * assert both what fired and how often. xUnit creates a new class instance per test, so the log
 * starts empty each time.
 */
using System.Collections.Generic;
using UnityEngine;
using Xunit;
using static RotatingAbstract.WrapModes;

public class PlatformTests
{
    List<string> log = new List<string>();

    /// <summary>
    /// Every platform gets a Collider2D. Passing body=false leaves out the Rigidbody2D, as the
    /// connected-platform trigger does.
    /// </summary>
    static T Platform<T>(float x, float y, bool body = true) where T : CorePlatform
    {
        var go = new GameObject(typeof(T).Name, typeof(Collider2D));
        if (body) go.AddComponent<Rigidbody2D>();
        go.transform.position = new Vector3(x, y);
        return go.AddComponent<T>();
    }

    static MPICharacterController Character(float x = 0, float y = 0)
    {
        var character = new GameObject("Character", typeof(Rigidbody2D), typeof(MPICharacterController)).GetComponent<MPICharacterController>();
        character.transform.position = new Vector3(x, y);
        return character;
    }

    /// <summary>
    /// Sends the collision callback by name with a Collision2D built from the platform's main
    /// collider, so contact starts or ends at a chosen moment.
    /// </summary>
    static void Touch(MPICharacterController character, CorePlatform platform, bool enter = true) =>
        character.SendMessage(enter ? "OnCollisionEnter2D" : "OnCollisionExit2D", new Collision2D(platform.mainCollider2D));

    /// <summary>
    /// The top limit stays at the origin and the bottom sits at y -1, so every case moves between 0
    /// and -1.
    /// </summary>
    static DecreasingPlatform Decreasing(float y, bool reverted)
    {
        TestHost.NewRun();
        var platform = Platform<DecreasingPlatform>(0, y);
        platform.topLimit = new GameObject("Top").transform;
        platform.bottomLimit = new GameObject("Bottom").transform;
        platform.bottomLimit.position = new Vector3(0, -1);
        platform.revertedIncreasingPlatform = reverted;
        return platform;
    }

    static void Near(float expected, float actual) => Assert.InRange(actual, expected - 1e-3f, expected + 1e-3f);

    [Fact]
    public void J10_PlatformSinksUnderTheCharacterAndRisesWhenLeft()
    {
        var platform = Decreasing(0, false);
        var character = Character();
        Touch(character, platform);
        // 25 steps put it at -0.5, a sink of 0.02 per step. Once the character leaves, 30 steps
        // bring it back to 0, where it stops.
        Engine.Step(25);
        Near(-0.5f, platform.position.y);
        Touch(character, platform, false);
        Engine.Step(30);
        Near(0, platform.position.y);
    }

    /// <summary>
    /// Sixty steps at 0.02 would travel 1.2, more than the 1 between the limits, so each case ends
    /// clamped. Normally an occupied platform sinks to -1. When reverted, it rises from -1 to 0
    /// while occupied and drops to -1 when empty.
    /// </summary>
    [Theory]
    [InlineData(false, true, 0, -1)]
    [InlineData(true, true, -1, 0)]
    [InlineData(true, false, 0, -1)]
    public void DecreasingPlatform_StopsAtItsLimits_RevertedSwaps(bool reverted, bool occupied, float y, float expected)
    {
        var platform = Decreasing(y, reverted);
        if (occupied) Touch(Character(), platform);
        Engine.Step(60);
        Near(expected, platform.position.y);
    }

    [Fact]
    public void CorePlatform_MovesByVelocity_TracksRidersOnce_TeleportsThem()
    {
        TestHost.NewRun();
        var platform = Platform<CorePlatform>(0, 0);
        // Setting position to 1 reads as a velocity of 50, that is 1 over a 0.02 step. The first
        // step leaves it at 1, and the next two add 0.5 then 0.25, fitting a velocity halved by
        // preserveVelocity each step.
        platform.preserveVelocity = 0.5f;
        platform.position = new Vector2(1, 0);
        Near(50, platform.velocity.x);
        Engine.Step();
        Near(1, platform.position.x);
        Engine.Step(2);
        Near(1.75f, platform.position.x);

        platform.Teleport(Vector2.zero);
        MPICharacterController character = Character(1, 1), other = Character();
        platform.onCharacterEnter += c => log.Add("enter");
        platform.onCharacterExit += c => log.Add("exit");
        // A character touching twice is tracked once, so only one enter is logged for it. The
        // other character logs both enter and exit, leaving only the first in characters.
        Touch(character, platform);
        Touch(character, platform);
        Touch(other, platform);
        Touch(other, platform, false);
        Assert.Equal(new[] { "enter", "enter", "exit" }, log);
        Assert.Equal(new[] { character }, platform.characters);

        // Teleporting carries riders by the same offset, from (1,1) to (3,4). Passing false moves
        // the platform alone.
        platform.Teleport(new Vector2(2, 3));
        Assert.Equal(new Vector2(3, 4), character.position);
        platform.Teleport(new Vector2(0, 0), false);
        Assert.Equal(new Vector2(3, 4), character.position);

        float angle;
        platform.velocity = new Vector2(1, 2);
        // MoveCharacter returns the platform's velocity while it affects characters, and zero once
        // affectCharacters is off.
        Assert.True(Vector2.Distance(new Vector2(1, 2), platform.MoveCharacter(character, out angle)) < 1e-4f);
        platform.affectCharacters = false;
        Assert.Equal(Vector2.zero, platform.MoveCharacter(character, out angle));
    }

    [Fact]
    public void ConnectedPlatforms_LiftWhileOccupied_TopReachedOnce_EaseBackAfterRestartDelay()
    {
        TestHost.NewRun();
        CorePlatform trigger = Platform<CorePlatform>(0, 0, false), lifted = Platform<CorePlatform>(0, 2);
        var go = new GameObject("Connected");
        // AddComponent on an inactive object holds back Awake and OnEnable until SetActive(true),
        // so the limit and the connection are in place when the component starts.
        go.SetActive(false);
        var connected = go.AddComponent<ConnectedPlatforms>();
        connected.topLimit = new GameObject("Top").transform;
        connected.topLimit.position = new Vector3(0, 3);
        connected.connectedPlatforms.Add(new ConnectedPlatformsConnection { triggerPlatform = trigger, targetPlatform = lifted });
        go.SetActive(true);
        connected.onTopReached.AddListener(() => log.Add("top"));
        connected.onRestart.AddListener(() => log.Add("restart"));

        var character = Character();
        Touch(character, trigger);
        // The lifted platform starts at 2 and rises 0.01 per step. 50 steps give 2.5, and by step
        // 150 it holds at the top limit of 3 with a single top event.
        Engine.Step(50);
        Near(2.5f, lifted.position.y);
        Engine.Step(100);
        Near(3, lifted.position.y);
        Touch(character, trigger, false);
        // After the character leaves, 45 steps pass with no restart. 18 more put it at 2.52 on the
        // way down, and 30 after that it rests at 2 with restart logged once.
        Engine.Step(45);
        Assert.Equal(new[] { "top" }, log);
        Engine.Step(18);
        Near(2.52f, lifted.position.y);
        Engine.Step(30);
        Near(2, lifted.position.y);
        Assert.Equal(new[] { "top", "restart" }, log);
    }

    RotatingObject Rotator(RotatingAbstract.WrapModes mode, bool limited)
    {
        TestHost.NewRun();
        var rotator = new GameObject("Rotator", typeof(RotatingObject)).GetComponent<RotatingObject>();
        rotator.targetTransform = rotator.transform;
        rotator.speed = 90;
        rotator.wrapMode = mode;
        // One flag sets both limits. Speed 90 shows up as 1.8 degrees per step, and 85 is the
        // upper limit.
        rotator.limitMinAngle = rotator.limitMaxAngle = limited;
        rotator.maxAngle = 85;
        rotator.onMovementFinished.AddListener(() => log.Add("finished"));
        rotator.onMovementRepeated.AddListener(() => log.Add("repeated"));
        // Progress is logged as a rounded percent of the limit range; for example, 45 of 85
        // degrees gives 53%.
        rotator.onProgressUpdate.AddListener(p => log.Add(Mathf.RoundToInt(p * 100) + "%"));
        return rotator;
    }

    [Fact]
    public void J11_ObjectRotatesBySpeedWhileActivated()
    {
        var rotator = Rotator(once, true);
        rotator.ActivateRotation();
        Engine.Step(25);
        Near(45, rotator.transform.eulerAngles.z);
        Assert.Equal("53%", log[log.Count - 1]);
        // ToogleMovement stops the rotation here, so five more steps leave the angle at 45.
        rotator.ToogleMovement();
        Engine.Step(5);
        Near(45, rotator.transform.eulerAngles.z);
    }

    /// <summary>
    /// Sixty steps at 1.8 degrees reach 108, which the unlimited case shows. Limited once mode
    /// reaches 85 on step 48 and logs finished on each of steps 48 to 60, 13 times. Repeat restarts
    /// from 0 once and covers 12 more steps, giving 21.6. PingPong turns at 85 and falls 21.6 to
    /// 63.4.
    /// </summary>
    [Theory]
    [InlineData(once, true, 85, 13, 0)]
    [InlineData(repeat, true, 21.6f, 0, 1)]
    [InlineData(pingPong, true, 63.4f, 0, 0)]
    [InlineData(once, false, 108, 0, 0)]
    public void RotatingObject_WrapModesAtTheLimits(RotatingAbstract.WrapModes mode, bool limited, float angle, int finished, int repeated)
    {
        var rotator = Rotator(mode, limited);
        rotator.ActivateRotation();
        Engine.Step(60);
        Near(angle, rotator._rotation);
        Near(angle, rotator.transform.eulerAngles.z);
        Assert.Equal(finished, log.FindAll(e => e == "finished").Count);
        Assert.Equal(repeated, log.FindAll(e => e == "repeated").Count);
    }

    [Fact]
    public void RotatingObject_SetProgressMapsLimits_SetAngleWraps()
    {
        var rotator = Rotator(once, true);
        rotator.maxAngle = 90;
        // With maxAngle 90, progress 0.5 gives 45 degrees and inverse progress 0.25 gives 67.5,
        // logged as 75%. SetAngle(120) clamps to 90, logging finished before 100%. In repeat mode,
        // -10 lands on 90 and logs repeated before 100%.
        rotator.SetProgress(0.5f);
        Near(45, rotator.transform.eulerAngles.z);
        rotator.SetInverseProgress(0.25f);
        Near(67.5f, rotator._rotation);
        rotator.SetAngle(120);
        Near(90, rotator._rotation);
        rotator.wrapMode = repeat;
        rotator.SetAngle(-10);
        Near(90, rotator._rotation);
        Assert.Equal(new[] { "50%", "75%", "finished", "100%", "repeated", "100%" }, log);
    }
}

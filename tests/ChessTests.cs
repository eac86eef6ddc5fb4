/*
 * Exercises the chess minigame with xunit tests that build their scenes from bare GameObjects.
 * NewGame wires a ChessGame to six spawners made by SpawnerOf and to three button colliders, set
 * by field name, and logs the game's three UnityEvents into the shared log list. Tests advance
 * time with Engine.Step, find each side's live figures with Figures, and stage a contact with
 * Clash, which delivers OnCollisionEnter2D to both figures. The asserts fix the winning rule
 * between figure types, the first-point-wins rule, the button cooldown and the AI spawn timing,
 * all counted in frames.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Xunit;
using static ChessFigure.ChessType;
using ChessType = ChessFigure.ChessType;

public class ChessTests
{
    ChessGame game;
    List<string> log = new List<string>();

    // A spawner whose prefab is a figure moving toward the other side.
    static Spawner SpawnerOf(ChessType type, bool left)
    {
        GameObject go;
        using (Engine.Prefabs())
            go = new GameObject(type.ToString(), typeof(Collider2D), typeof(Animator), typeof(Animator), typeof(Animator), typeof(Spawnable), typeof(MovingObject), typeof(ChessFigure));
        var figure = go.GetComponent<ChessFigure>();
        // The three Animators are handed out by index: index 0 drives the figure, 1 the fall
        // effect and 2 the explosion, which is what the clash test reads back.
        var animators = go.GetComponents<Animator>();
        figure.type = type;
        figure.leftSide = left;
        figure.figureAnimator = animators[0];
        figure.fallEffectAnimator = animators[1];
        figure.explodeEffectAnimator = animators[2];
        figure.spawnable = go.GetComponent<Spawnable>();
        figure.movingObject = go.GetComponent<MovingObject>();
        // Left figures move toward +x and right ones toward −x, and their spawners sit at x = −5
        // and 5, so each side heads at the other.
        figure.movingObject.velocity = new Vector2(left ? 1 : -1, 0);
        var spawner = new GameObject("Spawner", typeof(Spawner)).GetComponent<Spawner>();
        spawner.prefab = figure.spawnable;
        spawner.transform.position = new Vector3(left ? -5 : 5, 0);
        return spawner;
    }

    void NewGame()
    {
        TestHost.NewRun();
        game = new GameObject("Chess", typeof(ChessGame), typeof(Animator)).GetComponent<ChessGame>();
        foreach (var t in new[] { Horse, Tower, King })
        {
            // Field names are built from the enum text, e.g. Horse gives leftHorseSpawner,
            // rightHorseSpawner and horseButton, so renaming either the enum values or those
            // fields breaks these Set calls.
            game.Set("left" + t + "Spawner", SpawnerOf(t, true)).Set("right" + t + "Spawner", SpawnerOf(t, false));
            game.Set(t.ToString().ToLower() + "Button", new GameObject(t + " button", typeof(Collider2D)).GetComponent<Collider2D>());
        }
        game.coolDownAnimator = game.GetComponent<Animator>();
        game.onCoolDownEnd.AddListener(() => log.Add("cooldown"));
        game.onMimpiWins.AddListener(() => log.Add("player wins"));
        game.onKingWins.AddListener(() => log.Add("king wins"));
    }

    /// <summary>
    /// Filters by leftSide, so the player's figures are Figures(true) and the AI's are
    /// Figures(false).
    /// </summary>
    static ChessFigure[] Figures(bool left) => Object.FindObjectsOfType<ChessFigure>().Where(f => f.leftSide == left).ToArray();

    static void Clash(ChessFigure left, ChessFigure right)
    {
        // Each figure gets a Collision2D carrying the other's collider, and the right figure is
        // messaged first.
        right.SendMessage("OnCollisionEnter2D", new Collision2D(left.GetComponent<Collider2D>()));
        left.SendMessage("OnCollisionEnter2D", new Collision2D(right.GetComponent<Collider2D>()));
    }

    [Fact]
    public void J7_PlayerHorseBeatsTheAITowerAndTheFirstPointWins()
    {
        NewGame();
        game.StartGame();
        game.SpawnHorse();
        // 525 frames cover three AI spawns at the 175-frame spacing shown in the cooldown test,
        // one of each type.
        Engine.Step(525);
        var ai = Figures(false);
        Assert.Equal(new[] { Tower, King, Horse }, ai.Select(f => f.type).OrderBy(t => t));

        // The player's lone horse meets the AI tower; 80 frames later both sides score, yet only
        // the first score is announced.
        Clash(Figures(true).Single(), ai.Single(f => f.type == Tower));
        Engine.Step(80);
        game.MimpiScores();
        game.KingScores();
        Engine.Step(175);
        Assert.Equal(new[] { King, Horse }, Figures(false).Select(f => f.type).OrderBy(t => t));
        // The cooldown event comes before the win, and calling KingScores after MimpiScores adds
        // no "king wins" entry.
        Assert.Equal(new[] { "cooldown", "player wins" }, log);
        // Once the round is won, the horse button's object is switched off.
        Assert.False(game.horseButton.gameObject.activeSelf);
    }

    [Theory]
    [InlineData(Horse, Tower, "right")]
    [InlineData(Tower, King, "right")]
    [InlineData(King, Horse, "right")]
    [InlineData(Tower, Horse, "left")]
    [InlineData(King, Tower, "left")]
    [InlineData(Horse, King, "left")]
    [InlineData(Horse, Horse, "both")]
    [InlineData(Tower, Tower, "both")]
    [InlineData(King, King, "both")]
    public void Figures_HorseBeatsTowerBeatsKingBeatsHorse_EqualKillBoth(ChessType leftType, ChessType rightType, string dies)
    {
        TestHost.NewRun();
        var left = SpawnerOf(leftType, true).Spawn(true).GetComponent<ChessFigure>();
        var right = SpawnerOf(rightType, false).Spawn(true).GetComponent<ChessFigure>();
        foreach (var f in new[] { left, right }) f.onKillOponnent.AddListener(() => log.Add(f.leftSide + " kills"));
        left.onKillBoth.AddListener(() => log.Add("both"));
        Clash(left, right);
        ChessFigure loser = dies == "left" ? left : right, winner = loser == left ? right : left;
        bool both = dies == "both";

        // Each clash raises exactly one event: onKillBoth on the left figure for a tie, otherwise
        // onKillOponnent from the winner only, logged as "True kills" when the left figure wins.
        Assert.Equal(new[] { both ? "both" : (winner == left) + " kills" }, log);
        Assert.True(loser.figureAnimator.GetBool(both ? "BothDeath" : "Death"));
        Assert.True(winner.figureAnimator.GetBool(both ? "BothDeath" : "Kill"));
        // The loser's collider goes off at once; the last assert shows it is back on after the
        // object is deactivated at frame 101.
        Assert.False(loser.GetComponent<Collider2D>().enabled);
        Engine.Step(30);
        // Between frames 30 and 70 the loser's x must not change, so the loser has stopped moving.
        float x = loser.transform.position.x;
        Engine.Step(40);
        Assert.Equal(x, loser.transform.position.x);
        // By frame 70 a single death shows the loser's fall effect, while a tie shows the left
        // figure's explosion.
        Assert.Equal(!both, loser.fallEffectAnimator.GetBool("effect"));
        Assert.Equal(both, left.explodeEffectAnimator.GetBool("explode"));
        Engine.Step(31);
        // At frame 101 the loser is inactive, and so is the winner when both died.
        Assert.Equal(new[] { false, !both }, new[] { loser, winner }.Select(f => f.gameObject.activeSelf));
        Assert.True(loser.GetComponent<Collider2D>().enabled);
    }

    [Fact]
    public void ChessGame_ButtonsCoolDown2s_AISpawnsEvery3_5sFromAShuffledDeck()
    {
        NewGame();
        game.StartGame();
        game.SpawnTower();
        Engine.Step(99);
        Assert.False(game.kingButton.enabled);
        Engine.Step();
        // The king button stays off for 99 frames after a spawn and is back on at the hundredth.
        Assert.True(game.kingButton.enabled);

        Engine.Step(74);
        // Counted from StartGame, the first AI figure appears on frame 175 (99 + 1 + 74 + 1) and
        // not on 174.
        Assert.Empty(Figures(false));
        Engine.Step();
        Assert.Single(Figures(false));
        // After 350 more frames (525 in all), three spawns give one figure of each type; after 525
        // more (1050), six spawns give two of each. These counts are what frames / 175 − 1 yields,
        // and the equal counts show that every three spawns deal each type once.
        foreach (int frames in new[] { 350, 525 })
        {
            Engine.Step(frames);
            foreach (var t in new[] { Horse, Tower, King })
                Assert.Equal(frames / 175 - 1, Figures(false).Count(f => f.type == t));
        }
    }

    [Fact]
    public void ChessKing_ActionsReturnToIdleAfter0_1s_LossStays()
    {
        TestHost.NewRun();
        var king = new GameObject("King", typeof(Animator), typeof(ChessKing)).GetComponent<ChessKing>();
        king.animator = king.GetComponent<Animator>();
        king.Attack();
        // Attack clears Idle, and five frames later Idle is back with Attack off; after Loss, ten
        // frames still leave Idle off.
        Assert.False(king.animator.GetBool("Idle"));
        Engine.Step(5);
        Assert.True(king.animator.GetBool("Idle") && !king.animator.GetBool("Attack"));
        king.Loss();
        Engine.Step(10);
        Assert.True(king.animator.GetBool("Loss") && !king.animator.GetBool("Idle"));
    }
}

/*
 * Tests collectible pickup and the GUID lookups of the game data. The pickup test loads the first
 * level, then sends OnTriggerEnter2D to collectibles made by Place and checks the save, the static
 * OnCollect event, the deactivation and the level's collect-all achievements. The lookup test
 * queries GameAsset.Instance with known and unknown keys.
 */
using System.Collections.Generic;
using UnityEngine;
using Xunit;

public class CollectTests
{
    static Collider2D MakeCollider(string name, params System.Type[] components)
    {
        return new GameObject(name, components).AddComponent<Collider2D>();
    }

    static Collectible Place(GUIDAsset asset)
    {
        return new GameObject("Collectible", typeof(Collider2D)).AddComponent<Collectible>().Set("collectibleAsset", asset);
    }

    [Fact]
    public void J2_TouchedCollectiblesAreSavedAnnouncedAndCompleteTheLevelsAchievement()
    {
        TestHost.NewRun();
        LevelAsset level = GameAsset.Instance.levels[0];
        // Two frames are stepped so that the coroutine's load completes before any pickups run.
        Coroutiner.Add(Melderel.SceneManager.LoadSceneAsync(level, null));
        Engine.Step(2);
        Collider2D character = MakeCollider("Character", typeof(Rigidbody2D), typeof(MPICharacterController));
        List<Collectible> announced = new List<Collectible>();
        System.Action<Collectible> listener = announced.Add;
        Collectible.OnCollect += listener;
        try
        {
            Collectible first = Place(level.bones[0]);
            // A collider without the character controller collects nothing.
            first.SendMessage("OnTriggerEnter2D", MakeCollider("Rock"));
            Assert.Empty(announced);

            first.SendMessage("OnTriggerEnter2D", character);
            Assert.True(SaveManager.HasBone(level.bones[0]));
            Assert.Equal(new[] { first }, announced);
            Assert.False(first.gameObject.activeSelf);
            // One bone is not enough for the all-bones achievement; the second bone completes it,
            // while the bulbs and overall achievements stay open.
            Assert.False(SaveManager.HasAchievement(level.achievements.collectedAllBones));

            Place(level.bones[1]).SendMessage("OnTriggerEnter2D", character);
            Assert.True(SaveManager.HasAchievement(level.achievements.collectedAllBones));
            Assert.False(SaveManager.HasAchievement(level.achievements.collectedAllBulbs));
            Assert.False(SaveManager.HasAchievement(level.achievements.collectedAll));
        }
        finally
        {
            // OnCollect is static, so the listener is removed even when an assert fails, which
            // keeps it out of later tests.
            Collectible.OnCollect -= listener;
        }
    }

    [Fact]
    public void GameDataLooksUpAssetsByGuid()
    {
        GameAsset game = GameAsset.Instance;
        LevelAsset second = game.levels[1];

        Assert.Same(second, game.GetLevel(second.guid));
        Assert.Equal(1, game.getLevelIndex(second.guid));
        // Unknown GUIDs give −1 for indexes and null for assets, and a null bulb and an empty
        // checkpoint id give the same.
        Assert.Equal(-1, game.getLevelIndex("no-such-level"));
        Assert.Same(second.bones[1], game.GetBone(second.bones[1].guid));
        Assert.Same(second.skins[0], game.GetSkin(second.skins[0].guid));
        Assert.Null(game.GetBulb("no-such-bulb"));
        Assert.Equal(1, second.GetCheckpointIndex(second.checkpoints[1]));
        Assert.Equal(-1, second.GetBulbIndex((BulbAsset)null));
        Assert.Null(second.GetCheckpoint(""));
    }
}

/*
 * Exercises the per-slot collections, counters and settings of SaveManager, and checks that they
 * come back in a later run. Each test begins with TestHost.NewRun for a fresh store.
 * Application.Quit followed by LaterRun.Start is how a test checks what the next run reads back.
 * Static change callbacks are set inside try and cleared in finally, so they cannot fire during
 * later tests.
 */
using System.Collections.Generic;
using UnityEngine;
using Xunit;

public class SaveTests
{
    [Fact]
    public void J1_SlotDataAndSettingsComeBackInALaterRun()
    {
        TestHost.NewRun();
        SaveManager.CurrentUser = 1;
        SaveManager.SaveBone("bone-a");
        SaveManager.SaveHint("hint-a", 2);
        SaveManager.AddLevel("level-1", "level-1-checkpoint-1");
        SaveManager.SaveHighscore(new Highscore("h"), 40);
        SaveManager.AddDeath();
        SaveManager.SelectSkin("skin-a");
        SaveManager.musicVolume = 0.25f;
        SaveManager.antialiasing = 2;
        Application.Quit();

        // Every value set in slot 1 above, from the bone to antialiasing, is read back only after
        // this restart.
        LaterRun.Start();

        Assert.Equal(1, SaveManager.CurrentUser);
        Assert.True(SaveManager.HasBone("bone-a"));
        Assert.Equal(2, SaveManager.GetHint("hint-a").unlockedHints);
        Assert.True(SaveManager.HasCheckpoint("level-1", "level-1-checkpoint-1"));
        Assert.True(SaveManager.GetHighscore("h", out int score) && score == 40);
        // AddDeath returns the count before the new death, so 1 here shows the earlier death was
        // kept.
        Assert.Equal(1, SaveManager.AddDeath());
        Assert.Equal("skin-a", SaveManager.selectedSkin);
        Assert.Equal(0.25f, SaveManager.musicVolume);
        Assert.Equal(2, SaveManager.antialiasing);
    }

    [Fact]
    public void SwitchingSlotSavesAndTellsOnlyOnChange()
    {
        TestHost.NewRun();
        var told = new List<int>();
        SaveManager.OnCurrentUserChanged = told.Add;
        try
        {
            SaveManager.SaveBone("bone-a");
            // Setting the slot already in use sends no callback. 5 is clamped to 2 and -1 to 0,
            // each a real change, so the list ends as 2 then 0.
            SaveManager.CurrentUser = 0;
            SaveManager.CurrentUser = 5;
            Assert.Equal(2, SaveManager.CurrentUser);
            // Slot 2 has its own data, so the bone saved in slot 0 is not found there.
            Assert.False(SaveManager.HasBone("bone-a"));
            SaveManager.CurrentUser = -1;
            Assert.Equal(new[] { 2, 0 }, told);

            // The next run comes back in the last chosen slot, 0, with its bone, even though no
            // Quit was called.
            LaterRun.Start();
            Assert.Equal(0, SaveManager.CurrentUser);
            Assert.True(SaveManager.HasBone("bone-a"));
        }
        finally { SaveManager.OnCurrentUserChanged = null; }
    }

    /// <summary>
    /// Both quality settings clamp into 0 to 3: 7 becomes 3, -1 becomes 0, and 2 is kept.
    /// </summary>
    [Theory]
    [InlineData(7, 3)]
    [InlineData(-1, 0)]
    [InlineData(2, 2)]
    public void QualitySettingsAreClamped(int asked, int kept)
    {
        TestHost.NewRun();
        SaveManager.antialiasing = asked;
        SaveManager.reflections = asked;
        Assert.Equal(kept, SaveManager.antialiasing);
        Assert.Equal(kept, SaveManager.reflections);
    }

    [Fact]
    public void GuidSetsRefuseDuplicatesAndEmptyAndKeepKindsApart()
    {
        TestHost.NewRun();
        // SaveBulb reports whether it added anything: a repeat, the empty string and null all
        // return false. GetBulbs keeps insertion order.
        Assert.True(SaveManager.SaveBulb("g"));
        Assert.False(SaveManager.SaveBulb("g"));
        Assert.False(SaveManager.SaveBulb(""));
        Assert.False(SaveManager.SaveBulb((string)null));
        Assert.True(SaveManager.SaveBulb("h"));
        Assert.Equal(new[] { "g", "h" }, SaveManager.GetBulbs());
        Assert.False(SaveManager.HasBulb(""));
        // Each kind has its own set, so an id saved as a bulb is absent from bones, skins and
        // achievements until saved there too.
        Assert.False(SaveManager.HasBone("g") || SaveManager.HasSkin("g") || SaveManager.HasAchievement("g"));
        Assert.True(SaveManager.SaveBone("g") && SaveManager.SaveSkin("g") && SaveManager.SaveAchievement("g"));
        Assert.True(SaveManager.HasBone("g") && SaveManager.HasSkin("g") && SaveManager.HasAchievement("g"));
    }

    [Fact]
    public void SaveHintOverwritesTheCount()
    {
        TestHost.NewRun();
        // An empty id is refused. Saving a again with 3 replaces its count instead of adding an
        // entry, so two hints remain.
        Assert.False(SaveManager.SaveHint(""));
        Assert.False(SaveManager.HasHint("a"));
        Assert.True(SaveManager.SaveHint("a"));
        Assert.True(SaveManager.SaveHint("b", 2));
        Assert.True(SaveManager.SaveHint("a", 3));
        Assert.Equal(2, SaveManager.GetHints().Length);
        Assert.Equal(3, SaveManager.GetHint("a").unlockedHints);
        // An id that was never saved gives null, not an empty record.
        Assert.Null(SaveManager.GetHint("c"));
    }

    [Fact]
    public void LevelsRecordCheckpointsAndCompletion()
    {
        TestHost.NewRun();
        // Completing a level that was never added has no effect, so it still reads as not
        // completed.
        SaveManager.SetLevelCompleted("level-1");
        Assert.False(SaveManager.LevelCompleted("level-1"));
        LevelData level = SaveManager.AddLevel("level-1");
        // AddLevel returns the existing record for a known id and adds the checkpoint to it.
        Assert.Same(level, SaveManager.AddLevel("level-1", "c1"));
        SaveManager.AddLevel("level-1", "c2");
        SaveManager.AddLevel("level-2", "c1");
        Assert.True(SaveManager.HasCheckpoint("level-1", "c1") && SaveManager.HasCheckpoint("level-1", "c2"));
        Assert.False(SaveManager.HasCheckpoint("level-2", "c2") || SaveManager.HasCheckpoint("level-3", "c1"));
        SaveManager.SetLevelCompleted("level-1");
        Assert.True(SaveManager.LevelCompleted("level-1"));
        Assert.False(SaveManager.LevelCompleted("level-2"));
        // GetLevelFromSlot gives null both for slot 3 and for slot 1, which holds no data in this
        // run.
        Assert.Null(SaveManager.GetLevelFromSlot("level-1", 3));
        Assert.Null(SaveManager.GetLevelFromSlot("level-1", 1));
    }

    [Fact]
    public void HighscoreKeepsTheHigher()
    {
        TestHost.NewRun();
        Highscore a = new Highscore("a"), b = new Highscore("b");
        Assert.False(SaveManager.HasHighscore(a));
        // SaveHighscore returns true only when it stores a score. 5 under the stored 10 is
        // refused, while 12 replaces it.
        Assert.True(SaveManager.SaveHighscore(a, 10));
        Assert.False(SaveManager.SaveHighscore(a, 5));
        Assert.True(SaveManager.SaveHighscore(b, 1));
        Assert.True(SaveManager.SaveHighscore(a, 12));
        Assert.True(SaveManager.GetHighscore("a", out int score) && score == 12);
        Assert.True(SaveManager.GetHighscore("b", out score) && score == 1);
        Assert.False(SaveManager.GetHighscore("c", out _));
    }

    [Fact]
    public void StatsAndSpendingsCountAndTell()
    {
        TestHost.NewRun();
        int bulbs = -1, bones = -1;
        SaveManager.onSpentBulbChanged = v => bulbs = v;
        SaveManager.onSpentBoneChanged = v => bones = v;
        try
        {
            // Death, vinyl and coconut counters return 0 on their first call. Distance and spend
            // counters return the new total, for example 1.5 then 4 for cloud distance.
            Assert.Equal(0, SaveManager.AddDeath());
            Assert.Equal(1, SaveManager.AddDeath());
            Assert.Equal(0, SaveManager.AddVinylSwitch());
            Assert.Equal(0, SaveManager.AddFeededCoconut());
            Assert.Equal(1.5f, SaveManager.AddCloudDistance(1.5f));
            Assert.Equal(4f, SaveManager.AddCloudDistance(2.5f));
            Assert.Equal(2f, SaveManager.AddRiderDistance(2f));
            Assert.Equal(2, SaveManager.AddSpentBulb(2));
            Assert.Equal(3, SaveManager.AddSpentBulb());
            Assert.Equal(1, SaveManager.AddSpentBone());
            // The spend callbacks receive each new total, so they end at the same 3 and 1 that the
            // getters report.
            Assert.Equal((3, 1), (bulbs, bones));
            Assert.Equal((3, 1), (SaveManager.GetSpentBulbs(), SaveManager.GetSpentBones()));
        }
        finally { SaveManager.onSpentBulbChanged = null; SaveManager.onSpentBoneChanged = null; }
    }

    [Fact]
    public void SelectSkinTellsOnChange()
    {
        TestHost.NewRun();
        var told = new List<string>();
        SaveManager.OnSelectedSkinChanged = told.Add;
        try
        {
            // Selecting the same skin again sends nothing. Selecting null clears the choice and
            // sends null.
            SaveManager.SelectSkin("s");
            SaveManager.SelectSkin("s");
            SaveManager.SelectSkin((SkinAsset)null);
            Assert.Null(SaveManager.selectedSkin);
            Assert.Equal(new[] { "s", null }, told);
        }
        finally { SaveManager.OnSelectedSkinChanged = null; }
    }

    [Fact]
    public void DeleteSlotAndDeleteAllForget()
    {
        TestHost.NewRun();
        SaveManager.SaveBone("a");
        SaveManager.CurrentUser = 1;
        SaveManager.SaveBone("b");
        // Deleting slot 0 while slot 1 is current keeps slot 1's bone after relaunch and leaves
        // slot 0 gone.
        SaveManager.DeleteSlot(0);
        Application.Quit();
        LaterRun.Start();
        Assert.True(SaveManager.HasBone("b"));
        Assert.False(SaveManager.UserExists(0));

        // DeleteAll sets the current slot back to 0 and removes every slot. After another
        // relaunch, neither bone is found in its former slot.
        SaveManager.DeleteAll();
        Assert.Equal(0, SaveManager.CurrentUser);
        Assert.False(SaveManager.UserExists(1));
        Application.Quit();
        LaterRun.Start();
        Assert.False(SaveManager.HasBone("a"));
        SaveManager.CurrentUser = 1;
        Assert.False(SaveManager.HasBone("b"));
    }

    [Fact]
    public void ProgressCountsCheckpointsAndCompletionOfGameData()
    {
        TestHost.NewRun();
        Assert.Equal(0f, SaveManager.UserGameProgress(0));
        SaveManager.AddLevel("level-1", "level-1-checkpoint-1");
        SaveManager.AddLevel("level-1", "level-1-checkpoint-2");
        SaveManager.AddLevel("level-2", "other");
        SaveManager.SetLevelCompleted("level-1");
        // Three of six are the two level-1 checkpoints and its completion. "other" is not a
        // checkpoint in the game data and adds nothing, and slot 1 stays at 0.
        Assert.Equal(3f / 6f, SaveManager.UserGameProgress(0));
        Assert.Equal(0f, SaveManager.UserGameProgress(1));

        SaveManager.UnlockAllLevels();
        // UnlockAllLevels adds level-2's two checkpoints but not its completion, raising the count
        // to five of six.
        Assert.Equal(5f / 6f, SaveManager.UserGameProgress(0));
        Assert.True(SaveManager.HasCheckpoint("level-2", "level-2-checkpoint-1") && SaveManager.HasCheckpoint("level-2", "level-2-checkpoint-2"));
    }
}

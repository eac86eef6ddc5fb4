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
        SaveManager.musicVolume = 0.25f;
        SaveManager.antialiasing = 7;
        SaveManager.Save();

        LaterRun.Start();

        Assert.Equal(1, SaveManager.CurrentUser);
        Assert.True(SaveManager.HasBone("bone-a"));
        Assert.Equal(0.25f, SaveManager.musicVolume);
        Assert.Equal(3, SaveManager.antialiasing);
    }
}

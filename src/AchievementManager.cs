using UnityEngine;

public static class AchievementManager
{
    /// <summary>
    /// Saves the achievement; only a new one is reported to the platform's service.
    /// </summary>
    public static void ReportAchievement(string id)
    {
        if (!SaveManager.SaveAchievement(id))
            return;

        Social.ReportProgress(id, 100.0, success => Debug.Log("[Achievement reported] " + id + ": " + success));
    }
}

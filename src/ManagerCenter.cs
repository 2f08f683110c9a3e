/*
 * Wraps the Google Play Games social API for leaderboards and achievements. init activates the
 * platform and starts sign-in. The other methods show the achievement or leaderboard UI, or report
 * scores and progress, and each does nothing unless the local user is already authenticated. World
 * numbers are 1-based and pick entries from fixed ID tables, so init must run first or every call
 * is silently skipped.
 */
using GooglePlayGames;
using UnityEngine;
using UnityEngine.SocialPlatforms;

public class ManagerCenter
{
    /// <summary>
    /// Indexed by world - 1, so valid worlds are 1 to 8; any other world throws
    /// IndexOutOfRangeException in reportHighScore.
    /// </summary>
    private static string[] GOOGLEPLAY_LEADERBOARD_IDS = new string[] { "LEADERBOARD_ID_1", "LEADERBOARD_ID_2", "LEADERBOARD_ID_3", "LEADERBOARD_ID_4", "LEADERBOARD_ID_5", "LEADERBOARD_ID_6", "LEADERBOARD_ID_7", "LEADERBOARD_ID_8" };
    /// <summary>
    /// Five achievements per world, eight worlds, 40 IDs in world order.
    /// </summary>
    private static string[] GOOGLEPLAY_ACHIEVEMENTS_IDS = new string[] { "ACHIEVEMENT_ID_1", "ACHIEVEMENT_ID_2", "ACHIEVEMENT_ID_3", "ACHIEVEMENT_ID_4", "ACHIEVEMENT_ID_5", "ACHIEVEMENT_ID_6", "ACHIEVEMENT_ID_7", "ACHIEVEMENT_ID_8", "ACHIEVEMENT_ID_9", "ACHIEVEMENT_ID_10", "ACHIEVEMENT_ID_11", "ACHIEVEMENT_ID_12", "ACHIEVEMENT_ID_13", "ACHIEVEMENT_ID_14", "ACHIEVEMENT_ID_15", "ACHIEVEMENT_ID_16", "ACHIEVEMENT_ID_17", "ACHIEVEMENT_ID_18", "ACHIEVEMENT_ID_19", "ACHIEVEMENT_ID_20", "ACHIEVEMENT_ID_21", "ACHIEVEMENT_ID_22", "ACHIEVEMENT_ID_23", "ACHIEVEMENT_ID_24", "ACHIEVEMENT_ID_25", "ACHIEVEMENT_ID_26", "ACHIEVEMENT_ID_27", "ACHIEVEMENT_ID_28", "ACHIEVEMENT_ID_29", "ACHIEVEMENT_ID_30", "ACHIEVEMENT_ID_31", "ACHIEVEMENT_ID_32", "ACHIEVEMENT_ID_33", "ACHIEVEMENT_ID_34", "ACHIEVEMENT_ID_35", "ACHIEVEMENT_ID_36", "ACHIEVEMENT_ID_37", "ACHIEVEMENT_ID_38", "ACHIEVEMENT_ID_39", "ACHIEVEMENT_ID_40" };
    private static string[] AMAZON_WORLD_PREFIX_IDS = new string[] { "Dropone", "Greenfall", "Splitus", "Multigone", "Solidarius", "Moveos", "Blastoid", "Spinus" };

    /// <summary>
    /// Set by the constructor; MySingletonCenter constructs the one instance.
    /// </summary>
    public static ManagerCenter instance = null;
    public ManagerCenter() { instance = this; }

    public void init()
    {
        PlayGamesPlatform.Activate();
        // The result is ignored; later calls read Social.localUser.authenticated instead.
        Social.localUser.Authenticate((bool success) => { });
    }

    public void showAchievements()
    {
        if (Social.localUser.authenticated) {
            Social.ShowAchievementsUI();
        }
    }

    public void showLeaderboard()
    {
        if (Social.localUser.authenticated) {
            Social.ShowLeaderboardUI();
        }
    }

    public void reportHighScore(int a_world, int a_score)
    {
        if (Social.localUser.authenticated) {
            Social.ReportScore(a_score, GOOGLEPLAY_LEADERBOARD_IDS[a_world - 1], (bool success) => { });
        }
    }

    public void updateAchievementsForWorld(int myWorld, int myScore)
    {
        if (!Social.localUser.authenticated) {
            return;
        }

        // Thresholds are 1000, 2000, 3000, 4000 and 5000 points. For example, world 2 with score
        // 2500 uses IDs at indices 5 to 9, reporting 100, 100, 83.3, 62.5 and 50 percent.
        int myIDFirst = (myWorld - 1) * 5;
        for (int scoreStep = 1; scoreStep <= 5; ++scoreStep) {
            // The cast makes this float division, so partial progress is kept; a score of 0
            // reports 0 for all five.
            float progress = myScore / (float)(1000 * scoreStep);
            if (progress > 1.0f) { progress = 1.0f; }
            double _progress = progress * 100.0f;

            Social.ReportProgress(GOOGLEPLAY_ACHIEVEMENTS_IDS[myIDFirst + scoreStep - 1], _progress, (bool success) => { });
        }
    }
}

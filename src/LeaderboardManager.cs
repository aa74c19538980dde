/*
 * Holds one lazily created LeaderboardManager that submits the player's star count to the Android
 * leaderboard id through ELVELIAManager, but only when a user exists, that user has a Google ID
 * and the id is not empty.
 */
using MellaNix;

public class LeaderboardManager
{
    private static LeaderboardManager instance = null;

    private string m_leaderboardStage_android = "YOUR_LEADERBOARD_ID";//별모으기
    private string m_leaderboardStage_iOS = string.Empty;

    public static LeaderboardManager Get
    {
        get
        {
            if (instance == null)
            {
                instance = new LeaderboardManager();
            }
            return instance;
        }
    }

    public void UpdateLeaderboards()
    {
        if (GameManager.Get.m_cElveliaUser != null && !string.IsNullOrEmpty(GameManager.Get.m_cElveliaUser.GoogleID) && !string.IsNullOrEmpty(m_leaderboardStage_android))
        {
            ELVELIAManager.GetInstance().UpdateLeaderboards(m_leaderboardStage_android, GameManager.Get.playerInfo.getStarCount);
        }
    }
}

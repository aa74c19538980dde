/*
 * Sends Firebase Analytics events for stage clears and for items used or gained. Each event
 * carries the current user's ID from GameManager, or an empty string when no user is logged in.
 * The class is a lazily created singleton that holds no state.
 */
using UnityEngine;

using Firebase;
using Firebase.Analytics;

public class AnalyticsManager
{
    private static AnalyticsManager instance = null;

    public static AnalyticsManager Get
    {
        get
        {
            if (instance == null)
            {
                instance = new AnalyticsManager();
            }

            return instance;
        }
    }

    //Firebase.
    public void EventAnalyticStageClear(bool stageFirst, string groupType, int stageNumber)
    {
        // First clears and repeat clears log under different event names, so they are counted
        // apart; GroupADD passes true only when the stage number is newly recorded for its group.
        string eventName = stageFirst ? "StageFirstClear" : "StageClear";
        FirebaseAnalytics.LogEvent(eventName,
            new Parameter("UserID", GameManager.Get.m_cElveliaUser != null ? GameManager.Get.m_cElveliaUser.ELVELIAUserID : string.Empty),
            new Parameter("StageGroupName", groupType),
            new Parameter("StageGroupNumber", stageNumber));
    }
    /// <summary>
    /// Logs the group, the stage number and how many items were used under one "UseItem" event.
    /// </summary>
    public void EventAnalyticItemUse(string groupType, int stageNumber, int count)
    {
        FirebaseAnalytics.LogEvent("UseItem",
            new Parameter("UserID", GameManager.Get.m_cElveliaUser != null ? GameManager.Get.m_cElveliaUser.ELVELIAUserID : string.Empty),
            new Parameter("StageGroupName", groupType),
            new Parameter("StageGroupNumber", stageNumber),
            new Parameter("ItemCount", count));
    }

    /// <summary>
    /// getType names where the items came from, and count is how many were gained.
    /// </summary>
    public void EventAnalyticItemGet(string getType, int count)
    {
        FirebaseAnalytics.LogEvent("GetItem",
             new Parameter("UserID", GameManager.Get.m_cElveliaUser != null ? GameManager.Get.m_cElveliaUser.ELVELIAUserID : string.Empty),
            new Parameter("GetItemType", getType),
            new Parameter("GetItemCount", count));
    }
}

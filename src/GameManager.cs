/*
 * Defines the screen-mode enum and the persistent GameManager component that owns the saved player
 * profile. In Awake the first instance becomes the singleton. If it is a root object it survives
 * scene loads; it loads PlayerInfo from PlayerPrefs and then initializes AchievementManager, while
 * any later copy destroys itself. The Set...Timer methods store DateTime.Now both in a DateTime
 * field and as a string in PlayerInfo, then save at once, so LoadPlayerInfo can rebuild the fields
 * on the next start. The stage methods use stageClearList, a map from group name to cleared stage
 * numbers, to decide which stage is playable and to record clears.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using System.Runtime.Serialization.Formatters.Binary;
using System.IO;

using db;


/// <summary>
/// NONE is a sentinel; the others count up from INTRO = 0, so STAGESELECT = 2, OPTION = 3 and MAX =
/// 4, the number of real modes.
/// </summary>
public enum E_SCREENMODE
{
    NONE = -1,

    INTRO = 0,
    MAINMENU = 1,
    STAGESELECT,
    OPTION,

    MAX
}



public class GameManager : MonoBehaviour
{
    

    /// <summary>
    /// AnswerPosition.Init treats a tile with this name as having no answer image.
    /// </summary>
    public const string DefaultImageName = "Tile_00";
    static GameManager instance = null;

    /// <summary>
    /// Stays default(DateTime), DateTime.MinValue, until loaded from a non-empty string or set by
    /// SetLastADTimer.
    /// </summary>
    public DateTime Last_ADTimer;

    public DateTime Last_DailyMission_Easy_Date;
    public DateTime Last_DailyMission_Normal_Date;
    public DateTime Last_DailyMission_Hard_Date;
    public DateTime Last_DailyMission_Master_Date;

    public DateTime Last_Attendance_Date;

    public MellaNix.ELVELIAUser m_cElveliaUser = null;
    public PlayerInfo playerInfo { get; set; }

    public float fPlayTime = 0.0f;
    public float fLastPlayTime = 0.0f;

    public bool isFirstCreate;

    /// <summary>
    /// Returns null before any Awake and after DestroyGameManager; VerifyUpdateApp_Process relies
    /// on that null to create the object.
    /// </summary>
    public static GameManager Get
    {
        get
        {
            return instance;
        }
    }

    void Awake()
    {
        // A second GameManager, for example from a reloaded scene, removes itself so the first
        // instance and its loaded profile remain.
        if (instance != null && instance != this)
        {
            DestroyImmediate(this.gameObject);
            return;
        }

        Initialize();
    }

    void Initialize()
    {
        instance = this;
        
        // Unity applies DontDestroyOnLoad only to root objects, so the call is made only when
        // there is no parent.
        if (null == this.transform.parent)
        {
            DontDestroyOnLoad(this);
        }

        // Player data loads before achievements initialize.
        LoadPlayerInfo();

        AchievementManager.Get.Initialize();
    }

    void LoadPlayerInfo()
    {
        string playerinfoString = PlayerPrefs.GetString("PlayerInfo");
        if (string.IsNullOrEmpty(playerinfoString))
        {
            playerInfo = new PlayerInfo();
        }
        else
        {
            BinaryFormatter bf = new BinaryFormatter();
            byte[] bytes = Convert.FromBase64String(playerinfoString);
            MemoryStream memory_stream = new MemoryStream(bytes);
            playerInfo = (PlayerInfo)bf.Deserialize(memory_stream);


            if(!string.IsNullOrEmpty(playerInfo.LastADDate))
            {
                // Parses strings written by DateTime.Now.ToString() in the Set...Timer methods;
                // both sides use the current culture's format.
                Last_ADTimer = System.DateTime.Parse(playerInfo.LastADDate);
            }


            if (!string.IsNullOrEmpty(playerInfo.LastDailyMission_Easy_Date))
            {
                Last_DailyMission_Easy_Date = System.DateTime.Parse(playerInfo.LastDailyMission_Easy_Date);
            }
            if (!string.IsNullOrEmpty(playerInfo.LastDailyMission_Normal_Date))
            {
                Last_DailyMission_Normal_Date = System.DateTime.Parse(playerInfo.LastDailyMission_Normal_Date);
            }
            if (!string.IsNullOrEmpty(playerInfo.LastDailyMission_Hard_Date))
            {
                Last_DailyMission_Hard_Date = System.DateTime.Parse(playerInfo.LastDailyMission_Hard_Date);
            }
            if (!string.IsNullOrEmpty(playerInfo.LastDailyMission_Master_Date))
            {
                Last_DailyMission_Master_Date = System.DateTime.Parse(playerInfo.LastDailyMission_Master_Date);
            }


            if (!string.IsNullOrEmpty(playerInfo.LastAttendance_Date))
            {
                Last_Attendance_Date = System.DateTime.Parse(playerInfo.LastAttendance_Date);
            }

        }
    }

    public void SavePlayerInfo()
    {
        BinaryFormatter bf = new BinaryFormatter();
        MemoryStream memory_stream = new MemoryStream();
        bf.Serialize(memory_stream, playerInfo);
        // Stored as Base64 text because PlayerPrefs holds strings only; LoadPlayerInfo reverses
        // this.
        PlayerPrefs.SetString("PlayerInfo", Convert.ToBase64String(memory_stream.GetBuffer()));
    }

    public void SetLastADTimer()
    {
        Last_ADTimer = System.DateTime.Now;
        playerInfo.LastADDate = System.DateTime.Now.ToString();
        SavePlayerInfo();
    }


    public void SetLastAttendTimer()
    {
        Last_Attendance_Date = System.DateTime.Now;
        playerInfo.LastAttendance_Date = System.DateTime.Now.ToString();
        // Counts one attendance day per call with no date check here; callers decide when a new
        // day has begun.
        playerInfo.attendance_Day++;
        SavePlayerInfo();
    }

    /// <summary>
    /// Daily_Hall updates the Master date fields; any other type changes no date but still saves.
    /// </summary>
    public void SetLastDailyMissionTimer(DailyMissionType type)
    {
        switch (type)
        {
            case DailyMissionType.Daily_Easy:
                Last_DailyMission_Easy_Date = System.DateTime.Now;
                playerInfo.LastDailyMission_Easy_Date = System.DateTime.Now.ToString();
                break;
            case DailyMissionType.Daily_Normal:
                Last_DailyMission_Normal_Date = System.DateTime.Now;
                playerInfo.LastDailyMission_Normal_Date = System.DateTime.Now.ToString();
                break;
            case DailyMissionType.Daily_Hard:
                Last_DailyMission_Hard_Date = System.DateTime.Now;
                playerInfo.LastDailyMission_Hard_Date = System.DateTime.Now.ToString();
                break;
            case DailyMissionType.Daily_Hall:
                Last_DailyMission_Master_Date = System.DateTime.Now;
                playerInfo.LastDailyMission_Master_Date = System.DateTime.Now.ToString();
                break;
        }
        SavePlayerInfo();
    }

    public void OnRestartApplication()
    {
        // Progress is cleared in memory only; this method does not call SavePlayerInfo.
        playerInfo.stageClearList.Clear();

        AchievementManager.Get.DestroyALLAchievement();
        ParticleManager.Get.DestroyAllParticles();
        UIPopupManager.Get.DestroyAllPopups();
        TileManager.Get.DestroyAllTiles();
        // Managers are torn down before this object; the intro screen is entered last.
        ScreenManager.Get().RestartScreenChange();
        SoundManager.Get.DestroySoundManager();
        DestroyGameManager();

        playerInfo = null;
        ScreenManager.Get().ScreenEnter(ScreenElement.ScreenIntro);
    }

    void DestroyGameManager()
    {
        playerInfo.stageClearList.Clear();
        playerInfo = null;

        // Destroy takes effect at the end of the frame, while instance is cleared at once, so Get
        // returns null even while this object still exists this frame.
        Destroy(this.gameObject);
        instance = null;
    }

    void Update()
    {
        if (Input.GetKeyUp(KeyCode.Escape))
        {
            ScreenManager.Get().ScreenBack();
        }

        // fLastPlayTime starts at 0, so the first frame adds all real time since startup; created
        // at 3.2 s, the first Update adds 3.2.
        fPlayTime += Time.realtimeSinceStartup - fLastPlayTime;
        fLastPlayTime = Time.realtimeSinceStartup;
    }

    public int GroupCount(string groupType)
    {
        if (playerInfo.stageClearList.ContainsKey(groupType))
        {
            return playerInfo.stageClearList[groupType].Count;
        }

        return 0;
    }

    /// <summary>
    /// Next stage to play is clears plus one, capped at the group size: 3 of 10 cleared gives 4,
    /// and 10 of 10 gives 11, which is cut back to 10.
    /// </summary>
    public int GroupLastIndex(string groupType)
    {
        int nLastIndex = 1;
        if (playerInfo.stageClearList.ContainsKey(groupType))
        {
            nLastIndex += playerInfo.stageClearList[groupType].Count;
        }

        if (nLastIndex > TableStage.Get.GetStageSize(Utility.ParseAsEnum<GroupType>(groupType)))
        {
            nLastIndex = playerInfo.stageClearList[groupType].Count;           
        }

        return nLastIndex;
    }

    /// <summary>
    /// True when the group has no entry yet or the number is not in its list.
    /// </summary>
    public bool ClearStageFirst(string groupType, int stageNumber)
    {
        if (playerInfo.stageClearList.ContainsKey(groupType))
        {
            if (!playerInfo.stageClearList[groupType].Contains(stageNumber))
            {
                return true;
            }
            else
            {
                return false;
            }
        }

        return true;
    }

    /// <summary>
    /// Stars rise once per distinct stage in a group; a repeat clear only logs analytics.
    /// </summary>
    public void GroupADD(string groupType, int stageNumber)
    {
        if (playerInfo.stageClearList.ContainsKey(groupType))
        {
            if (!playerInfo.stageClearList[groupType].Contains(stageNumber))
            {
                playerInfo.stageClearList[groupType].Add(stageNumber);
                playerInfo.getStarCount++;
                AnalyticsManager.Get.EventAnalyticStageClear(true, groupType, stageNumber);

                LeaderboardManager.Get.UpdateLeaderboards();
            }
            else
            {
                AnalyticsManager.Get.EventAnalyticStageClear(false, groupType, stageNumber);
            }
        }
        else
        {
            List<int> listIDLevel = new List<int>();
            listIDLevel.Add(stageNumber);
            playerInfo.getStarCount++;
            playerInfo.stageClearList.Add(groupType, listIDLevel);
            AnalyticsManager.Get.EventAnalyticStageClear(true, groupType, stageNumber);

            LeaderboardManager.Get.UpdateLeaderboards();
        }
    }

    public StageState StageClearState(string groupType, int stageNumber)
    {
        if (playerInfo.stageClearList.ContainsKey(groupType))
        {
            // Checked before Clear: once every stage of a group of 10 is cleared, GroupLastIndex
            // returns 10, so stage 10 reports Play rather than Clear.
            if(GroupLastIndex(groupType) == stageNumber)
            {
                return StageState.Play;

            }
            if (playerInfo.stageClearList[groupType].Contains(stageNumber))
            {
                return StageState.Clear;
            }
        }
        else
        {
            // A group with no clears allows only stage 1.
            if(stageNumber == 1)
            {
                return StageState.Play;
            }
        }

        return StageState.NoPlay;
    }

    public void OnClickOpenMarket()
    {
        Application.OpenURL("http://play.google.com/store/apps/details?id=com.ELVELIA.blockpuzzle.googleplay.global");
    }
}

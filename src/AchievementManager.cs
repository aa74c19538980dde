/*
 * Tracks achievement progress in a single AchievementInfo object: stage clears, tile-back,
 * tile-reset and hint counters, and the list of unlocked achievement indexes. The object is loaded
 * from PlayerPrefs as a Base64 BinaryFormatter blob and written back after each check. Each public
 * Check method first updates a counter or the stage list. CheckAchievement then unlocks every
 * table row of that type whose condition the new count meets, and CheckALLAchievement adds the
 * all-achievement row once the unlocked count reaches the table's figure. Initialize must run
 * before any Check method, because achievementInfo is null until it does.
 */
using UnityEngine;

using System;
using System.Collections.Generic;
using System.IO;
using System.Text;
using System.Xml.Serialization;
using System.Runtime.Serialization.Formatters.Binary;

using db;

public class AchievementManager
{
    /// <summary>
    /// Created on first access to Get and reused afterwards; nothing here ever resets it.
    /// </summary>
    private static AchievementManager instance = null;
    private AchievementInfo achievementInfo;

    public AchievementManager()
    {

    }

    public static AchievementManager Get
    {
        get
        {
            if (instance == null)
            {
                instance = new AchievementManager();
            }

            return instance;
        }
    }

    public void DestroyALLAchievement()
    {
        // Only the unlock list is cleared; counters and the stage list stay, and nothing is saved
        // here, so PlayerPrefs keeps the old data until the next save.
        achievementInfo.UnlockAchievementList.Clear();
    }

    public void Initialize()
    {
        LoadAchievementInfo();
    }

    void LoadAchievementInfo()
    {
        System.String achievementString = PlayerPrefs.GetString("AchievementInfo");
        // GetString returns an empty string for a missing key, so a first run gets a fresh
        // AchievementInfo.
        if (string.IsNullOrEmpty(achievementString))
        {
            achievementInfo = new AchievementInfo();
        }
        else
        {
            BinaryFormatter bf = new BinaryFormatter();
            byte[] bytes = Convert.FromBase64String(achievementString);
            MemoryStream memory_stream = new MemoryStream(bytes);
            achievementInfo = (AchievementInfo)bf.Deserialize(memory_stream);
        }
    }

    void SaveAchievementInfo()
    {
        BinaryFormatter bf = new BinaryFormatter();
        MemoryStream memory_stream = new MemoryStream();
        bf.Serialize(memory_stream, achievementInfo);
        PlayerPrefs.SetString("AchievementInfo", Convert.ToBase64String(memory_stream.GetBuffer()));
    }

    /// <summary>
    /// Conditions are thresholds: with rows at conditions 1, 5 and 10 and a count of 5, the first
    /// two unlock unless already listed. The Contains check stops an index from being added twice.
    /// The save at the end runs even when nothing was unlocked.
    /// </summary>
    void CheckAchievement(AchievementType Type, int condition)
    {
        List<DB_Achievement> list = TableAchievement.Get.GetAchievement(Type);
        for (int i = 0; i < list.Count; i++)
        {
            if (list[i].condition <= condition &&
                !achievementInfo.UnlockAchievementList.Contains(list[i].index)
                )
            {
                achievementInfo.UnlockAchievementList.Add(list[i].index);
                // The platform unlock is sent only when a user with a GoogleID exists and the row
                // has a googleID; the local unlock is recorded either way.
                if (GameManager.Get.m_cElveliaUser != null &&
                    !string.IsNullOrEmpty(GameManager.Get.m_cElveliaUser.GoogleID) && !string.IsNullOrEmpty(list[i].googleID))
                {
                    MellaNix.ELVELIAManager.GetInstance().UnlockAchievements(list[i].googleID);
                }
            }
        }
        SaveAchievementInfo();
    }

    public void CheckStageClear(int stageNumber)
    {
        // Only the stage number is the key, so repeat clears, and the same number in another
        // group, add nothing; the count passed on is the number of distinct stage numbers.
        if (!achievementInfo.stageNumber.Contains(stageNumber))
        {
            achievementInfo.stageNumber.Add(stageNumber);
            CheckAchievement(AchievementType.Stage_Clear, achievementInfo.stageNumber.Count);
            CheckALLAchievement();
        }
    }

    public void CheckTileBack()
    {
        // Incremented before the check, so the first call checks with 1.
        achievementInfo.TileBack++;
        CheckAchievement(AchievementType.Tile_Back, achievementInfo.TileBack);
        CheckALLAchievement();
    }

    public void CheckTileReset()
    {
        achievementInfo.TileReset++;
        CheckAchievement(AchievementType.Tile_Reset, achievementInfo.TileReset);
        CheckALLAchievement();
    }

    public void CheckHintUse()
    {
        achievementInfo.HintUse++;
        CheckAchievement(AchievementType.Hint_Use, achievementInfo.HintUse);
        CheckALLAchievement();
    }

    void CheckALLAchievement()
    {
        // Once the all-achievement index is added the unlocked count is one higher, so this
        // equality no longer matches on later calls and the row is not added again.
        if(TableAchievement.Get.Remove_All_AchievementCount() == achievementInfo.UnlockAchievementList.Count)
        {
            DB_Achievement data = TableAchievement.Get.GetDBAllAchievement();
            achievementInfo.UnlockAchievementList.Add(data.index);
            SaveAchievementInfo();
            if (GameManager.Get.m_cElveliaUser != null &&
                    !string.IsNullOrEmpty(GameManager.Get.m_cElveliaUser.GoogleID) && !string.IsNullOrEmpty(data.googleID))
            {
                MellaNix.ELVELIAManager.GetInstance().UnlockAchievements(data.googleID);
            }
        }
    }
}

/*
 * Serializable save record for GameManager, written with BinaryFormatter. Dates are kept as
 * strings that GameManager parses into DateTime fields on load.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

[System.Serializable]
public class PlayerInfo
{
    public Dictionary<string, bool> tutorialState = new Dictionary<string, bool>();

    /// <summary>
    /// Key is the group name; the value lists cleared stage numbers, which GroupADD adds without
    /// duplicates.
    /// </summary>
    public Dictionary<string, List<int>> stageClearList = new Dictionary<string, List<int>>();

    public int hint_Count;

	public string nowPlayStageGroup;

    public int getStarCount;

    public bool BGMVolume;
    public bool SFXVolume;

    public bool RatePopup;

    public List<string> DailyMission_Open_Popup = new List<string>();

    public string LastDailyMission_Easy_Date;
    public string LastDailyMission_Normal_Date;
    public string LastDailyMission_Hard_Date;
    public string LastDailyMission_Master_Date;
	public string LastAttendance_Date;
    public string LastADDate;

    public int attendance_Day;

    public bool adRemove;

    public PlayerInfo()
    {
        // BinaryFormatter does not run constructors when loading, so these defaults apply only to
        // new profiles.
        BGMVolume = true;
        SFXVolume = true;
        hint_Count = 0;
    }
}

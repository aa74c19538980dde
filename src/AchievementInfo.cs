using UnityEngine;
using System;
using System.Collections.Generic;

/// <summary>
/// Saved by AchievementManager with BinaryFormatter into PlayerPrefs "AchievementInfo".
/// </summary>
[System.Serializable]
public class AchievementInfo
{
    public List<int> UnlockAchievementList = new List<int>();

    public List<int> stageNumber = new List<int>();

    public int TileBack;
    public int TileReset;
    public int HintUse;
}

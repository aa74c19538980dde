/*
 * Loads integer settings from one data file into two name-to-value maps, one global and one
 * client. It caches the named values the game reads through properties. A read decodes the global
 * list and then the client list from the same decoder, rebuilding both maps. PostProcess then
 * copies each known key into its field through Setting, which prefers a client value over a global
 * one and otherwise falls back to a default. The cached fields therefore hold data only after a
 * successful read followed by PostProcess.
 */
using System.Collections.Generic;
using UnityEngine;

public class TableSettings : ITable
{
    private static TableSettings instance = null;

    /// <summary>
    /// Built from the first decoded list; consulted by Setting after the client map.
    /// </summary>
    private Dictionary<string, int> dbGlobalSettings;
    /// <summary>
    /// Built from the second decoded list; consulted first by Setting, so its values override the
    /// global ones.
    /// </summary>
    private Dictionary<string, int> dbClientSettings;

    public TableSettings()
        : base() { }

    public static TableSettings Get
    {
        get
        {
            if (instance == null)
            {
                instance = new TableSettings();
                instance.LoadDataTable_Resource();
            }

            return instance;
        }
    }

    public static void CreateInstance()
    {
        if (instance == null)
        {
            instance = new TableSettings();
        }

        // This loader does not skip the read when data is already present, so every CreateInstance
        // call reads the file again and reruns PostProcess.
        instance.LoadDataTable_Resource();
    }

    int _InitHintCount = 0;
    public int InitHintCount { get { return _InitHintCount; } }

    int _UPTilePosition = 0;
    public int UPTilePosition { get { return _UPTilePosition; } }

    int _HintTime = 0;
    public int HintTime { get { return _HintTime; } }

    int _ADTime = 0;
    public int ADTime { get { return _ADTime; } }

    int _ADHintCount = 0;
    public int ADHintCount { get { return _ADHintCount; } }

    int[] _HintBuy = new int[3];
    /// <summary>
    /// Returns the backing array itself, so a caller that writes to it changes the cached values
    /// for every reader.
    /// </summary>
    public int[] HintBuy { get { return _HintBuy; } }

    int[] _HintPrice = new int[3];
    public int[] HintPrice { get { return _HintPrice; } }

    int[] _Attendance_Hint = new int[7];
    public int[] Attendance_Hint { get { return _Attendance_Hint; } }

    int[] _Attendance_Star = new int[7];
    public int[] Attendance_Star { get { return _Attendance_Star; } }

    int _RateHint = 0;
    public int RateHint { get { return _RateHint; } }

    int _InterstitialAD = 0;
    public int InterstitialAD { get { return _InterstitialAD; } }

    int _HintAlarmCount = 0;
    public int HintAlarmCount { get { return _HintAlarmCount; } }

    public override void DataTableUnload()
    {
        
    }

    public override void LoadDataTable()
    {
        // Reads through the base class tracking with post-processing on, so Read_PostProcess runs
        // after a successful read of this name.
        ReadDataTable_AssetBundle("Settings_Database", ReadSettingsTable, true);
    }

    public void LoadDataTable_Resource()
    {
        // Reads the file directly, without the base class tracking, and post-processes inside the
        // callback.
        TableLoader.ReadDataTable_Resource("Settings_Database", ReadSettingsTableAndPostProcess);
    }

    protected override void Read_PostProcess()
    {
        PostProcess();
    }

    bool ReadSettingsTableAndPostProcess(BinaryDecoder decoder)
    {
        // Post-processes only when both lists decoded; on failure the cached fields keep their
        // earlier values.
        if (ReadSettingsTable(decoder))
        {
            PostProcess();
            return true;
        }

        return false;
    }

    bool ReadSettingsTable(BinaryDecoder decoder)
    {
        // 공통 설정
        db.DB_GlobalSettingsList dbGlobalSettingsList = new db.DB_GlobalSettingsList();
        if (false == dbGlobalSettingsList.Decode(decoder))
        {
            Debug.LogError("[TableSettings] dbGlobalSettingsList decoding failed");
            return false;
        }

        // Each read builds a fresh map, replacing the one from any earlier read.
        dbGlobalSettings = new Dictionary<string, int>();
        for (int i = 0; i < dbGlobalSettingsList.items.Count; i++)
        {
            db.DB_GlobalSettings item = dbGlobalSettingsList.items[i];
            // Dictionary.Add throws ArgumentException on a repeated settingName, so names must be
            // unique within each list.
            dbGlobalSettings.Add(item.settingName, item.settingValue);
        }

        // 클라이언트 설정
        db.DB_ClientSettingsList dbClientSettingsList = new db.DB_ClientSettingsList();
        // The client list follows the global list in the decoded bytes, so these two reads must
        // stay in this order.
        if (false == dbClientSettingsList.Decode(decoder))
        {
            Debug.LogError("[TableSettings] dbClientSettingsList decoding failed");
            return false;
        }

        dbClientSettings = new Dictionary<string, int>();
        for (int i = 0; i < dbClientSettingsList.items.Count; i++)
        {
            db.DB_ClientSettings item = dbClientSettingsList.items[i];
            dbClientSettings.Add(item.settingName, item.settingValue);
        }

        return true;
    }

    void PostProcess()
    {
         _InitHintCount = Setting("InitHintCount");
        _UPTilePosition = Setting("UPTilePosition");
        _HintTime = Setting("HintTime");
        _ADTime = Setting("ADTime");
        _ADHintCount = Setting("ADHintCount");
        // The loop bound comes from _HintBuy, so _HintPrice must be at least as long; index 0
        // reads "HintBuy_1" and "HintPrice_1".
        for (int i = 0; i < _HintBuy.Length; ++i)
        {
            _HintBuy[i] = Setting(string.Format("HintBuy_{0}", i + 1));
            _HintPrice[i] = Setting(string.Format("HintPrice_{0}", i + 1));
        }
        // Same pattern for the seven attendance entries, from "Attendance_Hint_1" through
        // "Attendance_Hint_7" and the matching Star keys.
        for (int i = 0; i < _Attendance_Hint.Length; ++i)
        {
            _Attendance_Hint[i] = Setting(string.Format("Attendance_Hint_{0}", i + 1));
            _Attendance_Star[i] = Setting(string.Format("Attendance_Star_{0}", i + 1));
        }
        _RateHint = Setting("RateHint");
        _InterstitialAD = Setting("InterstitialAD");
        _HintAlarmCount = Setting("HintAlramCount");
    }

    /// <summary>
    /// Example: a key with client value 5 and global value 3 returns 5. A key only in the global
    /// map returns its global value. A key in neither map is logged and gives defaultValue.
    /// </summary>
    public int Setting(string setting, int defaultValue = 0)
    {
        int val = defaultValue;
        // A map that is still null, before any read, is skipped.
        if (dbClientSettings != null)
        {
            // A failed TryGetValue resets val to 0, which is why the method ends by returning
            // defaultValue rather than val.
            if (dbClientSettings.TryGetValue(setting, out val))
            {
                return val;
            }
        }

        if (dbGlobalSettings != null)
        {
            if (dbGlobalSettings.TryGetValue(setting, out val))
            {
                return val;
            }
        }

        Debug.LogError("can't find key: " + setting);
        return defaultValue;
    }
}

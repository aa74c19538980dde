/*
 * Singleton holding two lists decoded from one daily mission data file: the missions and the
 * mission groups. Get and CreateInstance create the instance and call LoadUITextDB, which reads
 * the file only while the mission list is unset. ReadUITextDataTable decodes both lists from the
 * same decoder in a fixed order. Lookups pick a random mission of a type, find the group for a
 * type, or check the groups' unlock types.
 */
using System.Collections.Generic;
using UnityEngine;

public class TableDailyMission : ITable
{

    private static TableDailyMission instance = null;

    private db.DB_DailyMissionList s_dbDailyMissionList = null;
    private db.DB_DailyMissionGroupList s_dbDailyMissionGroupList = null;

    public TableDailyMission()
        : base() { }

    public static TableDailyMission Get
    {
        get
        {
            if (instance == null)
            {
                instance = new TableDailyMission();
                instance.LoadUITextDB();
            }

            return instance;
        }
    }

    public static void CreateInstance()
    {
        if (instance == null)
        {
            instance = new TableDailyMission();
        }

        instance.LoadUITextDB();
    }

    protected override void Read_PostProcess()
    {
        
    }

    public override void DataTableUnload()
    {
       
    }

    public override void LoadDataTable()
    {
       ReadDataTable_AssetBundle("DailyMission_Database", ReadUITextDataTable, false);
    }

    public void LoadUITextDB()
    {
        // Only the mission list is checked. It is assigned before decoding starts, so it stays
        // non-null even when decoding fails.
        if (s_dbDailyMissionList == null)
        {
            TableLoader.ReadDataTable_Resource("DailyMission_Database", ReadUITextDataTable);
        }
    }


    bool ReadUITextDataTable(BinaryDecoder decoder)
    {
        s_dbDailyMissionList = new db.DB_DailyMissionList();
        if (false == s_dbDailyMissionList.Decode(decoder))
        {
            Debug.LogError("[DailyMission_Database] s_dbDailyMissionList decoding failed");
            return false;
        }

        // The group list is decoded from the bytes that follow the mission list, so this order
        // must match the file layout.
        s_dbDailyMissionGroupList = new db.DB_DailyMissionGroupList();
        if (false == s_dbDailyMissionGroupList.Decode(decoder))
        {
            Debug.LogError("[DailyMission_Database] s_dbDailyMissionGroupList decoding failed");
            return false;
        }

        return true;
    }

    public db.DB_DailyMission GetDailyMission(db.DailyMissionType type)
    {

        // Collects every mission whose group type matches, in table order.
        List<db.DB_DailyMission> mStore = new List<db.DB_DailyMission>();

        for (int i = 0; i < s_dbDailyMissionList.items.Count; i++)
        {
            if (type == s_dbDailyMissionList.items[i].dailyGroupType) {
                mStore.Add(s_dbDailyMissionList.items[i]);
            }
        }
        // Random.Range with int arguments excludes the upper bound, so with 3 matches the index is
        // 0, 1 or 2. At least one mission must match, or indexing the empty list throws.
        return mStore[Random.Range(0, mStore.Count)];
    }

    /// <summary>
    /// The loop does not stop at the first match, so the last matching group wins; returns null
    /// when no group has the type.
    /// </summary>
    public db.DB_DailyMissionGroup GetDailyMissionGroup(db.DailyMissionType type) {

        db.DB_DailyMissionGroup db_mStore = null;

        for (int i = 0; i < s_dbDailyMissionGroupList.items.Count; i++) {
            if (s_dbDailyMissionGroupList.items[i].dailyGroupType == type) {
                db_mStore = s_dbDailyMissionGroupList.items[i];
            }
        }

        return db_mStore;
    }

    /// <summary>
    /// True when any group has UnlockType.None; all groups are scanned.
    /// </summary>
    public bool HasUnlockTypeNone() {

        bool isHas = false;

        for (int i = 0; i < s_dbDailyMissionGroupList.items.Count; i++) {

            if (s_dbDailyMissionGroupList.items[i].unlockType == db.UnlockType.None)
            {
                isHas = true;
            }
        }

        return isHas;
    }
}

/*
 * Holds two lists decoded in sequence from the one "Stage_Database" table: stages first, then
 * stage groups, both read from the same decoder. Get creates and loads the singleton on first use,
 * and LoadUITextDB loads only while the stage list is null. The queries scan the lists linearly
 * and return null or zero when nothing matches.
 */
using UnityEngine;
using db;

public class TableStage : ITable {
    static TableStage instance = null;
    static public TableStage Get
    {
        get
        {
            // 오브젝트가 없으면 오브젝트를 생성 후 불러온다.
            if (instance == null)
            {   
                instance = new TableStage();
                instance.LoadUITextDB();
            }
            return instance;
        }
    }
    static public void CreateInstance()
    {
        if (instance == null)
        {
            instance = new TableStage();
        }
        
        instance.LoadUITextDB();
    }

    private db.DB_StageList s_dbStagelist = null;
    private db.DB_StageGroupList s_dbStageGrouplist = null;

    protected override void Read_PostProcess()
    {

    }

    public override void DataTableUnload()
    {
        
    }

    public override void LoadDataTable()
    {
        ReadDataTable_AssetBundle("Stage_Database", ReadUITextDataTable);
    }

    public void LoadUITextDB()
    {        
        if (s_dbStagelist == null)
        {   
            TableLoader.ReadDataTable_Resource("Stage_Database", ReadUITextDataTable);
        }
    }

    bool ReadUITextDataTable(BinaryDecoder decoder)
    {
        // Order matters here: the group list is read from where the stage list ends. If stage
        // decoding fails, the group list is left as it was. If group decoding fails, the stage
        // list is already set, so LoadUITextDB will not retry.
        s_dbStagelist = new DB_StageList();
        if (!s_dbStagelist.Decode(decoder))
        {
            Debug.LogError("[Stage_Database] db_Stagelist decoding failed");
            return false;
        }

        s_dbStageGrouplist = new DB_StageGroupList();
        if (!s_dbStageGrouplist.Decode(decoder))
        {
            Debug.LogError("[StageGroup_Database] db_Stagelist decoding failed");
            return false;
        }


        return true;
    }

    /// <summary>
    /// Matches on both groupType and groupIndex; the stage argument is compared to groupIndex, not
    /// to a position in the list.
    /// </summary>
    public DB_Stage GetStage(GroupType groupType, int stage)
    {
        for (int i = 0; i < s_dbStagelist.items.Count; ++i)
        {
            if (s_dbStagelist.items[i].groupType == groupType && s_dbStagelist.items[i].groupIndex == stage)
            {
                return s_dbStagelist.items[i];
            }
        }
        return null;
    }

    /// <summary>
    /// Counts one group's stages by scanning the whole stage list, and returns 0 for a group with
    /// no stages.
    /// </summary>
    public int GetStageSize(GroupType groupType)
    {
        int size = 0;
        for (int i = 0; i < s_dbStagelist.items.Count; ++i)
        {
            if (s_dbStagelist.items[i].groupType == groupType)
            {
                ++size;
            }
        }
        return size;
    }

    /// <summary>
    /// Counts stages across all groups.
    /// </summary>
    public int GetStageSize()
    {
        return s_dbStagelist.items.Count;
    }
    
    public int GroupSize()
    {
        return s_dbStageGrouplist.items.Count;
    }

    /// <summary>
    /// Returns the first group record with this groupType, or null.
    /// </summary>
    public DB_StageGroup GetGroup(GroupType groupType)
    {
        for (int i = 0; i < s_dbStageGrouplist.items.Count; ++i)
        {
            if (s_dbStageGrouplist.items[i].groupType == groupType)
            {
                return s_dbStageGrouplist.items[i];
            }
        }
        return null;
    }
    
}

/*
 * Holds the decoded achievement rows in a lazily created singleton and answers filtered lookups
 * over them. Get creates the instance and loads it on first use. CreateInstance, run by the loader
 * coroutine, also asks an existing instance to load. LoadUITextDB reads the data file directly
 * through TableLoader, while LoadDataTable reads the same file through the base class tracking
 * with post-processing off.
 */
using System.Collections.Generic;
using UnityEngine;

public class TableAchievement : ITable
{
    private static TableAchievement instance = null;

    private db.DB_AchievementList s_dbAchievementlist = null;

    public TableAchievement()
        : base() { }

    public static TableAchievement Get
    {
        get
        {
            if (instance == null)
            {
                instance = new TableAchievement();
                instance.LoadUITextDB();
            }

            return instance;
        }
    }

    public static void CreateInstance()
    {
        if (instance == null)
        {
            instance = new TableAchievement();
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
        ReadDataTable_AssetBundle("Achievement_Database", ReadUITextDataTable, false);
    }

    public void LoadUITextDB()
    {
        // The null check makes repeat calls skip the read. ReadUITextDataTable sets the field
        // before decoding, so after a failed decode later calls also skip the read.
        if (s_dbAchievementlist == null)
        {
            TableLoader.ReadDataTable_Resource("Achievement_Database", ReadUITextDataTable);
        }
    }

    bool ReadUITextDataTable(BinaryDecoder decoder)
    {
        s_dbAchievementlist = new db.DB_AchievementList();
        if (false == s_dbAchievementlist.Decode(decoder))
        {
            Debug.LogError("[Achievement_Database] DB_AchievementList decoding failed");
            return false;
        }

        return true;
    }

    /// <summary>
    /// Builds a new list on every call, holding matching rows in table order; it needs the rows
    /// loaded, which Get ensures.
    /// </summary>
    public List<db.DB_Achievement> GetAchievement(db.AchievementType Type)
    {
        List<db.DB_Achievement> mStore = new List<db.DB_Achievement>();

        for (int i = 0; i < s_dbAchievementlist.items.Count; i++)
        {
            if (s_dbAchievementlist.items[i].type == Type)
            {
                mStore.Add(s_dbAchievementlist.items[i]);
            }
        }

        return mStore;
    }

    /// <summary>
    /// Returns the row count minus one, e.g. 12 rows give 11; an empty list gives -1.
    /// </summary>
    public int Remove_All_AchievementCount()
    { 
        return s_dbAchievementlist.items.Count - 1;
    }

    /// <summary>
    /// Scans every row without stopping, so with several ALL_Achievement rows the last one wins;
    /// returns null when there is none.
    /// </summary>
    public db.DB_Achievement GetDBAllAchievement()
    {
        db.DB_Achievement db_mStore = null;

        for (int i = 0; i < s_dbAchievementlist.items.Count; i++)
        {
            if (s_dbAchievementlist.items[i].type == db.AchievementType.ALL_Achievement)
            {
                db_mStore = s_dbAchievementlist.items[i];
            }
        }

        return db_mStore;
    }
}

/*
 * Loads tutorial entries from the "Tutorial_Database" table and returns the entries that belong to
 * a given tutorial. Get creates and loads the singleton on first use, and LoadUITextDB loads only
 * while the list is null. The list field is set before decoding, so it stays non-null after a
 * failed decode.
 */
using UnityEngine;
using System.Collections.Generic;
using db;

public class TableTutorial : ITable
{
    static TableTutorial instance = null;
    static public TableTutorial Get
    {
        get
        {
            // 오브젝트가 없으면 오브젝트를 생성 후 불러온다.
            if (instance == null)
            {   
                instance = new TableTutorial();
                instance.LoadUITextDB();
            }
            return instance;
        }
    }
    static public void CreateInstance()
    {
        if (instance == null)
        {
            instance = new TableTutorial();
        }
        
        instance.LoadUITextDB();
    }

    private db.DB_TutorialList s_dbTutoriallist = null;

    protected override void Read_PostProcess()
    {

    }

    public override void DataTableUnload()
    {
        
    }

    public override void LoadDataTable()
    {
        ReadDataTable_AssetBundle("Tutorial_Database", ReadUITextDataTable);
    }

    public void LoadUITextDB()
    {        
        if (s_dbTutoriallist == null)
        {
            TableLoader.ReadDataTable_Resource("Tutorial_Database", ReadUITextDataTable);
        }
    }

    bool ReadUITextDataTable(BinaryDecoder decoder)
    {
        s_dbTutoriallist = new DB_TutorialList();
        if (!s_dbTutoriallist.Decode(decoder))
        {
            Debug.LogError("[Tutorial_Database] db_tutorialist decoding failed");
            return false;
        }
        
        return true;
    }

    /// <summary>
    /// Returns a new list on every call, holding the matching entries in table order; it is empty,
    /// not null, when none match.
    /// </summary>
    public List<DB_Tutorial> GetTutorialList(TutorialID tutorialID)
    {
        List<DB_Tutorial> tutorialList = new List<DB_Tutorial>();
        for (int i = 0; i < s_dbTutoriallist.items.Count; ++i)
        {
            if (s_dbTutoriallist.items[i].tutorialID == tutorialID)
            {
                tutorialList.Add(s_dbTutoriallist.items[i]);
            }
        }
        return tutorialList;
    }
}

/*
 * Abstract base for data tables. It tracks which named data files each table has read and keeps a
 * static registry of the tables that loaded through it. A subclass calls ReadDataTable_AssetBundle
 * from its LoadDataTable. The first successful read of a name records that name and registers the
 * table. The static Unload later calls TableUnload on each registered table and then empties the
 * registry.
 */
using System.Collections.Generic;
using UnityEngine;

public abstract class ITable {

    /// <summary>
    /// Registry filled by ReadDataTable_AssetBundle; a table is added once, however many names it
    /// reads.
    /// </summary>
    static List<ITable> m_tables = new List<ITable>();

    public static void Unload()
    {
        for (int i = 0; i < m_tables.Count; ++i)
        {
            m_tables[i].TableUnload();
        }
        m_tables.Clear();
    }

    private Dictionary<string, bool> m_lstLoadname = new Dictionary<string,bool>(5);
    public Dictionary<string, bool> LstLoadname { get { return m_lstLoadname; } }

    public void TableUnload()
    {
        m_lstLoadname.Clear();
        DataTableUnload();
    }

    protected void ReadDataTable_AssetBundle(string name, TableLoader.OnReadDataTable onReadDataTable, bool postprocess = true)
    {
       
        // A name already in LstLoadname is not read again. A failed read returns before the name
        // is recorded or the table registered, so a later call tries again.
        if (LstLoadname.ContainsKey(name) == false)
        {
            bool isSuccess = TableLoader.ReadDataTable_Resource(name, onReadDataTable);
            if (isSuccess == false)
            {
                Debug.LogError("TableLoader.ReadDataTable_AssetBundle( " + name + " ) failed to load");
                return;
            }

            // Post-processing runs after a successful decode and before the name is recorded.
            if (postprocess)
            {
                Read_PostProcess();
            }
            LstLoadname.Add(name, isSuccess);
        }

        if (m_tables.Contains(this) == false)
        {
            m_tables.Add(this);
        }
    }
    
    protected abstract void Read_PostProcess();

    public abstract void DataTableUnload();
    public abstract void LoadDataTable();

}

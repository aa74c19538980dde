/*
 * Holds the shop item list decoded from the "Shop_Database" table and answers lookups by index or
 * by in-app purchase SKU. The Get property creates the singleton and loads from resources on first
 * use. ReadUITextDataTable is the decode callback passed to both the resource loader and the
 * asset-bundle loader, and it replaces the list whenever it runs. The lookup methods dereference
 * the list directly, so the table must be loaded before they are called.
 */
using UnityEngine;
using db;

public class TableShop : ITable {
    static TableShop instance = null;
    static public TableShop Get
    {
        get
        {
            // 오브젝트가 없으면 오브젝트를 생성 후 불러온다.
            if (instance == null)
            {   
                instance = new TableShop();
                instance.LoadUITextDB();
            }
            return instance;
        }
    }
    static public void CreateInstance()
    {
        if (instance == null)
        {
            instance = new TableShop();
        }
        
        // This runs even for an existing instance, but LoadUITextDB skips loading once the list is
        // set.
        instance.LoadUITextDB();
    }

    private db.DB_ShopList s_dbShoplist = null;
    

    protected override void Read_PostProcess()
    {

    }

    public override void DataTableUnload()
    {
        
    }

    public override void LoadDataTable()
    {
        ReadDataTable_AssetBundle("Shop_Database", ReadUITextDataTable);
    }

    public void LoadUITextDB()
    {        
        if (s_dbShoplist == null)
        {
            TableLoader.ReadDataTable_Resource("Shop_Database", ReadUITextDataTable);
        }
    }

    bool ReadUITextDataTable(BinaryDecoder decoder)
    {
        // The field is set before Decode runs, so it is non-null even after a failed decode, and
        // LoadUITextDB will not load again.
        s_dbShoplist = new DB_ShopList();
        if (!s_dbShoplist.Decode(decoder))
        {
            Debug.LogError("[Stage_Database] db_Stagelist decoding failed");
            return false;
        }
        
        return true;
    }

    /// <summary>
    /// Scans linearly and returns the first item whose index matches, or null; the items are not
    /// assumed to be sorted.
    /// </summary>
    public DB_Shop GetItem(int index)
    {
        for (int i = 0; i < s_dbShoplist.items.Count; ++i)
        {
            if (s_dbShoplist.items[i].index == index)
            {
                return s_dbShoplist.items[i];
            }
        }
        return null;
    }
    
    /// <summary>
    /// Returns one entry per item, in list order, copied as stored.
    /// </summary>
    public string[] GetIapSKU()
    {
        string[] sku = new string[s_dbShoplist.items.Count];
        for (int i = 0; i < s_dbShoplist.items.Count; ++i)
        {
            sku[i] = s_dbShoplist.items[i].google_IAP;
        }

        return sku;
    }

    /// <summary>
    /// Uses an exact, case-sensitive match on google_IAP; the first match wins, and the result is
    /// null when none match.
    /// </summary>
    public DB_Shop GetItem(string iapsku)
    {
        for (int i = 0; i < s_dbShoplist.items.Count; ++i)
        {
            if (s_dbShoplist.items[i].google_IAP.Equals(iapsku))
            {
                return s_dbShoplist.items[i];
            }
        }
        return null;
    }

    public int GetSize()
    {
        return s_dbShoplist.items.Count;
    }
}

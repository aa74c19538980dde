/*
 * Loads UI strings from the "UIText_Database" table into a dictionary keyed by trimmed id, and
 * returns them with optional placeholder replacement. Get creates and loads the singleton on first
 * use, and LoadUITextDB skips loading once the dictionary exists. Each decode callback merges its
 * general list into the existing dictionary, so a later decode overwrites matching ids and keeps
 * the others.
 */
using UnityEngine;
using System.Collections.Generic;
using System;
using System.Text;
using db;


public class TableText : ITable
{
    static TableText instance = null;
    static public TableText Get
    {
        get
        {
            // 오브젝트가 없으면 오브젝트를 생성 후 불러온다.
            if (instance == null)
            {   
                instance = new TableText();
                instance.LoadUITextDB();
            }
            return instance;
        }
    }
    static public void CreateInstance()
    {
        if (instance == null)
        {
            instance = new TableText();
        }
        
        instance.LoadUITextDB();
    }

    private Dictionary<string, string> s_uiTextDictionary = null;

    protected override void Read_PostProcess()
    {

    }

    public override void DataTableUnload()
    {
        
    }

    public override void LoadDataTable()
    {
        ReadDataTable_AssetBundle("UIText_Database", ReadUITextDataTable);
    }

    public void LoadUITextDB()
    {        
        if (s_uiTextDictionary == null)
        {
            TableLoader.ReadDataTable_Resource("UIText_Database", ReadUITextDataTable);
        }
    }

    bool ReadUITextDataTable(BinaryDecoder decoder)
    {
        DB_UITextList db_uiTextlist = new DB_UITextList();
        if (!db_uiTextlist.Decode(decoder))
        {
            Debug.LogError("[UIText_Database] db_uiTextList decoding failed");
            return false;
        }
        

        // The dictionary is created only after a successful decode, so a failure leaves it null
        // and a later LoadUITextDB call will try again.
        if (s_uiTextDictionary == null)
        {   
            s_uiTextDictionary = new Dictionary<string, string>();
        }

        AddListToDictionary(db_uiTextlist.general);

        return true;
    }

    private void AddListToDictionary(List<DB_UIText> list)
    {
        for (int i = 0; i < list.Count; ++i)
        {
            // Both id and text are trimmed, so lookups must use the trimmed id; when an id
            // repeats, the last text wins.
            string id = list[i].id.Trim();
            string text = list[i].text.Trim();
            if (!s_uiTextDictionary.ContainsKey(id))
            {
                s_uiTextDictionary.Add(id, text);
            }
            else
            {
                s_uiTextDictionary[id] = text;
            }
        }
    }

    // replacements must come in pairs
    public string GetUIText(string id, params string[] replacements)
    {
        // An odd count is only logged; the loop below skips the unpaired last string.
        if ((replacements.Length & 1) != 0) // bit flag check for odd number
        {
            Debug.LogError("string replacements must come in pairs");
        }

        string str;

        if (!string.IsNullOrEmpty(id) && s_uiTextDictionary != null && s_uiTextDictionary.TryGetValue(id, out str))
        {
            StringBuilder builder = new StringBuilder(str);
            for (int i = 0; i < replacements.Length; i += 2)
            {
                if (i + 1 < replacements.Length)
                {
                    // Pairs are applied in order, each to the result of the earlier ones. For
                    // example, text "{a}{b}" with ("{a}","{b}","{b}","x") yields "xx".
                    builder.Replace(replacements[i], replacements[i + 1]);
                }
            }
            return builder.ToString();
        }
        else
        {
            if (!string.IsNullOrEmpty(id))
            {
                Debug.LogError("Unknown uitext id: \"" + id + "\"");
            }
            // Returns the id itself when it is unknown or the table is not loaded; null or empty
            // ids come back unchanged without logging.
            return id;
        }


    }
}

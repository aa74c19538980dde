/*
 * Length-prefixed list of UI texts, held in the list named general. Encode writes a 16-bit count
 * and then each DB_UIText, and Decode reads the count and then that many entries. GetSize counts
 * the 2-byte prefix plus each entry's size.
 */
using UnityEngine;
using System.Collections.Generic;

namespace db
{
//==============================================
// DB
//==============================================
public class DB_UITextList : IDatabase
{
	private List<DB_UIText>    _general = new List<DB_UIText>();

	public DB_UITextList()	: base() {}
	public List<DB_UIText>     general		{ get { return _general; }		set { _general = value; } }

    public uint GetSize()
    {
        uint size = 0;
                // The 2-byte count prefix, present even when general is empty.
                size += (uint)sizeof(ushort);
        for (int i = 0; i < general.Count; ++i)
        {
            DB_UIText item = general[i];
            size += item.GetSize();
        }
        return size;
    }
	
	public bool Encode(BinaryEncoder encoder)
	{
		{ ushort length = (ushort)general.Count; if (false == BinaryCodec.Encode(encoder, length)) return false; }
		for (int i = 0; i < general.Count; ++i)
		{
			DB_UIText item = general[i];
			if (false == item.Encode(encoder)) return false;
		}
		return true;
	}
	
	/// <summary>
	/// Texts are appended to the list, which may already hold some.
	/// </summary>
	public bool Decode(BinaryDecoder decoder)
	{
		{ ushort count = new ushort(); if (false == BinaryCodec.Decode(decoder, out count)) return false;
			// Capacity is set once for existing plus incoming entries; e.g. 5 held and 100
			// incoming give 105.
			general.Capacity = general.Count + (int)count;
			for (int i = 0; i < count; ++i)
			{
				DB_UIText item = new DB_UIText();
				// On a failed entry the method returns false; entries added before it remain in
				// general.
				if (false == item.Decode(decoder)) return false;
				general.Add(item);
			}
		}
		return true;
	}
}
}

/*
 * Length-prefixed list of stage rows. Encode writes a 16-bit count and then each DB_Stage in list
 * order, and Decode reads them back in that order. GetSize adds the 2-byte prefix to the size of
 * each row.
 */
using UnityEngine;
using System.Collections.Generic;

namespace db
{
//==============================================
// DB
//==============================================
public class DB_StageList : IDatabase
{
	private List<DB_Stage>     _items = new List<DB_Stage>();

	public DB_StageList()	: base() {}
	public List<DB_Stage>      items		{ get { return _items; }		set { _items = value; } }

    public uint GetSize()
    {
        uint size = 0;
                // The count prefix is 2 bytes; an empty list encodes to just these.
                size += (uint)sizeof(ushort);
        for (int i = 0; i < items.Count; ++i)
        {
            DB_Stage item = items[i];
            size += item.GetSize();
        }
        return size;
    }
	
	public bool Encode(BinaryEncoder encoder)
	{
		{ ushort length = (ushort)items.Count; if (false == BinaryCodec.Encode(encoder, length)) return false; }
		for (int i = 0; i < items.Count; ++i)
		{
			DB_Stage item = items[i];
			if (false == item.Encode(encoder)) return false;
		}
		return true;
	}
	
	/// <summary>
	/// Rows are appended to the list, which may already hold some.
	/// </summary>
	public bool Decode(BinaryDecoder decoder)
	{
		{ ushort count = new ushort(); if (false == BinaryCodec.Decode(decoder, out count)) return false;
			// Sized once for the rows already held plus the incoming count; e.g. 0 held and 30
			// incoming give capacity 30.
			items.Capacity = items.Count + (int)count;
			for (int i = 0; i < count; ++i)
			{
				DB_Stage item = new DB_Stage();
				// On a failed row the method returns false; rows added before it remain.
				if (false == item.Decode(decoder)) return false;
				items.Add(item);
			}
		}
		return true;
	}
}
}

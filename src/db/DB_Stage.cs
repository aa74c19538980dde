/*
 * Row type for one stage, holding number, groupType, groupIndex, prefabName and hintCount. It
 * provides a matching binary size, encoder and decoder. Encode and Decode walk the fields in the
 * same order and write the groupType enum as an int. GetSize must add up to exactly what Encode
 * writes. DB_StageList reads and writes these rows one after another.
 */
using UnityEngine;

namespace db
{
    //==============================================
// DB
//==============================================
public class DB_Stage
{
    private int               _number		= new int();
    private GroupType         _groupType	= new GroupType();
    private int               _groupIndex	= new int();
    private string            _prefabName	= string.Empty;
    private int               _hintCount	= new int();

	public DB_Stage() : base() {}
    /// <summary>
    /// Copies each field value; the prefab name string is shared.
    /// </summary>
    public DB_Stage(DB_Stage rho)
    {
        number = rho.number;
        groupType = rho.groupType;
        groupIndex = rho.groupIndex;
        prefabName = rho.prefabName;
        hintCount = rho.hintCount;
    }

    public int               number		{ get { return _number; }		set { _number = value; } }
    public GroupType         groupType		{ get { return _groupType; }	set { _groupType = value; } }
    public int               groupIndex		{ get { return _groupIndex; }	set { _groupIndex = value; } }
    public string            prefabName		{ get { return _prefabName; }	set { _prefabName = value; } }
    public int               hintCount		{ get { return _hintCount; }	set { _hintCount = value; } }

    /// <summary>
    /// Four fixed fields at 4 bytes each make 16 bytes, plus the encoded size of prefabName; e.g. a
    /// name that encodes to 12 bytes gives 28.
    /// </summary>
    public uint GetSize()
    {
        uint size = 0;
                size += 4;/// number
                size += 4;/// groupType
                size += 4;/// groupIndex
                size += BinaryCodec.Size(prefabName);
                size += 4;/// hintCount
        return size;
    }
	
	/// <summary>
	/// Stops at the first field that fails and returns false, leaving whatever was already written
	/// in the encoder.
	/// </summary>
	public bool Encode(BinaryEncoder encoder)
	{
		if (false == BinaryCodec.Encode(encoder, number)) return false;
		{ int value = (int)groupType; if (false == BinaryCodec.Encode(encoder, value)) return false; }
		if (false == BinaryCodec.Encode(encoder, groupIndex)) return false;
		if (false == BinaryCodec.Encode(encoder, prefabName)) return false;
		if (false == BinaryCodec.Encode(encoder, hintCount)) return false;
		return true;
	}
	
	/// <summary>
	/// Reads the fields in Encode's order. On a failed field it returns false, and the fields read
	/// before it stay overwritten in this object. The groupType int is cast without checking that
	/// it is a defined member.
	/// </summary>
	public bool Decode(BinaryDecoder decoder)
	{
		{ int value = new int(); if (false == BinaryCodec.Decode(decoder, out value)) return false; number = value; }
		{ int value = 0; if (false == BinaryCodec.Decode(decoder, out value)) return false; _groupType = (GroupType)value; }
		{ int value = new int(); if (false == BinaryCodec.Decode(decoder, out value)) return false; groupIndex = value; }
		if (false == BinaryCodec.Decode(decoder, out _prefabName)) return false;
		{ int value = new int(); if (false == BinaryCodec.Decode(decoder, out value)) return false; hintCount = value; }
		return true;
	}
}
}

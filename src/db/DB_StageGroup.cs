/*
 * Row type for one stage group, holding groupType, groupTitle, groupContent, unlockType and
 * unlockCondition. GetSize, Encode and Decode handle these fields in one shared order and write
 * both enums as ints. This lets a group pass through DB_StageGroupList's length-prefixed binary
 * format and come back unchanged.
 */
using UnityEngine;

namespace db
{
//==============================================
// DB
//==============================================
public class DB_StageGroup
{
   
    private GroupType         _groupType		= new GroupType();
    private string            _groupTitle		= string.Empty;
    private string            _groupContent		= string.Empty;
    private UnlockType        _unlockType		= new UnlockType();
    private int               _unlockCondition	= new int();

	public DB_StageGroup() : base() {}
    /// <summary>
    /// Copies every field through its property; the two strings are shared.
    /// </summary>
    public DB_StageGroup(DB_StageGroup rho)
    {
        groupType = rho.groupType;
        groupTitle = rho.groupTitle;
        groupContent = rho.groupContent;
        unlockType = rho.unlockType;
        unlockCondition = rho.unlockCondition;
    }

    public GroupType         groupType		{ get { return _groupType; }		set { _groupType = value; } }
    public string            groupTitle		{ get { return _groupTitle; }		set { _groupTitle = value; } }
    public string            groupContent	{ get { return _groupContent; }		set { _groupContent = value; } }
    public UnlockType        unlockType		{ get { return _unlockType; }		set { _unlockType = value; } }
    public int               unlockCondition	{ get { return _unlockCondition; }	set { _unlockCondition = value; } }

    /// <summary>
    /// Fixed part is 12 bytes (groupType, unlockType, unlockCondition) plus both encoded strings. It
    /// must match what Encode writes.
    /// </summary>
    public uint GetSize()
    {
        uint size = 0;
                size += 4;/// groupType
                size += BinaryCodec.Size(groupTitle);
                size += BinaryCodec.Size(groupContent);
                size += 4;/// unlockType
                size += 4;/// unlockCondition
        return size;
    }
	
	/// <summary>
	/// Order is groupType, title, content, unlockType, unlockCondition. Decode and GetSize depend on
	/// it, and reordering breaks reading existing data files.
	/// </summary>
	public bool Encode(BinaryEncoder encoder)
	{
		{ int value = (int)groupType; if (false == BinaryCodec.Encode(encoder, value)) return false; }
		if (false == BinaryCodec.Encode(encoder, groupTitle)) return false;
		if (false == BinaryCodec.Encode(encoder, groupContent)) return false;
		{ int value = (int)unlockType; if (false == BinaryCodec.Encode(encoder, value)) return false; }
		if (false == BinaryCodec.Encode(encoder, unlockCondition)) return false;
		return true;
	}
	
	/// <summary>
	/// Mirrors Encode's field order. Each enum is read as an int and cast without checking that it
	/// is a defined member, so an unknown value is kept as that number. On a failed field it
	/// returns false, and the fields read before it stay overwritten.
	/// </summary>
	public bool Decode(BinaryDecoder decoder)
	{
		{ int value = 0; if (false == BinaryCodec.Decode(decoder, out value)) return false; _groupType = (GroupType)value; }
		if (false == BinaryCodec.Decode(decoder, out _groupTitle)) return false;
		if (false == BinaryCodec.Decode(decoder, out _groupContent)) return false;
		{ int value = 0; if (false == BinaryCodec.Decode(decoder, out value)) return false; _unlockType = (UnlockType)value; }
		{ int value = new int(); if (false == BinaryCodec.Decode(decoder, out value)) return false; unlockCondition = value; }
		return true;
	}
}
}

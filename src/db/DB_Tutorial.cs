/*
 * Row type for one tutorial step, holding guideID, tutorialID, nextType, highlightBtn1,
 * highlightBtn2, openDelay, xpos, ypos and darkenbackground. GetSize, Encode and Decode process
 * these nine fields in one fixed order. The three enums are written as ints and the three floats
 * as 4-byte values. This lets a step pass through DB_TutorialList and come back unchanged.
 */
using UnityEngine;

namespace db
{
//==============================================
// DB
//==============================================
public class DB_Tutorial
{
    private string            _guideID			= string.Empty;
    private TutorialID        _tutorialID		= new TutorialID();
    private NextType          _nextType			= new NextType();
    private string            _highlightBtn1	= string.Empty;
    private string            _highlightBtn2	= string.Empty;
    private float             _openDelay		= new float();
    private float             _xpos				= new float();
    private float             _ypos				= new float();
    private DarkenBackground  _darkenbackground	= new DarkenBackground();

	public DB_Tutorial() : base() {}
    /// <summary>
    /// Copies all nine fields; enums and floats by value, and the three strings as shared
    /// references.
    /// </summary>
    public DB_Tutorial(DB_Tutorial rho)
    {
        guideID = rho.guideID;
        tutorialID = rho.tutorialID;
        nextType = rho.nextType;
        highlightBtn1 = rho.highlightBtn1;
        highlightBtn2 = rho.highlightBtn2;
        openDelay = rho.openDelay;
        xpos = rho.xpos;
        ypos = rho.ypos;
        darkenbackground = rho.darkenbackground;
    }

    public string            guideID			{ get { return _guideID; }			set { _guideID = value; } }
    public TutorialID        tutorialID		{ get { return _tutorialID; }		set { _tutorialID = value; } }
    public NextType          nextType		{ get { return _nextType; }			set { _nextType = value; } }
    public string            highlightBtn1	{ get { return _highlightBtn1; }	set { _highlightBtn1 = value; } }
    public string            highlightBtn2	{ get { return _highlightBtn2; }	set { _highlightBtn2 = value; } }
    public float             openDelay		{ get { return _openDelay; }		set { _openDelay = value; } }
    public float             xpos			{ get { return _xpos; }				set { _xpos = value; } }
    public float             ypos			{ get { return _ypos; }				set { _ypos = value; } }
    public DarkenBackground  darkenbackground	{ get { return _darkenbackground; }	set { _darkenbackground = value; } }

    /// <summary>
    /// Six fixed fields at 4 bytes each make 24 bytes, plus the encoded sizes of guideID and both
    /// button names. For example, if each string encodes to 10 bytes, the total is 54.
    /// </summary>
    public uint GetSize()
    {
        uint size = 0;
                size += BinaryCodec.Size(guideID);
                size += 4;/// tutorialID
                size += 4;/// nextType
                size += BinaryCodec.Size(highlightBtn1);
                size += BinaryCodec.Size(highlightBtn2);
                size += 4;/// openDelay
                size += 4;/// xpos
                size += 4;/// ypos
                size += 4;/// darkenbackground
        return size;
    }
	
	/// <summary>
	/// Field order is guideID, tutorialID, nextType, highlightBtn1, highlightBtn2, openDelay, xpos,
	/// ypos, darkenbackground. Decode and GetSize rely on it, so reordering breaks existing data
	/// files.
	/// </summary>
	public bool Encode(BinaryEncoder encoder)
	{
		if (false == BinaryCodec.Encode(encoder, guideID)) return false;
		{ int value = (int)tutorialID; if (false == BinaryCodec.Encode(encoder, value)) return false; }
		{ int value = (int)nextType; if (false == BinaryCodec.Encode(encoder, value)) return false; }
		if (false == BinaryCodec.Encode(encoder, highlightBtn1)) return false;
		if (false == BinaryCodec.Encode(encoder, highlightBtn2)) return false;
		// The three floats go through BinaryCodec's float overload and are counted as 4 bytes each
		// in GetSize.
		if (false == BinaryCodec.Encode(encoder, openDelay)) return false;
		if (false == BinaryCodec.Encode(encoder, xpos)) return false;
		if (false == BinaryCodec.Encode(encoder, ypos)) return false;
		{ int value = (int)darkenbackground; if (false == BinaryCodec.Encode(encoder, value)) return false; }
		return true;
	}
	
	/// <summary>
	/// Reads in Encode's order. The strings decode straight into their fields, and the enums are
	/// read as ints and cast without a defined-member check. The floats pass through a local before
	/// their setter. A failure returns false, with the fields read earlier already replaced.
	/// </summary>
	public bool Decode(BinaryDecoder decoder)
	{
		if (false == BinaryCodec.Decode(decoder, out _guideID)) return false;
		{ int value = 0; if (false == BinaryCodec.Decode(decoder, out value)) return false; _tutorialID = (TutorialID)value; }
		{ int value = 0; if (false == BinaryCodec.Decode(decoder, out value)) return false; _nextType = (NextType)value; }
		if (false == BinaryCodec.Decode(decoder, out _highlightBtn1)) return false;
		if (false == BinaryCodec.Decode(decoder, out _highlightBtn2)) return false;
		{ float value = new float(); if (false == BinaryCodec.Decode(decoder, out value)) return false; openDelay = value; }
		{ float value = new float(); if (false == BinaryCodec.Decode(decoder, out value)) return false; xpos = value; }
		{ float value = new float(); if (false == BinaryCodec.Decode(decoder, out value)) return false; ypos = value; }
		{ int value = 0; if (false == BinaryCodec.Decode(decoder, out value)) return false; _darkenbackground = (DarkenBackground)value; }
		return true;
	}
}
}

/*
 * Row type for one UI text entry, an id and its text. The id uses BinaryCodec's plain string
 * encoding, while the text uses its Unicode string encoding. GetSize, Encode and Decode each pair
 * the same two methods in the same order.
 */
using UnityEngine;

namespace db
{
//==============================================
// DB
//==============================================
public class DB_UIText
{
    private string            _id		= string.Empty;
    private string            _text		= string.Empty;

	public DB_UIText() : base() {}
    public DB_UIText(DB_UIText rho)
    {
        id = rho.id;
        text = rho.text;
    }

    public string            id		{ get { return _id; }		set { _id = value; } }
    public string            text		{ get { return _text; }	set { _text = value; } }

    /// <summary>
    /// Each field is sized with the Size variant that matches its encoder, so the total matches the
    /// written bytes.
    /// </summary>
    public uint GetSize()
    {
        uint size = 0;
                size += BinaryCodec.Size(id);
                size += BinaryCodec.SizeUnicodeString(text);
        return size;
    }
	
	public bool Encode(BinaryEncoder encoder)
	{
		if (false == BinaryCodec.Encode(encoder, id)) return false;
		// The text uses the Unicode variant, which Decode and GetSize pair with
		// DecodeUnicodeString and SizeUnicodeString.
		if (false == BinaryCodec.EncodeUnicodeString(encoder, text)) return false;
		return true;
	}
	
	/// <summary>
	/// Reads id then text. If the id fails, the text keeps its earlier value.
	/// </summary>
	public bool Decode(BinaryDecoder decoder)
	{
		if (false == BinaryCodec.Decode(decoder, out _id)) return false;
		if (false == BinaryCodec.DecodeUnicodeString(decoder, out _text)) return false;
		return true;
	}
}
}

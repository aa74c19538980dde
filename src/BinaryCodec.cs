using System;
using System.Text;

/// <summary>
/// Field codec of the db tables. A string is its length as a ushort, then its characters: Encode
/// writes the UTF-8 bytes (the length counts bytes), EncodeUnicodeString two bytes a char (the
/// length counts chars). Size and SizeUnicodeString give exactly the bytes the matching Encode
/// writes. A null string is written as an empty one. Every call returns false on failure: a read
/// past the end, or a string too long for its ushort length.
/// </summary>
public static class BinaryCodec
{
	public static bool Encode (BinaryEncoder encoder, int value)
	{
		encoder.Encode (value);
		return true;
	}
	
	public static bool Encode (BinaryEncoder encoder, ushort value)
	{
		encoder.Encode (value);
		return true;
	}
	
	public static bool Encode (BinaryEncoder encoder, float value)
	{
		encoder.Encode (value);
		return true;
	}
	
	public static bool Encode (BinaryEncoder encoder, string value)
	{
		byte[] bytes = Encoding.UTF8.GetBytes (value ?? string.Empty);
		if (bytes.Length > ushort.MaxValue) return false;
		encoder.Encode ((ushort)bytes.Length);
		encoder.Encode (bytes);
		return true;
	}
	
	public static bool EncodeUnicodeString (BinaryEncoder encoder, string value)
	{
		value = value ?? string.Empty;
		if (value.Length > ushort.MaxValue) return false;
		encoder.Encode ((ushort)value.Length);
		foreach (char ch in value)
			encoder.Encode (ch);
		return true;
	}
	
	public static bool Decode (BinaryDecoder decoder, out int value)
	{
		return decoder.Decode (out value);
	}
	
	public static bool Decode (BinaryDecoder decoder, out ushort value)
	{
		return decoder.Decode (out value);
	}
	
	public static bool Decode (BinaryDecoder decoder, out float value)
	{
		return decoder.Decode (out value);
	}
	
	/// <summary>
	/// value is string.Empty on failure.
	/// </summary>
	public static bool Decode (BinaryDecoder decoder, out string value)
	{
		value = string.Empty;
		ushort length;
		if (!decoder.Decode (out length)) return false;
		byte[] bytes = new byte[length];
		if (!decoder.Decode (bytes)) return false;
		value = Encoding.UTF8.GetString (bytes);
		return true;
	}
	
	/// <summary>
	/// value is string.Empty on failure.
	/// </summary>
	public static bool DecodeUnicodeString (BinaryDecoder decoder, out string value)
	{
		value = string.Empty;
		ushort length;
		if (!decoder.Decode (out length)) return false;
		char[] chars = new char[length];
		for (int i = 0; i < length; ++i)
		{
			if (!decoder.Decode (out chars[i])) return false;
		}
		value = new string (chars);
		return true;
	}
	
	public static uint Size (string value)
	{
		return sizeof(ushort) + (uint)Encoding.UTF8.GetByteCount (value ?? string.Empty);
	}
	
	public static uint SizeUnicodeString (string value)
	{
		return sizeof(ushort) + sizeof(char) * (uint)(value ?? string.Empty).Length;
	}
}

using System;
using System.IO;
using System.Text;

/// <summary>
/// Reads back what BinaryEncoder writes, in BitConverter's (the machine's) byte order. A read past
/// the end of the stream returns false and leaves the value at its default; it throws nothing.
/// </summary>
public class BinaryDecoder
{
	#region private fields
	
	private Stream stream;
	
	#endregion
	
	public BinaryDecoder (Stream stream)
	{
		this.stream = stream;
	}
	
	/// <summary>
	/// Fills the whole buffer, as BinaryEncoder.Encode(byte[]) wrote it (no length before it).
	/// </summary>
	public bool Decode (byte[] buffer)
	{
		byte[] read;
		if (!Read (buffer.Length, out read)) return false;
		Array.Copy (read, buffer, read.Length);
		return true;
	}
	
	public bool Decode (out char value)
	{
		byte[] buffer;
		value = Read (sizeof(char), out buffer) ? BitConverter.ToChar (buffer, 0) : '\0';
		return buffer != null;
	}
	
	public bool Decode (out float value)
	{
		byte[] buffer;
		value = Read (sizeof(float), out buffer) ? BitConverter.ToSingle (buffer, 0) : 0;
		return buffer != null;
	}
	
	public bool Decode (out int value)
	{
		byte[] buffer;
		value = Read (sizeof(int), out buffer) ? BitConverter.ToInt32 (buffer, 0) : 0;
		return buffer != null;
	}
	
	public bool Decode (out ushort value)
	{
		byte[] buffer;
		value = Read (sizeof(ushort), out buffer) ? BitConverter.ToUInt16 (buffer, 0) : (ushort)0;
		return buffer != null;
	}
	
	/// <summary>
	/// Reads exactly count bytes; buffer is null when the stream ends first.
	/// </summary>
	private bool Read (int count, out byte[] buffer)
	{
		buffer = new byte[count];
		int offset = 0;
		while (offset < count)
		{
			int read = stream.Read (buffer, offset, count - offset);
			if (read <= 0)
			{
				buffer = null;
				return false;
			}
			offset += read;
		}
		return true;
	}
}

using System;
using System.IO;
using System.Text;

/// <summary>
/// Reads back what BinaryEncoder writes: BitConverter's (the machine's) byte order, long and ulong as
/// two 32-bit halves, low half first. A read past the end of the stream returns false and leaves
/// the value at its default; it throws nothing.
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
	
	public bool Decode (out bool value)
	{
		byte[] buffer;
		value = Read (sizeof(bool), out buffer) && BitConverter.ToBoolean (buffer, 0);
		return buffer != null;
	}
	
	public bool Decode (out byte value)
	{
		byte[] buffer;
		value = Read (1, out buffer) ? buffer[0] : (byte)0;
		return buffer != null;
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
	
	public bool Decode (out double value)
	{
		byte[] buffer;
		value = Read (sizeof(double), out buffer) ? BitConverter.ToDouble (buffer, 0) : 0;
		return buffer != null;
	}
	
	public bool Decode (out float value)
	{
		byte[] buffer;
		value = Read (sizeof(float), out buffer) ? BitConverter.ToSingle (buffer, 0) : 0;
		return buffer != null;
	}
	
	public bool Decode (out short value)
	{
		byte[] buffer;
		value = Read (sizeof(short), out buffer) ? BitConverter.ToInt16 (buffer, 0) : (short)0;
		return buffer != null;
	}
	
	public bool Decode (out int value)
	{
		byte[] buffer;
		value = Read (sizeof(int), out buffer) ? BitConverter.ToInt32 (buffer, 0) : 0;
		return buffer != null;
	}
	
	public bool Decode (out long value)
	{
		ulong bits;
		bool success = Decode (out bits);
		value = (long)bits;
		return success;
	}
	
	public bool Decode (out ushort value)
	{
		byte[] buffer;
		value = Read (sizeof(ushort), out buffer) ? BitConverter.ToUInt16 (buffer, 0) : (ushort)0;
		return buffer != null;
	}
	
	public bool Decode (out uint value)
	{
		byte[] buffer;
		value = Read (sizeof(uint), out buffer) ? BitConverter.ToUInt32 (buffer, 0) : 0;
		return buffer != null;
	}
	
	public bool Decode (out ulong value)
	{
		uint low, high;
		value = 0;
		if (!Decode (out low) || !Decode (out high)) return false;
		value = ((ulong)high << 32) | low;
		return true;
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

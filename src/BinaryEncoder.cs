/*
 * Writes primitive values to a caller-supplied stream as raw bytes, with no type tags or length
 * prefixes, so a reader must know the order and types written. Most overloads write BitConverter
 * output, which follows the machine's byte order. The 64-bit overloads split the value into two
 * 32-bit halves and write the low half first.
 */
using System;
using System.IO;
using System.Text;

public class BinaryEncoder
{
	#region private fields
	
	private Stream stream;
	/// <summary>
	/// Holds 2^32, so dividing by it gives the upper 32 bits of a 64-bit value.
	/// </summary>
	private static readonly UInt64 mask32bits = 1UL << 32;
	
	#endregion
	
	public BinaryEncoder (Stream stream)
	{
		this.stream = stream;
	}
	
	public void Encode (bool value)
	{
		byte[] buffer = BitConverter.GetBytes (value);
		stream.Write (buffer, 0, buffer.Length);
	}
	
	public void Encode (byte value)
	{
		stream.WriteByte (value);
	}
	
	/// <summary>
	/// Writes only the array's bytes and no length, so the reader must know the count.
	/// </summary>
	public void Encode (byte[] buffer)
	{
		stream.Write (buffer, 0, buffer.Length);
	}
	
	public void Encode (char ch)
	{
		byte[] buffer = BitConverter.GetBytes (ch);
		stream.Write (buffer, 0, buffer.Length);
	}
	
	public void Encode (double value)
	{
		byte[] buffer = BitConverter.GetBytes (value);
		stream.Write (buffer, 0, buffer.Length);
	}
	
	public void Encode (float value)
	{
		byte[] buffer = BitConverter.GetBytes (value);
		stream.Write (buffer, 0, buffer.Length);
	}
	
	public void Encode (short value)
	{
		byte[] buffer = BitConverter.GetBytes (value);
		stream.Write (buffer, 0, buffer.Length);
	}
	
	public void Encode (int value)
	{
		byte[] buffer = BitConverter.GetBytes (value);
		stream.Write (buffer, 0, buffer.Length);
	}
	
	public void Encode (long value)
	{
		// Example: 0x100000005 gives high 1 and low 5, written as the uint 5 and then the uint 1.
		uint high = (uint)((ulong)value / mask32bits);
		uint low = (uint)((ulong)value - high * mask32bits);
        
		Encode (low);
		Encode (high);
	}
	
	
	public void Encode (ushort value)
	{
		byte[] buffer = BitConverter.GetBytes (value);
		stream.Write (buffer, 0, buffer.Length);
	}
	
	public void Encode (uint value)
	{
		byte[] buffer = BitConverter.GetBytes (value);
		stream.Write (buffer, 0, buffer.Length);
	}

	public void Encode (ulong value)
	{
		uint high = (uint)(value / mask32bits);
		uint low = (uint)(value - high * mask32bits);
		
		Encode (low);
		Encode (high);
	}
	
}

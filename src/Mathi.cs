using System;

/// <summary>
/// Integer math for FixedPoint, whose RawValue is the value times 100 (two decimal places).
/// </summary>
public static class Mathi
{
	public const int Scale = 100;

	public static int IntToBigInt(int value)
	{
		return value * Scale;
	}

	/// <summary>
	/// Rounds to the nearest hundredth, halves away from zero, so 0.29f (28.999998 when scaled) gives 29.
	/// </summary>
	public static int FloatToBigInt(float value)
	{
		return (int)Math.Round((double)value * Scale, MidpointRounding.AwayFromZero);
	}

	public static float BigIntToFloat(int value)
	{
		return (float)value / Scale;
	}

	/// <summary>
	/// Drops the fraction toward zero: 1.99 gives 1 and -1.99 gives -1.
	/// </summary>
	public static int BigIntToInt(int value)
	{
		return value / Scale;
	}

	public static int Abs(int value)
	{
		return value < 0 ? -value : value;
	}

	/// <summary>
	/// The integer square root: the largest r with r * r &lt;= value.
	/// </summary>
	public static uint Sqrt(uint value)
	{
		ulong r = (ulong)Math.Sqrt(value);
		while (r * r > value) r--;
		while ((r + 1) * (r + 1) <= value) r++;
		return (uint)r;
	}
}

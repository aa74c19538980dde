/*
 * Represents a signed number as one int RawValue counted in fixed steps, where Mathi.Scale raw
 * units make one whole and tenths and hundredths are added as 10 and 1 raw units. Values are built
 * from integer parts, floats, raw ints or strings. Every operator works directly on RawValue, so
 * comparison, equality and hashing are exact integer checks. Multiplication, division and square
 * root rescale by Mathi.Scale, and several methods change the struct in place and also return a
 * copy of it.
 */
using UnityEngine;
using System;

public struct FixedPoint
{
	public int RawValue;
	
	public static readonly FixedPoint MinValue = FixedPoint.FromRawValue(int.MinValue);
	public static readonly FixedPoint MaxValue = FixedPoint.FromRawValue(int.MaxValue);
	public static readonly FixedPoint Zero        = FixedPoint.FromRawValue(0);
	public static readonly FixedPoint One         = FixedPoint.FromRawValue(Mathi.Scale);
    /// <summary>
    /// Static initializers run in declaration order, so PointOne and PointZeroOne must stay above
    /// the From-based constants that read their raw values; moved below them, OnePointOne through
    /// PointNineNine would lose their fraction parts.
    /// </summary>
    public static readonly FixedPoint PointOne    = FixedPoint.FromRawValue(10);
    public static readonly FixedPoint PointZeroOne = FixedPoint.FromRawValue(1);
    public static readonly FixedPoint Two = FixedPoint.From(2,0,0);
    public static readonly FixedPoint Ten = FixedPoint.From(10,0,0);
    public static readonly FixedPoint Thousand = FixedPoint.From(1000, 0, 0);
    public static readonly FixedPoint OnePointOne = FixedPoint.From(1, 1, 0);
    public static readonly FixedPoint OnePointFive = FixedPoint.From(1, 5, 0);
    public static readonly FixedPoint MinusOne = FixedPoint.From(-1, 0, 0);
    public static readonly FixedPoint HalfPoint = FixedPoint.From(0, 5, 0);
    public static readonly FixedPoint PointOneFive = FixedPoint.From(0, 1, 5);
    public static readonly FixedPoint PointNineNine = FixedPoint.From(0, 9, 9);
	
	public FixedPoint(float value)
	{
		this.RawValue = Mathi.FloatToBigInt(value);
	}
	
	public FixedPoint(FixedPoint value)
	{
		this.RawValue = value.RawValue;
	}

    public FixedPoint(int integerPart)
    {
        this.RawValue = Mathi.IntToBigInt(integerPart);
    }

    /// <summary>
    /// The tenths are added to the scaled integer part whatever its sign, so (-1, 5) yields -1 +
    /// 0.5 = -0.5, not -1.5.
    /// </summary>
    public FixedPoint(int integerPart, int tenths)
    {
        this.RawValue = Mathi.IntToBigInt(integerPart);
        if (tenths != 0)
        {
            this.RawValue += PointOne.RawValue * tenths;
        }
    }

    public FixedPoint(int integerPart, int tenths, int hundredths)
    {
        this.RawValue = Mathi.IntToBigInt(integerPart);
        if (tenths != 0)
        {
            this.RawValue += PointOne.RawValue * tenths;
        }
        if (hundredths != 0)
        {
            this.RawValue += PointZeroOne.RawValue * hundredths;
        }
    }

    public void Set(float value)
    {
        this.RawValue = Mathi.FloatToBigInt(value);
    }

	public static explicit operator FixedPoint(float value)
    {
		return new FixedPoint(value);
	}

    /// <summary>
    /// 함부로 사용하면 안되는 함수입니다...ㅠㅡㅡ
    /// </summary>
    /// <param name="value">float 밸류 입니다</param>
    /// <returns>FixedPoint 타입 변수입니다</returns>
    public static FixedPoint FromNondeterministic(float value)
    {
        return new FixedPoint(value);
    }

    public static FixedPoint From(int integerPart)
    {
        return new FixedPoint(integerPart);
    }

    public static FixedPoint From(int integerPart, int tenths)
    {
        return new FixedPoint(integerPart, tenths);
    }

    public static FixedPoint From(int integerPart, int tenths, int hundredths)
    {
        return new FixedPoint(integerPart, tenths, hundredths);
    }

    public void Set(int integerPart)
    {
        this.RawValue = Mathi.IntToBigInt(integerPart);
    }

    public void Set(int integerPart, int tenths)
    {
        this.RawValue = Mathi.IntToBigInt(integerPart);
        if (tenths != 0)
        {
            this.RawValue += PointOne.RawValue * tenths;
        }
    }


    public void Set(int integerPart, int tenths, int hundredths)
    {
        this.RawValue = Mathi.IntToBigInt(integerPart);
        if (tenths != 0)
        {
            this.RawValue += PointOne.RawValue * tenths;
        }
        if (hundredths != 0)
        {
            this.RawValue += PointZeroOne.RawValue * hundredths;
        }
    }

    public void SetRawValue(int value)
    {
        this.RawValue = value;
    }

    public static FixedPoint FromPercentageValue(int value)
    {
        return new FixedPoint { RawValue = value };
    }

    public static FixedPoint FromRawValue(int value)
    {
        return new FixedPoint { RawValue = value };
    }

    /// <summary>
    /// Changes this value in place and returns a copy; called on a readonly field, the language
    /// works on a defensive copy, so only the returned value carries the change.
    /// </summary>
    public FixedPoint MultiplyByInt(int value)
    {
        this.RawValue *= value;
        return this;
    }

    public FixedPoint DivideByInt(int value)
    {
        this.RawValue /= value;
        return this;
    }

    /// <summary>
    /// Multiplies by the raw value read as a percentage and truncates toward zero: RawValue 150 and
    /// value 7 give 1050 / 100 = 10.
    /// </summary>
    public int PercentageModifier(int value)
    {
        value *= this.RawValue;
        return value / 100;
    }

    public FixedPoint Square()
    {
        // Mutates in place like MultiplyByInt; the raw product is computed in int before dividing
        // by Mathi.Scale, so it must fit int range.
        this.RawValue = ((this.RawValue*this.RawValue)/Mathi.Scale);
        return this;
    }

    public FixedPoint SquareRoot()
    {
        // Multiplying the raw value by Mathi.Scale before the root keeps the result in raw units,
        // since sqrt(r * S) equals sqrt(r / S) * S; the product is cast to uint, so it must be
        // non-negative and fit.
        FixedPoint value = FixedPoint.FromRawValue((int)Mathi.Sqrt((uint)((this.RawValue)*Mathi.Scale)));
        return value;
    }

	public static FixedPoint operator - (FixedPoint a)
    {
        return new FixedPoint { RawValue = -a.RawValue };
	}
	
    public static FixedPoint operator + (FixedPoint v1, FixedPoint v2)
    {
        return new FixedPoint { RawValue = (v1.RawValue + v2.RawValue) };
	}
	
	public static FixedPoint operator - (FixedPoint v1, FixedPoint v2)
    {
        return new FixedPoint { RawValue = (v1.RawValue - v2.RawValue) };
	}

    public static FixedPoint operator * (FixedPoint v1, FixedPoint v2)
    {
        // Each raw value carries one factor of Mathi.Scale, so dividing the product by it restores
        // raw units; the int product must stay within int range.
        return new FixedPoint { RawValue = ((v1.RawValue * v2.RawValue) / Mathi.Scale) };
	}

	public static FixedPoint operator / (FixedPoint v1, FixedPoint v2)
    {
        // Scaling the dividend first keeps the quotient in raw units; a divisor whose raw value is
        // zero throws DivideByZeroException.
        return new FixedPoint { RawValue = ((v1.RawValue * Mathi.Scale / v2.RawValue)) };
	}
	
	public static bool operator == (FixedPoint v1, FixedPoint v2)
    {
        return v1.RawValue == v2.RawValue;
	}
	
    public static bool operator != (FixedPoint v1, FixedPoint v2)
    {
        return !(v1.RawValue == v2.RawValue);
	}
	
	public static bool operator < (FixedPoint v1, FixedPoint v2)
    {
        return v1.RawValue < v2.RawValue;
	}

	public static bool operator <= (FixedPoint v1, FixedPoint v2)
    {
        return v1.RawValue <= v2.RawValue;
	}
	
	public static bool operator > (FixedPoint v1, FixedPoint v2)
    {
        return v1.RawValue > v2.RawValue;
	}
	
	public static bool operator >= (FixedPoint v1, FixedPoint v2)
    {
        return v1.RawValue >= v2.RawValue;
	}
	
	public override bool Equals(object other)
	{
		if (other is FixedPoint)
        {
			return ((FixedPoint)other).RawValue == this.RawValue;
		}
		return false;
	}

    public override String ToString()
    {
        // The sign is written separately so values between -1 and 0 keep their minus, followed by
        // the whole part and the remainder padded to two digits.
        return string.Format("{0}{1}.{2}", this.RawValue >= 0 ? string.Empty : "-", Mathi.Abs(this.RawValue) / Mathi.Scale, (Mathi.Abs(this.RawValue) % Mathi.Scale).ToString("D2"));
    }
	
	public float ToNondeterministic()
    {
        return Mathi.BigIntToFloat(RawValue);
	}
	
	public float ToFloat()
    {
        return Mathi.BigIntToFloat(RawValue);
	}

    public int ToInt()
    {
        return Mathi.BigIntToInt(RawValue);
    }

    public int GetPercentage()
    {
        return RawValue;
    }

    public override int GetHashCode()
    {
        return RawValue.GetHashCode();
    }

    private static char[] separators = new char[] { '.' };

    /// <summary>
    /// Splits on '.'; one part parses as a whole number, two parts combine integer and fraction,
    /// and any other count yields Zero; int.Parse throws FormatException on non-numeric parts.
    /// </summary>
    public static FixedPoint Parse(string s)
    {
        string[] parts = s.Split(separators);
        if (parts.Length == 2)
        {
            string intStr = parts[0];
            bool negative = intStr[0] == '-';
            int intValue = Mathi.IntToBigInt(int.Parse(intStr));
            // Only the first two fraction digits count, and they are added as raw units: '3.5'
            // pads to '50' and adds 50, while '3.456' keeps '45'.
            int decimalValue = int.Parse(parts[1].PadRight(2, '0').Substring(0, 2));
            // The sign is taken from the text because int.Parse turns '-0' into 0: '-0.5' gives
            // intValue 0 with negative set, so 50 is subtracted to give -50.
            if (intValue > 0 || (intValue == 0 && !negative))
                intValue += decimalValue;
            else
                intValue -= decimalValue;
            return FixedPoint.FromRawValue(intValue);
        }

        if (parts.Length == 1)
        {
            return From(int.Parse(parts[0]));
        }

        return Zero;
    }
}

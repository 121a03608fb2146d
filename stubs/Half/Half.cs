// Stands in for the small vendored Half struct and its HalfHelper (not in this tree): an IEEE 754
// half-precision (16-bit) float, which Ghost.cs uses to store ghost positions as ushort bits.
using System;

/// <summary>
/// Holds a half-precision float as its raw 16 bits: HalfHelper rounds floats into that form, and
/// widens the bits back into a float of equal value, including subnormals, infinities and NaN.
/// </summary>
public struct Half
{
    private ushort _Bits;

    public Half(float value)
    {
        _Bits = HalfHelper.SingleToBits(value);
    }

    public static ushort GetBits(Half half)
    {
        return half._Bits;
    }

    public static Half ToHalf(ushort bits)
    {
        Half half = new Half();
        half._Bits = bits;
        return half;
    }

    public static explicit operator float(Half half)
    {
        return HalfHelper.HalfToSingle(half);
    }

    public override string ToString()
    {
        return ((float)this).ToString();
    }
}

public static class HalfHelper
{
    public static float HalfToSingle(Half half)
    {
        ushort h = Half.GetBits(half);
        uint sign = (uint)(h & 0x8000) << 16;
        int exponent = (h >> 10) & 0x1F;
        uint mantissa = (uint)(h & 0x3FF);
        if (exponent == 0)
        {
            // Zero or subnormal: mantissa * 2^-24.
            float value = mantissa / 16777216f;
            return sign != 0 ? -value : value;
        }
        uint bits = exponent == 0x1F
            ? sign | 0x7F800000 | (mantissa << 13)
            : sign | ((uint)(exponent - 15 + 127) << 23) | (mantissa << 13);
        return BitConverter.UInt32BitsToSingle(bits);
    }

    /// <summary>Rounds to the nearest half, ties to even; too large gives infinity.</summary>
    public static ushort SingleToBits(float value)
    {
        uint x = BitConverter.SingleToUInt32Bits(value);
        uint sign = (x >> 16) & 0x8000;
        int exponent = (int)((x >> 23) & 0xFF);
        uint mantissa = x & 0x7FFFFF;
        if (exponent == 0xFF)
        {
            return (ushort)(sign | 0x7C00 | (mantissa != 0 ? 0x200u : 0u));
        }
        int e = exponent - 127 + 15;
        if (e >= 0x1F)
        {
            return (ushort)(sign | 0x7C00);
        }
        uint half;
        uint rest;
        uint halfway;
        if (e <= 0)
        {
            if (e < -10)
            {
                return (ushort)sign;
            }
            int shift = 14 - e;
            mantissa |= 0x800000;
            half = mantissa >> shift;
            rest = mantissa & ((1u << shift) - 1);
            halfway = 1u << (shift - 1);
        }
        else
        {
            half = ((uint)e << 10) | (mantissa >> 13);
            rest = mantissa & 0x1FFF;
            halfway = 0x1000;
        }
        if (rest > halfway || (rest == halfway && (half & 1) != 0))
        {
            half++;
        }
        return (ushort)(sign | half);
    }
}

using System;

namespace EldeLio.Utils
{
    /// <summary>
    /// Numeric, rounding and bit helpers. Comparisons of doubles allow a small tolerance, so a value
    /// that only went through float conversions still counts as equal to its bound.
    /// </summary>
    public static class NumUtils
    {
        private const double Tolerance = 0.00001;

        public static int BoundValue(int value, int min, int max)
        {
            if (value < min) return min;
            if (value > max) return max;
            return value;
        }

        public static bool FloatsEqual(this double a, double b, double epsilon = Tolerance)
        {
            return Math.Abs(a - b) < epsilon;
        }

        public static bool IsZero(this double value)
        {
            return FloatsEqual(value, 0.0);
        }

        public static bool IsGreater(double a, double b)
        {
            return (a - b) > Tolerance;
        }

        public static bool IsLesser(double a, double b)
        {
            return (b - a) > Tolerance;
        }

        public static bool IsEven(int value)
        {
            return (value % 2) == 0;
        }

        public static bool IsOdd(int value)
        {
            return (value % 2) != 0;
        }

        /// <summary>
        /// Midpoints round away from zero: 2.25 to 1 digit gives 2.3.
        /// </summary>
        public static double RoundDouble(double value, int digits)
        {
            return Math.Round(value, digits, MidpointRounding.AwayFromZero);
        }

        public static float RoundFloat(this float value, int digits)
        {
            return (float)Math.Round((double)value, digits, MidpointRounding.AwayFromZero);
        }

        /// <summary>
        /// bitIndex counts from 0, the least significant bit.
        /// </summary>
        public static bool IsBitSet(byte value, int bitIndex)
        {
            return ((value >> bitIndex) & 1) != 0;
        }

        /// <summary>
        /// True when every bit of mask is set in value.
        /// </summary>
        public static bool IsBitValueSet(uint value, uint mask)
        {
            return (value & mask) == mask;
        }

        public static bool IsBitValueSet(ulong value, ulong mask)
        {
            return (value & mask) == mask;
        }

        public static uint SetBitValue(uint value, uint mask)
        {
            return value | mask;
        }

        public static uint ResetBitValue(uint value, uint mask)
        {
            return value & ~mask;
        }

        public static byte ToggleBitValue(byte value, byte mask)
        {
            return (byte)(value ^ mask);
        }

        public static T[] SubArray<T>(this T[] data, int index, int length)
        {
            T[] result = new T[length];
            Array.Copy(data, index, result, 0, length);
            return result;
        }
    }
}

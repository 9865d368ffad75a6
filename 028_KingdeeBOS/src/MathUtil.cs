/*
 * Rounds decimal and double values to a given number of fractional digits under several RoundMode
 * rules. The two midpoint modes that .NET supports directly are passed to Math.Round. Every other
 * mode scales the value by 10^digits, applies a whole-number rule (ceiling, floor, truncation or a
 * custom midpoint rule) and divides back. Both overloads follow the same branches, so a change to
 * one usually needs the same change in the other.
 */
using System;

namespace Kingdee.BOS
{
    /// <summary>
    /// 提供由数学函数构成的常数和静态方法
    /// </summary>
    public class MathUtil
    {
        private static MidpointRounding mode;

        /// <summary>
        /// 根据位数和舍入模式进行舍入
        /// 2023-8-9 修改RoundMode.Cut和RoundMode.Carry无法正常截取小数位数
        /// </summary>
        /// <param name="value"></param>
        /// <param name="decimals"></param>
        /// <param name="mode"></param>
        /// <returns></returns>
        public static decimal Round(decimal value, int decimals = 0, RoundMode mode = RoundMode.AwayFromZero)
        {
            // AwayFromZero and ToEven map onto MidpointRounding. Math.Round for decimal accepts 0
            // to 28 decimals and throws ArgumentOutOfRangeException outside that range.
            if (mode == RoundMode.AwayFromZero || mode == RoundMode.ToEven)
            {
                var realmode = MidpointRounding.AwayFromZero;
                if (mode == RoundMode.ToEven)
                {
                    realmode = MidpointRounding.ToEven;
                }

                return Math.Round(value, decimals, realmode);
            }
            // Scaling moves the last kept digit to the units place: with decimals 2, 1.234 becomes
            // 123.4, Carry makes it 124, and the final division gives 1.24.
            var pow = Convert.ToDecimal(Math.Pow(10, decimals));
            // A value large enough that this product leaves decimal's range throws
            // OverflowException.
            value = value * pow;

            if (mode == RoundMode.Carry)
            {
                // Ceiling goes toward positive infinity, so negatives move toward zero: -1.239
                // with 2 decimals becomes -123.9, then -123, then -1.23.
                value = Math.Ceiling(value);
            }
            else if (mode == RoundMode.MidpointTowardZero)
            {
                // Nearest, with an exact half going toward zero: 123.5 → 123, 123.6 → 124.
                decimal whole = Math.Truncate(value);
                value = Math.Abs(value - whole) > 0.5m ? whole + Math.Sign(value) : whole;
            }
            else if (mode == RoundMode.MidpointToOdd)
            {
                // Nearest, with an exact half going to the odd neighbour: 122.5 → 123, 123.5 → 123.
                decimal whole = Math.Truncate(value);
                decimal half = Math.Abs(value - whole);
                value = half > 0.5m || (half == 0.5m && whole % 2 == 0) ? whole + Math.Sign(value) : whole;
            }
            else if (mode == RoundMode.Floor)
            {
                // Floor goes toward negative infinity: -1.231 with 2 decimals becomes -123.1, then
                // -124, then -1.24.
                value = Math.Floor(value);
            }
            else
            {
                // Any mode not matched above truncates toward zero and simply drops the extra
                // digits: 1.239 gives 1.23 and -1.239 gives -1.23.
                value = Math.Truncate(value);
            }
            return value / pow;
        }

        /// <summary>
        /// Double version of the same rules. Math.Round for double accepts 0 to 15 digits.
        /// </summary>
        public static double Round(double value, int digits = 0, RoundMode mode = RoundMode.AwayFromZero)
        {
            if (mode == RoundMode.AwayFromZero || mode == RoundMode.ToEven)
            {
                var realmode = MidpointRounding.AwayFromZero;
                if (mode == RoundMode.ToEven)
                {
                    realmode = MidpointRounding.ToEven;
                }
                return Math.Round(value, digits, realmode);

            }
            var pow = Math.Pow(10, digits);
            // Scaling happens in binary floating point, so it can land just below a midpoint. For
            // example, 1.005 at 2 digits becomes 100.49999999999999, which truncates to 1 and
            // carries to 1.01.
            value = value * pow;

            if (mode == RoundMode.Carry)
            {
                value = Math.Ceiling(value);
            }
            else if (mode == RoundMode.MidpointTowardZero)
            {
                double whole = Math.Truncate(value);
                value = Math.Abs(value - whole) > 0.5 ? whole + Math.Sign(value) : whole;
            }
            else if (mode == RoundMode.MidpointToOdd)
            {
                double whole = Math.Truncate(value);
                double half = Math.Abs(value - whole);
                // The half == 0.5 test matches only when the scaled double falls exactly on a
                // half, as 12.5 from 0.125 at 2 digits does.
                value = half > 0.5 || (half == 0.5 && whole % 2 == 0) ? whole + Math.Sign(value) : whole;
            }
            else if (mode == RoundMode.Floor)
            {
                value = Math.Floor(value);
            }
            else
            {
                value = Math.Truncate(value);
            }
            return value / pow;
        }


    }
}

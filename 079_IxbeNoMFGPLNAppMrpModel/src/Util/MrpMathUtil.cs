/*
 * Decimal comparisons with a tolerance of 10 to the power of minus lDigits. Values inside that
 * tolerance count as equal.
 */
using System;

namespace IxbeNo.MFG.PLN.App.MrpModel.Util
{
    public static class MrpMathUtil
    {
        /// <summary>
        /// The equality test runs first, so a value only slightly larger is not greater. For
        /// example, with lDigits 2, 1.005 against 1.000 returns false.
        /// </summary>
        public static bool IsGreaterThan(this decimal d1, decimal d2, long lDigits = 0)
        {
            bool isEqual = MrpMathUtil.IsEqual(d1, d2, lDigits);
            if (isEqual)
            {
                return false;
            }

            return d1 > d2;
        }

        public static bool IsEqual(this decimal d1, decimal d2, long lDigits = 0)
        {
            decimal diff = new decimal(0);
            if (lDigits > 0)
            {
                // If lDigits is zero or negative, diff stays 0 and the comparison is exact. When
                // lDigits is 3, Math.Pow gives 0.001 as a double, which is then cast to decimal.
                diff = (decimal)Math.Pow(10, -lDigits);
            }

            // Equal when the values match exactly or differ by at most diff in either direction.
            return d1 == d2 || (d1 > d2 ? d1 - diff <= d2 : d2 - diff <= d1);
        }

        public static bool IsGreaterEqualThan(this decimal d1, decimal d2, long lDigits)
        {
            // Within the tolerance, a slightly smaller d1 still passes. For example, with lDigits
            // 2, 0.995 against 1.000 is equal, so this returns true.
            return MrpMathUtil.IsGreaterThan(d1, d2, lDigits) || MrpMathUtil.IsEqual(d1, d2, lDigits);
        }
    }
}

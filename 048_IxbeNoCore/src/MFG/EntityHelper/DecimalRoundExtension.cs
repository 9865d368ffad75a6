// Rounding of quantities to a unit's precision (057 ReverseView: qty.Round(unit.Precision)).
using System;

namespace IxbeNo.Core.MFG.EntityHelper
{
    public static class DecimalRoundExtension
    {
        /// <summary>The value rounded to the number of decimals, halves away from zero (half up, as the MFG quantity rounding).</summary>
        public static decimal Round(this decimal value, long precision)
        {
            int decimals = precision < 0 ? 0 : (precision > 28 ? 28 : (int)precision);
            return Math.Round(value, decimals, MidpointRounding.AwayFromZero);
        }
    }
}

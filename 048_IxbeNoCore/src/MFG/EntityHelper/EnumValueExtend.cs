// Written for 078: an enum member's stored text, as callers beside it write ((int)e).ToString().
using System;
using System.Globalization;

namespace IxbeNo.Core.MFG.EntityHelper
{
    /// <summary>Text of an enum member's number (078 Reserve/ReserveBillConvert.cs compares it with stored status/type codes).</summary>
    public static class EnumValueExtend
    {
        public static string ValueToString(this Enum value)
        {
            return Convert.ToInt64(value, CultureInfo.InvariantCulture).ToString(CultureInfo.InvariantCulture);
        }
    }
}

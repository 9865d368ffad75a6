/*
 * Extension methods that test a row type value for single ENUM_ROWTYPE members, either on the enum
 * itself or on a raw int. Each enum test ANDs the value with one member and checks that the result
 * equals that member. A value that combines members therefore passes each member's test: Header |
 * Summary passes both IsHeaderRow and IsSummaryRow. The int overloads reject negative values, then
 * cast and call the enum form.
 */
namespace Kingdee.BOS.Core.Enums
{
    public static class ENUM_ROWTYPEUtils
    {
        public static bool IsNormalRow(this ENUM_ROWTYPE rowType)
        {
            // Also true when rowType equals Default exactly, even if the Normal bits are not set.
            return (rowType & ENUM_ROWTYPE.Normal).Equals(ENUM_ROWTYPE.Normal) || rowType.Equals(ENUM_ROWTYPE.Default);
        }

        public static bool IsHeaderRow(this ENUM_ROWTYPE rowType)
        {
            return (rowType & ENUM_ROWTYPE.Header).Equals(ENUM_ROWTYPE.Header);
        }

        public static bool IsSummaryRow(this ENUM_ROWTYPE rowType)
        {
            return (rowType & ENUM_ROWTYPE.Summary).Equals(ENUM_ROWTYPE.Summary);
        }

        public static bool IsExpandRow(this ENUM_ROWTYPE rowType)
        {
            return (rowType & ENUM_ROWTYPE.Expand).Equals(ENUM_ROWTYPE.Expand);
        }

        public static bool IsExpandWaitingRow(this ENUM_ROWTYPE rowType)
        {
            return (rowType & ENUM_ROWTYPE.ExpandWaiting).Equals(ENUM_ROWTYPE.ExpandWaiting);
        }

        public static bool IsNormalRow(this int rowType)
        {
            // Negative values return false before the mask. A value of -1 has every bit set, so it
            // would otherwise match every member.
            if (rowType < 0)
                return false;

            // The cast does not validate the value, so any non-negative int, even one outside the
            // defined members, reaches the bit test.
            var enumValue = (ENUM_ROWTYPE)rowType;
            return enumValue.IsNormalRow();
        }

        public static bool IsHeaderRow(this int rowType)
        {
            if (rowType < 0)
                return false;

            var enumValue = (ENUM_ROWTYPE)rowType;
            return enumValue.IsHeaderRow();
        }

        public static bool IsSummaryRow(this int rowType)
        {
            if (rowType < 0)
                return false;

            var enumValue = (ENUM_ROWTYPE)rowType;
            return enumValue.IsSummaryRow();
        }

        public static bool IsExpandRow(this int rowType)
        {
            if (rowType < 0)
                return false;

            var enumValue = (ENUM_ROWTYPE)rowType;
            return enumValue.IsExpandRow();
        }

        public static bool IsExpandWaitingRow(this int rowType)
        {
            if (rowType < 0)
                return false;

            var enumValue = (ENUM_ROWTYPE)rowType;
            return enumValue.IsExpandWaitingRow();
        }
    }
}

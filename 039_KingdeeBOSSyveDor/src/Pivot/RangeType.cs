/*
 * Five range kinds; HeadRange is zero, so it is the default value.
 */
namespace Kingdee.BOS.SyveDor.Pivot
{
    public enum RangeType
    {
        HeadRange,
        ColumnRange,
        RowRange,
        DataRange,
        TitleRange
    }
}

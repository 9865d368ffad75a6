/*
 * Seven pivot areas; RowArea is zero, so it is the default value.
 */
namespace Kingdee.BOS.SyveDor.Pivot
{
    public enum PivotArea
    {
        RowArea,
        ColumnArea,
        FilterArea,
        DataArea,
        HeadArea,
        AttachDataArea,
        TitleArea
    }
}

/*
 * Summary kinds run from 0 to 4 and None is 100, so default(SummaryType) is Count.
 */
namespace Kingdee.BOS.SyveDor.Pivot
{
    public enum SummaryType
    {
        Count,
        Sum,
        Min,
        Max,
        Average,
        None = 100		
    }
}

/*
 * Two total placements; Behind is zero, so it is the default value.
 */
namespace Kingdee.BOS.SyveDor.Pivot
{
    public enum TotalType
    {
        Behind,
        Ahead
    }
}

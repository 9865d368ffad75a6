/*
 * Report cycles run from 0 for Year to 6 for Day, and None is fixed at -1.
 */
namespace Kingdee.BOS.SyveDor.Pivot
{
    public enum ReportCycleType
    {
        Year,
        HalfYear,
        Quarter,
        Month,
        One_Third_Month,
        Week,
        Day,
        None = -1
    }
}

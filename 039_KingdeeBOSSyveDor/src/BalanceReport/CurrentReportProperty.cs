/*
 * Numbers the report properties that a function parameter can refer to.
 */
namespace Kingdee.BOS.SyveDor.BalanceReport
{
    /// <summary>
    /// 函数参数对应的报表属性（FunctionParamProperty.ReportPropertyRef）；0 为不对应报表属性
    /// </summary>
    public enum CurrentReportProperty
    {
        /// <summary>
        /// Values are set explicitly from 1 to 17 and 0 has no member, so
        /// default(CurrentReportProperty) is the no-property case.
        /// </summary>
        AcctSystem = 1,
        Org = 2,
        ProfitCenter = 3,
        AcctPolicy = 4,
        Cycle = 5,
        ReportDateAndPeriod = 6,
        AcctYear = 7,
        AcctPeriod = 8,
        ReportCurrency = 9,
        UnitConvertCurrency = 10,
        StartTime = 11,
        EndTime = 12,
        MonthlyStartTime = 13,
        StartProfitCenter = 14,
        StartYear = 15,
        StartPeriod = 16,
        EndPeriod = 17
    }
}

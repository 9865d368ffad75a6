// IxbeNo.FIN.ServiceHelper: enums the finance plug-ins name beside the helpers (050, 053). Values: the callers use
// the names only (LogSubSystem as the logger's sub-system text, the others as their number in text), no evidence of
// the numbers.
namespace IxbeNo.FIN.ServiceHelper
{
    /// <summary>Sub-system names under which the finance plug-ins write the platform log.</summary>
    public enum LogSubSystem
    {
        AR = 1,
        AP,
        Voucher,
        HS,
        StocckCostCalculate,
        FIN_INIT,
        SCM,
        FIN
    }

    /// <summary>出纳结算方式类型</summary>
    public enum CNSettleTypeEnum
    {
        /// <summary>电子商业汇票</summary>
        ECD = 1
    }
}

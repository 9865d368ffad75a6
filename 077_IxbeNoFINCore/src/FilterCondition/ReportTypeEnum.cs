/*
 * Flag set of report groupings, where ByInnerAcct (3) equals BySettleOrg | ByPayOrg (1 | 2).
 */
namespace IxbeNo.FIN.Core.FilterCondition
{
    using System;

    [Flags]
    public enum ReportTypeEnum : short
    {
        BySettleOrg = 1,
        ByInnerAcct = 3,
        ByPayOrg = 2,
        Invaid = 0
    }
}

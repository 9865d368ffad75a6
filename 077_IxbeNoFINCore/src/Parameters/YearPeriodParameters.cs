/*
 * Plain carrier of IDs for the accounting system, organization, book and policy, plus year, period
 * and selector values, passed to year-period lookups; it contains no logic.
 */
using Kingdee.BOS.Orm.DataEntity;
using IxbeNo.FIN.Core.Object;

namespace IxbeNo.FIN.Core.Parameters
{
    /// <summary>
    /// 会计年份期间参数
    /// </summary>
    public class YearPeriodParameters
    {
        public long AcctgSysId { get; set; }
        public long  AcctgOrgId { get; set; }
        public long BookId { get; set; }
        public long AcctPolicyId { get; set; }
        public int Year { get; set; }
        public int Period { get; set; }
        public string SystemKey { get; set; }
        public int WhichWay { get; set; }
        public int WhichQuty { get; set; }
    }
}

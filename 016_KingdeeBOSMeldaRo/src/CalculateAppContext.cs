/*
 * Holds the inputs for one calculation run: currency and currency unit, year, period and cycle,
 * plus accounting system, organisation, profit centre and scope ids, beside a fixed Context.
 */
using Kingdee.BOS;

namespace Kingdee.BOS.MeldaRo
{
    /// <summary>
    /// 计算运行时环境
    /// </summary>
    public class CalculateAppContext
    {
        public CalculateAppContext(Context ctx)
        {
            Context = ctx;
        }

        public long CurrencyId { get; set; }
        public long CurrencyUnitId {get;set;}
        public int Year { get; set; }
        public int Period { get; set; }
        public int Cycle { get; set; }
        public long AcctSystemID { get; set; }
        public long OrgId { get; set; }
        public long ProfitCenterId { get; set; }
        public long ScopeID { get; set; }
        public long ScopeTypeID { get; set; }
        /// <summary>
        /// Assigned only by the constructor, while the other properties stay zero until a caller
        /// sets them.
        /// </summary>
        public Context Context { get;private set; }
    }
}

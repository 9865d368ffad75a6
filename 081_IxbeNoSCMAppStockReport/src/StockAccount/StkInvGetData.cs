/*
 * Makes the period filter match only documents dated exactly at the close date, while inheriting
 * all other filtering unchanged.
 */
using Kingdee.BOS.App.Data;
using Kingdee.BOS.Util;
using Kingdee.BOS;
using Kingdee.BOS.Orm.DataEntity;
using Kingdee.BOS.DataEntity;
using Kingdee.BOS.Core.Report;
using Kingdee.BOS.Core.Metadata.EntityElement;
using Kingdee.BOS.Core.Metadata;
using Kingdee.BOS.ServiceHelper;

namespace IxbeNo.SCM.App.Stock.Report.StockAccount
{
    /// <summary>
    /// 即时库存获取数据类
    /// </summary>
    public class StkInvGetData : AbstractStockAccountGetData
    {
        /// <summary>
        /// 获取明细日期过滤条件
        /// </summary>
        /// <param name="dyobj"></param>
        /// <returns></returns>
        public override string GetDateFilter(DynamicObject dyobj)
        {
            // This replaces the StartDate to EndDate range with a single equality test on
            // CloseDate; the opening-balance filter, which comes from GetInitDateFilter, is
            // unaffected.
            return string.Format("{0} = {1} ", DATEFIELD, GetKSQlFormat(CloseDate));
        }
    }
}

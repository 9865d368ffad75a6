/*
 * Sets up the base policy with date column FFirmStartDate, organization column FDemandOrgId and no
 * entry columns. With an empty MrpMdlNumber the data map step is skipped, and a fixed set of bill
 * conditions is added.
 */
using Kingdee.BOS.Util;

namespace IxbeNo.MFG.PLN.App.Core.SchSelPolicy
{
    /// <summary>
    /// 计划订单批次获取策略
    /// </summary>
    public class SchSelPLData : AbstractSchSelPolicy
    {
        /// <summary>
        /// MRP参数表单标识(数据映射用)；
        /// 只适于数据来源和计划需求单据是同一张表；
        /// </summary>
        protected override string MrpMdlNumber { get => string.Empty; }

        /// <summary>
        /// 日期筛选主键，用于将计划方案中起止日期转换为表达式；
        /// </summary>
        protected override string DateFilterKey { get => "FFirmStartDate"; }

        protected override string OrgKey => "FDemandOrgId AS FORGID";

        /// <summary>
        /// Blank entry and sequence keys select no entry columns, so the relation entry id and
        /// sequence stay unset on the new rows.
        /// </summary>
        protected override string EPkKey { get => string.Empty; }

        protected override string SeqKey { get => string.Empty; }

        protected override string GetCustFilterStr()
        {
            var sqlWhere = base.GetCustFilterStr();

            //计划订单排除重排性计划订单
            var filterPLAN = " FBILLTYPEID='4c1b07214adb4651aa2437ef48738af9' AND FDOCUMENTSTATUS<>'Z' AND FRELEASESTATUS in ('0','1','2') AND FRELEASETYPE<>'3' ";
            // Adds fixed conditions: one bill type id, document status not Z, release status 0, 1
            // or 2, and release type not 3.
            sqlWhere = StringUtils.JoinFilterString(sqlWhere, filterPLAN);

            //CSD未审核数据过滤；
            var cusFilterStr = this.GetCsdNoApproveFilter();
            // The CSD condition is joined again after the base filter.
            sqlWhere = StringUtils.JoinFilterString(sqlWhere, cusFilterStr);

            return sqlWhere;
        }
    }
}

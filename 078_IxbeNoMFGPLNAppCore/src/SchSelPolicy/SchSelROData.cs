/*
 * Sets up the base policy with data map MRP_DP_RO_D, date column FFirmFinishDate and organization
 * column FDemandOrgId. It selects no entry columns, so the relation entry id and sequence stay
 * unset.
 */
using Kingdee.BOS.Util;

namespace IxbeNo.MFG.PLN.App.Core.SchSelPolicy
{
    /// <summary>
    /// 返工需求批次获取策略
    /// </summary>
    public class SchSelROData : AbstractSchSelPolicy
    {
        /// <summary>
        /// MRP参数表单标识(数据映射用)；
        /// 只适于数据来源和计划需求单据是同一张表；
        /// </summary>
        protected override string MrpMdlNumber { get => "MRP_DP_RO_D"; }

        /// <summary>
        /// 日期筛选主键，用于将计划方案中起止日期转换为表达式；
        /// </summary>
        protected override string DateFilterKey { get => "FFirmFinishDate"; }

        protected override string OrgKey => "FDemandOrgId AS FORGID";

        protected override string EPkKey { get => string.Empty; }

        protected override string SeqKey { get => string.Empty; }

        /// <summary>
        /// Returns the base filter with the CSD condition from GetCsdNoApproveFilter joined once
        /// more.
        /// </summary>
        protected override string GetCustFilterStr()
        {
            var sqlWhere = base.GetCustFilterStr();

            //CSD未审核数据过滤；
            var cusFilterStr = GetCsdNoApproveFilter();
            sqlWhere = StringUtils.JoinFilterString(sqlWhere, cusFilterStr);

            return sqlWhere;
        }
    }
}

/*
 * Sets up the base policy with data map MRP_DP_MO_S, date column FPlanStartDate, bill type column
 * FBillType and organization column FPrdOrgId. Entry id and sequence are taken from FTreeEntity,
 * keeping the aliases that Execute reads.
 */
namespace IxbeNo.MFG.PLN.App.Core.SchSelPolicy
{
    /// <summary>
    /// 生产任务批次获取策略
    /// </summary>
    public class SchSelMOData : AbstractSchSelPolicy
    {
        /// <summary>
        /// MRP参数表单标识(数据映射用)；
        /// 只适于数据来源和计划需求单据是同一张表；
        /// </summary>
        protected override string MrpMdlNumber { get => "MRP_DP_MO_S"; }

        /// <summary>
        /// 日期筛选主键，用于将计划方案中起止日期转换为表达式；
        /// </summary>
        protected override string DateFilterKey { get => "FPlanStartDate"; }

        protected override string BillTypeFilterKey { get => "FBillType"; }

        protected override string OrgKey => "FPrdOrgId AS FORGID";

        protected override string EPkKey { get => "FTreeEntity_FEntryID AS FEntryId"; }

        protected override string SeqKey { get => "FTreeEntity_FSEQ AS FSeq"; }
    }
}

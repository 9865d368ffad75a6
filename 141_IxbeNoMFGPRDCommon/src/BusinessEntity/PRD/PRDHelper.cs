// IxbeNo.MFG.PRD.Common (assembly in no other part): the production constants 080 names from
// IxbeNo.MFG.PRD.Common.BusinessEntity.PRD that 048's MFGFormIdConst does not hold (080 Bill/MatchAnalyseBillList.cs).
namespace IxbeNo.MFG.PRD.Common.BusinessEntity.PRD
{
    /// <summary>
    /// 生产管理表单标识
    /// </summary>
    public static class PRDHelper
    {
        /// <summary>齐套分析明细 (the match-analysis detail form, opened from the match-analysis list)</summary>
        public const string PRD_MATCHDETAIL = "PRD_MATCHDETAIL";
    }

    /// <summary>
    /// 生产管理字段标识
    /// </summary>
    public static class FieldNameConst
    {
        /// <summary>生产订单编号（列表上的超链接字段）</summary>
        public const string FMOBILLNO = "FMOBILLNO";
    }
}

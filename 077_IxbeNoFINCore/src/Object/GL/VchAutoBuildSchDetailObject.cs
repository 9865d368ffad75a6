using System;

namespace IxbeNo.FIN.Core.Object.GL
{
    /// <summary>
    /// One book line of a scheme, keyed by scheme Id and DetailId. Seq orders the lines within a
    /// scheme.
    /// </summary>
    public class VchAutoBuildSchDetailObject
    {
        /// <summary>
        /// 自动生成凭证方案ID
        /// </summary>
        public int Id { get; set; }
        /// <summary>
        /// 方案明细ID
        /// </summary>
        public int DetailId { get; set; }
        /// <summary>
        /// 序号
        /// </summary>
        public int Seq { get; set; }
        /// <summary>
        /// 账簿
        /// </summary>
        public long BookId { get; set; }
        /// <summary>
        /// 账簿体系
        /// </summary>
        public int AcctSystemId { get; set; }
        /// <summary>
        /// 账簿核算组织
        /// </summary>
        public int AccountOrgId { get; set; }
        /// <summary>
        /// 操作类型
        /// </summary>
        public string ActionType { get; set; }
        /// <summary>
        /// 合并生成方案ID
        /// </summary>
        public int MergeBuildVchSchemeId { get; set; }
        /// <summary>
        /// 建单期间
        /// </summary>
        public string PeriodFutureComBo { get; set; }
        /// <summary>
        /// 建单人
        /// </summary>
        public int SelCreatorId { get; set; }
        /// <summary>
        /// 建单人
        /// </summary>
        public string SourceBillCreatorValue { get; set; }
        /// <summary>
        /// 会计平台动态表内码
        /// </summary>
        public int AcctTableID { get; set; }
    }
}

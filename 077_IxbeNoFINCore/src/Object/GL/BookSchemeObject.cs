using System;

namespace IxbeNo.FIN.Core.Object.GL
{
    /// <summary>
    /// A flattened join of a scheme book line and its source bill entry, carrying the fields of
    /// both.
    /// </summary>
    public class BookSchemeObject
    {
        /// <summary>
        /// 自动生成凭证方案内码
        /// </summary>
        public int Id { get; set; }
        /// <summary>
        /// 账簿Id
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
        /// 账簿核算组织
        /// </summary>
        public int AcctTableID { get; set; }

        /// <summary>
        /// 操作类型
        /// </summary>
        public string ActionType { get; set; }
        /// <summary>
        /// 建单人
        /// </summary>
        public int SelCreatorId { get; set; }
        /// <summary>
        /// 源单类型
        /// </summary>
        public string SourceBillKey { get; set; }
        /// <summary>
        /// 来源系统
        /// </summary>
        public string SystemId { get; set; }
        /// <summary>
        /// 凭证生成方式
        /// </summary>
        public string GenerateType { get; set; }
        /// <summary>
        /// 关联属性名
        /// </summary>
        public string MatchName { get; set; }
        /// <summary>
        /// 关联属性值
        /// </summary>
        public string MatchValue { get; set; }
        /// <summary>
        /// 凭证命名方案
        /// </summary>
        public string SourceBillCreatorValue { get; set; }
        /// <summary>
        /// 单据过滤条件
        /// </summary>
        public string BillFilter { get; set; }
    }
}

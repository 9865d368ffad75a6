using System;

namespace IxbeNo.FIN.Core.Object.GL
{
    /// <summary>
    /// One source bill line of a scheme detail, linked to its detail through DetailId.
    /// </summary>
    public class VchAutoBuildSchEntryObject
    {
        /// <summary>
        /// 方案明细ID
        /// </summary>
        public int DetailId { get; set; }
        /// <summary>
        /// 自动生成凭证方名ID
        /// </summary>
        public int EntryId { get; set; }
        /// <summary>
        /// 序号
        /// </summary>
        public int Seq { get; set; }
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
        /// 建单人
        /// </summary>
        public int SelCreatorId { get; set; }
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

using System.Collections.Generic;

namespace IxbeNo.Core.MFG.ENG.BomAuxPtyBulkEdit
{
    /// <summary>
    /// Settings for bulk-editing one auxiliary property on selected BOM rows.
    /// </summary>
    public class BomAuxPtyBulkEditOption
    {
        /// <summary>
        /// 计算ID
        /// </summary>
        public string ComputeId { get; set; }

        /// <summary>
        /// 辅助属性Id
        /// </summary>
        public long FlexFid { get; set; }

        /// <summary>
        /// 辅助属性编码
        /// </summary>
        public string FlexNumber { get; set; }

        /// <summary>
        /// 辅助属性名称
        /// </summary>
        public string FlexName { get; set; }

        /// <summary>
        /// 辅助属性批量替换新增值
        /// </summary>
        public string NewFlexValue { get; set; }

        /// <summary>
        /// 辅助属性批量替换新增值Id
        /// </summary>
        public string NewFlexValueId { get; set; }

        /// <summary>
        /// 记录子项内码和父项内码
        /// key:选中行父项内码
        /// value列表：选中行子项内码列表
        /// </summary>
        public Dictionary<long, List<long>> PKEntryIdValues { get; set; }
    }
}

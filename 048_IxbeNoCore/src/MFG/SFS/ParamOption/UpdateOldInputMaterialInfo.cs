using System;

namespace IxbeNo.Core.MFG.SFS.ParamOption
{
    /// <summary>
    /// 修改投入物料时使用（更新旧数据）
    /// </summary>
    [Serializable()]
    public class UpdateOldInputMaterialInfo
    {
        /// <summary>
        /// 关键件投入记录的RowId
        /// </summary>
        public string KeyMaterialRowId { get; set; }
        /// <summary>
        /// 返工处理类型，取值范围: 1 - 工序之前, 2 - 工序, 3 - 工序之后
        /// </summary>
        public string ReworkHandleType { get; set; }
        /// <summary>
        /// 关键件物料在工单或报废单中的投料记录ID
        /// </summary>
        public long KeyMaterialPPBomEntryId { get; set; }
        /// <summary>
        /// Backflush type of the key material's BOM row, read together with
        /// KeyMaterialPPBomEntryId.
        /// </summary>
        public string KeyMaterialBackFlushType { get; set; }
        /// <summary>
        /// 工序
        /// </summary>
        public long ProcessId { get; set; }
        /// <summary>
        /// 原数量
        /// </summary>
        public decimal OldQty { get; set; }
        /// <summary>
        /// 新数量
        /// </summary>
        public decimal NewQty { get; set; }
        /// <summary>
        /// 缺陷  --返修工单物料投入修改使用
        /// </summary>
        public long DefectTypeId { get; set; }

    }
}

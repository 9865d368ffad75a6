using Kingdee.BOS.Orm.DataEntity;
using System;

namespace IxbeNo.Core.MFG.SFS.ParamOption
{
    /// <summary>
    /// Marked serializable so the whole input tree, including Parent and Original references, can
    /// be copied or cached; DynamicObject members must also serialize for that to succeed.
    /// </summary>
    [Serializable()]
    public class InputMaterialVO
    {
        /// <summary>
        /// 该物料的序列号头表ID
        /// </summary>
        public long SerialNoHead { get; set; }
        /// <summary>
        /// 这个物料对应的产品id
        /// </summary>
        public long ProductId { get; set; }
        /// <summary>
        /// 这个物料对应的产品编码
        /// </summary>
        public string ProductNumber { get; set; }
        public string ProductName { get; set; }
        /// <summary>
        /// Line of the work order the product is made on, not of this material.
        /// </summary>
        public long ProductLineId { get; set; }    //工单生产线
        /// <summary>
        /// Parent links this input to the record it was fed into, forming a tree; ParentRowId holds
        /// the same link by RowId for when only row ids are at hand.
        /// </summary>
        public InputMaterialVO Parent { get; set; }
        /// <summary>
        /// 投入物料记录ID
        /// </summary>
        public long InputMaterialId { get; set; }
        /// <summary>
        /// 投入物料记录单据体ID
        /// </summary>
        public long EntryId { get; set; }
        /// <summary>
        /// 投入物料记录的RowId
        /// </summary>
        public string RowId { get; set; }
        /// <summary>
        /// 投入物料的原始RowId，用于工组合件的虚拟件到实体件的追溯
        /// </summary>
        public string OrignalRowId { get; set; }
        /// <summary>
        /// 父级投入记录的RowId
        /// </summary>
        public string ParentRowId { get; set; }

        /// <summary>
        /// 物料Id
        /// </summary>
        public long MaterialId { get; set; }
        /// <summary>
        /// 物料编码
        /// </summary>
        public string MaterialNumber { get; set; }
        /// <summary>
        /// 物料名称
        /// </summary>
        public string MaterialName { get; set; }
        /// <summary>
        /// 物料型号
        /// </summary>
        public string MaterialSpecification { get; set; }

        /// <summary>
        /// 物料对象
        /// </summary>
        public DynamicObject MaterialObj { get; set; }

        /// <summary>
        /// 条码Id
        /// </summary>
        public long SerialNo_Id { get; set; }
        /// <summary>
        /// 条码
        /// </summary>
        public string SerialNo_Text { get; set; }
        /// <summary>
        /// 批号Id
        /// </summary>
        public long Lot_Id { get; set; }
        /// <summary>
        /// 批号
        /// </summary>
        public string Lot_Text { get; set; }
        /// <summary>
        /// 工序
        /// </summary>
        public long ProcessId { get; set; }
        /// <summary>
        /// 产品跟踪号
        /// </summary>
        public string PrdTrackNo { get; set; }
        /// <summary>
        /// 物料跟踪号
        /// </summary>
        public string PreLoadTrackNo { get; set; }
        /// <summary>
        /// 工单投料顺序ID
        /// </summary>
        public long PPBomEntryId { get; set; }
        /// <summary>
        /// 倒冲类型
        /// </summary>
        public string BackFlushType { get; set; }
        /// <summary>
        /// 返工处理类型
        /// </summary>
        public string ReworkHandleType { get; set; }
        /// <summary>
        /// 工单类型
        /// </summary>
        public string MoBillType { get; set; }
        /// <summary>
        /// 计划跟踪号
        /// </summary>
        public string PlanNo { get; set; }
        /// <summary>
        /// 计划序号
        /// </summary>
        public int PlanSeq { get; set; }
        /// <summary>
        /// 计划跟踪号加计划序号连到一起
        /// </summary>
        public string PlanSeqNo { get; set; }

        /// <summary>
        /// 物料类型
        /// </summary>
        public string MaterialType { get; set; }
        /// <summary>
        /// 如果这个对象是置换件，Original是被见证物料，
        /// 如果这个对象是被查重物料，Original是null
        /// </summary>
        public InputMaterialVO Original { get; set; }

        /// <summary>
        /// 获取该物料的唯一标识符
        /// </summary>
        /// <returns></returns>
        public string GetKey()
        {
            // Key is material id plus barcode text, e.g. material 1001 with barcode "A9" gives
            // "1001-A9". Materials without a barcode collapse to "1001-" and so share one key per
            // material.
            return string.Format("{0}-{1}", this.MaterialId, this.SerialNo_Text);
        }

        /// <summary>
        /// 物料状态
        /// </summary>
        public string MaterialState { get; set; }
        /// <summary>
        /// 投入数量
        /// </summary>
        public decimal Qty { get; set; }
        /// <summary>
        /// 投入时间
        /// </summary>
        public DateTime? InputTime { get; set; }
        /// <summary>
        /// 操作人ID
        /// </summary>
        public long EmpId { get; set; }
        /// <summary>
        /// 操作人
        /// </summary>
        public string EmpName { get; set; }
        /// <summary>
        /// 是否返工工单投料
        /// </summary>
        public bool IsReworkMOSrc { get; set; }
        /// <summary>
        /// 产品单位
        /// </summary>
        public long UnitId { get; set; }
    }
}

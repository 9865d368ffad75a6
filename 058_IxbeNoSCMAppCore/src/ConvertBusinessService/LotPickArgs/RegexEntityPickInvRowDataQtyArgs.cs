using Kingdee.BOS.Core;
using System;
using System.Data;

namespace IxbeNo.SCM.App.Core.ConvertBusinessService.LotPickArgs
{
    /// <summary>
    /// inventory arguments
    /// </summary>
    public class RegexEntityPickInvRowDataQtyArgs : EventArgs
    {
        /// <summary>
        /// 当前行捡货对应的达式实体行
        /// </summary>
        public ExtendedDataEntity Entity { get; set; }
        /// <summary>
        /// 当前捡货对应的物料信息
        /// </summary>
        public MaterialInfo MatInfo { get; set; }
        /// <summary>
        /// 当前行对应的捡货数量信息，默认情况下是来自当前表达式行的数量直接赋到了这上面
        /// 分别赋值的是：基本单位中未捡数量，基本单位已捡数量，主单位已捡数量，库存单位已捡数量(根据捡货参数判断)
        /// </summary>
        public InvQtyPickingInfo CurPickInfo { get; set; }
        /// <summary>
        /// 当前行对应的可用库存行的信息，可以根据实际用例重写调整数量值
        /// 入库存扣减库存占位库存可用量在实际捡货中变化
        /// </summary>
        public DataRow CurInvDataRow { get; set; }

        /// <summary>
        /// 当前行对应的达式行需要的捡货数量
        /// 如果自定义重写需要的数量，注意重写相应的捡货数量信息
        /// </summary>
        public decimal NeedBaseQty { get; set; }
        /// <summary>
        /// Required quantity in the secondary unit, paired with NeedBaseQty; if one is changed in
        /// an override, change the other to keep them consistent.
        /// </summary>
        public decimal NeedSecQty { get; set; }
        /// <summary>
        /// 当前行已捡货数量
        /// </summary>
        public decimal PickedBaseQty { get; set; }
        /// <summary>
        /// Picked quantity in the main unit; keep it in step with PickedBaseQty when overriding.
        /// </summary>
        public decimal PickedQty { get; set; }
        /// <summary>
        /// Picked quantity in the secondary unit, kept alongside the base and main unit figures.
        /// </summary>
        public decimal PickedSecQty { get; set; }
    }
}

/*
 * Holds what a quality-management target-document entry receives during conversion: the material,
 * the permitted stock-status policy and its display text, the auxiliary property, serial, lot,
 * supplier lot and dates, plus the grouped quantities. It has no behavior. Each member stays at
 * its default (0, null, false, DateTime.MinValue) until a caller assigns it.
 */
using System;
using Kingdee.BOS;
using Kingdee.BOS.Core.DynamicForm;
using Kingdee.BOS.Core.DynamicForm.PlugIn.Args;
using Kingdee.BOS.Core.Metadata.EntityElement;
using IxbeNo.Core.MFG.EnumConst;

namespace IxbeNo.Core.MFG.QM.ParamOption
{
    /// <summary>
    /// 质量管理-目标单据转换，用于保存目标单据分配的批次、辅助属性
    /// </summary>
    public class TgtAuxPropertys
    {
        //目标单据物料
        public long TgtMaterialId { get; set; }

        //目标单据允许使用的库存状态
        public Enums.Enu_QM_UsePolicy TgtUsePolicy { get; set; }

        public long TgtPolicyAuxPropId { get; set; }

        //目标单据物料序列号ID
        public long TgtSerialId { get; set; }

        //目标单据分组后的数量
        public decimal TgtBasePolicyQty { get; set; }
        /// <summary>
        /// Grouped quantity without the Base prefix; nothing here converts between it and
        /// TgtBasePolicyQty, so callers keep the two consistent themselves.
        /// </summary>
        public decimal TgtPolicyQty { get; set; }
        //目标单分录内码
        public long EntryId { get; set; }

        //检验结果
        public string InspectResult { get; set; }

        //是否可销售
        public bool CanSale { get; set; }

        //目标单据允许使用的库存状态的显示值
        public string TgtUsePolicyValue { get; set; }
        //批次-ID
        public long TgtLotValue { get; set; }
        //批次-文本
        public string TgtLotTextValue { get; set; }
        //供应商批次
        public string TgtSupplierLotValue { get; set; }
        //生产日期
        public DateTime TgtProduceDateValue { get; set; }
        //到期日期
        public DateTime TgtExpiryDateValue { get; set; }
    }
}

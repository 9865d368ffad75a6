/*
 * Two serializable parameter holders for a split: SUBReqOrderSplitOption gathers the head data,
 * new order rows, selected rows, entity rows, a computer id, an operation result and a list of
 * SUBReqOrderSplitRecalculateOption entries; RoSplitSaveOption carries the target rows and form id
 * to save, a status map keyed by entry id, and a new status.
 */
using Kingdee.BOS.Core.DynamicForm;
using Kingdee.BOS.Orm.DataEntity;
using System;
using System.Collections.Generic;

namespace IxbeNo.Core.MFG.SUB.ParamOption
{
    [Serializable()]

    /// <summary>
    /// 委外用料清单拆分参数
    /// </summary>
    public class SUBReqOrderSplitOption
    {
        public DynamicObject billHeadData { get; set; }

        /// <summary>
        /// 生产订单明细信息
        /// </summary>
        public List<DynamicObject> moNewOrderData { get; set; }

        /// <summary>
        /// 委外订单明细信息
        /// </summary>
        public List<DynamicObject> subNewOrderData { get; set; }
        public List<DynamicObject> selectDatas { get; set; }
        public List<DynamicObject> roEntityDatas { get; set; }
        public string computerId { get; set; }

        public List<SUBReqOrderSplitRecalculateOption> backRoSplitRecalculateOption { get; set; }

        public IOperationResult Result { get; set; }

    }

    [Serializable()]

    public class RoSplitSaveOption
    {
        public List<DynamicObject> TargetDatas { get; set; }

        public string FormId { get; set; }

        public bool IsInheritancePpbom { get; set; }

        public Dictionary<long, string> DicRoStatusByRoEntryId { get; set; }

        public string NewRoStatus { get; set; }
    }

    
}

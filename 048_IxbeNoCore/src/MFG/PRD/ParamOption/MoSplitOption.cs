using Kingdee.BOS.Core.DynamicForm;
using Kingdee.BOS.Orm.DataEntity;
using System;
using System.Collections.Generic;

namespace IxbeNo.Core.MFG.PRD.ParamOption
{
    /// <summary>
    /// 生产订单拆分选项
    /// </summary>
    [Serializable]
    public class MoSplitOption
    {
        /// <summary>
        /// 表单头信息
        /// </summary>
        public DynamicObject billHeadData { get; set; }
        /// <summary>
        /// 主生产订单数据集合
        /// </summary>
        public List<DynamicObject> moNewOrderData { get; set; }
        /// <summary>
        /// 子生产订单数据集合
        /// </summary>
        public List<DynamicObject> subNewOrderData { get; set; }
        /// <summary>
        /// 选中行数据集合
        /// </summary>
        public List<DynamicObject> selectDatas { get; set; }
        /// <summary>
        /// 需要分拆的生产订单数据集合
        /// </summary>
        public List<DynamicObject> moEntityDatas { get; set; }
        /// <summary>
        /// 电脑名称
        /// </summary>
        public string computerId { get; set; }
        /// <summary>
        /// 拆分后实体集合
        /// </summary>
        public List<MoSplitRecalculateOption> backMoSplitRecalculateOption { get; set; }
        /// <summary>
        /// 拆分操作结果信息
        /// </summary>
        public IOperationResult Result { get; set; }
    }
    /// <summary>
    /// 生产订单拆分保存参数
    /// </summary>
    [Serializable]
    public class MoSplitSaveOption
    {
        /// <summary>
        /// 待保存的订单数据集合
        /// </summary>
        public List<DynamicObject> TargetDatas { get; set; }
        /// <summary>
        /// 表单ID
        /// </summary>
        public string FormId { get; set; }
        /// <summary>
        /// 是否继承BOM子项（原单据是否生成过工序计划标识）
        /// </summary>
        public bool IsInheritancePpbom { get; set; }

        /// <summary>
        /// 生产订单行内码对应的【状态】集合
        /// </summary>
        public Dictionary<long, string> DicMoStatusByMoEntryId { get; set; }

        /// <summary>
        /// 拆分生成的新生产订单，【状态】设置成该参数
        /// 1-“审核”
        /// 2- ”下达“
        /// </summary>
        public string NewMoStatus { get; set; }
    }

    /// <summary>
    /// 拆分重算选项
    /// </summary>
    [Serializable]
    public class MoSplitRecalculateOption
    {
        /// <summary>
        /// 源头单子Id
        /// </summary>
        public long srcMoID { get; set; }
        /// <summary>
        /// 生产订单行内码
        /// </summary>
        public long srcMoEntryId { get; set; }
        /// <summary>
        /// 表头---拆分数量
        /// </summary>
        public decimal splitQty { get; set; }
        /// <summary>
        /// 表头--拆分数量(基本单位)
        /// </summary>
        public decimal splitBaseQty { get; set; }
        /// <summary>
        /// 表头--拆分计划产量
        /// </summary>
        public decimal splitYieldQty { get; set; }
        /// <summary>
        /// 表头--拆分计划产量(基本单位)
        /// </summary>
        public decimal splitBaseYieldQty { get; set; }
    }
}

using Kingdee.BOS.Orm.DataEntity;

namespace IxbeNo.Core.MFG.PRD.ParamOption
{
    /// <summary>
    /// 指定工序优化处理选项
    /// </summary>
    public struct OPScheduleSpecifiedOperOption
    {
        /// <summary>
        /// 工序计划对象
        /// </summary>
        public DynamicObject opPlan { get; set; }
        /// <summary>
        /// 工序序列对象
        /// </summary>
        public DynamicObject opSeq { get; set; }
        /// <summary>
        /// 工序对象
        /// </summary>
        public DynamicObject opOper { get; set; }
    }
}

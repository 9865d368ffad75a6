using Kingdee.BOS.Core.Metadata;
using Kingdee.BOS.Orm;
using System;
using System.ComponentModel;

namespace IxbeNo.Core.MFG.PRD.ParamOption
{
    /// <summary>
    /// 排产方案参数
    /// </summary>
    [Serializable]
    public class ApsOption:ICloneable
    {
        /// <summary>
        /// 排产元数据
        /// </summary>
        public ApsOption(FormMetadata apsSchedulingMetadata)
        {
            // The metadata is set only here. Its setter is private, so it cannot be replaced
            // later.
            this.ApsSchedulingMetadata = apsSchedulingMetadata;
            this.Option = OperateOption.Create();
            // The default window runs from now to six days later, so it covers seven calendar
            // days, with both ends taking the clock time of construction.
            this.BeginSchedulingDateTime = DateTime.Now;
            this.EndSchedulingDatetime = DateTime.Now.AddDays(6);
        }

        /// <summary>
        /// Clone builds a new instance from the metadata alone. Every other setting, including the
        /// window, material and resource ranges and the flags, comes back at the constructor
        /// defaults and is not copied from this instance.
        /// </summary>
        public object Clone()
        {
            return new ApsOption(this.ApsSchedulingMetadata);
        }
        public OperateOption Option { get; set; }
        /// <summary>
        /// 排产元数据
        /// </summary>
        public FormMetadata ApsSchedulingMetadata { get; private set; }
        /// <summary>
        /// 计划排产起始时间
        /// </summary>
        public DateTime BeginSchedulingDateTime { get; set; }
        /// <summary>
        /// 计划排产结束时间
        /// </summary>
        public DateTime EndSchedulingDatetime { get; set; }
        /// <summary>
        /// 物料起始编号
        /// </summary>
        public string BeginMaterialNo { get; set; }
        /// <summary>
        /// 物料结束编号
        /// </summary>
        public string EndMaterialNo { get; set; }
        /// <summary>
        /// 资源起始编号
        /// </summary>
        public string BeginResourceNo { get; set; }
        /// <summary>
        /// 资源结束编号
        /// </summary>
        public string EndResourceNo { get; set; }
        /// <summary>
        /// 计划车间内码
        /// </summary>
        public int PlanWorkshopId { get; set; }
        /// <summary>
        /// 考虑优先级
        /// </summary>
        [DefaultValue(true)]
        public bool IsConsiderPriority { get; set; }
        /// <summary>
        /// 小批量扣除天数
        /// </summary>
        [DefaultValue(0)]
        public long SmallBillDeclare { get; set; }
        /// <summary>
        /// 小批量阈值
        /// </summary>
        [DefaultValue(0)]
        public TimeSpan SmallBillMagin { get; set; }
        /// <summary>
        /// 串行宽放时间
        /// </summary>
        [DefaultValue(0)]
        public TimeSpan FollowMagin { get; set; }
        /// <summary>
        /// 正向
        /// </summary>
        public int FowardSchedule { get; set; }
        /// <summary>
        /// 逆向
        /// </summary>
        public int ReverseSchedule { get; set; }
        /// <summary>
        /// 考虑一优多机套成率
        /// </summary>
        [DefaultValue(true)]
        public bool IsConsiderHomoSetsRate { get; set; }
    }
}

/*
 * Declares two method-only attributes that apply once per method and aren't inherited by
 * overrides. CostAcctgAttribute tags a method with a cost calculation type plus ordering and
 * scheduling settings, and AcctgCheckAttribute adds check-result and display options.
 */
using System;
using System.ComponentModel;

namespace IxbeNo.FIN.Core.Attributes
{
    [AttributeUsage(AttributeTargets.Method, AllowMultiple = false, Inherited = false)]
    public class CostAcctgAttribute : Attribute
    {
        [DefaultValue(CostCalType.OutAcctg)]
        public CostCalType CostCalType { get; set; }

        [DefaultValue(false)]
        public bool BeforeCal { get; set; }

        public bool AfterCal { get; set; }

        [DefaultValue(1)]
        public int ExecutionSeq { get; set; }

        public bool OnlyCalOnce { get; set; }

        [DefaultValue(1)]
        public int ScheduleWeights { get; set; }

        public bool StopCal { get; set; }

        /// <summary>
        /// 成本计算插件类型
        /// </summary>
        /// <param name="costCalType"></param>
        public CostAcctgAttribute(CostCalType costCalType)
        {
            this.CostCalType = costCalType;
            // DefaultValue attributes don't assign anything, so ScheduleWeights is set to 1 here.
            // ExecutionSeq, despite its DefaultValue(1), starts at 0 unless the usage sets it.
            this.ScheduleWeights = 1;
        }
    }

    [Serializable, AttributeUsage(AttributeTargets.Method, AllowMultiple = false, Inherited = false)]
    public class AcctgCheckAttribute : CostAcctgAttribute
    {
        public Boolean IsOnlyCheck { get; set; }

        [DefaultValue(OutAcctgCheckResult.CheckBy)]
        public OutAcctgCheckResult CheckResult { get; set; }

        [DefaultValue(OutAcctgCheckShowMode.ShowNull)]
        public OutAcctgCheckShowMode ShowMode { get; set; }

        /// <summary>
        /// 存货核算校验结果插件
        /// </summary>
        /// <param name="costCalType"></param>
        public AcctgCheckAttribute(CostCalType costCalType) : base(costCalType) { }
    }
}

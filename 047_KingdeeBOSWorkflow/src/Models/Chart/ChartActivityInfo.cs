/*
 * Describes one activity instance as shown on a flow chart: the activity's id and name, its source
 * activity, its state and creation time, its prediction and countersign flags, and a
 * ChartActionInfo row for each action taken there. The constructor ensures ActionDetails is not
 * null on a new instance.
 */
using Kingdee.BOS.Workflow.Kernel;
using System;
using System.Collections.Generic;

namespace Kingdee.BOS.Workflow.Models.Chart
{
    /// <summary>
    /// Carries only the Serializable attribute, with Description attributes on its properties
    /// instead of the ORM property attributes used by the assignment models.
    /// </summary>
    [Serializable]
    public class ChartActivityInfo
    {
        /// <summary>
        /// The list starts with room for 10 entries. Adding an eleventh makes the List grow its
        /// backing array; the capacity puts no limit on the count.
        /// </summary>
        public ChartActivityInfo()
        {
            // 预先设置最小值，节点下超过 10 个动作时才开始进行扩在
            this.ActionDetails = new List<ChartActionInfo>(10);
        }

        /// <summary>
        /// 节点实例Id
        /// </summary>
        [System.ComponentModel.Description("节点实例内码")]
        public String ActInstId { get; set; }

        /// <summary>
        /// 节点Id
        /// </summary>
        [System.ComponentModel.Description("节点内码")]
        public Int32 ActivityId { get; set; }

        /// <summary>
        /// 节点名称
        /// </summary>
        [System.ComponentModel.Description("节点名称")]
        public String ActivityName { get; set; }

        /// <summary>
        /// 当前节点是否完成
        /// </summary>
        [System.ComponentModel.Description("节点状态")]
        public MapStateResult ActivityStateType { get; set; }

        /// <summary>
        /// 源节点Id
        /// </summary>
        [System.ComponentModel.Description("节点状态")]
        public Int32 SourceActivityId { get; set; }

        /// <summary>
        /// 源节点名称
        /// </summary>
        [System.ComponentModel.Description("源节点名称")]
        public String SourceActivityName { get; set; }

        /// <summary>
        /// 创建时间
        /// </summary>
        [System.ComponentModel.Description("创建时间")]
        public DateTime? CreateTime { get; set; }

        /// <summary>
        /// 是否为预测节点
        /// </summary>
        [System.ComponentModel.Description("是否为预测节点")]
        public Boolean IsPrediction { get; set; }

        /// <summary>
        /// 是否包含会签动作
        /// </summary>
        [System.ComponentModel.Description("是否为会签节点")]
        public Boolean IsCountersign { get; set; }

        /// <summary>
        /// 当前节点动作详细
        /// </summary>
        [System.ComponentModel.Description("动作详细")]
        public List<ChartActionInfo> ActionDetails { get; set; }
    }
}

using Kingdee.BOS.Workflow.Interface;
using System;

namespace Kingdee.BOS.Workflow.Model
{
    /// <summary>
    /// One receiver's task in an activity instance. ActionDate is a non-nullable DateTime, so it
    /// reads DateTime.MinValue until it is set.
    /// </summary>
    public class WfReceiverInstance : IReceiverInstance
    {
        /// <summary> 接收方实例内码 </summary>
        public string ReceiverInstanceId { get; set; }
        /// <summary> 所属活动实例 </summary>
        public IActivityInstance ActivityInstance { get; set; }
        /// <summary> 接收方内码(这里特指用户内码) </summary>
        public long ReceiverUserId { get; set; }
        /// <summary> 任务标题 </summary>
        public string TaskTitle { get; set; }
        /// <summary> 操作项 </summary>
        public LocaleValue ActionItem { get; set; }
        /// <summary> 操作意见 </summary>
        public string ActionOpinion { get; set; }
        /// <summary> 操作时间 </summary>
        public DateTime ActionDate { get; set; }
    }
}

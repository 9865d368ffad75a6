using System;

namespace Kingdee.BOS.Workflow.Interface
{
    /// <summary>
    /// 处理人实例
    /// </summary>
    public interface IReceiverInstance
    {
        /// <summary>
        /// 处理人进程Id(Guid)
        /// </summary>
        String ReceiverInstanceId { set; get; }

        /// <summary>
        /// 活动实例对象
        /// </summary>
        IActivityInstance ActivityInstance { set; get; }

        /// <summary>
        ///  UserId
        /// </summary>
        Int64 ReceiverUserId { set; get; }

        /// <summary>
        /// 任务标题（如单据编号等）
        /// </summary>
        String TaskTitle { get; set; }

        /// <summary>
        /// 处理内容
        /// </summary>
        LocaleValue ActionItem { set; get; }

        /// <summary>
        /// 处理意见
        /// </summary>
        String ActionOpinion { set; get; }

        /// <summary>
        /// 处理时间
        /// </summary>
        DateTime ActionDate { set; get; }
    }
}

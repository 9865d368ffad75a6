using System;
using System.Collections.Generic;

namespace Kingdee.BOS.Workflow.Interface
{
    /// <summary>
    /// BOS.CFM 活动实例
    /// </summary>
    public interface IActivityInstance
    {
        /// <summary>
        /// 流程实例Id(GUID)
        /// </summary>
        String ActivityInstanceId { get; set; }

        /// <summary>
        /// 活动环节定义Id
        /// </summary>
        Int32 ActivityDefineId { set; get; }

        /// <summary>
        /// 对应的流程实例
        /// </summary>
        IProcessInstance ProcessInstance { set; get; }

        /// <summary>
        /// 名称
        /// </summary>
        LocaleValue ActivityName { set; get; }

        /// <summary>
        /// 前项线定义id集合
        /// </summary>
        List<Int32> PreviousLineIds { set; get; }

        /// <summary>
        /// 前项活动定义对象
        /// </summary>
        List<ILineDefine> PreviousLines { get; }

        /// <summary>
        /// 用户历史活动实例中存在的活动Id
        /// Key：活动定义Id，Value：活动实例Id
        /// 判断是否后退
        /// </summary>
        IDictionary<String, Int32> HistoryActivityIds { set; get; }

        /// <summary>
        /// 处理人实例
        /// </summary>
        IEnumerable<IReceiverInstance> ReceiverList { get; set; }

        /// <summary>
        /// 当前用户对应的处理人实例
        /// </summary>
        IReceiverInstance CurrentReceiver { get; set; }
    }
}

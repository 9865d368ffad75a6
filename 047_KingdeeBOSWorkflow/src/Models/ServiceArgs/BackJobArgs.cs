/*
 * Serializable arguments for a back job on a process instance: the instance id, plus the users
 * currently handling each activity, keyed by activity id.
 */
using System;
using System.Collections.Generic;
using Kingdee.BOS.WorkflowMember;

namespace Kingdee.BOS.Workflow.Models.ServiceArgs
{
    [Serializable]
    public class BackJobArgs
    {
        /// <summary>
        /// 流程任务实例
        /// </summary>
        public string ProcInstId { set; get; }
        /// <summary>
        /// 获取原流程的处理人、 
        /// Dictionary：Key=活动Id、value=当前处理人集合（List）
        /// </summary>
        public Dictionary<int, List<UserMember>> NextActHandler { set; get; }
    }
}

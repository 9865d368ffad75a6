using Kingdee.BOS.Computing;
using Kingdee.BOS.Orm;
using System;
using System.Collections.Generic;

namespace IxbeNo.Core.MFG.Common
{
    /// <summary>
    /// Marked serializable so the task settings can be handed to a background computation.
    /// </summary>
    [Serializable]
    public class MfgBackAppTaskParam
    {
        /// <summary>
        /// 服务类名(带命名空间)
        /// </summary>
        public string ServiceCalssName { get; set; }

        /// <summary>
        /// 计算ID
        /// </summary>
        public string ComputeId { get; set; }

        /// <summary>
        /// 任务名
        /// </summary>
        public string TaskName { get; set; }

        /// <summary>
        /// 服务方法名(不带参数)
        /// </summary>
        public string ServiceMethodName { get; set; }

        /// <summary>
        /// 服务方法参数
        /// </summary>
        public List<object> ServiceMethodParam { get; set; }

        /// <summary>
        /// 服务方法参数是否替换Context对象
        /// </summary>
        public bool IsReplaceContextInParam { get; set; }

        /// <summary>
        /// 服务方法参数类型
        /// </summary>
        public List<Type> ServiceMethodParamType { get; set; }

        /// <summary>
        /// 任务优先级
        /// </summary>
        public ComputePriority Priority { get; set; }

        /// <summary>
        /// 任务拦截器接口集合
        /// </summary>
        public List<string> IInterceptors { get; set; }

        /// <summary>
        /// 其他参数
        /// </summary>
        public OperateOption OtherOption { get; set; }
    }
}

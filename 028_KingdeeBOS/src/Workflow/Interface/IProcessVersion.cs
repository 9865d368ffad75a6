using System;
using System.Collections.Generic;

namespace Kingdee.BOS.Workflow.Interface
{
    /// <summary>
    /// 流程版本定义 BOS.CFM
    /// </summary>
    public interface IProcessVersion
    {
        /// <summary>
        /// 版本Id(Guid)
        /// </summary>
        String ProcessVersionId { get; set; }

        /// <summary>
        /// 流程活动列表(不包括过滤网关和聚合网关)
        /// </summary>
        IEnumerable<IActivityDefine> ActivityList { set; get; }

        /// <summary>
        /// 流程活动流转定义列表
        /// </summary>
        IEnumerable<ILineDefine> LineList { set; get; }
    }
}

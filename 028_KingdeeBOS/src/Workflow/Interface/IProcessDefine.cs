using System;
using System.Collections.Generic;

namespace Kingdee.BOS.Workflow.Interface
{
    /// <summary>
    /// 流程定义
    /// </summary>
    public interface IProcessDefine
    {
        /// <summary>
        /// ID (GUID)
        /// </summary>
        String ProcessDefineId { get; set; }

        /// <summary>
        /// 流程编码
        /// </summary>
        String ProcessDefineNumber { get; set; }

        /// <summary>
        /// 流程名称
        /// </summary>
        LocaleValue ProcessDefineName { set; get; }

        /// <summary>
        /// 流程版本对象集合
        /// </summary>
        IEnumerable<IProcessVersion> VersionList { get; set; }
    }
}

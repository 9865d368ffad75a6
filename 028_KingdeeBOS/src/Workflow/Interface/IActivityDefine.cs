using System;

namespace Kingdee.BOS.Workflow.Interface
{
    /// <summary>
    /// 活动环节定义 BOS.CFM
    /// </summary>
    public interface IActivityDefine
    {
        /// <summary>
        /// 活动环节Id
        /// </summary>
        Int32 ActivityDefineId { get; set; }

        /// <summary>
        /// 名称
        /// </summary>
        LocaleValue ActivityName { get; set; }
    }
}

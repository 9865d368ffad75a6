using System;
using System.Collections.Generic;

namespace Kingdee.BOS.Workflow.Interface
{
    /// <summary>
    /// 起始活动到目标活动的线定义
    /// </summary>
    public interface ILineDefine
    {
        /// <summary>
        /// 线定义ID
        /// </summary>
        Int32 LineDefineId { set; get; }

        /// <summary>
        /// 源活动定义
        /// </summary>
        Int32? SourceActivityId { set; get; }

        /// <summary>
        /// 目标活动定义
        /// </summary>
        Int32? TargetActivityId { set; get; }

        /// <summary>
        /// 名称
        /// </summary>
        LocaleValue LineName { set; get; }

        /// <summary>
        /// 条件定义列表
        /// </summary>
        List<ICustomizeCondition> CustomizeConditionList { set; get; }


    }
}

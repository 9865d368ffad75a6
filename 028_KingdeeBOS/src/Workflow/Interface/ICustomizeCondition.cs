using System;
using Kingdee.BOS.Workflow.Enumeration;

namespace Kingdee.BOS.Workflow.Interface
{
    /// <summary>
    /// 流程流转条件对象
    /// </summary>
    public interface ICustomizeCondition : ICloneable
    {
        /// <summary>
        /// 左括号
        /// </summary>
        String LeftBracket { set; get; }

        /// <summary>
        /// 右括号
        /// </summary>
        String RightBracket { set; get; }

        /// <summary>
        /// 逻辑关系符号
        /// </summary>
        ConditionLogic Logic { set; get; }

        /// <summary>
        /// 控件Key或者函数Key
        /// </summary>
        String ConditionKey { set; get; }

        /// <summary>
        /// 控件名称或者函数名称
        /// </summary>
        String ConditionName { set; get; }
    }
}

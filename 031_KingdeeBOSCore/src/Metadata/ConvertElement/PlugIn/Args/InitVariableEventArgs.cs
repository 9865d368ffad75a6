/*
 * Gives handlers the context, the conversion rule, and the source and target business info before
 * target records are produced. All four come from the constructor and have private setters, so
 * handlers can read or mutate these objects but cannot swap them.
 */
using System;
using Kingdee.BOS.Core.Metadata;
using Kingdee.BOS.Core.Metadata.ConvertElement;
using Kingdee.BOS.Core.Metadata.ConvertElement.ServiceArgs;
using Kingdee.BOS.Orm.DataEntity;

namespace Kingdee.BOS.Core.Metadata.ConvertElement.PlugIn.Args
{
    /// <summary>
    /// 生成下游单据前初始化变量参数
    /// </summary>
    public class InitVariableEventArgs : EventArgs
    {
        /// <summary>
        /// No argument is null-checked; a null rule or business info is passed on to handlers as
        /// is.
        /// </summary>
        public InitVariableEventArgs(Context context, ConvertRuleElement rule, BusinessInfo sourceBusinessInfo, BusinessInfo targetBusinessInfo)
        {
            this.Context = context;
            this.Rule = rule;
            this.SourceBusinessInfo = sourceBusinessInfo;
            this.TargetBusinessInfo = targetBusinessInfo;
        }

        /// <summary>
        /// Context
        /// </summary>
        public Context Context { get; private set; }

        /// <summary>
        /// 转换规则
        /// </summary>
        public ConvertRuleElement Rule { get; private set; }

        /// <summary>
        /// 来源业务对象
        /// </summary>
        public BusinessInfo SourceBusinessInfo { get; private set; }

        /// <summary>
        /// 目的业务对象
        /// </summary>
        public BusinessInfo TargetBusinessInfo { get; private set; }
        
    }
}

/*
 * Carries state-tracking context to the hooks before the high-limit check and the automatic
 * row-close check, BeforeCheckHighLimit and BeforeCheckAutoClose, which take this type. The five
 * context values come through the constructor with private setters. SourceEntitySet is not a
 * parameter and stays null until assigned. IsCancelCheck is the flag a handler sets.
 */
using System;
using Kingdee.BOS.Core.Metadata;
using Kingdee.BOS.Core.Metadata.EntityElement;
using Kingdee.BOS.Core.Metadata.StateTracker;

namespace Kingdee.BOS.Core.Bill.PlugIn.WriteBackArgs
{
    /// <summary>
    /// 关闭行/限制检查之前取值事件参数
    /// </summary>
    public class BeforeCanWritebackCheckEventArgs : EventArgs
    {
        /// <summary>
        /// 构造函数
        /// </summary>
        public BeforeCanWritebackCheckEventArgs(Context context, BusinessInfo sourceBusinessInfo, BusinessStateElement sourceState, BusinessStateElement targetState, StateTrackerElement stateTrackerSchema)
        {
            this.Context = context;
            this.SourceBusinessInfo = sourceBusinessInfo;
            this.SourceState = sourceState;
            this.TargetState = targetState;
            this.StateTrackerSchema = stateTrackerSchema;
            // Explicitly false at the start; only a handler's assignment turns it on.
            this.IsCancelCheck = false;
        }

        /// <summary>
        /// 来源业务实体元素
        /// </summary>
        public ExtendedDataEntitySet SourceEntitySet { get; set; }

        /// <summary>
        /// 是否跳过校验,带出了引用数据，使用该数据覆盖原始数据进行下游引用
        /// </summary>
        public bool IsCancelCheck { get; set; }
        
        /// <summary>
        /// 用户上下文
        /// </summary>
        public Context Context { get; private set; }

        /// <summary>
        /// 来源单据模型元数据
        /// </summary>
        public BusinessInfo SourceBusinessInfo { get; private set; }
        /// <summary>
        /// 来源状态元素
        /// </summary>
        public BusinessStateElement SourceState { get; private set; }
        /// <summary>
        /// 目标状态元素
        /// </summary>
        public BusinessStateElement TargetState { get; private set; }
        /// <summary>
        /// 状态跟踪器方案元素
        /// </summary>
        public StateTrackerElement StateTrackerSchema { get; private set; }
    }
}

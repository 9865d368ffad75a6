/*
 * Carries the source entity set and the state-tracking context to the hook that runs before
 * writing back to source bills, where a handler can set aside fields that don't qualify. It
 * repeats the five context values of AbstractWritebackEventArgs instead of deriving from it, all
 * with private setters. SourceEntitySet keeps a public setter, so a handler may assign a different
 * set to this property.
 */
using System;
using Kingdee.BOS.Core.Metadata;
using Kingdee.BOS.Core.Metadata.EntityElement;
using Kingdee.BOS.Core.Metadata.FieldElement;
using Kingdee.BOS.Core.Metadata.StateTracker;

namespace Kingdee.BOS.Core.Bill.PlugIn.WriteBackArgs
{
    /// <summary>
    /// 写回源单据前自定义不满足写回的字段
    /// </summary>
    public class AfterConvertLinkWritebackEventArgs : EventArgs
    {
        /// <summary>
        /// 初始化
        /// </summary>
        public AfterConvertLinkWritebackEventArgs(ExtendedDataEntitySet sourceEntitySet, Context context, BusinessInfo sourceBusinessInfo, BusinessStateElement sourceState, BusinessStateElement targetState,StateTrackerElement stateTrackerSchema)
        {
            this.SourceEntitySet = sourceEntitySet;
            this.Context = context;
            this.SourceBusinessInfo = sourceBusinessInfo;
            this.SourceState = sourceState;
            this.TargetState = targetState;
            this.StateTrackerSchema=stateTrackerSchema;
        }
        
        /// <summary>
        /// 来源业务实体元素
        /// </summary>
        public ExtendedDataEntitySet SourceEntitySet { get; set; }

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

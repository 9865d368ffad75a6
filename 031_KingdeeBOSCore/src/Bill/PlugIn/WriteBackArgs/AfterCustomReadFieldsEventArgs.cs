/*
 * Carries the list of fields to read and the state-tracking context to the hook that runs before
 * writing back to source bills. The five context values come through the constructor with private
 * setters and are not inherited from AbstractWritebackEventArgs. LstDataFields has a public
 * setter, so a handler can add to the list or assign a new one.
 */
using System;
using System.Collections.Generic;
using Kingdee.BOS.Core.Metadata;
using Kingdee.BOS.Core.Metadata.EntityElement;
using Kingdee.BOS.Core.Metadata.FieldElement;
using Kingdee.BOS.Core.Metadata.StateTracker;

namespace Kingdee.BOS.Core.Bill.PlugIn.WriteBackArgs
{
    /// <summary>
    /// 写回源单据之前自定义要读取的字段
    /// </summary>
    public class AfterCustomReadFieldsEventArgs : EventArgs
    {
        /// <summary>
        /// 初始化
        /// </summary>
        public AfterCustomReadFieldsEventArgs(List<Field> lstDataFields, Context context, BusinessInfo sourceBusinessInfo, BusinessStateElement sourceState, BusinessStateElement targetState,StateTrackerElement stateTrackerSchema)
        {
            // List<Field> is a reference type and the property stores the caller's list, so fields
            // a handler adds are visible to whoever holds that list, unless the handler assigns a
            // new list to the property.
            this.LstDataFields = lstDataFields;
            this.Context = context;
            this.SourceBusinessInfo = sourceBusinessInfo;
            this.SourceState = sourceState;
            this.TargetState = targetState;
            this.StateTrackerSchema=stateTrackerSchema;
        }

        /// <summary>
        /// 需要内扩的字段集合
        /// </summary>
        public List<Field> LstDataFields { get; set; }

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

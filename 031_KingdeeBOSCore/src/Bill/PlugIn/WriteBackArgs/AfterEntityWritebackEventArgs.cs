/*
 * Carries one extended source data entity and the state-tracking context to the hooks that run
 * after writeback quantities are handled following the high-limit check, unit conversion or source
 * row closing. The five context values have private setters. ExtendedData and SourceEntitySet have
 * public setters, so handlers can replace either one.
 */
using Kingdee.BOS.Core.Metadata;
using Kingdee.BOS.Core.Metadata.StateTracker;
using Kingdee.BOS.Core.Metadata.EntityElement;
using System;

namespace Kingdee.BOS.Core.Bill.PlugIn.WriteBackArgs
{
    /// <summary>
    /// 业务取值高级限制检查后数量处理之后/换算后数量处理之后/行关闭后根据状态处理写回上游的数量之后回调事件参数
    /// </summary>
    public class AfterEntityWritebackEventArgs : EventArgs
    {
        /// <summary>
        /// SourceEntitySet is not among the parameters, so it stays null until something assigns it
        /// through its public setter.
        /// </summary>
        public AfterEntityWritebackEventArgs(ExtendedDataEntity extData, Context context, BusinessInfo sourceBusinessInfo, BusinessStateElement sourceState, BusinessStateElement targetState, StateTrackerElement stateTrackerSchema)
        {
            this.ExtendedData = extData;
            this.Context = context;
            this.SourceBusinessInfo = sourceBusinessInfo;
            this.SourceState = sourceState;
            this.TargetState = targetState;
            this.StateTrackerSchema = stateTrackerSchema;
        }

        /// <summary>
        /// 来源业务实体元素
        /// </summary>
        public ExtendedDataEntitySet SourceEntitySet { get; set; }
        /// <summary>
        /// 扩展源单业务对象数据
        /// </summary>
        public ExtendedDataEntity ExtendedData { get; set; }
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

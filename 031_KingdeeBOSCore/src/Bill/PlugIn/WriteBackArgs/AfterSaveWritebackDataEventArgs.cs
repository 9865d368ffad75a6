/*
 * Carries the source entity set after writeback data is saved, on top of the shared context
 * inherited from AbstractWritebackEventArgs.
 */
using Kingdee.BOS.Core.Metadata;
using Kingdee.BOS.Core.Metadata.EntityElement;
using Kingdee.BOS.Core.Metadata.StateTracker;

namespace Kingdee.BOS.Core.Bill.PlugIn.WriteBackArgs
{
    /// <summary>
    /// 保存写回数据之后回调事件参数
    /// </summary>
    public class AfterSaveWritebackDataEventArgs : AbstractWritebackEventArgs
    {
        /// <summary>
        /// 初始化<see cref="AfterSaveWritebackDataEventArgs"/>类实例
        /// </summary>
        public AfterSaveWritebackDataEventArgs(ExtendedDataEntitySet extData ,Context ctx, BusinessInfo sourceBusinessInfo, BusinessStateElement sourceState, BusinessStateElement targetState, StateTrackerElement stateTrackerSchema) : base(ctx, sourceBusinessInfo, sourceState, targetState, stateTrackerSchema)
        {
            // Set after the base constructor has stored the five context values; a handler may
            // replace it through the public setter.
            this.SourceEntitySet = extData;
        }

        /// <summary>
        /// 来源业务实体元素
        /// </summary>
        public ExtendedDataEntitySet SourceEntitySet { get; set; }
    }
}

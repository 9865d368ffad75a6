/*
 * Carries both source and target bill metadata, the bill tracker element and the user context to
 * the BeforeWriteback hook of AbstractStateTrackerPlugIn. The four values have private setters and
 * come only through the constructor. IsCancel is the one member a handler can change.
 */
using System;
using Kingdee.BOS.Core.Metadata;
using Kingdee.BOS.Core.Metadata.StateTracker;

namespace Kingdee.BOS.Core.Bill.PlugIn.WriteBackArgs
{
    /// <summary>
    /// 状态跟踪之前回调事件参数
    /// </summary>
    public class WriteBackEventArgs : EventArgs
    {
        /// <summary>
        /// 得到<see cref="WriteBackEventArgs"/>类的一个新实例
        /// </summary>
        /// <param name="context">用户上下文</param>
        /// <param name="sourceBusinessInfo">源单模型元数据</param>
        /// <param name="targetBusinessInfo">目标单模型元数据</param>
        /// <param name="billTracker">单据状态跟踪器</param>
        public WriteBackEventArgs(Context context, BusinessInfo sourceBusinessInfo, BusinessInfo targetBusinessInfo, BillTrackerElement billTracker)
        {
            this.Context = context;
            this.SourceBusinessInfo = sourceBusinessInfo;
            this.TargetBusinessInfo = targetBusinessInfo;
            this.BillTracker = billTracker;
            // Starts false; a handler sets it to true to ask for the writeback to be cancelled.
            this.IsCancel = false;
        }

        /// <summary>
        /// 是否取消
        /// </summary>
        public bool IsCancel { get; set; }

        #region 属性

        /// <summary>
        /// 用户上下文(上下文中有商户号)
        /// </summary>
        public Context Context { get; private set; }
        /// <summary>
        /// 源单单据模型元数据
        /// </summary>
        public BusinessInfo SourceBusinessInfo { get; private set; }
        /// <summary>
        /// 目标单据模型元数据
        /// </summary>
        public BusinessInfo TargetBusinessInfo { get; private set; }
        /// <summary>
        /// 单据状态跟踪器
        /// </summary>
        public BillTrackerElement BillTracker { get; private set; }
        #endregion // 属性
    }
}

/*
 * Carries one bill data object with its metadata, the bill tracker element and the user context to
 * the hook that runs before an articulation row is created. Both AbstractBillServicePlugIn and
 * AbstractStateTrackerPlugIn declare a hook that takes it. The four values have private setters
 * and come only through the constructor, and IsCancel is the one writable member.
 */
using System;
using Kingdee.BOS.Core.Metadata;
using Kingdee.BOS.Core.Metadata.StateTracker;
using Kingdee.BOS.Orm.DataEntity;

namespace Kingdee.BOS.Core.Bill.PlugIn.WriteBackArgs
{
    /// <summary>
    /// 创建状态关联数据之前回调事件参数
    /// </summary>
    public class BeforeCreateArticulationRowEventArgs : EventArgs
    {
        /// <summary>
        /// 得到<see cref="BeforeCreateArticulationRowEventArgs"/>类的一个新实例
        /// </summary>
        /// <param name="context">用户上下文</param>
        /// <param name="BillBusinessInfo">单据模型元数据</param>
        /// <param name="entityData">动态实体数据包</param>
        /// <param name="billTracker">单据状态跟踪器</param>
        public BeforeCreateArticulationRowEventArgs(Context context, BusinessInfo BillBusinessInfo, DynamicObject entityData, BillTrackerElement billTracker)
        {
            this.Context = context;
            this.BillBusinessInfo = BillBusinessInfo;
            this.EntityData = entityData;
            this.BillTracker = billTracker;
            // Starts false; a handler sets it to true to ask for the creation to be cancelled.
            this.IsCancel = false;
        }

        /// <summary>
        /// 取消
        /// </summary>
        public bool IsCancel { get; set; }

        #region 属性

        /// <summary>
        /// 用户上下文(上下文中有商户号)
        /// </summary>
        public Context Context { get; private set; }
        /// <summary>
        /// 单据模型元数据
        /// </summary>
        public BusinessInfo BillBusinessInfo { get; private set; }
        /// <summary>
        /// 单据数据
        /// </summary>
        public DynamicObject EntityData { get; private set; }
        /// <summary>
        /// 单据状态跟踪器
        /// </summary>
        public BillTrackerElement BillTracker { get; private set; }


        #endregion // 属性
    }
}

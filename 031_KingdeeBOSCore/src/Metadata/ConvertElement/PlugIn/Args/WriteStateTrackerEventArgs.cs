/*
 * Hands a bill's data and business info to handlers during write-back state tracking; every
 * member, context included, has a public setter.
 */
using System;
using Kingdee.BOS.Core.Metadata.ConvertElement;
using Kingdee.BOS.Core.Metadata.ConvertElement.ServiceArgs;
using Kingdee.BOS.Orm.DataEntity;

namespace Kingdee.BOS.Core.Metadata.ConvertElement.PlugIn.Args
{
    /// <summary>
    /// 反写状态跟踪事件参数
    /// </summary>
    public class WriteStateTrackerEventArgs : EventArgs
    {
        /// <summary>
        /// Context, data and business info are stored by reference without null checks; Cancel is
        /// not set here and so starts false.
        /// </summary>
        public WriteStateTrackerEventArgs(Context context, DynamicObject billData, BusinessInfo billBusinessInfo)
        {
            this.Context = context;
            this.BillData = billData;
            this.BillBusinessInfo = billBusinessInfo;
        }

        /// <summary>
        /// Context
        /// </summary>
        public Context Context { get; set; }

        /// <summary>
        /// 设置为true可以取消后续操作
        /// </summary>
        public bool Cancel { get; set; }

        /// <summary>
        /// 单据数据
        /// </summary>
        public DynamicObject BillData { get; set; }

        /// <summary>
        /// 单据业务信息
        /// </summary>
        public BusinessInfo BillBusinessInfo { get; set; }
    }
}

using System;
using Kingdee.BOS.Core.Metadata.EntityElement;
using Kingdee.BOS.Orm.DataEntity;

namespace Kingdee.BOS.Core.BusinessFlow.PlugIn.Args
{
    /// <summary>
    /// BeforeCreateArticulationRow事件参数
    /// </summary>
    public class BeforeCreateArticulationRowEventArgs
    {
        /// <summary>
        /// 当前单据体
        /// </summary>
        public Entity Entity { get; set; }

        /// <summary>
        /// 连查的ActiveRow
        /// </summary>
        public DynamicObject ActiveRow { get; set; }

        /// <summary>
        /// 是否取消连接
        /// </summary>
        public Boolean Cancel { get; set; }

        /// <summary>
        /// 是否取消重新分摊金额
        /// </summary>
        public Boolean CancelReDistributeAmount { get; set; }
    }
}

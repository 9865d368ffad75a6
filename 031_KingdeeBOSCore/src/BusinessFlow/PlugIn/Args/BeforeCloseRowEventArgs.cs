using System;
using Kingdee.BOS.Core.Metadata.EntityElement;
using Kingdee.BOS.Core.Metadata.FieldElement;
using Kingdee.BOS.Orm.DataEntity;

namespace Kingdee.BOS.Core.BusinessFlow.PlugIn.Args
{
    /// <summary>
    /// BeforeCloseRow事件参数
    /// </summary>
    public class BeforeCloseRowEventArgs : WriteBackLogicEventArgs
    {
        /// <summary>
        /// 源单的关闭单据体字段
        /// </summary>
        public Field SourceCloseField { get; set; }

        /// <summary>
        /// 是否取消本次关闭
        /// </summary>
        public Boolean Cancel { get; set; }
    }
}

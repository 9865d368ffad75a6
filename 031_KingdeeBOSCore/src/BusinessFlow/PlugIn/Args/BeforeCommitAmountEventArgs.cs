using System;
using Kingdee.BOS.Core.Metadata.EntityElement;
using Kingdee.BOS.Core.Metadata.FieldElement;
using Kingdee.BOS.Orm.DataEntity;

namespace Kingdee.BOS.Core.BusinessFlow.PlugIn.Args
{
    /// <summary>
    /// BeforeCommitAmount事件参数
    /// </summary>
    public class BeforeCommitAmountEventArgs : WriteBackLogicEventArgs
    {
        /// <summary>
        /// 源单的数量字段
        /// </summary>
        public Field SourceCommitField { get; set; }

        /// <summary>
        /// 是否取消本次数量检查
        /// </summary>
        public Boolean Cancel { get; set; }
    }
}

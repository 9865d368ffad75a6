using Kingdee.BOS.Core.Metadata.EntityElement;
using Kingdee.BOS.Core.Metadata.FieldElement;
using Kingdee.BOS.Orm.DataEntity;

namespace Kingdee.BOS.Core.BusinessFlow.PlugIn.Args
{
    /// <summary>
    /// AfterCommitAmount事件参数
    /// </summary>
    public class AfterCommitAmountEventArgs : WriteBackLogicEventArgs
    {
        /// <summary>
        /// 源单的数量字段
        /// </summary>
        public Field SourceCommitField { get; set; }

        /// <summary>
        /// 当前回写的源单行
        /// </summary>
        public object WriteBackSourceRow { get; set; }
    }
}

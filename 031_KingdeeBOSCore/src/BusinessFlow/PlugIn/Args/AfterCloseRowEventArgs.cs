using Kingdee.BOS.Core.Metadata.EntityElement;
using Kingdee.BOS.Core.Metadata.FieldElement;
using Kingdee.BOS.Orm.DataEntity;

namespace Kingdee.BOS.Core.BusinessFlow.PlugIn.Args
{
    /// <summary>
    /// AfterCloseRow事件参数
    /// </summary>
    public class AfterCloseRowEventArgs : WriteBackLogicEventArgs
    {
        /// <summary>
        /// 源单的关闭单据体字段
        /// </summary>
        public Field SourceCloseField { get; set; }

        /// <summary>
        /// 回写后的单据体关闭字段状态
        /// </summary>
        public string EntryCloseFieldStatus { get; set; }

        /// <summary>
        /// 回写后的单据头关闭字段状态
        /// </summary>
        public string BillCloseFieldStatus { get; set; }

        /// <summary>
        /// 回写前的单据体关闭字段状态
        /// </summary>
        public string EntryOldCloseFieldStatus { get; set; }

        /// <summary>
        /// 回写前的单据头关闭字段状态
        /// </summary>
        public string BillOldCloseFieldStatus { get; set; }
    }
}

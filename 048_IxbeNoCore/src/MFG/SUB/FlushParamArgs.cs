using Kingdee.BOS;
using Kingdee.BOS.Core;
using Kingdee.BOS.Core.List;
using Kingdee.BOS.Orm;
using Kingdee.BOS.Orm.DataEntity;
using IxbeNo.Core.MFG.PRD.BackFlush;
using System.Collections.Generic;

namespace IxbeNo.Core.MFG.SUB
{
    /// <summary>
    /// Arguments passed through the backflush steps. They carry the context, the source entries and
    /// selection, the quantities to backflush, and the target entity set that the step fills.
    /// </summary>
    public class FlushParamArgs
    {
        /// <summary>
        /// 上下文信息
        /// </summary>
        public Context ctx { get; set; }

        /// <summary>
        /// 源单据分录集合
        /// </summary>
        public DynamicObjectCollection SourceEntity { get; set; }

        /// <summary>
        /// 业务流程 源单单据体
        /// </summary>
        public DynamicObject BizSrcData { get; set; }

        /// <summary>
        /// 选择行
        /// </summary>
        public List<ListSelectedRow> BizSelRows { get; set; }

        /// <summary>
        /// 倒冲数据集
        /// </summary>
        public List<DynamicObject> FlushQty { get; set; }

        /// <summary>
        /// 需要倒冲数据集
        /// </summary>
        public List<FlushItem> needFlushQty { get; set; }

                
        /// <summary>
        /// 返回数据集
        /// </summary>
        public ExtendedDataEntitySet TargetEntity { get; set; }

        /// <summary>
        /// 操作参数
        /// </summary>
        public OperateOption Option { get; set; }

        /// <summary>
        /// 分录行集合
        /// </summary>
        public DynamicObjectCollection pickEntrys { get; set; }

    }
}

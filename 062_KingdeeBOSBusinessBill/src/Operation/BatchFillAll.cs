/*
 * Batch fill variant that fills every row in the grid except the base row, including rows above
 * it, and ignores the gaps in a multi-row selection.
 */
using System.ComponentModel;
using Kingdee.BOS;
using Kingdee.BOS.Core.DynamicForm;
using Kingdee.BOS.Core.DynamicForm.PlugIn.Args;
using Kingdee.BOS.Core.Metadata;
using Kingdee.BOS.Core.Metadata.EntityElement;
using Kingdee.BOS.Core.Metadata.FieldElement;
using Kingdee.BOS.Core.Util;
using Kingdee.BOS.KDThread;
using Kingdee.BOS.Log;
using Kingdee.BOS.Orm.DataEntity;
using Kingdee.BOS.Resource;
using Kingdee.BOS.ServiceHelper;
using Kingdee.BOS.Util;

namespace Kingdee.BOS.Business.Bill.Operation
{       
	/// <summary>
    /// 全部批量填充（当前参数字段以上的部分也填充）
    /// </summary>
    [Description("全部批量填充（指定参数字段以上的记录也填充）"), HotUpdate]
    public class BatchFillAll : BatchFill
    {
        public override IFormOperation GetNewInstance()
        {
            return new BatchFillAll();
        }

        /// <summary>
        /// Lets rows above the base row be filled too.
        /// </summary>
        protected override bool IsBatchFillAfterBaseRowIndexDisabled()
        {
            return true;
        }

        /// <summary>
        /// Turns off selection stepping, so every row is visited.
        /// </summary>
        protected override bool IsSelectBatchFillDisabled()
        {
            return true;
        }
    }
}

/*
 * Runs a list print preview over the selected rows. The constructor passes
 * PrintOperationType.Preview and two true flags to AbstractListPrintOperation, which holds all of
 * the preview behavior, so this class only fixes the mode.
 */
using Kingdee.BOS.Util;
using Kingdee.BOS.Resource;
using Kingdee.BOS.Core;
using Kingdee.BOS.Core.DynamicForm;
using Kingdee.BOS.Core.DynamicForm.PlugIn.Args;
using Kingdee.BOS.Core.Interaction;
using Kingdee.BOS.Core.Const;
using Kingdee.BOS.Core.Metadata.FieldElement;
using Kingdee.BOS.Orm.DataEntity;
using Kingdee.BOS.Core.Validation;
using Kingdee.BOS.Core.Report;
using Kingdee.BOS.Core.List;
using Kingdee.BOS.Core.Bill;
using Kingdee.BOS.Core.Metadata;
using Kingdee.BOS.Core.Metadata.EntityElement;
using Kingdee.BOS.Core.Permission;
using Kingdee.BOS.ServiceHelper;
using Kingdee.BOS.Orm;
using Kingdee.BOS.Core.SqlBuilder;

namespace Kingdee.BOS.Business.Bill.Operation
{
    /// <summary>
    /// 批量-选中行打印预览
    /// </summary>
    public class BatchSelectedEntityPreview : AbstractListPrintOperation
    {
        /// <summary>
        /// 构造函数
        /// </summary>
        public BatchSelectedEntityPreview()
            : base(PrintOperationType.Preview, true, true)
        {
        }

        /// <summary>
        /// Each call builds a new object with the same Preview settings, so no instance state
        /// carries over between runs.
        /// </summary>
        public override IFormOperation GetNewInstance()
        {
            return new BatchSelectedEntityPreview();
        }
    }
}

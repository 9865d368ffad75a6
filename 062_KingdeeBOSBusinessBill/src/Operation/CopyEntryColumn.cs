/*
 * Passes the focused cell of the entry grid named by OperationObjectKey to the model's
 * CopyEntryColumn. The grid supplies both the focused row index and the focused field key. The
 * operation reports success without checking what the model call did.
 */
using Kingdee.BOS;
using Kingdee.BOS.Resource;
using Kingdee.BOS.Util;
using Kingdee.BOS.Core.DynamicForm;
using Kingdee.BOS.Core.Metadata.EntityElement;
using Kingdee.BOS.Core.Metadata.FieldElement;
using Kingdee.BOS.Core.Interaction;
using Kingdee.BOS.Core.Metadata;
using Kingdee.BOS.Orm.DataEntity;
using Kingdee.BOS.Core.Metadata.FormElement;
using Kingdee.BOS.Log;
using Kingdee.BOS.Core.DynamicForm.Operation;
using Kingdee.BOS.Core.DynamicForm.PlugIn;
using Kingdee.BOS.Core.DynamicForm.PlugIn.Args;
using Kingdee.BOS.Business.Bill.Utils;
using Kingdee.BOS.ServiceHelper;
using Kingdee.BOS.Core.Enums;
using Kingdee.BOS.Core.DynamicForm.PlugIn.ControlModel;

namespace Kingdee.BOS.Business.Bill.Operation
{
    /// <summary>
    /// 复制分录列工具类
    /// </summary>
    [System.ComponentModel.Description("复制列(剪贴板)工具")]
    public class CopyEntryColumn : AbstractEntryOperation
    {
        public override IFormOperation GetNewInstance()
        {
            return new CopyEntryColumn();
        }

        protected override bool ExecuteOperation()
        {
            // Row and field are read from the same grid control just before the model call, so
            // together they identify one cell.
            int iFouccsRowIndex = this.View.GetControl<EntryGrid>(this.OperationObjectKey).GetFocusRowIndex();
            string sCopyColumnKey = this.View.GetControl<EntryGrid>(this.OperationObjectKey).GetFocusField();
            this.View.Model.CopyEntryColumn(this.OperationObjectKey, iFouccsRowIndex, sCopyColumnKey);
            return true;
        }
    }

}

// MFGBaseDataHelperUtil members 078 calls (its cascade and exception-message adjustments, master plan approval, simulated
// MRP): the server-side bill views those actions fill and save through, opened as the platform's import bill view
// (Kingdee.BOS.Web, resolved by name as 010/058/062 open it) with the form's plug-ins.
using System;
using Kingdee.BOS;
using Kingdee.BOS.Core;
using Kingdee.BOS.Core.Bill;
using Kingdee.BOS.Core.DynamicForm;
using Kingdee.BOS.Core.Metadata;
using Kingdee.BOS.Core.Metadata.FormElement;

namespace IxbeNo.MFG.App
{
    public static partial class MFGBaseDataHelperUtil
    {
        /// <summary>A server-side view of the bill form holding a new bill (its model's DataObject).</summary>
        public static IDynamicFormView CreateBillAddNewView(Context ctx, FormMetadata billMeta)
        {
            return CreateBillView(ctx, billMeta, null, OperationStatus.ADDNEW);
        }

        /// <summary>
        /// A server-side view of the bill form with the bill pkValue loaded: for editing when isEdit (the callers pass true and
        /// save what they change), else for viewing.
        /// </summary>
        public static IDynamicFormView CreateBillEditView(Context ctx, FormMetadata billMeta, object pkValue, bool isEdit)
        {
            return CreateBillView(ctx, billMeta, pkValue, isEdit ? OperationStatus.EDIT : OperationStatus.VIEW);
        }

        private static IDynamicFormView CreateBillView(Context ctx, FormMetadata billMeta, object pkValue, OperationStatus status)
        {
            Form form = billMeta.BusinessInfo.GetForm();
            BillOpenParameter openParam = new BillOpenParameter(form.Id, billMeta.GetLayoutInfo().Id);
            openParam.Context = ctx;
            openParam.ServiceName = form.ForgaldeRoName;
            openParam.PageId = Guid.NewGuid().ToString();
            openParam.FormMetaData = billMeta;
            openParam.Status = status;
            openParam.PkValue = pkValue;
            openParam.CreateFrom = CreateFrom.Default;
            openParam.SetCustomParameter(FormConst.PlugIns, form.CreateFormPlugIns());
            Type type = Type.GetType("Kingdee.BOS.Web.Import.ImportBillView,Kingdee.BOS.Web", true);
            IDynamicFormViewService view = (IDynamicFormViewService)Activator.CreateInstance(type);
            view.Initialize(openParam, form.GetForgaldeRoProvider(false));
            return view as IDynamicFormView;
        }
    }
}

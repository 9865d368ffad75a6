/*
 * Opens the allocation network-control list for the current form after an optional
 * function-permission check. ExecuteOperation reads the view's form and stops with an error
 * message when the operation has a permission item and FuncPermissionAuth fails. Otherwise
 * DoOperation shows the ORG_AllocationNetworkCtrl list modally under the current page, with the
 * form id passed as BaseDataFormId.
 */
using Kingdee.BOS.Core.DynamicForm;
using Kingdee.BOS.Core.DynamicForm.PlugIn.Args;
using Kingdee.BOS.Core.Metadata;
using Kingdee.BOS.Core.Metadata.FormElement;
using Kingdee.BOS.Resource;
using Kingdee.BOS.Orm;
using Kingdee.BOS.Orm.DataEntity;
using Kingdee.BOS.Core.Metadata.FieldElement;
using Kingdee.BOS.Orm.Metadata.DataEntity;
using Kingdee.BOS.Core.List;
using Kingdee.BOS.ServiceHelper;
using Kingdee.BOS.Core.NetworkCtrl;
using Kingdee.BOS.Core;
using Kingdee.BOS.Util;
using Kingdee.BOS.ServiceHelper.FileServer;
using Kingdee.BOS.Core.Objects.Attachment;
using Kingdee.BOS.Core.Log;

namespace Kingdee.BOS.Business.Bill.Operation
{
    public class AllocateNetCtlViewOperation : AbstractDynamicFormOperation
    {
        protected override IOperationResult ExecuteOperation()
        {
            var businessInfo = View.BillBusinessInfo;

            var form = businessInfo.GetForm();
            var formId = (string)form.Id;

            var baseTypeId = OrganizationServiceHelper.GetBaseDataType(View.Context, formId);
            var formName = ((dynamic)form.Name).ToString();

            // The permission check runs only when the operation carries a permission item; with
            // none configured, every user reaches the list.
            if (!base.FormOperation.PermissionItemId.IsEmpty())
            {
                if (!this.FuncPermissionAuth("", true, "", true))
                {
                    var message = ResManager.LoadKDString("无【{0}】分配操作权限", "00231853000037537", SubSystemType.BOS);
                    var alertMessage = string.Format(message, formName);
                    View.ShowErrMessage(alertMessage);
                    // Returning null instead of a result ends the operation after the message, so
                    // no list is opened.
                    return null;
                }
            }

            return DoOperation();
        }

        private IOperationResult DoOperation()
        {
            var result = new OperationResult();

            var args = new ListShowParameter
            {
                ParentPageId = View.PageId,
                FormId = "ORG_AllocationNetworkCtrl",
                OpenStyle = { ShowType = ShowType.Modal },
                PermissionItemId = FormOperation.PermissionItemId
            };

            // The id is read again from BillBusinessInfo, so it is the same form id
            // ExecuteOperation computed.
            args.CustomParams.Add("BaseDataFormId", this.View.BillBusinessInfo.GetForm().Id);
            this.View.ShowForm(args);

            // An empty OperationResult is returned as soon as ShowForm has been called, before the
            // opened list produces anything.
            return result;
        }

        public override IFormOperation GetNewInstance()
        {
            return new AllocateNetCtlViewOperation();
        }
    }
}

/*
 * Guards the upgrade to versioned allocation for a base-data form and, when every guard passes,
 * opens the ORG_AllocateVerUpgrade form for it. ExecuteOperation tests five things in order: the
 * form's element type, the base-data type together with multi-organization mode, whether versioned
 * allocation is enabled, the function permission, and whether a transfer-to-version task is still
 * pending. The first test that fails shows its message and returns null. DoOperation then opens
 * the form under the current page, with the form id as BaseDataFormId.
 */
using Kingdee.BOS.Core.DynamicForm;
using Kingdee.BOS.Core.DynamicForm.PlugIn.Args;
using Kingdee.BOS.Core.Metadata;
using Kingdee.BOS.Core.Metadata.FormElement;
using Kingdee.BOS.Resource;
using Kingdee.BOS.Core.Log;
using Kingdee.BOS.Util;
using Kingdee.BOS.ServiceHelper.BaseService;
using Kingdee.BOS.ServiceHelper;

namespace Kingdee.BOS.Business.Bill.Operation
{
    public class AllocateVerUpOperation : AbstractDynamicFormOperation
    {
        protected override IOperationResult ExecuteOperation()
        {
            BusinessInfo businessInfo = this.View.BillBusinessInfo;

            Form form = businessInfo.GetForm();
            string formId = form.Id;
            int baseTypeId = OrganizationServiceHelper.GetBaseDataType(this.View.Context, formId);
            string formName = ((dynamic)form.Name).ToString();

            // Only forms whose element type is 400 go on; any other type stops here with a message
            // naming the form.
            if (form.ElementType != 400)
            {
                string alertMessage = string.Format(ResManager.LoadKDString("【{0}】非基础资料类型单据，无需升级分配版本服务！", "00231853000009092", SubSystemType.BOS, new object[0]), formName);
                View.ShowErrMessage(alertMessage);
                return null;
            }

            // Both conditions must hold: a base-data type of 2 and a multi-organization context.
            // Failing either one stops the operation.
            if (baseTypeId != 2 || !this.View.Context.IsMultiOrg)
            {
                string alertMessage = ResManager.LoadKDString("未启用多组织，或基础资料非分配类型，无需升级分配版本服务！", "00231853000009093", SubSystemType.BOS);
                View.ShowErrMessage(alertMessage);
                return null;
            }
            if (!AllocationSettingServiceHelper.IsEnabledVerAllocation(View.Context))
            {
                string alertMessage = ResManager.LoadKDString("未启用新版本分配服务，无需升级分配版本服务！", "00231853000009094", SubSystemType.BOS);
                View.ShowErrMessage(alertMessage);
                return null;
            }
            // The permission check is skipped when the operation has no permission item
            // configured.
            if (!base.FormOperation.PermissionItemId.IsEmpty())
            {
                if (!this.FuncPermissionAuth("", true, "", true))
                {
                    var message = ResManager.LoadKDString("无【{0}】分配操作权限", "00231853000037537", SubSystemType.BOS);
                    var alertMessage = string.Format(message, formName);
                    View.ShowErrMessage(alertMessage);
                    return null;
                }
            }
            // This service is queried only after the setting and permission checks have passed. A
            // pending task for this form id blocks opening the upgrade form again.
            if (AllocatedDataVerServiceHelper.IsExistsTransferToVerTask(View.Context, form.Id))
            {
                string alertMessage = string.Format(ResManager.LoadKDString("基础资料【{0}】上一个分配版本迁移任务未完成，请稍后再试！", "00231853000009096", SubSystemType.BOS, new object[0]), formName);
                View.ShowErrMessage(alertMessage);
                return null;
            }
            return DoOperation();
        }

        private IOperationResult DoOperation()
        {
            var result = new OperationResult();

            // Unlike the network-control list, no ShowType is set here, so the form opens with the
            // parameter's default open style.
            var args = new DynamicFormShowParameter()
            {
                ParentPageId = View.PageId,
                FormId = "ORG_AllocateVerUpgrade",
            };

            args.CustomParams.Add("BaseDataFormId", this.View.BillBusinessInfo.GetForm().Id);
            this.View.ShowForm(args);

            return result;
        }

        public override IFormOperation GetNewInstance()
        {
            return new AllocateVerUpOperation();
        }
    }
}

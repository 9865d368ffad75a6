/*
 * Opens the SEC_USERDATABASEDIRECTAUTH form for the selected records of an allowed form.
 * ExecuteOperation requires a selection when run from a list. It then checks the form id against a
 * semicolon-separated list from the DirectAuthFormId app setting, or against a built-in list of
 * four form ids when the setting is blank. DoListDelete passes the form id and the PassIds, joined
 * with commas, to the opened form.
 */
using Kingdee.BOS.Core.DynamicForm;
using Kingdee.BOS.Core.DynamicForm.PlugIn.Args;
using Kingdee.BOS.Core.Metadata;
using Kingdee.BOS.JSON;
using Kingdee.BOS.ServiceHelper;
using Kingdee.BOS.Resource;
using KdResManager = Kingdee.BOS.Resource.ResManager;
using Kingdee.BOS.Util;
using Kingdee.BOS.Orm.DataEntity;
using Kingdee.BOS.Core.DynamicForm.PlugIn.ControlModel;
using System;
using System.Linq;
using Kingdee.BOS.Core.List;

namespace Kingdee.BOS.Business.Bill.Operation
{
    // Kingdee.BOS.Business.Bill.Operation.DirectAuth
    // 数据直接授权
    public class DirectAuth : AbstractDynamicFormOperation
    {
        protected override IOperationResult ExecuteOperation()
        {
            // Selection checks apply only to list views; from any other view the operation goes
            // straight to the form-id check.
            if (this.View is IListView)
            {
                if (this.ListView.CurrentSelectedRowInfo == null)
                {
                    View.ShowWarnningMessage(KdResManager.LoadKDString("没有选择任何数据，请先选择数据！", "002012030003253", SubSystemType.BOS), "", MessageBoxOptions.OK);
                    return null;
                }

                // Empty PassIds return null without a message, unlike the missing-selection case
                // above.
                if (this.PassIds == null || this.PassIds.Length <= 0)
                {
                    return null;
                }
            }
            var formId = this.View.BillBusinessInfo.GetForm().Id;
            var keys = KDConfiguration.Current.GetAppSettingItemValue("DirectAuthFormId");
            if (keys.IsNullOrEmptyOrWhiteSpace())
            {
                keys = "BD_Customer;BD_Supplier;BD_MATERIAL;BD_STOCK";
            }
            // A blank form id skips this check. Otherwise each entry is compared ignoring case:
            // with the default list, bd_customer passes and BD_Unit is refused.
            if (!formId.IsNullOrEmptyOrWhiteSpace() && !keys.Split(';').ToList().Exists(a => a.EqualsIgnoreCase(formId)))
            {
                View.ShowWarnningMessage(KdResManager.LoadKDString("此单据不支持使用数据直接授权功能！", "00231853000008664", SubSystemType.BOS), "", MessageBoxOptions.OK);
                return null;
            }

            return this.DoListDelete();
        }

        private IOperationResult DoListDelete()
        {
            IOperationResult operationResult = new OperationResult();

            // From a non-list view PassIds is not checked earlier, so null here opens nothing but
            // still returns an empty result.
            if (this.PassIds != null)
            {
                // Each id is converted to a string and joined with a comma separator into the
                // KeyIds parameter.
                var objKeys = this.PassIds.Select(p => p.ToString()).ToArray();
                var showParameter = new DynamicFormShowParameter();
                showParameter.ParentPageId = this.View.PageId;
                showParameter.FormId = "SEC_USERDATABASEDIRECTAUTH";
                showParameter.CustomParams.Add("FormId", this.View.BillBusinessInfo.GetForm().Id);
                showParameter.CustomParams.Add("KeyIds", ListUtils.JoinEx(objKeys, ",", false));
                this.View.ShowForm(showParameter);
            }
            return operationResult;
        }

        public override IFormOperation GetNewInstance()
        {
            return new DirectAuth();
        }
    }
}

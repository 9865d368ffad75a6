/*
 * Opens the import-template settings form for the bill behind a list view. DoAuthPermission wraps
 * an import permission check and shows a notice naming the form when the check fails.
 * ExecuteOperation then opens BOS_ImportTemplateSetting in view status and passes the bill's form
 * id as ParentFormID.
 */
using Kingdee.BOS.Core.DynamicForm;
using Kingdee.BOS.Core.Metadata.FieldElement;
using Kingdee.BOS.Core.Metadata.EntityElement;
using Kingdee.BOS.Core.DynamicForm.Operation;
using Kingdee.BOS.Core.DynamicForm.PlugIn.Args;
using Kingdee.BOS.Core.List;
using Kingdee.BOS.Core.Bill;
using Kingdee.BOS.Core.Const;
using Kingdee.BOS.Core.Validation;
using Kingdee.BOS.ServiceHelper;
using System;
using Kingdee.BOS.Core.Metadata.FormElement;
using Kingdee.BOS.Core.DynamicForm.PlugIn;
using Kingdee.BOS.Core.Permission;
using Kingdee.BOS.Core.Metadata;
using Kingdee.BOS.Orm.Metadata.DataEntity;
using Kingdee.BOS.Orm.DataEntity;
using Kingdee.BOS.DataEntity;
using Kingdee.BOS.Orm;
using Kingdee.BOS.Util;
using Kingdee.BOS.Core;
using Kingdee.BOS.Resource;
using Kingdee.BOS.Core.SystemParameter;

namespace Kingdee.BOS.Business.Bill.Operation
{
    public class ImportTemplateSetting : AbstractDynamicFormOperation
    {
        private const string BOS_ImportTemplateSetting = "BOS_ImportTemplateSetting";
        public override IFormOperation GetNewInstance()
        {
            return new ImportTemplateSetting();
        }

              
        /// <summary>
        /// On failure the user sees a notice with the bill's form name, and false is returned.
        /// DoImportAuthPermission has already written the permission result into result by then.
        /// </summary>
        protected override bool DoAuthPermission(IOperationResult result)
        {
            bool flag = DoImportAuthPermission(result);
            if (!flag)
            {
                View.ShowMessage(string.Format(ResManager.LoadKDString("您没有{0}的引入权限","002012030003403",SubSystemType.BASE), ((IListView)View).BillBusinessInfo.GetForm().Name), MessageBoxType.Notice);
            }
            return flag;
        }

        private bool DoImportAuthPermission(IOperationResult result)
        {
            // An operation with no permission item configured (null, empty or whitespace) is
            // allowed without any check.
            if (string.IsNullOrWhiteSpace(FormOperation.PermissionItemId))
            {
                return true;
            }

            if (!this.FuncPermissionAuth("", true, FormOperation.PermissionItemId))
            {
                // The failed check's details go into result.OperateResult, so the caller can
                // report them.
                result.OperateResult = GetPermissionAuthResult();
                return false;
            }
            return true;
        }

        protected override IOperationResult ExecuteOperation()
        {
            IOperationResult result = new OperationResult();

            SystemParameterShowParameter dialogParam = new SystemParameterShowParameter();
            dialogParam.FormId = BOS_ImportTemplateSetting;
            dialogParam.Status = OperationStatus.VIEW;
            // Each call sets a newly generated Guid as the parent page id.
            dialogParam.ParentPageId = System.Guid.NewGuid().ToString(); //设置父窗体的页面标识

            // 获取列表对应的表单ID
            Form formElement = ((IListView)View).BillBusinessInfo.GetForm();
            string formId = formElement.Id;
            dialogParam.CustomParams.Add("ParentFormID", formId);

            View.ShowForm(dialogParam);
            return result;
        }
    }

}

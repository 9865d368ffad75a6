/*
 * Opens a data-authorization user form for the rows selected in a list, after checking that the
 * current form is one allowed for this feature. ExecuteOperation validates the selection and the
 * form id, then DoListDelete passes the form id and the selected primary keys to the
 * SEC_CURTPERMISSIONUSER form.
 */
using System;
using System.Linq;
using Kingdee.BOS.Core.DynamicForm;
using Kingdee.BOS.Core.DynamicForm.Operation;
using Kingdee.BOS.Util;
using Kingdee.BOS.Core.Metadata.EntityElement;
using Kingdee.BOS.Core.List;
using Kingdee.BOS.Core.List.PlugIn.Args;
using Kingdee.BOS.ServiceHelper;
using Kingdee.BOS.JSON;
using System.Web;
using Kingdee.BOS.Resource;

namespace Kingdee.BOS.Business.Bill.Operation
{
    /// 数据直接授权
    public class DirectAuthUser : AbstractDynamicFormOperation
    {
        protected override IOperationResult ExecuteOperation()
        {
            // Selection checks apply only to list views; other views go straight to the form
            // check.
            if (View is IListView)
            {
                if (ListView.CurrentSelectedRowInfo == null)
                {
                    View.ShowWarnningMessage(ResManager.LoadKDString("没有选择任何数据，请先选择数据！", "002012030003253", SubSystemType.BOS));
                    return null;
                }
                if (PassIds == null || PassIds.Length <= 0)
                {
                    return null;
                }
            }
            var formId = View.BillBusinessInfo.GetForm().Id;
            // 默认支持的基础资料，支持功能配置项扩展支持的基础资料
            var formKeys = KDConfiguration.Current.GetAppSettingItemValue("DirectAuthFormId");
            // The app setting is a semicolon-separated list of form ids. When it is blank, four
            // built-in ids are used.
            if (ObjectUtils.IsNullOrEmptyOrWhiteSpace(formKeys))
            {
                formKeys = "BD_Customer;BD_Supplier;BD_MATERIAL;BD_STOCK";
            }
            // Matching ignores case, but entries are compared as written, so "BD_Customer;
            // BD_STOCK" would not match BD_STOCK because of the space. A blank form id skips this
            // check.
            if (!ObjectUtils.IsNullOrEmptyOrWhiteSpace(formId) && !formKeys.Split(';').ToList().Exists(a => a.EqualsIgnoreCase(formId)))
            {
                View.ShowWarnningMessage(ResManager.LoadKDString("此单据不支持使用数据直接授权功能！", "00231853000008664", SubSystemType.BOS));
                return null;
            }
            // 逻辑：打开1个界面，传一些参数
            return DoListDelete();
        }

        /// <summary>
        /// 打开数据授权用户界面
        /// </summary>
        private IOperationResult DoListDelete()
        {
            IOperationResult result = new OperationResult();

            if (SelectedRows != null)
            {
                // 获取选中的主键ID 
                string[] ids = SelectedRows.Select(p => p.PrimaryKeyValue).ToArray();

                DynamicFormShowParameter slt = new DynamicFormShowParameter();
                slt.ParentPageId = View.PageId;
                slt.FormId = "SEC_CURTPERMISSIONUSER";
                slt.CustomParams.Add("FormId", View.BillBusinessInfo.GetForm().Id);
                slt.CustomParams.Add("KeyIds", ListUtils.JoinEx(ids, ","));
                View.ShowForm(slt);
            }
            // When SelectedRows is null, no form opens, but an empty result is still returned.
            return result;
        }

        public override IFormOperation GetNewInstance()
        {
            return new DirectAuthUser();
        }
    }
}

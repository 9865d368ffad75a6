/*
 * Opens the fluid form settings form for whatever object the current view shows. On a list of
 * BOS_BillType records, the single selected bill type is resolved through a query to the form it
 * belongs to. That form's metadata then supplies the list object. Other lists use their own form
 * ids with the list type, and a bill view uses the bill type with its own form and list object.
 * The three values and the opener id are packed into FluidSetingFormData and passed as the
 * "FormData" custom parameter, and ApplySettings runs when the opened form closes.
 */
using System;
using System.Collections.Generic;
using Kingdee.BOS;
using Kingdee.BOS.Core;
using Kingdee.BOS.Core.Bill;
using Kingdee.BOS.Core.DynamicForm;
using Kingdee.BOS.Core.List;
using Kingdee.BOS.Core.Metadata;
using Kingdee.BOS.Core.SqlBuilder;
using Kingdee.BOS.Orm.DataEntity;
using Kingdee.BOS.Resource;
using Kingdee.BOS.ServiceHelper;

namespace Kingdee.BOS.Business.Bill.Operation
{
    /// <summary>
    /// 快速设置选单页/清单页
    /// </summary>

    public class FluidFormSettings : AbstractDynamicFormOperationExt
    {
        public override IFormOperation GetNewInstance()
        {
            return new FluidFormSettings();
        }

        /// <summary>
        /// Loads the full form metadata for formId under the view's context; only its BusinessInfo
        /// list object is used.
        /// </summary>
        private FormMetadata GetTargetMetaData(string formId)
        {
            var referFormMetadata = MetaDataServiceHelper.GetFormMetaData(this.View.Context, formId);
            return referFormMetadata;
        }

        protected override IOperationResult ExecuteOperation()
        {
            // A fresh OperationResult is returned on every path, including the ones that only show
            // a warning.
            IOperationResult result = new OperationResult();
            string formType = string.Empty,
                    openByFormId = string.Empty,
                    formId = string.Empty,
                    listObject = string.Empty;

            if (this.View is IListView)
            {
                var view = ListView as IListView;
                var orgFormId = view.BillBusinessInfo.GetForm().Id;
                // Bill-type lists are matched case-insensitively and need an extra lookup, because
                // their rows hold bill types rather than the form being configured.
                if("BOS_BillType".Equals(orgFormId, StringComparison.OrdinalIgnoreCase))
                {
                    var listSelRow = view.CurrentSelectedRowInfo;
                    // A current row with a non-blank primary key is required before any lookup.
                    if (listSelRow == null || string.IsNullOrWhiteSpace(listSelRow.PrimaryKeyValue))
                    {
                        view.ShowWarnningMessage(ResManager.LoadKDString("没有选择任何数据，请先选择数据！", "002012030003253", SubSystemType.BOS, new object[0]));
                        return result;
                    }
                    // More than one selected key is rejected. A null SelectedRows is not treated
                    // as a multi-selection.
                    if(this.SelectedRows != null && this.SelectedRows.GetPrimaryKeyValues().Length > 1)
                    {
                        view.ShowWarnningMessage(ResManager.LoadKDString("不支持批量配置，请重新选择数据。", "002012030034810", SubSystemType.BOS, new object[0]));
                        return result;
                    }
                    formType = FormConst.FORMTYPE_BILL;
                    openByFormId = "BOS_BillType";
                    // GetTargetFormId returns an empty string when no bill type row matches, and
                    // that value is passed on to the metadata lookup.
                    formId = GetTargetFormId(view.Context, listSelRow.PrimaryKeyValue);
                    var metaData = GetTargetMetaData(formId);

                    listObject = metaData.BusinessInfo.GetForm().ListObject;
                }
                else
                {
                    // On an ordinary list, formType and openByFormId are both the list type, the
                    // list object is the list's own form id, and formId is the bill form id.
                    formType = openByFormId = FormConst.FORMTYPE_LIST;
                    listObject = view.BusinessInfo.GetForm().Id;
                    formId = orgFormId;
                }

            }
            else if (this.View != null)
            {
                // In a bill view, the bill's form id and the list object declared in its metadata
                // are used.
                formType = openByFormId = FormConst.FORMTYPE_BILL;
                formId = View.BillBusinessInfo.GetForm().Id;
                listObject = this.View.BillBusinessInfo.GetForm().ListObject;
            }

            var settingFormData = new FluidSetingFormData() 
            { 
                FormListId = listObject, 
                FormId = formId, 
                BizType = formType,
                OpenByFormId = openByFormId
            };
            var showPara = new BillShowParameter()
            {
                FormId = FormConst.BOS_FLUIDFORMSETTINGS_ID,
                ParentPageId = this.View.PageId
            };
            // The settings form reads the packed data under the key "FormData".
            showPara.CustomParams.Add("FormData", settingFormData.GetFormData());
            // The callback ignores formResult, so ApplySettings runs however the settings form is
            // closed.
            this.View.ShowForm(showPara, (formResult) =>
            {
                //关闭页面回调
                ApplySettings();
            });
            return result;
        }


        /// <summary>
        /// Queries BOS_BillType for FBILLFORMID where FBILLTYPEID equals the given key, passing the
        /// key as a string SQL parameter rather than in the filter text.
        /// </summary>
        private string GetTargetFormId(Context ctx, string pkValue)
        {
            ///取对应的业务对象
            var builder = new QueryBuilderParemeter()
            {
                FormId = "BOS_BillType",
                SelectItems = SelectorItemInfo.CreateItems("FBILLFORMID"),
                FilterClauseWihtKey = "FBILLTYPEID = @BillTypeId"
            };
            var paramList = new List<SqlParam>
            {
                new SqlParam("@BillTypeId", KDDbType.String, pkValue)
            };

            var rows = Kingdee.BOS.ServiceHelper.QueryServiceHelper.GetDynamicObjectCollection(ctx, builder, paramList);
            var formId = string.Empty;
            // Only the first returned row is read. With no rows, the empty initial value is
            // returned.
            foreach (DynamicObject row in rows)
            {
                formId = row["FBILLFORMID"].ToString();
                break;
            }

            return formId;
        }

        private void ApplySettings()
        {
            var listView = this.View as IListView;
        }

    }
}

/*
 * Opens the user-level personal parameter form for the current view. When that form closes, it
 * reloads the view's parameter data and applies it. The form id comes from the form's
 * ParameterObjectId; when that is empty, the form is chosen by view type. The close callback
 * optionally clears the parameter cache, then reloads ParameterData, applies the list filter-panel
 * setting, and refreshes the list if asked. The operation itself returns an empty result straight
 * away, because everything after the form is shown happens in the callback.
 */
using System;
using System.Collections.Generic;
using System.Linq;

using Kingdee.BOS.Orm.Metadata.DataEntity;
using Kingdee.BOS.ServiceHelper;
using Kingdee.BOS.Core;
using Kingdee.BOS.Core.Bill;
using Kingdee.BOS.Core.DynamicForm;
using Kingdee.BOS.Core.Metadata;
using Kingdee.BOS.Core.List;
using Kingdee.BOS.Core.Report;
using Kingdee.BOS.Core.SystemParameter;
using Kingdee.BOS.Resource;
using Kingdee.BOS.Core.Enums;
using Kingdee.BOS.Core.Metadata.FormElement;
using Kingdee.BOS.JSON;
using Kingdee.BOS.Util;

namespace Kingdee.BOS.Business.Bill.Operation
{
    /// <summary>
    /// 个性化参数
    /// </summary>
    public class UserParameterSetting : AbstractDynamicFormOperation
    {
        /// <summary>
        /// 获取操作实现类的新实例
        /// </summary>
        /// <returns>操作实现类的新实例</returns>
        public override IFormOperation GetNewInstance()
        {
            return new UserParameterSetting();
        }

        /// <summary>
        /// 执行操作
        /// </summary>
        protected override IOperationResult ExecuteOperation()
        {

            IOperationResult opResult = new OperationResult();

            string formId = this.View.BillBusinessInfo.GetForm().ParameterObjectId;
            if (formId == null || formId.Trim().Length == 0)
            {
                // The tree-list test comes before the list test, so a view that is both gets the
                // tree parameter form.
                if (this.View is ITreeListView)
                {
                    formId = "BOS_TreeViewUserParam";   // 树形列表个性化参数窗体
                }
                else if (this.View is IListView)
                {
                    formId = "BOS_BillUserParameter";   // 列表个性化参数窗体
                }
                else if (this.View is IBillView)
                {
                    Kingdee.BOS.Core.Metadata.FormElement.Form formElement = this.View.BusinessInfo.GetForm();
                    if (formElement.FormGroups != null && formElement.FormGroups.Count > 0)
                    {
                        // A bill grouped by a field outside an entry entity uses the tree
                        // parameter form.
                        List<Kingdee.BOS.Core.Metadata.FormElement.FormGroup> formGroups = formElement.FormGroups.Where(g => !(g.GroupField.Entity is Kingdee.BOS.Core.Metadata.EntityElement.EntryEntity)).ToList();
                        if (formGroups.Count > 0)
                        {
                            formId = "BOS_TreeViewUserParam";
                        }
                    }
                    // When no such grouping exists, formId is still empty and the plain bill
                    // parameter form is used.
                    if (ObjectUtils.IsNullOrEmpty(formId))
                        formId = "BOS_BillUserParameter";   // 单据个性化参数窗体
                }
                else if (this.View is ISysReportView)
                {
                    formId = "BOS_ReportUserParameter"; // 报表个性化参数窗体
                }
                else
                {
                    // Any other view type only gets a notice and an empty result; no form is
                    // opened.
                    View.ShowMessage(string.Format(ResManager.LoadKDString("请先设置{0}的参数对象。", "002012030003559", SubSystemType.BOS), View.BusinessInfo.GetForm().Name.ToString()),
                                     MessageBoxType.Notice);
                    return opResult;
                }
            }
            SystemParameterShowParameter param = new SystemParameterShowParameter();
            param.FormId = formId;
            param.Status = OperationStatus.EDIT;
            param.CustomParams.Add(KeyConst.PARAMETERLEVEL_KEY, "2");
            param.ParentPageId = this.View.PageId;
            this.View.ShowForm(param, (result) =>
            {
                // The parameter form's metadata supplies the BusinessInfo used both to clear and
                // to reload the stored values.
                FormMetadata meta = FormMetaDataCache.GetCachedFormMetaData(this.View.Context, formId);
                if (meta == null)
                {
                    View.ShowErrMessage(string.Format(ResManager.LoadKDString("未能加载标识为{0}的业务对象元数据，请检查是否已被删除", "002012030032550", SubSystemType.BOS), formId));
                    return;
                }

                JSONObject returnData = null;
                if (result != null && result.ReturnData is JSONObject)
                    returnData = result.ReturnData as JSONObject;
                if (returnData != null)
                {
                    // true.Equals treats a missing flag, or a non-boolean value, as false.
                    if (true.Equals(returnData.Get("clearcache")))
                    {
                        // The cache is cleared before the Load below, so Load reads fresh values
                        // rather than cached ones.
                        UserParamterServiceHelper.ClearCache(this.View.Context, meta.BusinessInfo, this.View.Context.UserId, this.View.BillBusinessInfo.GetForm().Id, ParameterLevel.UserParameter.ToString());
                    }
                }

                // Parameter data is reloaded even when the form returned nothing, so the view
                // always reflects the stored settings.
                this.View.Model.ParameterData = UserParamterServiceHelper.Load(this.View.Context, meta.BusinessInfo, this.View.Context.UserId, this.View.BillBusinessInfo.GetForm().Id, ParameterLevel.UserParameter.ToString());
                ApplyUserParams();

                // Only a list view is refreshed, and only when the form asked for it.
                if (this.ListView != null && returnData != null)
                {
                    if (true.Equals(returnData.Get("refresh")))
                    {
                        this.ListView.Refresh();
                    }
                }

            }

            );

            return opResult;
        }
        /// <summary>
        /// 应用个性化参数设置
        /// </summary>
        private void ApplyUserParams()
        {
            // Only list views have a setting to apply here; for any other view type this method
            // does nothing.
            if (this.View is IListView)
            {
                //应用自动筛选方案变更的设置
                Appearance appe = this.View.LayoutInfo.GetAppearance("FQkFilterPanel");
                if (appe != null)
                {
                    bool isShowFilterPanel = false;
                    if (this.View.Model.ParameterData != null
                        && this.View.Model.ParameterData.DynamicObjectType.Properties.ContainsKey("FForbidAutoList2Filter"))
                    {
                        // The flag is read only when the parameter type defines it; otherwise the
                        // panel keeps its auto-list behaviour.
                        isShowFilterPanel = (bool)this.View.Model.ParameterData["FForbidAutoList2Filter"];
                    }
                    // The flag is inverted. For example, FForbidAutoList2Filter true sets
                    // AllowAutoList to false, while an absent flag sets it to true.
                    this.View.GetControl("FQkFilterPanel").SetCustomPropertyValue("AllowAutoList", !isShowFilterPanel);

                }
            }
        }
    }
}

/*
 * Base plug-in for the planning workbench cards. After binding data, it styles the FLblTitle label
 * in one of two ways, depending on whether the client is mobile. It also gives subclasses helpers
 * to open a floating list or dynamic form under the current page, empty an entity's rows, and
 * check a function permission for a form.
 */
using Kingdee.BOS;
using Kingdee.BOS.Core.DynamicForm;
using Kingdee.BOS.Core.DynamicForm.Operation;
using Kingdee.BOS.Core.DynamicForm.PlugIn;
using Kingdee.BOS.Core.DynamicForm.PlugIn.Args;
using Kingdee.BOS.Core.DynamicForm.PlugIn.ControlModel;
using Kingdee.BOS.Core.List;
using Kingdee.BOS.Core.Metadata;
using Kingdee.BOS.Core.Permission;
using Kingdee.BOS.JSON;
using Kingdee.BOS.Orm.DataEntity;
using Kingdee.BOS.ServiceHelper;
using Kingdee.BOS.Util;
using IxbeNo.Core.MFG.EntityHelper;
using System;
using System.Collections.Generic;


namespace IxbeNo.MFG.PLN.Business.PlugIn.DynamicForm.JHWorkBench
{
    public class PlanWorkBenchH5_Base : AbstractDynamicFormPlugIn
    {
        public override void AfterCreateModelData(EventArgs e)
        {
            base.AfterCreateModelData(e);
        }

        public override void AfterBindData(EventArgs e)
        {
            base.AfterBindData(e);
            // InitControl runs after binding, so subclasses that override it can rely on the
            // controls and data being present.
            this.InitControl();
        }

        protected virtual void InitControl()
        {
            Control control = this.View.GetControl("FLblTitle");
            // Forms without an FLblTitle control skip the styling.
            if (control != null)
            {
                // Mobile clients get an inline style string; other clients get a style key
                // instead.
                if (this.View.ClientType == Kingdee.BOS.ClientType.Mobile)
                {
                    control.InvokeControlMethod("setStylekey", new object[] 
                    { "font-size:16px;color:#333333;line-height:21px;font-family:Microsoft YaHei" });
                }
                else
                {
                    control.SetCustomPropertyValue("StyleKey", "kd-smartcard-title");
                }
            }
        }

        /// <summary>
        /// 显示列表
        /// </summary>
        /// <param name="formId">formId</param>
        /// <param name="filter">过滤条件</param>
        protected virtual void ShowListForm(string formId, string filter = "", string filterShemeId = "")
        {
            ListShowParameter listShowParameter = new ListShowParameter();
            listShowParameter.FormId = formId;
            listShowParameter.ObjectTypeId = formId;
            listShowParameter.ParentPageId = this.View.PageId;
            listShowParameter.OpenStyle.ShowType = ShowType.Floating;
            // Each call gets a fresh page id, so every list it opens has its own page.
            listShowParameter.PageId = Guid.NewGuid().ToString();
            listShowParameter.IsShowFilter = false;
            // The filter scheme and the extra filter are applied only when non-blank. The filter
            // is ANDed onto whatever filter the list parameter already holds.
            if (!ObjectUtils.IsNullOrEmptyOrWhiteSpace(filterShemeId))
            {
                listShowParameter.FilterSchemeId = filterShemeId;
            }

            if (!ObjectUtils.IsNullOrEmptyOrWhiteSpace(filter))
            {
                listShowParameter.ListFilterParameter.Filter = StringUtils.JoinFilterString(listShowParameter.ListFilterParameter.Filter, filter);
            }
            this.View.ShowForm(listShowParameter);
        }

        /// <summary>
        /// 显示动态表单
        /// </summary>
        /// <param name="formId"></param>
        /// <param name="customParams"></param>
        protected virtual void ShowDynamicForm(string formId, JSONObject customParams = null, string caption = "")
        {
            DynamicFormShowParameter dynamicFormShowParameter = new DynamicFormShowParameter();
            dynamicFormShowParameter.FormId = formId;
            if (!ObjectUtils.IsNullOrEmptyOrWhiteSpace(caption))
            {
                dynamicFormShowParameter.Caption = caption;
            }
            dynamicFormShowParameter.ObjectTypeId = formId;
            dynamicFormShowParameter.ParentPageId = this.View.PageId;
            dynamicFormShowParameter.OpenStyle.ShowType = ShowType.Floating;
            dynamicFormShowParameter.PageId = Guid.NewGuid().ToString();
            // Each key of the JSON object is copied into the custom parameters, where the opened
            // form can read it.
            if (customParams != null)
            {
                foreach (KeyValuePair<string, object> variable in customParams)
                {
                    dynamicFormShowParameter.CustomComplexParams.Add(variable.Key, variable.Value);
                }
            }
            this.View.ShowForm(dynamicFormShowParameter);
        }

        /// <summary>
        /// 清空分录数据
        /// </summary>
        /// <param name="entityName"></param>
        protected virtual void ClearEntityData(string entityName = "FEntity")
        {
            var entityCollection = this.View.Model.GetEntityDataObject(this.View.BusinessInfo.GetEntity(entityName));
            // Rows are cleared and the grid refreshed only when the entity has rows; an empty
            // entity is left alone.
            if (!ListUtils.IsEmpty(entityCollection))
            {
                entityCollection.Clear();
                this.View.UpdateView(entityName);
            }
        }

        /// <summary>
        /// 权限验证
        /// </summary>
        /// <param name="permission"></param>
        protected virtual bool ValidatePermission(string permission, string formId)
        {
            Context ctx = this.Context;
            // The check uses the subsystem of the current model and returns only the Passed flag.
            // No message is shown here when it fails.
            PermissionAuthResult permissionItemAuth = PermissionServiceHelper.FuncPermissionAuth(ctx, new BusinessObject
            {
                Id = formId,
                SubSystemId = this.View.Model.SubSytemId
            }, permission);
            return permissionItemAuth.Passed;
        }

    }
}

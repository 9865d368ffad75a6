/*
 * Base list plug-in for workflow templates that launches a process from the selected row or opens
 * a template view form. A launch click loads the template model for the current row, asks the
 * overridable GetFormPKValue and BeforeOpenBillForm hooks, then opens wf_LaunchProcess with the
 * org, template, form and key passed as custom parameters. A view click asks GetTemplateID and
 * opens wf_ViewProcess. Both forms open modally when the list sits two views deep and as a main
 * tab otherwise. CheckBillAuth offers subclasses a permission check built on the organization
 * rules in IsFunctionPermission.
 */
using System;
using System.Collections.Generic;
using Kingdee.BOS;
using Kingdee.BOS.Core.DynamicForm;
using Kingdee.BOS.Core.DynamicForm.PlugIn.Args;
using Kingdee.BOS.Core.List;
using Kingdee.BOS.Core.List.PlugIn;
using Kingdee.BOS.Core.Metadata;
using Kingdee.BOS.Core.Permission;
using Kingdee.BOS.JSON;
using Kingdee.BOS.Orm;
using Kingdee.BOS.Resource;
using Kingdee.BOS.ServiceHelper;
using Kingdee.BOS.Util;
using Kingdee.BOS.Workflow.Models.EnumStatus;
using Kingdee.BOS.Workflow.Models.Template;
using Kingdee.BOS.Workflow.ServiceHelper;
using System.Linq;
using Kingdee.BOS.Workflow.PlugIns.PlugInHelper;

namespace Kingdee.BOS.Workflow.PlugIns.ProcTemplate
{

    public partial class BaseTemplateListPlugIn : AbstractListPlugIn
    {

        #region Fields


        // 菜单项Key
        private const string LAUNCH_ITEM = "btnLaunch";

        //查看按钮
        private const string TBVIEW_KEY = "tbView";
        //查看流程表单KEY
        private const string VIEWPRC_KEY = "wf_ViewProcess";
        //流程表单KEY
        private const string LAUCHFORM_KEY = "wf_LaunchProcess";

        #endregion

        #region Methods

        /// <summary>
        /// Reads the MainMenubarSetable open parameter; only a value of "F" (any case) yields
        /// false, so a missing, null or other value leaves the main menu bar settable.
        /// </summary>
        protected bool MainMenuBarSetable
        {
            get
            {
                string strVal = this.View.OpenParameter.GetCustomParameter("MainMenubarSetable") as string;
                return !("F".Equals(strVal, StringComparison.OrdinalIgnoreCase));
            }
        }

        /// <summary>
        /// Loads the full template model by the row's primary key; subclasses may override this to
        /// resolve the template another way.
        /// </summary>
        protected virtual WorkFlowTemplateModel GetWorkflowModel(ListSelectedRow row)
        {
            string id = row.PrimaryKeyValue;
            return (WorkFlowTemplateModel)BusinessDataServiceHelper.LoadSingle(this.Context,
                id,
                WorkFlowTemplateModel.WorkFlowTemplateModelType);
        }

        /// <summary>
        /// 获取单据的Key值: none in the base list, so the bill opens as a new record.
        /// </summary>
        protected virtual string GetFormPKValue(ListSelectedRow row)
        {
            return null;
        }

        /// <summary>
        /// 在打开单据前，进行数据的验证; returning false stops the launch. The base list lets it go on.
        /// </summary>
        protected virtual bool BeforeOpenBillForm(WorkFlowTemplateModel model, string formKeyValue)
        {
            return true;
        }

        public override void BeforeFilterGridF7Select(BeforeFilterGridF7SelectEventArgs e)
        {
            base.BeforeFilterGridF7Select(e);
            // Only the part before the first dot is compared, so a key like "FFormID.FNumber"
            // still matches "FFormID".
            string columnKey = e.Key.Split('.')[0];
            if (StringUtils.EqualsIgnoreCase(columnKey, "FFormID"))
            {
                // Limits the F7 picker to forms referenced by a process definition whose
                // FEnableStatus equals the integer value of StatusEnum.Disable, written into the
                // SQL text as a number.
                e.ListFilterParameter.Filter = string.Format(" FID in (select FObjectTypeId from t_WF_ProcDef where FEnableStatus = {0})", (int)StatusEnum.Disable);
            }
        }
        #endregion

        #region Overrides


        public override void AfterBindData(EventArgs e)
        {

            base.AfterBindData(e);
            // Only when the bar is not settable is a client action sent, carrying false as its
            // value; otherwise the client keeps its default.
            if (!MainMenuBarSetable)
            {
                JSONObject jsonObject = new JSONObject();
                jsonObject["key"] = "Settable";
                jsonObject["value"] = MainMenuBarSetable;
                this.View.AddAction("setMainMenubarProperty", jsonObject);
            }

            // Runs after every data bind, so the launch button is hidden again on each bind for
            // the matched user.
            HideLauchButtonForAdministrator();
        }

        /// <summary>
        /// 按钮单击事件
        /// </summary>
        /// <param name="e"></param>
        public override void BarItemClick(BarItemClickEventArgs e)
        {
            base.BarItemClick(e);
            // Bar items other than these two get only the base handling.
            switch (e.BarItemKey)
            {
                case LAUNCH_ITEM:
                    ShowBillForm();
                    break;
                case TBVIEW_KEY:
                    //查看流程表单
                    ShowViewPrcForm();
                    break;
                default:
                    break;
            }
        }

        /// <summary>
        /// 根据行定位到流程模版ID
        /// </summary>
        /// <returns></returns>
        protected virtual string GetTemplateID()
        {
            // The base list maps no row to a template, so view clicks do nothing unless a subclass
            // overrides this.
            return null;
        }

        /// <summary>
        ///  检查单据权限
        /// </summary>
        /// <param name="model"></param>
        /// <returns></returns>
        protected bool CheckBillAuth(WorkFlowTemplateModel model)
        {
            var formMetaData = MetaDataServiceHelper.Load(View.Context, model.FormID, true) as FormMetadata;
            // When this check passes, both function-permission checks below are skipped and only
            // the form-level cancel check remains.
            bool isTheSameOrg = WorkflowPermissionHelper.CheckTheWorkflowPermission(View.Context, model.ID.ToString());
            if (!isTheSameOrg)
            {
                // The two permission items are checked in order; the first failure shows its
                // message and stops, so the second is reached only when the first passes.
                if (!IsFunctionPermission(Context, model, formMetaData, "fce8b1aca2144beeb3c6655eaf78bc34"))
                {
                    View.ShowErrMessage(ResManager.LoadKDString("用户没有单据新增权限，不能发起该流程！", "002406030017809", SubSystemType.WF));
                    return false;
                }
                if (!IsFunctionPermission(Context, model, formMetaData, "dd4d4cb1f143409da5777ec417cff26b"))
                {
                    View.ShowErrMessage(ResManager.LoadKDString("用户没有该流程的发起权限，不能发起该流程！", "002406030017812", SubSystemType.WF));
                    return false;
                }
            }
            // Runs even when the permission checks passed; a true result from the helper means the
            // form must not be shown, so the method returns false.
            if (WorkflowPlugInHelper.CancelShowForm(Context, formMetaData, this.View))
            {
                return false;
            }
            return true;
        }

        /// <summary>
        /// 不检查新增权限时，默认按Modal对话框显示
        /// </summary>
        /// <param name="model"></param>
        /// <param name="formKeyValue"></param>
        protected void InnerShowBillForm(WorkFlowTemplateModel model, string formKeyValue)
        {
            // Subclasses reach only this overload, since the one taking a show type is private.
            InnerShowBillForm(model, formKeyValue, ShowType.Modal);
        }

        private void InnerShowBillForm(WorkFlowTemplateModel model,
            string formKeyValue, ShowType showType)
        {
            var showParam = new DynamicFormShowParameter();
            // The launch form receives these four keys; pkValue may be null, which is what the
            // base GetFormPKValue returns.
            showParam.CustomParams.Add("orgId", model.OrgID);
            showParam.CustomParams.Add("TemplateId", model.ID.ToString());
            showParam.CustomParams.Add("formId", model.FormID);
            showParam.CustomParams.Add("pkValue", formKeyValue);
            showParam.FormId = LAUCHFORM_KEY;
            showParam.OpenStyle.ShowType = showType;
            this.View.ShowForm(showParam);
        }

        /// <summary>
        ///  显示新增界面来发起单据
        /// </summary>
        protected void ShowBillForm()
        {
            ListSelectedRow currentRow = (this.View as IListView).CurrentSelectedRowInfo;
            // With no selected row the launch ends with an error message before any model is
            // loaded.
            if (currentRow == null)
            {
                this.View.ShowErrMessage(ResManager.LoadKDString("请选中你要进行操作的数据！", "002406030017815", SubSystemType.WF));
                return;
            }
            //获取工作流模型
            WorkFlowTemplateModel model = GetWorkflowModel(currentRow);
            //获取单据的Key值
            string formKeyValue = GetFormPKValue(currentRow);
            //发起流程前执行
            bool continueLaunch = BeforeOpenBillForm(model, formKeyValue);
            if (continueLaunch)
            {
                // A view with a grandparent is nested inside another form, so the launch form
                // opens modally; a top-level list opens it in a new main tab.
                if (this.View.ParentFormView != null && this.View.ParentFormView.ParentFormView != null)
                {
                    InnerShowBillForm(model, formKeyValue);
                }
                else
                {
                    InnerShowBillForm(model, formKeyValue, ShowType.MainNewTabPage);
                }
            }
        }

        /// <summary>
        /// 工作流模版查看
        /// </summary>
        private void ShowViewPrcForm()
        {
            string tmpid = GetTemplateID();
            // A null, empty or whitespace template ID ends the view request silently, without a
            // message.
            if (ObjectUtils.IsNullOrEmptyOrWhiteSpace(tmpid))
            {
                return;
            }
            var showParam = new DynamicFormShowParameter();
            showParam.CustomParams.Add("tmpid", tmpid);
            showParam.FormId = VIEWPRC_KEY;
            if (this.View.ParentFormView != null && this.View.ParentFormView.ParentFormView != null)
            {
                showParam.OpenStyle.ShowType = ShowType.Modal;
            }
            else
            {
                showParam.OpenStyle.ShowType = ShowType.MainNewTabPage;
            }
            this.View.ShowForm(showParam);
        }


        private void HideLauchButtonForAdministrator()
        {
            // The launch button is hidden only for the user whose ID equals this fixed value; all
            // other users keep it.
            if (Context.UserId == 16394L)
            {
                View.GetMainBarItem(LAUNCH_ITEM).Visible = false;
            }
        }

        /// <summary>
        /// 是否有功能权限
        /// </summary>
        /// <returns></returns>
        private bool IsFunctionPermission(Context ctx, WorkFlowTemplateModel tempModel, FormMetadata meta, string strPerItemId)
        {
            var permissionControl = meta.BusinessInfo.GetForm().SupportPermissionControl;
            // A form reporting 0 here has no permission control, so every permission item counts
            // as granted.
            if (permissionControl == 0)
            {
                return true;
            }
            var businessObject = new BusinessObject
            {
                Id = tempModel.FormID,
                PermissionControl = permissionControl,
                SubSystemId = meta.SubSystemId
            };
            // Returns the organizations in which the user holds the given permission item for this
            // business object.
            List<long> orgIds = PermissionServiceHelper.GetPermissionOrg(ctx, businessObject, strPerItemId);
            var notOrgControl = NotOrgControl(meta.BusinessInfo);

            // Without an organization field, any permitted org is enough; otherwise the template's
            // OrgID must be among them, compared as text. Example: orgIds [100, 200] with OrgID
            // "200" passes, OrgID "300" fails, and an empty list always fails.
            return notOrgControl ? orgIds.Count > 0 : orgIds.Any(t => t.ToString() == tempModel.OrgID);
        }

        private static bool NotOrgControl(BusinessInfo businessInfo)
        {
            var formOrgField = string.Empty;
            // Forms of element type 400 take their org field from UseOrgFieldKey and type 100 from
            // the main org field; any other type keeps the empty key and so counts as not
            // org-controlled.
            if (businessInfo.GetForm().ElementType == 400)
            {
                formOrgField = businessInfo.GetForm().UseOrgFieldKey;
            }
            else if (businessInfo.GetForm().ElementType == 100)
            {
                if (businessInfo.MainOrgField != null)
                {
                    formOrgField = businessInfo.MainOrgField.Key;
                }
            }
            // An empty or whitespace org key, including the case of a null MainOrgField, marks the
            // form as not org-controlled.
            return string.IsNullOrWhiteSpace(formOrgField);
        }

        #endregion

    }


}

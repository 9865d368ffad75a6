/*
 * Adjusts a bill's edit view to the workflow activity the bill is in. After data loads, it records
 * the bill's form and key, checks for an unfinished process instance and looks up the assignment
 * ID for the bill. If no assignment is found, the view drops to read-only and its title gets a
 * view suffix. After binding, the activity's control settings from the workflow template hide or
 * lock fields. An approval H5 page may also be opened or forwarded to a docked page, and the main
 * organization field may be locked. The private loadStruct carries state from load to bind, and
 * BeforeClosed closes the approval page opened for the assignment.
 */
using Kingdee.BOS.Contracts;
using static Kingdee.BOS.Context;
using Kingdee.BOS.Core.Bill.PlugIn;
using Kingdee.BOS.Core.DynamicForm;
using Kingdee.BOS.Core.DynamicForm.PlugIn.Args;
using Kingdee.BOS.Core.Metadata;
using Kingdee.BOS.Core.Metadata.ControlElement;
using Kingdee.BOS.Core.Metadata.FieldElement;
using Kingdee.BOS.JSON;
using Kingdee.BOS.Resource;
using Kingdee.BOS.ServiceHelper;
using Kingdee.BOS.Util;
using Kingdee.BOS.Workflow.Models.Template.Config;
using Kingdee.BOS.Workflow.ServiceHelper;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;

namespace Kingdee.BOS.Workflow.PlugIns.WorkflowControl
{
    [HotUpdate]
    public class WorkflowControlEdit : AbstractBillPlugIn
    {
        /// <summary>
        /// 新增数据加载后
        /// </summary>
        /// <param name="e"></param>
        public override void AfterCreateNewData(EventArgs e)
        {
            base.AfterCreateNewData(e);
            // Resetting here means a new bill carries no assignment data from an earlier load.
            // IsExist stays false, so AfterBindData skips the workflow field settings and never
            // touches the null DicAssign.
            loadStruct = new AssignVarStruct();
        }

        /// <summary>
        /// 数据加载后
        /// </summary>
        /// <param name="e"></param>
        public override void AfterLoadData(EventArgs e)
        {
            base.AfterLoadData(e);
            // Reset on every load so a previous bill's assignment cannot leak into this one.
            // IsExist stays false until proven otherwise, which short-circuits the DicAssign
            // lookup in AfterBindData.
            loadStruct = new AssignVarStruct();

            // A bill without a primary key has no process instance to look up, so all workflow
            // checks are skipped.
            if (ObjectUtils.IsNullOrEmptyOrWhiteSpace(this.View.Model.GetPKValue()))
            {
                return;
            }

            loadStruct.BillId = this.View.Model.GetPKValue().ToString();
            loadStruct.Formid = this.View.BillBusinessInfo.GetForm().Id;
            // An unfinished process instance for this form and bill is the precondition for all
            // the assignment handling below and in AfterBindData.
            loadStruct.IsExist = ProcManageServiceHelper.CheckUnCompletePrcInstExsit(Context, loadStruct.Formid, loadStruct.BillId);

            if (loadStruct.IsExist)
            {
                // An ActivityId in the open parameters pins the lookup to that activity. A missing
                // value converts to 0 and falls back to the general approval lookup.
                int activityId = ObjectUtils.Object2Int(ObjectUtils.Object2String(View.OpenParameter.GetCustomParameter("ActivityId")), 0);
                if (activityId > 0)
                {
                    var assignId = AssignmentServiceHelper.GetAssignIdByKeyValues(this.Context, loadStruct.Formid, loadStruct.BillId, activityId);
                    // The single assignment ID is wrapped in a dictionary keyed by bill ID, so
                    // both branches leave DicAssign in the same shape for the check below and for
                    // AfterBindData.
                    loadStruct.DicAssign = new Dictionary<string, string>();
                    loadStruct.DicAssign.Add(loadStruct.BillId, assignId);
                }
                else
                {
                    loadStruct.DicAssign = AssignmentServiceHelper.GetApprovalAssignIDByKeyValues(Context, loadStruct.Formid, new object[] { loadStruct.BillId });
                }

                // With no assignment for this bill, the view is not to be edited: the network
                // control is committed, the open status and the mobile status parameter become
                // VIEW, and the title gains a suffix.
                if (!loadStruct.DicAssign.ContainsKey(loadStruct.BillId.ToString()))
                {
                    this.View.CommitNetworkCtrl();
                    this.View.OpenParameter.Status = OperationStatus.VIEW;
                    this.View.OpenParameter.SetCustomParameter("__mobileOperationStatus", OperationStatus.VIEW);
                    this.SetFormTitle();
                }
            }
        }

        public override void AfterBindData(EventArgs e)
        {
            CommonHelper.SetWorkflowchartMenu(this.View);
            // IsExist is tested first because DicAssign is only assigned when an unfinished
            // instance exists and is null otherwise.
            if (loadStruct.IsExist && loadStruct.DicAssign.ContainsKey(loadStruct.BillId.ToString()))
            {
                loadStruct.AssignId = loadStruct.DicAssign[loadStruct.BillId.ToString()];

                if (!string.IsNullOrWhiteSpace(loadStruct.AssignId))
                {
                    long processId;
                    int actId;
                    string actDefId;

                    // Resolves the assignment to its process ID, activity definition ID and
                    // activity ID, which together select the activity's control settings.
                    AssignmentServiceHelper.GetActCfgByAssignId(this.Context, loadStruct.AssignId, out processId, out actDefId, out actId);

                    // Settings are fetched only when the process ID is above -1 and an activity
                    // definition was found; otherwise fields keep their default appearance.
                    if (processId > -1 && !string.IsNullOrWhiteSpace(actDefId) && !string.IsNullOrWhiteSpace(actId.ToString()))
                    {
                        // processId is narrowed with Convert.ToInt32, which throws if the value
                        // exceeds the int range. The activity ID is passed as a string.
                        loadStruct.EleCtrCollection = WorkflowTemplateServiceHelper.GetActivityControl(Convert.ToInt32(processId), actDefId, actId.ToString(), this.View.Context);
                        SetControlsStatus();
                    }
                }
            }
            // These calls run whether or not workflow settings applied, so the approval page and
            // the organization lock depend only on open parameters and the parent form.
            ShowAssignApprovalH5();
            SetMainOrgFieldLock();
        }

        /// <summary>
        /// 根据流程配置设置控件显示
        /// </summary>
        private void SetControlsStatus()
        {
            // Guards against the template returning no settings for the activity, which leaves
            // every field at its default appearance.
            if (loadStruct.EleCtrCollection != null)
            {
                foreach (var ctr in loadStruct.EleCtrCollection.FieldElementCollection)
                {
                    SetFieldControl(ctr);
                }
            }
        }

        /// <summary>
        /// 设置字段控件
        /// </summary>
        /// <param name="ctr"></param>
        private void SetFieldControl(FieldElementControl ctr)
        {
            // Keys in the activity settings that have no control on this layout are skipped.
            var propertyApp = this.View.LayoutInfo.GetControlAppearance(ctr.Key);

            if (propertyApp == null)
            {
                return;
            }

            // Proxy field appearances only get their visibility set; their enabled state is left
            // untouched.
            if (propertyApp is Core.Metadata.FieldElement.ProxyFieldAppearance)
            {
                // Every style change here uses the "workflowControl" tag, so these settings are
                // kept under their own key in the style manager.
                this.View.StyleManager.SetVisible(propertyApp, "workflowControl", ctr.IsVisable);
                return;
            }

            //字段生效
            this.View.StyleManager.SetVisible(propertyApp, "workflowControl", ctr.IsVisable);
            // A locked field is disabled, and an unlocked one is explicitly enabled under this
            // tag.
            this.View.StyleManager.SetEnabled(propertyApp, "workflowControl", !ctr.IsLock);
        }
        
        /// <summary>
        /// 设置表单标题
        /// </summary>
        protected void SetFormTitle()
        {
            //设置表单标题
            var formTitle = this.View.LayoutInfo.GetFormAppearance().Caption;
            // The new title is built by merging the form's caption with the localized suffix,
            // joined by " - ".
            LocaleValue localeValue = new LocaleValue();

            var suffixCaption = new LocaleValue(ResManager.LoadKDString("查看", "002012030003421", SubSystemType.BOS, new object[] { }), this.View.Context.UserLocale.LCID);
            localeValue.Merger(formTitle, "", true);
            localeValue.Merger(suffixCaption, " - ", true);
            this.View.SetFormTitle(localeValue);
        }

        /// <summary>
        /// 显示任务审批H5页
        /// </summary>
        private void ShowAssignApprovalH5()
        {
            // AssignId is read from the open parameters rather than loadStruct, so the page can
            // open even when the workflow lookup found nothing.
            string assignId = ObjectUtils.Object2String(this.View.OpenParameter.GetCustomParameter("AssignId"));
            string approvalDockPageId = ObjectUtils.Object2String(this.View.OpenParameter.GetCustomParameter("ApprovalDockPageId"));
            string approvalDockMenuId = ObjectUtils.Object2String(this.View.OpenParameter.GetCustomParameter("ApprovalDockMenuId"));
            // All three parameters are required; if any one of them is missing, nothing is shown
            // or forwarded.
            if (ObjectUtils.IsNullOrEmptyOrWhiteSpace(assignId) || ObjectUtils.IsNullOrEmptyOrWhiteSpace(approvalDockPageId) || ObjectUtils.IsNullOrEmptyOrWhiteSpace(approvalDockMenuId))
            {
                return;
            }

            // Clearing the dock parameters makes this a one-time action, so later binds of the
            // same view neither reopen the page nor forward the click again.
            this.View.OpenParameter.SetCustomParameter("ApprovalDockPageId", string.Empty);
            this.View.OpenParameter.SetCustomParameter("ApprovalDockMenuId", string.Empty);
            // The approval page is opened only when this view is the dock page itself. Otherwise
            // the menu click is forwarded to the dock page.
            if (approvalDockPageId == this.View.PageId)
            {
                var showParam = AssignApprovalHelper.GetShowParameterAssignApproval(this.View, assignId);
                showParam.ParentPageId = this.View.PageId;
                //审批H5页中的更多操作需要用到，回调父页面的插件
                showParam.CustomParams.Add("AssignStatus", ObjectUtils.Object2String(this.View.OpenParameter.GetCustomParameter("AssignStatus")));
                showParam.CustomParams.Add("OperationStatus", ObjectUtils.Object2String(this.View.OpenParameter.GetCustomParameter("OperationStatus")));
                showParam.CustomParams.Add("BillPageId", this.View.PageId);
                showParam.CustomParams.Add("CasePageId", ObjectUtils.Object2String(this.View.OpenParameter.GetCustomParameter("CasePageId")));
                this.View.ShowForm(showParam);

                //记录悬浮菜单的宿主页面ID
                this.View.OpenParameter.SetCustomParameter("AssignApprovalH5FormPageId", showParam.PageId);
                // On mobile clients, the approval page is anchored as a floating child to the
                // customize button of the main menu.
                SetChildFormFloatTarget(showParam.PageId);

                if (this.View.BillBusinessInfo.MainOrgField != null)
                {
                    // While the approval page is open from this view, the main organization field
                    // is disabled under the "WF" tag.
                    this.View.StyleManager.SetEnabled(this.View.BillBusinessInfo.MainOrgField, Model.DataObject, "WF", false);
                }
            }
            else
            {
                // If the dock page no longer exists, the forwarded menu click is dropped.
                var formView = View.GetView(approvalDockPageId);
                if (formView != null)
                {
                    (formView as IDynamicFormViewService).MainBarItemClick(approvalDockMenuId);
                    this.View.SendDynamicFormAction(formView);
                }
            }
        }

        /// <summary>
        /// 界面关闭前
        /// </summary>
        /// <param name="e"></param>
        public override void BeforeClosed(BeforeClosedEventArgs e)
        {
            base.BeforeClosed(e);
            // Only views opened with an AssignId can have an approval page to close.
            string assignId = ObjectUtils.Object2String(this.View.OpenParameter.GetCustomParameter("AssignId"));
            if (ObjectUtils.IsNullOrEmptyOrWhiteSpace(assignId))
            {
                return;
            }

            // The approval page ID is derived from this page's ID and the assignment. If no such
            // view exists, there is nothing to close.
            string pageId = AssignApprovalHelper.GetAssignApprovalPageId(this.View.PageId, assignId);
            IDynamicFormView dynamicFormView = this.View.GetView(pageId);
            if (dynamicFormView == null)
            {
                return;
            }

            dynamicFormView.Close();
            this.View.SendDynamicFormAction(dynamicFormView);
        }

        /// <summary>
        /// 设置子表单所属的目标
        /// </summary>
        /// <param name="pageId"></param>
        private void SetChildFormFloatTarget(string pageId)
        {
            // Only mobile clients get the float-target action.
            if (this.Context.ClientType == ClientType.Mobile)
            {
                JSONObject jo = new JSONObject();
                jo["pageId"] = pageId;
                // An empty targetKey is sent when the main menu has no control appearance.
                jo["targetKey"] = this.View.GetMainMenu().ControlAppearance != null ? this.View.GetMainMenu().ControlAppearance.ControlKey : "";
                jo["targetDomId"] = "btnCustomizeMenu";
                jo["isUpdateMainMenu"] = true;
                this.View.AddAction("setChildFormFloatTarget", jo);
            }

        }

        /// <summary>
        /// 锁定组织信息
        /// </summary>
        private void SetMainOrgFieldLock()
        {
            OrgField mainOrgField = this.View.BillBusinessInfo.MainOrgField;

            if (mainOrgField == null)
            {
                return;
            }

            // These are parent forms used for assignment approval. A bill opened inside any of
            // them, matched case-insensitively, has its main organization locked.
            string[] listVFormids = {
                "WF_AssignmentApproval",
                "WF_AssignmentApprovalH5",
                "WF_AssignApprovalProcessH5",
                "AP_ApprovalAssignHandle",
                "AP_ApprovalAssignHandleH5"
            };

            // A view with no parent yields an empty ID, which the next check treats as no match.
            var currentParentFormId = this.View.ParentFormView == null ? "" : this.View.ParentFormView.BillBusinessInfo.GetForm().Id;

            if (!string.IsNullOrWhiteSpace(currentParentFormId) && listVFormids.Any(o => o.EqualsIgnoreCase(currentParentFormId)))
            {
                this.View.StyleManager.SetEnabled(mainOrgField, Model.DataObject, "WF", false);
                return;
            }

            // On mobile, with the FIsNewApprovalProcess parameter on (it defaults to false when
            // unset), the lock applies only if ShowAssignApprovalH5 recorded an approval page for
            // this view.
            if (this.View.Context.ClientType == ClientType.Mobile
                && ObjectUtils.Object2Bool(SystemParameterServiceHelper.GetParamter(this.View.Context, 0, 0, "WF_SystemParameter", "FIsNewApprovalProcess", 0), false))
            {
                var assignApprovalH5FormPageId = ObjectUtils.Object2String(this.View.OpenParameter.GetCustomParameter("AssignApprovalH5FormPageId"));
                if (!string.IsNullOrWhiteSpace(assignApprovalH5FormPageId))
                {
                    this.View.StyleManager.SetEnabled(mainOrgField, Model.DataObject, "WF", false);
                }
            }
        }
        /// <summary>
        /// 加载类变量
        /// </summary>
        private AssignVarStruct loadStruct = new AssignVarStruct();
        /// <summary>
        /// Because this is a struct held in a field, assignments such as loadStruct.BillId change
        /// the field itself. Each load resets it by assigning a fresh value.
        /// </summary>
        private struct AssignVarStruct
        {
            /// <summary>
            /// 表单ID
            /// </summary>
            public string Formid { get; set; }

            /// <summary>
            /// 单据ID
            /// </summary>
            public string BillId { get; set; }

            /// <summary>
            /// 任务ID
            /// </summary>
            public string AssignId { get; set; }

            /// <summary>
            /// 存在未完成流程实例
            /// </summary>
            public bool IsExist { get; set; }

            /// <summary>
            /// 单据任务字典
            /// </summary>
            public Dictionary<string, string> DicAssign { get; set; }

            /// <summary>
            /// 活动控件
            /// </summary>
            public ElementControlCollection EleCtrCollection { get; set; }
        }
    }
}

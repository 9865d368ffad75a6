/*
 * Hosts a workflow approval task inside a container form. The task's handling form is loaded as an
 * embedded child page, toolbar clicks are forwarded to that child, and the user can step to the
 * previous or next task of the list page the form was opened from. OnInitialize collects the task
 * ids and the starting position. AfterBindData and ReLoadForm call ShowApprovalDeal, which records
 * the child page id in _previousPageId, rebuilds the toolbar through SetMainBarMenu and refreshes
 * the title. BarItemClick, DealAssign and BillProcess reach the child through that page id.
 * EnableDealMenus and BeforeClosed release the task being left through UnlockAssignmentsByAdmin,
 * and EnableDealMenus also tracks which tasks keep their action menus disabled.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using Kingdee.BOS.Core;
using Kingdee.BOS.Core.DynamicForm;
using Kingdee.BOS.Core.DynamicForm.PlugIn;
using Kingdee.BOS.Core.DynamicForm.PlugIn.Args;
using Kingdee.BOS.Core.DynamicForm.PlugIn.ControlModel;
using Kingdee.BOS.Core.Metadata;
using Kingdee.BOS.Core.Metadata.BarElement;
using Kingdee.BOS.JSON;
using Kingdee.BOS.ServiceHelper;
using Kingdee.BOS.Workflow.Assignment;
using Kingdee.BOS.Workflow.Model;
using Kingdee.BOS.Workflow.Models;
using Kingdee.BOS.Workflow.Models.EnumStatus;
using Kingdee.BOS.Workflow.Models.Template.Config;
using Kingdee.BOS.Workflow.ServiceHelper;
using Kingdee.BOS.Resource;
using Kingdee.BOS.Util;

namespace Kingdee.BOS.Workflow.PlugIns
{
    /// <summary>
    /// 审批流待办任务处理主界面
    /// </summary>
    [Description("审批流待办任务处理主界面")]
    [HotUpdate]
    public class ApprovalAssignDealCase : AbstractDynamicFormPlugIn
    {
        #region priviate/protected/public 全局变量定义
        /// <summary>
        /// Approval assignment of the task currently shown; set in ShowApprovalDeal and read by
        /// SetMainBarMenu for the object type id and by SetFormTitle.
        /// </summary>
        protected ApprovalAssign _policy;
        /// <summary>
        /// Holds the operation status in its string form, taken from _formStatus during
        /// initialization.
        /// </summary>
        protected object _operationStatus;
        /// <summary>
        /// Id of the task currently shown; EnableDealMenus and BeforeClosed release this id when
        /// the user leaves it.
        /// </summary>
        private string _assignId;
        /// <summary>
        /// 操作状态
        /// </summary>
        private OperationStatus _formStatus;
        /// <summary>
        /// 分派任务状态
        /// </summary>
        private ApprovalItemStatus _assignStatus;
        /// <summary>
        /// Ids of tasks whose action menus must stay disabled when the user navigates back to them;
        /// only EnableDealMenus fills it.
        /// </summary>
        private List<string> _disabledMenuAssigns = new List<string>();
        /// <summary>
        /// Page id of the embedded child handling form; every forwarded click and each reload looks
        /// the child up by this id, so it must be updated after each ShowForm.
        /// </summary>
        private string _previousPageId = "";
        /// <summary>
        /// One-based position of the current task inside _selectedAssignIds; AfterBindData clamps
        /// it and next/previous navigation moves it by one.
        /// </summary>
        private int _CurRow;
        //获取 流程过程明显控件
        ElementControlCollection m_elementControl = null;

        #endregion
        #region 重写方法
        public override void OnInitialize(InitializeEventArgs e)
        {
            base.OnInitialize(e);
            this._formStatus = AssignApprovalBaseEdit.GetParameterOperationStatus(this.View);
            this._operationStatus = this._formStatus.ToString();
            this._assignId = AssignApprovalBaseEdit.GetParameterAssignId(View);
            // Starts with just the task passed in the open parameters, so the form works on a
            // single task when it is not opened from a suitable list page.
            this._selectedAssignIds.Clear();
            this._selectedAssignIds.Add(this._assignId);
            this._CurRow = 1;
            // When the parent is a list page whose selected row carries FAssignId, the single id
            // is replaced by the ids of every row on the current page, so next/previous can walk
            // through them in display order.
            if (View.ParentFormView != null && View.ParentFormView is Kingdee.BOS.Core.List.IListView parentView)
            {
                if (parentView.CurrentSelectedRowInfo != null && parentView.CurrentSelectedRowInfo.DataRow.ColumnContains("FAssignId"))
                {
                    this._selectedAssignIds.Clear();
                    var curSelectedRowInfo = parentView.CurrentSelectedRowInfo;
                    // RowKey is only a fallback; the loop overwrites it with the row's one-based
                    // position on the page when the keys match. For example, if the selected row
                    // is the third on the page, _CurRow becomes 3 and the list holds all page ids.
                    this._CurRow = curSelectedRowInfo.RowKey;
                    var pageRows = parentView.CurrentPageRowsInfo.Count;
                    var currentPageRowsInfo = ((Kingdee.BOS.Core.List.IListView)View.ParentFormView).CurrentPageRowsInfo;
                    for (int i = 0; i < currentPageRowsInfo.Count; i++)
                    {
                        if (currentPageRowsInfo[i].RowKey == curSelectedRowInfo.RowKey)
                        {
                            this._CurRow = i + 1;
                        }
                        this._selectedAssignIds.Add(Convert.ToString(currentPageRowsInfo[i].DataRow["FAssignId"]));
                    }
                }
            }

            this._assignStatus = AssignApprovalBaseEdit.GetParameterItemStatus(this.View);

            #region 设置提交按钮的数据同步
            var tbSubmit = View.GetMainBarItem("tbWFSubmit");
            if (tbSubmit != null)
                tbSubmit.IsMergeCommitData = true;
            #endregion
        }
        /// <summary>
        /// Builds the title from the current policy and activity control, applies it as both the
        /// inner and the form title, then pushes the change to the client.
        /// </summary>
        private void SetFormTitle()
        {
            var title = AssignApprovalBaseEdit.CreateFormTitle(this.Context, this._policy, m_elementControl);
            View.SetInnerTitle(title);
            View.SetFormTitle(title);
            View.SendDynamicFormAction(View);
        }

        public override void AfterBindData(EventArgs e)
        {
            base.AfterBindData(e);

            if (!this._selectedAssignIds.Any())
            {
                return;
            }

            // Clamps the position to the range 1..count before indexing. For example, with 4 ids a
            // position of 6 becomes 4 and a position of 0 becomes 1; an empty list has already
            // returned above.
            this._CurRow = Math.Min(Math.Max(this._CurRow, 1), this._selectedAssignIds.Count());
            this._assignId = this._selectedAssignIds[this._CurRow - 1];

            ShowApprovalDeal(this._assignId);

            View.AddAction("SetMainMenuServerLock", true);
            WorkflowPlugInHelper.SetMenuDockRight(this.View, "tbWFShowDiscuss");
        }

        private const string NEXTAPPROVAL_KEY = "TBNEXTAPPROVAL";
        private const string PREVIOUSAPPROVAL_KEY = "TBPREVIOUSAPPROVAL";

        /// <summary>
        /// The key is upper-cased for matching, so the cases below match whatever casing the client
        /// sends.
        /// </summary>
        public override void BarItemClick(BarItemClickEventArgs e)
        {
            switch (e.BarItemKey.ToUpper())
            {
                // 复用提交按钮逻辑
                case "TBWFSUBMIT":
                    // Submit is carried out by the embedded child form, found through
                    // _previousPageId; if that view is gone, the click does nothing here.
                    var view = this.View.GetView(_previousPageId);
                    if (view != null)
                    {
                        (view as IDynamicFormViewService).MainBarItemClick(e.BarItemKey);
                        View.SendDynamicFormAction(view);
                        // The child reports its result through the session key SubmitSuccess. On a
                        // true value, the current task is released, its action menus are disabled,
                        // and the False flag is stored so that navigating away later records this
                        // task as handled.
                        if (this.View.Session.TryGetValue("SubmitSuccess", out var isSuccess) && isSuccess != null && Convert.ToBoolean(isSuccess))
                        {
                            this.EnableDealMenus(false, this._assignId, string.Empty);
                        }

                        // The toolbar is unlocked on every path that finds the child view, whether
                        // or not the submit succeeded.
                        JSONArray lockViews = new JSONArray();
                        lockViews.Add("ToolBar");
                        this.View.AddAction("UnlockControlView", lockViews);

                    }
                    break;
                // 点击转批后的回调
                case "TBWFFORWARD":
                    // Workflow action keys are forwarded to the child; the discuss, process and
                    // chart keys are passed in their mixed-case form rather than the upper-cased
                    // switch value.
                    DealAssign("TBWFFORWARD");
                    break;
                case "TBWFADDSIGN":
                    DealAssign("TBWFADDSIGN");
                    break;
                case "TBWFPASSROUND":
                    DealAssign("TBWFPASSROUND");
                    break;
                case "TBWFSHOWDISCUSS":
                    DealAssign("tbWFShowDiscuss");
                    break;
                case "TBWFVIEWPROCESS":
                    DealAssign("tbWFViewProcess");
                    break;
                case "TBWFCHARTFLOWWAY":
                    DealAssign("tbWFChartFlowWay");
                    break;
                case NEXTAPPROVAL_KEY:
                    // Navigation is ignored unless the parent is a list page.
                    if (View.ParentFormView is Kingdee.BOS.Core.List.IListView)
                    {
                        if (this._CurRow < this._selectedAssignIds.Count)
                        {
                            // Before switching, EnableDealMenus releases the task being left and
                            // decides whether the new task's menus are enabled. Then _assignId
                            // changes and ReLoadForm replaces the child page. For example, with 5
                            // tasks and a position of 2, the third id becomes current.
                            this._CurRow++;
                            if (this._CurRow > 0 && this._CurRow <= this._selectedAssignIds.Count)
                            {
                                string newAssignId = this._selectedAssignIds[this._CurRow - 1];
                                EnableDealMenus(null, this._assignId, newAssignId);

                                this._assignId = newAssignId;
                                ReLoadForm(this._assignId);
                            }
                        }
                        else
                        {
                            //已是最后一单时提示
                            View.ShowMessage(ResManager.LoadKDString("已是当前任务处理列表的最后一条任务！", "002406030028743", SubSystemType.WF));
                            // At the last task, the toolbar is unlocked and the method returns, so
                            // BillProcess is not reached for this click.
                            JSONArray lockStrs= new JSONArray();
                            lockStrs.Add("ToolBar");
                            this.View.AddAction("UnlockControlView", lockStrs);
                            return;
                        }
                    }
                    break;
                case PREVIOUSAPPROVAL_KEY:
                    if (View.ParentFormView is Kingdee.BOS.Core.List.IListView )
                    {
                        if (this._CurRow > 1)
                        {
                            // Mirrors the next case with position 1 as the floor; from the first
                            // task only the message is shown.
                            this._CurRow--;
                            if (this._CurRow > 0 && this._CurRow <= this._selectedAssignIds.Count)
                            {
                                string newAssignId = this._selectedAssignIds[this._CurRow - 1];
                                EnableDealMenus(null, this._assignId, newAssignId);

                                this._assignId = newAssignId;
                                ReLoadForm(this._assignId);
                            }
                        }
                        else
                        {
                            View.ShowMessage(ResManager.LoadKDString("已是当前任务处理列表的第一条任务！", "002406000003802", SubSystemType.WF));
                            JSONArray lockStrs = new JSONArray();
                            lockStrs.Add("ToolBar");
                            this.View.AddAction("UnlockControlView", lockStrs);
                            return;
                        }
                    }
                    break;
                default:
                    break;

            }

            // Every path that does not return reaches BillProcess, including successful navigation
            // and the tbWF keys already handled above.
            this.BillProcess(e.BarItemKey);
        }

        /// <summary>
        /// 动态表单单据操作处理
        /// </summary>
        /// <param name="barItemKey"></param>
        private void BillProcess(string barItemKey)
        {

            // The prefix test ignores case, so TBWFSUBMIT and tbWFSubmit are both skipped here.
            // Keys such as TBNEXTAPPROVAL do not match and are passed on to the current child
            // page.
            if (!barItemKey.StartsWith("tbWF", StringComparison.OrdinalIgnoreCase))
            {
                var view = this.View.GetView(_previousPageId);
                if (view != null)
                {
                    (view as IDynamicFormViewService).MainBarItemClick(barItemKey);
                    View.SendDynamicFormAction(view);
                }
            }
        }

        /// <summary>
        /// Releases the current task through UnlockAssignmentsByAdmin before the form closes, then
        /// refreshes a parent that is not the main page.
        /// </summary>
        public override void BeforeClosed(BeforeClosedEventArgs e)
        {
            //静默释放任务
            if (!StringUtils.IsEmpty(_assignId))
                AssignmentServiceHelper.UnlockAssignmentsByAdmin(View.Context, new List<string>() { _assignId });
            // 此处处理，父页面刷新
            if (View.ParentFormView != null && View.ParentFormView.Model != null
                && !StringUtils.EqualsIgnoreCase(FormConst.MainPageId, View.ParentFormView.PageId))
            {
                // The refresh is sent to the client explicitly so the list the task came from
                // redraws with the updated state.
                View.ParentFormView.Refresh();
                View.SendDynamicFormAction(View.ParentFormView);
            }
            base.BeforeClosed(e);
        }
        /// <summary>
        /// 根据以后任务Id重新加载动态表单
        /// </summary>
        /// <param name="assignId"></param>
        private void ReLoadForm(string assignId)
        {
            // The previous child page is closed before the next one is shown, so only one handling
            // form sits in the container; the close must be sent to the client as an action.
            if (this._selectedAssignIds.Count > 0)
            {
                //移除以前动态表单
                if (!string.IsNullOrWhiteSpace(this._previousPageId))
                {
                    var oldPreviousView = View.GetView(this._previousPageId);
                    if (oldPreviousView != null)
                    {
                        oldPreviousView.Close();
                        View.SendDynamicFormAction(oldPreviousView);

                    }
                }
                //重新显示动态界面
                ShowApprovalDeal(assignId);
            }

        }

        /// <summary>
        /// 显示当前动态表单任务的子界面
        /// </summary>
        /// <param name="assignId"></param>
        private void ShowApprovalDeal(string assignId)
        {
            // A Change process type opens the change-approval form and uses FRadioGroup as the
            // control to lock; other types open the approval handling form with FRApprovalGroup.
            // Mobile clients get the H5 forms in both branches.
            string tagetKey = string.Empty;
            DynamicFormShowParameter parameter = new DynamicFormShowParameter();
            // NewTabPage is overwritten by InContainer below, so the child is embedded in FPanel
            // or, on mobile, in FFlowLayout.
            parameter.OpenStyle.ShowType = ShowType.NewTabPage;
            this._policy = AssignmentServiceHelper.GetApprovalAssignByAssignId(Context, assignId);
            var processType = AssignmentServiceHelper.GetProcessTypeByAssginId(Context, assignId);
            if (processType == ProcessType.Change)
            {
                parameter.FormId = Context.ClientType == ClientType.Mobile ? "WF_AssignmentApprovalH5" : WFDynamicFormConst.AssignmentApprovalForm;
                tagetKey = "FRadioGroup";
            }
            else
            {
                parameter.FormId = Context.ClientType == ClientType.Mobile ? "AP_ApprovalAssignHandleH5" : "AP_ApprovalAssignHandle";
                tagetKey = "FRApprovalGroup";
            }
            // A fresh GUID per load lets the old child be closed by its id while the new one is
            // shown; CasePageId hands this container's page id to the child.
            parameter.PageId = Guid.NewGuid().ToString();
            parameter.CustomParams.Add("AssignId", assignId);
            parameter.CustomParams.Add("Status", _assignStatus.ToString());
            parameter.CustomParams.Add("OperationStatus", AssignApprovalBaseEdit.GetParameterOperationStatus(View).ToString());
            parameter.CustomParams.Add("CasePageId", View.PageId);
            parameter.ParentPageId = View.OpenParameter.ParentPageId;
            parameter.OpenStyle.ShowType = ShowType.InContainer;
            parameter.OpenStyle.TagetKey = Context.ClientType == ClientType.Mobile ? "FFlowLayout" : "FPanel";
            View.ShowForm(parameter);
            // Recorded only after ShowForm; DealAssign, BillProcess, the submit case and
            // ReLoadForm all use it to reach the current child.
            _previousPageId = parameter.PageId;

            // In VIEW status, submit is hidden and the approval group and FNextActHandler controls
            // of the child are disabled. The activity control must be loaded before
            // SetMainBarMenu, which reads it.
            bool isProcess = !(AssignApprovalBaseEdit.GetParameterOperationStatus(this.View) == OperationStatus.VIEW); //任务只读时不需要设置菜单
            //申请单流程环节控件
            m_elementControl = WorkflowTemplateServiceHelper.GetActivityControlByAssignId(Context, assignId);
            ////设置子界面的菜单隐藏
            SetMainBarMenu(isProcess);

            //根据流程设置，审批视图决定哪些按钮可用（目前只要单据可编辑，默认都是可用）
            var view = View.GetView(_previousPageId);
            if (view != null)
            {
                view.StyleManager.SetEnabled(tagetKey, "statueControl", isProcess);
                view.StyleManager.SetEnabled("FNextActHandler", "statueControl", isProcess);
            }
            // Runs last because the title needs both _policy and m_elementControl of the new task.
            SetFormTitle();
        }

        /// <summary>
        /// 设置动态表单的显示模式
        /// </summary>
        /// <param name="isProcess">true:切换为查看显示模式,显示提交按钮,false:切换为查看显示模式,隐藏提交按钮</param>
        private void SetMainBarMenu(bool isProcess)
        {
            //显示提交
            BarItemControl item = View.GetMainBarItem("tbWFSubmit");
            if (item != null)
                item.Visible = isProcess;
            //隐藏其他菜单
            MenuControl menu = View.GetMainMenu();
            // Removes the extra items added for the previous task and empties extBarItemKeys, so
            // reloading for another task does not stack menu items.
            List<string> menuKeys = new List<string>();
            foreach (var key in extBarItemKeys)
            {
                menuKeys.Add(key);
            }
            menu.RemoveMenuBarItems(menuKeys);
            this.extBarItemKeys.Clear();
            #region 根据控件是否可见确定是否显示菜单，默认不可见

            // Metadata comes from the layout named by the activity control when one is set,
            // otherwise from the object type's default form.
            FormMetadata elevationFormMetadata;
            if (m_elementControl != null && !string.IsNullOrEmpty(m_elementControl.LayoutId)) {
                elevationFormMetadata = MetaDataServiceHelper.GetFormMetaData(View.Context, _policy.ObjectTypeId, m_elementControl.LayoutId);
            }
            else {
                elevationFormMetadata = MetaDataServiceHelper.GetFormMetaData(View.Context, _policy.ObjectTypeId);
            }
            var formMenuElement = elevationFormMetadata.GetLayoutInfo().GetFormAppearance().Menu;

            // Starts from the attachment-manager items the helper finds in that form menu, or from
            // an empty dictionary when the helper returns null.
            var menus = WorkflowPlugInHelper.GetAttachmentMgrBarDict(elevationFormMetadata, formMenuElement) ?? new System.Collections.Concurrent.ConcurrentDictionary<string, BarItem>();
            System.Collections.Concurrent.ConcurrentDictionary<string, BarItemElementControl> setConfigByMenuKey = new System.Collections.Concurrent.ConcurrentDictionary<string, BarItemElementControl>();


            if (m_elementControl != null && m_elementControl.BarItemElementCollection != null)
            {
                #region
                // Any bar item configured on the activity makes the configured list replace the
                // helper's items entirely.
                if (m_elementControl.BarItemElementCollection.Count > 0)
                {
                    //如果从配置菜单设定过按钮展示模式，则清空添加到表单菜单的所有按钮
                    menus.Clear();
                }
                foreach (var barItemElementControl in m_elementControl.BarItemElementCollection)
                {
                    // Visible items that also exist in the form menu are added as web controls.
                    // Each is shown with its title, disabled when the activity locks it, and
                    // placed against tbWFSubmit. Its key is kept in extBarItemKeys so the next
                    // call can remove it.
                    if (barItemElementControl != null && barItemElementControl.IsVisable)
                    {
                        BarItem barItem = formMenuElement.GetBarItem(barItemElementControl.Key);
                        if (barItem != null)
                        {
                            //删除修改过的，然后再进行添加，避免阅批配置了系统里其他菜单
                            BarItem removeItem;
                            if (barItem.Key != null && menus.ContainsKey(barItem.Key))
                            {
                                menus.TryRemove(barItemElementControl.Key, out removeItem);
                            }
                            var widgetBarItem = barItem.CreateWebControl();
                            widgetBarItem["visible"] = true;
                            widgetBarItem["showTitle"] = true;
                            widgetBarItem["disabled"] = barItemElementControl.IsLock;
                            menu.AddMenuBarItem(widgetBarItem, "tbWFSubmit");
                            this.extBarItemKeys.Add(barItem.Key);
                        }
                    }
                    else if (barItemElementControl != null && !barItemElementControl.IsVisable && menus.ContainsKey(barItemElementControl.Key))
                    {
                        //这种情况是的菜单控件在表单中没配置，工作流中配置了
                        BarItem removeItem;
                        menus.TryRemove(barItemElementControl.Key, out removeItem);
                    }
                }
                #endregion
            }
            //字典转换为集合
            var elements = menus.Values.ToList();
            //菜单菜单排序处理
            WorkflowPlugInHelper.AddAttachmentMgrMenus(menu, elements, setConfigByMenuKey, this.extBarItemKeys, "tbWFSubmit");
            #endregion
        }

        #endregion
        #region private/protected方法/辅助方法
        /// <summary>
        /// 派发动态表单菜单
        /// </summary>
        /// <param name="barItemKey"></param>
        private void DealAssign(string barItemKey)
        {
            // The click is replayed on the child page and the resulting actions are sent to the
            // client; when the child cannot be found, the click is dropped.
            var view = this.View.GetView(_previousPageId);
            if (view != null)
            {
                (view as IDynamicFormViewService).MainBarItemClick(barItemKey);
                View.SendDynamicFormAction(view);
            }
        }

        /// <summary>
        /// 禁用菜单
        /// </summary>
        /// <param name="enableOrUnknown">是否禁用菜单，如果传null则根据历史记录决定是否启用</param>
        private void EnableDealMenus(bool? enableOrUnknown, string currentAssignId, string newAssignId)
        {
            //静默释放任务
            if (!StringUtils.IsEmpty(currentAssignId))
                AssignmentServiceHelper.UnlockAssignmentsByAdmin(View.Context, new List<string>() { currentAssignId });
            // Reads the flag saved by the previous call. When it reads "False", the task being
            // left had its menus disabled, so it is remembered; after a successful submit, this
            // records the submitted task.
            var enableStr = Convert.ToString(View.OpenParameter.GetCustomParameter(ApprovalAssignDealCase.KEY_EnableDealMenu));
            if (enableStr == false.ToString() && !_disabledMenuAssigns.Contains(currentAssignId))
            {
                _disabledMenuAssigns.Add(currentAssignId);
            }

            // An explicit true enables the menus and an explicit false disables them; null leaves
            // the choice to the history check below.
            bool enable = (enableOrUnknown ?? false) && enableOrUnknown != null;
            if (enableOrUnknown == null)
            {
                // For example, submitting on task A stores False; moving on to B calls (null, A,
                // B), which records A and enables B's menus. Going back calls (null, B, A), finds
                // A and disables the menus again.
                if (_disabledMenuAssigns.Contains(newAssignId))
                {
                    enable = false;
                }
                else
                {
                    enable = true;
                }
            }

            // Storing the result tells the next call the state of the task it is leaving.
            View.OpenParameter.SetCustomParameter(KEY_EnableDealMenu, enable);
            View.GetMainBarItem("tbWFSubmit").Enabled = enable;
            View.GetMainBarItem("tbWFForward").Enabled = enable;
            View.GetMainBarItem("tbWFAddsign").Enabled = enable;
            View.GetMainBarItem("tbWFPassRound").Enabled = enable;
            View.GetMainBarItem("tbWFShowDiscuss").Enabled = enable;
        }
        #endregion
        public const string KEY_DealSuccess = "DealSuccess";
        /// <summary>
        /// 右键按钮显示的键值
        /// </summary>
        public const string KEY_EnableDealMenu = "KEY_EnableDealMenu";

        /// <summary>
        /// Task ids in list order; it holds a single id unless OnInitialize found a list page
        /// parent with FAssignId rows.
        /// </summary>
        private List<string> _selectedAssignIds = new List<string>();
        /// <summary>
        /// Keys of the menu items added for the current task, removed at the start of the next
        /// SetMainBarMenu call.
        /// </summary>
        private List<string> extBarItemKeys = new List<string>();

    }
}

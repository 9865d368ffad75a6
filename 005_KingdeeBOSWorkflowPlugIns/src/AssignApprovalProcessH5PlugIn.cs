/*
 * Hosts the H5 page for handling workflow to-do tasks. It reads the assignment, operation status
 * and approval item status from the view, opens that assignment's bill as a floating child form,
 * and builds extra main-menu items from the activity's configuration. Workflow toolbar clicks go
 * to the approval view, which is found from BillPageId and AssignId. Other keys go to the bill
 * view. Next and previous step through _selectedAssignIds by the 1-based _CurRow, which unlocks
 * the old assignment and reloads the bill. Closing the page unlocks the current assignment and
 * refreshes the parent view.
 */
using Kingdee.BOS.JSON;
using Kingdee.BOS.Core;
using Kingdee.BOS.Core.Bill;
using Kingdee.BOS.Core.DynamicForm;
using Kingdee.BOS.Core.DynamicForm.PlugIn;
using Kingdee.BOS.Core.DynamicForm.PlugIn.Args;
using Kingdee.BOS.Core.List;
using Kingdee.BOS.Core.Metadata;
using Kingdee.BOS.Core.Metadata.BarElement;
using Kingdee.BOS.Util;
using Kingdee.BOS.Workflow.ServiceHelper;
using Kingdee.BOS.Workflow.Models.Template.Config;
using Kingdee.BOS.Resource;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Collections.Concurrent;
using System.ComponentModel;
using Kingdee.BOS.Workflow.Assignment;
using Kingdee.BOS.ServiceHelper;

namespace Kingdee.BOS.Workflow.PlugIns
{
    [Description("H5端新版待办任务处理界面")]
    [HotUpdate]
    public class AssignApprovalProcessH5PlugIn : AbstractDynamicFormPlugIn
    {
        #region 定义工具栏标识常量

        /// <summary>
        /// Workflow toolbar keys. BarItemClick compares them case-insensitively, so the letter case
        /// of a key does not affect matching there.
        /// </summary>
        private const string BarItem_tbWFSubmit = "tbWFSubmit";
        private const string BarItem_tbWFForward = "tbWFForward";
        private const string BarItem_tbWFAddsign = "tbWFAddsign";
        private const string BarItem_tbWFPassRound = "tbWFPassRound";
        private const string BarItem_tbWFShowDiscuss = "tbWFShowDiscuss";
        private const string BarItem_tbWFShowApproval = "tbWFShowApproval";
        // 流程跟踪
        private const string BarItem_tbWFViewProcess = "tbWFViewProcess";
        // 审批流程
        private const string BarItem_tbWFChartFlowWay = "tbWFChartFlowWay";

        /// <summary>
        /// Next and previous keys, matched case-insensitively in BarItemClick just like the
        /// workflow keys.
        /// </summary>
        private const string BarItem_tbNextApproval = "TBNEXTAPPROVAL";
        private const string BarItem_tbPreviousApproval = "TBPREVIOUSAPPROVAL";
        /// <summary>
        /// 从其他插件传入，标识待办审批菜单是否可用
        /// </summary>
        public const string CustomParam_EnableDealMenu = "KEY_EnableDealMenu";

        #endregion

        #region Class变量声明

        /// <summary>
        /// Read once in OnInitialize. VIEW makes ShowApprovalDeal open the approval item read-only,
        /// and any status other than EDIT passes true to SetMainBarMenu.
        /// </summary>
        protected Kingdee.BOS.Core.Metadata.OperationStatus OperationStatus { get; private set; }

        /// <summary>
        /// Assignment currently on screen. It is replaced on next/previous and unlocked on close or
        /// when switching away.
        /// </summary>
        protected string AssignId { get; private set; }

        /// <summary>
        /// Passed with AssignId whenever the process instance ID is resolved (discussion, chart,
        /// flow way).
        /// </summary>
        protected Kingdee.BOS.Workflow.Models.EnumStatus.ApprovalItemStatus ApprovalItemStatus { get; private set; }

        /// <summary>
        /// Loaded by ShowApprovalDeal; its ObjectTypeId and KeyValue choose the bill form and the
        /// record to open.
        /// </summary>
        protected Kingdee.BOS.Workflow.Assignment.ApprovalAssign ApprovalAssign { get; private set; }

        /// <summary>
        /// Page ID of the floating bill opened by ShowApprovalDeal. It stays null until the first
        /// ShowApprovalDeal call, and GetBillView and GetApprovalView both depend on it.
        /// </summary>
        protected string BillPageId { get; private set; }

        /// <summary>
        /// Assignments whose deal menus must stay disabled when the user navigates back to them;
        /// filled only by EnableDealMenus.
        /// </summary>
        private List<string> _disabledMenuAssigns = new List<string>();
        /// <summary>
        /// Ordered assignment IDs the user can step through. OnInitialize always leaves at least
        /// the passed assignment here unless a list view supplies its rows.
        /// </summary>
        private List<string> _selectedAssignIds = new List<string>();
        /// <summary>
        /// 1-based position in _selectedAssignIds, so 1 means index 0. AfterBindData clamps it into
        /// range before use.
        /// </summary>
        private int _CurRow = 0;

        /// <summary>
        /// Keys of menu items this plugin added to the main menu, so SetMainBarMenu can remove them
        /// before adding the next assignment's items.
        /// </summary>
        private List<string> extBarItemKeys = new List<string>();

        /// <summary>
        /// 流程处理菜单
        /// </summary>
        private static string[] WFMenuItems = new string[]
        {
            BarItem_tbWFSubmit, BarItem_tbWFForward,BarItem_tbWFAddsign,
            BarItem_tbWFPassRound, BarItem_tbWFShowDiscuss
        };
        #endregion

        #region 插件事件程序

        /// <summary>
        /// 界面初始化
        /// </summary>
        /// <param name="e"></param>
        public override void OnInitialize(InitializeEventArgs e)
        {
            base.OnInitialize(e);
            // The default covers a single assignment at row 1; a parent list view may replace both
            // below.
            AssignId = AssignApprovalBaseEdit.GetParameterAssignId(View);
            this.OperationStatus = AssignApprovalHelper.GetParameterOperationStatus(View);
            this.ApprovalItemStatus = AssignApprovalHelper.GetApprovalItemStatus(View);
            _selectedAssignIds.Clear();
            _selectedAssignIds.Add(AssignId);
            _CurRow = 1;
            if (View.ParentFormView is IListView)
            {
                var listView = View.ParentFormView as IListView;
                // Only when the selected row carries an FAssignId column, every row on the current
                // list page becomes a navigable assignment, in page order.
                if (listView.CurrentSelectedRowInfo != null && listView.CurrentSelectedRowInfo.DataRow.ColumnContains("FAssignId"))
                {
                    _selectedAssignIds.Clear();
                    var currentSelectIndex = listView.CurrentSelectedRowInfo;
                    // RowKey is a temporary value that the loop overwrites with the row's 1-based
                    // page position. For example, with RowKeys 101, 205, 310 and 205 selected, the
                    // list holds three IDs and _CurRow becomes 2. If no row matches, the RowKey
                    // stays and AfterBindData clamps it.
                    _CurRow = currentSelectIndex.RowKey;
                    var assignSelections = listView.CurrentPageRowsInfo;
                    for (int i = 0; i < assignSelections.Count; i++)
                    {
                        if (assignSelections[i].RowKey == currentSelectIndex.RowKey)
                        {
                            _CurRow = i + 1; //网页多表头获取到的选择行序号  RowKey存储的是数据库的ID

                        }
                        _selectedAssignIds.Add(Convert.ToString(assignSelections[i].DataRow["FAssignId"]));
                    }
                }
            }

            // Skipped silently when the submit item is missing from the main bar.
            var barItem = this.View.GetMainBarItem(BarItem_tbWFSubmit);
            if (barItem != null)
            {
                barItem.IsMergeCommitData = true;
            }
        }

        /// <summary>
        /// 界面绑定数据后
        /// </summary>
        /// <param name="e"></param>
        public override void AfterBindData(EventArgs e)
        {
            base.AfterBindData(e);
            // Only the HTML client gets the light background on the flow layout container that
            // hosts the floating bill.
            if (Context.ClientType == Kingdee.BOS.ClientType.HTML)
                View.GetControl("FFLOWLAYOUT").InvokeControlMethod("setInlineStyleValue", new object[] { "background:#FAFCFF;" });

            // Without any assignment there is nothing to open, so the menus and discussion count
            // are also left untouched.
            if (_selectedAssignIds.Any() == false)
                return;

            // Clamps _CurRow to 1..Count, e.g. an unmatched RowKey of 205 with 3 IDs becomes 3,
            // and 0 becomes 1. AssignId is then taken from that slot, so it may differ from the ID
            // read in OnInitialize.
            _CurRow = Math.Max(1, (Math.Min(_CurRow, _selectedAssignIds.Count)));
            AssignId = _selectedAssignIds[_CurRow - 1];
            this.ShowApprovalDeal(AssignId);
            View.AddAction("SetMainMenuServerLock", true);

            WorkflowPlugInHelper.SetMenuDockRight(View, BarItem_tbWFShowApproval);
            SetDiscussCount();

            // When the parent is the smart agency task card, next/previous are hidden because that
            // card supplies no list to step through.
            if (this.View.ParentFormView != null && this.View.ParentFormView.BillBusinessInfo != null
                && StringUtils.EqualsIgnoreCase(this.View.ParentFormView.BillBusinessInfo.GetForm().Id, "BOS_Html5SmartAgencyTaskCard"))
            {
                this.View.GetMainBarItem("tbPreviousApproval").Visible = false;
                this.View.GetMainBarItem("tbNextApproval").Visible = false;
            }
        }

        /// <summary>
        /// 工具栏按钮单击后
        /// </summary>
        /// <param name="e"></param>
        public override void BarItemClick(BarItemClickEventArgs e)
        {

            // Dispatches toolbar clicks case-insensitively. Submit, forward, add-sign and
            // pass-round are replayed as FBtn* button clicks on the approval view; unmatched keys
            // fall through to the bill.
            if (StringUtils.EqualsIgnoreCase(e.BarItemKey, BarItem_tbWFSubmit))
            {
                this.DoSubmit("FBtnWFSubmit");
            }
            else if (StringUtils.EqualsIgnoreCase(e.BarItemKey, BarItem_tbWFForward))
            {
                this.DoDealAssign("FBtnWFForward");
            }
            else if (StringUtils.EqualsIgnoreCase(e.BarItemKey, BarItem_tbWFAddsign))
            {
                this.DoDealAssign("FBtnWFAddsign");
            }
            else if (StringUtils.EqualsIgnoreCase(e.BarItemKey, BarItem_tbWFPassRound))
            {
                this.DoDealAssign("FBtnWFPassRound");
            }
            else if (StringUtils.EqualsIgnoreCase(e.BarItemKey, BarItem_tbWFShowDiscuss))
            {
                this.ShowFormDiscuss();
            }
            else if (StringUtils.EqualsIgnoreCase(e.BarItemKey, BarItem_tbWFShowApproval))
            {
                this.DoShowApproval(e.BarItemKey);
            }
            else if (StringUtils.EqualsIgnoreCase(e.BarItemKey, BarItem_tbWFViewProcess))
            {
                this.ShowWorkflowChartForm();
            }
            else if (StringUtils.EqualsIgnoreCase(e.BarItemKey, BarItem_tbWFChartFlowWay))
            {
                this.ShowChartFlowWay();
            }
            else if (StringUtils.EqualsIgnoreCase(e.BarItemKey, BarItem_tbNextApproval))
            {
                this.DoNextApproval();
            }
            else if (StringUtils.EqualsIgnoreCase(e.BarItemKey, BarItem_tbPreviousApproval))
            {
                this.DoPreviousApproval();
            }
            else
            {
                //处理其他菜单 - 单据处理
                this.DoBillProcess(e.BarItemKey);
            }
        }

        /// <summary>
        /// 窗口关闭前
        /// </summary>
        /// <param name="e"></param>
        public override void BeforeClosed(BeforeClosedEventArgs e)
        {
            // Releases the lock on whichever assignment is showing at close time; earlier ones
            // were unlocked when the user navigated away.
            if (!StringUtils.IsEmpty(AssignId))
            {
                AssignmentServiceHelper.UnlockAssignmentsByAdmin(this.View.Context, new List<string> { AssignId });
            }

            // 解决弹窗界面关闭后，列表界面数据和列表明细界面不一致问题
            if (View.ParentFormView != null && View.ParentFormView.Model != null)
            {
                // Refreshes the parent in two cases: a non-HTML client whose parent is not the
                // main page, or an HTML client whose parent is not the console main form. The
                // console form ID depends on whether the data center is deployed as public cloud.
                if (Context.ClientType == Kingdee.BOS.ClientType.HTML
                    || !StringUtils.EqualsIgnoreCase(FormConst.MainPageId, View.ParentFormView.PageId))
                {
                    if (Context.ClientType != Kingdee.BOS.ClientType.HTML
                        || !StringUtils.EqualsIgnoreCase(View.ParentFormView.BusinessInfo.GetForm().Id, DataCenterService.IsDeployAsPublicCloud(Context) ? "BOS_O2OHtmlConsoleMain" : "BOS_HtmlConsoleMain"))
                    {
                        var parentFormView = View.ParentFormView;
                        parentFormView.Refresh();
                        // Refresh only changes server state; sending the parent's actions pushes
                        // the refreshed data to the client.
                        View.SendDynamicFormAction(parentFormView);
                    }
                }
            }

            base.BeforeClosed(e);
        }

        #endregion

        #region 处理方法

        /// <summary>
        /// 提交表单进行审批
        /// </summary>
        private void DoSubmit(string barItemKey)
        {
            // The approval view must already exist. Without it, only the toolbar lock is released
            // so the client does not stay frozen.
            IDynamicFormView approvalView = this.GetApprovalView();

            if (approvalView == null)
            {
                var nullViewUnlockParam = new JSONArray();
                nullViewUnlockParam.Add("ToolBar");
                View.AddAction("UnlockControlView", nullViewUnlockParam);
                return;
            }

            (approvalView as IDynamicFormViewService).ButtonClick(barItemKey, "");

            // Forwards the actions the approval view produced from the simulated click to the
            // client.
            this.View.SendDynamicFormAction(approvalView);

            object obj;
            // SubmitSuccess is read from the shared session. When it is true, the current
            // assignment is unlocked and its deal menus are forced off, and EnableDealMenus
            // records that state in the open parameter.
            if (this.View.Session.TryGetValue("SubmitSuccess", out obj) && obj != null && Convert.ToBoolean(obj))
            {
                this.EnableDealMenus(this.AssignId, string.Empty, false);
            }

            // 动作完成后执行界面解锁
            var unlockParam = new JSONArray();
            unlockParam.Add("ToolBar");
            View.AddAction("UnlockControlView", unlockParam);
        }

        /// <summary>
        /// 任务传阅,转交,加签
        /// </summary>
        /// <param name="barItemKey"></param>
        private void DoDealAssign(string barItemKey)
        {
            // Unlike DoSubmit, a missing approval view just returns, with no toolbar unlock.
            IDynamicFormView approvalView = this.GetApprovalView();

            if (approvalView == null)
            {
                return;
            }

            (approvalView as IDynamicFormViewService).ButtonClick(barItemKey, "");

            this.View.SendDynamicFormAction(approvalView);
        }

        /// <summary>
        /// Labels the feedback button with the unread discussion count of the assignment's process
        /// instance, e.g. 3 unread gives the label followed by "(3)" and 0 gives the plain label.
        /// The button is docked right first.
        /// </summary>
        private void SetDiscussCount()
        {
            WorkflowPlugInHelper.SetMenuDockRight(View, BarItem_tbWFShowDiscuss);
            string procInstId = AssignmentServiceHelper.GetPrcInstByAssignId(Context, this.AssignId, this.ApprovalItemStatus);
            var markCountItem = this.View.GetBarItem(string.Empty, BarItem_tbWFShowDiscuss);
            if (markCountItem != null)
            {
                long remarkCount = ProcManageServiceHelper.GetDiscussUnReadCount(this.Context, procInstId);
                if (remarkCount > 0)
                {
                    markCountItem.Text = $"{ResManager.LoadKDString("反馈", "002406030033704", SubSystemType.WORKFLOW)}({remarkCount.ToString()})";
                }
                else
                {
                    markCountItem.Text = $"{ResManager.LoadKDString("反馈", "002406030033704", SubSystemType.WORKFLOW)}";
                }
            }
        }

        /// <summary>
        /// 显示单据关联的讨论记录
        /// </summary>
        private void ShowFormDiscuss()
        {
            var discussParams = WorkflowPlugInHelper.GetShowParameterDiscussList(this.View, AssignmentServiceHelper.GetPrcInstByAssignId(this.Context, AssignId, this.ApprovalItemStatus));
            this.View.ShowForm(discussParams);
            // On HTML clients the discussion list floats over the main menu; other clients are
            // unaffected.
            this.SetChildFormFloatTarget(discussParams.PageId);
        }

        /// <summary>
        /// 显示流程图
        /// </summary>
        private void ShowWorkflowChartForm()
        {
            // 获取流程实例id, 显示流程图
            string procInstId = AssignmentServiceHelper.GetPrcInstByAssignId(this.View.Context, AssignId, this.ApprovalItemStatus);

            // The process instance is resolved fresh on each click, so it follows AssignId after
            // next/previous.
            WorkflowPlugInHelper.ShowWorkflowChartFormByProcInstId(this.View, procInstId, ShowType.NewTabPage);
        }

        /// <summary>
        /// 显示审批流程
        /// </summary>
        private void ShowChartFlowWay()
        {
            // 获取流程实例id, 显示审批流程
            string procInstId = AssignmentServiceHelper.GetPrcInstByAssignId(this.View.Context, AssignId, this.ApprovalItemStatus);

            // Uses the same process-instance lookup as the chart, shown with the parameters the
            // helper builds.
            var showParams = WorkflowPlugInHelper.GetShowParameterChartFlowWay(procInstId);

            this.View.ShowForm(showParams);
        }

        /// <summary>
        ///下一个
        /// </summary>
        private void DoNextApproval()
        {
            // Navigation only works under a list view; otherwise the click does nothing and no
            // unlock action is sent.
            if (!(View.ParentFormView is IListView))
            {
                return;
            }

            // At the last entry the user gets a notice and the toolbar is unlocked, because no
            // reload will follow.
            if (_CurRow >= _selectedAssignIds.Count)
            {
                View.ShowMessage(ResManager.LoadKDString("已是当前任务处理列表的最后一条任务！", "002406030028743", SubSystemType.WORKFLOW), MessageBoxType.Notice);
                // 动作完成后执行界面解锁
                var unlockParam = new JSONArray();
                unlockParam.Add("ToolBar");
                View.AddAction("UnlockControlView", unlockParam);
                return;
            }
            _CurRow++;
            // Second range check after incrementing; with the guard above it only trips if the
            // list changed.
            if (_CurRow <= 0 || _CurRow > _selectedAssignIds.Count)
            {
                return;
            }
            var newAssignId = _selectedAssignIds[_CurRow - 1];
            // Must run before AssignId changes: it unlocks the old assignment and records its menu
            // state. For example, with 3 IDs at row 2, this moves to row 3 and loads index 2.
            EnableDealMenus(AssignId, newAssignId);
            AssignId = newAssignId;
            this.ReLoadForm(AssignId);

        }

        /// <summary>
        /// 上一个
        /// </summary>
        private void DoPreviousApproval()
        {
            if (!(View.ParentFormView is IListView))
            {
                return;
            }

            // Mirrors DoNextApproval: row 1 is the lower bound, so a click there only shows a
            // notice and unlocks the toolbar.
            if (_CurRow <= 1)
            {
                View.ShowMessage(ResManager.LoadKDString("已是当前任务处理列表的第一条任务！", "002406000003802", SubSystemType.WORKFLOW), MessageBoxType.Notice);
                // 动作完成后执行界面解锁
                var unlockParam = new JSONArray();
                unlockParam.Add("ToolBar");
                View.AddAction("UnlockControlView", unlockParam);
                return;
            }
            _CurRow--;

            if (_CurRow <= 0 || _CurRow > _selectedAssignIds.Count)
            {
                return;
            }
            var newAssignId = _selectedAssignIds[_CurRow - 1];
            // Same order as in next: the old ID is unlocked and recorded before the new one is
            // loaded.
            EnableDealMenus(AssignId, newAssignId);
            AssignId = newAssignId;
            this.ReLoadForm(AssignId);

        }

        /// <summary>
        /// 执行单据工具栏项
        /// </summary>
        /// <param name="barItemKey"></param>
        private void DoBillProcess(string barItemKey)
        {
            // Workflow keys (prefix tbWF) not handled above are ignored. Others are replayed on
            // the bill's main bar, and nothing happens if the bill is not open.
            if (!barItemKey.StartsWith("tbWF", StringComparison.OrdinalIgnoreCase))
            {
                var view = this.GetBillView();
                if (view != null)
                {
                    (view as IDynamicFormViewService).MainBarItemClick(barItemKey);

                    this.View.SendDynamicFormAction(view);
                }
            }
        }

        private void DoShowApproval(string barItemKey)
        {
            // Relies on the bill view opened by ShowApprovalDeal; the approval panel is parented
            // to that bill page.
            var view = this.GetBillView();
            var openParam = AssignApprovalHelper.GetShowParameterAssignApproval(view, this.AssignId);
            openParam.ParentPageId = view.PageId;

            var approvalItemStatus = AssignApprovalHelper.GetApprovalItemStatus(View).ToString();
            // Passes the page IDs so the approval panel can reach this page, the bill and itself,
            // and dock to the tbWFShowApproval menu.
            openParam.CustomParams.Add("Status", approvalItemStatus);
            openParam.CustomParams.Add("AssignStatus", approvalItemStatus);
            openParam.CustomParams.Add("OperationStatus", this.OperationStatus.ToString());
            openParam.CustomParams.Add("CasePageId", this.View.PageId);
            openParam.CustomParams.Add("BillPageId", this.BillPageId);
            openParam.CustomParams.Add("ApprovalPageId", openParam.PageId);
            openParam.CustomParams.Add("ApprovalDockPageId", View.PageId);
            openParam.CustomParams.Add("ApprovalDockMenuId", barItemKey);

            this.View.ShowForm(openParam);

            SetChildFormFloatTarget(openParam.PageId);
        }

        /// <summary>
        /// 1.小程序中支持列表联查讨论记录： 打开新的菜单（NEW菜单）
        /// </summary>
        private void SetChildFormFloatTarget(string pageId)
        {
            // HTML clients only: asks the client to float the child page over the main menu's DOM
            // area. targetKey is empty when the menu has no appearance.
            if (Context.ClientType == ClientType.HTML)
            {
                var jsonData = new JSONObject();
                jsonData["pageId"] = pageId;
                jsonData["targetKey"] = View.GetMainMenu().ControlAppearance != null ? View.GetMainMenu().ControlAppearance.ControlKey : ""; //主菜单
                jsonData["targetDomId"] = "btnCustomizeMenu"; // 主菜单域ID，任务看板界面的主菜单域ID
                jsonData["isUpdateMainMenu"] = true; // 可选的参数，是否根据任务进行更新，子页面缺失了主菜单，标记后会自动更新为有效的菜单。
                View.AddAction("setChildFormFloatTarget", jsonData);
            }

        }

        #endregion

        #region 工具方法

        /// <summary>
        /// 重新加载单据
        /// </summary>
        private void ReLoadForm(String assignId)
        {
            // Closes the current floating bill before opening the next. ShowApprovalDeal replaces
            // BillPageId with a new page ID, so the old page could no longer be reached
            // afterwards.
            if (_selectedAssignIds.Count == 0)
            {
                return;
            }
            var view = this.GetBillView();
            if (view != null)
            {
                // This custom parameter is set on the old bill just before it closes.
                view.OpenParameter.SetCustomParameter("showbeforesave", "1");
                view.Close();
                this.View.SendDynamicFormAction(view);
            }

            this.ShowApprovalDeal(assignId);
        }

        /// <summary>
        /// 显示待办界面
        /// </summary>
        private void ShowApprovalDeal(string assignId)
        {
            // Loads the assignment and its activity control. A configured layout ID selects
            // layout-specific metadata, and otherwise the form's default metadata is used.
            this.ApprovalAssign = AssignmentServiceHelper.GetApprovalAssignByAssignId(Context, assignId);
            var elementControl = WorkflowTemplateServiceHelper.GetActivityControlByAssignId(Context, assignId);
            var metadata = elementControl != null && !string.IsNullOrEmpty(elementControl.LayoutId)
                ? MetaDataServiceHelper.GetFormMetaData(View.Context, ApprovalAssign.ObjectTypeId, elementControl.LayoutId)
                : MetaDataServiceHelper.GetFormMetaData(View.Context, ApprovalAssign.ObjectTypeId);

            // 打开审批项, 创建业务模型集合
            string approvalItemId = AssignmentServiceHelper.OpenApprovalItem(Context, Context.UserId, this.AssignId
                , this.OperationStatus == OperationStatus.VIEW);
            
            // 解决审批暂存的草稿数据加载问题
            var approvalItem = AssignmentServiceHelper.GetApprovalItemById(Context, approvalItemId);
            // The approval item, including its saved draft, is turned into an activity model and
            // handed to the bill through a complex parameter.
            var activity = AssignmentServiceHelper.ConvertActivityModel(Context, metadata.BusinessInfo,
                ApprovalAssign.ApprovalAssignId, approvalItem);

            var showParameter = new BillShowParameter();
            showParameter.OpenStyle.ShowType = ShowType.MainNewTabPage;
            showParameter.FormId = ApprovalAssign.ObjectTypeId;
            showParameter.PKey = ApprovalAssign.KeyValue;
            showParameter.Status = this.OperationStatus;
            // Each open gets a fresh GUID page, which becomes BillPageId once shown.
            showParameter.PageId = Guid.NewGuid().ToString();
            showParameter.ParentPageId = View.PageId;
            // Overrides the MainNewTabPage set above, so the bill floats inside the FFlowLayout
            // container of this page.
            showParameter.OpenStyle.ShowType = ShowType.Floating;
            showParameter.OpenStyle.TagetKey = "FFlowLayout";
            // The activity's layout is used only if the form actually has a layout view with that
            // ID.
            if (elementControl != null && !elementControl.LayoutId.IsNullOrEmptyOrWhiteSpace())
            {
                var layoutViews = BusinessDataServiceHelper.GetFormAllLayoutView(this.Context, new FluidFormArgs(ApprovalAssign.ObjectTypeId));
                if (!layoutViews.IsEmpty() && layoutViews.Any(lv => lv.EnumId == elementControl.LayoutId))
                {
                    showParameter.LayoutId = elementControl.LayoutId;
                }
            }

            // Falls back to the layout chosen by the record's bill type.
            if (showParameter.LayoutId.IsNullOrEmptyOrWhiteSpace() && this.ApprovalAssign != null)
            {
                showParameter.LayoutId = WorkflowPlugInHelper.GetLayoutByBillType(this.View.Context, metadata, this.ApprovalAssign.KeyValue);
            }

            // Tells the bill which assignment and status it is handling and which pages to talk
            // back to.
            showParameter.CustomParams.Add("AssignId", assignId);
            var approvalItemStatus = AssignApprovalHelper.GetApprovalItemStatus(View).ToString();
            showParameter.CustomParams.Add("Status", approvalItemStatus);
            showParameter.CustomParams.Add("AssignStatus", approvalItemStatus);
            showParameter.CustomParams.Add("OperationStatus", AssignApprovalHelper.GetParameterOperationStatus(View).ToString());
            showParameter.CustomParams.Add("CasePageId", View.PageId);
            showParameter.CustomParams.Add("BillPageId", showParameter.PageId);
            showParameter.CustomParams.Add("workflowHandled", "1");

            // Fetches the activity configuration as out values: the template detail (countersign)
            // key, the version ID and the activity ID, all passed on as strings.
            AssignmentServiceHelper.GetActCfgByAssignId(Context, AssignId, out long countersignKeyValue, out string assignVerId, out int activityId);
            showParameter.CustomParams.Add("TemplateDetailId", countersignKeyValue.ToString());
            showParameter.CustomParams.Add("VerId", assignVerId);
            showParameter.CustomParams.Add("ActivityId", activityId.ToString());
            showParameter.CustomComplexParams.Add("_WfActivityInstance_", activity);
            showParameter.CustomParams.Add("WF_AssignmentOpenAttach", "true");

            showParameter.CustomParams.Add("ApprovalDockPageId", View.PageId);
            showParameter.CustomParams.Add("ApprovalDockMenuId", BarItem_tbWFShowApproval);
            this.View.ShowForm(showParameter);

            // Recorded after ShowForm, so GetBillView and GetApprovalView target the new page from
            // now on.
            this.BillPageId = showParameter.PageId;

            // True for every status except EDIT.
            var isMust = this.OperationStatus != OperationStatus.EDIT;
            this.SetMainBarMenu(isMust, metadata, elementControl);
            this.SetFormTitle(metadata, elementControl);
        }

        /// <summary>
        ///设置单据标题
        /// </summary>
        /// <param name="metadata"></param>
        /// <param name="elementControl"></param>
        private void SetFormTitle(FormMetadata metadata, ElementControlCollection elementControl)
        {
            // The same title is set as inner and form title, then pushed to the client.
            var title = AssignApprovalBaseEdit.CreateFormTitle(Context, ApprovalAssign, elementControl);
            this.View.SetInnerTitle(title);
            this.View.SetFormTitle(title);
            this.View.SendDynamicFormAction(this.View);
        }

        /// <summary>
        /// 设置主菜单
        /// </summary>
        /// <param name="isProcess"></param>
        /// <param name="metadata"></param>
        /// <param name="elementControl"></param>
        private void SetMainBarMenu(bool isProcess, FormMetadata metadata, ElementControlCollection elementControl)
        {
            // Removes the items added for the previous assignment, then rebuilds them from the
            // activity's configured bar items, inserting each after tbWFShowApproval.
            var mainMenu = View.GetMainMenu();
            var _itemsToRemove = new List<string>();
            foreach (var key in extBarItemKeys)
            {
                _itemsToRemove.Add(key);
            }
            mainMenu.RemoveMenuBarItems(_itemsToRemove);
            extBarItemKeys.Clear();
            var barItemManager = metadata.GetLayoutInfo().GetFormAppearance().Menu;
            var attachmentMgrBarDict = WorkflowPlugInHelper.GetAttachmentMgrBarDict(metadata, barItemManager);
            if (attachmentMgrBarDict == null)
            {
                attachmentMgrBarDict = new ConcurrentDictionary<string, BarItem>();
            }
            ConcurrentDictionary<string, BarItemElementControl> _barItemElementDict =
                                new ConcurrentDictionary<string, BarItemElementControl>();
            if (elementControl != null && elementControl.BarItemElementCollection != null)
            {
                // If the activity lists any bar items, all attachment-manager menus are dropped;
                // only when the list is empty or null are they all kept and added at the end.
                if (elementControl.BarItemElementCollection.Count > 0)
                {
                    attachmentMgrBarDict.Clear();
                }
                foreach (var barItemElement in elementControl.BarItemElementCollection)
                {
                    // A visible element is added only if the form's menu defines that key. Its
                    // IsLock flag becomes the item's disabled state, and the key is recorded for
                    // later removal.
                    if (barItemElement != null && barItemElement.IsVisable)
                    {
                        var barItem = barItemManager.GetBarItem(barItemElement.Key);
                        if (barItem != null)
                        {
                            if (barItem.Key != null && attachmentMgrBarDict.ContainsKey(barItem.Key))
                            {
                                attachmentMgrBarDict.TryRemove(barItemElement.Key, out var _);
                            }
                            var barItemJson = barItem.CreateWebControl();
                            barItemJson["visible"] = true;
                            barItemJson["showTitle"] = true;
                            barItemJson["disabled"] = barItemElement.IsLock;
                            mainMenu.AddMenuBarItem(barItemJson, BarItem_tbWFShowApproval);
                            extBarItemKeys.Add(barItem.Key);
                        }
                    }
                    else if (barItemElement != null && !barItemElement.IsVisable && attachmentMgrBarDict.ContainsKey(barItemElement.Key))
                    {
                        attachmentMgrBarDict.TryRemove(barItemElement.Key, out var _);
                    }
                }
            }
            // Adds the remaining attachment-manager items after tbWFShowApproval; the element
            // dictionary passed is always empty here.
            WorkflowPlugInHelper.AddAttachmentMgrMenus(mainMenu, attachmentMgrBarDict.Values.ToList(), _barItemElementDict, extBarItemKeys, BarItem_tbWFShowApproval);
        }

        /// <summary>
        /// 启用/禁用待办审批菜单
        /// </summary>
        private void EnableDealMenus(string currentAssignId, string newAssignId, bool? enableOrUnknown = null)
        {
            // Unlocks the assignment being left before the menu state is decided.
            if (!StringUtils.IsEmpty(currentAssignId))
            {
                AssignmentServiceHelper.UnlockAssignmentsByAdmin(this.View.Context, new List<string> { currentAssignId });
            }

            var initializeVal = this.View.OpenParameter.GetCustomParameter(CustomParam_EnableDealMenu);
            // If the current open parameter explicitly says the menus are off, the current
            // assignment is remembered, without duplicates. A missing parameter records nothing.
            if (initializeVal != null && !ObjectUtils.Object2Bool(initializeVal) && !_disabledMenuAssigns.Contains(currentAssignId))
            {
                _disabledMenuAssigns.Add(currentAssignId);
            }

            // An explicit argument wins. Otherwise the new assignment is enabled unless it was
            // remembered. For example, if A was submitted (parameter false), moving to B records A
            // and enables B, and returning to A disables the menus again.
            var enable = enableOrUnknown ?? !_disabledMenuAssigns.Contains(newAssignId);
            this.View.OpenParameter.SetCustomParameter(CustomParam_EnableDealMenu, enable);
            WFMenuItems.ToList().ForEach(m => { this.View.GetMainBarItem(m).Enabled = enable; });
        }

        /// <summary>
        /// 获取单据界面
        /// </summary>
        /// <returns></returns>
        private IDynamicFormView GetBillView()
        {
            // Returns null until ShowApprovalDeal has opened a bill.
            if (BillPageId.IsNullOrEmptyOrWhiteSpace())
            {
                return null;
            }
            return View.GetView(BillPageId);
        }

        /// <summary>
        /// 获取待办审批界面
        /// </summary>
        /// <returns></returns>
        private IDynamicFormView GetApprovalView()
        {
            // 审批界面标记
            var layoyuttype = AssignApprovalHelper.GetAssignApprovalPageId(this.BillPageId, this.AssignId);
            
            if (layoyuttype.IsNullOrEmptyOrWhiteSpace())
            {
                return null;
            }
            return View.GetView(layoyuttype);
        }
        #endregion

    }
}

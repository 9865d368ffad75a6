/*
 * Runs the approval handling of one workflow assignment. It embeds the bill under approval in a
 * panel, lets the user pick an action result, works out and shows the next step's participants,
 * and submits the approval item. OnInitialize checks the policy and metadata; outside view status
 * it also builds an AssignNextHandleWrapper and reads the NextHandlerControl and ExcludeReject
 * system parameters. AfterBindData sets the toolbar, defaults the action result, settles a post
 * and fills the participant field, and DataChanged repeats that fill whenever the result changes.
 * SubmitValidate gates a submission (participant dialog, permission, bill save with retry) and
 * SubmitAssignment performs it, runs pending addsigns and lets IsCloseTab close, advance or reopen
 * the bill. The wrapper, the flags _isInitNextHandler and _isSetNextHandler, the per-result
 * dictionaries and PostId are shared state that these steps read and reset in turn.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using Kingdee.BOS.Core;
using Kingdee.BOS.Core.Bill;
using Kingdee.BOS.Core.CommonFilter;
using Kingdee.BOS.Core.DynamicForm;
using Kingdee.BOS.Core.DynamicForm.PlugIn.Args;
using Kingdee.BOS.Core.DynamicForm.PlugIn.ControlModel;
using Kingdee.BOS.Core.Metadata;
using Kingdee.BOS.Core.Objects.MainConsole;
using Kingdee.BOS.JSON;
using Kingdee.BOS.Log;
using Kingdee.BOS.Orm;
using Kingdee.BOS.Orm.DataEntity;
using Kingdee.BOS.Resource;
using Kingdee.BOS.ServiceHelper;
using Kingdee.BOS.Util;
using Kingdee.BOS.Workflow.Assignment;
using Kingdee.BOS.Workflow.Elements;
using Kingdee.BOS.Workflow.Model;
using Kingdee.BOS.Workflow.Models;
using Kingdee.BOS.Workflow.Models.Assignment;
using Kingdee.BOS.Workflow.Models.ApprovalAssignment;
using Kingdee.BOS.Workflow.Models.EnumStatus;
using Kingdee.BOS.Workflow.Models.Template.Config;
using Kingdee.BOS.Workflow.PlugIns.PlugInHelper;
using Kingdee.BOS.Workflow.ServiceHelper;
using Kingdee.BOS.WorkflowMember;
using Kingdee.BOS.Workflow.ActionEvents;

namespace Kingdee.BOS.Workflow.PlugIns
{
    /// <summary>
    /// The class is not partial, so fields it uses but does not declare, such as _policy,
    /// _approvalItem, _currentAssignId, _billPageId, PostId, _nextHandlerControl, _excludeReject
    /// and _isSetNextHandler, come from AssignApprovalBaseEditSingle.
    /// </summary>
    [Kingdee.BOS.Util.HotUpdate]
    public class AssignmentApproval : AssignApprovalBaseEditSingle
    {
        /// <summary>
        /// Key of the next-step participant field. It is cleared for dissent results and disabled
        /// when the wrapper cannot specify a handler. It is re-enabled before each toolbar click,
        /// and its F7 opens ShowNextHandlerForm instead of a list.
        /// </summary>
        private const string NEXTACTHANDLER_KEY = "FNextActHandler";
        /// <summary>
        /// Form ids of the participant dialog; the agree form is the default, and
        /// ShowNextHandlerForm switches to the reject form when the current action result type is
        /// Reject.
        /// </summary>
        private const string NEXTHANDLER_AGREE_FORM_KEY = "WF_SpecifyNextHandler";
        private const string NEXTHANDLER_REGECT_FORM_KEY = "WF_SpecifyNextHandler_WFReject";
        /// <summary>
        /// 单据最大化/缩小
        /// </summary>
        private const string Const_tbResize = "tbBillResize";
        /// <summary>
        /// Panel that receives the embedded bill; GetBillShowParameter uses it as the target key.
        /// </summary>
        private const string Const_FPanelBill = "FPanelBill";
        /// <summary>
        /// Split container whose first panel ResizeFPanelBill hides or shows.
        /// </summary>
        private const string Const_FSpliteContainer = "FSpliteContainer";
        /// <summary>
        /// Created in OnInitialize only when the form is not in view status, so it stays null in
        /// view status; SetActivityControl returns early in that case.
        /// </summary>
        private AssignNextHandleWrapper m_nextHandlerWapper;
        /// <summary>
        /// True once InitNextHandler has computed participants. AfterBindData and DataChanged reset
        /// it so the next DisplayNextActHandler recomputes. GetNextActHandlerValue uses it to
        /// choose between the reject-to-start and reject-policy sources.
        /// </summary>
        private bool _isInitNextHandler = false;
        /// <summary>
        /// Set after InitPostId or the post dialog has settled a post; while it is false and no
        /// post is set, ShowNextHandlerForm runs InitPostId again first.
        /// </summary>
        private bool _isInitPostId = false;
        /// <summary>
        /// Item status read from the open parameters in OnInitialize; it is passed with the
        /// assignment id whenever the process instance id is looked up.
        /// </summary>
        private ApprovalItemStatus _assignStatus;

        /// <summary>
        /// Loads the activity controls for the assignment on the first read after OnInitialize sets
        /// isFirstRead, then returns the cached value. IsCloseTab reads m_elementControl directly,
        /// so it sees only what an earlier read loaded, here the one made by SetFormTitle during
        /// initialisation.
        /// </summary>
        private ElementControlCollection ElementControl
        {
            get
            {
                if (isFirstRead)
                {
                    m_elementControl = WorkflowTemplateServiceHelper.GetActivityControlByAssignId(this.View.Context, _currentAssignId);
                    isFirstRead = false;
                }
                return m_elementControl;
            }
        }

        private ElementControlCollection m_elementControl;
        private bool isFirstRead;

        private string strApprovalResult = "";
        /// <summary>
        /// Per action result id, maps activity id to the user ids first computed for that activity.
        /// InitOriginalUserIds fills one entry per result, and ShowNextHandlerForm sends it
        /// Base64-serialized as OriginalUserIds.
        /// </summary>
        private Dictionary<string, Dictionary<int, List<string>>> dictOriginalUserIds = new Dictionary<string, Dictionary<int, List<string>>>();
        /// <summary>
        /// Records the action results for which the user confirmed participants in the dialog;
        /// SubmitAssignment and GetNextActHandler test only whether a key exists, never its value.
        /// </summary>
        private Dictionary<string, bool> _dicSetNextActHandler = new Dictionary<string, bool>();
        /// <summary>
        /// Page id of the embedded processing-history form, replaced by a new GUID each time
        /// ShowChartFlowWay runs.
        /// </summary>
        private string _dealHisPageId;
        /// <summary>
        /// Valid posts for this assignment, loaded once by InitPostId and reordered on every
        /// InitPostId call so the user's first posts come first.
        /// </summary>
        private List<KeyValuePair<int, string>> _posts;
        /// <summary>
        /// Holds the state the next ResizeFPanelBill call applies and is flipped after each call.
        /// Starting false, the layout call keeps the first panel shown, labels the button for
        /// maximising the bill and sets the flag to true. The next click hides the first panel,
        /// relabels the button for restoring and sets it back to false.
        /// </summary>
        private bool _isBillMax;

        /// <summary>
        /// 动作结果按钮类型
        /// </summary>
        protected override string ActionResultButton
        {
            get
            {
                // The same key is read directly as FRadioGroup in DisplayNextActHandler and
                // SubmitValidate, so all three must change together.
                return "FRadioGroup";
            }
        }

        /// <summary>
        /// Applies the initial panel state and button text when the layout is set; this call is
        /// also what flips _isBillMax to true before the first click.
        /// </summary>
        public override void OnSetLayoutInfo(SetLayoutInfoArgs e)
        {
            this.ResizeFPanelBill();
        }

        /// <summary>
        /// 缩放单据面板
        /// </summary>
        private void ResizeFPanelBill()
        {
            // Without the split container the method returns before the toggle at its end, so
            // _isBillMax keeps its value.
            if (!this.View.LayoutInfo.ContainsKey(Const_FSpliteContainer)) 
                return;
            var splitContainer = this.View.GetControl<SplitContainer>(Const_FSpliteContainer);
            splitContainer.HideFirstPanel(_isBillMax);
            splitContainer.SetSplitButtonVisible(false);
            // When this form sits inside a WF_ApprovalProcess detail view, the resize button is
            // looked up on that view's toolbar; otherwise on this view.
            var caseView = this.GetCasePageView();
            var menuItem = (caseView == null)
                ? this.View.GetBarItem("", Const_tbResize)
                : caseView.GetBarItem("", Const_tbResize);
            if (menuItem != null)
            {
                menuItem.Text = _isBillMax
                ? ResManager.LoadKDString("界面还原", "002523030033657", SubSystemType.WF)
                : ResManager.LoadKDString("单据最大化", "002523030033433", SubSystemType.WF);
            }
            _isBillMax = !_isBillMax;
        }

        /// <summary>
        /// 获得可见的明细视图
        /// </summary>
        /// <returns>明细视图</returns>
        private IDynamicFormView GetCasePageView()
        {
            // 从当前视图查找明细视图， 通过PageId获取View对象
            var casePageId = this.View.OpenParameter.GetCustomParameter("CasePageId");
            // Returns null when no CasePageId was passed, the page is no longer open, or it
            // belongs to any form other than WF_ApprovalProcess; callers then fall back to this
            // view.
            if (casePageId == null)
            {
                return null;
            }
            var view = this.View.GetView(casePageId.ToString());
            if (view == null || !view.BillBusinessInfo.GetForm().Id.EqualsIgnoreCase("WF_ApprovalProcess"))
            {
                return null;
            }
            return view;
        }

        public override void OnInitialize(InitializeEventArgs e)
        {
            // Base initialisation runs before the null check below.
            base.OnInitialize(e);
            //在WF_BillAssignApprovalList中调用时，如果先审批后汇签，会导致选中下一行时_policy丢失，无法再加载，进入页面即时warning。
            //这里在Initialize时也判空，直接提示。
            if (_policy == null || _formMetaData == null)
            {
                // The message appends the name of each of the two fields that is null, so the text
                // shows which one failed.
                throw new KDException("WF", ResManager.LoadKDString("页面初始化失败。", "002406030031753", SubSystemType.WF) + (_policy == null ? "_policy = null " : "") + (_formMetaData == null ? "_formMetaData = null" : ""));
            }
            // Arms the lazy ElementControl load; SetFormTitle below makes the first read.
            isFirstRead = true;
            // In view status no wrapper is built and the two system flags are left unchanged.
            if (AssignApprovalBaseEdit.GetParameterOperationStatus(View) != OperationStatus.VIEW)
            {
                m_nextHandlerWapper = new AssignNextHandleWrapper(_currentAssignId, Context, _policy);
                if (m_nextHandlerWapper.ActivityCanSpecifyNext)
                {   
                    // Both parameters are read only when the activity lets the next handler be
                    // specified. A missing NextHandlerControl turns both flags off, and
                    // ExcludeReject counts only while NextHandlerControl is on. For example,
                    // NextHandlerControl true with ExcludeReject missing gives _nextHandlerControl
                    // true and _excludeReject false; NextHandlerControl false with ExcludeReject
                    // true gives false and false.
                    var nExtActHandlerValue = SystemParameterServiceHelper.GetParamter(Context, 0, 0, "WF_SystemParameter", "NextHandlerControl", 0);
                    var excludeRejectValue = SystemParameterServiceHelper.GetParamter(Context, 0, 0, "WF_SystemParameter", "ExcludeReject", 0);
                    if (nExtActHandlerValue == null)
                        _nextHandlerControl = _excludeReject = false;
                    else
                    {
                        _nextHandlerControl = Convert.ToBoolean(nExtActHandlerValue);
                        if (excludeRejectValue != null && _nextHandlerControl)
                            _excludeReject = Convert.ToBoolean(excludeRejectValue);
                        else
                            _excludeReject = false;
                    }
                }
            }
            // Stored for the later process-instance lookups in AfterBindData, BarItemClick and the
            // two chart forms.
            _assignStatus = AssignApprovalBaseEdit.GetParameterItemStatus(View);
            this.SetFormTitle();
            // 切换页签时加载流程执行历史、执行流程图
            this.View.GetControl<TabControl>("FTabApproval").SetFireSelChanged(true);
        }

        /// <summary>
        /// 设置主显示标题
        /// </summary>
        private void SetFormTitle()
        {
            // The same title, built from the policy and the activity controls, is used as both
            // inner and form title.
            var title = AssignApprovalBaseEdit.CreateFormTitle(Context, _policy, ElementControl);
            View.SetInnerTitle(title);
            View.SetFormTitle(title);
        }

        // 切换页签
        public override void TabItemSelectedChange(TabItemSelectedChangeEventArgs e)
        {
            // Each embedded chart is created the first time its tab is selected; the flags stop a
            // second embed on later switches.
            if (StringUtils.EqualsIgnoreCase(e.TabKey, "FTabResult") && !this.tabResultLoaded)
            {
                this.tabResultLoaded = true;
                this.ShowChartFlowWay();
            }
            if (StringUtils.EqualsIgnoreCase(e.TabKey, "FTabProcess") && !this.tabProcessLoaded)
            {
                this.tabProcessLoaded = true;
                this.ShowWorkflowChartForm();
            }
        }
        /// <summary>
        /// tabResultLoaded is also set by AfterBindData when the result panel is not inside its
        /// tab.
        /// </summary>
        private bool tabResultLoaded;
        private bool tabProcessLoaded;

        // 工作流事件
        public override void AfterBindData(EventArgs e)
        {
            WorkflowPlugInHelper.SetMenuDockRight(View, KEY_TbWFShowDiscuss);
            // 修改“反馈”按钮标题以显示红点数量
            var prcInstId = AssignmentServiceHelper.GetPrcInstByAssignId(Context, _currentAssignId, _assignStatus);
            var caseView = this.GetCasePageView();
            var discussView = (caseView == null)
                ? this.View.GetBarItem("", KEY_TbWFShowDiscuss)
                : caseView.GetBarItem("", KEY_TbWFShowDiscuss);
            if (discussView != null)
            {
                // With 3 unread entries the item reads "反馈(3)"; with none it shows the plain text.
                var discussUnReadCount = ProcManageServiceHelper.GetDiscussUnReadCount(Context, prcInstId);
                if (discussUnReadCount > 0)
                {
                    discussView.Text = ResManager.LoadKDString("反馈", "002406030033704", SubSystemType.WF) + string.Format("({0})", discussUnReadCount.ToString());
                }
                else
                {
                    discussView.Text = ResManager.LoadKDString("反馈", "002406030033704", SubSystemType.WF);
                }
            }

            // Outside view status the action result is defaulted to the first approval action of
            // the policy; index 0 requires ApprovalAction to hold at least one entry. InitPostId
            // may open a post selection dialog before participants are computed.
            if (AssignApprovalBaseEdit.GetParameterOperationStatus(View) != OperationStatus.VIEW)
            {
                EnableNextActHandler(m_nextHandlerWapper.ActivityCanSpecifyNext);
                View.Model.SetValue(KEY_AssignResultGroup, _policy.ApprovalAction[0].Id);
                // A wrapper that cannot specify a next handler overrides the enablement set just
                // above.
                if (!m_nextHandlerWapper.CanSpecifyNextHandle)
                    View.GetControl(NEXTACTHANDLER_KEY).Enabled = false;
                //如果是默认配置，并且可指定岗位，但指定路径中没有任何一个可指定岗位的审批环节是启用下一步处理人的，那么此处需要获取相应的岗位，提前计算处理人
                InitPostId();
            }
            else
            {
                // In view status both the participant field and the disposition are read-only.
                EnableNextActHandler(false);
                this.View.GetControl("FDisposition").Enabled = false;
            }
            // When a case page id was passed, this form's submit, forward, addsign, pass-round,
            // discussion, close, toolbar and resize items are hidden.
            var spotCaseId = this.View.OpenParameter.GetCustomParameter("CasePageId");
            if (spotCaseId != null)
            {
                // 从当前视图查找明细视图
                this.View.GetMainBarItem("tbWFSubmit").Visible = false;
                this.View.GetMainBarItem("tbWFForward").Visible = false;
                this.View.GetMainBarItem("tbWFAddsign").Visible = false;
                this.View.GetMainBarItem("tbWFPassRound").Visible = false;
                this.View.GetMainBarItem(KEY_TbWFShowDiscuss).Visible = false;
                this.View.GetMainBarItem("tbWFClose").Visible = false;
                this.View.GetMainBarItem("ToolBar").Visible = false;
                this.View.GetMainBarItem(Const_tbResize).Visible = false; //单据最大化/缩小

                // An UnlockControlView action with argument ToolBar is queued on the case view and
                // sent to the client; BarItemClick repeats this after every click.
                var view = this.View.GetView(spotCaseId.ToString());
                if (view != null)
                {
                    var args = new JSONArray();
                    args.Add("ToolBar");
                    view.AddAction("UnlockControlView", args);
                    this.View.SendDynamicFormAction(view);
                }
            }
            base.AfterBindData(e);
            // 回射维护过指定下一步骤参与者的情况，此时继续处理会导致被清除，因此需设为false
            _isInitNextHandler = false;
            // Refills the participant field after the base binding, with _isInitNextHandler
            // already reset.
            this.DisplayNextActHandler();

            // The processing-history form is embedded at once when FPanelResult is not placed
            // inside the FTabResult tab, because no tab switch would load it then. tabResultLoaded
            // is set so a later switch cannot embed it twice.
            var resultPanel = this.View.GetControl("FPanelResult");
            if (resultPanel != null)
            {
                if (string.IsNullOrWhiteSpace(resultPanel.ControlAppearance.Container)
                    || !StringUtils.EqualsIgnoreCase(resultPanel.ControlAppearance.Container, "FTabResult"))
                {
                    // 不在页签中时直接加载
                    this.tabResultLoaded = true;
                    this.ShowChartFlowWay();
                }
            }
        }

       // 当动作结果发生变化后，设置下一处理人的值
        #region DataChanged
        /// <summary>
        /// 值改变事件
        /// </summary>
        /// <param name="e"></param>
        public override void DataChanged(DataChangedEventArgs e)
        {
            base.DataChanged(e);
            // Only changes to the action result field recompute participants.
            if (StringUtils.EqualsIgnoreCase(e.Field.Key, KEY_AssignResultGroup))
            {
                // 切换动作结果时，如果前面选择了岗位（取消，然后再选择同意），此时不会执行AfterBindData方法
                // 所以仍需要重置指定下一处理人的控件，否则可能导致沿用取消所设置下一处理人数据
                _isInitNextHandler = false;
                // Recomputes the field and, through SetActivityControl, re-applies its enablement
                // for the new result.
                this.DisplayNextActHandler();
                // 发起人选择意见退回后，禁止修改下一节点处理人，因为是回退到发起人的
                // 发起人选择意见通过后，单据不会退到不可编辑的环节，因此可以编辑，不需要根据动作结果来判断是否允许修改下一步处理人
                if (StringUtils.EqualsIgnoreCase(e.NewValue.ToString(), "Dissent") || StringUtils.EqualsIgnoreCase(e.NewValue.ToString(), "DissentUnAudit"))
                {
                    // This runs after DisplayNextActHandler, so it overrides whatever that call
                    // wrote or enabled.
                    View.Model.SetValue(NEXTACTHANDLER_KEY, "");
                    View.GetControl(NEXTACTHANDLER_KEY).Enabled = false;
                }
            }
        }
        #endregion

        // 因下一步骤参与者可维护，所以此处做处理
        protected void DisplayNextActHandler()
        {
            // _isSetNextHandler is cleared on every call and set again only when this call
            // computes participants; SubmitValidate uses it to decide whether the dialog must
            // still be shown.
            _isSetNextHandler = false;
            string opr = Convert.ToString(this.Model.GetValue("FRadioGroup"));
            // Participants are computed automatically when NextHandlerControl is off, for the two
            // dissent results, and for Reject when ExcludeReject is on. In every other case the
            // field is cleared and the user picks through the dialog. For example, with both
            // parameters on, Reject is filled here, while Agree is cleared and may later make
            // SubmitValidate open the dialog.
            if (!_nextHandlerControl || StringUtils.EqualsIgnoreCase(opr, "Dissent") || StringUtils.EqualsIgnoreCase(opr, "DissentUnAudit")
                || (_excludeReject && StringUtils.EqualsIgnoreCase(opr, "Reject")))
            {
                // An earlier computation is kept until AfterBindData or DataChanged resets the
                // flag.
                if (!_isInitNextHandler)
                {
                    var nextActHandlerValue = InitNextHandler();
                    RefreshNextActHandler(nextActHandlerValue);
                    _isSetNextHandler = true;
                }
            }
            else
            {
                View.Model.SetValue(NEXTACTHANDLER_KEY, "");
            }
            // Runs in both branches so enablement follows the current result.
            SetActivityControl();
        }

        public override void BarItemClick(BarItemClickEventArgs e)
        {
            //每次点击工具栏菜单时，先将指定下一处理人字段设为未禁用。确保指定的下一处理人能传到后面的方法
            View.GetControl(NEXTACTHANDLER_KEY).Enabled = true;
            // Base handling runs before the local handling of the resize, discussion and bill
            // buttons.
            base.BarItemClick(e);
            // 单据最大化/缩小
            if (StringUtils.EqualsIgnoreCase(e.BarItemKey, Const_tbResize))
            {
                ResizeFPanelBill();
            }
            // 当点击反馈菜单时，需要打开反馈列表到单据界面
            else if (StringUtils.EqualsIgnoreCase(e.BarItemKey, KEY_TbWFShowDiscuss))
            {
                // Opens the discussion list for the process instance of this assignment.
                var showParam = WorkflowPlugInHelper.GetShowParameterDiscussList(View
                    , AssignmentServiceHelper.GetPrcInstByAssignId(Context, _currentAssignId, _assignStatus));
                View.ShowForm(showParam);
            }
            // Every key is also passed to BillProcess, which forwards keys not starting with tbWF
            // to the embedded bill.
            BillProcess(e.BarItemKey);
            // 如果在任务中心参与处理时，需要处理明细界面
            var spotCaseId = this.View.OpenParameter.GetCustomParameter("CasePageId");
            // After each click the case view receives the same UnlockControlView action that
            // AfterBindData sends.
            if (spotCaseId != null)
            {
                // 从当前视图查找明细视图
                var view = this.View.GetView(spotCaseId.ToString());
                if (view != null)
                {
                    var args = new JSONArray();
                    args.Add("ToolBar");
                    view.AddAction("UnlockControlView", args);
                    this.View.SendDynamicFormAction(view);
                }
            }
        }

        #region F7set
        /// <summary>
        /// F7控件获取焦点事件。
        /// </summary>
        /// <param name="e"></param>
        public override void BeforeF7Select(BeforeF7SelectEventArgs e)
        {
            base.BeforeF7Select(e);
            // The participant field opens the custom participant dialog for the current result.
            if (StringUtils.EqualsIgnoreCase(e.FieldKey, NEXTACTHANDLER_KEY))
            {
                var assignResult = GetAssignResult();
                ShowNextHandlerForm(assignResult);
            }
            else if (StringUtils.EqualsIgnoreCase(e.FieldKey, KEY_OpinionId))
            {
                // The opinion list is filtered through GetOpinionFilter; the cast requires the
                // filter parameter to be a ListRegularFilterParameter.
                var lrParam = (ListRegularFilterParameter)e.ListFilterParameter;
                lrParam.Filter = GetOpinionFilter();
            }
        }
        #endregion

        #region BeforeClosed
        /// <summary>
        /// 单据界面Close后，不会触发处理界面的Close事件，需要手动关闭。
        /// </summary>
        /// <param name="e"></param>
        public override void BeforeClosed(BeforeClosedEventArgs e)
        {
            base.BeforeClosed(e);
            // The embedded bill is closed together with this form; nothing happens if its page is
            // already gone.
            var billView = View.GetView(_billPageId);
            if (billView != null)
            {
                billView.Close();
            }
        }
        #endregion

        #region Private



        protected override void InitApprovalInfo()
        {
            base.InitApprovalInfo();
            #region --处置方式
            // Only a completed item with a non-blank disposition shows it.
            if (_approvalItem.Status == ApprovalItemStatus.Completed && !ObjectUtils.IsNullOrEmptyOrWhiteSpace(_approvalItem.Disposition))
            {
                View.GetControl("FDisposition").SetValue(_approvalItem.Disposition);
            }
            #endregion
        }

        protected override void ShowApprovalBill()
        {
            // On mobile, when ShowApprovalDealByCilentType returns true, this view closes instead
            // of embedding the bill.
            if (Context.ClientType == ClientType.Mobile && ShowApprovalDealByCilentType(_currentAssignId, _assignStatus))
            {
                View.Close();
                return;
            }
            // Each call embeds the bill under a newly generated page id.
            var parameter = GetBillShowParameter();
            View.ShowForm(parameter);
        }

        protected override void ShowOthers()
        {
            // Workflow menu items are visible unless the form opened in view status.
            SetMainBarMenu((_formStatus != OperationStatus.VIEW));
        }

        /// <summary>
        /// Embeds the ChartFlowWay form into FPanelResult for the process instance, passing
        /// hideMenu as the text "True".
        /// </summary>
        private void ShowChartFlowWay()
        {
            var procInstId = AssignmentServiceHelper.GetPrcInstByAssignId(this.View.Context, _currentAssignId, _assignStatus);
            DynamicFormShowParameter parameter = new DynamicFormShowParameter();
            _dealHisPageId = System.Guid.NewGuid().ToString();
            parameter.PageId = _dealHisPageId;
            parameter.FormId = WFDynamicFormConst.ChartFlowWay;
            parameter.CustomParams.Add("procInstId", procInstId);
            parameter.CustomParams.Add("hideMenu", true.ToString());
            parameter.OpenStyle.TagetKey = "FPanelResult";
            parameter.OpenStyle.ShowType = ShowType.Embbed;
            View.ShowForm(parameter);
        }

        /// <summary>
        /// 显示流程图
        /// </summary>
        private void ShowWorkflowChartForm()
        {
            // Embeds the workflow chart into FPanelProcess, passing the process instance both
            // inside the ProcKeys JSON and as procInstId.
            var procInstId = AssignmentServiceHelper.GetPrcInstByAssignId(this.View.Context, _currentAssignId, _assignStatus);
            var procObj = new JSONObject();
            procObj.Add("ProcInstanceId", procInstId);
            procObj.Add("VersionId", "");
            procObj.Add("ProcDefId", "");

            var parameter = new DynamicFormShowParameter { FormId = WFDynamicFormConst.CHART_FORMID };
            parameter.CustomParams.Add("ProcKeys", KDObjectConverter.SerializeObject(procObj));
            parameter.CustomParams.Add("procInstId", procInstId);
            parameter.CustomParams.Add("hideMenuItem", true.ToString());
            parameter.OpenStyle.ShowType = ShowType.Embbed;
            parameter.OpenStyle.TagetKey = "FPanelProcess";
            View.ShowForm(parameter);
        }

        /// <summary>
        /// Checks run in a fixed order, and any failure returns false. The order is: the forced
        /// participant dialog, the service permission check, the loaded bill, CheckNextHandler, and
        /// finally an optional bill save whose outcome decides the return value.
        /// </summary>
        protected override bool SubmitValidate(OperateOption option = null)
        {
            bool isSubmitCheckFailed = false;
            // True when no result is selected, the result has no entry in the wrapper, or that
            // entry has no next activities; in those cases the dialog is not forced.
            string assignRltId = GetAssignResult();
            if (string.IsNullOrWhiteSpace(assignRltId)
                 || !m_nextHandlerWapper.SpecifyNextDealWithList.TryGetValue(assignRltId, out var nextDealWith) || nextDealWith.NextActivitysList.Count == 0)
            {
                isSubmitCheckFailed = true;
            }
            var opr = Convert.ToString(this.Model.GetValue("FRadioGroup"));
            // Forces the dialog and stops when NextHandlerControl is on, the result is not a
            // dissent, and participants have not been set. It also requires next activities to
            // exist and the receiver not to be an addsign. After AfterOpenNextPersonForm sets
            // _isSetNextHandler, a second submit gets past this step.
            if (!StringUtils.EqualsIgnoreCase(opr, "Dissent") && !StringUtils.EqualsIgnoreCase(opr, "DissentUnAudit")
                && _nextHandlerControl && !_isSetNextHandler && !isSubmitCheckFailed
                && !_receiverIsAddsign)
            {
                ShowNextHandlerForm(assignRltId);
                return false;
            }

            // 这里先校验是否可以提交，避免在进入审批子流程后因为无法提交仍把工作流自身的审批子流程终止了。
            var assignResultType = this.GetAssignResultType(m_nextHandlerWapper.ActivityDefine);
            // A null result means the service allows processing; otherwise its message is shown
            // and submission stops before any save.
            OperateResult checkResult = AssignmentServiceHelper.IsAllowProecss(Context, Context.UserId, _currentAssignId, false, assignResultType);
            if (checkResult != null)
            {
                var fatal = ResManager.LoadKDString("待办任务提交失败", "002406030017293", SubSystemType.WF);
                fatal = fatal + " : " + checkResult.Message;
                View.ShowErrMessage(checkResult.Message, fatal);
                return false;
            }
            
            // 流式面板支持时，使用本地解析出的对象，其它情况也使用本地的，看起来是一样的。
            var view = this.GetBillView();
            // A missing bill view, model or data object stops submission with a load-failure
            // message.
            if (view == null || view.Model == null || view.Model.DataObject == null)
            {
                var fatal = ResManager.LoadKDString("待办任务提交失败", "002406030017293", SubSystemType.WF);
                var msg = ResManager.LoadKDString("单据加载失败。", "002406030023019", SubSystemType.WF);
                fatal = fatal + " : " + msg;
                View.ShowErrMessage(msg, fatal);
                return false;
            }

            // CheckNextHandler takes its inputs from BuildCheckNextHandlerArgs; on failure the
            // dialog opens so the user can correct the participants.
            if (!CheckNextHandler())
            {
                ShowNextHandlerForm(assignRltId);
                return false;
            }
            // 单据保存后，如果发生后台事务的异常，满足强校验的部分仍需要取消单据保存操作，否则会导致单据限制删除
            IOperationResult result = new OperationResult { IsSuccess = true };
            var activityActions = m_nextHandlerWapper.ActivityDefine.ActionEvents;
            if (activityActions != null && activityActions.Count > 0)
            {
                // Only the first ApprovalAction of the activity is inspected.
                var actions = activityActions
                    .Where(p => p is ApprovalAction)
                    .ToList();
                if (actions != null && actions.Count > 0)
                {
                    var action = actions[0];
                    ApprovalAction approvalAction = action as ApprovalAction;
                    var asgRlts = approvalAction.Actions.GetConstValue<IEnumerable<AssignResult>>();
                    if (asgRlts != null)
                    {
                        var resultId = View.Model.GetValue(KEY_AssignResultGroup);
                        if (resultId != null)
                        {
                            var strValue = resultId.ToString();
                            var asgRlt = asgRlts.Where(p => p.Id == strValue).FirstOrDefault();
                            // The bill is saved only when the selected result's definition has
                            // bSave equal to 0.
                            if (asgRlt != null && asgRlt.bSave == 0)
                            {
                                var opt = OperateOption.Create();
                                //将传入的OperateOption参数部分加入到Option中
                                if (option != null)
                                {
                                    opt.Merge(option);
                                }
                                // On a retry after a save warning the merged option carries
                                // IgnoreSaveWarning true, so warnings are ignored this time.
                                if (opt.ContainsVariable("IgnoreSaveWarning") && opt.GetVariableValue<bool>("IgnoreSaveWarning"))
                                {
                                    OperateOptionUtils.SetIgnoreWarning(opt, true);
                                }
                                // 工作流发起的保存操作，发起时能有很多原因，所带的参数也会各不一样
                                // 为和正常的保存操作区分开，为其单独设置了一些纯粹用于区分的参数
                                // 正常情况下，不要传递此参数，避免有正常的保存场景和此处重名
                                opt.SetVariableValue("_IsWFInvokeFlag_", true);
                                // The save result replaces the default success and decides what
                                // CheckOperationResult does.
                                result = ((IBillModel)view.Model).Save(opt);
                            }
                        }
                    }
                }
            }

            // The callback given to CheckOperationResult calls Submit again with the option it
            // receives.
            bool isSuccess = WorkflowPlugInHelper.CheckOperationResult(View, result, option,
                (formresult, opResult, opOption) =>
                {
                    //将含有强提示控件编辑信息保存Option中，当点保存提示框中是按钮时，区分继续保存还是退出保存
                    if (opOption != null && !opOption.ContainsVariable("IgnoreSaveWarning"))
                    {
                        // On the first pass IgnoreSaveWarning is recorded while ignore-warning
                        // stays off; the next SubmitValidate merges this option and then ignores
                        // the warning.
                        opOption.SetVariableValue("IgnoreSaveWarning", true);
                        OperateOptionUtils.SetIgnoreWarning(opOption, false);
                    }

                    if (opOption == null) opOption = OperateOption.Create();
                    if (!opOption.ContainsVariable("SubmitValidateLoopTimes"))
                        opOption.SetVariableValue("SubmitValidateLoopTimes", 0);

                    // Each pass reads n and stores n+1. The twelfth pass reads 11, sets
                    // SkipSubmitValidate and drops the counter before calling Submit.
                    var loopTimes = opOption.GetVariableValue<int>("SubmitValidateLoopTimes");
                    if (loopTimes > 10)
                    {
                        opOption.SetVariableValue("SkipSubmitValidate", true);
                        opOption.RemoveVariable("SubmitValidateLoopTimes");
                    }
                    else
                        opOption.SetVariableValue("SubmitValidateLoopTimes", ++loopTimes);

                    Submit(opOption);
                });
            return isSuccess;
            
        }

        /// <summary>
        /// postId is not read here except when the failure callback passes it to a repeated
        /// submission.
        /// </summary>
        protected override void SubmitAssignment(int? postId, OperateOption option = null)
        {
            // The item is reloaded from the service; a process that is no longer running yields
            // null and a message.
            _approvalItem = AssignmentServiceHelper.GetApprovalItemById(View.Context, _approvalItemId);
            if (_approvalItem == null)
            {
                View.ShowErrMessage(ResManager.LoadKDString("待办任务所在的流程实例不在运行中，不能进行处理！",
                    "002406030017296", SubSystemType.WF));
                return;
            }

            var resultId = GetAssignResult();
            // Without a selected result nothing is submitted and no message is shown.
            if (ObjectUtils.IsNullOrEmptyOrWhiteSpace(resultId))
                return;

            // 为了能返回完整的异常处理结果，把需要提前直接返回的过程全部放在结果返回类型里
            IOperationResult submitCheckResult = null;

            FillApprovalItem();

            var view = this.GetBillView();
            if (view == null || view.Model == null || view.Model.DataObject == null)
                return;

            // Empty rows are removed from the bill model before its data object is attached to the
            // approval item.
            view.Model.ClearNoDataRow();
            _approvalItem.ObjData = view.Model.DataObject;

            
            if (option == null)
            {
                option = OperateOption.Create();
            }

            AssignmentContext assignCtx = new AssignmentContext
            {
                ApprovalItems = new List<ApprovalItem> { _approvalItem },
                Info = view.BillBusinessInfo,
                Option = option
            };

            // The computed participants are always put into the option as WF_NextActHandler; the
            // context copy below may still be dropped.
            var nextActHandleDictionary = GetNextActHandler(resultId.ToString(), false);
            option.SetVariableValue("WF_NextActHandler", nextActHandleDictionary);

            bool hasSetNextActHandler;
            // Without a manual choice for this result, the context gets participants only under
            // these conditions: a Reject result, at least one activity with users, and no voting
            // rule on the policy. An Agree result, or a Reject under a rule, passes null.
            if (!_dicSetNextActHandler.TryGetValue(resultId.ToString(), out hasSetNextActHandler))
            {
                // 未手工指定下一步骤参与者时，只有驳回且已算出参与者、且没有表决规则的情况才传递参与者
                if (_approvalItem == null || _approvalItem.ActionResultType != AssignResultApprovalType.Reject
                    || ListUtils.IsEmpty(nextActHandleDictionary)
                    || !nextActHandleDictionary.Any(r => r.Value.Any())
                    || !ListUtils.IsEmpty(_policy.Rule))
                {
                    nextActHandleDictionary = null; //不附值就行
                }
            }
            assignCtx.NextActHandler = nextActHandleDictionary;

            // RejectReturn is copied only when GetAllowRejectReturn permits it.
            if (this.GetAllowRejectReturn())
                assignCtx.RejectReturn = Convert.ToBoolean(View.Model.GetValue(KEY_RejectReturn));
            assignCtx.ActivityInstance = _activityInstance;

            // Pending addsigns run after SubmitValidateMustInput passes, one after another. An
            // addsign that returns no results or any failed result turns submitCheckResult into a
            // failure holding those results and stops the loop. The approval itself is then not
            // submitted.
            if (_addsignContextDict != null)
            {
                submitCheckResult = AssignmentServiceHelper.SubmitValidateMustInput(Context, assignCtx);
                if (submitCheckResult == null || submitCheckResult.IsSuccess)
                {
                    foreach (var item in _addsignContextDict)
                    {
                        var addsignContext = item.Value;
                        if (addsignContext != null)
                        {
                            var result = AssignmentServiceHelper.AddsignAssignment(Context, addsignContext.AssignId, addsignContext.AddReceiverList, addsignContext.AddsignType, addsignContext.Disposition);
                            if (result.Count > 0)
                            {
                                if (!result.Any(i => !i.SuccessStatus))
                                {
                                    continue;
                                }
                            }

                            submitCheckResult = new OperationResult { IsSuccess = false };
                            foreach (var task in result)
                            {
                                submitCheckResult.OperateResult.Add(task);
                            }
                            break;
                        }
                    }
                }
                
            }
            // ForceForwardAssignmentWhenConsignorApproval receives the actual SubmitApprovalItem
            // call as a delegate.
            if (submitCheckResult == null || submitCheckResult.IsSuccess)
            {
                submitCheckResult = WorkflowPlugInHelper.ForceForwardAssignmentWhenConsignorApproval(
                    Context, assignCtx, () => AssignmentServiceHelper.SubmitApprovalItem(Context, assignCtx));
            }

            // A null result ends the method without feedback.
            if (submitCheckResult == null)
                return;

            if (submitCheckResult.IsSuccess)
            {
                // SubmitSuccess is flagged on this session, on the case view when it is a
                // WF_ApprovalProcess form, and on the parent view.
                View.Session["SubmitSuccess"] = true;
                var casePageId = this.View.OpenParameter.GetCustomParameter("CasePageId");
                if (casePageId != null)
                {
                    var view1 = this.View.GetView(casePageId.ToString());
                    if (view1 != null && view1.BillBusinessInfo.GetForm().Id.Equals("WF_ApprovalProcess", StringComparison.OrdinalIgnoreCase))
                    {
                        view1.Session["SubmitSuccess"] = true;
                    }
                }
                if (this.View.ParentFormView != null)
                {
                    this.View.ParentFormView.Session["SubmitSuccess"] = true;
                }

                // A custom message form takes over, and ShowCustomerMessage handles closing.
                if (!string.IsNullOrWhiteSpace(submitCheckResult.CustomMessageFormId))
                {
                    ShowCustomerMessage(submitCheckResult);
                    return;
                }

                // If any entry failed, the results are shown with IsCloseTab after that dialog.
                // The workflow buttons, disposition, participant field and FContainer are disabled
                // at once.
                if (submitCheckResult.OperateResult.Any(r => !r.SuccessStatus))
                {
                    this.View.ShowOperateResult(submitCheckResult.OperateResult, (formResult) =>
                    {
                        IsCloseTab();
                    }, "BOS_BatchTips");

                    // 禁用菜单
                    View.GetMainBarItem("tbWFSubmit").Enabled = false;
                    View.GetMainBarItem("tbWFForward").Enabled = false;
                    View.GetMainBarItem("tbWFAddsign").Enabled = false;
                    View.GetMainBarItem("tbWFPassRound").Enabled = false;
                    View.GetMainBarItem(KEY_TbWFShowDiscuss).Enabled = false;
                    View.GetControl("FDisposition").Enabled = false;
                    EnableNextActHandler(false);
                    View.GetControl("FContainer").Enabled = false;
                    return;
                }
                //如果启用了参数“显示审批结果”则给出提示信息
                else if (submitCheckResult.OperateResult.Count > 1)
                {
                    // When every entry succeeded and there is more than one, they are listed only
                    // if FShowApprovalResult is set; a missing parameter counts as false.
                    var showApprovalResult = ObjectUtils.Object2Bool(SystemParameterServiceHelper.GetParamter(Context, 0, 0, "WF_SystemParameter", "FShowApprovalResult", 0) ?? false, false);
                    if (showApprovalResult)
                    {
                        this.View.ShowOperateResult(submitCheckResult.OperateResult, (formResult) =>
                        {
                            IsCloseTab();
                        }, "BOS_BatchTips");
                        return;
                    }
                }

                // Otherwise the follow-up is decided directly.
                IsCloseTab();
            }
            else
            {
                // On failure, CheckOperationResult may call back into SubmitAssignment with its
                // option, repeating the whole submission.
                var opt = option;
                WorkflowPlugInHelper.CheckOperationResult(View, submitCheckResult, opt, (formresult, opResult, opOption) =>
                {
                    SubmitAssignment(postId, opOption);
                });
            }
        }

        /// <summary>
        /// Static form of the addsign loop in SubmitAssignment. result is overwritten with a
        /// failure only for the first addsign that returns nothing or any failed entry. When all
        /// succeed, or either argument is null, result keeps its incoming value.
        /// </summary>
        public static void SubmitAddsignInAssignment(Context context, Dictionary<string, AddsignContext> addsignContext, ref IOperationResult result)
        {
            if (context != null && addsignContext != null)
            {
                foreach (var item in addsignContext)
                {
                    var addsign = item.Value;
                    if (addsign != null)
                    {
                        var opResult = AssignmentServiceHelper.AddsignAssignment(context, addsign.AssignId, addsign.AddReceiverList, addsign.AddsignType, addsign.Disposition);
                        if (opResult.Count > 0)
                        {
                            if (!opResult.Any(i => !i.SuccessStatus))
                            {
                                continue;
                            }
                        }

                        result = new OperationResult { IsSuccess = false };
                        foreach (var task in opResult)
                        {
                            result.OperateResult.Add(task);
                        }
                        break;
                    }
                }
            }
        }

        /// <summary>
        /// 处理完成后，关闭界面
        /// </summary>
        protected override void IsCloseTab()
        {
            // Chooses the follow-up from the cached activity controls. Missing controls or isClose
            // close this view and the case view. AssignDealRadioGroup set to CloseTab shows a
            // success message and then closes, advances the case view or returns to a card parent.
            // Any other setting locks the form, shows the message and reopens the bill.
            if (ObjectUtils.IsNullOrEmptyOrWhiteSpace(m_elementControl) || m_elementControl.isClose)
            {
                //处理完成后，关闭界面
                View.Close();
                var casePageId = this.View.OpenParameter.GetCustomParameter("CasePageId");
                if (casePageId != null)
                {
                    var view = this.View.GetView(casePageId.ToString());
                    if (view != null)
                    {
                        view.Close();
                        this.View.SendDynamicFormAction(view);
                    }
                }
            }
            else if (ObjectUtils.IsNullOrEmptyOrWhiteSpace(m_elementControl) || m_elementControl.AssignDealRadioGroup == AfterAssignDealFormStatus.CloseTab)
            {
                //处理成功提示,除去自由工作流
                View.ShowMessage(ResManager.LoadKDString("待办任务处理成功！", "002406030017962", SubSystemType.WF));
                //如果从待办事项打开的处理界面，即打开的BillAssignApproval列表，操作成功后提醒信息显示1秒关闭，不在进入单据详情界面。
                if (View.UserParameterKey == "WF_BillAssignApproval")
                {
                    View.Close();
                    return;
                }
                // Only consulted when no case page id was passed.
                bool isParentApp = MainConsoleHelper.ApprovalIsFromCard(View.ParentFormView);

                var casePageId = this.View.OpenParameter.GetCustomParameter("CasePageId");
                if (casePageId != null)
                {
                    var view = this.View.GetView(casePageId.ToString());
                    if (view != null)
                    {
                        // The case view moves on by clicking its own tbNextApproval item.
                        view.GetMainMenu().ItemClick("tbNextApproval");
                        this.View.SendDynamicFormAction(view);
                    }
                }
                else if (this.View.ParentFormView != null)
                {
                    // A parent that is not a card leaves this view open.
                    if (isParentApp)
                    {
                        this.View.ReturnToParentWindow(AfterAssignDealFormStatus.CloseTab);
                        this.View.Close();
                    }
                }
            }
            else
            {
                // 禁用菜单
                View.GetMainBarItem("tbWFSubmit").Enabled = false;
                View.GetMainBarItem("tbWFForward").Enabled = false;
                View.GetMainBarItem("tbWFAddsign").Enabled = false;
                View.GetMainBarItem("tbWFPassRound").Enabled = false;
                View.GetMainBarItem(KEY_TbWFShowDiscuss).Enabled = false;
                View.GetControl("FDisposition").Enabled = false;
                EnableNextActHandler(false);
                View.GetControl("FContainer").Enabled = false;
                //处理成功提示,除去自由工作流
                View.ShowMessage(ResManager.LoadKDString("待办任务处理成功！", "002406030017962", SubSystemType.WF));
                if (View.UserParameterKey == "WF_BillAssignApproval")
                {
                    View.Close();
                    return;
                }
                // The embedded bill is closed and ShowApprovalBill embeds it again under a new
                // page id.
                var view = GetBillView();
                //先关闭单据详情，再重新打开单据详情
                if (view != null)
                {
                    view.Close();
                    this.View.SendDynamicFormAction(view);
                }
                this.ShowApprovalBill();
            }

        }

        /// <summary>
        /// 根据审批动作设置指定下一步骤参与者控件是否可用
        /// </summary>
        private void SetActivityControl()
        {
            // In view status the wrapper is null and enablement is left as AfterBindData set it.
            if (m_nextHandlerWapper == null)
                return;
            //当选择的动作结果是动态表单时，界面的控件显示与否按照审批子环节中动作中控制显示项的内容来 Begin
            ApprovalAction action = m_nextHandlerWapper.ActivityDefine.ActionEvents
                                        .FirstOrDefault(i => i is ApprovalAction) as ApprovalAction
                                        ;
            // Both flags default to true when the first ApprovalAction does not configure them.
            var canReject = true;
            var canSpecifyNext = true;
            if (action != null)
            {
                if (action.CanReject != null)
                {
                    canReject = action.CanReject.GetConstValue<bool>();
                }
                if (action.CanSpecifyNext != null)
                {
                    canSpecifyNext = action.CanSpecifyNext.GetConstValue<bool>();
                }
            }
            else
            {
                // Without an ApprovalAction only a StartActivity continues, taking its flag from
                // GetCanSpecifyNext; any other activity keeps the current enablement.
                if (m_nextHandlerWapper.ActivityDefine is StartActivity) 
                {
                    canSpecifyNext = GetCanSpecifyNext(m_nextHandlerWapper.ActivityDefine);
                }
                else
                {
                    return;
                }
            }
            //当选择的动作结果是动态表单时，界面的控件显示与否按照审批子环节中动作中控制显示项的内容来 End

            var assignResultType = GetAssignResultType(_approvalItem, GetAssignResult(), m_nextHandlerWapper.ActivityDefine);

            //如果是同意
            if (assignResultType == AssignResultApprovalType.Agree)
            {
                // For Agree the field follows canSpecifyNext, but stays disabled whenever the
                // wrapper cannot specify a handler.
                EnableNextActHandler(canSpecifyNext);   //根据可否指定，
                if (!m_nextHandlerWapper.CanSpecifyNextHandle)
                {
                    EnableNextActHandler(false);
                    return;
                }
                
            }
            //如果是其它
            else 
            {
                // Any other type enables the field when either flag is true; canSpecifyNext false
                // with canReject true still enables it.
                EnableNextActHandler(canSpecifyNext|| canReject);    //如果可否指定或允许驳回，"指定下一步骤参与者"可维护
            }
        }

        /// <summary>
        /// 如果用户点击的是单据上的工具栏菜单时，也触发打开的单据界面的按钮。
        /// </summary>
        /// <param name="barItemKey"></param>
        private void BillProcess(string barItemKey)
        {
            // Keys starting with tbWF, compared case-insensitively, belong to this form. Every
            // other key is clicked on the embedded bill's main bar and sent to the client.
            if (!barItemKey.StartsWith("tbWF", StringComparison.OrdinalIgnoreCase))
            {
                var billView = View.GetView(_billPageId);
                if (billView != null)
                {
                    (billView as IDynamicFormViewService).MainBarItemClick(barItemKey);
                    this.View.SendDynamicFormAction(billView);
                }
            }
        }

        /// <summary>
        /// Asks the service whether the current user may process the assignment; null means yes. On
        /// yes, the workflow menu is shown and the embedded bill is switched to edit status and
        /// refreshed. Otherwise the refusal message is shown.
        /// </summary>
        private void DealAssignment()
        {
            OperateResult result;
            result = AssignmentServiceHelper.IsAllowProecss(Context, Context.UserId, _currentAssignId, false);
            if (result == null)
            {
                SetMainBarMenu(true);

                var view = View.GetView(_billPageId);
                if (view != null)
                {
                    view.OpenParameter.Status = OperationStatus.EDIT;
                    view.UpdateView();
                    this.View.SendDynamicFormAction(view);
                }
            }
            else
            {
                var fatal = ResManager.LoadKDString("待办任务处理失败", "002406030017299", SubSystemType.WF);
                fatal = fatal + " : " + result.Message;
                View.ShowErrMessage(result.Message, fatal);
            }
        }

        private void SetMainBarMenu(bool isProcess)
        {
            //在任务中心处理工作流事项的异动界面时，不要操作菜单
            var spotCaseId = View.OpenParameter.GetCustomParameter("CasePageId");
            // Menu items are touched only when no case page id was passed.
            if (spotCaseId == null)
            {
                View.GetMainBarItem("tbWFSubmit").Visible = isProcess;
                View.GetMainBarItem("tbWFForward").Visible = isProcess;
                View.GetMainBarItem("tbWFAddsign").Visible = isProcess;
                View.GetMainBarItem("tbWFPassRound").Visible = isProcess;
                // Under SSO the resize item is hidden regardless of isProcess.
                if (IsOpenBySSO)        //SSO处理，隐藏单据缩放菜单
                {
                    View.GetMainBarItem(Const_tbResize).Visible = false;
                }

                //根据具体表单类型确定某些菜单项的显示与否
                SetBillBarMenu(ElementControl, _policy.ObjectTypeId, "tbWFSubmit");
            }
        }

        /// <summary>
        /// 下一处理人选择界面
        /// </summary>
        private void ShowNextHandlerForm(string assignResultId)
        {
            // With posts available but none chosen, InitPostId runs first. If it opened the post
            // dialog, PostId is still 0 on return, so this call ends and the user must open the
            // participant dialog again after picking a post.
            if (PostId == 0 && _posts.Count > 0 && !_isInitPostId)
            {
                InitPostId();
                if (PostId == 0 && _posts.Count > 0)
                {
                    return;
                }
            }
            // Participants are computed first if neither DisplayNextActHandler nor an earlier
            // InitNextHandler produced them.
            if (!_isSetNextHandler && !_isInitNextHandler)
            {
                InitNextHandler();
            }
            var formName = "";
            var formParameter = new DynamicFormShowParameter();
            System.Action<FormResult> callback = null;
            string AvailableNextPersonModels = null, NextPersonModels = null, OriginalUserIds = null;
            string message;
            ActivityNextDealWith dealWith;
            NextPersonModel removeModel;

            // Only results known to the wrapper open a form; others leave formName empty and
            // return below.
            if (m_nextHandlerWapper.SpecifyNextDealWithList.TryGetValue(assignResultId, out dealWith))
            {
                // The wrapper's entry can refuse specification with a message.
                if (!dealWith.CanSpecifyNext(out message))
                {
                    View.ShowErrMessage(message);
                    return;
                }
                formName = NEXTHANDLER_AGREE_FORM_KEY;
                callback = AfterOpenNextPersonForm;

                // OriginalUserIds is sent only once InitOriginalUserIds has recorded an entry for
                // this result.
                if (dictOriginalUserIds.ContainsKey(assignResultId))
                    OriginalUserIds = SerializatonUtil.SerializeToBase64(dictOriginalUserIds[assignResultId]);
                AvailableNextPersonModels = WorkflowSerializer.Default.Serialize(dealWith.AvailableNextPersonModels);
                // Only backward rejects send a preselection; for other results
                // SelectedNextPersonModel stays null.
                if (m_nextHandlerWapper.IsBackwardReject(assignResultId))
                {
                    NextPersonModels = WorkflowSerializer.Default.Serialize(dealWith.NextPersonModelsList);
                    //将发起人拿到前面去
                    if (IsRejectStartNode())
                    {
                        // For Reject with reject-to-start, the model with ActivityId 1 is moved to
                        // the front of the wrapper's available list, which changes that list for
                        // later calls too. The preselection becomes the whole reordered list,
                        // while NextPersonModel was serialized before the move.
                        if (assignResultId == "Reject")
                        {
                            removeModel = dealWith.AvailableNextPersonModels.ModelList.FirstOrDefault(r => r.ActivityId == 1);

                            if (removeModel != null)
                            {
                                dealWith.AvailableNextPersonModels.ModelList.Remove(removeModel);

                                dealWith.AvailableNextPersonModels.ModelList.Insert(0, removeModel);
                                // 转换序列化后的文本
                                NextPersonModels = WorkflowSerializer.Default.Serialize(dealWith.AvailableNextPersonModels);
                            }

                        }
                    }


                }
            }

            if (ObjectUtils.IsNullOrEmptyOrWhiteSpace(formName))
                return;
            // Countersign activity ids are sent as one comma-separated string.
            var activityCounterSignIds = string.Join(",", m_nextHandlerWapper.NextCountersignActivityIds);
            formParameter.CustomParams.Add("CountersignActivityIds", activityCounterSignIds);
            formParameter.CustomParams.Add("OriginalUserIds", OriginalUserIds);
            formParameter.CustomParams.Add("NextPersonModel", AvailableNextPersonModels);
            formParameter.CustomParams.Add("IsWorkflow", "1");
            //把页面已选中的数据传到选择界面
            formParameter.CustomParams.Add("SelectedNextPersonModel", NextPersonModels);
            formParameter.CustomParams.Add("CanAddParticipant", _policy.CanAddParticipant.ToString());
            formParameter.CustomParams.Add("NextHandlerControl", _nextHandlerControl.ToString());
            formParameter.CustomParams.Add("CurrentActivityId", m_nextHandlerWapper.ActivityID.ToString());
            // The process definition reaches the dialog through the session under
            // ProcessSessionKey.
            View.Session["ProcessSessionKey"] = m_nextHandlerWapper.ProcessDefine;

            // A Reject type switches to the reject form and adds WfCanReject, the reject policy as
            // its integer value, and IsRejectStartNode.
            if (this.GetAssignResultType() == AssignResultApprovalType.Reject)
            {
                formName = NEXTHANDLER_REGECT_FORM_KEY;
                formParameter.CustomParams.Add("WfCanReject", m_nextHandlerWapper.ActivityCanReject.ToString());
                formParameter.CustomParams.Add("RejectPolicy", ((int)m_nextHandlerWapper.GetRejectPolicy(assignResultId)).ToString());
                formParameter.CustomParams.Add("IsRejectStartNode", IsRejectStartNode().ToString());
            }
            formParameter.FormId = formName;
            formParameter.OpenStyle.ShowType = ShowType.Modal;
            // The dialog is modal and AfterOpenNextPersonForm receives its result.
            View.ShowForm(formParameter, callback);
        }

        private void AfterOpenNextPersonForm(FormResult e)
        {
            string assignResultId = GetAssignResult();
            // No return data, as on cancel, or no selected result changes nothing.
            if (e.ReturnData == null
                || string.IsNullOrWhiteSpace(assignResultId))
                 return;
            string json = e.ReturnData.ToString();

            NextPersonModelList nextList;
            // The reject form returns comma-separated hexadecimal bytes, so "0A,FF" becomes bytes
            // 10 and 255 before binary deserialization. The first model's RejectPolicy is then
            // stored on the wrapper for this result.
            if (this.GetAssignResultType() == AssignResultApprovalType.Reject)
            {
                string[] strs = json.Split(',');
                byte[] bytes = strs.Select(x => (byte)Convert.ToInt32(x,16)).ToArray();
                nextList = SerializationHelper.DeserializeObject<NextPersonModelList>(bytes);
                NextPersonModel rejectPolicy = nextList.ModelList.FirstOrDefault();
                if (rejectPolicy != null)
                {
                    m_nextHandlerWapper.SetRejectPolicy(assignResultId, rejectPolicy.RejectPolicy);
                }
            }
            else
                nextList = WorkflowSerializer.Default.Deserialize<NextPersonModelList>(json);


            // The chosen models replace the wrapper's selection and the field text is rebuilt. The
            // result is marked as manually set, so SubmitAssignment passes these participants and
            // SubmitValidate does not reopen the dialog.
            m_nextHandlerWapper.SpecifyNextDealWithList[assignResultId].SetNextPersonModels(nextList);
            var nextActHandlerValue = GetNextActHandlerValue(assignResultId);
            RefreshNextActHandler(nextActHandlerValue);
            _dicSetNextActHandler[assignResultId] = true;
            _isSetNextHandler = true;
        }

        private void ShowCustomerMessage(IOperationResult result)
        {
            //记录返回结果和单据实体状态变更的方法
            this.View.Session["_OperationResultKey_"] = result;
            // A parameter supplied with the result is reused; only its FormId and ParentPageId are
            // overwritten.
            var customMessageForm = result.CustomMessageFormParameter;
            if (customMessageForm == null)
                customMessageForm = new DynamicFormShowParameter();
            customMessageForm.FormId = result.CustomMessageFormId;
            customMessageForm.ParentPageId = View.PageId;

            // BOS_K3Displayer shows the result model and then runs IsCloseTab. Any other form,
            // once closed, clears the session entry and closes this view.
            if (StringUtils.EqualsIgnoreCase(result.CustomMessageFormId, "BOS_K3Displayer"))
            {
                this.View.ShowK3Displayer(result.CustomMessageModel, (e) =>
                {
                    IsCloseTab();
                }, "BOS_K3Displayer");
            }
            else
            {
                View.ShowForm(customMessageForm, (formResult) =>
                {
                    this.View.Session["_OperationResultKey_"] = null;
                    this.View.Session.Remove("_OperationResultKey_");
                    this.View.Close();
                });
            }
        }

        private BillShowParameter GetBillShowParameter()
        {
            // A blank ObjectTypeId leaves no bill form to open, so a WorkflowException is thrown.
            if (string.IsNullOrWhiteSpace(_policy.ObjectTypeId))
            {
                var fatal = ResManager.LoadKDString("单据变量取值为空，请检查流程对应审批节点的设计。", "002523030026571", SubSystemType.WF);
                throw new WorkflowException(fatal);
            }
            var parameter = new BillShowParameter();
            // A new page id on each call; GetBillView, BillProcess and BeforeClosed find the bill
            // through it.
            _billPageId = Guid.NewGuid().ToString();
            parameter.PageId = _billPageId;
            parameter.FormId = _policy.ObjectTypeId;
            parameter.PKey = _policy.KeyValue;
            parameter.Status = _formStatus;

            #region 流式布局
            //根据模板优先级
            if (ElementControl != null && !ObjectUtils.IsNullOrEmptyOrWhiteSpace(ElementControl.LayoutId))
            {
                // The template's layout is used only if it is among the layouts of the bill form.
                var layoutViews = BusinessDataServiceHelper.GetFormAllLayoutView(Context, new FluidFormArgs(_policy.ObjectTypeId, 0));
                if (!ListUtils.IsEmpty(layoutViews) && layoutViews.Any(lv => lv.EnumId == ElementControl.LayoutId))
                    parameter.LayoutId = ElementControl.LayoutId;     //使用模板布局
            }
            //当模版优先级中“流式布局”配置为“统一配置”时，取兼容单据类型适用的布局方案
            if (ObjectUtils.IsNullOrEmptyOrWhiteSpace(parameter.LayoutId) && _policy != null)
            {
                //待办界面的_formMetaData可能为修改类型后的主单据类型，导致无布局，所以使用单据类型获取元数据
                var metadata = MetaDataServiceHelper.GetFormMetaData(View.Context, _policy.ObjectTypeId);

                // Otherwise the layout is chosen by bill type from metadata loaded for
                // ObjectTypeId.
                parameter.LayoutId = WorkflowPlugInHelper.GetLayoutByBillType(View.Context, metadata, _policy.KeyValue);
            }
            #endregion
            parameter.OpenStyle.ShowType = ShowType.Embbed;
            parameter.OpenStyle.TagetKey = Const_FPanelBill;
            parameter.CustomParams.Add("workflowHandled", "1");

            long tempTemplateDetailId;
            string tempActivityVersionId;
            int tempActivityId;
            // Template detail, activity version and activity id of the assignment are passed to
            // the bill as text parameters.
            AssignmentServiceHelper.GetActCfgByAssignId(base.Context, _currentAssignId, out tempTemplateDetailId, out tempActivityVersionId, out tempActivityId);
            parameter.CustomParams.Add("TemplateDetailId", tempTemplateDetailId.ToString());
            parameter.CustomParams.Add("VerId", tempActivityVersionId);
            parameter.CustomParams.Add("ActivityId", tempActivityId.ToString());

            // The activity instance travels as a complex parameter, not as text.
            parameter.CustomComplexParams.Add("_WfActivityInstance_", _activityInstance);

            parameter.CustomParams.Add("WF_AssignmentOpenAttach", "true");
            //设置流式布局界面收缩信息，移动端发起节点的单据详情默认为展开状态
            var fluidSettings = this.SetFluidSettingsEnable();
            if (fluidSettings != null)
            {
                parameter.FluidSettings = fluidSettings;
            }
            return parameter;
        }

        private DynamicObject SetFluidSettingsEnable()
        {
            // Clients other than mobile get no fluid settings.
            if (this.Context.ClientType != ClientType.Mobile)
                return null;
            FluidSetingFormData splittedData = new FluidSetingFormData()
            {
                FormId = _policy.ObjectTypeId,
                FormLayoutId = "",
                FormListId = "",
                BizType = FormConst.FORMTYPE_BILL
            };
            // The argument targets the bill form with no layout or list id.
            FluidSettingArgs splitted = splittedData.GetArgument(false);
            //由于面板布局应用场景为90，流式布局布局为0，暂定布局模式为（90 - 99）的区间同时应用，获取流式布局的布局Id的范围应该为0-99
            splitted.ApplyTo = (FluidSettingApplyTo)(-99);
            string fluidForSettingsId = BusinessDataServiceHelper.GetFluidSettingsId(this.Context, splitted);
            // A missing settings id or metadata returns null so the bill opens without fluid
            // settings; a load failure is logged and treated the same way.
            if (string.IsNullOrWhiteSpace(fluidForSettingsId))
                return null;
            FormMetadata fluidSettingsMetadata = FormMetaDataCache.GetCachedFormMetaData(this.Context, FormConst.BOS_FLUIDFORMSETTINGS_ID);
            if (fluidSettingsMetadata == null)
                return null;
            try
            {
                DynamicObject fluidSettings = BusinessDataServiceHelper.LoadSingle(this.Context, fluidForSettingsId, fluidSettingsMetadata.BusinessInfo.GetDynamicObjectType());
                // 审批子环节的流式布局不折叠
                fluidSettings["Enable"] = false;
                return fluidSettings;
            }
            catch (Exception ex)
            {
                LoggerWithContext.Error(this.Context, "AssignmentDeal", "获取流式布局失败！", ex);
                return null;
            }
        }

        /**
         * 根据当前动作类型获取待审批下一节点的处理人
         * 审批动作类型同意或拒绝会通过两个不同接口进行解析
         **/
        private string InitNextHandler()
        {
            // Returns an empty string and leaves _isInitNextHandler false when the selected result
            // is not among the item's actions or there is no wrapper, so a later
            // DisplayNextActHandler tries again.
            string handlerUserName = "";
            string assignResultId = GetAssignResult();
            Dictionary<string, string> nextActivityResult = new Dictionary<string, string>();

            // Result ids are matched case-insensitively here.
            AssignResult assignResult = _approvalItem.Actions.FirstOrDefault(p => p.Id.EqualsIgnoreCase(assignResultId));
            if (assignResult == null || m_nextHandlerWapper == null)
            {
                return handlerUserName;
            }
            //参数设置
            nextActivityResult.Add(_policy.VariableName, assignResult.Id);

            // The extra arguments tell the wrapper whether the result is a reject and carry the
            // serialized policy.
            var kvDictionary = new Dictionary<string, string>();
            kvDictionary.Add("KeyIsActionResultReject", (assignResult.ApprovalType == AssignResultApprovalType.Reject).ToString());
            kvDictionary.Add("KeyApprovalAssign", DataEntityDcJsonSerializerUtil.SerializeToString(ApprovalAssign.ApprovalAssignType, (DynamicObject)_policy));

            // 同意时返回到驳回发起的节点
            if (assignResult.ApprovalType == AssignResultApprovalType.Agree
                && _policy.RejectReturnAct > 0)
            {
                // An Agree result on a policy with RejectReturnAct above 0 also passes that
                // activity; RejectReturnAct 5 adds "5".
                kvDictionary.Add("KeyRejectReturnAct", _policy.RejectReturnAct.ToString());
            }
            // The current PostId is part of the computation, so a post chosen later only takes
            // effect through ReSetNextActHandler.
            m_nextHandlerWapper.SetNextHandler(assignResultId, nextActivityResult, PostId, kvDictionary);
            // Original users are captured right after the computation, before any manual choice.
            InitOriginalUserIds(assignResultId);

            handlerUserName = GetNextActHandlerValue(assignResultId);
            _isInitNextHandler = true;
            return handlerUserName;
        }

        /// <summary>
        /// Builds the participant field text for a result from the wrapper's next-handler
        /// dictionary.
        /// </summary>
        private string GetNextActHandlerValue(string result)
        {
            string handlerUserName = "";
            Dictionary<int, List<UserMember>> dicNext = null;
            if (this.GetAssignResultType() == AssignResultApprovalType.Reject)
            {
                // When called from InitNextHandler, _isInitNextHandler is still false, so the
                // reject-to-start source is used. From AfterOpenNextPersonForm it is true, and the
                // reject-policy source is read.
                if (!_isInitNextHandler && this.GetAssignResultType() == AssignResultApprovalType.Reject
                    && result == "Reject" && IsRejectStartNode())
                {
                    dicNext = m_nextHandlerWapper.GetRejectStartNodeNextActHandler(result);
                }
                else
                {
                    dicNext = m_nextHandlerWapper.GetRejectPolicyNextActHandler(result);
                }
            }
            else
            {                
                dicNext = m_nextHandlerWapper.GetConsentNextHandler(result, false);
            }
            // Maps activity id to display name for the result's available next activities.
            var activitys = m_nextHandlerWapper.SpecifyNextDealWithList[result].AvailableNextActivities;
            var dic = new Dictionary<int, string>();
            foreach (var item in activitys)
            {
                dic[item.ActivityId] = (string)item.DisplayName;
            }
            // Users per activity are deduplicated into text; activities with empty text or absent
            // from the map are skipped. Activities Review and Sign giving L1 and L2 produce
            // "[Review]L1;[Sign]L2".
            foreach (var item in dicNext)
            {
                Dictionary<string, string> addUsers = new Dictionary<string, string>();
                var userNameList = DistinctUserMember(addUsers, item.Value);
                if (!string.IsNullOrWhiteSpace(userNameList)
                    && dic.ContainsKey(item.Key))
                {
                    handlerUserName = string.Format("{0}[{1}]{2};", handlerUserName, dic[item.Key], userNameList);
                }
            }
            return handlerUserName.TrimEnd(';');
        }
        /// <summary>
        /// 岗位选择
        /// </summary>
        protected void InitPostId()
        {
            if (_posts == null)
                _posts = ParticipantHelper.GetValidPosts(View.Context, _policy.AssignId);
            // The user's first posts are fetched on every call.
            var firstPosts = WorkflowParticipantServiceHelper.GetFirstPost(View.Context, View.Context.UserId).ToList();
            // OrderBy on a bool puts false first, so posts found among the first posts move to the
            // front and keep their relative order.
            _posts = _posts.OrderBy(p => !firstPosts.Any(fp => fp.Key == p.Key)).ToList();
            // With several posts the dialog appears only when the activity has a post relation and
            // the assignment shows post selection; otherwise the first post after ordering is
            // used.
            if (_posts.Count > 1)
            {
                bool hasPostRelation = HasPostRelation(m_nextHandlerWapper.ActivityDefine, m_nextHandlerWapper.ProcessDefine);
                bool showApprovalPostSelect = WorkflowParticipantServiceHelper.IsShowApprovalPostSelect(View.Context, _policy.AssignId);
                if (hasPostRelation && showApprovalPostSelect)
                {
                    // The dialog returns at once; PostId and _isInitPostId are set in its
                    // callback.
                    SelectPost();
                }
                else
                {
                    PostId = _posts[0].Key;
                    ReSetNextActHandler();
                    _isInitPostId = true;
                }
                return;
            }
            else if (_posts.Count == 1)
            {
                PostId = _posts[0].Key;
            }
            else if (firstPosts.Any())
            {
                // With no valid posts, the user's first first post is used; with neither, PostId
                // keeps its value.
                PostId = firstPosts[0].Key;
            }
            ReSetNextActHandler();
            _isInitPostId = true;
        }

        private void SelectPost()
        {
            ParticipantHelper.ShowPostListForm(View, _posts, (postResult) =>
            {
                // An empty or missing selection leaves _isInitPostId false, so ShowNextHandlerForm
                // asks again.
                if (postResult.ReturnData == null || postResult.ReturnData.ToString() == "")
                    return;
                PostId = Convert.ToInt32(postResult.ReturnData);
                ReSetNextActHandler();
                _isInitPostId = true;
            });
        }

        private void ReSetNextActHandler()
        {
            // Participants are recomputed only when NextHandlerControl is off and no computation
            // has run; with it on, they come from the dialog.
            if (!m_nextHandlerWapper.CanSpecifyNextHandle)
                EnableNextActHandler(false);
            if (!_nextHandlerControl && !_isInitNextHandler)
            {
                var nextActHandlerValue = InitNextHandler();
                RefreshNextActHandler(nextActHandlerValue);
            }
        }

        private void InitOriginalUserIds(string result)
        {
            Dictionary<int, List<string>> dicActivityOriginalUserIds;
            // Only the first computation per result is recorded.
            if (dictOriginalUserIds.TryGetValue(result, out dicActivityOriginalUserIds)) return;//已经赋值，则不再赋值
            foreach (KeyValuePair<string, ActivityNextDealWith> kv in m_nextHandlerWapper.SpecifyNextDealWithList)
            {
                // Keys are compared exactly here, whereas InitNextHandler matches actions
                // case-insensitively.
                if (!kv.Key.Equals(result)) continue;
                dicActivityOriginalUserIds = new Dictionary<int, List<string>>();
                List<NextPersonModel> models = kv.Value.NextPersonModelsList.ModelList;
                // For Reject to the start node, the available models with ActivityId 1 are
                // recorded instead of the current selection; this is the same model
                // ShowNextHandlerForm moves to the front.
                if (this.GetAssignResultType() == AssignResultApprovalType.Reject
                    && IsRejectStartNode()
                    && result == "Reject")
                {
                    models = kv.Value.AvailableNextPersonModels.ModelList.Where(r => r.ActivityId == 1).ToList();
                }
                foreach (NextPersonModel model in models)
                {
                    List<string> orignalUserList = new List<string>();
                    foreach (UserMember userM in model.UserList)
                    {
                        orignalUserList.Add(userM.Id);
                    }
                    // Dictionary.Add throws if two models share an ActivityId.
                    dicActivityOriginalUserIds.Add(model.ActivityId, orignalUserList);
                }
                dictOriginalUserIds.Add(kv.Key, dicActivityOriginalUserIds);
                break;
            }
        }

        private bool IsRejectStartNode()
        {
            // A null policy counts as not rejecting to the start node.
            return _policy != null && _policy.IsRejectStartNode;
        }

        protected override bool BuildCheckNextHandlerArgs(out Process processDefine, out Activity activityDefine,
            out Dictionary<int, List<UserMember>> dicNext)
        {
            // Supplies the inherited CheckNextHandler with the process, the current activity and
            // participants computed with empty lists requested; it always returns true.
            processDefine = m_nextHandlerWapper.ProcessDefine;
            activityDefine = m_nextHandlerWapper.ActivityDefine;
            var strApprovaleResult = GetAssignResult();
            dicNext = GetNextActHandler(strApprovaleResult, true);
            return true;
        }

        /// <summary>
        /// 获取单据界面。
        /// </summary>
        protected virtual IDynamicFormView GetBillView()
        {
            // Null when no bill has been embedded yet or its page is no longer open.
            IDynamicFormView view = null;

            if (!string.IsNullOrWhiteSpace(_billPageId))
            {
                view = View.GetView(_billPageId);
            }

            return view;
        }
        private Dictionary<int, List<UserMember>> GetNextActHandler(string result, bool getEmptyList = false)
        {
            Dictionary<int, List<UserMember>> dicActivityAddUserMembers = new Dictionary<int, List<UserMember>>();
            // Chooses the source as GetNextActHandlerValue does, but skips the reject-to-start
            // source once Reject has a manual choice. getEmptyList reaches only the consent
            // source: true from BuildCheckNextHandlerArgs, false from SubmitAssignment.
            if (this.GetAssignResultType() == AssignResultApprovalType.Reject)
            {
                //如果发现存在指定了下一步骤参与者的情况，说明用户有手工配置，视为不用带出按驳回策略计算的参与者
                bool hasSet = false;
                if (IsRejectStartNode()
                    && result == "Reject" && !_dicSetNextActHandler.TryGetValue(result, out hasSet))
                {
                    dicActivityAddUserMembers = m_nextHandlerWapper.GetRejectStartNodeNextActHandler(result);
                }
                else
                {
                    dicActivityAddUserMembers = m_nextHandlerWapper.GetRejectPolicyNextActHandler(result);
                }
            }
            else
            {
                dicActivityAddUserMembers = m_nextHandlerWapper.GetConsentNextHandler(result, getEmptyList);
            }
            return dicActivityAddUserMembers;
        }

        #endregion

    }
}

/*
 * Drives a mobile page for handling one workflow to-do task. On initialization it builds a
 * next-handler wrapper for the current assignment and reads two system switches that govern
 * next-handler selection. After binding it embeds the task's bill in a container and defaults the
 * approval result. When the result changes it recomputes and shows the next handlers, either
 * filled in automatically or chosen in a modal dialog. On submit it checks permission and the
 * bill, may save the bill, performs queued add-sign requests, then submits the approval item and
 * decides whether to close, move on or reload the page. The wrapper, the per-result dictionaries
 * and the flags _isInitNextHandler, _isSetNextHandler and _isInitPostId are shared across these
 * events, so InitPostId and InitNextHandler must run before the dialog or submit code reads
 * handler data for a result.
 */
using System;
using System.ComponentModel;
using Kingdee.BOS.JSON;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using Kingdee.BOS.Orm.DataEntity;
using Kingdee.BOS.Core.DynamicForm;
using Kingdee.BOS.Core.DynamicForm.PlugIn.Args;
using Kingdee.BOS.Workflow.Models.EnumStatus;
using Kingdee.BOS.Core.Metadata;
using Kingdee.BOS.Workflow.ServiceHelper;
using Kingdee.BOS.Workflow.Models.ApprovalAssignment;
using Kingdee.BOS.Core.Metadata.FieldElement;
using Kingdee.BOS.Util;
using Kingdee.BOS.Workflow.Assignment;
using Kingdee.BOS.Workflow.Elements;
using Kingdee.BOS.Orm;
using Kingdee.BOS.Workflow.PlugIns.PlugInHelper;
using Kingdee.BOS.Core;
using Kingdee.BOS.Workflow.Models;
using Kingdee.BOS.Core.CommonFilter;
using Kingdee.BOS.Core.Bill;
using Kingdee.BOS.Core.Metadata.FormElement;
using Kingdee.BOS.Workflow.Models.Template.Config;
using Kingdee.BOS.Workflow.Models.Assignment;
using Kingdee.BOS.Core.Metadata.BarElement;
using Kingdee.BOS.Core.Metadata.ConvertElement;
using Kingdee.BOS.Resource;
using Kingdee.BOS.Core.DynamicForm.PlugIn.ControlModel;
using Kingdee.BOS.ServiceHelper;
using Kingdee.BOS.WorkflowMember;
using Kingdee.BOS.Workflow.ActionEvents;

namespace Kingdee.BOS.Workflow.PlugIns
{
    /// <summary>
    /// 手机待办任务处理界面
    /// </summary>
    [Description("工作流流待办任务处理界面H5")]
    [Kingdee.BOS.Util.HotUpdate]
    public class AssignmentApprovalH5 : AssignApprovalBaseEditSingle
    {
        #region 变量定义

        /// <summary>
        /// 指定下一位处理人控件标识
        /// </summary>
        private const string NEXTACTHANDLER_KEY = "FNextActHandler";

        /// <summary>
        /// 同意选指定下一个处理人页面标识
        /// </summary>
        private const string NEXTHANDLER_AGREE_FORM_KEY = "WF_SpecifyNextHandler";

        /// <summary>
        /// 拒绝选指定下一个处理人页面标识
        /// </summary>
        private const string NEXTHANDLER_REGECT_FORM_KEY = "WF_SpecifyNextHandler_WFReject";

        /// <summary>
        /// 查看流程步骤按钮KEY
        /// </summary>
        private const string Const_tbWFViewProcess = "tbWFViewProcess";
        /// <summary>
        /// 查看流程图按钮KEY
        /// </summary>
        private const string Const_tbWFChartFlowWay = "tbWFChartFlowWay";
        /// <summary>
        /// 候选人封装类
        /// </summary>
        private AssignNextHandleWrapper m_nextHandlerWapper;

        /// <summary>
        /// 是否已初始化下一处理人
        /// </summary>
        private bool _isInitNextHandler;

        /// <summary>
        /// 是否已初始化岗位
        /// </summary>
        private bool _isInitPostId;

        /// <summary>
        /// 当前待办任务的状态
        /// </summary>
        private ApprovalItemStatus _assignStatus;

        /// <summary>
        /// 签核历史记录页面标识
        /// </summary>
        private string _dealHisPageId;

        /// <summary>
        /// 转发前端元素控制集合
        /// </summary>
        ElementControlCollection m_elementControl;

        /// <summary>
        /// 是否首次读取前端元素控制集合
        /// </summary>
        private bool isFirstRead;

        /// <summary>
        /// 可用岗位集合
        /// </summary>
        private List<KeyValuePair<int, string>> _posts;

        /// <summary>
        /// 动态表单元素控制集合
        /// </summary>
        private ElementControlCollection ElementControl
        {
            // Loads the element control collection lazily, at most once per initialization.
            // isFirstRead is set to true in OnInitialize, so any read made before that returns the
            // still-unset field.
            get
            {
                if (isFirstRead)
                {
                    // The flag is cleared whether or not the service returns a collection. A null
                    // result is therefore kept, and the fetch is not retried until the next
                    // OnInitialize.
                    m_elementControl = WorkflowTemplateServiceHelper.GetActivityControlByAssignId(this.View.Context, _currentAssignId);
                    isFirstRead = false;
                }
                return m_elementControl;
            }
        }

        #endregion 变量定义

        #region 重写父类方法

        /// <summary>
        /// ActionResult动态表单标识
        /// </summary>
        protected override string ActionResultButton
        {
            get
            {
                // DisplayNextActHandler and SubmitValidate read this same "FRadioGroup" key
                // directly from the model, so changing it here alone would split them apart.
                return "FRadioGroup";
            }
        }

        /// <summary>
        /// 初始化事件
        /// </summary>
        /// <param name="e">事件参数</param>
        public override void OnInitialize(InitializeEventArgs e)
        {
            // The base initialization must leave both _policy and _formMetaData set. If either is
            // missing, the exception text names exactly which one is null, after the localized
            // failure message.
            base.OnInitialize(e);
            if (this._policy == null || this._formMetaData == null)
            {
                throw new KDException("WF", ResManager.LoadKDString("页面初始化失败。", "002406030031753", SubSystemType.WF) + (_policy == null ? "_policy = null " : "")
                    + (_formMetaData == null ? "_formMetaData = null" : ""));// 页面初始化失败。
            }
            // Re-arms the lazy load so that the ElementControl read for the title below fetches a
            // fresh collection for this assignment.
            isFirstRead = true;
            // Outside view-only status a wrapper is built for the current assignment. In VIEW
            // status m_nextHandlerWapper stays null, so later code either takes the view branch or
            // checks it for null.
            if (AssignApprovalBaseEdit.GetParameterOperationStatus(this.View) != OperationStatus.VIEW)
            {
                this.m_nextHandlerWapper = new AssignNextHandleWrapper(this._currentAssignId, this.Context, this._policy);

                // The two switches are only read when the activity allows choosing the next
                // handler. Otherwise _nextHandlerControl and _excludeReject keep whatever values
                // they already had.
                if (this.m_nextHandlerWapper.ActivityCanSpecifyNext)
                {
                    object nextHandlerControl = SystemParameterServiceHelper.GetParamter(this.Context, 0L, 0L, "WF_SystemParameter", "NextHandlerControl");
                    object excludeReject = SystemParameterServiceHelper.GetParamter(this.Context, 0L, 0L, "WF_SystemParameter", "ExcludeReject");
                    // Truth table: a missing NextHandlerControl turns both switches off. Otherwise
                    // the control switch takes the parameter value, and ExcludeReject counts only
                    // when it is present and the control switch is on. Example: control true and
                    // exclude missing gives exclude false; control false and exclude true still
                    // gives exclude false.
                    if (nextHandlerControl == null)
                    {
                        this._nextHandlerControl = false;
                        this._excludeReject = false;
                    }
                    else
                    {
                        this._nextHandlerControl = Convert.ToBoolean(nextHandlerControl);
                        if (excludeReject == null || !this._nextHandlerControl)
                        {
                            this._excludeReject = false;
                        }
                        else
                        {
                            this._excludeReject = Convert.ToBoolean(excludeReject);
                        }
                    }
                }
            }

            // The item status is kept because every later GetPrcInstByAssignId call passes it
            // along with the assignment id to find the process instance.
            this._assignStatus = AssignApprovalBaseEdit.GetParameterItemStatus(this.View);

            // The same localized title is set as both the inner title and the form title.
            LocaleValue title = AssignApprovalBaseEdit.CreateFormTitle(this.Context, this._policy, ElementControl);
            this.View.SetInnerTitle(title);
            this.View.SetFormTitle(title);
        }


        /// <summary>
        /// 数据绑定完成后界面初始样式设置
        /// </summary>
        /// <param name="e">事件参数</param>
        public override void AfterBindData(EventArgs e)
        {
            //固定菜单栏
            WorkflowPlugInHelper.SetMenuDockRight(this.View, KEY_TbWFShowDiscuss);

            // 显示签核意见未读数
            string prcInstId = AssignmentServiceHelper.GetPrcInstByAssignId(this.Context, _currentAssignId, this._assignStatus);
            // When this page is hosted inside a WF_ApprovalProcessH5 case page, the feedback
            // button lives on that host's toolbar, so the host's bar item is used instead of this
            // page's.
            IDynamicFormView casePageView = this.GetCasePageView();
            BarItemControl tbWFShowDiscuss = casePageView == null ? this.View.GetBarItem("", KEY_TbWFShowDiscuss) : casePageView.GetBarItem("", KEY_TbWFShowDiscuss);
            if (tbWFShowDiscuss != null)
            {
                // The unread feedback count is appended only when it is positive. For example, 3
                // unread gives the label followed by "(3)", and 0 gives the plain label.
                long unReadCount = ProcManageServiceHelper.GetDiscussUnReadCount(this.Context, prcInstId);
                //反馈
                tbWFShowDiscuss.Text = unReadCount > 0 ? ResManager.LoadKDString("反馈", "002406030033704", SubSystemType.WF) + string.Format("({0})", unReadCount.ToString()) : ResManager.LoadKDString("反馈", "002406030033704", SubSystemType.WF);
            }

            // Editable mode: enabling follows the activity's rule, and the result group defaults
            // to the first configured approval action. The indexing assumes the policy has at
            // least one approval action.
            if (AssignApprovalBaseEdit.GetParameterOperationStatus(this.View) != OperationStatus.VIEW)
            {
                this.EnableNextActHandler(this.m_nextHandlerWapper.ActivityCanSpecifyNext);

                this.View.Model.SetValue(KEY_AssignResultGroup, this._policy.ApprovalAction[0].Id);

                // The wrapper's own CanSpecifyNextHandle check can still disable the field even
                // when the activity allows specifying the next handler.
                if (!m_nextHandlerWapper.CanSpecifyNextHandle)
                {
                    this.View.GetControl(NEXTACTHANDLER_KEY).Enabled = false;
                }
                // InitPostId may open a post-selection dialog, in which case the post and the next
                // handlers are only set when that dialog returns.
                this.InitPostId();
            }
            else
            {
                // View mode: the next-handler field and the disposition (opinion) control are both
                // made read-only.
                this.EnableNextActHandler(false);
                this.View.GetControl("FDisposition").Enabled = false;
            }

            // When a CasePageId was passed in, the host page supplies the actions, so this page's
            // own processing, feedback, close and chart buttons are hidden.
            object casePageId = this.View.OpenParameter.GetCustomParameter("CasePageId");
            if (casePageId != null)
            {
                this.View.GetMainBarItem("tbWFSubmit").Visible = false;
                this.View.GetMainBarItem("tbWFForward").Visible = false;
                this.View.GetMainBarItem("tbWFAddsign").Visible = false;
                this.View.GetMainBarItem("tbWFPassRound").Visible = false;
                this.View.GetMainBarItem(KEY_TbWFShowDiscuss).Visible = false;
                this.View.GetMainBarItem("tbWFClose").Visible = false;
                this.View.GetMainBarItem("ToolBar").Visible = false;
                this.View.GetMainBarItem(Const_tbWFViewProcess).Visible = false;
                this.View.GetMainBarItem(Const_tbWFChartFlowWay).Visible = false;

                // Asks the host page's client to unlock its "ToolBar" control.
                // SendDynamicFormAction pushes the queued action out to that other view.
                var casePageDynamicView = this.View.GetView(casePageId.ToString());
                if (casePageDynamicView != null)
                {
                    var args = new Kingdee.BOS.JSON.JSONArray();
                    args.Add("ToolBar");
                    casePageDynamicView.AddAction("UnlockControlView", args);
                    this.View.SendDynamicFormAction(casePageDynamicView);
                }
            }

            // The layout control is optional. The inline white background is applied only when the
            // control exists on the form.
            var flowLayout = this.View.GetControl("FFlowLayout");
            if(flowLayout != null)
            {
                flowLayout.InvokeControlMethod("setInlineStyleValue", "background:#FFF;");
            }

            // 要放在表单页面设置完之后 否则获取不到表单的Form中的CheckBoxField
            base.AfterBindData(e);               

            // 显示下一处理人
            this.DisplayNextActHandler();
        }


        /// <summary>
        /// 字段值变化事件处理
        /// </summary>
        /// <param name="e">数据变更事件参数</param>
        public override void DataChanged(DataChangedEventArgs e)
        {
            // Lets the base handler process the change before the next-handler display reacts to
            // it.
            base.DataChanged(e);
            // A new approval result needs its own handler set, so the init flag is cleared before
            // recomputing. Without this, DisplayNextActHandler would keep the previous result's
            // handlers.
            if (string.Equals(e.Field.Key, KEY_AssignResultGroup, StringComparison.OrdinalIgnoreCase))
            {
                this._isInitNextHandler = false;
                this.DisplayNextActHandler();
            }

            // 是否触发'同不同意' 设置"指定下一处理人"字段的可编辑性
            if (e.NewValue != null)
            {
                // Runs after the recompute above, so for Dissent and DissentUnAudit the field ends
                // up empty and locked whatever DisplayNextActHandler filled in. The test applies
                // to the new value of any field, not only the result group.
                if (StringUtils.EqualsIgnoreCase(e.NewValue.ToString(), "Dissent")
                    || StringUtils.EqualsIgnoreCase(e.NewValue.ToString(), "DissentUnAudit"))
                {
                    this.View.Model.SetValue(NEXTACTHANDLER_KEY, "");
                    this.View.GetControl(NEXTACTHANDLER_KEY).Enabled = false;
                }
            }
        }

        /// <summary>
        /// 显示下一处理人
        /// </summary>
        protected void DisplayNextActHandler()
        {
            // Cleared on every call. SubmitValidate treats a false value as "no handler chosen
            // yet" and, under next-handler control, opens the selection dialog instead of
            // submitting.
            this._isSetNextHandler = false;
            string result = Convert.ToString(this.Model.GetValue("FRadioGroup"));
            // The field is filled automatically when next-handler control is off, when the result
            // is a dissent, or when reject is excluded and the result is Reject. In every other
            // case it is emptied so that the user must choose through the dialog.
            if (!this._nextHandlerControl
                || StringUtils.EqualsIgnoreCase(result, "Dissent")
                || StringUtils.EqualsIgnoreCase(result, "DissentUnAudit")
                || (this._excludeReject && StringUtils.EqualsIgnoreCase(result, "Reject")))
            {
                // Handlers are computed only once per selected result. DataChanged resets
                // _isInitNextHandler when the result changes.
                if (!_isInitNextHandler)
                {
                    string nextActHandlerValue = this.InitNextHandler();
                    this.RefreshNextActHandler(nextActHandlerValue);
                    this._isSetNextHandler = true;
                }
            }
            else
            {
                this.View.Model.SetValue(NEXTACTHANDLER_KEY, "");
            }

            // Editability is applied last, so it overrides any enabling done while the field was
            // being filled.
            this.SetActivityControl();
        }


        /// <summary>
        /// 菜单栏按钮点击事件处理
        /// </summary>
        /// <param name="e">按钮点击事件参数</param>
        public override void BarItemClick(BarItemClickEventArgs e)
        {
            // The next-handler field is re-enabled on every toolbar click, before the base handler
            // and the specific actions run.
            this.View.GetControl(NEXTACTHANDLER_KEY).Enabled = true;
            base.BarItemClick(e);

            // These two keys open the process-step chart in a new tab and the route chart,
            // respectively.
            if (StringUtils.EqualsIgnoreCase(e.BarItemKey, Const_tbWFViewProcess))
            {
                ShowWorkflowChartForm();
            }
            else if (StringUtils.EqualsIgnoreCase(e.BarItemKey, Const_tbWFChartFlowWay))
            {
                this.ShowChartFlowWay();
            }
            else if (StringUtils.EqualsIgnoreCase(e.BarItemKey, KEY_TbWFShowDiscuss))
            {
                // Feedback opens on the host case page when one exists. The host view then has to
                // be flushed to the client with SendDynamicFormAction.
                var casePageView = this.GetCasePageView();
                if(casePageView == null)
                {
                    var showParam = WorkflowPlugInHelper.GetShowParameterDiscussList(this.View, AssignmentServiceHelper.GetPrcInstByAssignId(this.Context, _currentAssignId, _assignStatus));
                    this.View.ShowForm(showParam);
                }
                else
                {
                    var showParam = WorkflowPlugInHelper.GetShowParameterDiscussList(casePageView, AssignmentServiceHelper.GetPrcInstByAssignId(this.Context, _currentAssignId, _assignStatus));
                    casePageView.ShowForm(showParam);
                    this.View.SendDynamicFormAction(casePageView);
                }
            }
            // 传到工作流处理数据包的表单处理
            BillProcess(e.BarItemKey);

            // After every click the host page's toolbar is unlocked again, the same way
            // AfterBindData does it.
            object casePageId = this.View.OpenParameter.GetCustomParameter("CasePageId");
            if (casePageId != null)
            {
                var casePageDynamicView = this.View.GetView(casePageId.ToString());
                if (casePageDynamicView != null)
                {
                    var args = new Kingdee.BOS.JSON.JSONArray();
                    args.Add("ToolBar");
                    casePageDynamicView.AddAction("UnlockControlView", args);
                    this.View.SendDynamicFormAction(casePageDynamicView);
                }
            }
        }

        /// <summary>
        /// 重载按钮事件处理
        /// </summary>
        /// <param name="e">按钮点击事件参数</param>
        public override void ButtonClick(ButtonClickEventArgs e)
        {
            // Maps the in-form buttons to the base processing actions. The base ButtonClick is not
            // called, so other button keys get no handling here.
            if (StringUtils.EqualsIgnoreCase(e.Key, "FBtnWFSubmit"))
            {
                this.Submit(null);
            }
            else if (StringUtils.EqualsIgnoreCase(e.Key, "FBtnWFForward"))
            {
                this.Forward();
            }
            else if (StringUtils.EqualsIgnoreCase(e.Key, "FBtnWFAddSign"))
            {
                this.Addsign();
            }
            else if (StringUtils.EqualsIgnoreCase(e.Key, "FBtnWFPassRound"))
            {
                this.PassRound();
            }
        }

        /// <summary>
        /// ActionResult下拉框选择前事件
        /// </summary>
        /// <param name="e">F7下拉选值前事件参数</param>
        public override void BeforeF7Select(BeforeF7SelectEventArgs e)
        {
            // The base handler runs first for every field. The two special fields below then
            // replace or narrow its behaviour.
            base.BeforeF7Select(e);

            // 指定下一处理人的F7字段事件处理
            if (StringUtils.EqualsIgnoreCase(e.FieldKey, NEXTACTHANDLER_KEY))
            {
                // The standard F7 lookup for the next-handler field is replaced by this page's own
                // selection dialog for the current result.
                string assignResultId = GetAssignResult();
                ShowNextHandlerForm(assignResultId);
                return;
            }

            if (StringUtils.EqualsIgnoreCase(e.FieldKey, KEY_OpinionId))
            {
                // The cast assumes the opinion field's lookup uses a regular list filter. Its
                // filter is replaced with the one built by GetOpinionFilter.
                ListRegularFilterParameter para = (ListRegularFilterParameter)e.ListFilterParameter;
                para.Filter = GetOpinionFilter();

            }
        }

        /// <summary>
        /// 关闭表单前的事件
        /// </summary>
        /// <param name="e">关闭事件参数</param>
        public override void BeforeClosed(BeforeClosedEventArgs e)
        {
            base.BeforeClosed(e);

            // The embedded bill is a separate view under _billPageId, so it is closed explicitly
            // along with this page.
            IDynamicFormView _billView = this.View.GetView(this._billPageId);
            if (_billView != null)
            {
                _billView.Close();
            }
        }

        /// <summary>
        /// 初始化签核明细信息
        /// </summary>
        protected override void InitApprovalInfo()
        {
            base.InitApprovalInfo();

            // An existing disposition is shown only when the item is already Approved and the text
            // is not blank.
            if (this._approvalItem.Status == ApprovalItemStatus.Approved && !ObjectUtils.IsNullOrEmptyOrWhiteSpace(_approvalItem.Disposition))
            {
                this.View.GetControl("FDisposition").SetValue(_approvalItem.Disposition);
            }
        }

        /// <summary>
        /// 显示待办任务对应的单据
        /// </summary>
        protected override void ShowApprovalBill()
        {
            // Each call builds a fresh show parameter with a new page id, so _billPageId always
            // refers to the most recently shown bill.
            var parameter = this.GetBillShowParameter();
            this.View.ShowForm(parameter);
        }

        /// <summary>
        /// 渲染其它控件
        /// </summary>
        protected override void ShowOthers()
        {
            // The processing buttons are shown only outside VIEW status.
            this.SetMainBarMenu(this._formStatus != OperationStatus.VIEW);
        }

        #endregion

        #region API处理

        /// <summary>
        /// 显示流程图以及当前审批人
        /// </summary>
        private void ShowWorkflowChartForm()
        {
            // The process instance is resolved from the assignment id and the saved item status,
            // and the chart opens in a new main tab.
            string prcInstId = AssignmentServiceHelper.GetPrcInstByAssignId(this.View.Context, _currentAssignId, this._assignStatus);
            WorkflowPlugInHelper.ShowWorkflowChartFormByProcInstId(this.View, prcInstId, ShowType.MainNewTabPage);
        }

        /// <summary>
        /// 显示路线流程图
        /// </summary>
        private void ShowChartFlowWay()
        {
            string prcInstId = AssignmentServiceHelper.GetPrcInstByAssignId(this.Context, _currentAssignId, this._assignStatus);
            DynamicFormShowParameter showParam = WorkflowPlugInHelper.GetShowParameterChartFlowWay(prcInstId);
            // The chart page id is kept in _dealHisPageId.
            this._dealHisPageId = showParam.PageId;
            this.View.ShowForm(showParam);
        }
        /// <summary>
        /// 检查提交
        /// </summary>
        /// <param name="option">操作选项</param>
        /// <returns>检查是否通过</returns>
        protected override bool SubmitValidate(OperateOption option = null)
        {
            // The flow counts as ending when there is no result, the result has no entry in
            // SpecifyNextDealWithList, or that entry lists no next activities. In those cases no
            // next handler has to be chosen before submitting.
            bool isEnd = false;
            string assignResultId = GetAssignResult();
            // No result, or a result with no next activities (or no entry in
            // SpecifyNextDealWithList), counts as the end of the flow, so no next handler is required.
            if (string.IsNullOrWhiteSpace(assignResultId) || !this.m_nextHandlerWapper.SpecifyNextDealWithList.TryGetValue(assignResultId, out var nextDealWith) || nextDealWith.NextActivitysList.Count == 0)
            {
                isEnd = true;
            }
            // 检查是否可对该待办任务进行提交
            var resultType = this.GetAssignResultType(this.m_nextHandlerWapper.ActivityDefine);
            string result = Convert.ToString(this.Model.GetValue("FRadioGroup"));
            // The dialog is forced only when all of these hold: the result is not a dissent,
            // next-handler control is on, no handler has been set yet, the flow does not end, and
            // the receiver is not an add-sign receiver. Submission stops until the dialog returns.
            if (!StringUtils.EqualsIgnoreCase(result, "Dissent")
                && !StringUtils.EqualsIgnoreCase(result, "DissentUnAudit")
                && this._nextHandlerControl && !this._isSetNextHandler && !isEnd && !this._receiverIsAddsign)
            {
                this.ShowNextHandlerForm(assignResultId);
                return false;
            }

            // The service returns null when the user may process this assignment. Any other result
            // is a refusal, and its message is shown under the "submit failed" caption.
            var isAllowProecss = AssignmentServiceHelper.IsAllowProecss(this.Context, this.Context.UserId, this._currentAssignId, false, resultType);
            if (isAllowProecss != null)
            {
                string Caption = ResManager.LoadKDString("待办任务提交失败", "002406030017293", SubSystemType.WF);  // "待办任务提交失败"
                Caption = string.Format("{0} : {1}", Caption, isAllowProecss.Message);
                this.View.ShowErrMessage(isAllowProecss.Message, Caption);
                return false;
            }

            // The embedded bill must be loaded, because its data object is attached to the
            // approval item during submission.
            IDynamicFormView formView = GetBillView();
            if (formView == null || formView.Model == null || formView.Model.DataObject == null)
            {
                string Caption = ResManager.LoadKDString("待办任务提交失败", "002406030017293", SubSystemType.WF);                  // "待办任务提交失败"
                string message = ResManager.LoadKDString("单据加载失败。", "002406030023019", SubSystemType.WF);                      // "单据加载失败。"
                Caption = string.Format("{0} : {1}", Caption, message);
                this.View.ShowErrMessage(message, Caption);
                return false;
            }

            // CheckNextHandler uses BuildCheckNextHandlerArgs to validate the handlers for the
            // current result. If they are not valid, the selection dialog is reopened.
            if (!this.CheckNextHandler())
            {
                this.ShowNextHandlerForm(assignResultId);
                return false;
            }

            // Starts as success so that the result check below passes when no save is needed.
            IOperationResult savingForm = new OperationResult();
            savingForm.IsSuccess = true;
            var actionEvents = this.m_nextHandlerWapper.ActivityDefine.ActionEvents;
            if (actionEvents != null && actionEvents.Count > 0)
            {
                // Only the first ApprovalAction event is consulted. Its configured results are
                // matched to the current radio value by exact id.
                var actions = actionEvents.Where(p => p is ApprovalAction).ToList();
                if (actions != null && actions.Count > 0)
                {
                    var apporvalAction = actions[0];
                    var actionConfig = (apporvalAction as ApprovalAction).Actions.GetConstValue<IEnumerable<AssignResult>>();
                    if (actionConfig != null)
                    {
                        var curValue = this.View.Model.GetValue(KEY_AssignResultGroup);
                        if (curValue != null)
                        {
                            string strValue = curValue.ToString();
                            var curResult = actionConfig.Where(p => p.Id == strValue).FirstOrDefault();
                            // The bill is saved only when the matched result has bSave equal to 0.
                            // Otherwise savingForm stays the default success result.
                            if (curResult != null && curResult.bSave == 0)
                            {
                                // A fresh option is used and the caller's variables are merged
                                // into it, so a retry carries forward flags such as
                                // IgnoreSaveWarning.
                                OperateOption saveOption = OperateOption.Create();
                                if (option != null)
                                {
                                    saveOption.Merge(option);
                                }
                                // 工作流传参--忽略知会执行保存异常受控配置对工作流的影响
                                if (saveOption.ContainsVariable("IgnoreSaveWarning") &&
                                    saveOption.GetVariableValue<bool>("IgnoreSaveWarning"))
                                {
                                    OperateOptionUtils.SetIgnoreWarning(saveOption, true);// 必须设置才能忽略，否则有提示框
                                }
                                //修复AllowEmptyDetails受控后保存引发的工作流异常
                                saveOption.SetVariableValue("_IsWFInvokeFlag_", true);
                                savingForm = ((IBillModel)formView.Model).Save(saveOption);
                            }
                        }
                    }
                }
            }
            // 保存失败，返回
            bool result2 = WorkflowPlugInHelper.CheckOperationResult(this.View, savingForm, option, delegate(Kingdee.BOS.Core.DynamicForm.FormResult formresult, Kingdee.BOS.Core.Interaction.IInteractionResult opResult, OperateOption opOption)
            {
                // 传递参数，忽略“保存出现少录入”该检查
                if (opOption != null && !opOption.ContainsVariable("IgnoreSaveWarning"))
                {
                    opOption.SetVariableValue("IgnoreSaveWarning", true);
                    OperateOptionUtils.SetIgnoreWarning(opOption, false);
                }

                this.Submit(opOption);
            });
            return result2;
        }

        /// <summary>
        /// 检查成功后执行提交待办任务API操作
        /// </summary>
        /// <param name="postId">岗位ID</param>
        /// <param name="option">操作选项</param>
        protected override void SubmitAssignment(int? postId, OperateOption option = null)
        {
            // The approval item is reloaded from the server before each submit. A null item is
            // treated as a process instance that is no longer running.
            this._approvalItem = AssignmentServiceHelper.GetApprovalItemById(this.View.Context, this._approvalItemId);
            if (this._approvalItem == null)
            {
                this.View.ShowErrMessage(ResManager.LoadKDString("待办任务所在的流程实例不在运行中，不能进行处理！", "002406030017296", SubSystemType.WF)); // "待办任务所在的流程实例不在运行中，不能进行处理！"
                return;
            }

            // With no result selected, nothing is submitted and no message is shown.
            string assignResult = this.GetAssignResult();
            if (ObjectUtils.IsNullOrEmptyOrWhiteSpace(assignResult))
            {
                return;
            }

            // FillApprovalItem is called before the bill data is attached, so the item carries the
            // page's entries together with the bill's current data object.
            this.FillApprovalItem();
            IDynamicFormView formView = this.GetBillView();
            if (formView == null || formView.Model == null || formView.Model.DataObject == null)
            {
                return;
            }

            // Empty rows are removed from the bill before its data object is attached to the
            // approval item.
            formView.Model.ClearNoDataRow();
            this._approvalItem.ObjData = formView.Model.DataObject;
            // An option always exists from here on, because the next-handler variable is written
            // into it.
            if (option == null)
            {
                option = OperateOption.Create();
            }

            AssignmentContext assignCtx = new AssignmentContext()
            {
                ApprovalItems = new List<ApprovalItem>() { this._approvalItem },
                Info = formView.BillBusinessInfo,
                Option = option
            };

            // The computed handlers are always written into the option variable WF_NextActHandler,
            // even when the context below is given null.
            var nextActHandler = this.GetNextActHandler(assignResult.ToString(), false);
            option.SetVariableValue("WF_NextActHandler", nextActHandler);
            IOperationResult result = null;
            bool isSetNextActHandler;
            // If the user never confirmed handlers in the dialog for this result, the computed set
            // is kept only for a Reject-type item that has at least one user in some activity and
            // a policy with no Rule. In every other case the context gets null.
            if (this._dicSetNextActHandler.TryGetValue(assignResult.ToString(), out isSetNextActHandler) == false)
            {
                if (this._approvalItem == null || this._approvalItem.ActionResultType != AssignResultApprovalType.Reject
                    || ListUtils.IsEmpty(nextActHandler) || !nextActHandler.Any(r => r.Value.Any())
                    || !ListUtils.IsEmpty(this._policy.Rule))
                {
                    nextActHandler = null;
                }
            }

            assignCtx.NextActHandler = nextActHandler;
            // The reject-return choice is read from the page only when the base class allows
            // reject-return.
            if (this.GetAllowRejectReturn())
            {
                assignCtx.RejectReturn = Convert.ToBoolean(View.Model.GetValue(KEY_RejectReturn));
            }
            assignCtx.ActivityInstance = this._activityInstance;
            var addsignContextDict = this._addsignContextDict;
            // Queued add-sign requests are carried out only after SubmitValidateMustInput passes.
            // A null result from it is treated as a pass.
            if (addsignContextDict != null)
            {
                result = AssignmentServiceHelper.SubmitValidateMustInput(this.Context, assignCtx);
                if (result == null || result.IsSuccess)
                {
                    foreach (var pair in addsignContextDict)
                    {
                        var dict = pair.Value;
                        if (dict != null)
                        {
                            // Each request must return at least one result, and all of them must
                            // succeed. An empty result collection also counts as a failure,
                            // producing a failed result with no entries.
                            OperateResultCollection rs = AssignmentServiceHelper.AddsignAssignment(Context, dict.AssignId, dict.AddReceiverList, dict.AddsignType, dict.Disposition);
                            if (rs.Count > 0)
                            {
                                if (rs.Any(i => !i.SuccessStatus) == false)
                                {
                                    continue;//提交成功
                                }
                            }
                            result = new OperationResult();
                            result.IsSuccess = false;
                            foreach (var item in rs)
                            {
                                result.OperateResult.Add(item);//添加提交失败过程
                            }
                            // Stops at the first failing add-sign. Its results become the failure
                            // shown by the retry handling at the end.
                            break;//提交失败
                        }
                    }
                }
            }
            
            // Submits only if the add-sign stage did not fail. The submit call is wrapped by the
            // helper that handles approval on behalf of a consignor.
            if (result == null || result.IsSuccess)
            {
                result = WorkflowPlugInHelper.ForceForwardAssignmentWhenConsignorApproval(base.Context, assignCtx, () => AssignmentServiceHelper.SubmitApprovalItem(base.Context, assignCtx));
            }
            // A null submit result ends processing with nothing shown.
            if (result == null)
            {
                return;
            }

            if (result.IsSuccess)
            {
                // 设置WorkflowSubmitPlugin插件的OnReturnValue方法处理MobileResult()
                this.View.Session["SubmitSuccess"] = true;
                object casePageId = this.View.OpenParameter.GetCustomParameter("CasePageId");
                // 表单工具栏提交引发的切换工作流抄送界面
                if (casePageId != null)
                {
                    var caseView = this.View.GetView(casePageId.ToString());
                    if (caseView != null && caseView.BillBusinessInfo.GetForm().Id.Equals("WF_ApprovalProcess", StringComparison.OrdinalIgnoreCase))
                    {
                        caseView.Session["SubmitSuccess"] = true;
                    }
                }
                // 表单提交多次引发待办界面显示异常处理
                if (this.View.ParentFormView != null)
                {
                    this.View.ParentFormView.Session["SubmitSuccess"] = true;
                }

                // A custom message form returned by the server takes priority over all other
                // post-submit handling.
                if (!string.IsNullOrWhiteSpace(result.CustomMessageFormId))
                {
                    ShowCustomerMessage(result);
                    return;
                }

                // 全部批注错误，执行锁定实例操作/自动重审重办配置界面展示
                if (result.OperateResult.Any(r => !r.SuccessStatus))
                {
                    this.View.ShowOperateResult(result.OperateResult, formResult => this.IsCloseTab(), "BOS_BatchTips");
                    //表单整个区域控件设置为无效，禁用标识按钮
                    this.View.GetMainBarItem("tbWFSubmit").Enabled = false;
                    this.View.GetMainBarItem("tbWFForward").Enabled = false;
                    this.View.GetMainBarItem("tbWFAddsign").Enabled = false;
                    this.View.GetMainBarItem("tbWFPassRound").Enabled = false;
                    this.View.GetMainBarItem(KEY_TbWFShowDiscuss).Enabled = false;
                    this.View.GetControl("FDisposition").Enabled = false;
                    this.EnableNextActHandler(false);
                    this.View.GetControl("FContainer").Enabled = false;
                }
                else
                {
                    // 节点回退部分成功
                    if (result.OperateResult.Count > 1)
                    {
                        if (ObjectUtils.Object2Bool(SystemParameterServiceHelper.GetParamter(this.Context, 0L, 0L, "WF_SystemParameter", "FShowApprovalResult") ?? false))
                        {
                            this.View.ShowOperateResult(result.OperateResult, formResult => this.IsCloseTab(), "BOS_BatchTips");
                            return;
                        }
                    }
                    this.IsCloseTab();
                }
            }
            else
            {
                // On failure, the interaction handler may call SubmitAssignment again with the
                // same post and the updated option, for example after the user confirms a prompt.
                WorkflowPlugInHelper.CheckOperationResult(this.View, result, option, delegate(Kingdee.BOS.Core.DynamicForm.FormResult formresult, Kingdee.BOS.Core.Interaction.IInteractionResult opResult, OperateOption opOption)
                {
                    this.SubmitAssignment(postId, opOption);
                });
            }
        }

        /// <summary>
        /// 是否关闭标识
        /// </summary>
        protected override void IsCloseTab()
        {
            // Three outcomes follow, depending on the element control. With no collection or with
            // isClose set, this page closes, and so does any host case page.
            if (ObjectUtils.IsNullOrEmptyOrWhiteSpace(m_elementControl) || m_elementControl.isClose)
            {
                this.View.Close();
                object casePageId = this.View.OpenParameter.GetCustomParameter("CasePageId");
                if (casePageId != null)
                {
                    var dynamicView = this.View.GetView(casePageId.ToString());
                    if (dynamicView != null)
                    {
                        dynamicView.Close();
                        this.View.SendDynamicFormAction(dynamicView);
                    }
                }
            }
            else if (ObjectUtils.IsNullOrEmptyOrWhiteSpace(m_elementControl) || m_elementControl.AssignDealRadioGroup == AfterAssignDealFormStatus.OpenBillView)
            {
                #region 非关闭标识

                this.View.ShowMessage(ResManager.LoadKDString("待办任务处理成功！", "002406030017962", SubSystemType.WF)); // "待办任务处理成功！"
                if (this.View.UserParameterKey == "WF_BillAssignApproval")
                {
                    this.View.Close();
                    return;
                }

                object casePageId = this.View.OpenParameter.GetCustomParameter("CasePageId");
                if (casePageId != null)
                {
                    var caseDynamicView = this.View.GetView(casePageId.ToString());
                    if (caseDynamicView != null)
                    {
                        //打开签核记录下一页的界面
                        caseDynamicView.GetMainMenu().ItemClick("tbNextApproval");
                        this.View.SendDynamicFormAction(caseDynamicView);
                    }
                }
                else
                {
                    if (this.View.ParentFormView != null
                        && StringUtils.EqualsIgnoreCase(ObjectUtils.GetString(this.View.ParentFormView.UserParameterKey), "BOS_Html5SmartAgencyTaskCard"))
                    {
                        // The parent card receives OpenBillView as the return value before this
                        // page closes.
                        this.View.ReturnToParentWindow(AfterAssignDealFormStatus.OpenBillView);
                        this.View.Close();
                        return;
                    }
                }

                #endregion
            }
            else
            {
                #region 关闭标识

                //表单整个区域控件设置为无效，禁用标识按钮
                this.View.GetMainBarItem("tbWFSubmit").Enabled = false;
                this.View.GetMainBarItem("tbWFForward").Enabled = false;
                this.View.GetMainBarItem("tbWFAddsign").Enabled = false;
                this.View.GetMainBarItem("tbWFPassRound").Enabled = false;
                this.View.GetMainBarItem(KEY_TbWFShowDiscuss).Enabled = false;
                this.View.GetControl("FDisposition").Enabled = false;
                this.EnableNextActHandler(false);
                this.View.GetControl("FContainer").Enabled = false;

                this.View.ShowMessage(ResManager.LoadKDString("待办任务处理成功！", "002406030017962", SubSystemType.WF)); // "待办任务处理成功！"

                if (this.View.UserParameterKey == "WF_BillAssignApproval")
                {
                    this.View.Close();
                    return;
                }

                // The old bill view is closed before ShowApprovalBill creates a new page id,
                // because GetBillView only finds the view under the current id.
                IDynamicFormView billView = this.GetBillView();
                if (billView != null)
                {
                    billView.Close();
                    this.View.SendDynamicFormAction(billView);
                }
                //获取单据的视图
                this.ShowApprovalBill();

                #endregion
            }

        }
        #endregion API处理

        #region 私有方法

        /// <summary>
        /// 设置前端元素
        /// </summary>
        private void SetActivityControl()
        {
            // The wrapper is null in view mode, so editability is left unchanged.
            if (m_nextHandlerWapper == null)
            {
                return;
            }
            ApprovalAction actionDefine = m_nextHandlerWapper.ActivityDefine.ActionEvents.FirstOrDefault(i => i is ApprovalAction) as ApprovalAction;
            // Both permissions default to allowed and are narrowed by the activity's
            // ApprovalAction constants when those are configured.
            bool actionCanReject = true;
            bool actionCanSpecifyNext = true;

            if (actionDefine != null)
            {
                if (actionDefine.CanReject != null)
                {
                    actionCanReject = actionDefine.CanReject.GetConstValue<bool>();
                }

                if (actionDefine.CanSpecifyNext != null)
                {
                    actionCanSpecifyNext = actionDefine.CanSpecifyNext.GetConstValue<bool>();
                }
            }
            else if (m_nextHandlerWapper.ActivityDefine is StartActivity)//只有发起节点没有设置ApprovalAction
            {
                actionCanSpecifyNext = GetCanSpecifyNext(m_nextHandlerWapper.ActivityDefine);
            }
            else
            {
                return;
            }
            var resultType = AssignApprovalBaseEditSingle.GetAssignResultType(this._approvalItem, GetAssignResult(), m_nextHandlerWapper.ActivityDefine);
            // For a consent result the field follows can-specify-next, but the wrapper's
            // CanSpecifyNextHandle can still disable it. For any other result it is enabled if
            // either permission holds. Example: can-specify-next false and can-reject true leave
            // it enabled.
            if (resultType == AssignResultApprovalType.Consent)
            {
                this.EnableNextActHandler(actionCanSpecifyNext);
                if (!m_nextHandlerWapper.CanSpecifyNextHandle)
                {
                    this.EnableNextActHandler(false);
                }
            }
            else
            {
                this.EnableNextActHandler(actionCanSpecifyNext ? true : actionCanReject);
            }
        }

        /// <summary>
        /// 工作流数据包处理
        /// </summary>
        /// <param name="barItemKey">控件标识</param>
        private void BillProcess(string barItemKey)
        {
            // 无工作流权限控制在后面处理
            if (!barItemKey.StartsWith("tbWF", StringComparison.OrdinalIgnoreCase))
            {
                IDynamicFormView _billView = this.View.GetView(this._billPageId);
                if (_billView != null)
                {
                    (_billView as Kingdee.BOS.Core.DynamicForm.IDynamicFormViewService).MainBarItemClick(barItemKey);
                    this.View.SendDynamicFormAction(_billView);
                }
            }
        }

        /// <summary>
        /// 隐藏表单右上角按钮
        /// </summary>
        /// <param name="isProcess">执行参数</param>
        private void SetMainBarMenu(bool isProcess)
        {
            // Inside a host case page the host owns these buttons, so this page leaves them alone.
            object casePageId = this.View.OpenParameter.GetCustomParameter("CasePageId");
            if (casePageId == null)
            {
                //隐藏处理类按钮
                this.View.GetMainBarItem("tbWFSubmit").Visible = isProcess;
                this.View.GetMainBarItem("tbWFForward").Visible = isProcess;
                this.View.GetMainBarItem("tbWFAddsign").Visible = isProcess;
                this.View.GetMainBarItem("tbWFPassRound").Visible = isProcess;

                //菜单栏
                MenuControl menuCtrl = this.View.GetMainMenu();

                // The bill form's menu metadata and the element control collection decide how the
                // dynamic bar items are shown, keyed on "tbWFSubmit".
                var formMetaData = MetaDataServiceHelper.GetFormMetaData(View.Context, this._policy.ObjectTypeId);
                var menu = formMetaData.GetLayoutInfo().GetFormAppearance().Menu;
                WorkflowPlugInHelper.SetDynamicBarItem(formMetaData, menuCtrl, this.ElementControl, menu, "tbWFSubmit");
            }
        }

        /// <summary>
        /// 显示指定下一处理人界面
        /// </summary>
        /// <param name="assignResultId">处理结果标识</param>
        private void ShowNextHandlerForm(string assignResultId)
        {
            // A post must be chosen before handlers can be computed. If none is chosen yet,
            // InitPostId is tried. If a post dialog opened and the post is still 0, this method
            // returns and does nothing. _posts must already be loaded when PostId is 0.
            if (this.PostId == 0 && this._posts.Count > 0 && !this._isInitPostId)
            {
                this.InitPostId();
                if (this.PostId == 0 && this._posts.Count > 0)
                {
                    return;
                }
            }

            // Computes handlers if neither the dialog nor automatic filling has done so. This also
            // records the original user ids read below.
            if (!this._isSetNextHandler && !this._isInitNextHandler)
            {
                this.InitNextHandler();
            }
            string showFormKey = "";
            DynamicFormShowParameter showParameter = new DynamicFormShowParameter();
            Action<FormResult> doOperation = null;
            string availableNextPersonModel = null;
            string selectedNextPersonModel = null;
            string originalUserIds = null;

            ActivityNextDealWith dealModel;
            // Results with no entry in SpecifyNextDealWithList leave showFormKey empty, so no
            // dialog opens.
            if (this.m_nextHandlerWapper.SpecifyNextDealWithList.TryGetValue(assignResultId, out dealModel))
            {
                string errorMessage;
                if (!dealModel.CanSpecifyNext(out errorMessage))
                {
                    this.View.ShowErrMessage(errorMessage);
                    return;
                }

                showFormKey = NEXTHANDLER_AGREE_FORM_KEY;
                doOperation = this.AfterOpenNextPersonForm;
                // 获取用户原始UserId对象(为ID)
                var dictUserIds = dictOriginalUserIds[assignResultId];
                originalUserIds = SerializatonUtil.SerializeToBase64(dictUserIds);
                availableNextPersonModel = WorkflowSerializer.Default.Serialize(dealModel.AvailableNextPersonModels);
                // For a backward reject the current models are preselected. When the policy
                // rejects to the start node and the result is "Reject", the model for activity id
                // 1 is moved to the front and the whole available list becomes the selection.
                if (this.m_nextHandlerWapper.IsBackwardReject(assignResultId))
                {
                    selectedNextPersonModel = WorkflowSerializer.Default.Serialize(dealModel.NextPersonModelsList);
                    // 发起流定义了驳回活动
                    if (this.IsRejectStartNode() && assignResultId == "Reject")
                    {
                        var nextPersonModel = dealModel.AvailableNextPersonModels.ModelList.FirstOrDefault(r => r.ActivityId == 1);
                        if (nextPersonModel != null)
                        {
                            // 设置到第一条
                            dealModel.AvailableNextPersonModels.ModelList.Remove(nextPersonModel);
                            dealModel.AvailableNextPersonModels.ModelList.Insert(0, nextPersonModel);
                            // 设置默认人员
                            selectedNextPersonModel = WorkflowSerializer.Default.Serialize(dealModel.AvailableNextPersonModels);
                        }
                    }
                }
            }
            if (ObjectUtils.IsNullOrEmptyOrWhiteSpace(showFormKey))
            {
                return;
            }

            // The dialog receives countersign activity ids as comma-separated text, together with
            // serialized models and flags as strings.
            string countersignIds = string.Join(",", this.m_nextHandlerWapper.NextCountersignActivityIds);
            showParameter.CustomParams.Add("CountersignActivityIds", countersignIds);
            showParameter.CustomParams.Add("OriginalUserIds", originalUserIds);
            showParameter.CustomParams.Add("NextPersonModel", availableNextPersonModel);
            showParameter.CustomParams.Add("IsWorkflow", "1");
            showParameter.CustomParams.Add("SelectedNextPersonModel", selectedNextPersonModel);
            showParameter.CustomParams.Add("CanAddParticipant", this._policy.CanAddParticipant.ToString());
            showParameter.CustomParams.Add("NextHandlerControl", this._nextHandlerControl.ToString());
            showParameter.CustomParams.Add("CurrentActivityId", this.m_nextHandlerWapper.ActivityID.ToString());
            // 存储流程定义传参 参考ApprovalRejectCallBackForm.ProcessDefine
            this.View.Session["ProcessSessionKey"] = this.m_nextHandlerWapper.ProcessDefine;

            // Reject-type results switch to the reject dialog and add the reject permission, the
            // result's reject policy as its integer value, and the start-node flag.
            var resultType = this.GetAssignResultType(null);
            if (resultType == AssignResultApprovalType.Reject)
            {
                showFormKey = NEXTHANDLER_REGECT_FORM_KEY;
                showParameter.CustomParams.Add("WfCanReject", this.m_nextHandlerWapper.ActivityCanReject.ToString());
                showParameter.CustomParams.Add("RejectPolicy", ((int)this.m_nextHandlerWapper.GetRejectPolicy(assignResultId)).ToString());
                showParameter.CustomParams.Add("IsRejectStartNode", this.IsRejectStartNode().ToString());
            }

            showParameter.FormId = showFormKey;
            showParameter.OpenStyle.ShowType = ShowType.Modal;
            // The dialog is modal. AfterOpenNextPersonForm receives the choice when it closes.
            this.View.ShowForm(showParameter, doOperation);
        }

        /// <summary>
        /// 选择下一人动态表单关闭后事件
        /// </summary>
        /// <param name="e">选择下一人动态表单关闭后结果</param>
        private void AfterOpenNextPersonForm(FormResult e)
        {
            string assignResult = this.GetAssignResult();
            // A null return, such as a cancelled dialog, or an empty result leaves all handler
            // state as it was.
            if (e.ReturnData != null && !string.IsNullOrWhiteSpace(assignResult))
            {
                string nextPersonModel = e.ReturnData.ToString();
                NextPersonModelList dicNextHandler;
                if (this.GetAssignResultType(null) == AssignResultApprovalType.Reject)
                {
                    // The reject dialog returns comma-separated hex byte text. Each token is
                    // parsed in base 16, for example "0A,FF" gives the bytes 10 and 255, and the
                    // bytes are then deserialized.
                    string[] arrData = nextPersonModel.Split(',');
                    byte[] curData = arrData.Select(x => (byte)Convert.ToInt32(x, 16)).ToArray();
                    dicNextHandler = SerializationHelper.DeserializeObject<NextPersonModelList>(curData);
                    // 驳回拒绝策略同ActivityDefine中定义的ConfirReject
                    var curNextPersonModel = dicNextHandler.ModelList.FirstOrDefault();
                    if (curNextPersonModel != null)
                    {
                        // The first returned model's reject policy becomes the result's reject
                        // policy in the wrapper.
                        this.m_nextHandlerWapper.SetRejectPolicy(assignResult, curNextPersonModel.RejectPolicy);
                    }
                }
                else
                {
                    dicNextHandler = WorkflowSerializer.Default.Deserialize<NextPersonModelList>(nextPersonModel);
                }
                // The chosen models replace that result's next-person models, and the field is
                // refreshed from them.
                this.m_nextHandlerWapper.SpecifyNextDealWithList[assignResult].SetNextPersonModels(dicNextHandler);

                string nextActHandlerValue = this.GetNextActHandlerValue(assignResult);
                this.RefreshNextActHandler(nextActHandlerValue);
                // The per-result entry makes SubmitAssignment and GetNextActHandler use the user's
                // choice. The global flag stops SubmitValidate from reopening the dialog.
                this._dicSetNextActHandler[assignResult] = true;
                this._isSetNextHandler = true;
            }
        }

        /// <summary>
        /// 显示消息中间页
        /// </summary>
        /// <param name="result">操作结果集</param>
        private void ShowCustomerMessage(IOperationResult result)
        {
            // The result is parked in the session so the message form can read it. A generic
            // message form removes it again when it closes.
            this.View.Session["_OperationResultKey_"] = result;
            DynamicFormShowParameter showParam = result.CustomMessageFormParameter;
            if (showParam == null)
            {
                showParam = new DynamicFormShowParameter();
            }
            showParam.FormId = result.CustomMessageFormId;
            showParam.ParentPageId = this.View.PageId;

            if (StringUtils.EqualsIgnoreCase(result.CustomMessageFormId, "BOS_K3Displayer"))
            {
                // The K3 displayer runs IsCloseTab after it closes, while any other message form
                // simply closes this page.
                this.View.ShowK3Displayer(result.CustomMessageModel, formResult => this.IsCloseTab(), "BOS_K3Displayer");
            }
            else
            {
                this.View.ShowForm(showParam, formResult =>
                {
                    this.View.Session["_OperationResultKey_"] = null;
                    this.View.Session.Remove("_OperationResultKey_");
                    this.View.Close();
                });
            }
        }

        /// <summary>
        /// 获得单据打开参数
        /// </summary>
        /// <returns>单据打开参数</returns>
        private BillShowParameter GetBillShowParameter()
        {
            #region 参数检查
            // Without a bill form id there is nothing to open, so a workflow exception is thrown.
            if (string.IsNullOrWhiteSpace(this._policy.ObjectTypeId))
            {
                string message = ResManager.LoadKDString("单据变量取值为空，请检查流程对应审批节点的设计。", "002523030026571", SubSystemType.WF); // "单据变量取值为空，请检查流程对应审批节点的设计。"
                throw new WorkflowException(message);
            }
            #endregion

            BillShowParameter billParameter = new BillShowParameter();
            // A new page id is made each time and stored in _billPageId. GetBillView, BillProcess
            // and BeforeClosed all locate the bill through it.
            this._billPageId = Guid.NewGuid().ToString();
            billParameter.PageId = this._billPageId;
            billParameter.FormId = this._policy.ObjectTypeId;
            billParameter.PKey = this._policy.KeyValue;
            billParameter.Status = this._formStatus;

            //优先使用代办任务设置的布局方案
            if (ElementControl != null && !ObjectUtils.IsNullOrEmptyOrWhiteSpace(ElementControl.LayoutId))
            {
                List<EnumItem> layoutViews = BusinessDataServiceHelper.GetFormAllLayoutView(this.Context, new FluidFormArgs(this._policy.ObjectTypeId));
                if (!ListUtils.IsEmpty(layoutViews) && layoutViews.Any(lv => lv.EnumId == ElementControl.LayoutId))
                {
                    billParameter.LayoutId = ElementControl.LayoutId;
                }
            }

            //再其次使用对应单据类型设置的布局方案
            if (ObjectUtils.IsNullOrEmptyOrWhiteSpace(billParameter.LayoutId) && this._policy != null)
            {
                var formMetaData = Kingdee.BOS.ServiceHelper.MetaDataServiceHelper.GetFormMetaData(View.Context, this._policy.ObjectTypeId);
                billParameter.LayoutId = WorkflowPlugInHelper.GetLayoutByBillType(this.View.Context, formMetaData, this._policy.KeyValue);
            }

            // The bill is shown inside the FFlowLayoutBill container of this page, not as a
            // separate window.
            billParameter.OpenStyle.ShowType = ShowType.InContainer;
            billParameter.OpenStyle.TagetKey = "FFlowLayoutBill";

            //传递审批标识，确保显示附件
            billParameter.CustomParams.Add("workflowHandled", "1");

            //传递是否动态表单工具栏
            long templateDetailId;
            string verId;
            int activityId;
            // The template detail, version and activity ids for the assignment are passed to the
            // bill as strings, and the activity instance as a complex parameter.
            AssignmentServiceHelper.GetActCfgByAssignId(this.Context, _currentAssignId, out templateDetailId, out verId, out activityId);
            billParameter.CustomParams.Add("TemplateDetailId", templateDetailId.ToString());
            billParameter.CustomParams.Add("VerId", verId);
            billParameter.CustomParams.Add("ActivityId", activityId.ToString());
            billParameter.CustomComplexParams.Add("_WfActivityInstance_", this._activityInstance);

            //传递是否缓存附件参数
            billParameter.CustomParams.Add("WF_AssignmentOpenAttach","true");
            return billParameter;
        }

        /// <summary>
        /// 初始化指定下一处理人控件
        /// </summary>
        /// <returns>下一处理人串值</returns>
        private string InitNextHandler()
        {
            string nextActHandlerValue = "";
            string assignResult = this.GetAssignResult();
            Dictionary<string, string> dictVariables = new Dictionary<string, string>();

            // The selected result is matched to the item's actions ignoring case. Without a match,
            // or with no wrapper (view mode), an empty string is returned and _isInitNextHandler
            // stays false.
            AssignResult curResult = this._approvalItem.Actions.FirstOrDefault(p => StringUtils.EqualsIgnoreCase(p.Id, assignResult));
            if (curResult == null || this.m_nextHandlerWapper == null)
            {
                return nextActHandlerValue;
            }

            // The policy's variable is bound to the result id. The params carry whether the result
            // is a reject and the serialized policy.
            dictVariables.Add(this._policy.VariableName, curResult.Id);
            Dictionary<string, string> dictParams = new Dictionary<string, string>();
            dictParams.Add("KeyIsActionResultReject", (curResult.ApprovalType == AssignResultApprovalType.Reject).ToString());
            dictParams.Add("KeyApprovalAssign", DataEntityDcJsonSerializerUtil.SerializeToString(ApprovalAssign.ApprovalAssignType, _policy));
            // The reject-return activity is passed only for consent results and only when it is
            // positive.
            if (curResult.ApprovalType == AssignResultApprovalType.Consent && this._policy.RejectReturnAct > 0)
            {
                dictParams.Add("KeyRejectReturnAct", this._policy.RejectReturnAct.ToString());
            }
            // Handlers depend on PostId, so the post should be settled first, which InitPostId and
            // ShowNextHandlerForm both make sure of.
            this.m_nextHandlerWapper.SetNextHandler(assignResult, dictVariables, this.PostId, dictParams);

            // The original user-id snapshot is taken before the display text is built.
            // _isInitNextHandler is set only after both steps.
            this.InitOriginalUserIds(assignResult);
            nextActHandlerValue = this.GetNextActHandlerValue(assignResult);
            this._isInitNextHandler = true;

            return nextActHandlerValue;
        }

        /// <summary>
        /// 获取下一处理人串值
        /// </summary>
        /// <param name="result">操作类型标识</param>
        /// <returns></returns>
        private string GetNextActHandlerValue(string result)
        {
            string nextActHandlerValue = "";
            Dictionary<int, List<UserMember>> dittNextActHandlers = null;
            // Reject results read the reject handlers, and all others read the consent handlers.
            // The start-node set is used only while initialization is still running, because
            // InitNextHandler sets _isInitNextHandler only after calling this.
            if (this.GetAssignResultType(null) == AssignResultApprovalType.Reject)
            {
                if (!this._isInitNextHandler && this.GetAssignResultType(null) == AssignResultApprovalType.Reject && result == "Reject" && this.IsRejectStartNode())
                {
                    dittNextActHandlers = this.m_nextHandlerWapper.GetRejectStartNodeNextActHandler(result);
                }
                else
                {
                    dittNextActHandlers = this.m_nextHandlerWapper.GetRejectPolicyNextActHandler(result);
                }
            }
            else
            {
                dittNextActHandlers = this.m_nextHandlerWapper.GetConsentNextHandler(result, false);
            }
            // The indexer requires an entry for the result. Display names are keyed by activity
            // id, and a later duplicate id overwrites an earlier one.
            var availableNextActivties = this.m_nextHandlerWapper.SpecifyNextDealWithList[result].AvailableNextActivities;
            Dictionary<int, string> dicDisplayName = new Dictionary<int, string>();
            foreach (var item in availableNextActivties)
            {
                dicDisplayName[item.ActivityId] = item.DisplayName.ToString();
            }
            Dictionary<string, string> storage;
            // Each activity adds "[name]users;" only if it has a display name and non-empty
            // distinct user text. For example, two activities give "[Review]x;[Finance]y" once the
            // trailing ";" is trimmed.
            foreach (var item in dittNextActHandlers)
            {
                storage = new Dictionary<string, string>();
                var displayName = this.DistinctUserMember(storage, item.Value);
                if (!string.IsNullOrWhiteSpace(displayName) && dicDisplayName.ContainsKey(item.Key))
                {
                    nextActHandlerValue = string.Format("{0}[{1}]{2};", nextActHandlerValue, dicDisplayName[item.Key], displayName);
                }
            }
            return nextActHandlerValue.TrimEnd(';');
        }

        /// <summary>
        /// 初始化下一处理人岗位
        /// </summary>
        protected void InitPostId()
        {
            // Valid posts are loaded only once. Every call reorders them so that the user's
            // first-used posts come first, and the stable ordering keeps the original order within
            // each group.
            if (this._posts == null)
            {
                this._posts = PlugInHelper.ParticipantHelper.GetValidPosts(this.View.Context, this._policy.AssignId);
            }
            // 工作流第一使用的岗位
            var firstPosts = WorkflowParticipantServiceHelper.GetFirstPost(this.View.Context, this.View.Context.UserId).ToList();
            this._posts = this._posts.OrderBy(p => !firstPosts.Any(fp => fp.Key == p.Key)).ToList();

            // With several posts and a post relation, the selection dialog opens when configured
            // to, and the method returns without marking the post as initialized. Otherwise the
            // first post, after reordering, is used.
            if (this._posts.Count > 1)
            {
                bool hasPostRelation = this.HasPostRelation(this.m_nextHandlerWapper.ActivityDefine, this.m_nextHandlerWapper.ProcessDefine);
                bool isShowPostSelect = WorkflowParticipantServiceHelper.IsShowApprovalPostSelect(this.View.Context, this._policy.AssignId);
                if (hasPostRelation)
                {
                    if (isShowPostSelect)
                    {
                        //弹出选择窗口
                        this.SelectPost();
                        return;
                    }
                }
                this.PostId = this._posts[0].Key;
                this.ReSetNextActHandler();
                this._isInitPostId = true;
                return;
            }
            else if (this._posts.Count == 1)
            {
                this.PostId = this._posts[0].Key;
            }
            else if (firstPosts.Any())
            {
                this.PostId = firstPosts[0].Key;
            }

            this.ReSetNextActHandler();
            this._isInitPostId = true;
        }

        /// <summary>
        /// 选择岗位窗体
        /// </summary>
        private void SelectPost()
        {
            PlugInHelper.ParticipantHelper.ShowPostListForm(this.View, this._posts, delegate (Kingdee.BOS.Core.DynamicForm.FormResult postResult)
            {
                // A null or empty return means the dialog was cancelled. _isInitPostId then stays
                // false, so ShowNextHandlerForm will try again.
                if (postResult.ReturnData == null || postResult.ReturnData.ToString() == "")
                {
                    return;
                }
                this.PostId = Convert.ToInt32(postResult.ReturnData);
                this.ReSetNextActHandler();
                this._isInitPostId = true;
            });
        }

        /// <summary>
        /// 重新设置转发界面指定下一处理人控件
        /// </summary>
        private void ReSetNextActHandler()
        {
            // The field is disabled when the wrapper forbids specifying. Under next-handler
            // control it is left empty for the dialog. Otherwise it is filled once, now that a
            // post is known.
            if (!m_nextHandlerWapper.CanSpecifyNextHandle)
            {
                EnableNextActHandler(false);
            }
            if (!_nextHandlerControl && !this._isInitNextHandler)
            {
                string nextActHandlerValue = this.InitNextHandler();
                this.RefreshNextActHandler(nextActHandlerValue);
            }
        }

        /// <summary>
        /// 初始化指定人员UserId集合
        /// </summary>
        /// <param name="result">操作类型标识</param>
        private void InitOriginalUserIds(string result)
        {
            Dictionary<int, List<string>> dictUserIdes;

            // The snapshot is taken only the first time a result is seen, so later dialog choices
            // never change the original user ids.
            if (dictOriginalUserIds.TryGetValue(result, out dictUserIdes) == false)
            {
                foreach (var pair in this.m_nextHandlerWapper.SpecifyNextDealWithList)
                {
                    if (pair.Key.Equals(result))
                    {
                        dictUserIdes = new Dictionary<int, List<string>>();
                        // Maps each activity id to the ids of its preselected users. Duplicate
                        // activity ids in the model list would make Add throw.
                        foreach (var item in pair.Value.NextPersonModelsList.ModelList)
                        {
                            List<string> userIds = new List<string>();
                            foreach (var user in item.UserList)
                            {
                                userIds.Add(user.Id);
                            }
                            dictUserIdes.Add(item.ActivityId, userIds);
                        }
                        dictOriginalUserIds.Add(pair.Key, dictUserIdes);
                        break;
                    }
                }
            }
        }

        /// <summary>
        /// 是否驳回到发起节点
        /// </summary>
        /// <returns>执行结果</returns>
        private bool IsRejectStartNode()
        {
            // False when there is no policy.
            return this._policy != null && this._policy.IsRejectStartNode;
        }
        #endregion SPECIFYNEXTHANDLER

        #region 指定下一处理人相关内容
        /// <summary>
        /// 构建检查是否可指定下一处理人参数
        /// </summary>
        /// <param name="processDefine">工作流程定义</param>
        /// <param name="activityDefine">活动节点</param>
        /// <param name="dicNext">下一处理人</param>
        /// <returns>参数构建是否成功</returns>
        protected override bool BuildCheckNextHandlerArgs(out Process processDefine, out Activity activityDefine, out Dictionary<int, List<UserMember>> dicNext)
        {
            // Supplies the base next-handler check with the wrapper's definitions and the current
            // result's handlers. Unlike SubmitAssignment, it passes getEmptyList as true. It
            // always reports success.
            processDefine = this.m_nextHandlerWapper.ProcessDefine;
            activityDefine = this.m_nextHandlerWapper.ActivityDefine;
            string assignResult = this.GetAssignResult();
            dicNext = this.GetNextActHandler(assignResult, true);
            return true;
        }
        #endregion 指定下一处理人相关内容

        #region 获取表单、单据

        /// <summary>
        /// 获取单据的视图
        /// </summary>
        protected virtual IDynamicFormView GetBillView()
        {
            // Returns null until a bill has been shown, or if the view under the current page id
            // is gone.
            IDynamicFormView formView = null;
            if (!string.IsNullOrWhiteSpace(this._billPageId))
            {
                formView = this.View.GetView(this._billPageId);
            }
            return formView;
        }

        /// <summary>
        /// 获得下一处理人
        /// </summary>
        /// <param name="result">处理结果</param>
        /// <param name="getEmptyList">是否获取空集</param>
        /// <returns>下一处理人ID与岗位ID集合</returns>
        private Dictionary<int, List<UserMember>> GetNextActHandler(string result, bool getEmptyList = false)
        {
            // For reject results the start-node handlers apply only while the user has not
            // confirmed a choice for "Reject" through the dialog. After that, the reject-policy
            // handlers are used.
            Dictionary<int, List<UserMember>> dittNextActHandlers = new Dictionary<int, List<UserMember>>();
            if (this.GetAssignResultType(null) == AssignResultApprovalType.Reject)
            {
                bool isSetNextActHandler = false;
                if (this.IsRejectStartNode() && result == "Reject" && !this._dicSetNextActHandler.TryGetValue(result, out isSetNextActHandler))
                {
                    dittNextActHandlers = this.m_nextHandlerWapper.GetRejectStartNodeNextActHandler(result);
                }
                else
                {
                    dittNextActHandlers = this.m_nextHandlerWapper.GetRejectPolicyNextActHandler(result);
                }
            }
            else
            {
                // Consent handlers pass getEmptyList through: SubmitAssignment uses false and the
                // next-handler check uses true.
                dittNextActHandlers = this.m_nextHandlerWapper.GetConsentNextHandler(result, getEmptyList);
            }
            return dittNextActHandlers;
        }

        /// <summary>
        /// Returns the host view only when a CasePageId was passed in and the host is a
        /// WF_ApprovalProcessH5 form. Otherwise it returns null, and callers use this page's own
        /// controls.
        /// </summary>
        private IDynamicFormView GetCasePageView()
        {
            object casePageId = this.View.OpenParameter.GetCustomParameter("CasePageId");
            if (casePageId == null)
            {
                return null;
            }

            var casePageView = this.View.GetView(casePageId.ToString());
            if (casePageView == null || !StringUtils.EqualsIgnoreCase(casePageView.BillBusinessInfo.GetForm().Id, "WF_ApprovalProcessH5"))
            {
                return null;
            }
            return casePageView;
        }
        #endregion 获取表单、单据

        #region 全局变量
        /// <summary>
        /// 用户ObjectId集合
        /// </summary>
        private Dictionary<string, Dictionary<int, List<string>>> dictOriginalUserIds = new Dictionary<string, Dictionary<int, List<string>>>();

        /// <summary>
        /// 已设置下一处理人字典
        /// </summary>
        private Dictionary<string, bool> _dicSetNextActHandler = new Dictionary<string, bool>();
        #endregion 全局变量
    }
}

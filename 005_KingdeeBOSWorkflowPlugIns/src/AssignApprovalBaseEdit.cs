/*
 * Runs a workflow approval dialog for one assignment, which is opened with an AssignId, an item
 * status and an operation status in its open parameters. OnInitialize reads those parameters and
 * loads the ApprovalAssign policy into _policy. AfterBindData builds one radio option per approval
 * action and preselects the default. Toolbar clicks route to submit, forward, add-sign or
 * pass-round; submit runs confirmation, client-type checks, a validation hook, post selection and
 * then the SubmitAssignment hook. Closing or disposing unlocks the assignment and, depending on
 * how the dialog was opened, refreshes the parent view, while subclasses supply the bill display,
 * submission and next-handler data.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using Kingdee.BOS.Authentication;
using Kingdee.BOS.Core;
using Kingdee.BOS.Core.DynamicForm;
using Kingdee.BOS.Core.DynamicForm.PlugIn;
using Kingdee.BOS.Core.DynamicForm.PlugIn.Args;
using Kingdee.BOS.Core.DynamicForm.PlugIn.ControlModel;
using Kingdee.BOS.Core.Enums;
using Kingdee.BOS.Core.List;
using Kingdee.BOS.Core.Metadata;
using Kingdee.BOS.Core.Metadata.ControlElement;
using Kingdee.BOS.Core.Metadata.FieldElement;
using Kingdee.BOS.JSON;
using Kingdee.BOS.Orm;
using Kingdee.BOS.Resource;
using Kingdee.BOS.ServiceHelper;
using Kingdee.BOS.Util;
using Kingdee.BOS.Workflow.Assignment;
using Kingdee.BOS.Workflow.Contracts;
using Kingdee.BOS.Workflow.Elements;
using Kingdee.BOS.Workflow.Models;
using Kingdee.BOS.Workflow.Models.EnumStatus;
using Kingdee.BOS.Workflow.Models.Template.Config;
using Kingdee.BOS.Workflow.ServiceHelper;
using Kingdee.BOS.WorkflowMember;
using Kingdee.BOS.Workflow.ActionEvents;

namespace Kingdee.BOS.Workflow.PlugIns
{
    /// <summary>
    ///  动态表单系统参数流程审批弹出插件
    /// </summary>
    public abstract class AssignApprovalBaseEdit : AbstractDynamicFormPlugIn
    {
        /// <summary>
        /// The toolbar keys are upper-case because BarItemClick upper-cases the clicked key before
        /// the switch, so a bar item keyed "tbWFSubmit" still matches.
        /// </summary>
        public const string KEY_TbWFSubmit = "TBWFSUBMIT";
        public const string KEY_TbWFAddsign = "TBWFADDSIGN";
        public const string KEY_TbWFForward = "TBWFFORWARD";
        public const string KEY_TbWFPassRound = "TBWFPASSROUND";
        /// <summary>
        /// Kept in mixed case because it is only used for lookups through GetMainBarItem when
        /// disabling toolbar items, not in the BarItemClick switch.
        /// </summary>
        public const string KEY_TbWFShowDiscuss = "tbWFShowDiscuss";

        /// <summary>
        /// 动作按钮容器
        /// </summary>
        protected virtual string KEY_AssignResultGroup => "FRadioGroup";
        /// <summary>
        /// 动作实体
        /// </summary>
        protected virtual string ActionResultButton => "FRApprovalGroup";

        /// <summary>
        /// The assignment being handled, read from the open parameters in OnInitialize;
        /// BeforeClosed re-reads it if empty, and BeforeClosed and Dispose use it to unlock the
        /// task.
        /// </summary>
        protected string _currentAssignId;
        /// <summary>
        /// Loaded only when still null, so a subclass that sets it before OnInitialize keeps its
        /// own value; most members dereference it.
        /// </summary>
        protected ApprovalAssign _policy;

        /// <summary>
        /// Queried only when the policy reports add-signs; when true, CheckNextHandler does not
        /// block on a next step that has no receivers.
        /// </summary>
        protected bool _receiverIsAddsign;
        /// <summary>
        /// Replaced with a fresh one-entry dictionary on each deferred add-sign, just before Submit
        /// runs, so only the latest add-sign context is held.
        /// </summary>
        protected Dictionary<string, AddsignContext> _addsignContextDict;

        /// <summary>
        /// 是否后续步骤控制
        /// </summary>
        protected bool _nextHandlerControl;
        /// <summary>
        /// 是否排除驳回
        /// </summary>
        protected bool _excludeReject;
        /// <summary>
        /// 下一节点信息是否已设置
        /// </summary>
        protected bool _isSetNextHandler = false;

        /// <summary>
        /// 岗位
        /// </summary>
        protected int PostId = 0;
        /// <summary>
        /// 操作状态
        /// </summary>
        protected object _operationStatus;
        /// <summary>
        /// 可选单选列表
        /// </summary>
        protected List<Tuple<string, string>> _optionList = new List<Tuple<string, string>>();

        /// <summary>
        /// 上传附件时，产生的标识
        /// </summary>
        protected string AttachSessionId = Guid.NewGuid().ToString();

        /// <summary>
        /// 用户是否SSO页面方式打开
        /// </summary>
        public bool IsOpenBySSO;

        /// <summary>
        /// 获取item的状态（是否允许审批）
        /// </summary>
        /// <param name="view"></param>
        /// <returns></returns>
        public static ApprovalItemStatus GetParameterItemStatus(IDynamicFormView view)
        {
            // Editable is the default when the caller passes no Status parameter.
            var itemStatus = ApprovalItemStatus.Editable;
            var status = Convert.ToString(view.OpenParameter.GetCustomParameter("Status"));
            if (!string.IsNullOrWhiteSpace(status))
            {
                // Enum.Parse needs an exact member name and throws for any other text, so callers
                // must pass a valid ApprovalItemStatus name.
                itemStatus = (ApprovalItemStatus)Enum.Parse(typeof(ApprovalItemStatus), status);
            }
            return itemStatus;
        }

        /// <summary>
        /// 获取Assign的状态（是否允许审批）
        /// </summary>
        /// <param name="view"></param>
        /// <returns></returns>
        public static OperationStatus GetParameterOperationStatus(IDynamicFormView view)
        {
            // EDIT is assumed when no OperationStatus parameter is present; LoadStartAppArgs may
            // have forced it to VIEW earlier.
            var operationStatus = OperationStatus.EDIT;
            var op = Convert.ToString(view.OpenParameter.GetCustomParameter("OperationStatus"));
            if (!string.IsNullOrWhiteSpace(op))
            {
                operationStatus = (OperationStatus)Enum.Parse(typeof(OperationStatus), op);
            }
            return operationStatus;
        }

        /// <summary>
        /// 获取AssignId
        /// </summary>
        /// <param name="view"></param>
        /// <returns></returns>
        public static string GetParameterAssignId(IDynamicFormView view)
        {
            // Convert.ToString turns a missing parameter into an empty string, which the
            // whitespace check below then treats as absent.
            var assignId = Convert.ToString(view.OpenParameter.GetCustomParameter("AssignId"));
            if (string.IsNullOrWhiteSpace(assignId))
            {
                // 前台表单通过SSO方式打开，获取AssignId有可能来自StartAppArgs
                StartAppHomePageArgs e2 = (view.OpenParameter.GetCustomParameter("StartAppArgs") as StartAppHomePageArgs);
                if (e2 != null)
                {
                    // The PkId of the start-app arguments serves as the assignment id when the
                    // form was opened that way rather than with an explicit AssignId.
                    assignId = e2.PkId;
                }
            }

            return assignId;
        }

        /// <summary>
        /// 动态表单标题
        /// </summary>
        /// <param name="ctx"></param>
        /// <param name="policy"></param>
        /// <param name="elementControl"></param>
        /// <returns></returns>
        public static LocaleValue CreateFormTitle(Context ctx, ApprovalAssign policy, ElementControlCollection elementControl)
        {
            // A localized suffix that is appended to every title variant built below.
            string handle = ResManager.LoadKDString("处理", "002406030027478", SubSystemType.WF);
            LocaleValue title = new LocaleValue();

            var meta = FormMetaDataCache.GetCachedFormMetaData(ctx, policy.ObjectTypeId);
            
            // The platform setting decides whether the title follows the layout caption; a null
            // value leaves the plain form name in use.
            var showFormTitleValue = SystemParameterServiceHelper.GetParamter(ctx, 0L, 0L, "BOS_PlatformConfig", "ShowViewTitileAlways", 0L);
            var isShowFormTitle = false;
            if (showFormTitleValue != null)
            {
                isShowFormTitle = Convert.ToBoolean(showFormTitleValue);
            }
            if (isShowFormTitle)
            {
                // 如果流程控制图中有自定义表单，不再处理自定义布局
                string layoutId = string.Empty;
                if (elementControl != null && !elementControl.LayoutId.IsNullOrEmptyOrWhiteSpace())
                {
                    var layoutViewDict = BusinessDataServiceHelper.GetFormAllLayoutView(ctx, new FluidFormArgs(policy.ObjectTypeId, 0));
                    // The configured layout is kept only if the form really has a layout view with
                    // that id; otherwise the bill-type lookup below picks one.
                    if (!layoutViewDict.IsEmpty() && layoutViewDict.Any(lv => lv.EnumId == elementControl.LayoutId))
                    {
                        layoutId = elementControl.LayoutId;
                    }
                }

                // 未定义自定义表单， 则从自定义布局配置里面匹配满足条件的布局
                if (layoutId.IsNullOrEmptyOrWhiteSpace() && policy != null)
                {
                    var formMetaData = MetaDataServiceHelper.GetFormMetaData(ctx, policy.ObjectTypeId);
                    layoutId = WorkflowPlugInHelper.GetLayoutByBillType(ctx, formMetaData, policy.KeyValue);
                }

                // Any failure while loading the layout or reading its caption falls back to the
                // form name, so a title is always produced.
                try
                {
                    var metaData = MetaDataServiceHelper.GetFormMetaData(ctx, policy.ObjectTypeId, layoutId);
                    // For example, a layout caption "Expense Claim" yields the title "Expense
                    // Claim" followed by the suffix, stored under the user's locale id.
                    title.Add(new KeyValuePair<int, string>(ctx.UserLocale.LCID, (string)metaData.GetLayoutInfo().GetFormAppearance().Caption + handle));
                }
                catch
                {
                    title.Add(new KeyValuePair<int, string>(ctx.UserLocale.LCID, (string)meta.Name + handle));
                }
            }
            else
            {
                title.Add(new KeyValuePair<int, string>(ctx.UserLocale.LCID, (string)meta.Name + handle));
            }
            return title;
        }

        /// <summary>
        /// 匿名方式打开：加载首页链接参数到OpenParamter中
        /// </summary>
        private void LoadStartAppArgs()
        {
            // The helper copies the start-app arguments into the open parameters and reports
            // whether the form was opened that way; view-only items then get OperationStatus VIEW,
            // which disables the action container and skips the parent refresh on close.
            IsOpenBySSO = AssignApprovalHelper.LoadStartAppArgs(this.View);
            if (IsOpenBySSO && GetParameterItemStatus(this.View) == ApprovalItemStatus.Viewable)
            {
                this.View.OpenParameter.SetCustomParameter("OperationStatus", OperationStatus.VIEW.ToString());
            }
        }

        /// <summary>
        /// Decides whether the current user may still act on the assignment by checking for one
        /// matching row.
        /// </summary>
        private ApprovalItemStatus GetApprovalItemStatus(Context ctx, string assignId)
        {
            // The query needs the assignment, its activity instance and its process instance in
            // the given status codes, and the receiver's approval item either missing or in status
            // 0; the receiver is the current user.
            string sqlText = @"SELECT  TOP 1 1 FROM T_WF_ASSIGN
 INNER JOIN T_WF_RECEIVER ON T_WF_ASSIGN.FASSIGNID = T_WF_RECEIVER.FASSIGNID
 INNER JOIN T_WF_PROCINST ON T_WF_ASSIGN.FPROCINSTID = T_WF_PROCINST.FPROCINSTID
 INNER JOIN T_WF_ACTINST ON T_WF_ASSIGN.FACTINSTID = T_WF_ACTINST.FACTINSTID
 INNER JOIN T_WF_APPROVALASSIGN ON T_WF_ASSIGN.FASSIGNID = T_WF_APPROVALASSIGN.FASSIGNID
 INNER JOIN T_WF_TEMPLATE ON T_WF_TEMPLATE.FTMPID = T_WF_PROCINST.FTMPID
 LEFT OUTER JOIN T_WF_APPROVALITEM ON (T_WF_APPROVALASSIGN.FAPPROVALASSIGNID = T_WF_APPROVALITEM.FAPPROVALASSIGNID AND
       T_WF_RECEIVER.FRECEIVERID = T_WF_APPROVALITEM.FRECEIVERID)
 LEFT OUTER JOIN T_WF_APPROVALASSIGN PREASSIGNRESULT ON T_WF_ASSIGN.FPREAPPROVALASSIGNID = PREASSIGNRESULT.FAPPROVALASSIGNID
 WHERE T_WF_ASSIGN.FASSIGNID=@FASSIGNID AND T_WF_RECEIVER.FRECEIVERID=@FRECEIVERID AND (((T_WF_ASSIGN.FSTATUS = '0' AND T_WF_ACTINST.FSTATUS = '2') AND
       T_WF_PROCINST.FSTATUS = '2') AND ((T_WF_APPROVALITEM.FAPPROVALITEMID IS NULL) OR T_WF_APPROVALITEM.FSTATUS = '0'))";
            var count = DBServiceHelper.ExecuteScalar<int>(this.Context, sqlText, 0, new SqlParam("FASSIGNID", KDDbType.AnsiString, assignId), new SqlParam("FRECEIVERID", KDDbType.Int32, this.Context.UserId));
            // The scalar is 1 when a matching row exists, so zero means nothing is left to act on
            // and the item is treated as view-only.
            return count == 0 ? ApprovalItemStatus.Viewable : ApprovalItemStatus.Editable;
        }

        public override void OnInitialize(InitializeEventArgs e)
        {
            base.OnInitialize(e);

            // Must run first, so that the start-app arguments are in the open parameters before
            // the AssignId is read from them.
            LoadStartAppArgs();

            _currentAssignId = GetParameterAssignId(this.View);
            if (_policy == null && !string.IsNullOrWhiteSpace(_currentAssignId))
            {
                _policy = AssignmentServiceHelper.GetApprovalAssignByAssignId(Context, _currentAssignId);
            }

            if (_policy != null && _policy.HasAddsign)
            {
                // This extra service call is made only when the policy reports add-signs;
                // otherwise the flag stays false.
                _receiverIsAddsign = AssignmentServiceHelper.CheckReceiverIsAddsign(Context, _currentAssignId, Context.UserId);
            }
        }

        public override void AfterBindData(EventArgs e)
        {
            // Builds the radio options and fills _optionList, which InitApprovalInfo needs to pick
            // the default, so the order of these two calls matters.
            this.InitApprovalActionControls();
            this.InitApprovalInfo();

            this.ShowApprovalBill();
            this.ShowOthers();
        }

        


        public override void BarItemClick(BarItemClickEventArgs e)
        {
            // Upper-casing makes the match case-insensitive against the upper-case constants; any
            // other key is ignored here.
            switch (e.BarItemKey.ToUpper())
            {
                case KEY_TbWFSubmit:
                    {
                        this.Submit();
                        break;
                    }

                case KEY_TbWFForward:
                    {
                        this.Forward();
                        break;
                    }

                case KEY_TbWFAddsign:
                    {
                        this.Addsign();
                        break;
                    }

                case KEY_TbWFPassRound:
                    {
                        this.PassRound();
                        break;
                    }
            }
        }

        public override void BeforeClosed(BeforeClosedEventArgs e)
        {
            if (StringUtils.IsEmpty(this._currentAssignId))
            {
                this._currentAssignId = GetParameterAssignId(this.View);
            }

            // 解锁任务
            if (!StringUtils.IsEmpty(this._currentAssignId))
            {
                // Releases the lock on the task whenever an id is known; Dispose repeats this, so
                // the unlock can run twice.
                AssignmentServiceHelper.UnlockAssignmentsByAdmin(this.View.Context, new List<string> { this._currentAssignId });
            }

            // No parent refresh is needed when there is no usable parent or when the parent is the
            // main page.
            if (this.View.ParentFormView == null || this.View.ParentFormView.Model == null || StringUtils.EqualsIgnoreCase(FormConst.MainPageId, this.View.ParentFormView.PageId))
            {
                return;
            }

            if (this.IsOpenBySSO)
            {
                return;
            }

            // A case container page handles its own state through DealCallCantainer, so the parent
            // is not refreshed here.
            object customParameter = this.View.OpenParameter.GetCustomParameter("CasePageId");
            if (customParameter != null)
            {
                return;
            }

            var operationStatus = this.View.OpenParameter.GetCustomParameter("OperationStatus");
            // A view-only dialog changed nothing, so the parent keeps its data.
            if (ObjectUtils.Object2String(operationStatus) == OperationStatus.VIEW.ToString())
            {
                return;
            }

            // Outside the WPF client, a smart task card parent gets a metadata reload action
            // instead of a refresh; a list parent refreshes unless its parameters forbid
            // refreshing after an operation, and any other parent always refreshes.
            if (this.View.ClientType != ClientType.WPF)
            {
                IListView listView = this.View.ParentFormView as IListView;
                if (this.View.ParentFormView != null && StringUtils.EqualsIgnoreCase(ObjectUtils.GetString(this.View.ParentFormView.UserParameterKey), "BOS_Html5SmartAgencyTaskCard"))
                {
                    this.View.ParentFormView.AddAction("ReLoadMeta", new JSONObject());
                }
                else if (listView != null)
                {
                    if (!Kingdee.BOS.Core.Util.ParameterUtils.GetForbidOpRefleshData(listView))
                    {
                        this.View.ParentFormView.Refresh();
                    }
                }
                else
                {
                    this.View.ParentFormView.Refresh();
                }
            }
            else
            {
                IListView listView = this.View.ParentFormView as IListView;
                if (listView != null)
                {
                    if (!Kingdee.BOS.Core.Util.ParameterUtils.GetForbidOpRefleshData(listView))
                    {
                        this.View.ParentFormView.Refresh();
                    }
                }
                else
                {
                    this.View.ParentFormView.Refresh();
                }
            }

            IDynamicFormView parentFormView = this.View.ParentFormView;
            // Sends the queued actions, such as the reload action or the refresh, to the parent
            // view.
            this.View.SendDynamicFormAction(parentFormView);
        }

        public override void Dispose()
        {
            // Unlocks again on dispose, so the task is released even when BeforeClosed did not run
            // or returned before the parent handling.
            if (!StringUtils.IsEmpty(this._currentAssignId))
            {
                // 解锁任务
                AssignmentServiceHelper.UnlockAssignmentsByAdmin(this.View.Context, new List<string>() { this._currentAssignId });
            }
        }

        /// <summary>
        /// 初始化动作编辑项
        /// </summary>
        private void InitApprovalActionControls()
        {
            // With no actions defined, the container stays empty and _optionList keeps its
            // previous contents.
            if (_policy.ApprovalAction == null)
            {
                return;
            }

            var actionCollection = _policy.ApprovalAction;
            
            var container = this.View.GetControl<Container>("FContainer");
            // In VIEW mode the options are shown but the user cannot change them.
            container.Enabled = GetParameterOperationStatus(this.View) != OperationStatus.VIEW;
            LayoutInfo layoutInfo = new LayoutInfo();
            int row = 0;
            // Each entry pairs the generated radio key with its action Id, in action order;
            // InitApprovalInfo uses this to map the default result back to a control.
            this._optionList = new List<Tuple<string, string>>();
            foreach (AssignResult assignResult in actionCollection)
            {
                RadioFieldAppearance item = this.GetAssignResultFieldAppearance(assignResult, row);
                layoutInfo.Add(item);
                this._optionList.Add(new Tuple<string, string>(item.Key, assignResult.Id));
                row++;
            }

            container.AddControls(layoutInfo);
        }

        protected virtual RadioFieldAppearance GetAssignResultFieldAppearance(AssignResult assignResult, int row)
        {
            // Keys run FApprovalOption0, FApprovalOption1 and so on, so they are unique only
            // within one container build.
            var key = $"FApprovalOption{row}";
            RadioFieldAppearance radioFieldAppearance = new RadioFieldAppearance
            {
                Key = key,
                Caption = new LocaleValue((string)assignResult.Name, base.Context.CurrentThread.CurrentCulture.LCID),
                ToolTip = (string)assignResult.Name,
                Tabindex = row + 1
            };
            radioFieldAppearance.Left[base.Context.UserLocale.LCID] = "8";
            // Options stack vertically 25 units apart, starting at 5: row 0 sits at 5 and row 2 at
            // 55, each 21 high and 350 wide at left 8.
            radioFieldAppearance.Top[base.Context.UserLocale.LCID] = (5 + row * 25).ToString();
            radioFieldAppearance.Width[base.Context.UserLocale.LCID] = "350";
            radioFieldAppearance.Height[base.Context.UserLocale.LCID] = "21";
            // Links each option to the KEY_AssignResultGroup field with the action Id as its enum
            // value, so choosing an option stores that Id in the group field.
            radioFieldAppearance.Field = new RadioField
            {
                Key = key,
                ElementType = 25,
                ControlFieldKey = KEY_AssignResultGroup,
                EnumValue = assignResult.Id,
                FireUpdateEvent = 1
            };
            return radioFieldAppearance;
        }

        protected virtual void InitApprovalInfo()
        {
            if (_optionList.Count > 0)
            {
                var jsonObject = new JSONObject();
                var defaultValue = _policy.DefaultResult;
                // The policy's DefaultResult is matched case-insensitively against the action Ids;
                // if none matches, the first option wins. For actions "agree" and "reject" with
                // default "REJECT", the second option is chosen.
                var current = _optionList.FirstOrDefault(item => item.Item2.EqualsIgnoreCase(defaultValue)) ?? _optionList[0];
                this.Model.SetValue(KEY_AssignResultGroup, current.Item2);
                jsonObject.Put("key", current.Item1.ToUpper());
                jsonObject.Put("value", true);
                // Tells the client to mark the chosen radio control as selected, by its
                // upper-cased key, next to the model value set above.
                this.View.AddAction("UpdateControlStates", jsonObject);
            }
        }

        /// <summary>
        /// 显示被处理单据
        /// </summary>
        protected virtual void ShowApprovalBill()
        {
        }

        /// <summary>
        /// 其它信息
        /// </summary>
        protected virtual void ShowOthers()
        {
        }

        protected void Submit(OperateOption option = null)
        {
            // A non-empty message means add-sign receivers still need attention; the user confirms
            // with Yes/No, and only Yes continues to DoSubmit inside the callback.
            var message = AssignmentServiceHelper.CheckAddsignReceiveInfo(this.Context, this._currentAssignId, this.Context.UserId);
            if (!string.IsNullOrWhiteSpace(message))
            {
                this.View.ShowMessage(message, MessageBoxOptions.YesNo, msgBoxResult =>
                 {
                     if (msgBoxResult == MessageBoxResult.Yes)
                     {
                         this.DoSubmit(option);
                     }
                 });
                return;
            }

            this.DoSubmit(option);
        }

        private void DoSubmit(OperateOption option = null)
        {
            // A policy that demands mobile approval blocks submission from any other client type.
            if (this.View.Context.ClientType != ClientType.Mobile && this._policy.IsMustMobileApproval)
            {
                this.View.ShowMessage(ResManager.LoadKDString("已启用必须移动端审批，请您打开移动客户端进行操作", "00215573030040465", SubSystemType.WF), MessageBoxType.Notice);
                return;
            }

            // A policy that demands the desktop client blocks submission from any other client
            // type.
            if (this.View.Context.ClientType != ClientType.Client && this._policy.ApprovalWithGUI)
            {
                this.View.ShowMessage(ResManager.LoadKDString("已启用强制客户端审批（便于记录详细日志），请您打开客户端进行操作", "002406000007418", SubSystemType.WF), MessageBoxType.Notice);
                return;
            }

            if (option == null)
            {
                option = OperateOption.Create();
            }

            //业务视图传递附件会话参数到流程引擎： 之前是设置到Model.DataObject.DynamicObjectType.Properties，但移动端中无法获取
            option.SetVariableValue("AttachSessionId", this.AttachSessionId);

            bool skipSubmitValidate = false;
            // The skip flag is removed once honoured, so a reused option goes through validation
            // next time.
            if (option.ContainsVariable("SkipSubmitValidate") && option.TryGetVariableValue("SkipSubmitValidate", out skipSubmitValidate) && skipSubmitValidate)
            {// 跳过审批校验
                option.RemoveVariable("SkipSubmitValidate");
            }
            else
            {
                // 审批校验钩子
                if (!this.SubmitValidate(option))
                {
                    return;
                }
            }

            // PostId 0 means no post chosen yet; once set it is kept in the field and reused by
            // later submits from this dialog.
            if (PostId == 0)
            {
                var posts = PlugInHelper.ParticipantHelper.GetValidPosts(this.View.Context, this._policy.AssignId);
                // With more than one valid post the user picks one in a popup and submission
                // continues in its callback, which also runs the success check.
                if (posts.Count > 1)
                {
                    PlugInHelper.ParticipantHelper.ShowPostListForm(this.View, posts, postResult =>
                    {
                        // An empty return value means the popup was closed without a choice, so
                        // nothing is submitted.
                        if (postResult.ReturnData == null || postResult.ReturnData.ToString() == "")//点击"X"号时，不再处理流程
                        {
                            return;
                        }
                        PostId = Convert.ToInt32(postResult.ReturnData);
                        this.SubmitAssignment(PostId, option);

                        object postSuccess;
                        if (this.View.Session.TryGetValue("SubmitSuccess", out postSuccess) && postSuccess != null && Convert.ToBoolean(postSuccess))
                        {// 处理页面回调
                            this.DealCallCantainer();
                            this.DealCallBack();
                        }
                    });
                    return;
                }
                else
                {
                    // With exactly one valid post it is used directly; with none, submission
                    // continues with PostId 0.
                    if (posts.Count == 1)
                    {
                        PostId = posts[0].Key;
                    }

                    this.SubmitAssignment(PostId, option);
                }
            }
            else
            {
                this.SubmitAssignment(PostId, option);
            }

            object isSuccess;
            // Success is read from the session value SubmitSuccess; only a true value disables
            // this dialog's toolbar and, through DealCallCantainer, the case container's toolbar.
            if (this.View.Session.TryGetValue("SubmitSuccess", out isSuccess) && isSuccess != null && Convert.ToBoolean(isSuccess))
            {// 处理页面回调
                this.DealCallCantainer();
                this.DealCallBack();
            }
        }

        /// <summary>
        /// 刷新下步处理人，重写之前先调用基类的该方法再实现
        /// </summary>
        /// <param name="handler"></param>
        protected void RefreshNextActHandler(string handler)
        {
            // Writes the handler text into FNextActHandler and pushes that field to the client.
            this.View.Model.SetValue("FNextActHandler", handler);
            this.View.UpdateView("FNextActHandler");
        }

        /// <summary>
        /// Builds a comma-separated list of member names, skipping ids already in
        /// dictUserMemberName and adding each newly named id to it, so a dictionary reused across
        /// calls suppresses repeats. For members Ann(1), unnamed(2), Ann(1) the result is "Ann" and
        /// only id 1 is recorded.
        /// </summary>
        protected string DistinctUserMember(Dictionary<string, string> dictUserMemberName, IList<UserMember> listUserMember)
        {
            string names = "";
            foreach (var item in listUserMember)
            {
                if (dictUserMemberName.ContainsKey(item.Id))
                {
                    continue;
                }

                // A member without a name is neither listed nor recorded, so a later entry with
                // the same id and a name is still added.
                if (!string.IsNullOrEmpty(item.Name))
                {
                    names = $"{names}{item.Name},";
                    dictUserMemberName.Add(item.Id, item.Id);
                }
            }

            // Removes the separator left after the last name; with no names the result is an empty
            // string.
            names = names.TrimEnd(',');
            return names;
        }

        /// <summary>
        /// 提交前校验钩子
        /// </summary>
        /// <param name="option"></param>
        protected virtual bool SubmitValidate(OperateOption option = null)
        {
            // Returning false stops DoSubmit before any post lookup or submission.
            return true;
        }

        /// <summary>
        /// 提交钩子
        /// </summary>
        /// <param name="postId"></param>
        /// <param name="option"></param>
        protected virtual void SubmitAssignment(int? postId, OperateOption option = null)
        {
        }

        /// <summary>
        /// 完成后续处理人检查：下一个节点没有处理人，则需要指定
        /// </summary>
        /// <returns></returns>
        protected virtual bool CheckNextHandler()
        {
            // When participants cannot be added, there is nothing the user could specify, so the
            // check passes.
            if (!_policy.CanAddParticipant)
            {
                return true;
            }

            Process processDefine;
            Activity activityDefine;
            Dictionary<int, List<UserMember>> dicNext;
            // The base builder returns false, so unless a subclass supplies data the check always
            // passes.
            if (!this.BuildCheckNextHandlerArgs(out processDefine, out activityDefine, out dicNext))
            {
                return true;
            }

            // Any next activity that already has members is enough to pass.
            var hasAnyUserMembers = dicNext != null && dicNext.Any(x => x.Value.Count > 0);
            if (hasAnyUserMembers)
            {
                return true;
            }

            var noReceiverActivity = default(Activity);
            // Here every next activity is empty; an activity is flagged only if its approval
            // action does not resolve to "jump when no receiver", and when several qualify the
            // last one found is kept.
            foreach (var item in dicNext)
            {
                var userMembers = item.Value;
                if (userMembers.Count == 0)
                {
                    var nextActivity = processDefine.Activities.FirstOrDefault(t => t.ActivityId == item.Key);
                    if (nextActivity != null)
                    {
                        var approvalActionEvent = nextActivity.ActionEvents.FirstOrDefault(t => t is ApprovalAction) as ApprovalAction;
                        if (approvalActionEvent != null)
                        {
                            bool jumpNoReceiver = false;
                            if (approvalActionEvent.JumpNoReceiver != null)
                            {
                                var constExp = approvalActionEvent.JumpNoReceiver.Expression as Kingdee.BOS.Workflow.Elements.ConstExpression;

                                var objValue = constExp.ConstStorage.GetValue();
                                if (objValue != null)
                                {
                                    // The stored constant is unboxed as a bool; a null constant
                                    // value leaves jumping off.
                                    jumpNoReceiver = (bool)objValue;
                                }
                            }

                            if (!jumpNoReceiver)
                            {
                                noReceiverActivity = nextActivity;
                            }
                        }
                    }
                }
            }

            // Fails only when an empty next step would block the flow and the current user is not
            // an add-sign receiver.
            if (noReceiverActivity != null && !_receiverIsAddsign)
            {
                return false;
            }

            return true;
        }

        /// <summary>
        /// The base implementation supplies no process data and returns false, which makes
        /// CheckNextHandler pass; overrides fill the process, the current activity and the
        /// candidate members keyed by next activity id.
        /// </summary>
        protected virtual bool BuildCheckNextHandlerArgs(out Process processDefine, out Activity activityDefine, out Dictionary<int, List<UserMember>> dicNext)
        {
            processDefine = default(Process);
            activityDefine = default(Activity);

            dicNext = new Dictionary<int, List<UserMember>>();
            return false;
        }

        protected bool HasPostRelation(Activity currActivity = null, Process process = null)
        {
            // The answer comes only from the process definition.
            return process.GetHasPostRelation();
        }

        /// <summary>
        /// True only when the activity's first approval action has a constant CanSpecifyNext whose
        /// text equals "True" ignoring case; anything missing yields false.
        /// </summary>
        protected bool GetCanSpecifyNext(Activity activity)
        {
            bool canSpecifyNext = false;
            if (activity != null && activity.ActionEvents != null)
            {
                var approvalActionEvent = activity.ActionEvents.FirstOrDefault(i => i is ApprovalAction) as ApprovalAction;
                if (approvalActionEvent != null)
                {
                    if (approvalActionEvent.CanSpecifyNext != null)
                    {
                        var constExpression = approvalActionEvent.CanSpecifyNext.Expression as Kingdee.BOS.Workflow.Elements.ConstExpression;
                        if (constExpression != null && constExpression.ConstStorage != null)
                        {
                            string value = Convert.ToString(constExpression.ConstStorage.GetValue());
                            if (StringUtils.EqualsIgnoreCase(true.ToString(), value))
                            {
                                canSpecifyNext = true;
                            }
                        }
                    }
                }
            }
            return canSpecifyNext;
        }

        protected virtual void PassRound()
        {
            if (this._policy != null)
            {
                // Opens the pass-round form for this assignment; without a policy the click does
                // nothing.
                AssignmentList.ShowPassRoundForm(this.View, this._policy.AssignId);
            }
        }

        protected virtual void Forward()
        {
            if (this._policy != null)
            {
                var assignIds = new List<string> { this._policy.AssignId };

                // IsCloseTab runs whenever the forward dialog calls back; the result is not
                // inspected here.
                AssignmentList.DoForward(this.View, assignIds, result =>
                 {
                     this.IsCloseTab();
                 });
            }
        }

        /// <summary>
        /// 转发成功后是否关闭页签
        /// </summary>
        protected virtual void IsCloseTab()
        {
        }

        protected virtual void Addsign()
        {
            if (this._policy != null)
            {
                string approvalActionName = null;
                // The model value of ActionResultButton is the selected action Id, matched
                // case-insensitively against the policy actions to pass the action's name to the
                // add-sign dialog.
                var approvalActionId = this.Model.GetValue(ActionResultButton);//业务审批动作（按钮）
                if (this._policy.ApprovalAction != null && approvalActionId != null)
                {
                    var action = this._policy.ApprovalAction.FirstOrDefault(i => i.Id.ToLower() == approvalActionId.ToString().ToLower());
                    if (action != null && action.Name != null)
                    {
                        approvalActionName = action.Name.ToString();
                    }
                }

                AssignmentList.DoAddsign(this.View, this._policy.AssignId, addsignContext =>
                {
                    // 直接加签
                    if (addsignContext.AddsignType == AddsignType.Immediately)
                    {
                        // Immediate add-signs are applied at once through the service, and the
                        // per-item results are shown to the user.
                        var result = AssignmentServiceHelper.AddsignAssignment(this.View.Context, addsignContext.AssignId, addsignContext.AddReceiverList, addsignContext.AddsignType, addsignContext.Disposition);
                        WorkflowPlugInHelper.ShowOperateResultCollection(this.View, result, ResManager.LoadKDString("待办任务加签失败", "002406000002873", SubSystemType.WF));
                        // The tab may close only when there is at least one result and every
                        // result succeeded.
                        if (result.Count > 0)
                        {
                            if (result.All(i => i.SuccessStatus))
                            {
                                IsCloseTab();
                            }
                        }
                    }
                    else
                    {
                        //缓存加签信息
                        this._addsignContextDict = new Dictionary<string, AddsignContext>();
                        // A deferred add-sign is kept here and then carried through the normal
                        // Submit path, including its confirmation and validation.
                        this._addsignContextDict.Add(addsignContext.AssignId, addsignContext);
                        // 提交
                        this.Submit();
                       
                    }
                }, approvalActionName);
            }
        }


        private void DealCallCantainer()
        {
            // Only a dialog opened from a case page has CasePageId; that page's processing menu
            // and workflow toolbar are disabled after a successful submit.
            object casePageId = this.View.OpenParameter.GetCustomParameter("CasePageId");
            if (casePageId != null)
            {
                var pageId = casePageId.ToString();
                if (!string.IsNullOrWhiteSpace(pageId))
                {
                    var parentView = this.View.GetView(pageId);
                    if (parentView != null)
                    {
                        parentView.OpenParameter.SetCustomParameter("KEY_EnableDealMenu", false);
                        var parentToolBarItem = parentView.GetMainBarItem("tbWFSubmit");
                        parentToolBarItem.Enabled = false;

                        parentToolBarItem = parentView.GetMainBarItem("tbWFForward");
                        parentToolBarItem.Enabled = false;

                        parentToolBarItem = parentView.GetMainBarItem("tbWFAddsign");
                        parentToolBarItem.Enabled = false;

                        parentToolBarItem = parentView.GetMainBarItem("tbWFPassRound");
                        parentToolBarItem.Enabled = false;

                        parentToolBarItem = parentView.GetMainBarItem(KEY_TbWFShowDiscuss);
                        parentToolBarItem.Enabled = false;

                        // Sends the changes made to the case page's toolbar and parameters to that
                        // page.
                        this.View.SendDynamicFormAction(parentView);
                    }
                }
            }
        }

        /// <summary>
        /// 处理页面回调
        /// </summary>
        protected virtual void DealCallBack()
        {
            // After a successful submit, all five workflow toolbar items of this dialog are
            // disabled so the task cannot be submitted or forwarded again.
            var barItem = this.View.GetMainBarItem("tbWFSubmit");
            barItem.Enabled = false;

            barItem = this.View.GetMainBarItem("tbWFForward");
            barItem.Enabled = false;

            barItem = this.View.GetMainBarItem("tbWFAddsign");
            barItem.Enabled = false;

            barItem = this.View.GetMainBarItem("tbWFPassRound");
            barItem.Enabled = false;

            barItem = this.View.GetMainBarItem(KEY_TbWFShowDiscuss);
            barItem.Enabled = false;
        }

    }
}

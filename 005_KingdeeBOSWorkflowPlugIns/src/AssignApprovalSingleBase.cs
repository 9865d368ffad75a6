/*
 * Shared logic for a single workflow approval task form: it works out which post the current user
 * approves under, submits the task, and then locks or closes the screens. Subclasses supply
 * validation, the actual submit, next-handler display and the check arguments through the abstract
 * members, and the base calls them from InitPostId, Submit and CheckNextHandler. The chosen post
 * lives in PostId and in lazily loaded post lists. It is resolved before submitting, either
 * directly or through a post selection dialog whose callback carries on the work. After
 * SubmitAssignment, the session value SubmitSuccess decides whether the container and form buttons
 * are disabled.
 */
using Kingdee.BOS.Core;
using Kingdee.BOS.Core.DynamicForm;
using Kingdee.BOS.Core.DynamicForm.PlugIn;
using Kingdee.BOS.Core.Metadata;
using Kingdee.BOS.Core.Metadata.ConvertElement.ServiceArgs;
using Kingdee.BOS.Core.Metadata.EntityElement;
using Kingdee.BOS.Core.Validation;
using Kingdee.BOS.DataEntity.Metadata;
using Kingdee.BOS.Orm;
using Kingdee.BOS.Orm.DataEntity;
using Kingdee.BOS.Orm.Metadata.DataEntity;
using Kingdee.BOS.Resource;
using Kingdee.BOS.ServiceHelper;
using Kingdee.BOS.Util;
using Kingdee.BOS.Workflow.Assignment;
using Kingdee.BOS.Workflow.Contracts;
using Kingdee.BOS.Workflow.Elements;
using Kingdee.BOS.Workflow.Models;
using EnumStatus = Kingdee.BOS.Workflow.Models.EnumStatus;
using Kingdee.BOS.Workflow.ServiceHelper;
using Kingdee.BOS.Workflow.Utils;
using Kingdee.BOS.WorkflowMember;
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Text;

namespace Kingdee.BOS.Workflow.PlugIns
{
    [HotUpdate]
    public abstract class AssignApprovalSingleBase
    {
        /// <summary>
        /// Form control keys. FRadioGroup holds the chosen handling result read by GetAssignResult.
        /// FNextActHandler holds the next-step handler text written by RefreshNextActHandler.
        /// </summary>
        protected const string CtrlKey_Disposition = "FDisposition";
        protected const string CtrlKey_OpinionId = "FOpinionId";
        protected const string CtrlKey_RejectReturn = "FRejectReturn";
        protected const string CtrlKey_NextActHandler = "FNextActHandler";
        protected const string CtrlKey_AssignResultContainer = "FContainer";
        protected const string CtrlKey_AssignResultGroup = "FRadioGroup";
        protected const string Const_tbWFViewProcess = "tbWFViewProcess";
        protected const string Const_tbWFChartFlowWay = "tbWFChartFlowWay";

        /// <summary>
        /// The approval form view this helper drives. Every message, control change and child form
        /// goes through it.
        /// </summary>
        protected IDynamicFormView View;

        /// <summary>
        /// Assignment context passed in by the caller. It supplies the assignment id, approval
        /// settings, approval item and page ids used throughout.
        /// </summary>
        protected AssignApprovalParam assignParam;

        /// <summary>
        /// Post the user approves under. A value of 0 means no post is settled yet, and Submit and
        /// SelectPostId then try to resolve one.
        /// </summary>
        protected int PostId;

        //是否是自定的下一步骤处理人
        public bool IsCustomNextActHandler { get; set; }

        /// <summary>
        /// Returns the filter used when picking approval opinions.
        /// </summary>
        public abstract string GetOpinionFilter();

        /// <summary>
        /// Tells InitPostId whether the approval depends on the user's post, which together with
        /// the platform setting decides if a post dialog is shown.
        /// </summary>
        protected abstract bool GetHasPostRelation();

        /// <summary>
        /// Runs the subclass's checks before submitting. Returning false stops Submit with nothing
        /// sent.
        /// </summary>
        protected abstract bool SubmitValidate(SubmitParam submitParam);

        /// <summary>
        /// Performs the actual submit. Submit reads the session value SubmitSuccess after it
        /// returns to decide whether to lock the screens.
        /// </summary>
        protected abstract void SubmitAssignment(SubmitParam submitParam, int postId);

        /// <summary>
        /// Supplies the process, the current activity and the candidate handlers per next activity
        /// id for CheckNextHandler. Returning false makes that check pass.
        /// </summary>
        protected abstract bool BuildCheckNextHandlerArgs(out Process processDefine, out Activity activityDefine, out Dictionary<int, List<UserMember>> dicNext);

        public abstract void InitNextActHandlerControls();

        //刷新下一步骤审批人、处理人
        public abstract void DisplayNextActHandler(bool isChanged = false);

        /// <summary>
        /// 显示审批人选择界面
        /// </summary>
        public abstract void ShowNextHandlerForm();

        //刷新下一步骤审批人、处理人
        public abstract void ReSetNextActHandler();

        public AssignApprovalSingleBase(IDynamicFormView view, AssignApprovalParam param)
        {
            View = view;
            assignParam = param;
        }

        /// <summary>
        /// Becomes true once a post has been settled or the user picked one in the dialog. It stays
        /// false while the dialog is open or after it was cancelled.
        /// </summary>
        private bool _isInitPostId;
        /// <summary>
        /// Valid posts for this assignment, loaded once on first use by InitPostId or Submit.
        /// </summary>
        private List<KeyValuePair<int, string>> _posts;//用户任职身份
        /// <summary>
        /// The current user's first posts, used only to rank _posts so a first post is preferred.
        /// </summary>
        private List<KeyValuePair<int, string>> _firstPosts;

        /// <summary>
        /// Settles PostId and then calls ReSetNextActHandler so the next-step handlers match the
        /// post. With several posts it either opens the selection dialog and returns at once,
        /// leaving the rest to the callback, or picks the best-ranked post without asking.
        /// </summary>
        protected void InitPostId()
        {

            if (_posts == null)
            {
                _posts = PlugInHelper.ParticipantHelper.GetValidPosts(View.Context, assignParam.AssignId);
            }

            if (_firstPosts == null)
            {
                _firstPosts = WorkflowParticipantServiceHelper.GetFirstPost(this.View.Context, this.View.Context.UserId).ToList();
            }

            // More than one valid post. The dialog is shown only when the approval depends on the
            // post and the platform setting asks for post selection.
            if (_posts.Count > 1)
            {
                bool havePostRelation = this.GetHasPostRelation();
                bool isShowPostSelect = WorkflowParticipantServiceHelper.IsShowApprovalPostSelect(View.Context, assignParam.AssignId);
                if (havePostRelation && isShowPostSelect)
                {
                    ShowPostListForm();
                    return;
                }
                else
                {
                    // OrderBy on a bool key puts false first, so posts found in _firstPosts come
                    // first, and the stable sort keeps the original order within each group.
                    // Example: posts [(5,A),(7,B)] with first post 7 become [(7,B),(5,A)], giving
                    // PostId 7.
                    _posts = _posts.OrderBy(p => !_firstPosts.Any(fp => fp.Key == p.Key)).ToList();//优先选择首任职务

                    PostId = _posts[0].Key;
                    this.ReSetNextActHandler();
                    _isInitPostId = true;
                    return;
                }
            }
            else if (_posts.Count == 1)
            {
                PostId = _posts[0].Key;
            }
            else if (_firstPosts.Any())
            {
                PostId = _firstPosts[0].Key;
            }

            this.ReSetNextActHandler();
            _isInitPostId = true;

        }

        /// <summary>
        /// Makes sure a post is chosen before work that needs one. It reads _posts.Count, so _posts
        /// must already be loaded by InitPostId or Submit. It returns false only when a dialog was
        /// opened and PostId is still 0, so the caller should wait for the user's choice.
        /// </summary>
        protected bool SelectPostId()
        {
            if (PostId == 0 && _posts.Count > 0 && !_isInitPostId)
            {
                InitPostId();
                if (PostId == 0 && _posts.Count > 0)
                {
                    return false;
                }
            }

            return true;
        }

        /// <summary>
        /// Opens the post list dialog. A blank or missing return value means the dialog was
        /// cancelled, so nothing changes and _isInitPostId stays false, letting a later
        /// SelectPostId ask again.
        /// </summary>
        private void ShowPostListForm()
        {
            PlugInHelper.ParticipantHelper.ShowPostListForm(View, _posts, (postResult) =>
            {
                if (!ObjectUtils.IsNullOrEmptyOrWhiteSpace(ObjectUtils.Object2String(postResult.ReturnData)))
                {

                    PostId = Convert.ToInt32(postResult.ReturnData);
                    this.ReSetNextActHandler();
                    _isInitPostId = true;
                }
            });
        }

        /// <summary>
        /// Submits the task. It checks the client type rules, prepares the operation option,
        /// validates, resolves the post, calls SubmitAssignment and locks the screens on success. A
        /// null submitParam or option is created here, so callers may pass nothing.
        /// </summary>
        public void Submit(SubmitParam submitParam = null)
        {

            // When approval must be done on mobile, any non-mobile client is stopped with a
            // notice.
            if (this.View.Context.ClientType != ClientType.Mobile && assignParam.ApprovalAssign.IsMustMobileApproval)
            {
                this.View.ShowMessage(ResManager.LoadKDString("已启用必须移动端审批，请您打开移动客户端进行操作", "00215573030040465", SubSystemType.WF), MessageBoxType.Notice);
                return;
            }
            // When approval must be done in the desktop client, any other client is stopped with a
            // notice.
            if (this.View.Context.ClientType != ClientType.Desktop && assignParam.ApprovalAssign.ApprovalWithGUI)
            {
                this.View.ShowMessage(ResManager.LoadKDString("已启用强制客户端审批（便于记录详细日志），请您打开客户端进行操作", "002406000007418", SubSystemType.WF), MessageBoxType.Notice);
                return;
            }

            if (submitParam == null)
            {
                submitParam = new SubmitParam();
            }
            if (submitParam.Option == null)
            {
                submitParam.Option = OperateOption.Create();
            }
            // Passes the assignment's attachment session id along with the operation.
            submitParam.Option.SetVariableValue("AttachSessionId", assignParam.AttachSessionId);

            bool result = false;
            // SkipSubmitValidate skips validation once. It is removed from the option so a later
            // submit reusing the same option validates again.
            if (submitParam.Option.TryGetVariableValue<bool>("SkipSubmitValidate", out result) && result)
            {
                submitParam.Option.RemoveVariable("SkipSubmitValidate");
            }
            else if (!SubmitValidate(submitParam))
            {
                return;
            }

            // No post settled yet, for example when Submit runs before InitPostId. The valid posts
            // are loaded here if needed.
            if (PostId == 0)
            {
                if (_posts == null)
                {
                    _posts = PlugInHelper.ParticipantHelper.GetValidPosts(View.Context, assignParam.AssignId);
                }
                // Several posts: submit only after the user picks one. The callback does its own
                // submit and success handling, so Submit returns right away and the code below
                // does not run for this path.
                if (_posts.Count > 1)
                {
                    //显示选择职务任职岗位
                    PlugInHelper.ParticipantHelper.ShowPostListForm(View, _posts, (postResult) =>
                    {
                        if (postResult.ReturnData == null || postResult.ReturnData.ToString() == "")
                        {
                            return;
                        }
                        PostId = Convert.ToInt32(postResult.ReturnData);
                        SubmitAssignment(submitParam, PostId);

                        if (this.View.Session.TryGetValue("SubmitSuccess", out object postSuccess) && postSuccess != null && Convert.ToBoolean(postSuccess))
                        {
                            DealCallCantainer();
                            DealCallBack();
                        }
                    });
                    return;
                }
                else
                {
                    // With one post it is used; with none the submit goes ahead with PostId 0.
                    if (_posts.Count == 1)
                    {
                        PostId = _posts[0].Key;
                    }
                    SubmitAssignment(submitParam, PostId);
                }
            }
            else
            {
                this.SubmitAssignment(submitParam, PostId);
            }

            // The post dialog's callback runs this check itself after its submit. The screens are
            // locked only when SubmitSuccess is stored as true.
            if (this.View.Session.TryGetValue("SubmitSuccess", out object result1))
            {
                if (result1 != null && Convert.ToBoolean(result1))
                {
                    DealCallCantainer();
                    DealCallBack();
                }
            }
        }

        /// <summary>
        /// Returns false only when adding participants is allowed, every next activity has no
        /// candidate handler, an approval action of at least one of them is not set to jump when
        /// there is no receiver, and the receiver is not an add-sign receiver. Otherwise it returns
        /// true, meaning the submit may go on.
        /// </summary>
        protected virtual bool CheckNextHandler()
        {
            if (!assignParam.ApprovalAssign.CanAddParticipant)
            {
                return true;
            }

            Process processDefine;
            Activity activityDefine;
            Dictionary<int, List<UserMember>> dicNext;
            if (!this.BuildCheckNextHandlerArgs(out processDefine, out activityDefine, out dicNext))
            {
                return true;
            }

            // Any next activity that already has a handler is enough to pass.
            if (dicNext != null && dicNext.Any(x => x.Value.Count > 0))
            {
                return true;
            }

            Activity nextActivity = null;
            foreach (var item in dicNext)
            {
                List<UserMember> value = item.Value;
                if (value.Count <= 0)
                {
                    // Find the next activity by id and its approval action to see whether it may
                    // be skipped when nobody receives it.
                    Activity targetActivity = processDefine.Activities.FirstOrDefault(t => t.ActivityId == item.Key);
                    if (targetActivity != null)
                    {
                        Kingdee.BOS.Workflow.ActionEvents.ApprovalAction approvalAction = targetActivity.ActionEvents.FirstOrDefault(t => t is Kingdee.BOS.Workflow.ActionEvents.ApprovalAction) as Kingdee.BOS.Workflow.ActionEvents.ApprovalAction;
                        if (approvalAction != null)
                        {
                            bool noReceiver = false;
                            if (approvalAction.JumpNoReceiver != null)
                            {
                                // The jump flag is stored as a constant expression whose value is
                                // read as a bool. A null value counts as false, so the activity
                                // cannot be skipped.
                                ConstExpression constExpression = approvalAction.JumpNoReceiver.Expression as ConstExpression;
                                object data = constExpression.ConstStorage.GetValue();
                                if (data != null)
                                {
                                    noReceiver = (bool)data;
                                }
                            }

                            if (!noReceiver)
                            {
                                nextActivity = targetActivity;
                            }
                        }
                    }
                }
            }

            // An add-sign receiver is not held to this check.
            if (nextActivity != null && !assignParam.ReceiverIsAddsign)
            {
                return false;
            }

            return true;
        }

        /// <summary>
        /// Locks the surrounding task container after a successful submit. It turns off its deal
        /// menu and its submit, forward, add-sign, pass-round and discussion toolbar items, then
        /// sends the container's changes through this view.
        /// </summary>
        public virtual void DealCallCantainer()
        {
            //如果是容器，则关闭审批任务容器
            IDynamicFormView caseOutController = AssignApprovalHelper.GetCasePageView(View);//失去焦点的容器，不一定是proc的view
            if (caseOutController != null)
            {
                caseOutController.OpenParameter.SetCustomParameter("KEY_EnableDealMenu", false);
                caseOutController.GetMainBarItem("tbWFSubmit").Enabled = false;
                caseOutController.GetMainBarItem("tbWFForward").Enabled = false;
                caseOutController.GetMainBarItem("tbWFAddsign").Enabled = false;
                caseOutController.GetMainBarItem("tbWFPassRound").Enabled = false;
                caseOutController.GetMainBarItem("tbWFShowDiscuss").Enabled = false;
                View.SendDynamicFormAction(caseOutController);
            }
        }

        /// <summary>
        /// Locks this form after a successful submit, so the same task cannot be handled twice from
        /// it.
        /// </summary>
        public virtual void DealCallBack()
        {
            View.GetControl("FBtnWFSubmit").Enabled = false;
            View.GetControl("FBtnWFForward").Enabled = false;
            View.GetControl("FBtnWFAddsign").Enabled = false;
            View.GetControl("FBtnWFPassRound").Enabled = false;
            View.StyleManager.SetEnabled(CtrlKey_AssignResultGroup, "statueControl", false);
            View.GetMainBarItem("tbWFShowDiscuss").Enabled = false;
        }

        //退回鉴权
        public bool GetAllowRejectReturn()
        {
            // Decides from the approval item and the currently chosen handling result whether
            // rejecting and returning is allowed.
            return AssignApprovalHelper.GetAllowRejectReturn(assignParam.ApprovalItem, GetAssignResult());
        }

        /// <summary>
        /// Writes the user's decision into the approval item and marks it approved with the
        /// server's current time. The matching action is found by id. When there is no match or no
        /// action list, the result type defaults to Approve and AssignResult is null.
        /// </summary>
        protected void FillApprovalItem(ApprovalItem approvalItem, int postId, string actionResult, string desposition, long opinionId)
        {
            approvalItem.ReceiverPostId = postId;
            approvalItem.ActionResult = actionResult;
            approvalItem.Disposition = desposition;
            approvalItem.OpinionId = opinionId;

            var assignResult = approvalItem.Actions?.FirstOrDefault(i => i.Id == actionResult) ?? null;
            var approvalType = assignResult?.ApprovalType ?? Models.EnumStatus.AssignResultApprovalType.Approve;
            approvalItem.ActionResultType = approvalType;
            approvalItem.AssignResult = assignResult;
            approvalItem.Status = EnumStatus.ApprovalItemStatus.Approved;
            approvalItem.CompletedTime = TimeServiceHelper.GetSystemDateTime(this.View.Context);
        }

        /// <summary>
        /// Handles the form after a task is processed, following the element control settings. It
        /// either closes the container and this view, shows a success message and moves on, or
        /// keeps the form open with its controls locked.
        /// </summary>
        public void IsCloseTab()
        {
            if (ObjectUtils.IsNullOrEmptyOrWhiteSpace(assignParam.ElementControl) || assignParam.ElementControl.isClose)
            {
                IDynamicFormView caseOutController = AssignApprovalHelper.GetCasePageView(View);//失去焦点的容器，不一定是proc的view
                if (caseOutController != null)
                {
                    caseOutController.Close();
                    View.SendDynamicFormAction(caseOutController);
                }
                View.Close();

            }
            else if (ObjectUtils.IsNullOrEmptyOrWhiteSpace(assignParam.ElementControl) || assignParam.ElementControl.AssignDealRadioGroup == EnumStatus.AfterAssignDealFormStatus.showMsg)
            {
                this.View.ShowMessage(ResManager.LoadKDString("待办任务处理成功！", "002406030017962", SubSystemType.WF), MessageBoxType.Notice);
                // When this form sits three levels under the smart task card form, the result is
                // returned to that card, and the views between it and this form are closed.
                if (this.View.ParentFormView != null && this.View.ParentFormView.ParentFormView != null && this.View.ParentFormView.ParentFormView.ParentFormView != null && StringUtils.EqualsIgnoreCase(ObjectUtils.GetString(this.View.ParentFormView.ParentFormView.ParentFormView.UserParameterKey), "BOS_Html5SmartAgencyTaskCard"))
                {
                    this.View.ParentFormView.ParentFormView.ReturnToParentWindow(EnumStatus.AfterAssignDealFormStatus.showMsg);
                    this.View.ParentFormView.ParentFormView.Close();
                    this.View.ParentFormView.Close();
                    this.View.Close();
                }
                else if (this.View.ParentFormView != null && this.View.ParentFormView.ParentFormView != null && StringUtils.EqualsIgnoreCase(ObjectUtils.GetString(this.View.ParentFormView.ParentFormView.UserParameterKey), "BOS_Html5SmartAgencyTaskCard"))
                {
                    this.View.ParentFormView.ReturnToParentWindow(EnumStatus.AfterAssignDealFormStatus.showMsg);
                    this.View.ParentFormView.Close();
                    this.View.Close();
                }
                else
                {
                    // Otherwise the container moves on to the next approval through its
                    // tbNextApproval menu item.
                    IDynamicFormView caseOutController = AssignApprovalHelper.GetCasePageView(View);//失去焦点的容器，不一定是proc的view
                    if (caseOutController != null)
                    {
                        caseOutController.GetMainMenu().ItemClick("tbNextApproval");
                        View.SendDynamicFormAction(caseOutController);
                    }
                }

            }
            else
            {
                // Stay on the form but lock every handling control, including the disposition and
                // next-handler fields, then refresh the bill page if one is open.
                this.View.GetControl("FBtnWFSubmit").Enabled = false;
                this.View.GetControl("FBtnWFForward").Enabled = false;
                this.View.GetControl("FBtnWFAddsign").Enabled = false;
                this.View.GetControl("FBtnWFPassRound").Enabled = false;
                this.View.GetMainBarItem("tbWFShowDiscuss").Enabled = false;
                this.View.GetControl(CtrlKey_Disposition).Enabled = false;
                this.EnableNextActHandler(false);
                this.View.StyleManager.SetEnabled(CtrlKey_AssignResultGroup, "statueControl", false);
                this.View.ShowMessage(ResManager.LoadKDString("待办任务处理成功！", "002406030017962", SubSystemType.WF), MessageBoxType.Notice);
                //刷新容器，不一定是proc的view
                IDynamicFormView caseOutController = GetBillView();
                if (caseOutController != null)
                {
                    caseOutController.Refresh();
                    View.SendDynamicFormAction(caseOutController);
                }
            }
        }

        /// <summary>
        /// Shows the operation result's custom message form and stores the result in the session
        /// under _OperationResultKey_ for that form to read. For BOS_K3Displayer, closing it runs
        /// IsCloseTab. For any other form, closing it clears the session key and closes this view.
        /// </summary>
        protected void ShowCustomerMessage(IOperationResult result)
        {
            this.View.Session["_OperationResultKey_"] = result;
            //显示微米消息
            DynamicFormShowParameter showParameter = result.CustomMessageFormParameter;
            if (showParameter == null)
            {
                showParameter = new DynamicFormShowParameter();
            }
            showParameter.FormId = result.CustomMessageFormId;
            showParameter.ParentPageId = this.View.PageId;
            if (StringUtils.EqualsIgnoreCase(result.CustomMessageFormId, "BOS_K3Displayer"))
            {
                this.View.ShowK3Displayer(result.CustomMessageModel, (formResult) =>
                {
                    this.IsCloseTab();
                }, "BOS_K3Displayer");
            }
            else
            {
                this.View.ShowForm(showParameter, (formResult) =>
                {
                    this.View.Session["_OperationResultKey_"] = null;
                    this.View.Session.Remove("_OperationResultKey_");
                    this.View.Close();
                });
            }
        }

        /// <summary>
        /// Setting the model value alone does not redraw the field, so UpdateView pushes the new
        /// handler text to the screen.
        /// </summary>
        protected void RefreshNextActHandler(string handler)
        {
            this.View.Model.SetValue(CtrlKey_NextActHandler, handler);
            this.View.UpdateView(CtrlKey_NextActHandler);
        }

        protected EnumStatus.AssignResultApprovalType GetAssignResultType(Activity checkStartActivity = null)
        {
            // Works out the approval type of the currently chosen result, optionally checked
            // against a starting activity.
            return AssignApprovalBaseEditSingle.GetAssignResultType(assignParam.ApprovalItem, this.GetAssignResult(), checkStartActivity);
        }

        /// <summary>
        /// 当前选择的处理结果
        /// </summary>
        protected string GetAssignResult()
        {
            // Returns the value of the result radio group as a string, which is the id matched
            // against approval actions.
            return ObjectUtils.Object2String(View.Model.GetValue(CtrlKey_AssignResultGroup));
        }

        /// <summary>
        /// For an add-sign receiver the next-handler field is always disabled, whatever enable
        /// says.
        /// </summary>
        protected void EnableNextActHandler(bool enable)
        {
            if (assignParam.ReceiverIsAddsign)
            {
                enable = false;
            }
            View.StyleManager.SetEnabled(CtrlKey_NextActHandler, "", enable);
        }

        /// <summary>
        /// Returns the bill page view named in the assignment, or null when no bill page id is set.
        /// </summary>
        protected IDynamicFormView GetBillView()
        {
            if (!ObjectUtils.IsNullOrEmptyOrWhiteSpace(assignParam.BillPageId))
            {
                return View.GetView(assignParam.BillPageId);
            }
            return null;
        }

        /// <summary>
        /// Joins the names of members not yet recorded, comma separated, and records their ids in
        /// the shared dictionary so later calls skip them. Example: with "1" already recorded and
        /// members (1,A),(2,B),(3,""), the result is "B" and "2" is added. Members with an empty
        /// name are not recorded.
        /// </summary>
        protected string DistinctUserMember(Dictionary<string, string> dictUserMemberName, IList<UserMember> listUserMember)
        {
            string nextReceiver = "";
            foreach (UserMember userMember in listUserMember)
            {
                if (!dictUserMemberName.ContainsKey(userMember.Id) && !string.IsNullOrEmpty(userMember.Name))
                {
                    nextReceiver = $"{nextReceiver}{userMember.Name},";
                    dictUserMemberName.Add(userMember.Id, userMember.Id);
                }
            }
            // Drops the trailing comma that the loop leaves after the last name.
            nextReceiver = nextReceiver.TrimEnd(',');
            return nextReceiver;
        }
    }
}

/*
 * Drives a workflow task list. It limits the list query to the signed-in user's tasks in one
 * status, either waiting or completed, and reacts to row double-clicks, toolbar buttons, button
 * cells and microblog icons. From these it opens the matching approval, batch, forward, add-sign,
 * cancel, pass-round or discussion forms. The status is worked out in PrepareFilterParameter and
 * stored in _assignSatus, and the handlers that open forms, RefreshLeftTree and the discussion
 * lookups all reuse it, so they depend on the filter having been prepared first. Most actions
 * first ask AssignmentServiceHelper whether the action is allowed, then show a form whose callback
 * performs or confirms the operation and refreshes the list. The static DoForward, DoAddsign and
 * ShowPassRoundForm overloads accept any IDynamicFormView, so other forms can use them too.
 */
using Kingdee.BOS.Core;
using Kingdee.BOS.Core.Bill;
using Kingdee.BOS.Core.Bill.PlugIn;
using Kingdee.BOS.Core.DynamicForm;
using Kingdee.BOS.Core.DynamicForm.PlugIn.Args;
using Kingdee.BOS.Core.List;
using Kingdee.BOS.Core.List.PlugIn;
using Kingdee.BOS.Core.List.PlugIn.Args;
using Kingdee.BOS.Core.Metadata;
using Kingdee.BOS.JSON;
using Kingdee.BOS.Msg;
using Kingdee.BOS.Orm;
using Kingdee.BOS.Resource;
using Kingdee.BOS.ServiceHelper;
using Kingdee.BOS.ServiceHelper.CollaborativeCloud;
using Kingdee.BOS.Util;
using Kingdee.BOS.Workflow.Assignment;
using Kingdee.BOS.Workflow.Models;
using Kingdee.BOS.Workflow.Models.EnumStatus;
using Kingdee.BOS.Workflow.Models.ServiceArgs;
using Kingdee.BOS.Workflow.Model;
using Kingdee.BOS.Workflow.ServiceHelper;
using System;
using System.Collections.Generic;
using System.Linq;

namespace Kingdee.BOS.Workflow.PlugIns
{
    /// <summary>
    /// 待办任务列表插件类
    /// </summary>
    [HotUpdate]
    public class AssignmentList : AbstractListPlugIn
    {
        /// <summary>
        /// Session key under which GetAssignBatchParameter stores the grouped batch task list, so
        /// the batch approval form can read it from the view session instead of from string custom
        /// parameters.
        /// </summary>
        private const string KEY_SessionBatchAssign = "BatchAssignList";
        /// <summary>
        /// Custom parameter key for the starting position in the batch list;
        /// GetAssignBatchParameter always sets it to "0", the first group.
        /// </summary>
        private const string KEY_SessionBatchIndex = "BatchIndex";
        /// <summary>
        /// 调用审批界面参数传递，资源KEY
        /// </summary>
        public const string KEY_ApprovalAction = "ApprovalAction";
        /// <summary>
        /// 转发任务条目，用来进行转发操作的一个中间参数
        /// </summary>
        private IList<string> _forwardAssignIds;
        /// <summary>
        /// 工作列表类型
        /// 结合少量接口可能变化，从0，1进行转化为待办，已办
        /// </summary>
        private ApprovalItemStatus _assignSatus;
        private OperateResultCollection _resultCol;

        #region IListPlugIn 接口事件...
        /// <summary>
        /// 在取数据之前生成SQLBuilder(在创建表单树形列表前执行)
        /// </summary>
        /// <param name="e"></param>
        public override void PrepareFilterParameter(FilterArgs e)
        {
            // An explicit status parameter takes priority. When there is none and the list stands
            // alone with no parent view, the status comes from the form id. When there is none and
            // the list is embedded, _assignSatus keeps whatever value it already had.
            int? cutomParameterStatus = GetCustomParameterStatus();
            if (!cutomParameterStatus.HasValue && View.ParentFormView == null && View.OpenParameter != null)
            {
                // The task bill form id lists pending tasks; any other form id, such as the
                // archived history list, lists completed ones.
                if (StringUtils.EqualsIgnoreCase(View.OpenParameter.FormId, WFBillConst.AssignmentBill))
                {
                    this._assignSatus = ApprovalItemStatus.Waiting;
                }
                else
                {
                    this._assignSatus = ApprovalItemStatus.Completed;
                }
            }
            else if (cutomParameterStatus.HasValue)
            {
                // GetCustomParameterStatus parsed an enum member name into its integer value, so
                // this cast gives back the same member.
                this._assignSatus = (ApprovalItemStatus)cutomParameterStatus.Value;
            }

            // Pending tasks match status '0' and are ordered by task id. Completed tasks match any
            // status compared as text above '0' and are ordered by completion time.
            string filter = " And FSTATUS = '0' ";
            var orderBy = "FASSIGNID";
            if (this._assignSatus == ApprovalItemStatus.Completed)
            {
                filter = " And FSTATUS > '0' ";
                orderBy = "FCOMPLETEDTIME";
            }
            // Only rows addressed to the current user are listed. For example, user 100 with a
            // pending list gives the filter " FReceiverId =100  And FSTATUS = '0' ".
            e.AppendQueryFilter(string.Format(" FReceiverId ={0} {1} ", this.Context.UserId, filter));

            // Optional object type filter. Single quotes in the value are doubled so that the
            // value stays a single SQL string literal.
            object objObjectTypeId = View.OpenParameter.GetCustomParameter("FilterFObjectTypeId");
            if (objObjectTypeId != null && !string.IsNullOrEmpty(objObjectTypeId.ToString()))
                e.AppendQueryFilter(string.Format(" FObjectTypeId ='{0}' ", objObjectTypeId.ToString().Replace("'", "''")));

            // Both orderings are descending, so the newest tasks come first.
            e.AppendQueryOrderby(string.Format(" {0} Desc ", orderBy));
        }

        /// <summary>
        /// 获取自定义参数
        /// </summary>
        /// <returns></returns>
        private int? GetCustomParameterStatus()
        {
            // When there are no open parameters this returns 0 rather than null, so the caller
            // takes the explicit-status branch and casts 0 to the enum.
            int status = 0;
            if (this.View.OpenParameter == null) return status;

            // A "Status" parameter holds an enum member name, such as the "Completed" text that
            // OpenBackupView passes. Enum.Parse turns the name into the member and throws on an
            // unknown name.
            var paramStatus = ObjectUtils.Object2String(this.View.OpenParameter.GetCustomParameter("Status"));
            // 是否是工作台点击快捷入口传递过来参数
            if (!ObjectUtils.IsNullOrEmptyOrWhiteSpace(paramStatus))
                return (int)Enum.Parse(typeof(ApprovalItemStatus), paramStatus);

            // 下面的主要是兼容2021R1以前版本的
            var customParams = ObjectUtils.Object2String(this.View.OpenParameter.GetCustomParameter("formShowParameter"));
            // Fallback format: the parameters arrive as JSON under "formShowParameter", with the
            // status nested at StartAppArgs.CustomArgs.Status. If any level is missing, the method
            // returns null.
            if (ObjectUtils.IsNullOrEmptyOrWhiteSpace(customParams)) return default(int?);

            JSONObject params1 = JSONObject.Parse(customParams);
            if (!params1.ContainsKey("StartAppArgs")) return default(int?);
            var startAppArgs = params1["StartAppArgs"] as JSONObject;
            if (startAppArgs == null) return default(int?);
            if (!startAppArgs.ContainsKey("CustomArgs")) return default(int?);
            // CustomArgs is itself stored as a JSON string, so it is converted to text and parsed
            // a second time.
            var customArgs = JSONObject.Parse(ObjectUtils.Object2String(startAppArgs["CustomArgs"]));
            if (customArgs == null) return default(int?);

            // The empty-string default lets a missing key fall through to the null result, just
            // like a blank value.
            if (customArgs.TryGetValue("Status", string.Empty, out paramStatus) && !ObjectUtils.IsNullOrEmptyOrWhiteSpace(paramStatus))
                return (int)Enum.Parse(typeof(ApprovalItemStatus), paramStatus);

            return default(int?);
        }

        /// <summary>
        /// 双击行事件
        /// </summary>
        /// <param name="e"></param>
        public override void ListRowDoubleClick(ListRowDoubleClickArgs e)
        {
            // The base handling runs first. If there is no current row the method returns early
            // and the default double-click action is left uncancelled.
            base.ListRowDoubleClick(e);
            if (ListView.CurrentSelectedRowInfo == null)
            {
                return;
            }

            string assignId = GetSelectedAssignId();
            // A null result means the user may process the task; a non-null result carries the
            // reason for refusal.
            OperateResult operateResult = AssignmentServiceHelper.IsAllowProecss(
                Context, Context.UserId, assignId, false);

            //如果允许处理
            if (operateResult is null)
            {
                DynamicFormShowParameter showParameter = this.GetAssignFormParameter(assignId, this._assignSatus, OperationStatus.EDIT);
                // Opens the task in edit mode and refreshes the list when that form closes, so
                // tasks that were processed there drop out of the pending list.
                AssignmentListShowForm(showParameter, res => View.Refresh());
            }
            //不允许处理，不同页面给出提示效果不同
            else
            {
                // On the task bill list a refusal is shown as a warning. On any other list the
                // task is opened read-only instead.
                if (StringUtils.EqualsIgnoreCase(ViewUtils.GetFormId(View), WFBillConst.AssignmentBill))
                {
                    View.ShowWarnningMessage(operateResult.Message);
                }
                else
                {
                    ViewAssignment(assignId, this._assignSatus);
                }
            }

            // Cancels the framework's default double-click action, because a form or message has
            // already been shown.
            e.Cancel = true;
        }

        /// <summary>
        /// 创建列之前，设置微博列的可见性
        /// </summary>
        /// <param name="Args"></param>
        public override void ListCreateColumns(ListCreateColumnsEventArgs Args)
        {
            // Only the FIsSupportWB column is changed; every other column passes through
            // untouched.
            foreach (JSONObject colInfo in Args.Columns)
            {
                object dataIndexObj;
                if (colInfo.TryGetValue("dataIndex", out dataIndexObj))
                {
                    string columnName = (string)dataIndexObj;
                    if (!StringUtils.EqualsIgnoreCase(columnName, "FIsSupportWB"))
                    {
                        continue;
                    }

                    // Without a microblog network id the column is hidden. Otherwise it becomes a
                    // 16-pixel icon column with no header text, rendered by the microblog display
                    // control both as cell and as editor.
                    if (String.IsNullOrWhiteSpace(Context.WeiboAuthInfo.NetWorkID))
                    {
                        colInfo["visible"] = false;
                    }
                    else
                    {
                        colInfo["xtype"] = "kdmicroblog";
                        colInfo["width"] = 16;
                        colInfo["header"] = "";
                        JSONObject editor = new JSONObject();
                        editor.Add("xColDspCtrlType", "kdmicroblog");
                        colInfo["editor"] = editor;
                    }
                }
            }
        }

        /// <summary>
        /// 点击微博图标，打开协同云的协作空间
        /// </summary>
        /// <param name="e"></param>
        public override void FireMicroBlogClick(FMicroBlogClickArgs e)
        {
            // Maps the clicked row to its task, then to the task's process instance and version;
            // the version id is the target the microblog URL is built for.
            string assignId = GetSelectedAssignId(e.Row);
            string procInstId, versionId;
            AssignmentServiceHelper.GetProcInstIdAndVersionId(this.View.Context, assignId, out procInstId, out versionId);

            // An empty URL means the account is not bound. A warning has already been shown, and
            // e.Url is left unset.
            string url = GetMicroBlogUrl(versionId);
            if (string.IsNullOrWhiteSpace(url))
            {
                return;
            }

            e.Url = url;
        }

        private string GetMicroBlogUrl(string targetId)
        {
            // A null or blank token counts as an unbound account: the method shows a warning and
            // returns an empty string, which FireMicroBlogClick checks for.
            if (this.View.Context.WeiboAuthInfo.TokenKey == null || String.IsNullOrEmpty(this.View.Context.WeiboAuthInfo.TokenKey.Trim()))
            {
                View.ShowWarnningMessage(CollaborativeCloudServiceHelper.AdaptCollaborativeCloud(base.Context, ResManager.LoadKDString("您的帐号未与云之家帐号进行绑定。", "002011030023085", SubSystemType.CORE)));
                return "";
            }

            var helper = new Kingdee.BOS.Core.Weibo.KDWeiboServiceUtils();
            KDOAuthInfo auth_Info = this.Context.WeiboAuthInfo;
            // The login URL is built from the auth info of the current context and the target id
            // passed in.
            var url = helper.GetWebloginUrl(this.Context, auth_Info, targetId);
            return url;
        }

        /// <summary>
        /// 菜单事件
        /// </summary>
        /// <param name="e"></param>
        public override void BarItemClick(BarItemClickEventArgs e)
        {
            base.BarItemClick(e);

            // Viewing the backup list needs no selected row, so it is handled before the selection
            // check.
            if (StringUtils.EqualsIgnoreCase(e.BarItemKey, "TBVIEWBACKUP"))
            {
                //查看备份
                OpenBackupView();
                return;
            }

            var selRows = (IListView)View;
            if (selRows.CurrentSelectedRowInfo == null)
            {
                return;
            }

            //任务Id集合
            IList<string> assignIds = new List<string>();
            // Collects the primary keys of all selected rows for multi-row actions. Single-row
            // actions use the current row returned by GetSelectedAssignId.
            selRows.SelectedRowsInfo.ToList().ForEach(t => assignIds.Add(t.PrimaryKeyValue));
            //主要用于单个处理
            string assignId = this.GetSelectedAssignId();
            if (assignIds.Count > 0)
            {
                // Upper-casing makes the key match case-insensitive. Keys not listed here fall
                // through and do nothing.
                switch (e.BarItemKey.ToUpper())
                {
                    //查阅单据
                    case "TBVIEW":
                        // Viewing and dealing both use the status decided when the filter was
                        // prepared.
                        this.ViewAssignment(assignId, _assignSatus);
                        break;
                    //处理单据
                    case "TBDEAL":
                        this.DealAssignment(assignId, _assignSatus);
                        break;
                    //批量处理
                    case "TBDEALBATCH":
                        this.DealAssignBatch(assignIds);
                        break;
                    //加签
                    case "TBADDSIGN":
                        this.DoAddsign(assignId);
                        break;
                    //转发任务
                    case "TBFORWARD":
                        this.DoForward(assignIds);
                        break;
                    //解锁
                    case "TBUNLOCK":
                        this.UnlockAssignment(assignIds);
                        break;
                    //标记已读
                    case "TBREADED":
                        this.SetReadStatus(assignIds, ReadStatus.READ);
                        break;
                    //标记未读
                    case "TBUNREAD":
                        this.SetReadStatus(assignIds, ReadStatus.UNREAD);
                        break;
                    //查看流程图
                    case "TBVIEWPROCESS":
                        this.ShowProcess(assignId);
                        break;
                    // Opens the current user's own approval history item for the current task.
                    case "TBVIEWAPPROVAL":
                        this.ShowApprovalDetail(assignId);
                        break;
                    //取消任务
                    case "TBCANCELASSIGN":
                        // Cancelling works on every selected task, passed as an array.
                        this.CancelAssign(assignIds.ToArray());
                        break;
                    case "TBPASSROUND":
                        this.ShowPassRoundForm(assignId);
                        break;
                    case "TBPASSROUNDLIST":
                        this.ShowPassRoundList(assignId);
                        break;
                    case "TBWFSHOWDISCUSS":
                        // Looks up the process instance of the current task under the list's
                        // status and opens its discussion list.
                        DynamicFormShowParameter showDiscussList = WorkflowPlugInHelper.GetShowParameterDiscussList(this.View, AssignmentServiceHelper.GetPrcInstByAssignId(this.Context, assignId, _assignSatus));
                        this.View.ShowForm(showDiscussList);
                        break;
                }
            }
        }

        /// <summary>
        /// 数据绑定完成后事件
        /// </summary>
        /// <param name="e"></param>
        public override void AfterBindData(EventArgs e)
        {
            // Docks the discussion button on the right of the menu bar.
            WorkflowPlugInHelper.SetMenuDockRight(this.View, "tbWFShowDiscuss");
            // Merging of bill headers is turned off both in the model parameter data and in the
            // open parameter before base binding runs. After that, the left tree counts are
            // refreshed.
            this.View.Model.ParameterData["FMegerHeader"] = false;
            //屏蔽清单单据头合并，单据头不能根据报表列过滤变动
            ((ListOpenParameter)View.OpenParameter).AllowMergeBillHeader = false;
            //调用基类实现
            base.AfterBindData(e);
            //调用动态表单核心接口：刷新树形控件内容
            RefreshLeftTree();
        }
        #endregion

        #region 公共方法...
        /// <summary>
        /// 获取选择的待办任务Id
        /// </summary>
        /// <param name="rowKey"></param>
        /// <returns></returns>
        protected virtual string GetSelectedAssignId(int rowKey = -1)
        {
            // With the default -1 the current row supplies the key. Otherwise the row on the
            // current page with that row key is used, and First throws if no row matches.
            string assignId = string.Empty;
            if (rowKey == -1)
            {
                assignId = ListView.CurrentSelectedRowInfo.PrimaryKeyValue;
            }
            else
            {
                assignId = ListView.CurrentPageRowsInfo.First(t => t.RowKey == rowKey).PrimaryKeyValue;
            }
            return assignId;
        }

        /// <summary>
        /// 查看任务方法
        /// 改为直接调用工作流的接口
        /// </summary>
        /// <param name="assignId"></param>
        /// <param name="approvalItemStatus"></param>
        protected virtual void ViewAssignment(string assignId, ApprovalItemStatus approvalItemStatus)
        {
            // VIEW mode makes GetAssignFormParameter pick a read-only form based on the process
            // type.
            DynamicFormShowParameter showParameter = this.GetAssignFormParameter(assignId, approvalItemStatus, OperationStatus.VIEW);
            AssignmentListShowForm(showParameter);
        }

        /// <summary>
        /// Deals with the task under the status this list was opened with.
        /// </summary>
        protected void DealAssignment(string assignId)
        {
            // Convenience overload that uses the status this list was opened with.
            DealAssignment(assignId, _assignSatus);
        }

        /// <summary>
        /// 处理任务方法
        /// </summary>
        /// <param name="assignId"></param>
        /// <param name="approvalItemStatus"></param>
        protected virtual void DealAssignment(string assignId, ApprovalItemStatus approvalItemStatus)
        {
            // Same permission check as the double-click path. On refusal, an error is shown and
            // the list is refreshed so that stale rows update.
            OperateResult operateResult = AssignmentServiceHelper.IsAllowProecss(
                Context, Context.UserId, assignId, false);

            //如果允许处理
            if (operateResult is null)
            {
                DynamicFormShowParameter showParameter = this.GetAssignFormParameter(assignId, approvalItemStatus, OperationStatus.EDIT);
                AssignmentListShowForm(showParameter);
            }
            //不允许处理
            else
            {
                // The caption joins a localized title with the service message, for example "title
                // : reason", and the message also serves as the body.
                string caption = ResManager.LoadKDString("待办任务处理失败", "002406030017299", SubSystemType.CORE);
                caption = caption + " : " + operateResult.Message;
                View.ShowErrMessage(operateResult.Message, caption);
                View.Refresh();
            }
        }

        /// <summary>
        /// 打开待办任务单据
        /// </summary>
        /// <param name="showParam">标准展现参数</param>
        /// <param name="action"></param>
        protected virtual void AssignmentListShowForm(DynamicFormShowParameter showParam, Action<FormResult> action = null)
        {
            //如果主动调用了powerview，不强制弹出窗口，而是使用当前窗口
            if (!StringUtils.EqualsIgnoreCase(ViewUtils.GetFormId(View), "WF_AssignmentBillEndHis"))
            {
                // Except on the archived history list, forms open inside the container when this
                // list is not nested two view levels deep. Otherwise the show type the caller set
                // is kept.
                if (View.ParentFormView == null || View.ParentFormView.ParentFormView == null)
                {
                    showParam.OpenStyle.ShowType = ShowType.InContainer;
                }
            }
            // The close callback is passed only when one was given.
            if (action == null)
            {
                View.ShowForm(showParam);
            }
            else
            {
                View.ShowForm(showParam, action);
            }
        }

        /// <summary>
        /// 批量处理待办任务
        /// </summary>
        /// <param name="assignIds"></param>
        protected virtual void DealAssignBatch(IList<string> assignIds)
        {
            //过滤批量处理的
            assignIds = AssignmentServiceHelper.GetBatchDealAssigns(Context, assignIds);
            // The first server call keeps only the tasks that allow batch processing. If none
            // remain, an error asks the user to process the tasks one by one.
            if (assignIds == null || assignIds.Count <= 0)
            {
                View.ShowErrMessage(ResManager.LoadKDString("所选待办任务均不允许批量处理，请逐条任务进行详细处理。", "002406000004395", SubSystemType.CORE), "");
                return;
            }

            // The second call groups the remaining tasks for the current user. An empty result
            // means their state changed in the meantime, so the list is also refreshed.
            GetBatchAssignIdsResult result = AssignmentServiceHelper
                .GetBatchAssignIds(Context, Context.UserId, assignIds);

            if (result == null || result.BatchAssignList.Count == 0)
            {
                View.ShowErrMessage(ResManager.LoadKDString("所选待办任务状态已经更新，不允许处理",
                    "002406030017305", SubSystemType.CORE),
                    ResManager.LoadKDString("待办任务批量处理失败", "002406030017308", SubSystemType.CORE));
                View.Refresh();
                return;
            }

            // The batch data goes to the form through the session. The list refreshes when the
            // batch form closes.
            DynamicFormShowParameter showParameter
                = this.GetAssignBatchParameter(result.BatchAssignList);
            AssignmentListShowForm(showParameter, res => View.Refresh());
            // A system setting decides whether the selection is cleared after the batch form
            // opens.
            bool flag = MessageServiceHelper.GetIsClearSelectedRow(Context);
            if (flag)
            {
                ListView.SelectedRowsInfo.Clear();
            }
        }

        /// <summary>
        /// 转发任务
        /// </summary>
        /// <param name="assignIds"></param>
        protected virtual void DoForward(IList<string> assignIds)
        {
            DoForward(View, assignIds, null);
        }

        /// <summary>
        /// 转发任务
        /// </summary>
        /// <param name="view"></param>
        /// <param name="assignIds"></param>
        /// <param name="callBackSeccess">转发成功后调用</param>
        public static void DoForward(IDynamicFormView view, IList<string> assignIds, Action<OperateResultCollection> callBackSeccess)
        {
            // resultCol holds one entry for each task that cannot be forwarded. If there are as
            // many entries as selected tasks, nothing is forwarded and only the failures are
            // shown. For example, 3 selected tasks with 3 refusals stop here, while 3 with 1
            // refusal go on with the other 2.
            OperateResultCollection resultCol = AssignmentServiceHelper.IsAllowForward(view.Context, view.Context.UserId, assignIds);
            if (resultCol.Count == assignIds.Count)
            {
                WorkflowPlugInHelper.ShowOperateResultCollection(view, resultCol,
                    ResManager.LoadKDString("待办任务转发失败", "002406030017311", SubSystemType.CORE));

                return;
            }

            foreach (var msg in resultCol)
            {
                // Refused tasks are removed from the list passed in, so the caller's list object
                // is changed as well.
                assignIds.Remove(msg.PKValue.ToString());
            }

            var showParams = new DynamicFormShowParameter() { FormId = WFDynamicFormConst.AssignmentForwardForm };
            // forwardAssignIds refers to the same filtered list and is captured for the close
            // callback.
            var forwardAssignIds = assignIds;

            //如果当前是工作台展现的，不再弹窗，而是内嵌
            if (view.ParentFormView == null || view.ParentFormView.ParentFormView == null)
            {
                showParams.OpenStyle.ShowType = ShowType.InContainer;
            }

            // The remaining ids reach the forward form as one comma-separated string.
            showParams.CustomParams["assignIds"] = string.Join(",", assignIds);

            view.ShowForm(showParams, result =>
            {
                // The forward form returns a list of receiver, reason, email flag, SMS flag and
                // sendXunTong flag. Any other return value, or fewer than five items, ends the
                // callback.
                if (result.ReturnData is List<object>)
                {
                    //0：选择的人， 1：转发的理由,2:是否发邮件，3:是否发短信，4：是否发云之家消息
                    List<object> retData = (List<object>)result.ReturnData;
                    if (retData == null || retData.Count <= 4)
                        return;

                    string reason = retData[1].ToString();
                    // Only a single receiver id is handled here. A returned List<long> of
                    // receivers leads to no action.
                    if (!(retData[0] is List<long>))
                    {
                        long forwardUserId = Convert.ToInt64(retData[0]);
                        // 转发人的主键Id为0视为用户取消操作
                        if (forwardUserId == view.Context.UserId)
                        {
                            view.ShowMessage(ResManager.LoadKDString("无需转发任务给自己!", "002406030017323", SubSystemType.CORE));
                            return;
                        }

                        // 执行具体的数据库操作
                        if (forwardUserId != 0)
                        {
                            // The three notification flags reach the service as variables of the
                            // operate option.
                            var option = OperateOption.Create();
                            option.SetVariableValue("sendEmail", retData[2]);
                            option.SetVariableValue("sendSMS", retData[3]);
                            option.SetVariableValue("sendXunTong", retData[4]);
                            OperateResultCollection results = AssignmentServiceHelper.ForwardAssignment(
                                view.Context, forwardAssignIds, view.Context.UserId, forwardUserId, reason, option);

                            // exec becomes true as soon as any result succeeds. The new results
                            // are added to the earlier refusals, so one dialog shows both.
                            bool exec = false;
                            foreach (var content in results)
                            {
                                resultCol.Add(content);
                                if (!exec)
                                {
                                    exec = content.SuccessStatus;
                                }
                            }

                            WorkflowPlugInHelper.ShowOperateResultCollection(view, resultCol,
                                ResManager.LoadKDString("待办任务转发失败", "002406030017311", SubSystemType.CORE));
                            //刷新当前列表
                            if (exec)
                            {
                                // After at least one success, the caller's callback receives the
                                // combined results. Without a callback the view refreshes instead.
                                if (callBackSeccess != null)
                                {
                                    callBackSeccess(resultCol);
                                }
                                else
                                {
                                    view.Refresh();
                                }
                            }
                        }
                    }
                }
            });
        }

        /// <summary>
        /// 解锁任务
        /// </summary>
        /// <param name="assignIds"></param>
        protected virtual void UnlockAssignment(IList<string> assignIds)
        {
            // All selected tasks are unlocked in one call. Failures are shown, and the list is
            // refreshed whatever the outcome.
            OperateResultCollection resultCol = AssignmentServiceHelper
                .UnlockAssignment(Context, Context.UserId, assignIds);

            WorkflowPlugInHelper.ShowOperateResultCollection(View, resultCol,
                ResManager.LoadKDString("待办任务解锁失败", "002406030017314", SubSystemType.CORE));

            View.Refresh();
        }

        /// <summary>
        /// 设置阅读状态
        /// </summary>
        /// <param name="assignIds"></param>
        /// <param name="readStatus"></param>
        protected virtual void SetReadStatus(IList<string> assignIds, ReadStatus readStatus)
        {
            // Sets the read status for the current user on all selected tasks, then refreshes the
            // list to show the new state.
            AssignmentServiceHelper.SetApprovalItemReadStatus(this.Context, readStatus, Context.UserId, assignIds.ToArray());
            View.Refresh();
        }

        /// <summary>
        /// 查看流程图方法
        /// 改为直接调用工作流的接口
        /// </summary>
        /// <param name="assignId"></param>
        protected virtual void ShowProcess(string assignId)
        {
            string assignUserId, versonId;
            // The chart is opened from the version id returned together with the process instance,
            // in a new main tab.
            AssignmentServiceHelper.GetProcInstIdAndVersionId(this.View.Context, assignId, out assignUserId, out versonId);
            WorkflowPlugInHelper.ShowWorkflowChartFormByProcInstId(View, versonId,
                ShowType.MainNewTabPage);
        }

        /// <summary>
        /// 显示审批历史
        /// </summary>
        /// <param name="assignId"></param>
        protected virtual void ShowApprovalDetail(string assignId)
        {
            //读取本人的审批历史记录
            var approvalItemId = AssignmentServiceHelper.GetReceiverItemIDByAssignID(this.View.Context, assignId);
            string formId;
            // The pending task bill list opens the task view form; every other list opens the
            // history view form.
            if (StringUtils.EqualsIgnoreCase(ListView.BillBusinessInfo.GetForm().Id, "WF_AssignmentBill"))
            {
                formId = WFBillConst.AssignmentView;
            }
            else
            {
                formId = WFBillConst.AssignmentHisView;
            }
            // If the current user has no approval item for this task, nothing is shown.
            if (string.IsNullOrWhiteSpace(approvalItemId))
            {
                return;
            }

            // Opened read-only inside the container, with the approval item as primary key and the
            // task id passed along as well.
            BillShowParameter form = new BillShowParameter();
            form.FormId = formId;
            form.PKey = approvalItemId;
            form.Status = OperationStatus.VIEW;
            form.OpenStyle.ShowType = ShowType.InContainer;
            form.CustomParams.Add("AssignId", assignId);
            AssignmentListShowForm(form);
        }

        /// <summary>
        /// 取消任务
        /// </summary>
        /// <param name="assignIds"></param>
        protected virtual void CancelAssign(string[] assignIds)
        {
            List<GetCancelAssignsArgs> allArgs = new List<GetCancelAssignsArgs>();
            // Each selected task gets its own args object, which the service fills in place with
            // the process instances whose tasks can be cancelled, plus a message.
            allArgs = assignIds.Select(assignId =>
            {
                GetCancelAssignsArgs args = new GetCancelAssignsArgs();
                args.GetByAssign(assignId);
                AssignmentServiceHelper.GetCancelAssigns(this.View.Context, args);
                return args;
            }).ToList();

            // An error is shown only when no task has anything cancellable. It uses the first
            // task's message, or default text when that message is blank.
            if (allArgs.All(r => r.ProcInstCanCancelAssigns.Count == 0))
            {
                string message = allArgs.Select(r => r.Message).FirstOrDefault();
                if (string.IsNullOrWhiteSpace(message))
                {
                    message = ResManager.LoadKDString("他人已经处理流程，不允许撤销！"
                        , "002406030017320", SubSystemType.CORE);
                }
                View.ShowErrMessage(message);
                return;
            }

            DynamicFormShowParameter formShowParam = new DynamicFormShowParameter();
            formShowParam.FormId = "WF_CancelAssign";
            formShowParam.ParentPageId = this.View.PageId;
            //因为作业的Session是给系统的老框架用的，可能存在跨线程的序列化问题，这里改成字典形式
            View.Session["ProcInstWaitCancels"] = allArgs;
            // Null return data means nothing was cancelled. Otherwise the list refreshes.
            AssignmentListShowForm(formShowParam, res =>
            {
                //如果是取消成功则刷新
                if (res.ReturnData == null)
                {
                    return;
                }
                ListView.Refresh();

            });
        }
        /// <summary>
        /// 对审批历史表体点击事件，可以打开传阅记录
        /// </summary>
        /// <param name="assignId"></param>
        /// <remarks>
        /// 调用方：
        /// 1、ApprovalListEdit的待办列表，选择菜单“流程审批状态->传阅任务”（先忽略ApprovalAssignHandl页面）
        /// 2、ApprovalResult，点击审批进度中的传阅记录DisplayControl，AssignStatus中AssignId不为空，且类别为传阅
        /// 3、PageDynamicFormPlugIn，点击审批进度中的传阅记录DisplayControl，AssignStatus中AssignId不为空，且类别为传阅
        /// </remarks>
        public void ShowPassRoundForm(string assignId)
        {
            // Delegates to the static overload with this list's view.
            ShowPassRoundForm(View, assignId);
        }

        /// <summary>
        /// 显示传阅窗口
        /// </summary>
        /// <param name="view"></param>
        /// <param name="assignId"></param>
        public static void ShowPassRoundForm(IDynamicFormView view, string assignId)
        {
            //如果不允许传阅，则提示
            ApprovalAssign approvalAssign = AssignmentServiceHelper.GetApprovalAssignByAssignId(view.Context, assignId);
            // A missing approval assign and a task that does not allow pass-round are each
            // reported with a message. Only after both checks pass does the start pass-round form
            // open with the task id.
            if (approvalAssign is null)
            {
                string messageNotFind = ResManager.LoadKDString("未找到审批策略！", "002406030031666", SubSystemType.CORE);
                view.ShowMessage(messageNotFind);
                return;
            }

            if (!approvalAssign.IsAllowPassRound)
            {
                string errMsg = ResManager.LoadKDString("所选任务不允许传阅！", "002406030026739", SubSystemType.CORE);
                view.ShowMessage(errMsg);
                return;
            }

            DynamicFormShowParameter showForm = new DynamicFormShowParameter();
            showForm.FormId = "WF_StartPassRound";
            showForm.ParentPageId = view.PageId;
            showForm.CustomParams.Add("assignid", assignId);
            view.ShowForm(showForm);
        }

        /// <summary>
        /// Makes the same two checks as ShowPassRoundForm, then opens the pass-round record list
        /// for the task instead of the start form.
        /// </summary>
        public void ShowPassRoundList(string assignId)
        {
            ApprovalAssign approvalAssign = AssignmentServiceHelper.GetApprovalAssignByAssignId(this.Context, assignId);
            // As in ShowPassRoundForm, a missing approval assign is reported before the
            // IsAllowPassRound check.
            if (approvalAssign is null)
            {
                string messageNotFind = ResManager.LoadKDString("未找到审批策略！", "002406030031666", SubSystemType.CORE);
                this.View.ShowMessage(messageNotFind);
                return;
            }

            if (!approvalAssign.IsAllowPassRound)
            {
                string errMsg = ResManager.LoadKDString("所选任务不允许传阅！", "002406030026739", SubSystemType.CORE);
                this.View.ShowMessage(errMsg);
                return;
            }

            // The record list is parented to this view and receives the task id under the
            // lower-case "assignid" key, as the start form does.
            DynamicFormShowParameter showForm = new DynamicFormShowParameter();
            showForm.FormId = "WF_PassRoundRecords";
            showForm.ParentPageId = this.View.PageId;
            showForm.CustomParams.Add("assignid", assignId);
            this.View.ShowForm(showForm);
        }
        #endregion

        #region 私有方法

        /// <summary>
        /// 显示归档列表
        /// </summary>
        private void OpenBackupView()
        {
            // Opens the archived task list in a new main tab under the console page, giving each
            // opening a new page id.
            ListShowParameter showParam = new ListShowParameter();
            showParam.Context = this.Context;
            showParam.PageId = Guid.NewGuid().ToString();
            showParam.FormId = WFBillConst.AssignmentBillEndHis;
            showParam.ParentPageId = this.View.Context.ConsolePageId;
            showParam.OpenStyle.TagetKey = "FMainTab";
            showParam.OpenStyle.ShowType = ShowType.MainNewTabPage;
            // Passes the Completed member by name; GetCustomParameterStatus in the opened list
            // parses it back into the status.
            showParam.CustomParams.Add("Status", ApprovalItemStatus.Completed.ToString());
            this.View.ShowForm(showParam);
        }

        /// <summary>
        /// 转向审批界面参数
        /// </summary>
        /// <param name="assignId"></param>
        /// <param name="approvalItemStatus"></param>
        /// <param name="billEditStatus"></param>
        /// <returns></returns>
        private DynamicFormShowParameter GetAssignFormParameter(string assignId, ApprovalItemStatus approvalItemStatus, OperationStatus billEditStatus)
        {
            // Every result opens in a new main tab. The form id depends on client type, mode and
            // process type.
            DynamicFormShowParameter formShowParam = new DynamicFormShowParameter();
            formShowParam.OpenStyle.ShowType = ShowType.MainNewTabPage;
            // On mobile clients with the FIsNewApprovalProcess system parameter on, the new H5
            // process form is used in any mode. Object2Bool with a false default treats a missing
            // parameter as off.
            if (this.Context.ClientType == ClientType.Mobile
                && ObjectUtils.Object2Bool(SystemParameterServiceHelper.GetParamter(Context, 0, 0, "WF_SystemParameter", "FIsNewApprovalProcess", 0), false))
            {
                formShowParam.FormId = "WF_AssignApprovalProcessH5";
            }
            else if (billEditStatus == OperationStatus.VIEW)
            {
                //处理审批链聚合
                var  processType = AssignmentServiceHelper.GetProcessTypeByAssginId(Context, assignId);

                // In view mode, approval-flow tasks use the approval-flow handling forms and other
                // tasks use the workflow approval forms. For example, a desktop client viewing an
                // approval-flow task gets "AP_ApprovalAssignHandle".
                if (Context.ClientType == ClientType.Mobile)
                {
                    formShowParam.FormId = processType == ProcessType.Approvalflow ? "AP_ApprovalAssignHandleH5" : "WF_AssignmentApprovalH5";
                }
                else
                {
                    formShowParam.FormId = processType == ProcessType.Approvalflow ? "AP_ApprovalAssignHandle" : WFDynamicFormConst.AssignmentApprovalForm;
                }
            }
            else
            {
                // Edit mode uses the processing form, in its H5 variant on mobile clients.
                formShowParam.FormId = Context.ClientType == ClientType.Mobile ? "WF_ApprovalProcessH5" : "WF_ApprovalProcess";
            }
            // Mode, task id and status are passed as strings; the status is given under both
            // "Status" and "AssignStatus".
            formShowParam.CustomParams.Add("OperationStatus", billEditStatus.ToString());
            formShowParam.CustomParams.Add("AssignId", assignId);
            //为审批单提供查询的Key
            formShowParam.CustomParams.Add("Status", approvalItemStatus.ToString());
            formShowParam.CustomParams.Add("AssignStatus", approvalItemStatus.ToString());
            return formShowParam;
        }

        /// <summary>
        /// 转向批量审批参数
        /// </summary>
        /// <param name="batchAssignList"></param>
        /// <returns></returns>
        private DynamicFormShowParameter GetAssignBatchParameter(List<BatchAssign> batchAssignList)
        {
            // The form is chosen from the first task of the first group only, so the list must not
            // be empty; DealAssignBatch checks that before calling.
            var formShowParam = new DynamicFormShowParameter();
            //判断是否有审批链
            if (batchAssignList[0].Assigns[0].ProcessType == (int)ProcessType.Approvalflow)
            {
                formShowParam.FormId = "AF_ApprovalAssignBatchDeal";
            }
            else
            {
                formShowParam.FormId = WFDynamicFormConst.AssignmentApprovalBatchForm;
            }

            formShowParam.OpenStyle.ShowType = ShowType.MainNewTabPage;
            // The groups are stored in the view session; batch index "0" makes the form start at
            // the first group.
            View.Session[KEY_SessionBatchAssign] = batchAssignList;
            formShowParam.CustomParams.Add(KEY_SessionBatchIndex, "0");
            return formShowParam;
        }

        /// <summary>
        /// 刷新树，先替换掉，左侧树形控件的数量进行刷新
        /// </summary>
        private void RefreshLeftTree()
        {
            // Runs only when the list is hosted in a parent view, whose tree shows the task
            // counts.
            if (View.ParentFormView != null)
            {
                IDynamicFormView host = View.ParentFormView;
                bool group = false;
                // The optional grouping flag is read from the host session; when it is missing or
                // not a bool, grouping is off.
                if (host.Session.ContainsKey("isGroupByBillType"))
                {
                    if (host.Session["isGroupByBillType"] is bool)
                    {
                        group = (bool)host.Session["isGroupByBillType"];
                    }
                }
                // Completed lists refresh the tree with RefreshLeftTree12 and all other lists with
                // RefreshLeftTree11. The resulting actions are then sent to the host view.
                if (this._assignSatus == ApprovalItemStatus.Completed)
                {
                    Worklist.WorkListInfo.RefreshLeftTree12(host.Context, host, "FTreeView", group);
                }
                else
                {
                    Worklist.WorkListInfo.RefreshLeftTree11(host.Context, host, "FTreeView", group);
                }

                View.SendDynamicFormAction(host);
            }
        }

        /// <summary>
        /// 执行加签方法，报表使用，列表直接用自动化的菜单名称
        /// </summary>
        public void DoAddsign(string assignId)
        {
            // No callback is passed, so the static method carries out the add-sign itself.
            DoAddsign(View, assignId, null);
        }

        /// <summary>
        /// 执行加签方法，报表使用，列表直接用自动化的菜单名称
        /// </summary>
        public static void DoAddsign(IDynamicFormView view, string assignId, Action<AddsignContext> actionAddsign, string approvalAction = null)
        {
            // Any refusal at all stops the add-sign, unlike forwarding, which goes on with the
            // tasks that are allowed.
            OperateResultCollection resultCol = AssignmentServiceHelper
                .CheckCannotAddsign(view.Context, view.Context.UserId, assignId, null);

            if (resultCol.Count > 0)
            {
                WorkflowPlugInHelper.ShowOperateResultCollection(view, resultCol,
                    ResManager.LoadKDString("待办任务加签失败", "002406000002873", SubSystemType.CORE));
                return;
            }

            var showParams = new DynamicFormShowParameter();
            // The approval action is passed even when it is null.
            showParams.CustomParams.Add(KEY_ApprovalAction, approvalAction);
            showParams.FormId = WFDynamicFormConst.AssignmentAddsignForm;
            // Same nesting rule as AssignmentListShowForm: the form opens in the container unless
            // the view is nested two levels deep.
            if (view.ParentFormView == null || view.ParentFormView.ParentFormView == null)
            {
                showParams.OpenStyle.ShowType = ShowType.InContainer;
            }

            // The single id is still passed under "assignIds", in the same comma-joined form the
            // forward form receives.
            showParams.CustomParams["assignIds"] = string.Join(",", new[] { assignId });
            view.ShowForm(showParams, addsignWindowResult =>
            {
                // The add-sign form returns a list of receiver id list, reason and add-sign type.
                // A null receiver list leads to no action.
                if (addsignWindowResult.ReturnData is List<object>)
                {
                    //0：人员主键，1：转发的理由 2:类型 3是否抄送
                    List<object> retData = (List<object>)addsignWindowResult.ReturnData;
                    List<long> addSignReceiverIds = retData[0] as List<long>;
                    string reason = retData[1].ToString();
                    AddsignType addsignType = (AddsignType)Convert.ToInt32(retData[2]);
                    if (addSignReceiverIds != null)
                    {
                        // Adding oneself as a receiver is rejected with a message before anything
                        // is done.
                        if (addSignReceiverIds.Any(i => i == view.Context.UserId))
                        {
                            view.ShowMessage(ResManager.LoadKDString("无需给自己加签任务！", "002406000002874", SubSystemType.CORE));
                            return;
                        }

                        // With a callback, the caller receives the collected details and performs
                        // the add-sign itself; otherwise the service is called here.
                        if (actionAddsign != null)
                        {
                            var addsignContext = new AddsignContext
                            {
                                AssignId = assignId,
                                AddReceiverList = addSignReceiverIds,
                                Disposition = reason,
                                AddsignType = addsignType
                            };
                            actionAddsign(addsignContext);
                        }
                        else
                        {
                            OperateResultCollection results = AssignmentServiceHelper
                                .AddsignAssignment(view.Context, assignId, addSignReceiverIds, addsignType, reason);

                            WorkflowPlugInHelper.ShowOperateResultCollection(view, results,
                                ResManager.LoadKDString("待办任务加签失败", "002406000002873", SubSystemType.CORE));
                            //刷新当前列表
                            if (results.Count > 0)
                            {
                                // The list refreshes only when there is at least one result and
                                // every result succeeded.
                                if (results.All(i => i.SuccessStatus))
                                {
                                    view.Refresh();
                                }
                            }
                        }
                    }
                }
            });
        }
        #endregion

        /// <summary>
        /// 按钮列点击事件
        /// </summary>
        /// <param name="e"></param>
        public override void EntryButtonCellClick(EntryButtonCellClickEventArgs e)
        {
            base.EntryButtonCellClick(e);
            // e.Row counts from 1 here. Rows below 1 are ignored, and row n maps to page row index
            // n-1, so row 1 reads index 0.
            if (e.Row < 1)
            {
                return;
            }

            // The attachment count cell opens the task's attachment list, unless the row's task id
            // is blank.
            if (StringUtils.EqualsIgnoreCase(e.FieldKey, "FAttachCount"))
            {
                var assignId = ListView.CurrentPageRowsInfo[e.Row - 1].PrimaryKeyValue;
                if (ObjectUtils.IsNullOrEmptyOrWhiteSpace(assignId))
                {
                    return;
                }

                WorkflowPlugInHelper.ShowAttachList(View, new WFAttachParams() { AssignId = assignId });
                return;
            }

            // Either discussion count cell opens the discussion list of the task's process
            // instance under the list's status.
            if (StringUtils.EqualsIgnoreCase(e.FieldKey, "FDiscussCount") ||
                StringUtils.EqualsIgnoreCase(e.FieldKey, "FDiscussCountAll"))
            {
                var assignId = ListView.CurrentPageRowsInfo[e.Row - 1].PrimaryKeyValue;

                DynamicFormShowParameter showDiscussList = WorkflowPlugInHelper.GetShowParameterDiscussList(this.View, AssignmentServiceHelper.GetPrcInstByAssignId(this.Context, assignId, _assignSatus));
                this.View.ShowForm(showDiscussList);
            }
        }

        /// <summary>
        /// 格式化单元格的值
        /// </summary>
        /// <param name="args"></param>
        public override void FormatCellValue(FormatCellValueArgs args)
        {
            // In the title and content columns, the approval URL placeholders are removed from the
            // displayed text. For example, "Please approve {WF.ApprovalUrl}" is shown as "Please
            // approve ". Other columns are left untouched.
            if (StringUtils.EqualsIgnoreCase(args.Header.Key, "FTitle") || StringUtils.EqualsIgnoreCase(args.Header.Key, "FContent"))
            {
                if (!string.IsNullOrEmpty(args.FormateValue))
                {
                    if (args.FormateValue.Contains("{WF.ApprovalUrl}") || args.FormateValue.Contains("{WF.MulLangApprovalUrl}"))
                    {
                        args.FormateValue = args.FormateValue.Replace("{WF.ApprovalUrl}", "").Replace("{WF.MulLangApprovalUrl}", "");
                    }
                }
            }
        }
    }
}

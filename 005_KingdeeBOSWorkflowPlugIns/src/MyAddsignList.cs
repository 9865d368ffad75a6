/*
 * Drives a workflow list of add-sign entries received by the current user, sorted newest first.
 * Toolbar buttons open a history list, open the selected task's handling form, revoke add-signs or
 * show the flow chart, and a double-click also shows the chart. Revoking is two-phase:
 * ValidateCancelAddsign queries each distinct selected task, and only when every task passes does
 * a Yes/No prompt appear. On Yes, the callback rebuilds per-origin SQL statements and runs them as
 * one batch per task. After data binding, the parent view's left tree is refreshed, and title and
 * content cells have URL placeholders stripped.
 */
using Kingdee.BOS.Contracts.Workflow;
using Kingdee.BOS.Core;
using Kingdee.BOS.Core.DynamicForm;
using Kingdee.BOS.Core.DynamicForm.PlugIn;
using Kingdee.BOS.Core.DynamicForm.PlugIn.Args;
using Kingdee.BOS.Core.List;
using Kingdee.BOS.Core.List.PlugIn;
using Kingdee.BOS.Core.List.PlugIn.Args;
using Kingdee.BOS.Core.Metadata;
using Kingdee.BOS.Orm.DataEntity;
using Kingdee.BOS.Orm.Metadata.DataEntity;
using Kingdee.BOS.Resource;
using Kingdee.BOS.ServiceHelper;
using Kingdee.BOS.Util;
using Kingdee.BOS.Workflow.Model;
using Kingdee.BOS.Workflow.Models;
using Kingdee.BOS.Workflow.Models.EnumStatus;
using Kingdee.BOS.Workflow.PlugIns.MyAddsign;
using Kingdee.BOS.Workflow.PlugIns.Worklist;
using Kingdee.BOS.Workflow.ServiceHelper;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Data;
using System.Linq;

namespace Kingdee.BOS.Workflow.PlugIns
{
    /// <summary>
    /// 我的加签列表插件。
    /// </summary>
    [Description("信息中心-我的加签列表插件"), HotUpdate]
    public class MyAddsignList : AbstractListPlugIn
    {
        /// <summary>
        /// 我的加签
        /// </summary>
        /// <param name="e"></param>
        public override void PrepareFilterParameter(FilterArgs e)
        {

            // The current user id is formatted into the filter as a bare number, so only rows
            // whose FReceiverId equals that user are listed, with the newest FCreateTime first.
            e.AppendQueryFilter(string.Format(" FReceiverId ={0}", this.Context.UserId ));            
            e.AppendQueryOrderby(" FCreateTime Desc ");
        }

        /// <summary>
        /// 菜单点击
        /// </summary>
        /// <param name="e"></param>
        public override void BarItemClick(BarItemClickEventArgs e)
        { 
            // The key is upper-cased so matching ignores case. The history button is handled
            // before the selection check, so it works with no row selected.
            string key = e.BarItemKey.ToUpper(); 
            switch (key) 
            {
                case "TBVIEWBACKUP":
                    OpenBackupView();
                    return;
            }


            var listView = ((IListView)this.View);

            // Every other button needs a current row, and without one the click is silently
            // ignored.
            if (listView.CurrentSelectedRowInfo == null)
            {
                return;
            }

            IList<string> assignIds = new List<string>();
            // Revoking works on the keys of all selected rows, while viewing and showing the
            // process below use only the current row's id.
            listView.SelectedRowsInfo.ToList().ForEach(t => { assignIds.Add(t.PrimaryKeyValue); });
            // 当前加签任务Id。
            var assignId = GetSelectedAssignId();
            if (assignIds.Count > 0)
            {

                switch (e.BarItemKey.ToUpper())
                {
                    case "TBVIEW":
                        this.ViewAssignment(assignId, ApprovalItemStatus.Submit);
                        break;
                    case "TBCANCEL":
                        // 撤回。
                        this.CancelAddsign(assignIds.ToArray());
                        break;
                    case "TBVIEWPROCESS":
                        // 查看流程。
                        this.ShowProcess(assignId);
                        break;
                }
            }
        }

        /// <summary>
        /// 打开历史列表
        /// </summary>
        private void OpenBackupView()
        {
            // A fresh page id is used on each open, and the history list is placed in the console
            // page's FMainTab container.
            var listPara = new ListShowParameter
            {
                Context = this.Context,
                PageId = Guid.NewGuid().ToString(),
                FormId = "WF_MyAddsignHis"
            };
            listPara.ParentPageId = this.View.Context.ConsolePageId;
            listPara.OpenStyle.TagetKey = "FMainTab";
            listPara.OpenStyle.ShowType = ShowType.InContainer;
            this.View.ShowForm(listPara);
        }


        /// <summary>
        /// 查看当前办理任务。
        /// </summary>
        /// <param name="assignId">待办Id。</param>
        /// <param name="approvalItemStatus">单据审批状态。</param>
        protected virtual void ViewAssignment(string assignId, ApprovalItemStatus approvalItemStatus)
        {
            // EDIT is always passed here, so GetAssignFormParameter chooses the form by process
            // type rather than by client type.
            var showParam = this.GetAssignFormParameter(assignId, approvalItemStatus, OperationStatus.EDIT);

            this.AssignmentListShowForm(showParam);
        }
        /// <summary>
        /// 获取任务单单据的动态表单参数。
        /// </summary>
        /// <param name="assignId">待办编号。</param>
        /// <param name="approvalItemStatus">单据审批状态。</param>
        /// <param name="billEditStatus">单据编辑状态。</param>
        /// <returns>任务单据的动态表单对象。</returns>
        private DynamicFormShowParameter GetAssignFormParameter(string assignId, ApprovalItemStatus approvalItemStatus, OperationStatus billEditStatus)
        {
            var showParam = new DynamicFormShowParameter
            {
                OpenStyle = { ShowType = ShowType.InContainer }
            };

            // The process type is looked up even when not in EDIT mode, but only the EDIT branch
            // uses it: an approval flow opens AP_ApprovalAssignHandle and any other type opens
            // WFDynamicFormConst.AssignmentApprovalForm.
            var processType = AssignmentServiceHelper.GetProcessTypeByAssginId(this.Context, assignId);
            if (billEditStatus == OperationStatus.EDIT)
            {
                showParam.FormId = processType == ProcessType.Approvalflow ? "AP_ApprovalAssignHandle" : WFDynamicFormConst.AssignmentApprovalForm;
            }
            else
            {
                // Outside EDIT mode the form depends only on the client: WF_ApprovalProcessH5 for
                // mobile and WF_ApprovalProcess otherwise.
                showParam.FormId = this.Context.ClientType == Kingdee.BOS.ClientType.Mobile ? "WF_ApprovalProcessH5" : "WF_ApprovalProcess";
            }
            // The opened form receives the edit state, task id and approval status as strings
            // under these three keys.
            showParam.CustomParams.Add("OperationStatus", billEditStatus.ToString());
            showParam.CustomParams.Add("AssignId", assignId);
            showParam.CustomParams.Add("Status", approvalItemStatus.ToString());
            return showParam;
        }
        /// <summary>
        /// 列表中点击办理的时候用
        /// </summary>
        /// <param name="showParam"></param>
        /// <param name="action"></param>
        protected virtual void AssignmentListShowForm(DynamicFormShowParameter showParam, Action<FormResult> action = null)
        {
            // The in-container style set by GetAssignFormParameter becomes a new main tab only
            // when this view is not WF_AssignmentBillEndHis and it lacks a parent or a grandparent
            // view.
            if (!ViewUtils.GetFormId(this.View).EqualsIgnoreCase("WF_AssignmentBillEndHis"))
            {
                // 不是从待办列表里打开的，才改为标签打开  
                if (this.View.ParentFormView == null || this.View.ParentFormView.ParentFormView == null)
                {
                    // 修改任务单打开方式为标签。
                    showParam.OpenStyle.ShowType = ShowType.MainNewTabPage;
                }
            }
            // The callback overload of ShowForm is used only when a callback was supplied.
            if (action == null)
            {
                this.View.ShowForm(showParam);
            }
            else
            {
                this.View.ShowForm(showParam, action);
            }
        }
        /// <summary>
        /// 双击待办事项行，查看流程图。
        /// </summary>
        /// <param name="e">事件参数。</param>
        public override void ListRowDoubleClick(ListRowDoubleClickArgs e)
        {
            // A double-click with no current row does nothing.
            if (((IListView)this.View).CurrentSelectedRowInfo == null)
            {
                return;
            }
            var assignId = GetSelectedAssignId();
            this.ShowProcess(assignId);
        }


        /// <summary>
        /// 检查是否可以撤销加签
        /// </summary>
        /// <param name="assignId">任务Id</param>
        /// <returns></returns>
        private CancelAddsignResult ValidateCancelAddsign(string assignId)
        {
            // The query returns one row per receiver of each add-sign record that the current user
            // created on this task, limited to records whose add-sign and task status are both 0.
            var items = DBServiceHelper.ExecuteDynamicObject(this.Context, @"SELECT A.FADDSIGNASSIGNID, A.FISORIGIN, B.FRECEIVERID, A.FADDSIGNTYPE FROM T_WF_ADDSIGNASSIGN A
                    JOIN T_WF_ADDSIGNRECEIVER B ON A.FADDSIGNASSIGNID = B.FADDSIGNASSIGNID
                    JOIN T_WF_ASSIGN C  ON C.FASSIGNID = A.FASSIGNID
                    WHERE A.FCREATORID = @FCREATORID AND A.FASSIGNID = @FASSIGNID AND A.FSTATUS = 0 AND  C.FSTATUS = 0",
                    null, null, CommandType.Text, new SqlParam("@FCREATORID", DbType.Int64, this.Context.UserId), new SqlParam("@FASSIGNID", DbType.AnsiString, assignId));

            // IsOrigin is true only when the FISORIGIN text is exactly "1". All other columns are
            // kept as strings.
            var addsigns = items.Select(dyo => new AddsignItem { AddsignAssignId = dyo["FADDSIGNASSIGNID"].ToString(), IsOrigin = dyo["FISORIGIN"].ToString() == "1", ReceiverId = dyo["FRECEIVERID"].ToString(), AddsignType = dyo["FADDSIGNTYPE"].ToString() }).ToArray();
            // A single row of type "1" rejects the whole task with the non-revocable message, even
            // if its other rows would pass.
            if (addsigns.Any(r => r.AddsignType == "1"))
            {
                return new CancelAddsignResult
                {
                    IsSuccess = false,
                    AssignId = assignId,
                    Message = ResManager.LoadKDString("后加签无法撤销。", "00215573030035238", SubSystemType.WF)
                };
            }

            // receiverId is the first non-origin receiver, or null if there is none. origins holds
            // every origin receiver, and with no origins the loop is skipped and validation
            // succeeds.
            var receiverId = addsigns.Where(r => !r.IsOrigin).Select(r => r.ReceiverId).FirstOrDefault();
            var origins = addsigns.Where(r => r.IsOrigin).Select(r => r.ReceiverId).ToArray();
            string completedItemId, pendingItemId;
            foreach (var origin in origins)
            {
                // 先检查是否有已经办理的原办理人
                completedItemId = DBServiceHelper.ExecuteScalar<string>(this.Context, @"select FAPPROVALITEMID from T_WF_APPROVALITEM a
                        join T_WF_APPROVALASSIGN b on a.FAPPROVALASSIGNID = b.FAPPROVALASSIGNID 
                        where b.FASSIGNID = @FASSIGNID and FRECEIVERID = @FRECEIVERID and FSTATUS = 4 ", "",
                        new SqlParam("@FASSIGNID", DbType.AnsiString, assignId), new SqlParam("@FRECEIVERID", DbType.Int64, receiverId));

                pendingItemId = DBServiceHelper.ExecuteScalar<string>(this.Context, @"select FAPPROVALITEMID from T_WF_APPROVALITEM a
                        join T_WF_APPROVALASSIGN b on a.FAPPROVALASSIGNID = b.FAPPROVALASSIGNID 
                        where b.FASSIGNID = @FASSIGNID and FRECEIVERID = @FRECEIVERID and FSTATUS = 0 ", "",
                        new SqlParam("@FASSIGNID", DbType.AnsiString, assignId), new SqlParam("@FRECEIVERID", DbType.Int64, origin));

                // Each origin needs both a status-4 item found by the first query and a status-0
                // item held by that origin. The first origin missing either item fails the whole
                // task.
                if (string.IsNullOrWhiteSpace(completedItemId)
                    || string.IsNullOrWhiteSpace(pendingItemId))
                {
                    return new CancelAddsignResult
                    {
                        IsSuccess = false,
                        AssignId = assignId,
                        Message = ResManager.LoadKDString("没有可撤销的加签。", "00215573030035240", SubSystemType.WF)
                    };
                }
            }

            // A successful result carries the fetched add-sign rows, so the confirm callback can
            // reuse them without querying the add-sign tables again.
            return new CancelAddsignResult
            {
                IsSuccess = true,
                AssignId = assignId,
                Addsigns = addsigns
            };
        }

        /// <summary>
        /// 撤回。
        /// </summary>
        /// <param name="assignIds">当前加签任务Id。</param>
        private void CancelAddsign(string[] assignIds)
        {
            // 去重。
            assignIds = assignIds.Distinct().ToArray();

            // The closure below captures this collection, so both branches and the confirm
            // callback add to the same results.
            var results = new OperateResultCollection();


            // 检查是否可以撤销
            var validateResults = assignIds.Select(assignId => ValidateCancelAddsign(assignId)).ToArray();
            if (validateResults.Any(r => !r.IsSuccess))
            {
                var ignoreResults = validateResults.Where(r => !r.IsSuccess).ToList();
                ignoreResults.ForEach(r =>
                {
                    var result = new OperateResult
                    {
                        SuccessStatus = r.IsSuccess,
                        Message = r.Message,
                        Name = GetProcInstNumberByAssignId(r.AssignId)
                    };
                    results.Add(result);
                });
                this.View.ShowOperateResult(results, "BOS_BatchTips");
            }
            else
            {
                // Nothing is written unless the user answers Yes. The message text serves as both
                // caption and content.
                this.View.ShowWarnningMessage(ResManager.LoadKDString("是否撤销加签？", "00215573030035239", SubSystemType.WF), ResManager.LoadKDString("是否撤销加签？", "00215573030035239", SubSystemType.WF), MessageBoxOptions.YesNo, delegate (MessageBoxResult messageBoxResult)
                {
                    if (messageBoxResult != MessageBoxResult.Yes)
                    {
                        return;
                    }

                    // Each validated task builds its own statement list, and that list is run as
                    // one batch at the end of the loop.
                    foreach (var result in validateResults)
                    {
                        // 取第一个加签人。
                        var receiverId = result.Addsigns.Where(r => r.IsOrigin == false).Select(r => r.ReceiverId).FirstOrDefault();
                        // A task with no non-origin receiver or no origins is skipped without
                        // adding a result. If every task is skipped, the fallback further down
                        // reports each task as a failure.
                        if (receiverId.IsNullOrEmpty())
                            continue;
                        var origins = result.Addsigns.Where(r => r.IsOrigin).Select(r => r.ReceiverId).ToArray();
                        if (origins.IsEmpty())
                            continue;

                        string updateSql, delSql, updateSql2, delSql2, completedItemId, pendingItemId;

                        var sqls = new List<string>();
                        var assignId = result.AssignId;
                        // The same two lookups as in validation run again at confirmation time. An
                        // origin missing an item adds a failure for that origin and contributes no
                        // statements, while the remaining origins still go on.
                        foreach (var origin in origins)
                        {
                            completedItemId = DBServiceHelper.ExecuteScalar<string>(this.Context, @"select FAPPROVALITEMID from T_WF_APPROVALITEM a
                        join T_WF_APPROVALASSIGN b on a.FAPPROVALASSIGNID = b.FAPPROVALASSIGNID 
                        where b.FASSIGNID = @FASSIGNID and FRECEIVERID = @FRECEIVERID and FSTATUS = 4 ", "",
                        new SqlParam("@FASSIGNID", DbType.AnsiString, result.AssignId), new SqlParam("@FRECEIVERID", DbType.Int64, receiverId));

                            pendingItemId = DBServiceHelper.ExecuteScalar<string>(this.Context, @"select FAPPROVALITEMID from T_WF_APPROVALITEM a
                        join T_WF_APPROVALASSIGN b on a.FAPPROVALASSIGNID = b.FAPPROVALASSIGNID 
                        where b.FASSIGNID = @FASSIGNID and FRECEIVERID = @FRECEIVERID and FSTATUS = 0 ", "",
                        new SqlParam("@FASSIGNID", DbType.AnsiString, result.AssignId), new SqlParam("@FRECEIVERID", DbType.Int64, origin));

                            if (string.IsNullOrWhiteSpace(completedItemId)
                                || string.IsNullOrWhiteSpace(pendingItemId))
                            {
                                var r = new OperateResult
                                {
                                    SuccessStatus = false,
                                    Message = ResManager.LoadKDString("没有可撤销的加签。", "00215573030035240", SubSystemType.WF),
                                    Name = GetProcInstNumberByAssignId(result.AssignId)
                                };
                                results.Add(r);
                                continue;
                            }

                            //更新待办状态
                            updateSql = $@"update T_WF_APPROVALITEM set FSTATUS = 0 where FAPPROVALITEMID = '{EscapeSqlValue(completedItemId)}'";
                            delSql = $@"delete from T_WF_APPROVALITEM  where FAPPROVALITEMID = '{EscapeSqlValue(pendingItemId)}'";


                            //更新任务接收人
                            updateSql2 = $@"update T_WF_RECEIVER set FADDSIGNSTATUS = 0 where FASSIGNID = '{EscapeSqlValue(assignId)}' and FRECEIVERID = '{EscapeSqlValue(receiverId)}'";
                            delSql2 = $@"delete from T_WF_RECEIVER where FASSIGNID = '{EscapeSqlValue(assignId)}' and FRECEIVERID = '{EscapeSqlValue(origin)}'";

                            //删除加签数据
                            string delAddsignAssign = $@"delete from T_WF_ADDSIGNASSIGN  where FADDSIGNASSIGNID in('{string.Join("','", result.Addsigns.Select(r => EscapeSqlValue(r.AddsignAssignId)))}')";
                            string delAddsignReceiver = $@"delete from T_WF_ADDSIGNRECEIVER  where FADDSIGNASSIGNID in('{string.Join("','", result.Addsigns.Select(r => EscapeSqlValue(r.AddsignAssignId)))}')";

                            sqls.AddRange(new List<string>() { updateSql, delSql, updateSql2, delSql2, delAddsignAssign, delAddsignReceiver });

                            // One success row is added per processed origin, so a task with two
                            // origins shows two result rows under the same instance number.
                            var opResult = new OperateResult
                            {
                                SuccessStatus = true,
                                Message = ResManager.LoadKDString("撤销成功。", "00215573030035237", SubSystemType.WF),
                                Name = GetProcInstNumberByAssignId(result.AssignId)
                            };
                            results.Add(opResult);
                        }

                        {
                            //更新待办接收人姓名
                            var r = Kingdee.BOS.Workflow.Contracts.Repositories.RepositoryFactory.GetService<IUserRepository>(this.Context);
                            // The task's receiver names are replaced by the name lookup for
                            // receiverId alone, with surrounding commas trimmed. This statement is
                            // queued even when no origin produced statements, and long.Parse needs
                            // receiverId to be numeric text.
                            sqls.Add(
                                string.Format("update T_WF_ASSIGN set FRECEIVERNAMES = '{0}'  where FASSIGNID = '{1}'", EscapeSqlValue(r.GetUserNames(this.Context, new List<long> { long.Parse(receiverId) }).Trim(new char[] { ',' })), EscapeSqlValue(assignId)));
                        }

                        // All collected statements for this task are sent in a single ExecuteBatch
                        // call.
                        DBServiceHelper.ExecuteBatch(this.Context, sqls);
                    }

                    // The fallback applies only when nothing at all was recorded, and it adds one
                    // failure per distinct selected id.
                    if (!results.Any())
                    {
                        var arr = assignIds.ToList();
                        arr.ForEach(assignId =>
                        {
                            var r = new OperateResult
                            {
                                SuccessStatus = false,
                                Message = ResManager.LoadKDString("没有可撤销的加签。", "00215573030035240", SubSystemType.WF),
                                Name = GetProcInstNumberByAssignId(assignId)
                            };
                            results.Add(r);
                        });
                    }

                    // The list is refreshed before the batch result dialog appears, so the revoked
                    // rows are already reloaded behind it.
                    this.View.Refresh();
                    this.View.ShowOperateResult(results, "BOS_BatchTips");

                }, MessageBoxType.Question);
            }
        }

        #region 私有方法

        /// <summary>
        /// 查看流程图。
        /// </summary>
        protected virtual void ShowProcess(string assignId)
        {
            // Only the version id from the lookup is kept, and it is what gets passed to the chart
            // display. The instance id is discarded.
            AssignmentServiceHelper.GetProcInstIdAndVersionId(this.View.Context, assignId, out _, out var version);
            WorkflowPlugInHelper.ShowWorkflowChartFormByProcInstId(this.View, version, ShowType.InContainer);
        }

        /// <summary>
        /// 获取当前选中行Id
        /// </summary>
        /// <param name="rowKey">选中的行Id</param>
        /// <returns></returns>
        protected virtual string GetSelectedAssignId(int rowKey = -1)
        {
            string assignId = string.Empty;
            // The default of -1 means the current row. Any other value is matched against RowKey
            // on the current page, and First throws if no row has that key.
            if (rowKey == -1)
            {
                assignId = this.ListView.CurrentSelectedRowInfo.PrimaryKeyValue;
            }
            else
            {
                var allRows = this.ListView.CurrentPageRowsInfo;
                assignId = allRows.First(t => t.RowKey == rowKey).PrimaryKeyValue;
            }

            return assignId;
        }

        /// <summary>
        /// 转义拼入SQL的字符串值
        /// </summary>
        /// <param name="value"></param>
        /// <returns></returns>
        private static string EscapeSqlValue(string value)
        {
            // Single quotes are doubled so the value can sit inside a quoted SQL literal, and null
            // is returned unchanged.
            return value == null ? null : value.Replace("'", "''");
        }
        #endregion

        /// <summary>
        /// 在列表数据绑定之后，更新树
        /// </summary>
        /// <param name="e"></param>
        public override void AfterBindData(EventArgs e)
        {
            // Without a parent view nothing happens. Otherwise the parent's FTreeView is rebuilt,
            // and the action is sent so the parent picks up the new counts.
            IDynamicFormView parentView = this.View.ParentFormView;

            if (parentView != null)
            {
                WorkListInfo.RefreshLeftTree14(parentView.Context, parentView, "FTreeView");

                // 更新左树变化（待办数量变化）
                this.View.SendDynamicFormAction(parentView);
            }
        }

        /// <summary>
        /// 流程实例号
        /// </summary>
        /// <param name="assignId"></param>
        /// <returns></returns>
        public string GetProcInstNumberByAssignId(string assignId)
        {
            // The first process instance number joined to the task is used as the Name of each
            // result row, and an empty string is the default when no row matches.
            return DBServiceHelper.ExecuteScalar<string>(Context, "SELECT TOP 1 A.FNUMBER FROM T_WF_PROCINST A JOIN T_WF_ASSIGN B ON A.FPROCINSTID = B.FPROCINSTID WHERE B.FASSIGNID=@FASSIGNID",
                       "", new SqlParam("@FASSIGNID", DbType.AnsiString, assignId));
        }

        /// <summary>
        /// 格式化单元格
        /// </summary>
        /// <param name="args"></param>
        public override void FormatCellValue(FormatCellValueArgs args)
        {
            // Only the FTitle and FContent columns are touched. Both placeholders are removed from
            // the displayed text, and other columns or empty values stay as they are.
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

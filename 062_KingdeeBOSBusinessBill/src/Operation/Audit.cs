/*
 * Audits bills from either a bill view or a list view, and sends bills that have pending workflow
 * tasks to task-handling forms instead. DoAuthPermission runs first. It checks the mobile rules,
 * the selection and unsaved changes. DoAuditAuth then calls FindAssignList to split the selected
 * IDs into plain-audit IDs and workflow assignment pairs, and filters the plain-audit IDs by
 * function permission and by the creator-may-not-audit rule. ExecuteOperation then reads the
 * shared state that step left behind. If _callWFAssignDeal is set, it opens the single or batch
 * assignment form. Otherwise AuditIdeaPrompt gets _paras, either from the audit idea form or from
 * defaults, and runs the status conversion. The idea form's callback re-enters Operation with
 * _paras set, so the second pass converts directly.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using Kingdee.BOS.BusinessEntity.BillGlobalParam;
using Kingdee.BOS.Business.Bill.Utils;
using Kingdee.BOS.Core;
using Kingdee.BOS.Core.Bill;
using Kingdee.BOS.Core.DynamicForm;
using Kingdee.BOS.Core.List;
using Kingdee.BOS.Core.List.PlugIn;
using Kingdee.BOS.Core.Metadata;
using Kingdee.BOS.Core.Metadata.ConvertElement.ServiceArgs;
using Kingdee.BOS.Core.Metadata.EntityElement;
using Kingdee.BOS.Core.Metadata.FieldElement;
using Kingdee.BOS.Core.Metadata.FormElement;
using Kingdee.BOS.Core.Metadata.StatusElement;
using Kingdee.BOS.Core.SqlBuilder;
using Kingdee.BOS.Log;
using Kingdee.BOS.Orm.DataEntity;
using Kingdee.BOS.Resource;
using Kingdee.BOS.Util;
using Kingdee.BOS.Business.Bill.Operation.Workflow;
using Kingdee.BOS.Workflow.Models.EnumStatus;
namespace Kingdee.BOS.Business.Bill.Operation
{
    /// <summary>
    /// 实现单据的审核功能
    /// </summary>
    public class Audit : AbstractStatusConvert
    {
        /// <summary>
        /// Returns a new Audit, so each run gets its own _paras, _assignKeyValues, _onlyAuditList
        /// and flag fields.
        /// </summary>
        public override IFormOperation GetNewInstance()
        {
            return new Audit();
        }
        /// <summary>
        /// 审核单据的前提校验
        /// </summary>
        /// <param name="result"></param>
        /// <returns></returns>
        protected override bool DoAuthPermission(IOperationResult result)
        {
            // A failed mobile validation stops the operation before any selection or data check.
            if (!OperationUtils.MobileOperationValidate(this.View, this.FormOperation))
            {
                return false;
            }
            // In a list view with no current row there is nothing to audit, so it warns and stops.
            if ((this.View is IListView) && (ListView.CurrentSelectedRowInfo == null))
            {
                this.View.ShowWarnningMessage(ResManager.LoadKDString("没有选择任何数据，请先选择数据！", "002012030003253", SubSystemType.BOS));
                return false;
            }
            // Unsaved screen edits block the audit, so the conversion never runs on stored data
            // that differs from what the user sees.
            if (this.DataChanged())
            {
                result.IsSuccess = false;
                this.View.ShowMessage(ResManager.LoadKDString("界面数据发生了改变，请先保存！", "002012030003181", SubSystemType.BOS));
                return false;
            }

            // The remaining checks, and the choice between plain audit and workflow task handling,
            // are made in DoAuditAuth.
            return this.DoAuditAuth(result);
        }

        /// <summary>
        /// 执行操作，弹出审核意见窗体
        /// </summary>
        /// <returns></returns>
        protected override IOperationResult ExecuteOperation()
        {
            // Repeats the selection check using the selected rows count and returns null, so
            // nothing is converted.
            if ((this.View is IListView) && (ListView.SelectedRowsInfo.Count == 0))
            {
                this.View.ShowWarnningMessage(ResManager.LoadKDString("没有选择任何数据，请先选择数据！", "002012030003253", SubSystemType.BOS));
                return null;
            }

            // This flag is set by DoAuditAuth when no bill is left for plain audit but assignment
            // pairs were found. The operation then only opens task forms and returns null.
            if (_callWFAssignDeal)
            {
                if (this.View is IListView)
                {
                    // More than one assignment pair goes to the batch handling form; exactly one
                    // goes to the single-task form.
                    if (_assignKeyValues.Count > 1)
                    {
                        ShowListAssignBatch();
                    }
                    else
                    {
                        ShowListAssign();
                    }
                }
                else if (this.View is IBillView)
                {
                    ShowBillAssign();
                }
                // Null is returned because the work continues inside the opened assignment form.
                return null;
            }

            return AuditIdeaPrompt();
        }

        /// <summary>
        /// 执行审核/反审核
        /// </summary>
        /// <param name="Id"></param>
        /// <returns></returns>
        protected override IOperationResult ExecuteSingleOperation(object Id)
        {
            // Each passed Id is converted with the same _paras, taken from the idea form or from
            // the defaults.
            return this.ExecuteSingleStatusConvert(_paras, Id);
        }

        /// <summary>
        /// 弹出审核意见窗体，获取意见内容，并执行状态转换
        /// </summary>
        /// <returns></returns>
        private IOperationResult AuditIdeaPrompt()
        {
            // The StatusConvertItem's IdeaKey decides whether the user is asked for an audit
            // opinion.
            StatusConvertItem sci = this.FormOperation.Parmeter as StatusConvertItem;
            // 指定状态为null，才显示审核意见窗体
            if (_paras != null)
            {
                // 审核意见窗体关闭时会回调此处，
                IOperationResult operationResult = this.ExecuteStatusConvert(_paras);
                // errResult holds the messages that DoAuditAuth moved out of result, so they
                // appear together with the conversion outcome.
                if (errResult != null)
                {
                    operationResult.MergeResult(errResult);
                }
                return operationResult;
            }
            else if (!string.IsNullOrEmpty(sci.IdeaKey))  //需要弹出审核意见框
            {
                // The idea form is modal-style: its callback restarts the operation once the user
                // confirms.
                BillShowParameter ideaPrompt = new BillShowParameter();
                ideaPrompt.FormId = "BOS_AuditIdea";
                this.View.ShowForm(ideaPrompt, delegate(FormResult results)
                {
                    object resultData = results.ReturnData;
                    // Closing the idea form without return data leaves _paras null, so no audit
                    // happens.
                    if (resultData != null)
                    {
                        // Storing _paras before calling Operation makes the second pass take the
                        // first branch above and convert directly.
                        _paras = (List<object>)resultData;
                        IOperationResult operationResult = Operation((IOperationResult)null); //此处继续执行审核操作
                        return;
                    }
                });
                // The real result comes from the callback's Operation call, not from this return.
                return null;
            }
            else
            {
                // With no IdeaKey, a default two-item list of "1" and an empty string is used
                // without prompting.
                _paras = new List<object>();
                _paras.Add("1");
                _paras.Add("");
                IOperationResult operationResult = this.ExecuteStatusConvert(_paras);
                return operationResult;
                
            }
        }

        /// <summary>
        /// 执行审核/反审核
        /// </summary>
        /// <returns></returns>
        private bool DoAuditAuth(IOperationResult result)
        {
            // Resets the flag so a previous run's workflow decision does not carry over before
            // FindAssignList recomputes the pairs.
            _callWFAssignDeal = false;
            FindAssignList(result);

            // No bill remains for plain audit; the operation can only continue as workflow task
            // handling.
            if (_onlyAuditList.Count == 0)
            {
                if (this._assignKeyValues != null)
                {
                    // PassIds become the bill keys (Item1) of the assignment pairs.
                    this.PassIds = this._assignKeyValues.Select(i => i.Item1).ToArray();
                    //清除验证结果，后面会调用ExecuteOperation，这些提示信息只能再ExecuteOperation显示
                    result.OperateResult.Clear();
                    _callWFAssignDeal = true;
                    return true;
                }
                // Nothing to audit and no assignment found: it fails, and the messages added by
                // FindAssignList stay in result.
                return false;
            }

            // Without a permission item every plain-audit ID passes. This early return also skips
            // the same-creator check and leaves errResult unset.
            if (string.IsNullOrWhiteSpace(this.FormOperation.PermissionItemId))
            {
                this.PassIds = this._onlyAuditList.ToArray();
                return true;
            }
            else
            {
                // FuncPermissionAuth keeps only the permitted IDs. If none remain, its messages
                // are copied into result and the audit fails.
                this.PassIds = this.FuncPermissionAuth(this._onlyAuditList.ToArray());
                if (this.PassIds.Length == 0)
                {
                    foreach (OperateResult operateResult in this.GetPermissionAuthResult())
                    {
                        result.OperateResult.Add(operateResult);
                    }
                    return false;
                }
            }
            
            // Lists the IDs of bills whose creator is the current user, but only when the global
            // parameter forbids creator and auditor being the same person.
            List<string> invalidIdList = DoAuthIsSameAuditorMaker(result);
            if (invalidIdList.Count > 0)
            {
                foreach (string id in invalidIdList)
                {
                    OperateResult operateResult = new OperateResult
                    {
                        Message = ResManager.LoadKDString("当前用户为创建人，不允许审核该单据。", "002012030023863",
                            SubSystemType.BOS),
                        PKValue = id,
                        SuccessStatus = false,
                        MessageType = MessageType.Attention
                    };
                    result.OperateResult.Add(operateResult);
                }
                
                // Compares string forms because invalidIdList holds strings while PassIds holds
                // objects. For example, PassIds {100001, 100002} with invalid {"100002"} becomes
                // {100001}.
                PassIds = PassIds.Where(o=>!invalidIdList.Contains(o.ToString())).ToArray();
            }
            // Every ID was rejected, so it fails with the attention messages left in result.
            if (this.PassIds.Length == 0)
            {
                return false;
            }
            if (this.PassIds.Length > 0)
            {
                // Moves the messages collected so far into errResult and clears result.
                // AuditIdeaPrompt can then merge them into the conversion result when _paras is
                // set.
                this.errResult = new OperationResult();
                this.errResult.MergeResult(result);
                result.OperateResult.Clear();
            }
            return true;
        }

        /// <summary>
        /// Selected IDs, as strings, that have neither an assignment for this user nor an
        /// uncompleted workflow process; these are audited directly.
        /// </summary>
        private List<string> _onlyAuditList = new List<string>();

        /// <summary>
        /// Fills _assignKeyValues and _onlyAuditList from the selection and adds messages for bills
        /// that cannot be processed in this mode.
        /// </summary>
        private void FindAssignList(IOperationResult result)
        {
            if (this.SelectedIDs != null && this.SelectedIDs.Count() > 0)
            {
                string billTypeId = this.View.BillBusinessInfo.GetForm().Id;
                // Maps each selected bill key that has an approval assignment to its assignment
                // ID.
                Dictionary<string, string> dicAssign = Kingdee.BOS.Workflow.ServiceHelper.AssignmentServiceHelper.GetApprovalAssignIDByKeyValues(
                    this.View.Context, billTypeId, this.SelectedIDs);
                
                // With a single selection, the first found pair, if any, becomes the only
                // assignment pair.
                if (this.SelectedIDs.Length == 1)
                {
                    string findPkKey = dicAssign.Keys.FirstOrDefault();
                    if (findPkKey != null)
                    {
                        _assignKeyValues =
                            new List<Tuple<string, string>>(new[]
                                {new Tuple<string, string>(findPkKey, dicAssign[findPkKey])});
                    }
                }
                else if (dicAssign.Count != this.SelectedIDs.Length)
                {
                    // Mixed selection: some bills have assignments and some do not. Each assigned
                    // bill gets an attention message and _assignKeyValues stays unchanged. For
                    // example, 3 selected with 2 assigned gives 2 messages, and the third bill
                    // goes on to plain audit.
                    foreach (KeyValuePair<string, string> kvp in dicAssign)
                    {
                        result.OperateResult.Add(new OperateResult()
                        {
                            Message = ResManager.LoadKDString("单据已关联工作流实例，请勾选工作流单据重新批量审批（不支持传统审批与工作流审批混合处理）",
                                "002012030031187", SubSystemType.BOS),
                            MessageType = MessageType.Attention,
                            Name = this.FormOperation.Name,
                            PKValue = kvp.Key,
                            SuccessStatus = false
                        });
                    }
                }
                else
                {
                    // The number of assignments equals the selection size, so every found pair is
                    // handled as a workflow task.
                    _assignKeyValues = dicAssign.Select(i => new Tuple<string, string>(i.Key, i.Value)).ToList();
                }


                // Assigned keys are excluded by string comparison, so numeric and string primary
                // keys both match the dictionary keys.
                _onlyAuditList = this.SelectedIDs.Where(p => !dicAssign.Keys.Contains(Convert.ToString(p))).Select(o => o.ToString()).ToList();
                if (this._onlyAuditList.Count > 0)
                {
                    // Bills with an uncompleted workflow process but no task for this user are
                    // removed from plain audit and reported with a NoPermission message.
                    var wfIds = WorkflowHelper.GetIdsWithUnCompletedProc(this.View.Context, billTypeId, this._onlyAuditList.ToArray());
                    foreach (var id in wfIds)
                    {
                        _onlyAuditList.Remove(id.ToString());
                        result.OperateResult.Add(new OperateResult()
                        {
                            Message = ResManager.LoadKDString(
                                "单据已关联工作流实例，当前用户不是待办任务的处理人，没有任务处理权限；或消息队列正在分配处理人，请稍后片刻进行处理（查看流程图可确认分配情况）。",
                                "002012030034079", SubSystemType.BOS),
                            PKValue = id,
                            SuccessStatus = false,
                            MessageType = MessageType.NoPermission
                        });
                    }
                }
            }
        }

        /// <summary>
        /// Collects organization IDs and reports whether any workflow template exists for this form
        /// and those organizations. A list view uses its isolation orgs or its use org; a bill view
        /// uses its main org value.
        /// </summary>
        private bool HasWFTemplate()
        {
            List<long> list = new List<long>();
            if (this.View is IListView)
            {
                if (this.ListView.OpenParameter.IsIsolationOrg)
                {
                    if (this.ListView.Model.FilterParameter.IsolationOrgList != null)
                    {
                        list.AddRange(this.ListView.Model.FilterParameter.IsolationOrgList);
                    }
                    else if (this.ListView.OpenParameter.UseOrgId != 0L)
                    {
                        list.Add(this.ListView.OpenParameter.UseOrgId);
                    }
                }
            }
            else if (this.View is IBillView)
            {
                Field mainOrgField = this.BillView.BillBusinessInfo.MainOrgField;
                if (mainOrgField != null)
                {
                    DynamicObject dynamicObject = this.BillView.Model.GetValue(mainOrgField) as DynamicObject;
                    if (dynamicObject != null)
                    {
                        // The first property of the main org object is read as the org ID, and
                        // zero is skipped.
                        long num = Convert.ToInt64(dynamicObject[0]);
                        if (num != 0L)
                        {
                            list.Add(num);
                        }
                    }
                }
            }
           
            var templates =
                WorkflowHelper.GetTemplateModel(this.View.Context, this.View.BillBusinessInfo.GetForm().Id, list.ToArray());
            if (templates.Count() > 0)
            {
                return true;
            }
            return false;

        }

        #region 任务发起
        /// <summary>
        /// Opens the single bill's task in the container. The approval-flow process type uses its
        /// own form; other process types use BILLAPPROVALFORMID.
        /// </summary>
        private void ShowBillAssign()
        {
            string formId = this.View.BusinessInfo.GetForm().Id;
            string assignId = _assignKeyValues.First().Item2;   // 单单据审批，直接从assignKeyValues里取值
            DynamicFormShowParameter param = new DynamicFormShowParameter();
            param.OpenStyle.ShowType = ShowType.InContainer;
            var processType = Kingdee.BOS.Workflow.ServiceHelper.AssignmentServiceHelper.GetProcessTypeByAssginId(this.BillView.Context, assignId);
            if (processType == Kingdee.BOS.Workflow.Models.EnumStatus.ProcessType.Approvalflow)
            {
                param.FormId = "AF_BillAssignment";
            }
            else
            {
                param.FormId = BILLAPPROVALFORMID;
            }
            // These parameters open the task form in edit status for the given assignment, with
            // item status NONE.
            param.CustomParams.Add("OperationStatus", OperationStatus.EDIT.ToString());
            param.CustomParams.Add("AssignId", assignId);
            param.CustomParams.Add("Status", ApprovalItemStatus.NONE.ToString());
            this.View.ShowForm(param);
        }

        /// <summary>
        /// Opens a single task from a list in a new tab. Mobile clients get the H5 variants of the
        /// approval-flow and workflow forms.
        /// </summary>
        private void ShowListAssign()
        {
            var lisView = this.View as IListView;
            string assignId = _assignKeyValues.First().Item2;   // 单单据审批，直接从assignKeyValues里取值
            DynamicFormShowParameter param = new DynamicFormShowParameter();
            param.OpenStyle.ShowType = ShowType.MainNewTabPage;
            var processType = Kingdee.BOS.Workflow.ServiceHelper.AssignmentServiceHelper.GetProcessTypeByAssginId(this.ListView.Context, assignId);
            bool IsApproval = processType == Kingdee.BOS.Workflow.Models.EnumStatus.ProcessType.Approvalflow;
            if (this.View.Context.ClientType == ClientType.Mobile)
            {
                param.FormId = IsApproval ? "AP_ApprovalAssignHandleH5" : "WF_AssignmentApprovalH5";
            }
            else
            {
                param.FormId = IsApproval ? "AP_ApprovalAssignHandle" : APPROVALFROMID;
            }
            param.CustomParams.Add("OperationStatus", OperationStatus.EDIT.ToString());
            param.CustomParams.Add("AssignId", assignId);
            param.CustomParams.Add("Status", ApprovalItemStatus.NONE.ToString());
            lisView.ShowForm(param);
        }

        /// <summary>
        /// Session key under which the batch list is handed to the batch form; the next key names
        /// the custom parameter that carries the starting index.
        /// </summary>
        private const string KEY_SessionBatchAssign = "BatchAssignList";
        private const string KEY_SessionBatchIndex = "BatchIndex";
        /// <summary>
        /// Pairs of bill key and assignment ID built by FindAssignList; the field stays null until
        /// assignments are found.
        /// </summary>
        private List<Tuple<string, string>> _assignKeyValues;
        private bool _callWFAssignDeal;
        /// <summary>
        /// Stays null until the idea form returns data or defaults are chosen; being non-null makes
        /// AuditIdeaPrompt run the conversion.
        /// </summary>
        private List<object> _paras;
        private const string BILLAPPROVALFORMID = "WF_BillAssignApproval";
        private const string APPROVALFROMID = "WF_AssignmentApproval";
        /// <summary>
        /// Asks the workflow service which of these assignments the current user can batch-process.
        /// </summary>
        private void ShowListAssignBatch()
        {
            var assigns = _assignKeyValues.Select(i => i.Item2).ToList();
            var getResult = Kingdee.BOS.Workflow.ServiceHelper.AssignmentServiceHelper.GetBatchAssignIds(this.ListView.Context, this.ListView.Context.UserId, assigns);

            // An empty answer means the tasks changed since they were listed, so it shows an error
            // and refreshes the list.
            if (getResult == null||getResult.BatchAssignList.Count==0)
            {
                this.View.ShowErrMessage(ResManager.LoadKDString("所选待办任务状态已经更新，不允许处理", "002406030017305", Kingdee.BOS.Resource.SubSystemType.BOS), ResManager.LoadKDString("待办任务批量处理失败", "002406030017308", Kingdee.BOS.Resource.SubSystemType.BOS));
                AddCurOperationId();
                this.View.Refresh();
                return;
            }

            DynamicFormShowParameter param = GetAssignBatchParameter(getResult.BatchAssignList);
            AddCurOperationId();
            // When the batch form closes, the list is refreshed so it shows the tasks that were
            // handled.
            ShowAssignBatchForm(param, (res) =>
            {
                AddCurOperationId();
                this.View.Refresh();
            });

        }

        /// <summary>
        /// The form is chosen from the process type of the first assignment of the first batch
        /// only. The batch list travels through the view session, and the index starts at "0".
        /// </summary>
        private DynamicFormShowParameter GetAssignBatchParameter(List<Kingdee.BOS.Workflow.Models.ServiceArgs.BatchAssign> batchAssignList)
        {
            DynamicFormShowParameter param = new DynamicFormShowParameter();
            
            if (batchAssignList[0].Assigns[0].ProcessType == (int)ProcessType.Approvalflow)
            {
                param.FormId = "AF_ApprovalAssignBatchDeal";
            }
            else
            {
                param.FormId = Kingdee.BOS.Workflow.Model.WFDynamicFormConst.AssignmentApprovalBatchForm;
            }
            param.OpenStyle.ShowType = ShowType.MainNewTabPage;
            this.View.Session[KEY_SessionBatchAssign] = batchAssignList;
            param.CustomParams.Add(KEY_SessionBatchIndex, "0");
            return param;
        }

        private void ShowAssignBatchForm(DynamicFormShowParameter showParam, Action<FormResult> action = null)
        {
            // Without a parent view the form opens in the container, replacing the new-tab style
            // set by the caller.
            if (this.View.ParentFormView == null)
            {
                showParam.OpenStyle.ShowType = ShowType.InContainer;
            }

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
        /// Returns the string IDs of passed bills created by the current user. Every early return
        /// gives an empty list, meaning no bill is rejected.
        /// </summary>
        private List<string> DoAuthIsSameAuditorMaker(IOperationResult result)
        {
            List<string> errorIdsList = new List<string>();


            if (this.PassIds == null || this.PassIds.Count() == 0)
            {
                return errorIdsList;
            }
            #region 录单人校验
            if (this.View.Model.BillBusinessInfo == null || this.View.Model.BillBusinessInfo.GetForm() == null)
            {
                return errorIdsList;
            }

            // Uses the first creator field in the first entity.
            CreaterField modifyField = (CreaterField)this.View.Model.BillBusinessInfo.Entrys[0].Fields
                .Where(f => f is CreaterField).FirstOrDefault();

            if (modifyField == null)
            {
                return errorIdsList;
            }

            BillGlobalParameter billGlobalParam = null;
            if (this.View is IBillView)
            {
                billGlobalParam = this.BillView.Model.GlobalParameter;
            }
            else if (this.View is IListView)
            {
                billGlobalParam = this.ListView.Model.GlobalParameter;
            }
            if (billGlobalParam == null)
            {
                return errorIdsList;
            }

            // The rule applies only when the bill global parameter IsNotSameAuditorMaker is on.
            if (!billGlobalParam.IsNotSameAuditorMaker)
            {
                return errorIdsList;
            }
            // Loads only the primary key and the creator field.
            var selectorItems = new List<SelectorItemInfo>
            {
                new SelectorItemInfo(this.View.BillBusinessInfo.GetForm().PkFieldName),
                new SelectorItemInfo(modifyField.FieldName)
            };
            var filter = new OQLFilter();
            if (this.PassIds.Length > 0)
            {
                EnumPkFieldType pkType = this.View.BillBusinessInfo.GetForm().PkFieldType;
                string paraValue = string.Empty;
                if (pkType == EnumPkFieldType.STRING)
                {
                    // String keys are quoted and inner single quotes doubled. For example, A1 and
                    // B'2 become 'A1','B''2'. Other key types are converted to Int64 and joined,
                    // for example 1001,1002.
                    paraValue = string.Format("'{0}'", string.Join("','", PassIds.Select(o => Convert.ToString(o).Replace("'", "''"))));
                }
                else
                {
                    paraValue = string.Format("{0}", string.Join(",", PassIds.Select(o => Convert.ToInt64(o))));
                }
                // Limits the load to the passed bills with a "pk in (...)" head filter.
                filter.Add(new OQLFilterHeadEntityItem
                {
                    FilterString = string.Format("{0} in ({1})", this.View.BillBusinessInfo.GetForm().PkFieldName, paraValue)
                });
            }

            var tmpList =
                Kingdee.BOS.ServiceHelper.BusinessDataServiceHelper.Load(this.View.Context,
                    this.View.BillBusinessInfo.GetForm().Id, selectorItems, filter);
            foreach (DynamicObject obj in tmpList)
            {
                // Reads the creator's ID through the field's reference ID property and compares it
                // with the current user ID. The object's first property supplies the ID that is
                // reported.
                long billcreaterId = Convert.ToInt64(modifyField.RefIDDynamicProperty.GetValue(obj));
                var id = obj[0];
                if (billcreaterId == this.View.Context.UserId)
                {
                    errorIdsList.Add(id.ToString());
                }

            }





            #endregion
            return errorIdsList;
        }
        #endregion
    }
}

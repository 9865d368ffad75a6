/*
 * Adds batched execution and network-control locking to dynamic form operations.
 * DoStartNetworkCtrl collects the primary keys to lock, either from a list's passed ids or from a
 * bill's own key. It builds one runtime parameter per key and starts all of the locks with one
 * service call. On a bill view, it then drops conflicts that the same editing session already
 * holds. DoCommitNetworkCtrl commits those results. DoBatOperate runs a delegate over fixed-size
 * slices of ids, each with its own copy of Option, merges the slice results, and records in Option
 * which ids remain for a redo after an interaction.
 */
using Kingdee.BOS.Core;
using Kingdee.BOS.Core.Bill;
using Kingdee.BOS.Core.DynamicForm;
using Kingdee.BOS.Core.Interaction;
using Kingdee.BOS.Core.List;
using Kingdee.BOS.Core.Metadata;
using Kingdee.BOS.Core.Metadata.FieldElement;
using Kingdee.BOS.Core.Metadata.FormElement;
using Kingdee.BOS.Core.NetworkCtrl;
using Kingdee.BOS.Core.Objects.Permission.Objects;
using Kingdee.BOS.Core.Validation;
using Kingdee.BOS.Orm;
using Kingdee.BOS.Orm.DataEntity;
using Kingdee.BOS.Resource;
using Kingdee.BOS.ServiceHelper;
using Kingdee.BOS.Util;
using System;
using System.Collections.Generic;
using System.Linq;

namespace Kingdee.BOS.Business.Bill.Operation
{
    public abstract class AbstractDynamicFormOperationExt : AbstractDynamicFormOperation
    {
        /// <summary>
        /// Key under which AddCurOperationId stores the running operation's id among the list
        /// view's custom open parameters.
        /// </summary>
        protected const string ClearRowOperationIdParaName = "BOS_ClearRowOperationId";
        protected void AddCurOperationId()
        {
            // This reads ListView, so it only makes sense for an operation started from a list.
            ListView.OpenParameter.SetCustomParameter(ClearRowOperationIdParaName,
                FormOperation.OperationId);
        }
        

        /// <summary>
        /// 加载操作的网控标识列表
        /// </summary>
        /// <returns></returns>
        public override List<NetworkCtrlResult> StartNetworkCtrl()
        {
            // The public entry point only delegates, so subclasses override DoStartNetworkCtrl and
            // keep this signature.
            return DoStartNetworkCtrl();
        }

        /// <summary>
        /// 加载操作的网控标识列表
        /// </summary>
        /// <returns></returns>
        protected virtual List<NetworkCtrlResult> DoStartNetworkCtrl()
        {
            // A null return means no locks were taken; DoCommitNetworkCtrl returns true for the
            // same flag, so the two stay consistent.
            if (View.OpenParameter.NetCtrlDisable)
            {
                return null;
            }
            List<object> passIds = new List<object>();
            List<NetworkCtrlResult> results = null;
            Form form = View.Model.BillBusinessInfo.GetForm();
            // A list locks every id in PassIds, and a bill locks only its own key, which an
            // unsaved bill does not have yet; any other view returns null at once.
            if (this.View is IListView)
            {
                if (this.PassIds != null && this.PassIds.Length > 0)
                {
                    passIds.AddRange(this.PassIds);
                }
            }
            else if (this.View is IBillView)
            {
                //单据界面获得主键id传入后台
                if (((IBillView)this.View).Model.GetPKValue() != null)
                {
                    passIds.Add(((IBillView)this.View).Model.GetPKValue());
                }
            }
            else
            {
                return null;
            }
            // Nothing is started when there are no keys or the operation has no network control
            // object, and results then stays null.
            if (passIds != null && passIds.Count > 0)
            {
                NetworkCtrlObject networkCtrl = this.FormOperation.NetworkCtrlObject;
                if (networkCtrl != null)
                {
                    List<NetWorkRunTimeParam> paras = new List<NetWorkRunTimeParam>();
                    IListView list = this.View as IListView;
                    Dictionary<string, ListSelectedRow> dctSelectedRowsInfos = null;
                    if (list != null)
                    {
                        // Selected rows are indexed by primary key text so GetBillNo can look up
                        // each passed id; a repeated key keeps the last row.
                        dctSelectedRowsInfos = new Dictionary<string, ListSelectedRow>();
                        foreach (var item in list.SelectedRowsInfo)
                        {
                            dctSelectedRowsInfos[item.PrimaryKeyValue] = item;
                        }
                    }
                    foreach (object passId in passIds)
                    {
                        NetWorkRunTimeParam para = new NetWorkRunTimeParam();
                        para.BillName = form.Name;
                        para.InterID = passId.ToString();
                        para.OperationName = FormOperation.OperationName;

                        // For example, form "Order", number "SO001" and operation "Audit" give
                        // "Order-SO001-Audit", and a blank number gives "Order-Audit".
                        var billNo = GetBillNo(dctSelectedRowsInfos, passId);
                        if (string.IsNullOrWhiteSpace(billNo))
                        {
                            para.OperationDesc = form.Name + "-" + this.FormOperation.OperationName;
                        }
                        else
                        {
                            para.OperationDesc = form.Name + "-" + billNo + "-" + this.FormOperation.OperationName;
                        }

                        paras.Add(para);
                    }
                    results = NetworkCtrlServiceHelper.BatchBeginNetCtrl(View.Context, networkCtrl, paras, false);
                }
            }
            // 如果是从编辑界面发起的操作，与编辑界面自身持有的网控互斥的部分应移交给编辑界面处理，否则会导致业务主对象值的丢失
            if (View is IBillView)
            {
                // Conflicts with the bill view's own locks are handed back to it for every
                // operation except operation id 5.
                if (this.FormOperation.OperationId != 5L)
                {
                    RemoveEditNetworkMonitorInfo(results);
                }
            }

            return results;
        }

        private string GetBillNo(Dictionary<string, ListSelectedRow> dctSelectedRowsInfos, object pkId)
        {
            // Views that are neither bill nor list fall through and return this empty string.
            string billNo = "";
            if (this.View is IBillView)
            {
                // On a bill view, the number is read from the model's bill number field and pkId
                // is ignored; it returns "" when the form has no such field or the value is null.
                Field billNoField = this.View.BillBusinessInfo.GetBillNoField();
                if (billNoField == null)
                {
                    return "";
                }

                object billNoValue = this.BillView.Model.GetValue(billNoField.Key);

                billNo = billNoValue == null ? "" : billNoValue.ToString();
            }
            else if (this.View is IListView)
            {
                ListSelectedRow listSelectedRow = null;

                // dctSelectedRowsInfos is always built for list views in DoStartNetworkCtrl, so it
                // is non-null here. A missing row gives "", and otherwise BillNo, then Number,
                // then Name is used, whichever is first non-blank.
                if (!dctSelectedRowsInfos.TryGetValue(pkId.ToString(), out listSelectedRow))
                {
                    return "";
                }

                if (!string.IsNullOrWhiteSpace(listSelectedRow.BillNo))
                {
                    return listSelectedRow.BillNo;
                }

                if (!string.IsNullOrWhiteSpace(listSelectedRow.Number))
                {
                    return listSelectedRow.Number;
                }

                if (!string.IsNullOrWhiteSpace(listSelectedRow.Name))
                {
                    return listSelectedRow.Name;
                }

                return "";
            }

            return billNo;
        }

        /// <summary>
        /// 操作如果与单据编辑界面自身的网控互斥了，移除这些互斥信息，用于移交单据编辑界面，否则会导致业务主对象值的丢失
        /// </summary>
        /// <param name="results"></param>
        private void RemoveEditNetworkMonitorInfo(List<NetworkCtrlResult> results)
        {
            // Nothing changes when no locks were attempted or the bill view holds none of its own.
            if (results == null || results.Count <= 0)
            {
                return;
            }

            IBillView billView = this.View as IBillView;
            List<string> editNetCtrlIds = new List<string>();
            if (billView != null && billView.NetworkCtrlResults != null && billView.NetworkCtrlResults.Count > 0)
            {
                editNetCtrlIds = new List<string>(billView.NetworkCtrlResults.Select(p => p.TaskID));
            }
            else
            {
                return;
            }
            foreach (var item in results)
            {
                // Only failed starts are examined. A conflict is removed when its Id matches a
                // TaskID the bill view holds and its Token equals this context's ContextId, that
                // is, the same session already owns that lock.
                if (!item.StartSuccess)
                {
                    var conflicts = item.ConflictMonitorInfos
                                        .Where(p => editNetCtrlIds.Contains(p.Id))
                                        ;

                    // ToList materialises the matches before Remove runs, because removing from
                    // ConflictMonitorInfos while the lazy query is enumerating it would fail.
                    var conflictsList = conflicts.Where(p => p.Token == this.View.Context.ContextId).ToList();
                    foreach (var conflict in conflictsList)
                    {
                        item.ConflictMonitorInfos.Remove(conflict);
                    }
                    // If every conflict was owned by the bill view, the start is marked successful
                    // and the operation proceeds.
                    if (item.ConflictMonitorInfos.Count == 0)
                    {
                        item.StartSuccess = true;
                    }
                }
            }
        }

        /// <summary>
        /// 注册的网控标识列表提交时调用的方法
        /// </summary>
        /// <param name="results"></param>
        /// <returns></returns>
        public override bool CommitNetworkCtrl(List<NetworkCtrlResult> results)
        {
            return DoCommitNetworkCtrl(results);
        }

        /// <summary>
        /// 注册的网控标识列表提交时调用的方法
        /// </summary>
        /// <param name="results"></param>
        /// <returns></returns>
        protected virtual bool DoCommitNetworkCtrl(List<NetworkCtrlResult> results)
        {
            // With network control disabled there is nothing to commit, and the call counts as
            // success.
            if (View.OpenParameter.NetCtrlDisable)
            {
                return true;
            }
            // A null or empty result list succeeds without calling the service.
            if (results == null || results.Count <= 0 || NetworkCtrlServiceHelper.BatchCommitNetCtrl(View.Context, results))
                return true;
            else
                return false;
        }

        /// <summary>
        /// Runs batFun on slices of iBat ids; loopTimes must cover ids.Length. For example, 250 ids
        /// with iBat 100 and loopTimes 3 give slices 0-99, 100-199 and 200-249.
        /// </summary>
        protected IOperationResult DoBatOperate(BatOperate batFun, int loopTimes, int iBat, string[] ids, IOperationResult fullResult, List<object> paras = null)
        {
            bool hasContext = false;
            // On redo, every id goes in one call, and the option copy ignores warnings and
            // interactions.
            if (IsRedo)
            {
                loopTimes = 1;
                iBat = ids.Length;
            }
            OperateOption[] optionArray = new OperateOption[loopTimes];
            for (var i = 0; i < optionArray.Length; i++)
            {
                // Each slice gets its own copy of Option. The copies are merged back only when no
                // slice returned an interaction context.
                optionArray[i] = Option.Copy();
                if (IsRedo)
                {
                    optionArray[i].SetIgnoreWarning(true);
                    optionArray[i].SetIgnoreInteractionFlag(true);
                }
            }
            List<string> successIdList = new List<string>();
            for (int i = 0; i < loopTimes; i++)
            {
                int j = i * iBat;
                var batIds = ids.Skip(j).Take(iBat).ToArray();

                // 启用了多线程，通知前端更新进度
                if (_bUseMultiThread)
                {
                    // The progress text shows j, the count before this slice, so slice i=1 with
                    // iBat 100 shows 100/250.
                    View.Session["ProcessRateValue"] = GetProcessValue(i + 1, loopTimes);
                    View.Session["ProcessTips"] = string.Format(ResManager.LoadKDString("当前处理进度（已处理/总数）：{0}/{1}", "002012000013029", SubSystemType.BOS, new object[0]),
                        j, ids.Length);
                }

                IOperationResult fuResult = null;

                try
                {
                    fuResult = batFun(batIds, optionArray[i], paras);
                }
                catch (KDException ex)
                {
                    // A KDException in one slice becomes a failed result with one fatal error per
                    // id, indexed j+k by its position in ids. Later slices still run.
                    fuResult = new OperationResult();
                    fuResult.IsSuccess = false;
                    fuResult.ValidationErrors = new List<ValidationErrorInfo>();
                    int k = 0;
                    foreach (var id in batIds)
                    {
                        fuResult.ValidationErrors.Add(new ValidationErrorInfo("", id, j + k, j + k, id, ex.Message.TrimEnd(), ResManager.LoadKDString("Northwind提示", "002014030004822", SubSystemType.BOS, new object[0]), ErrorLevel.FatalError));
                        k++;
                    }
                }

                // A successful slice contributes all of its ids, and a failed slice contributes
                // only the keys of SuccessDataEnity.
                if (fuResult.IsSuccess)
                {
                    successIdList.AddRange(batIds);
                }
                else if (fuResult.SuccessDataEnity != null)
                {
                    successIdList.AddRange(fuResult.SuccessDataEnity.Select(dynamicObject => OrmUtils.GetPrimaryKeyValue(dynamicObject, true).ToString()));
                }
                // 如果是重做后的结果，则需要合并原始层的结果
                if (IsRedo)
                {
                    // The original run's result, kept in an option variable, absorbs this redo and
                    // becomes fullResult with its interaction context cleared.
                    var originalResult = Option.GetVariableValue("_DynamicFormOperationResult_", (IOperationResult)null);
                    if (originalResult != null)
                    {
                        originalResult.MergeRedoResult(fullResult, successIdList);
                        fullResult = originalResult;
                        fullResult.InteractionContext = null;
                    }
                    // With no further interaction, the redo ids are cleared and the merged result
                    // is returned; redo always has one loop, so this ends the call.
                    if (fuResult.InteractionContext == null)
                    {
                        fullResult.MergeResult(fuResult);
                        Option.ClearRedoIds();
                        return fullResult;
                    }

                    // Ids that neither succeeded nor have an Error-level error become the redo ids
                    // for the next interaction round.
                    var unhandledIds = ids.Where(id => !successIdList.Contains(id)).ToArray();
                    if (fuResult.ValidationErrors != null)
                    {
                        var errorIds = fuResult.ValidationErrors.Where(o => o.Level == ErrorLevel.Error)
                            .Select(o => o.BillPKID).ToArray();
                        unhandledIds = unhandledIds.Where(o => !errorIds.Contains(o)).ToArray();
                    }
                    Option.SetRedoIds(unhandledIds);
                }

                fullResult.MergeResult(fuResult);
                // A single slice returns immediately after merging its result.
                if (loopTimes == 1)
                {
                    return fullResult;
                }

                if (fuResult.InteractionContext != null)
                    hasContext = true;
            }

            // When no slice needs interaction, each copy's state is merged into Option in slice
            // order.
            if (!hasContext)
            {
                foreach (var option in optionArray)
                {
                    Option.Merge(option);
                }
                return fullResult;
            }
            else
            {
                
                // Otherwise, every id that has not succeeded and has no Error-level error is run
                // again with the shared Option, after warnings and the interaction context are
                // cleared. Those ids are then stored as redo ids.
                var unhandleds = ids.Where(id => !successIdList.Contains(id)).ToArray();
                if (fullResult.ValidationErrors != null)
                {
                    var errors = fullResult.ValidationErrors.Where(o => o.Level == ErrorLevel.Error)
                        .Select(o => o.BillPKID).ToArray();
                    unhandleds = unhandleds.Where(o => !errors.Contains(o)).ToArray();
                    fullResult.ValidationErrors.RemoveAll(o => o.Level == ErrorLevel.Warning);
                }
                fullResult.InteractionContext = null;

                IOperationResult resultContinue = batFun(unhandleds, Option, paras);

                Option.SetRedoIds(unhandleds);

                fullResult.MergeResult(resultContinue);

                return fullResult;
            }
        }

        /// <summary>
        /// 获取从表权限DataRule通过的Id列表
        /// </summary>
        /// <param name="pkIds"></param>
        /// <returns></returns>
        protected bool GetAuthDetailDataRulePassed(List<string> pkIds)
        {
            //检查从表审批授权
            FilterObjectByDataRuleParamenter filterParam = new FilterObjectByDataRuleParamenter(View.BillBusinessInfo, pkIds);
            // Returns one boolean for all pkIds, true when the service returns null or Passed.
            ObjectIdDetialRuleAuthedResult dRule = PermissionServiceHelper.AuthDetailDataRule(View.Context, filterParam);
            return dRule == null || dRule.Passed;
        }
    }
}

/*
 * Runs the order actions of the production-control platform on the ticked grid rows. Submit,
 * audit, unaudit and cancel-assign apply to production or outsourcing orders, and row split is
 * dispatched by order type. MoOrSubDoOperation checks the selection, may ask about unsaved edits,
 * checks function permission and takes network-control locks through ValidateNetWorkCtrl. It then
 * reloads the bills, keeps those in a matching status and either submits them through workflow or
 * sets their status directly, skipping bills that ChkTargetExistWorkFlow reports as still in
 * workflow. Its finally block refreshes row status through SetOrderStatus and commits the locks.
 */
using Kingdee.BOS.Core.DynamicForm;
using Kingdee.BOS.Core.DynamicForm.PlugIn;
using Kingdee.BOS.Core.DynamicForm.PlugIn.Args;
using Kingdee.BOS.Core.Metadata;
using Kingdee.BOS.Core.NetworkCtrl;
using Kingdee.BOS.Core.Permission;
using Kingdee.BOS.Orm;
using Kingdee.BOS.Orm.DataEntity;
using Kingdee.BOS.Resource;
using Kingdee.BOS.ServiceHelper;
using Kingdee.BOS.Util;
using System;
using System.Collections.Generic;
using System.Linq;
using Kingdee.BOS.Workflow.ServiceHelper;
using IxbeNo.Core.MFG.EntityHelper;
using IxbeNo.Core.MFG.Utils;
namespace IxbeNo.MFG.PLN.Business.PlugIn.DynamicForm.PCPlatForm
{
    /// <summary>
    /// 生管平台客户端插件
    /// </summary>
    public partial class PCPlatForm : AbstractDynamicFormPlugIn
    {
        /// <summary>
        /// Shared by the prompt callback and the re-entrant call. It is true only while that nested
        /// call runs, so the unsaved-change prompt is skipped once and shown again on the next
        /// click.
        /// </summary>
        private bool isMoOrSubModifyConfirmed = false;
         /// <summary>
        /// 生产订单、委外订单提交、审核等操作
        /// </summary>
        /// <param name="selectEntryDatas">勾选分录数据</param>
        /// <param name="operation">操作</param>
        private void MoOrSubDoOperation(List<DynamicObject> selectEntryDatas, string operation, BarItemClickEventArgs e)
        {
            // An empty selection cancels the toolbar click before any lock or permission check.
            if (selectEntryDatas.IsEmpty())
            {
                this.View.ShowMessage(ResManager.LoadKDString("未勾选任何生产、委外订单分录", "0151515153521030042742", SubSystemType.MFG));
                e.Cancel = true;
                return;
            }

            //可能存在跨单据的情况
            List<string> fromFormIds = selectEntryDatas.Select(s => s.GetDynamicValue<string>("ORDERFORMID_Id")).Distinct().ToList();
            // Permission, metadata and workflow are resolved for one form id below. Rows from, for
            // example, PRD_MO and SUB_SUBREQORDER together give two ids and stop here.
            if (fromFormIds.Count > 1)
            {
                this.View.ShowMessage(ResManager.LoadKDString("订单提交、审核等操作存在启用工作流的情况，不支持对生产、委外订单同时进行提交，审核等操作，请分开对生产、委外订单进行操作", "0151515153521000027152", SubSystemType.MFG));
                e.Cancel = true;
                return;
            }
            // 弹提示框
            bool isExcute = false;
            // ShowMessage with YesNo does not block. The callback runs after the user answers, so
            // by the time isExcute is tested below it is still false and the method returns.
            // Choosing Yes runs this method again with the prompt skipped, so the operation
            // continues after the answer.
            if ((this.isOrderModify || this.isPPBOMModify) && !this.isMoOrSubModifyConfirmed)
            {
                View.ShowMessage(ResManager.LoadKDString("订单信息或材料信息存在数据改变未保存,是否继续提交、审核等操作?", "0151515153521030047019",
                    SubSystemType.MFG), MessageBoxOptions.YesNo, msResult =>
                {
                    // Only Yes re-enters. Any other answer leaves the flags and data untouched,
                    // and the original call has already returned.
                    if(msResult == MessageBoxResult.Yes)
                    {
                        //继续执行下一步
                        this.isMoOrSubModifyConfirmed = true;
                        // The finally resets the flag even if the nested operation throws, so a
                        // failure cannot make later clicks skip the prompt.
                        try
                        {
                            this.MoOrSubDoOperation(selectEntryDatas, operation, e);
                        }
                        finally
                        {
                            this.isMoOrSubModifyConfirmed = false;
                        }
                    }
                });
            }
            else
            {
                isExcute = true;
            }
            if (!isExcute)
            {
                return;
            }
            #region 校验权限
            //校验是否有提交/审核权限,若有权限继续进行后续动作
            var operationObjName = "Submit"; //提交/审核反提交
            // Maps the toolbar key to the form operation whose permission item is checked. An
            // unmatched key keeps Submit here but is dropped by the default branch further down.
            switch (operation)
            {
                case "tbSubmit":
                case "tbSplitSubmit":
                    operationObjName = "Submit"; //提交
                    break;
                case "tbApprove":
                case "tbSplitApprove":
                    operationObjName = "Audit"; //审核
                    break;
                case "tbReject":
                    operationObjName = "UnAudit"; //反审
                    break;
                case "tbCancelAssign":
                    operationObjName = "CancelAssign"; //反分配
                    break;
            }
            // Exactly one form id remains at this point, because of the check above.
            var fromFormId = fromFormIds.FirstOrDefault();
            var formPermissionMeta = MetaDataServiceHelper.Load(this.Context, fromFormId, true) as FormMetadata;
            var operationObj = formPermissionMeta.BusinessInfo.GetForm().GetOperation(operationObjName); //操作对象
            var authResult = PermissionServiceHelper.FuncPermissionAuth(this.Context, new BusinessObject()
            {
                Id = fromFormId,
                SubSystemId = formPermissionMeta.SubSystemId
            }, operationObj.PermissionItemId); //是否有权限影响点
            if (!authResult.Passed)
            {
                // The message names the order type: PRD_MO gives production order, and any other
                // form id gives outsourcing order.
                this.View.ShowMessage(string.Format(ResManager.LoadKDString("当前用户没有“{0}”的“{1}”权限！", "0151515153521030047020", SubSystemType.MFG),
                    fromFormId == "PRD_MO" ? ResManager.LoadKDString("生产订单", "015098000021306", SubSystemType.MFG) : ResManager.LoadKDString("委外订单", "0151515153521000027155", SubSystemType.MFG), operationObj.OperationName));
                e.Cancel = true;
                return;
            }
            #endregion
            // Collects messages from network control, workflow checks and the status change. It
            // may be replaced outright later while it is still empty.
            IOperationResult operationResult = new OperationResult();
            // Filled as an out value by ValidateNetWorkCtrl. The finally block commits it whether
            // the operation succeeds, fails or returns early.
            List<NetworkCtrlResult> networkRet = new List<NetworkCtrlResult>();
            // Stays empty if the method returns before the filter below, and the finally block
            // passes it to SetOrderStatus either way.
            var fromObjs = new List<DynamicObject>();
            try
            {
                List<long> successIds;
                switch (operation)
                {
                    case "tbSubmit":
                    case "tbSplitSubmit":
                    case "tbSplitApprove":
                    case "tbApprove":
                    case "tbCancelAssign":
                    case "tbReject":
                        // Returns the order ids that passed network control and writes failures
                        // into operationResult. If none passed, only those failures are shown,
                        // though the finally block still runs.
                        successIds = this.ValidateNetWorkCtrl(selectEntryDatas, formPermissionMeta, operationResult,
                    out networkRet);
                        //判断控制是否通过，控制失败提示信息
                        if (ListUtils.IsEmpty(successIds))
                        {
                            this.View.ShowOperationResult(operationResult);
                            return;
                        }
                        break;
                    default:
                        // Any other key returns without changing bills; the finally block still
                        // refreshes status and commits the empty lock list.
                        return;
                }

                List<string> documentStatus = new List<string>();
                string statusName = string.Empty;
               
                // Each operation accepts only certain document statuses. statusName holds the
                // readable names of the same states for the refusal message.
                if (operation == "tbSplitSubmit" || operation == "tbSubmit")
                {
                    //调用提交
                    documentStatus.Add("Z");
                    documentStatus.Add("A");
                    documentStatus.Add("D");
                    statusName = ResManager.LoadKDString("暂存、创建、重新审核", "0151515153521030047022", SubSystemType.MFG);
                }
                //调用审核
                if (operation == "tbSplitApprove" || operation == "tbApprove")
                {
                    documentStatus.Add("B");
                    statusName = ResManager.LoadKDString("审核中", "015098000026978", SubSystemType.MFG);
                }
                //调用反审核
                if (operation == "tbReject")
                {
                    documentStatus.Add("C");
                    statusName = ResManager.LoadKDString("已审核", "015098000026980", SubSystemType.MFG);
                }
                //反分配
                if (operation == "tbCancelAssign")
                {
                    // Cancel-assign accepts the same status as audit.
                    documentStatus.Add("B");
                    statusName = ResManager.LoadKDString("审核中", "015098000026978", SubSystemType.MFG);
                }

                //查找通过条件过滤后的单据明细
                fromObjs = selectEntryDatas.Where(w => successIds.Contains(w.GetDynamicValue<long>("ORDERID"))).ToList();
                //查找明细对应的单据
                var fromPkIds = fromObjs.Select(s => s.GetDynamicValue<object>("ORDERID")).Distinct().ToList();
                var fromBillDatas = BusinessDataServiceHelper.Load(this.Context, fromPkIds.ToArray(), formPermissionMeta.BusinessInfo.GetDynamicObjectType()); //查出的单据数据
                // Bills whose DOCUMENTSTATUS is not in the accepted list are dropped without a
                // message, unless none remain.
                var billDatas = fromBillDatas.Where(w => documentStatus.Contains(w.GetDynamicValue<string>("DOCUMENTSTATUS"))).ToList(); //过滤数据
                if (ListUtils.IsEmpty(billDatas))
                {
                    // With nothing eligible, the locks are committed, the message names the
                    // required states and the operation, and the click is cancelled.
                    this.CommitNetworkCtrl(networkRet);//提交变更控制
                    this.View.ShowMessage(string.Format(ResManager.LoadKDString("选择的订单单据状态不是{0}，无法进行{1}操作！", "0151515153521030047023", SubSystemType.MFG), statusName, operationObj.OperationName));
                    e.Cancel = true;
                    return;
                }

                // Maps bill Id text to bill number. Grouping first keeps ToDictionary from failing
                // if a bill appeared twice.
                Dictionary<string, string> dicBillPkid = billDatas.GroupBy(g => g.GetDynamicObjectItemValue<string>("Id"))
                    .ToDictionary(k => k.Key, v => v.FirstOrDefault().GetDynamicObjectItemValue<string>("BILLNO"));

                if (operation == "tbSplitSubmit" || operation == "tbSubmit")
                {
                    //订单提交校验工作流走提交逻辑，其他不变				
                    var successOpResults = MFGCommonUtil.SubmitWithWorkFlow(this.Context, fromFormId, dicBillPkid, OperateOption.Create());
                    foreach (var operateResult in successOpResults)
                    {
                        if (operationResult.IsNullOrEmpty())
                        {
                            operationResult = operateResult;
                        }
                        else
                        {
                            operationResult.MergeResult(operateResult);
                        }
                    }
                }
                else
                {
                    // Receives, from ChkTargetExistWorkFlow, the ids of bills with no unfinished
                    // workflow instance; only those get their status set directly.
                    var noExists = new List<long>();
                    var operationResultTemp = ChkTargetExistWorkFlow(dicBillPkid, operationObj.OperationName, noExists, fromFormId);
                    // Each id is paired with an empty value to form the input list of
                    // SetBillStatus.
                    var datas = noExists.Select(w => new KeyValuePair<object, object>(w, "")).ToList();
                    if (!ListUtils.IsEmpty(datas))
                    {
                        // Audit uses "1" as the first extra parameter, while unaudit and
                        // cancel-assign switch it to "2".
                        var extendParas = new List<object>() { "1", "" };
                        if(operation == "tbReject" || operation == "tbCancelAssign")
                        {
                            //反审核、反分配
                            extendParas = new List<object>() { "2", "" };
                        }
                        var ops = OperateOption.Create();
                        operationResult = Kingdee.BOS.ServiceHelper.BusinessDataServiceHelper.SetBillStatus(this.View.Context, formPermissionMeta.BusinessInfo, datas, extendParas, operationObjName, ops);
                    }
                    // Adds the workflow refusals to the status result, or uses them alone when no
                    // bill was eligible for SetBillStatus.
                    if (operationResult.IsNullOrEmpty())
                    {
                        operationResult = operationResultTemp;
                    }
                    else
                    {
                        operationResult.MergeResult(operationResultTemp);
                    }
                }
                // Logs the operation name after the result is built, before it is shown.
                WriteLog(string.Format(ResManager.LoadKDString("生管平台订单{0}操作", "0151515153521030047024", SubSystemType.MFG),
                                operationObj.OperationName));
                this.View.ShowOperationResult(operationResult);
            }
            finally
            {
                // Uses the entry ids of every ticked row, not only those that passed control, so
                // every selected line is refreshed.
                var orderEntryIds = selectEntryDatas.Select(s => s.GetDynamicValue<long>("ORDERENTRYID")).Distinct().ToList();
                SetOrderStatus(selectEntryDatas, fromObjs, fromObjs, orderEntryIds, orderEntryIds, operation);
                this.CommitNetworkCtrl(networkRet);
            }
        }

        //检查工作流
        private IOperationResult ChkTargetExistWorkFlow(Dictionary<string,string> billDatas, string operationName, List<long> noExistPkIds,string formId)
        {
            // For each bill, asks whether an unfinished workflow instance exists. If one does, it
            // records a failed entry carrying the bill number and marks the whole result
            // unsuccessful. Otherwise it appends the id, converted to long, to noExistPkIds for
            // the caller.
            IOperationResult operationResult = new OperationResult();
            // 检查是否存在未完成的工作流实例
            foreach (var data in billDatas)
            {
                var pkId = data.Key;
                bool isExist = ProcManageServiceHelper.CheckUnCompletePrcInstExsit(this.Context,
                formId, pkId);
                if (isExist)
                {
                    var bill = data.Value;
                    operationResult.IsSuccess = false;
                    string format = ResManager.LoadKDString("生产、委外订单{0}已关联工作流实例。不允许在生管平台进行{1}！", "0151515153521030047025", SubSystemType.MFG);
                    var strMessage = String.Format(format, bill, operationName);
                    operationResult.OperateResult.Add(new OperateResult() { PKValue = pkId, SuccessStatus = false, Message = strMessage, Name = operationName });
                    continue;
                }
                noExistPkIds.Add(Convert.ToInt64(data.Key));
            }
            return operationResult;
        }

        #region 行拆分
        /// <summary>
        /// Row split works on exactly one row of one order type and hands it to the matching split
        /// routine.
        /// </summary>
        private void OrderSplit(List<DynamicObject> orderEntryDatas, BarItemClickEventArgs e)
        {
            //行拆功能只可单行选中操作，不可多行选中
            var fromFormIds = orderEntryDatas.Select(s => s.GetDynamicValue<string>("ORDERFORMID_Id")).Distinct().ToList();
            // Mixed order forms are refused first, with the click cancelled.
            if (fromFormIds.Count() > 1)
            {
                this.View.ShowMessage("不支持对生产、委外订单同时进行行拆分操作，请分开对生产、委外订单进行操作");
                e.Cancel = true;
                return;
            }
            // More than one ticked row is refused even when all rows belong to the same form.
            if (orderEntryDatas.Count() > 1)
            {
                this.View.ShowMessage("不支持选择多行分录同时进行行拆分，请选择单行分录进行操作");
                e.Cancel = true;
                return;
            }
            // PRD_MO rows go to MoSplitRow and SUB_SUBREQORDER rows to SubSplitRow. Any other form
            // id falls through and nothing happens.
            if (fromFormIds.FirstOrDefault() == "PRD_MO")
            {
                this.MoSplitRow(orderEntryDatas.FirstOrDefault(), e);
            }
            if (fromFormIds.FirstOrDefault() == "SUB_SUBREQORDER")
            {
                this.SubSplitRow(orderEntryDatas.FirstOrDefault(), e);
            }
        }
        #endregion
    }
}

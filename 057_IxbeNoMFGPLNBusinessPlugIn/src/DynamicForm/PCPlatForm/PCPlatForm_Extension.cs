/*
 * Moves the selected production-order and outsourcing-order entries of the platform grid from one
 * state to another and reports the outcome. MOOrSubStateTransfer checks the selection, splits it
 * by ORDERFORMID_Id into a PRD_MO group and a SUB_SUBREQORDER group, and fills a separate
 * OperateOption for each. Reverse operations drop entries whose order is network-locked. Forward
 * operations first settle the execution-date policy, sometimes through a dialog whose callback
 * continues the flow later. SetStatus then calls the two services, merges their results, refreshes
 * order status and shows one combined result. The force-close path writes the forceCloseReason
 * field before SetStatus runs, so that value is shared state.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Kingdee.BOS;
using Kingdee.BOS.Core.DynamicForm;
using Kingdee.BOS.Core.DynamicForm.PlugIn;
using Kingdee.BOS.Core.List;
using Kingdee.BOS.Orm;
using Kingdee.BOS.Orm.DataEntity;
using Kingdee.BOS.Resource;
using Kingdee.BOS.Util;
using IxbeNo.Core.MFG.EntityHelper;
using IxbeNo.Core.MFG.Utils;
using IxbeNo.MFG.ServiceHelper;
using IxbeNo.MFG.ServiceHelper.PRD;
using IxbeNo.MFG.ServiceHelper.SUB;


namespace IxbeNo.MFG.PLN.Business.PlugIn.DynamicForm.PCPlatForm
{
    /// IxbeNo.MFG.PLN.Business.PlugIn.DynamicForm.PCPlatForm
    /// 生管平台客户端插件
    public partial class PCPlatForm : AbstractDynamicFormPlugIn
    {
        /// 订单状态转换
        private void MOOrSubStateTransfer(List<DynamicObject> selectEntryDatas, string operation, bool isForward)
        {
            // An empty selection stops here, so every later step can assume at least one selected
            // row.
            if (ListUtils.IsEmpty(selectEntryDatas))
            {
                View.ShowMessage(ResManager.LoadKDString("未勾选任何生产、委外订单分录", "0151515153521030042742", SubSystemType.MFG));
                return;
            }
            // For force close, the selection itself is replaced by the filtered list, so grouping,
            // SetOrderStatus and the result display only see entries whose DOCUMENTSTATUS is "C"
            // and whose OrderStatus is neither "6" nor "7". For example, with three rows where one
            // has DOCUMENTSTATUS "B", only two go on.
            if (operation == "ForceClose")
            {
                selectEntryDatas = selectEntryDatas.Where(w => w.GetDynamicValue<string>("DOCUMENTSTATUS") == "C" &&
                    w.GetDynamicValue<string>("OrderStatus") != "6" &&
                    w.GetDynamicValue<string>("OrderStatus") != "7").ToList();
                if (ListUtils.IsEmpty(selectEntryDatas))
                {
                    View.ShowErrMessage(ResManager.LoadKDString("订单为审核状态，并且产品类型为主产品，业务状态为计划、计划确认、下达、开工、完工才能强制结案!", "0151515153521000022753", SubSystemType.MFG),
                        "");
                    return;
                }
            }

            List<long> moEntryIds = new List<long>();
            List<long> subEntryIds = new List<long>();
            // Stays "0" unless the forward branch overrides it. The reverse branch never reads it.
            string dateGenerationType = "0";
            OperateOption moOption = OperateOption.Create(); // 操作选项
            OperateOption subOption = OperateOption.Create(); // 操作选项
            // Both option objects get the same variables so the two services run under matching
            // settings.
            moOption.SetVariableValue("ForceNoTransaction", true);//关闭事务特性
            moOption.SetVariableValue("ValidatePermission", true);
            subOption.SetVariableValue("ForceNoTransaction", true);//关闭事务特性
            subOption.SetVariableValue("ValidatePermission", true);
            // 执行日期处理方式(0：系统日期:1：选择日期；)存储在基本用户参数
            string moUsePolicy = GetUseKey("PRD_MO", "PRD_MO_BILLPARAM", "DateGenerateType");
            string subUsePolicy = GetUseKey("SUB_SUBREQORDER", "SUB_RO_UserBillParameter", "DateGenerateType");
            // 取出生产订单跟委外订单
            List<DynamicObject> moEntryDatas = selectEntryDatas.Where(w => w.GetDynamicValue<string>("ORDERFORMID_Id") == "PRD_MO").ToList();
            List<DynamicObject> subEntryDatas = selectEntryDatas.Where(w => w.GetDynamicValue<string>("ORDERFORMID_Id") == "SUB_SUBREQORDER").ToList();
            // Distinct collapses repeated entry ids. For example, rows with ORDERENTRYID 5, 5 and
            // 8 give [5, 8].
            moEntryIds = moEntryDatas.Select(s => s.GetDynamicValue<long>("ORDERENTRYID")).Distinct().ToList();
            subEntryIds = subEntryDatas.Select(s => s.GetDynamicValue<long>("ORDERENTRYID")).Distinct().ToList();
            // A selection that contains only outsourcing entries is rejected for ToStart and
            // UndoToStart.
            if (ListUtils.IsEmpty(moEntryIds) && !ListUtils.IsEmpty(subEntryIds))
            {
                if (operation == "ToStart" || operation == "UndoToStart")
                {
                    View.ShowErrMessage(ResManager.LoadKDString("所选订单是委外订单，不能进行执行至开工或反执行开工操作", "0151515153521030045570", SubSystemType.MFG),
                        "");
                    return;
                }
            }
            // In a mixed selection, the outsourcing entries are silently cleared for ToStart and
            // UndoToStart. For example, two MO rows and one SUB row with ToStart continue with the
            // MO rows only.
            if (!ListUtils.IsEmpty(subEntryIds))
            {
                if (operation == "ToStart" || operation == "UndoToStart")
                {
                    subEntryIds.Clear();
                    subEntryDatas.Clear();
                }
            }

            // Reverse path: entries belonging to orders that the network-control check reports for
            // the given key are removed from the id lists before the service calls.
            if (!isForward)// 反向操作
            {
                List<string> moOrderIds = moEntryDatas.Select(s => s.GetDynamicValue<string>("ORDERID")).Distinct().ToList();
                // 获取生产订单是否被网控锁定
                List<string> existNetModlFroms = MFGServiceHelper.GetNetworkCtrl(Context, moOrderIds, "4981e167322045f0807135140e554b54");
                if (!ListUtils.IsEmpty(existNetModlFroms))
                {
                    // The returned order ids are strings and are parsed with Convert.ToInt64, so a
                    // non-numeric value would throw FormatException.
                    List<long> existNetIds = existNetModlFroms.Select(s => Convert.ToInt64(s)).Distinct().ToList();
                    List<long> especIds = moEntryDatas.Where(w => existNetIds.Contains(w.GetDynamicValue<long>("ORDERID", 0L)))
                        .Select(s => s.GetDynamicValue<long>("ORDERENTRYID")).Distinct().ToList();
                    // Example: moEntryIds [5, 8], order 100 is reported, and entry 8 belongs to
                    // order 100, so the list becomes [5].
                    moEntryIds = moEntryIds.Except(especIds).Distinct().ToList();
                }
                // 获取委外订单是否被网控锁定
                List<string> subOrderIds = subEntryDatas.Select(s => s.GetDynamicValue<string>("ORDERID")).Distinct().ToList();
                List<string> existNetSubModlFroms = MFGServiceHelper.GetNetworkCtrl(Context, subOrderIds, "77ff4e72-0467-4859-8f7d-4b1b42f80b93");
                if (!ListUtils.IsEmpty(existNetSubModlFroms))
                {
                    List<long> existSubIds = existNetSubModlFroms.Select(s => Convert.ToInt64(s)).Distinct().ToList();
                    List<long> especSubIds = subEntryDatas.Where(w => existSubIds.Contains(w.GetDynamicValue<long>("ORDERID", 0L)))
                        .Select(s => s.GetDynamicValue<long>("ORDERENTRYID")).Distinct().ToList();
                    subEntryIds = subEntryIds.Except(especSubIds).Distinct().ToList();
                }

                // 继续进行分录操作
                if (ListUtils.IsEmpty(moEntryIds) && ListUtils.IsEmpty(subEntryIds))
                {
                    View.ShowErrMessage(ResManager.LoadKDString("当前订单反执行行操作与业务操作-“修改”冲突，请稍后再使用。", "0151515153521030042778", SubSystemType.MFG),
                        "");
                    return;
                }

                // 组装参数
                ListSelectedRowCollection moRows = new ListSelectedRowCollection();
                ListSelectedRowCollection subRows = new ListSelectedRowCollection();
                // The selected-row collection is built from every entry row of the group and
                // handed to the service through the "_BillOperationSelectedRows_" option variable.
                foreach (var entry in moEntryDatas)
                {
                    long orderId = entry.GetDynamicValue<long>("ORDERID");
                    long entryId = entry.GetDynamicValue<long>("ORDERENTRYID");
                    int entrySeq = entry.GetDynamicValue<int>("ORDERSEQ");
                    ListSelectedRow moRow = new ListSelectedRow(Convert.ToString(orderId), Convert.ToString(entryId),
                        entrySeq, "PRD_MO");
                    moRows.Add(moRow);
                }
                moOption.SetVariableValue("_BillOperationSelectedRows_", moRows);
                foreach (var entry in subEntryDatas)
                {
                    long orderId = entry.GetDynamicValue<long>("ORDERID");
                    long entryId = entry.GetDynamicValue<long>("ORDERENTRYID");
                    int entrySeq = entry.GetDynamicValue<int>("ORDERSEQ");
                    ListSelectedRow subRow = new ListSelectedRow(Convert.ToString(orderId), Convert.ToString(entryId),
                        entrySeq, "SUB_SUBREQORDER");
                    subRows.Add(subRow);
                }
                subOption.SetVariableValue("_BillOperationSelectedRows_", subRows);
                SetStatus(selectEntryDatas, moEntryIds, subEntryIds, moEntryDatas,
                    subEntryDatas, operation, moOption, subOption);
            }
            else // 正向操作
            {
                // When both groups are present, their date policies must match. For example, MO
                // "1" with SUB "0" stops with a message. With a single group, that group's policy
                // is used.
                if (!ListUtils.IsEmpty(moEntryDatas) && !ListUtils.IsEmpty(subEntryDatas))// 两个界面混合操作
                {
                    if (moUsePolicy != subUsePolicy)
                    {
                        View.ShowMessage(ResManager.LoadKDString("生产订单用户参数与委外订单用户参数中执行方式不一致，请分开执行生产、委外订单", "0151515153521000022755", SubSystemType.MFG));
                        return;
                    }
                    dateGenerationType = moUsePolicy;
                }
                if (!ListUtils.IsEmpty(moEntryDatas) && ListUtils.IsEmpty(subEntryDatas))
                {
                    dateGenerationType = moUsePolicy;
                }
                if (ListUtils.IsEmpty(moEntryDatas) && !ListUtils.IsEmpty(subEntryDatas))
                {
                    dateGenerationType = subUsePolicy;
                }
                // "执行日期方式"选择了“单据日期”，则也提示不允许多张单一起执行，让用户分开每张单执行。
                if (dateGenerationType == "2")
                {
                    // Under policy "2", each group may hold entries of only one order. Two MO
                    // entries of order 100 pass, but entries of orders 100 and 101 are rejected.
                    // One MO order together with one SUB order also passes, and each group gets
                    // its own date.
                    List<long> moDocIds = moEntryDatas.Select(s => s.GetDynamicValue<long>("ORDERID")).Distinct().ToList();
                    List<long> subDocIds = subEntryDatas.Select(s => s.GetDynamicValue<long>("ORDERID")).Distinct().ToList();
                    if (moDocIds.Count() > 1 || subDocIds.Count() > 1)
                    {
                        View.ShowMessage(ResManager.LoadKDString("执行日期方式为单据日期，请分别选择每张单执行，不能多张单一起执行！", "0151515153521000022756", SubSystemType.MFG));
                        return;
                    }
                    if (!ListUtils.IsEmpty(moEntryIds))
                    {
                        // FirstOrDefault is not null here, because a non-empty moEntryIds is
                        // always derived from a non-empty moEntryDatas. The same holds for the SUB
                        // group below.
                        DateTime exeTime = moEntryDatas.FirstOrDefault().GetDynamicValue<DateTime>("ORDERDATE");
                        moOption.SetVariableValue("ExeCuteTime", exeTime);
                    }
                    if (!ListUtils.IsEmpty(subEntryIds))
                    {
                        DateTime exeTime = subEntryDatas.FirstOrDefault().GetDynamicValue<DateTime>("ORDERDATE");
                        subOption.SetVariableValue("ExeCuteTime", exeTime);
                    }
                }
                // Under policy "1", the MFG_SetDate dialog decides the date. Its callback runs
                // SetStatus only when a date comes back, so cancelling ends the operation. Under
                // policy "2", the ORDERDATE already stored is kept. Any other value goes straight
                // to SetStatus.
                if (operation != "ForceClose")
                {
                    if (dateGenerationType == "1") // 选择日期
                    {
                        DynamicFormShowParameter showParameter = new DynamicFormShowParameter();
                        showParameter.FormId = "MFG_SetDate";
                        showParameter.PageId = Guid.NewGuid().ToString();
                        View.ShowForm(showParameter, x =>
                        {
                            DateTime? result = (DateTime?)x.ReturnData;
                            if (result == null)
                            {
                                return;
                            }
                            moOption.SetVariableValue("ExeCuteTime", result);
                            subOption.SetVariableValue("ExeCuteTime", result);
                            SetStatus(selectEntryDatas, moEntryIds, subEntryIds, moEntryDatas,
                                subEntryDatas, operation, moOption, subOption);
                        });
                    }
                    else // 系统日期
                    {
                        SetStatus(selectEntryDatas, moEntryIds, subEntryIds, moEntryDatas,
                            subEntryDatas, operation, moOption, subOption);
                    }
                }
                // Force close always opens the modal PRD_ForceClose form and passes it the policy
                // value.
                if (operation == "ForceClose")
                {
                    DynamicFormShowParameter ShowParameter = new DynamicFormShowParameter();
                    ShowParameter.FormId = "PRD_ForceClose";
                    ShowParameter.PageId = Guid.NewGuid().ToString();
                    ShowParameter.OpenStyle.ShowType = ShowType.Modal;
                    ShowParameter.CustomParams["ExeCuteTimeType"] = dateGenerationType;
                    View.ShowForm(ShowParameter, x =>
                    {
                        object returnResult = x.ReturnData;
                        // An empty return means the form was dismissed, so nothing is executed.
                        if (ObjectUtils.IsNullOrEmpty(x.ReturnData))
                        {
                            return;
                        }
                        //如果日期类型为"选择日期"，则构造参数，传递到操作中
                        if (dateGenerationType.Equals("1"))
                        {
                            // The return data is read as an object array. Index 0 holds the date
                            // and is only used under policy "1", so under policy "2" the ORDERDATE
                            // set earlier stays in effect.
                            DateTime? dt = (DateTime?)((object[])returnResult)[0];
                            moOption.SetVariableValue("ExeCuteTime", dt);
                            subOption.SetVariableValue("ExeCuteTime", dt);
                        }
                        // The reason must be stored in the field before SetStatus, which runs
                        // right after it.
                        forceCloseReason = (LocaleValue)((object[])returnResult)[1];
                        SetStatus(selectEntryDatas, moEntryIds, subEntryIds, moEntryDatas,
                            subEntryDatas, operation, moOption, subOption);
                    });
                }
            }
        }

        /// 分别调用对应的服务单据转换
        private void SetStatus(List<DynamicObject> selectEntryDatas, List<long> moEntryIds, List<long> subEntryIds,
            List<DynamicObject> moEntryDatas, List<DynamicObject> subEntryDatas, string operation, OperateOption moOption, OperateOption subOption)
        {
            // Both results start as empty objects so the merge below works even when one group is
            // skipped.
            IOperationResult moResult = new OperationResult();
            IOperationResult subResult = new OperationResult();

            if (!ListUtils.IsEmpty(moEntryIds))
            {
                moResult = MOServiceHelper.MOStateTransfer(Context, moEntryIds, operation, moOption);
                // When the service returns no result rows, GetOperationResult builds them from the
                // entry data, the ids, the operation name and the form id. Otherwise the first
                // message is copied into an added success row whose PKValue comes from the FID of
                // the first entry, so the row has a key for the filter below.
                if (moResult.OperateResult.Count == 0)
                {
                    GetOperationResult(moResult, moEntryDatas, moEntryIds, GetOperationName(operation), "PRD_MO");
                }
                else
                {
                    var message = moResult.OperateResult[0].Message;
                    moResult.OperateResult.Add(new OperateResult
                    {
                        SuccessStatus = true,
                        Message = message,
                        MessageType = MessageType.Normal,
                        PKValue = moEntryDatas.FirstOrDefault().GetDynamicValue<long>("FID")
                    });
                }
            }
            if (!ListUtils.IsEmpty(subEntryIds))
            {
                // Same handling as the MO group, but through the outsourcing service with its own
                // option object.
                subResult = SubReqServiceHelper.SUBStateTransfer(Context, subEntryIds, operation, subOption);
                if (subResult.OperateResult.Count == 0)
                {
                    GetOperationResult(subResult, subEntryDatas, subEntryIds, GetOperationName(operation), "SUB_SUBREQORDER");
                }
                else
                {
                    var message = subResult.OperateResult[0].Message;
                    subResult.OperateResult.Add(new OperateResult
                    {
                        SuccessStatus = true,
                        Message = message,
                        MessageType = MessageType.Normal,
                        PKValue = subEntryDatas.FirstOrDefault().GetDynamicValue<long>("FID")
                    });
                }
            }

            IOperationResult operationResult = new OperationResult();
            // MO results come first in the merged result, followed by SUB results.
            operationResult.MergeResult(moResult);
            operationResult.MergeResult(subResult);
            // 踢出没有主键的数据
            List<OperateResult> wrongResults = operationResult.OperateResult.Where(w => ObjectUtils.IsNullOrEmpty(w.PKValue)).ToList();
            foreach (var wrong in wrongResults)
            {
                operationResult.OperateResult.Remove(wrong);
            }
            // 更新订单状态
            SetOrderStatus(selectEntryDatas, moEntryDatas, subEntryDatas, moEntryIds, subEntryIds, operation);
            // 显示执行结果
            FormUtils.ShowOperationResult(View, operationResult, null);
        }

    }
}

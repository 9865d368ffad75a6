/*
 * Reports per-row success messages after an order operation, turns operation codes into localized
 * display names, reads one stored user parameter, and refreshes the grid's order-status columns.
 * GetOperationResult adds a success entry to the operation result for each requested order row
 * that has no validation error. It picks the production-order or outsourcing-order wording by form
 * id. SetOrderStatus loads the conversion records for the affected production and outsourcing
 * entries and groups them by entry id. It runs the force-close or undo side effects, then copies
 * status values into each selected grid row before calling SetFieldControl once.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Kingdee.BOS.Core.CommonFilter;
using Kingdee.BOS.Core.DynamicForm;
using Kingdee.BOS.Core.DynamicForm.PlugIn;
using Kingdee.BOS.Core.DynamicForm.PlugIn.Args;
using Kingdee.BOS.Core.DynamicForm.PlugIn.ControlModel;
using Kingdee.BOS.Core.Enums;
using Kingdee.BOS.Core.Metadata;
using Kingdee.BOS.JSON;
using Kingdee.BOS.Orm.DataEntity;
using Kingdee.BOS.Resource;
using Kingdee.BOS.ServiceHelper;
using Kingdee.BOS.Util;
using IxbeNo.Core.MFG;
using IxbeNo.Core.MFG.EnumConst;
using IxbeNo.Core.MFG.EntityHelper;
using IxbeNo.Core.MFG.Utils;
using IxbeNo.MFG.ServiceHelper;
using IxbeNo.MFG.ServiceHelper.PLN;
using IxbeNo.MFG.ServiceHelper.PRD;
using IxbeNo.MFG.ServiceHelper.SUB;

namespace IxbeNo.MFG.PLN.Business.PlugIn.DynamicForm.PCPlatForm
{
    // ReSharper disable once InconsistentNaming
    public partial class PCPlatForm : AbstractDynamicFormPlugIn
    {
        #region 公共方法
        /// <summary>
        /// 处理提示
        /// </summary>
        private void GetOperationResult(IOperationResult result, List<DynamicObject> moDatas, List<long> moEntryIds, string operationName, string formId)
        {
            // Each validation error's BillPKID is read as an entry id, because it is compared
            // against ORDERENTRYID below rather than against the order header id.
            var errLogEntryIds = result.ValidationErrors.Select(s => Convert.ToInt64(s.BillPKID)).ToList();
            foreach (var moInfo in moDatas)
            {
                var billNo = moInfo.GetDynamicValue("OrderBillNo", (string)null);
                var moId = moInfo.GetDynamicValue("ORDERID", 0L);
                var moEntryId = moInfo.GetDynamicValue("ORDERENTRYID", 0L);
                // A row is reported only if its entry was part of the operation and has no
                // validation error. For example, with moEntryIds {10, 11} and an error on 11, only
                // entry 10 gets a message. Duplicate rows for one entry each add a message.
                if (!moEntryIds.Contains(moEntryId) || errLogEntryIds.Contains(moEntryId))
                {
                    continue;
                }

                var seq = moInfo.GetDynamicValue("ORDERSEQ", 0);
                // PKValue is the order header id, so several entries of one order produce several
                // results that share the same PKValue.
                result.OperateResult.Add(new OperateResult
                {
                    SuccessStatus = true,
                    Message = formId == FormIdConst.PRD_MO
                                  ? GetMoMessage(billNo, seq, operationName)
                                  : GetSubMessage(billNo, seq, operationName),
                    MessageType = MessageType.Normal,
                    PKValue = moId,
                });
            }
        }

        private string GetMoMessage(string billNo, int seq, string operationName)
        {
            // Format slots are {0} bill number, {1} row sequence and {2} the localized operation
            // name, for example from GetOperationName.
            var message = string.Format(ResManager.LoadKDString("生产订单{0}第{1}行分录{2}成功！",
                                                                "015077000012705",
                                                                SubSystemType.MFG),
                                        billNo,
                                        seq,
                                        operationName);
            return message;
        }

        protected string GetSubMessage(string billNo, int seq, string operationName)
        {
            var message = string.Format(ResManager.LoadKDString("委外订单{0}第{1}行分录{2}成功！",
                                                                "015084000012737",
                                                                SubSystemType.MFG),
                                        billNo,
                                        seq,
                                        operationName);
            return message;
        }

        //获取用户工具 界面参数
        private string GetUseKey(string formId, string useFormId, string parameterKey)
        {
            // The metadata of useFormId supplies the BusinessInfo that the user-parameter load
            // needs.
            var dealPolicyFormMetadata = (FormMetadata)MetaDataServiceHelper.Load(this.Context, useFormId, true);
            var contextUserId = this.Context.UserId;
            // Loads the "UserParameter" object that the current user saved for formId.
            var userParameter = UserParamterServiceHelper.Load(this.Context,
                                                               dealPolicyFormMetadata.BusinessInfo,
                                                               contextUserId,
                                                               formId,
                                                               "UserParameter");
            var sourceOptPoint = "0";
            // When nothing is stored, "0" is returned. Otherwise the value under parameterKey is
            // returned, falling back to the null default passed to GetDynamicValue.
            if (ObjectUtils.IsNullOrEmptyOrWhiteSpace(userParameter))
            {
                return sourceOptPoint;
            }

            sourceOptPoint = userParameter.GetDynamicValue(parameterKey, (string)null);
            return sourceOptPoint;
        }

        /// <summary>
        /// The match is exact and case-sensitive: "UNDOTOPLANCONFIRM" must arrive in upper case,
        /// while the other codes are mixed case. Any unmatched code, null included, falls through
        /// to the default name.
        /// </summary>
        private static string GetOperationName(string stateCode)
        {
            string name = string.Empty;
            switch (stateCode)
            {
                case "ToPlanConfirm":
                    name = ResManager.LoadKDString("执行至计划确认", "0151515153521030042783", SubSystemType.MFG);

                    break;
                case "UNDOTOPLANCONFIRM":
                    name = ResManager.LoadKDString("反执行至计划确认", "0151515153521030042784", SubSystemType.MFG);
                    break;
                case "ToRelease":
                    name = ResManager.LoadKDString("执行至下达", "0151515153521030042785", SubSystemType.MFG);

                    break;
                case "UndoToRelease":
                    name = ResManager.LoadKDString("反执行至下达", "0151515153521000022762", SubSystemType.MFG);

                    break;
                case "ToStart":
                    name = ResManager.LoadKDString("执行至开工", "0151515153521030042787", SubSystemType.MFG);

                    break;
                case "UndoToStart":
                    name = ResManager.LoadKDString("反执行至开工", "0151515153521030042788", SubSystemType.MFG);

                    break;
                case "ToFinish":
                    name = ResManager.LoadKDString("执行至完工", "0151515153521030042789", SubSystemType.MFG);

                    break;
                case "UndoToFinish":
                    name = ResManager.LoadKDString("反执行至完工", "0151515153521030042790", SubSystemType.MFG);

                    break;
                case "ToClose":
                    name = ResManager.LoadKDString("执行至结案", "0151515153521030042791", SubSystemType.MFG);

                    break;
                case "ForceClose":
                    name = ResManager.LoadKDString("强制结案", "0151515153521030042792", SubSystemType.MFG);

                    break;
                case "UndoToPlan":
                    name = ResManager.LoadKDString("反执行至计划", "0151515153521030042793", SubSystemType.MFG);

                    break;
                default:
                    name = ResManager.LoadKDString("计划确认", "0151515153521000022770", SubSystemType.MFG);

                    break;
            }

            return name;
        }

        private void SetOrderStatus(List<DynamicObject> selectEntryDatas, List<DynamicObject> moEntryDatas,
                                    List<DynamicObject> subEntryDatas,
                                    List<long> moEntryIds, List<long> subEntryIds, string operation)
        {
            // 找到生产订单最新的转换记录：FCHANGEBILLID
            var tranferDatas = PCPlatForgaldeRoHelper.GetAfterMoTranferDatas(this.Context, moEntryIds);
            // Starts as an empty dictionary so that TryGetValue in the row loop works even when no
            // production-order records were found.
            Dictionary<long, IGrouping<long, DynamicObject>> tranferGroups = new Dictionary<long, IGrouping<long, DynamicObject>>();
            if (!ListUtils.IsEmpty(tranferDatas))
            {
                // Each entry id maps to all of its conversion records. Only the first record of
                // each group is read later.
                tranferGroups = tranferDatas.GroupBy(g => g.GetDynamicValue("FENTRYID", 0L))
                                            .ToDictionary(d => d.Key);
            }

            // 找到委外订单最新的转换记录：FCHANGEBILLID
            var tranferDatas1 = PCPlatForgaldeRoHelper.GetAfterSubTranferDatas(this.Context, subEntryIds);

            // Same grouping as above, for outsourcing-order entries, looked up when a row's form
            // is SUB_SUBREQORDER.
            Dictionary<long, IGrouping<long, DynamicObject>> tranferGroups1 = new Dictionary<long, IGrouping<long, DynamicObject>>();
            if (!ListUtils.IsEmpty(tranferDatas1))
            {
                tranferGroups1 = tranferDatas1.GroupBy(g => g.GetDynamicValue("FENTRYID", 0L))
                                              .ToDictionary(d => d.Key);
            }

            // 强制结案的时候清除行ID
            if (operation == FormOperationEnum.ForceClose.ToString())
            {
                // Force close is handled before the undo branch. The operation string can equal
                // only one of these names, so at most one branch runs.
                ForClose(moEntryDatas, subEntryDatas);
            }

            // Only these five undo operations clear force-close reasons.
            if (operation == FormOperationEnum.UndoToPlan.ToString()
                || operation == FormOperationEnum.UndoToPlanConfirm.ToString()
                || operation == FormOperationEnum.UndoToRelease.ToString()
                || operation == FormOperationEnum.UndoToStart.ToString()
                || operation == FormOperationEnum.UndoToFinish.ToString())
            {
                if (!ListUtils.IsEmpty(tranferDatas))
                {
                    // An entry qualifies if any of its records has FSTATUS other than "6" or "7".
                    // For example, an entry with records "3" and "7" is still cleared, because the
                    // "3" record passes.
                    var moList = tranferDatas.Where(w =>
                                                        w.GetDynamicValue("FSTATUS", (string)null) != "6"
                                                        && w.GetDynamicValue("FSTATUS", (string)null) != "7").ToList();
                    if (!ListUtils.IsEmpty(moList))
                    {
                        // Distinct removes repeated ids when one entry has several qualifying
                        // records.
                        var clearEntryIds = moList.Select(s => s.GetDynamicValue("FENTRYID", 0L)).Distinct().ToList();
                        MOServiceHelper.ClearForceCloseReason(this.Context, clearEntryIds);
                    }
                }

                if (!ListUtils.IsEmpty(tranferDatas1))
                {
                    var subList = tranferDatas1.Where(w =>
                                                          w.GetDynamicValue("FSTATUS", (string)null) != "6"
                                                          && w.GetDynamicValue("FSTATUS", (string)null) != "7").ToList();
                    if (!ListUtils.IsEmpty(subList))
                    {
                        var clearEntryIds = subList.Select(s => s.GetDynamicValue("FENTRYID", 0L)).Distinct().ToList();
                        SubReqServiceHelper.ClearForceCloseReason(this.Context, clearEntryIds);
                    }
                }
            }

            // The system date is read once and shared by every row's overdue check.
            var sysDate = MFGServiceHelper.GetSysDate(this.Context);
            foreach (var rowData in selectEntryDatas)
            {
                // Seq is 1-based, so every SetValue/GetValue below uses seq - 1 as the grid row
                // index.
                var seq = rowData.GetDynamicValue("Seq", 0);
                var orderEntryId = rowData.GetDynamicValue("ORDERENTRYID", 0L);
                IGrouping<long, DynamicObject> data = null;
                // The row's order form id picks which dictionary to search. Any other form id
                // leaves data null, and the row is skipped.
                var orderFormName = rowData.GetDynamicValue("ORDERFORMID_Id", (string)null);
                if (orderFormName == FormIdConst.PRD_MO)
                {
                    tranferGroups.TryGetValue(orderEntryId, out data);
                }

                if (orderFormName == "SUB_SUBREQORDER")
                {
                    tranferGroups1.TryGetValue(orderEntryId, out data);
                }

                // Rows without conversion records keep their current status columns unchanged.
                if (ListUtils.IsEmpty(data))
                {
                    continue;
                }

                // The first record in the group's returned order is the source for both the order
                // status and the document status below.
                var orderStatus = data.FirstOrDefault().GetDynamicValue("FSTATUS", (string)null);
                this.View.Model.SetValue("FORDERStatus", orderStatus, seq - 1);

                // 执行状态
                var orderDate = this.View.Model.GetValue("PlanFinishDate", seq - 1, default(DateTime));
                // The plan finish date goes through EndDateTimeOfDay before the comparison. For
                // example, a row planned for yesterday with status "3" gets execute status "1".
                if (DateTimeFormatUtils.EndDateTimeOfDay(orderDate) < sysDate)
                {
                    // 延期未开始
                    if (orderStatus == "1" || orderStatus == "2" || orderStatus == "3" || orderStatus == "4")
                    {
                        this.View.Model.SetValue("FEXECUTESTATUS", "1", seq - 1);
                    }
                }

                // Same date test as above, with a disjoint status set ("5" and "6"), so at most
                // one assignment happens. Rows with other statuses, or that are not overdue, keep
                // their previous FEXECUTESTATUS.
                if (DateTimeFormatUtils.EndDateTimeOfDay(orderDate) < sysDate)
                {
                    // 延期未完工
                    if (orderStatus == "5" || orderStatus == "6")
                    {
                        this.View.Model.SetValue("FEXECUTESTATUS", "2", seq - 1);
                    }
                }

                // 单据状态
                var orderDocumentStatus = data.FirstOrDefault().GetDynamicValue("FDOCUMENTSTATUS", (string)null);
                // The document status is written even when the date checks changed nothing.
                this.View.Model.SetValue("FDOCUMENTSTATUS", orderDocumentStatus, seq - 1);
            }

            // Called once after the loop, even when every row was skipped.
            this.SetFieldControl();
        }
        #endregion
    }
}

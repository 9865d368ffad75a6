/*
 * Cancels production scheduling for rows picked in either of two grids, and opens a production
 * order when its number cell button is clicked. Both cancel paths collect the checked rows, group
 * them by order id and pass the groups to a server method that runs as a background task behind a
 * loading form. When the task ends, a callback merges validation errors and results into one
 * message list. It then updates only the rows whose order succeeded. ScheduleCancelAll first
 * filters rows through ScheduleCancleValidate using two system parameters, and the plan dates it
 * rejects are reported with the task results.
 */
using
    Kingdee.BOS;
using
    Kingdee.BOS.Core.CommonFilter;
using
    Kingdee.BOS.Core.DynamicForm;
using
    Kingdee.BOS.Core.DynamicForm.PlugIn.Args;
using
    Kingdee.BOS.Core.Metadata;
using
    Kingdee.BOS.Core.Metadata.EntityElement;
using
    Kingdee.BOS.Core.SqlBuilder;
using
    Kingdee.BOS.Core.Validation;
using
    Kingdee.BOS.Orm.DataEntity;
using
    Kingdee.BOS.Resource;
using
    Kingdee.BOS.ServiceHelper;
using
    Kingdee.BOS.Util;
using
    IxbeNo.Core.BD;
using
    IxbeNo.Core.MFG.Common;
using
    IxbeNo.Core.MFG.EntityHelper;
using
    IxbeNo.Core.MFG.Utils;
using
    IxbeNo.MFG.ServiceHelper;
using
    IxbeNo.MFG.ServiceHelper.PRD;
using
    System;
using
    System.Collections.Generic;
using
    System.ComponentModel;
using
    System.Data;
using
    System.Linq;
using
    Kingdee.BOS.Core.DynamicForm.PlugIn;

namespace
    IxbeNo.MFG.PRD.Business.PlugIn.DynamicForm
{
    public partial class MultiLineMoScheduling
        : AbstractDynamicFormPlugIn
    {
        /// <summary>
        /// 取消排产
        /// </summary>
        private void ScheduleCancel()
        {
            // Only checked rows whose SureStatus is '1' are cancelled; a missing status reads as
            // '\0', so those rows are left out.
            List<DynamicObject> selectRowsLst = GetSelectRows("EntityScheduleDetail", "IsSelect");
            List<DynamicObject> selectCancelRows = selectRowsLst.Where(x => x.GetDynamicObjectItemValue<char>("SureStatus", '\0') == '1').ToList();
            
            // With no confirmed row selected, the method stops before any task is built.
            if (ListUtils.IsEmpty(selectCancelRows))
            {
                View.ShowMessage(ResManager.LoadKDString("至少选择一行已确认状态的分录进行取消排产！", "0151515153530000012883", SubSystemType.MFG), MessageBoxType.Notice);
                return;
            }
                
            // Grouping by MoId2 gives one entry per order, and rows with no MoId2 fall under key
            // 0. For example, rows with order ids 5, 5 and 7 give key 5 with two rows and key 7
            // with one.
            Dictionary<long, IGrouping<long, DynamicObject>> dicSelectRowGroup = selectCancelRows.GroupBy(x => x.GetDynamicObjectItemValue<long>("MoId2",0)).ToDictionary(x => x.Key);
            TaskProxyItem taskItem = new TaskProxyItem();

            // The two cancel paths pass the same parameter list except for the fourth and fifth
            // values: false and "ScheduleDetail" here, true and "scheduedEntity" in
            // ScheduleCancelAll.
            List<object> paraLst = new List<object> { Context, dicSelectRowGroup, taskItem.TaskId,false,"ScheduleDetail" };
            taskItem.Parameters = paraLst.ToArray();
            // The service is named by an assembly-qualified type string, so renaming that class or
            // assembly is not caught at compile time.
            taskItem.ClassName = $"IxbeNo.MFG.PRD.App.Core.MultiLineMoScheduling.MultiLineMoScheduleService,IxbeNo.MFG.PRD.App.Core";
            taskItem.MethodName = "ScheduleCancel";
            taskItem.ProgressQueryInterval = 1;
            taskItem.Title = ResManager.LoadKDString("生产订单排产明细表体-[取消排产]操作", "0151515153530000012878", SubSystemType.MFG);
            // The callback runs once the background task completes, receiving its operation
            // result.
            FormUtils.ShowLoadingForm(View, taskItem, null, true, (IOperationResult op) =>
            {
                // 生产订单的分录主键和编码关系构造
                Dictionary<long, string> moEntryRelLst = selectRowsLst.DistinctBy(x => 
                x.GetDynamicObjectItemValue<long>("MoEntryId2",0)).ToDictionary(x => 
                x.GetDynamicObjectItemValue<long>("MoEntryId2",0), x => 
                x.GetDynamicObjectItemValue<string>("MONumber2",null));
                //构建取消排产结果消息体
                OperateResultCollection resultMsgs = new OperateResultCollection();
                // The lookup map is built from all checked rows, not only the confirmed ones;
                // DistinctBy keeps the first row per MoEntryId2 so ToDictionary does not throw on
                // repeats.
                foreach(ValidationErrorInfo errorInfo in op.ValidationErrors)
                {
                    string moNum=string.Empty;
                    // If BillPKID matches no entry id, TryGetValue leaves moNum null, and the
                    // message shows empty brackets.
                    moEntryRelLst.TryGetValue(Convert.ToInt64(errorInfo.BillPKID),out moNum);
                    resultMsgs.Add(new OperateResult{
						Message=string.Format(ResManager.LoadKDString("生产订单[{0}]对应的{1}","0151515153530000012879",SubSystemType.MFG), moNum,errorInfo.Message),
						MessageType=MessageType.FatalError,
						Name=ResManager.LoadKDString("生产订单保存","0151515153530000012880",SubSystemType.MFG),
						PKValue=errorInfo.BillPKID,
						RowIndex=0,
						SuccessStatus=false,
					});
                }
                // Each server result is copied into the combined list as a success message,
                // keeping its text and key.
                foreach(OperateResult resultMsg in op.OperateResult)
                {
                    resultMsgs.Add(new OperateResult{
						Message=resultMsg.Message,
						MessageType=MessageType.Normal,
						Name=ResManager.LoadKDString("生产订单保存","0151515153530000012880",SubSystemType.MFG),
						PKValue=resultMsg.PKValue,
						RowIndex=0,
						SuccessStatus=true,
					});
                }
                // The result dialog is shown only when there is at least one error or result.
                if (!resultMsgs.IsEmpty())
                {
                    View.ShowOperateResult(resultMsgs);
                }
                // Succeeded order ids must be read here, before the two clears below empty op's
                // collections.
                List<long> needControlMoIds = op.OperateResult.Where(x => x.SuccessStatus).Select(x => Convert.ToInt64(x.PKValue)).ToList();
                op.OperateResult.Clear();
                op.ValidationErrors.Clear();
                // If nothing succeeded, the grid is left exactly as it was.
                if (ListUtils.IsEmpty(needControlMoIds))
                {
                    return;
                }

                // The succeeded ids are matched back to confirmed rows by MoId2, so every row of a
                // succeeded order is updated.
                List<DynamicObject> entityObjs = selectCancelRows.Where(x => needControlMoIds.Contains(x.GetDynamicObjectItemValue<long>("MoId2",0))).ToList();
                BindLineScheduleInfoTab(false);
                entityObjs.ForEach(x =>
                {
                    // This changes only the data objects; the grid shows the new status after the
                    // UpdateView call below.
                    x.SetDynamicObjectItemValue("SureStatus", '0');
                });
                View.UpdateView("FEntityScheduleDetail");
                // Field enabling is recomputed after SureStatus changes, since the rows are no
                // longer confirmed.
                SetFieldEnable();
                // Runs on the same cancelled rows, after the status reset.
                ReduceOrAddSchedulingQty(entityObjs, true, false);
            });
        }

        /// <summary>
        /// 已排工单取消排产
        /// </summary>
        private void ScheduleCancelAll()
        {
            // This path reads the scheduled grid and its own selection field, IsSelect1.
            List<DynamicObject> selectRowsLst = GetSelectRows("EntityScheduled", "IsSelect1");
            if (ListUtils.IsEmpty(selectRowsLst))
            {
                View.ShowMessage(ResManager.LoadKDString("至少选择一行已排产明细分录进行取消排产！", "0151515153530000012877", SubSystemType.MFG), MessageBoxType.Notice);
                return;
            }
            
            // 存在不能取消排产的情况
            List<DynamicObject> selectRowsLstNew = new List<DynamicObject>();
            List<DateTime> detailSeqLst = new List<DateTime>();
            // The date is cut to the start of the day. At 14:30, a plan date of 09:00 today is not
            // earlier than dateNow (00:00 today), so it is not rejected.
            DateTime dateNow = MFGServiceHelper.GetSysDate(Context).BeginDateTimeOfDay(); //系统日期
            List<DynamicObject> scheduleDetailRowIdObjs = new List<DynamicObject>();

            #region 判断是否勾选参数不允许删除当前日期之前或已执行过的排产明细
            // The org id falls back to -1 when the model has none.
            long prdOrgId = DataEntityExtend.GetDynamicValue<long>(View.Model.DataObject, "PrdOrgId_Id", -1L);
            // Executed-detail data is fetched only when this parameter is on; otherwise the list
            // stays empty and the executed check is skipped per row.
            bool notAllowDeleteScheduledDetail = MFGServiceHelper.GetSystemProfile<bool>(Context, prdOrgId, "MFG_SBDSysParameter", "NotAllowDeleteScheduledDetail");
            if (notAllowDeleteScheduledDetail)
            {
                // Rows with an empty RowId1 are not sent to the executed-data query.
                List<string> detailRowIds = selectRowsLst.Where(x => !StringUtils.IsEmpty(x.GetDynamicObjectItemValue<string>("RowId1"))).Select(x => x.GetDynamicObjectItemValue<string>("RowId1")).ToList();
                scheduleDetailRowIdObjs = MultiLineMoScheduleServiceHelper.GetMoScheduleDetailExecutedData(Context, detailRowIds);              
            }
            foreach (var detail in selectRowsLst)
            {
                // detailSeqLst is shared across all rows and collects each rejected plan date
                // once.
                bool scheduleCancleValidateResult = ScheduleCancleValidate(detail, dateNow, scheduleDetailRowIdObjs, ref detailSeqLst);
                // 取消排产符合要求
                if (scheduleCancleValidateResult)
                {
                    selectRowsLstNew.Add(detail);
                }
            }
            #endregion
            // Processing stops only when every row is rejected; with partial rejection the valid
            // rows go ahead and the rejected dates are reported in the callback.
            if (ListUtils.IsEmpty(selectRowsLstNew))
            {
                View.ShowMessage(string.Format(ResManager.LoadKDString("存在不能取消排产的已排明细行，排产日期为：{0}，请检查是否勾选参数不允许删除当前日期之前或已执行过的排产明细！", "0151515153530030041561", SubSystemType.MFG), String.Join<DateTime>(",", detailSeqLst)), MessageBoxType.Notice);
                return;
            }
            #region 已排日生产计划明细取消排产
            // Rows are grouped by MoId1, the order id field of this grid.
            Dictionary<long, IGrouping<long, DynamicObject>> dicSelectRowGroup = selectRowsLstNew.GroupBy(x => x.GetDynamicObjectItemValue<long>("MoId1", 0)).ToDictionary(x => x.Key);
            TaskProxyItem taskItem = new TaskProxyItem();
            List<object> paraLst = new List<object> { Context, dicSelectRowGroup, taskItem.TaskId, true, "scheduedEntity" };
            taskItem.Parameters = paraLst.ToArray();
            taskItem.ClassName = $"IxbeNo.MFG.PRD.App.Core.MultiLineMoScheduling.MultiLineMoScheduleService,IxbeNo.MFG.PRD.App.Core";
            taskItem.MethodName = "ScheduleCancel";
            taskItem.ProgressQueryInterval = 1;
            taskItem.Title = ResManager.LoadKDString("生产订单排产已排明细表体-[取消排产]操作", "0151515153530000012884", SubSystemType.MFG);
            FormUtils.ShowLoadingForm(View, taskItem, null, true, (IOperationResult op) =>
            {
                // 生产订单的分录主键和编码关系构造 
                Dictionary<long, string> moEntryRelLst =
					    selectRowsLstNew.DistinctBy(x => x.GetDynamicObjectItemValue<long>("MoEntryId1", 0)).ToDictionary(x => x.GetDynamicObjectItemValue<long>("MoEntryId1", 0), x => x.GetDynamicObjectItemValue<string>("MONumber1", null));

                //构建取消排产结果消息体
                OperateResultCollection resultMsgs = new OperateResultCollection();
                // Errors are mapped to order numbers through MoEntryId1, built the same way as in
                // ScheduleCancel.
                foreach (ValidationErrorInfo errorInfo in op.ValidationErrors)
                {
                    string moNum = string.Empty;
                    moEntryRelLst.TryGetValue(Convert.ToInt64(errorInfo.BillPKID), out moNum);
                    resultMsgs.Add(new OperateResult
                    {
                        Message = string.Format(ResManager.LoadKDString("生产订单[{0}]对应的{1}", "0151515153530000012879", SubSystemType.MFG), moNum, errorInfo.Message),
                        MessageType = MessageType.FatalError,
                        Name = ResManager.LoadKDString("生产订单保存", "0151515153530000012880", SubSystemType.MFG),
                        PKValue = errorInfo.BillPKID,
                        RowIndex = 0,
                        SuccessStatus = false,
                    });
                }

                foreach (OperateResult resultMsg in op.OperateResult)
                {
                    resultMsgs.Add(new OperateResult
                    {
                        Message = resultMsg.Message,
                        MessageType = MessageType.Normal,
                        Name = ResManager.LoadKDString("生产订单保存", "0151515153530000012880", SubSystemType.MFG),
                        PKValue = resultMsg.PKValue,
                        RowIndex = 0,
                        SuccessStatus = true,
                    });
                }
                // Each distinct rejected plan date becomes one fatal message, so the user sees
                // locally rejected rows next to server results.
                foreach (DateTime detailSeq in detailSeqLst)
                {
                    resultMsgs.Add(new OperateResult
                    {
                        Message = string.Format(ResManager.LoadKDString("已排明细取消排产存在失败行,排产日期为：{0}", "0151515153530030041562", SubSystemType.MFG), detailSeq),
                        MessageType = MessageType.FatalError,
                        Name = ResManager.LoadKDString("生产日排产-已排明细【取消排产】", "0151515153530030041563", SubSystemType.MFG),
                        PKValue = detailSeq,
                        RowIndex = 0,
                        SuccessStatus = false,
                    });
                }

                if (!resultMsgs.IsEmpty())
                {
                    View.ShowOperateResult(resultMsgs);
                }
                // Read before the clears, as in ScheduleCancel.
                List<long> needControlMoIds = op.OperateResult.Where(x => x.SuccessStatus).Select(x => Convert.ToInt64(x.PKValue)).ToList();
                op.OperateResult.Clear();
                op.ValidationErrors.Clear();
                if (ListUtils.IsEmpty(needControlMoIds))
                {
                    return;
                }

                // 对应到前台界面
                List<DynamicObject> entityObjs = selectRowsLstNew.Where(x => needControlMoIds.Contains(x.GetDynamicObjectItemValue<long>("MoId1", 0))).ToList();
                // The line schedule tab is rebound before the scheduled rows are removed.
                BindLineScheduleInfoTab(false);

                // The entity is needed to turn each data object into its current row index.
                Entity ent = View.BusinessInfo.GetEntity("FEntityScheduled");
                foreach (var item in entityObjs)
                {
                    // The index is looked up just before each delete, because earlier deletions
                    // shift later rows.
                    int rowIndex = View.Model.GetRowIndex(ent, item);
                    View.Model.DeleteEntryRow("FEntityScheduled", rowIndex);
                }

                // Redraws the scheduled grid after all deletions.
                View.UpdateView("FEntityScheduled");
            });
            #endregion
        }

        //循环取消判断
        private bool ScheduleCancleValidate(DynamicObject entryData, DateTime dateNow, List<DynamicObject> scheduleDetailRowIdObjs, ref List<DateTime> detailSeqLst)
        {
            // Either rule can set the result to false, and both are checked so a row failing both
            // still records its date once.
            bool result = true;
            #region 判断是否勾选参数不允许删除当前日期之前或已执行过的排产明细
            // The org id and both parameters are read again on every call, once per selected row.
            long prdOrgId = DataEntityExtend.GetDynamicValue<long>(View.Model.DataObject, "PrdOrgId_Id", -1L);
            bool notAllowDeleteBeforeDateDetail = MFGServiceHelper.GetSystemProfile<bool>(Context, prdOrgId, "MFG_SBDSysParameter", "NotAllowDeleteBeforeDateDetail");
            bool notAllowDeleteScheduledDetail = MFGServiceHelper.GetSystemProfile<bool>(Context, prdOrgId, "MFG_SBDSysParameter", "NotAllowDeleteScheduledDetail");
            DateTime planStartData = DataEntityExtend.GetDynamicObjectItemValue<DateTime>(entryData, "PlanStartDate1");
            // The rule rejects only dates strictly before the start of today, so rows dated today
            // pass.
            if (notAllowDeleteBeforeDateDetail && planStartData < dateNow)
            {
                // The Contains check keeps each date in the list only once.
                if (!detailSeqLst.Contains(planStartData))
                {
                    detailSeqLst.Add(planStartData);
                }
                result = false;
            }
            // 已执行过的排产明细不允许取消
            if (notAllowDeleteScheduledDetail && !ListUtils.IsEmpty(scheduleDetailRowIdObjs))
            {
                List<string> detailRowIds = new List<string>();
                // Each executed record's FSCHDTLROWID is compared as a string with the row's
                // RowId1.
                detailRowIds = scheduleDetailRowIdObjs.Select(x => Convert.ToString(x["FSCHDTLROWID"])).ToList();
                string millentryRowId = DataEntityExtend.GetDynamicObjectItemValue<string>(entryData, "RowId1");
                if (detailRowIds.Contains(millentryRowId))
                {
                    if (!detailSeqLst.Contains(planStartData))
                    {
                        detailSeqLst.Add(planStartData);
                    }
                    result = false;
                }
            }
            #endregion
            return result;
        }
		
  public override void EntryButtonCellClick(EntryButtonCellClickEventArgs e)
        {
			base.EntryButtonCellClick(e);
			// Only the order number buttons of the two grids, FMONumber and FMONumber1, are
			// handled; other buttons keep the base behaviour.
			if (!StringUtils.EqualsIgnoreCase(e.FieldKey, "FMONumber") && !StringUtils.EqualsIgnoreCase(e.FieldKey, "FMONumber1"))
            {
                return;
            }
            // A row index of -1 is ignored.
            if (e.Row != -1)
            {
                string value = string.Empty;
                if (StringUtils.EqualsIgnoreCase(e.FieldKey, "FMONumber"))
                {
                    value = MFGBillUtil.GetValue<string>(View.Model, "FMONumber", e.Row, null, null);
                }
                else
                {
                    value = MFGBillUtil.GetValue<string>(View.Model, "FMONumber1", e.Row, null, null);
                }
                // A blank order number opens nothing.
                if (ObjectUtils.IsNullOrEmptyOrWhiteSpace(value))
                {
                    return;
                }
                // 反查这个单据的信息
                QueryBuilderParemeter para = new QueryBuilderParemeter();
                // The query selects only FID of the PRD_MO record with this bill number, filtered
                // by data permission for the given permission item.
                para.SelectItems.Add(new SelectorItemInfo("FID"));
                para.FilterClauseWihtKey = " FBillNo = @FBillNo ";
                para.FormId = "PRD_MO";
                para.PermissionItemId = "6e44119a58cb4a8e86f6c385e14a17ad";    // 以下参数为查询权限过滤
                para.RequiresDataPermission = true;
                // The bill number is passed as a SQL parameter rather than being concatenated into
                // the filter.
                List<SqlParam> sqlParams = new List<SqlParam> { new SqlParam("@FBillNo", KDDbType.String, value) };
                DynamicObjectCollection objs = QueryServiceHelper.GetDynamicObjectCollection(Context, para, sqlParams);
                // If the query returns nothing, no form opens; if several records match, the first
                // is used.
                if (objs != null && objs.Count > 0)
                {
                    // FID is the only selected column, so it is read by position 0.
                    long moId = Convert.ToInt64(objs[0][0]);
                    // The order opens in view mode, so it cannot be edited from here.
                    MFGBillUtil.ShowBillForm(View, "PRD_MO", moId, OperationStatus.VIEW);
                }
            }
        }
    }
}

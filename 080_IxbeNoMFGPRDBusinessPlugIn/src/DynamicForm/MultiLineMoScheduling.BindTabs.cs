/*
 * Sends the scheduling rows of the production-order scheduling form to a background service, then
 * rebinds the form's two tabs from what the service and the reloaded orders return.
 * UpdateScheduledQtyAMoScheduedDetail runs the server method behind a loading form. Its callback
 * turns validation errors and results into one batch message list. It reloads the orders that
 * succeeded and writes their scheduled, unscheduled and finished quantities back onto the rows,
 * then clears the schedule detail entry. BindSchedulingTab merges service rows into the upper
 * entry; BindScheduledTab fills the lower entry from lines matched by material and workshop. Both
 * then load extension field maps and renumber rows through ReSetSeq.
 */
using Kingdee.BOS;
using Kingdee.BOS.Contracts;
using Kingdee.BOS.Core;
using Kingdee.BOS.Core.DynamicForm;
using Kingdee.BOS.Core.DynamicForm.PlugIn;
using Kingdee.BOS.Core.DynamicForm.PlugIn.Args;
using Kingdee.BOS.Core.List;
using Kingdee.BOS.Core.Metadata;
using Kingdee.BOS.Core.Metadata.EntityElement;
using Kingdee.BOS.Core.Metadata.FormElement;
using Kingdee.BOS.Core.Validation;
using Kingdee.BOS.Orm.DataEntity;
using Kingdee.BOS.Resource;
using Kingdee.BOS.ServiceHelper;
using Kingdee.BOS.Util;
using IxbeNo.Core.MFG;
using IxbeNo.Core.MFG.Common;
using IxbeNo.Core.MFG.EntityHelper;
using IxbeNo.Core.MFG.PLN.ParamOption;
using IxbeNo.Core.MFG.Utils;
using IxbeNo.MFG.ServiceHelper.PLN;
using IxbeNo.MFG.ServiceHelper.PRD;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;

namespace IxbeNo.MFG.PRD.Business.PlugIn.DynamicForm
{
    /// <summary>
    /// 生产订单排产2.0动态表单插件
    /// </summary>
    public partial class MultiLineMoScheduling : AbstractDynamicFormPlugIn
    {
        #region 更新已排
        /// <summary>
        /// 更新计划数过度方法
        /// </summary>
        /// <param name="schedulingEntry"></param>
        private void UpdateScheduledQtyAMoScheduedDetail(List<DynamicObject> schedulingEntry)
        {
            // 使用新通用框架
            TaskProxyItem task = new TaskProxyItem
            {
                ClassName = "IxbeNo.MFG.PRD.App.Core.MultiLineMoScheduling.MultiLineMoScheduleService,IxbeNo.MFG.PRD.App.Core",
                MethodName = "UpdateScheduledQtyAMoScheduedDetail",
                ProgressQueryInterval = 1,
                Title = ResManager.LoadKDString("生产订单排产-[更新已排]操作", "0151515153530000013109", SubSystemType.MFG),
            };
            // Parameters are set after the initializer because they read task.TaskId from the
            // created task; they go in the order context, rows, task id, form id.
            task.Parameters = new List<object>() { this.Context, schedulingEntry, task.TaskId, "PRD_MulSchedule" }.ToArray();

            FormUtils.ShowLoadingForm(View, task, null, true, op =>
            {
                #region 汇总报错提示

                // 提示信息，现有错误信息是明细行的id，需要转成描述
                Dictionary<long, string> dic = schedulingEntry.DistinctBy(x => x.GetDynamicObjectItemValue("MoEntryId", 0L)).ToDictionary(x => x.GetDynamicObjectItemValue("MoEntryId", 0L), x => x.GetDynamicObjectItemValue<string>("MONumber", null));
                // Validation errors become Warning entries and every operate result becomes a
                // FatalError entry. All of them are shown together in one batch tips form.
                OperateResultCollection operateResultCollection = new OperateResultCollection();
                // dic keeps only the first row per MoEntryId (DistinctBy), so ToDictionary sees no
                // duplicate key when one order line has several scheduling rows.
                foreach (var valiDationError in op.ValidationErrors)
                {
                    string moNumber = string.Empty;
                    // BillPKID carries an order entry id. When it is not in dic, TryGetValue sets
                    // moNumber to null and string.Format prints an empty order number.
                    dic.TryGetValue(Convert.ToInt64(valiDationError.BillPKID), out moNumber);
                    operateResultCollection.Add(new OperateResult
                    {
                        Message = string.Format(ResManager.LoadKDString("生产订单[{0}]对应的{1}", "0151515153530000012879", SubSystemType.MFG), moNumber, valiDationError.Message),
                        MessageType = MessageType.Warning,
                        Name = ResManager.LoadKDString("生产订单保存", "0151515153530000012880", SubSystemType.MFG),
                        PKValue = valiDationError.BillPKID,
                        RowIndex = 0,
                        SuccessStatus = false,
                    });
                }
                // Each copied result gets SuccessStatus true and MessageType FatalError, whatever
                // the source item holds. Only the collection built here is changed;
                // op.OperateResult keeps its own statuses for the success filter below.
                foreach (OperateResult item in op.OperateResult)
                {
                    operateResultCollection.Add(new OperateResult
                    {
                        Message = item.Message,
                        MessageType = MessageType.FatalError,
                        Name = ResManager.LoadKDString("生产订单保存", "0151515153530000012880", SubSystemType.MFG),
                        PKValue = item.PKValue,
                        RowIndex = 0,
                        SuccessStatus = true,
                    });
                }
                // 报错
                if (!ListUtils.IsEmpty(operateResultCollection))
                {
                    // The batch tips form opens only when at least one error or result was
                    // collected.
                    this.View.ShowOperateResult(operateResultCollection, "BOS_BatchTips");
                }
                #endregion

                #region 界面刷新

                // 处理成功的数据
                #region 界面数据刷新

                // 刷新生产订单已排数量
                List<string> successIds = op.OperateResult.Where(x => x.SuccessStatus).Select(x => Convert.ToString(x.PKValue)).ToList();
                // successIds were already read from op.OperateResult, so clearing both collections
                // here does not lose them.
                op.OperateResult.Clear();
                op.ValidationErrors.Clear();
                if (ListUtils.IsEmpty(successIds))
                {
                    // With no successful order, the callback ends here: the upper entry is not
                    // refreshed, the schedule detail is not cleared and the lower tab is not
                    // rebound.
                    return;
                }
                else
                {
                    // Full PRD_MO metadata is loaded so the orders come back with their TreeEntity
                    // and ScheduledEntity collections.
                    FormMetadata formMetadata = (FormMetadata)MetaDataServiceHelper.Load(this.Context, "PRD_MO", true);
                    // Success PKValues are order header ids. Distinct keeps an order saved by
                    // several rows from being loaded twice.
                    List<DynamicObject> changedObjects = BusinessDataServiceHelper.Load(this.Context, successIds.Distinct().ToArray(), formMetadata.BusinessInfo.GetDynamicObjectType()).ToList();
                    // Keyed by order Id, which is matched below against each row group's MoId.
                    Dictionary<long, DynamicObject> changedObjectDic = changedObjects.ToDictionary(x => x.GetDynamicObjectItemValue("Id", 0L));

                    // moEntryId，本次对应交货安排
                    var changedShipPlan = schedulingEntry.GroupBy(x => x.GetDynamicObjectItemValue("MoEntryId", 0L)).ToList();
                    // Rows are grouped per order line (MoEntryId). The MoId of the first row in a
                    // group stands for the whole group.
                    foreach (var item in changedShipPlan)
                    {
                        long moEntryId = item.Key;
                        // 获取生产订单
                        long moId = item.FirstOrDefault().GetDynamicObjectItemValue("MoId", 0L);
                        DynamicObject changedObject = null;
                        if (!changedObjectDic.TryGetValue(moId, out changedObject))
                        {
                            // Groups whose order did not succeed or was not loaded are skipped,
                            // and their rows keep their previous quantities.
                            continue;
                        }

                        #region 明细
                        // 先刷
                        DynamicObjectCollection treeEntity = changedObject.GetDynamicObjectItemValue<DynamicObjectCollection>("TreeEntity", null);
                        // The order line whose saved totals are copied onto every row of this
                        // group.
                        DynamicObject treeEntityRow = treeEntity.Where(x => x.GetDynamicObjectItemValue("Id", 0L) == moEntryId).FirstOrDefault();
                        #endregion

                        #region 排产
                        // 该订单已有的排产
                        DynamicObjectCollection moScheduleEntry = changedObject.GetDynamicObjectItemValue<DynamicObjectCollection>("ScheduledEntity", null);
                        // Only schedule rows of this order line count toward the finished totals.
                        var list = moScheduleEntry.Where(x => x.GetDynamicObjectItemValue("MOENTRYID", 0L) == moEntryId).ToList();
                        var finishQtyMo = list.Sum(x => x.GetDynamicObjectItemValue("FINISHEDQTY", 0.0M));
                        // Finished quantities are summed over all schedule rows of the line, e.g.
                        // 30 and 20 give FinishQtyMo 50.
                        var baseFinishQtyMo = list.Sum(x => x.GetDynamicObjectItemValue("BASEFINISHEDQTY", 0.0M));

                        // 将这条订单的已排数量带进去
                        foreach (DynamicObject row in item)
                        {
                            // 已排基本数量
                            row.SetDynamicObjectItemValue("BaseSchedudQtyMo", treeEntityRow.GetDynamicObjectItemValue("BaseScheduledQtySum", 0.0M));
                            // 已排数量
                            row.SetDynamicObjectItemValue("SchedudQtyMo", treeEntityRow.GetDynamicObjectItemValue("ScheduledQtySum", 0.0M));
                            // 未排基本数量
                            row.SetDynamicObjectItemValue("BaseNoSchedQty", treeEntityRow.GetDynamicObjectItemValue("BaseUnitQty", 0.0M) - treeEntityRow.GetDynamicObjectItemValue("BaseScheduledQtySum", 0.0M));
                            // 未排数量
                            row.SetDynamicObjectItemValue("NoSchedQty", treeEntityRow.GetDynamicObjectItemValue("Qty", 0.0M) - treeEntityRow.GetDynamicObjectItemValue("ScheduledQtySum", 0.0M));

                            // 未排基本数量
                            row.SetDynamicObjectItemValue("BaseSchedulingQty", treeEntityRow.GetDynamicObjectItemValue("BaseUnitQty", 0.0M) - treeEntityRow.GetDynamicObjectItemValue("BaseScheduledQtySum", 0.0M));
                            // 未排数量
                            row.SetDynamicObjectItemValue("SchedulingQty", treeEntityRow.GetDynamicObjectItemValue("Qty", 0.0M) - treeEntityRow.GetDynamicObjectItemValue("ScheduledQtySum", 0.0M));

                            // 汇总
                            row.SetDynamicObjectItemValue("BaseFinishQtyMo", baseFinishQtyMo);
                            // Every row in the group gets the same values. With Qty 100 and
                            // ScheduledQtySum 60, NoSchedQty and SchedulingQty both become 40, so
                            // the quantity offered for the next scheduling is the remainder; the
                            // Base fields use BaseUnitQty and BaseScheduledQtySum the same way.
                            row.SetDynamicObjectItemValue("FinishQtyMo", finishQtyMo);
                        }
                        #endregion
                    }
                }
                // 刷新界面

                // 刷数量
                this.View.UpdateView("FMoSchedulingEntity");

                // 清理排产明细
                var scheduledEntry = this.View.BusinessInfo.GetEntity("FEntityScheduleDetail");
                // The schedule detail rows were built from the old quantities, so they are cleared
                // and must be scheduled again.
                var scheduledEntryObjects = this.View.Model.GetEntityDataObject(scheduledEntry);
                // 直接清了，要求用户重新排产
                scheduledEntryObjects.Clear();
                // 刷新视图
                this.View.UpdateView("FEntityScheduleDetail");

                // 重载下侧排返回的已排列表
                this.BindLineScheduleInfoTab(false);
                #endregion
                #endregion
            });
        }
        #endregion


        #region 绑定页签

        /// <summary>
        /// 绑定生产订单排产tab
        /// </summary>
        /// <param name="strMoEntryIdLst"></param>
        private void BindSchedulingTab(List<string> strMoEntryIdLst)
        {
            // 刷新(生产订单排产)tab
            // 获取当前转换单生产订单行
            Entity entity = this.View.BusinessInfo.GetEntity("FMoSchedulingEntity");
            // The live entry collection. Its current rows are appended to the service result below
            // and then re-added, so earlier rows stay in the tab.
            DynamicObjectCollection moEntryRows = this.View.Model.GetEntityDataObject(entity);

            // Asks the service for the order lines of the given entry ids. On failure its result
            // is shown and the tab is left as it was.
            IOperationResult operationResult = MultiLineMoScheduleServiceHelper.GetMoEInfo4SchedulingTab(strMoEntryIdLst, this.Context);
            if (!operationResult.IsSuccess)
            {
                FormUtils.ShowOperationResult(this.View, operationResult);
                return;
            }

            // 上侧生产订单
            List<DynamicObject> mainScheduleMoOjects = (List<DynamicObject>)operationResult.FuncResult;
            // 生产订单的行id
            var mainScheduleMoLineIdList = mainScheduleMoOjects.Select(x => x.GetDynamicValue<long>("MoEntryId", 0L)).ToList();

            // 开始初始化
            this.View.Model.BeginIniti();
            // Rows already in the entry are appended after the fetched ones, so the rebound entry
            // holds both.
            if (!ListUtils.IsEmpty(moEntryRows))
            {
                foreach (DynamicObject item in moEntryRows)
                {
                    // 联动加进来
                    mainScheduleMoOjects.Add(item);
                }
            }

            // 生产订单排产行
            if (!ListUtils.IsEmpty(mainScheduleMoOjects))
            {
                // Sorted by plan start date, then order number, then row number as strings (so
                // "10" comes before "2"). A missing date reads as DateTime.MinValue and sorts
                // first.
                mainScheduleMoOjects = mainScheduleMoOjects.OrderBy(o => o.GetDynamicObjectItemValue<DateTime>("PlanStartDatenew", default(DateTime))).ThenBy(o => o.GetDynamicObjectItemValue<string>("MONumber", null)).ThenBy(o => o.GetDynamicObjectItemValue<string>("RowNumber", null)).ToList();

                // 绑定(生产订单排产)tab数据
                moEntryRows.Clear();
                // moEntryRows was cleared only after its rows were copied into
                // mainScheduleMoOjects, so re-adding them here keeps them. This happens between
                // BeginIniti and EndIniti.
                foreach (var row in mainScheduleMoOjects)
                {
                    moEntryRows.Add(row);
                }
            }
            // 结束初始化
            this.View.Model.EndIniti();

            // Only the newly fetched line ids get their schedule dates updated, not the rows that
            // were already present.
            this.UpdateScheduleDate(mainScheduleMoLineIdList);

            // 第二步:启用自定义参数
            LoadMoEntryFieldMaps("FMoSchedulingEntity", "MoSchedulingEntity", "FMoId", "FMoEntryId", "MoEntryFieldMaps");

            // 生产订单排行序号
            EntryEntity tabEntity = this.View.BusinessInfo.GetEntryEntity("FMoSchedulingEntity");
            // Renumbering comes after the sort so the sequence follows the new order.
            this.ReSetSeq(tabEntity);

            this.View.UpdateView("FMoSchedulingEntity");

            if (!ListUtils.IsEmpty(mainScheduleMoLineIdList))
            {
                // Skipped when the service returned no lines.
                UpdateLineId(mainScheduleMoLineIdList);
            }


        }


        /// <summary>
        /// 更新自定义扩展属性
        /// </summary>
        /// <param name="entryKey"></param>
        /// <param name="entryProp"></param>
        /// <param name="operationName"></param>
        /// <param name="billInterIdKey"></param>
        /// <param name="billEntryIdKey"></param>
        private void LoadMoEntryFieldMaps(string entryKey, string entryProp, string billInterIdKey, string billEntryIdKey, string operationName)
        {
            // First throws InvalidOperationException when the form has no operation of that name
            // (case-insensitive match).
            FormOperation moEntryFormMap = this.View.BusinessInfo.GetForm().FormOperations.Where(w => w.Operation.EqualsIgnoreCase(operationName)).First();
            if (!ObjectUtils.IsNullOrEmpty(moEntryFormMap))
            {
                // The option names the entry to fill on PRD_MOSchedulingNew and the PRD_MO keys
                // used to match its rows. Callers pass "MoEntryFieldMaps" or
                // "ScheduledEntryFieldMaps" as the operation.
                ExtFieldMapOption extFieldMapOption = new ExtFieldMapOption();
                extFieldMapOption.FormId = "PRD_MOSchedulingNew";
                extFieldMapOption.EntryKey = entryKey;
                extFieldMapOption.EntryProp = entryProp;
                extFieldMapOption.OperationNumber = operationName;

                extFieldMapOption.BillFormId = "PRD_MO";
                extFieldMapOption.BillInterIdKey = billInterIdKey;
                extFieldMapOption.BillEntryIdKey = billEntryIdKey;
                // The whole model data object is passed, so the helper sees every entry of the
                // form, not only entryKey.
                extFieldMapOption.Data = this.View.Model.DataObject;
                SupplyDemandStateRptServiceHelper.LoadCustPropertyByEFM(this.Context, extFieldMapOption);
            }
        }

        /// <summary>
        /// 绑定下侧已排tab
        /// </summary>
        /// <returns>线体Id</returns>
        private List<long> BindScheduledTab()
        {
            // 获取当前转换单生产订单行
            Entity moSchedulingEntry = this.View.BusinessInfo.GetEntity("FMoSchedulingEntity");
            DynamicObjectCollection schedulingEntryObjects = this.View.Model.GetEntityDataObject(moSchedulingEntry);
            // With no upper rows the lower tab is left untouched and null is returned.
            if (ListUtils.IsEmpty(schedulingEntryObjects))
            {
                return null;
            }

            // 物料Id
            List<long> materialIdLst = schedulingEntryObjects.Select(x => x.GetDynamicObjectItemValue<long>("MaterialId_Id", 0L)).Distinct().ToList();
            // 线体Id
            List<long> workShopIdLst = schedulingEntryObjects.Select(x => x.GetDynamicObjectItemValue<long>("WorkShopID1_Id", 0L)).Distinct().ToList();

            // 获取下侧排产
            Entity entity = this.View.BusinessInfo.GetEntity("FEntityScheduled");
            // The live lower entry collection, cleared and refilled below.
            DynamicObjectCollection scheduledObjects = this.View.Model.GetEntityDataObject(entity);//下侧已排

            // 查询物料下所有明细，查出对应的排产单明细 -> 信息
            List<long> lineIdLst = MultiLineMoScheduleServiceHelper.GetLinesByMainMtrlId(materialIdLst, workShopIdLst, this.Context);
            if (ListUtils.IsEmpty(lineIdLst))
            {
                // No matching lines: the lower tab is emptied and refreshed before returning null.
                scheduledObjects.Clear();
                this.View.UpdateView("FEntityScheduled");
                return null;
            }

            // 获取已排生产订单信息
            IOperationResult operationResult = MultiLineMoScheduleServiceHelper.GetMoEInfo4ScheduledTab(lineIdLst, this.Context);
            if (!operationResult.IsSuccess)
            {
                FormUtils.ShowOperationResult(this.View, operationResult);
                // On service failure the previous lower rows remain and null is returned.
                return null;
            }

            List<DynamicObject> dyftScheduledMoLst = (List<DynamicObject>)operationResult.FuncResult;//下侧已排
            this.View.Model.BeginIniti();
            // Cleared inside BeginIniti/EndIniti, like the refill that follows.
            scheduledObjects.Clear();
            // 生产订单排产行
            if (!ListUtils.IsEmpty(dyftScheduledMoLst))
            {
                // Sorted by PlanStartDate1 only. Rows without a date read as DateTime.MinValue and
                // come first.
                dyftScheduledMoLst = dyftScheduledMoLst.OrderBy(x => x.GetDynamicObjectItemValue<DateTime>("PlanStartDate1", default(DateTime))).ToList();
                // 绑定(生产订单排产)tab数据
                foreach (DynamicObject row in dyftScheduledMoLst)
                {
                    scheduledObjects.Add(row);
                }
            }
            this.View.Model.EndIniti();

            // 第二步:启用自定义参数
            LoadMoEntryFieldMaps("FEntityScheduled", "EntityScheduled", "FMoId1", "FMoEntryId1", "ScheduledEntryFieldMaps");

            // 下侧已排行序号
            EntryEntity tabEntity = this.View.BusinessInfo.GetEntryEntity("FEntityScheduled");
            // Renumbers rows after the sort so the sequence follows plan start date.
            this.ReSetSeq(tabEntity);


            // 刷新数据
            this.View.UpdateView("FEntityScheduled");

            // Returns the matched line ids. Each early exit above returns null instead, so callers
            // must handle null.
            return lineIdLst;
        }
        #endregion
    }
}

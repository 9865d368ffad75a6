/*
 * Turns the checked rows of a production direct-sending form into target bills, and resets which
 * fields on each row can be edited. BuildTargetStockInBills accepts only checked in-stock rows and
 * checks their quantities. It then builds one conversion parameter and takes one of three paths: a
 * synchronous service call followed by a view refresh, an error, or split in-stock bills opened
 * for interactive sending. BuildTargetBills sends the whole data object to a background task
 * behind a loading form and refreshes the view from the task's result. Both paths read the class
 * fields currentSourceBillType and isInteractiveSend, and LockEntity runs after a refresh to
 * reapply each row's enabled state.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using Kingdee.BOS.Core.DynamicForm.PlugIn;
using IxbeNo.Core.MFG.EntityHelper;
using Kingdee.BOS.Orm.DataEntity;
using IxbeNo.MFG.ServiceHelper.PRD;
using Kingdee.BOS.Util;
using Kingdee.BOS.Resource;
using Kingdee.BOS.Core.DynamicForm;
using Kingdee.BOS.Core.Interaction;
using Kingdee.BOS.Orm;
using IxbeNo.Core.MFG.Common;
using IxbeNo.Core.MFG.Utils;

namespace IxbeNo.MFG.PRD.Business.PlugIn.DynamicForm
{
    /// <summary>
    /// 生产直送表单插件
    /// </summary>
    public partial class MoDirectSending : AbstractDynamicFormPlugIn
    {
        /// <summary>
        /// 构建目标生产入库单单据
        /// </summary>
        private void BuildTargetStockInBills()
        {
            //生产入库
            var entityRows = this.View.Model.DataObject.GetDynamicValue<DynamicObjectCollection>("Entity");
            // When the entry has no rows the method returns without showing any message.
            if (ListUtils.IsEmpty(entityRows)) return;

            // These RowType codes are used throughout: 1 marks in-stock rows and 2 marks
            // pick-material rows.
            var InStockRow = 1;
            var PickMtrlRow = 2;
            // 校验
            var noInStockRows = entityRows.Where(x => x.GetDynamicValue<bool>("Check", false)
                && x.GetDynamicValue<int>("RowType", 0) == InStockRow).ToList();

            // Checked pick-material rows are collected only so that a selection mixing both row
            // types can be rejected.
            var pickMtrlRows = entityRows.Where(x => x.GetDynamicValue<bool>("Check", false)
                && x.GetDynamicValue<int>("RowType", 0) == PickMtrlRow).ToList();
            // At least one checked in-stock row is required before anything else runs.
            if (ListUtils.IsEmpty(noInStockRows))
            {
                this.View.ShowErrMessage(ResManager.LoadKDString("请选择入库行数据。", "0151515151805000012711", SubSystemType.MFG));
                return;
            }
            // 当生产入库行被勾选时，有领料行被勾选，提示错误
            if (!ListUtils.IsEmpty(pickMtrlRows))
            {
                this.View.ShowErrMessage(ResManager.LoadKDString("【生产入库】操作只允许勾选入库行数据",
                    "0151515151805000012712", SubSystemType.MFG));
                return;
            }

            // Rows are keyed by "RowId_ParentRowId", which SplitBuildBillParamOnStockIn uses to
            // find its rows; Add throws if two checked rows share both ids.
            Dictionary<string, DynamicObject> rowInfo = new Dictionary<string, DynamicObject>();
            // Collects the Seq of every row that goes over its limit, so all of them can be
            // reported at once.
            List<long> exQtyRows = new List<long>();
            foreach (var noInStockRow in noInStockRows)
            {
                var qty = noInStockRow.GetDynamicValue<decimal>("Qty");
                var yetStockInQty = noInStockRow.GetDynamicValue<decimal>("YetStockInQty");
                var inStockOrPickMtrlQty = noInStockRow.GetDynamicValue<decimal>("InStockOrPickMtrlQty");
                var seq = noInStockRow.GetDynamicValue<long>("Seq");
                var rowId = noInStockRow.GetDynamicValue<string>("RowId");
                var parentRowId = noInStockRow.GetDynamicValue<string>("ParentRowId");
                rowInfo.Add($"{rowId}_{parentRowId}", noInStockRow);
                // Example: Qty 10, YetStockInQty 6 and InStockOrPickMtrlQty 5 give 11 > 10, so the
                // row is flagged. With InStockOrPickMtrlQty 4 the sum equals Qty and the row
                // passes.
                if (inStockOrPickMtrlQty+yetStockInQty > qty)
                {
                    exQtyRows.Add(seq);
                }
            }
            // The offending Seq values are joined with commas into a single message, and no bill
            // is built.
            if (!ListUtils.IsEmpty(exQtyRows))
            {
                this.View.ShowErrMessage(string.Format(ResManager.LoadKDString("生产订单表体第{0}行合格入库选单数量不能超过合格数量，请修改可入库数量！", "0151515151805000012928", SubSystemType.MFG),
                String.Join(",", exQtyRows)));
                return;
            }
            // 过滤出勾选的入库行数据，并组件BizSelectRows入参
            var bizSelectRows = InStockEntryData2SelectRowType(noInStockRows);

            var option = OperateOption.Create();
            // The option carries the stock update service's interaction flag into the build
            // request.
            option.AddInteractionFlag("IxbeNo.SCM.App.Core.AppBusinessService.UpdateStockService,IxbeNo.SCM.App.Core");

            // The rule key depends on the source bill type: PRD_MO gives
            // PRD_MO2DIRECTSENDTOINSTOCK, and any other type gives PRD_MODIRECTSENDTOINSTOCK.
            // OptionName carries the in-stock row code 1.
            var formParam = new IxbeNo.Core.MFG.PRD.MoDirectSending.BuildBillParam
            {
                TargetFormId = "PRD_INSTOCK",
                ConvertRuleKey = currentSourceBillType == "PRD_MO" ? "PRD_MO2DIRECTSENDTOINSTOCK" : "PRD_MODIRECTSENDTOINSTOCK",
                RelationEntitys = noInStockRows,
                BizSelectRows = bizSelectRows,
                MoSendHeadData = View.Model.DataObject,
                Option = option,
                OptionName = InStockRow
            };
            // Returns the rows whose material uses serial numbers; each item is read dynamically
            // for EntrySeq and EntryMaterialId.
            var snRows = GetSNManageRowInfo(noInStockRows, IxbeNo.Core.MFG.EnumConst.Enums.Enu_PRD_DirectSendingRowType.InStock);
            // Non-interactive sending with no serial rows builds directly. Non-interactive sending
            // with serial rows is an error. Interactive sending always splits and opens bills,
            // even when there are no serial rows.
            if (ListUtils.IsEmpty(snRows) && !isInteractiveSend)
            {
                var result = MoDirectSendingServiceHelper.BuildInStockAction(this.Context, formParam);
                var parameter = new Dictionary<string, object>();
                // The view is refreshed with the new bill data first, then the stock-in rows are
                // removed. Enablement and alignment are reapplied last because the grid rows have
                // changed.
                if (result.IsSuccess)
                {
                    parameter.Add("StockIn", result.FuncResult);
                    RefreshViewStockInData(parameter);
                    RemoveStockInRow();
                    LockEntity();
                    SetRowTypeCellTextAlign();
                    View.ShowOperateResult(result.OperateResult);
                    return;
                }

                // Each validation error goes on its own line, and the interaction's simple message
                // is appended after them.
                StringBuilder msgText = new StringBuilder();
                foreach (var message in result.ValidationErrors)
                {
                    msgText.AppendLine(message.Message);
                }

                if (result.InteractionContext != null &&
                    !ObjectUtils.IsNullOrEmptyOrWhiteSpace(result.InteractionContext.SimpleMessage))
                {
                    msgText.AppendFormat("校验失败，【{0}】，操作终止！", result.InteractionContext.SimpleMessage);
                }

                // If neither source gave any text, the failure passes without a message.
                if (msgText.Length > 0)
                {
                    this.View.ShowErrMessage(msgText.ToString());
                }

                return;
            }
            if (!isInteractiveSend)
            {
                // Lists the EntrySeq of every serial-managed row so the user knows which rows need
                // interactive sending.
                this.View.ShowErrMessage($"第{String.Join(",", snRows.Select(o => ((dynamic)o).EntrySeq).ToList())}行物料启用序列号管理，请选择交互式直送");
                return;
            }
            // The serial-managed material ids are cast to long. They and rowInfo drive the split
            // into ordered parameters, which are then opened as in-stock bills.
            var snMaterials = snRows.Select(o => (long)((dynamic)o).EntryMaterialId).ToList();
            var orderedBillParams = SplitBuildBillParamOnStockIn(formParam, snMaterials, rowInfo);
            OpenInStockBill(orderedBillParams);
        }
        /// <summary>
        /// Maps a source bill type to its header and entry key field names: PRD_MORPT gives
        /// MoRptId/MoRptEntryId, PRD_MO gives MoId/MoEntryId, and any other type gives empty
        /// strings.
        /// </summary>
        private void getPrimaryKeyBySourceBillType(string sourceBillType, out string primaryKeyField, out string entryPrimaryKeyField)
        {
            if (sourceBillType.Equals("PRD_MORPT"))
            {
                primaryKeyField = "MoRptId";
                entryPrimaryKeyField = "MoRptEntryId";
                return;
            }
            if (sourceBillType.Equals("PRD_MO"))
            {
                primaryKeyField = "MoId";
                entryPrimaryKeyField = "MoEntryId";
                return;
            }
            primaryKeyField = "";
            entryPrimaryKeyField = "";
        }

        // 执行中不允许修改领料仓库
        private void LockEntity()
        {
            // Walks every entry row by index and resets which of its fields can be edited.
            var entryCount = Model.GetEntryRowCount("FEntity");
            var PickMtrlRow = 2;

            for (var i = 0; i < entryCount; i++)
            {
                var dataRow = View.Model.GetEntityDataObject(View.BusinessInfo.GetEntryEntity("FEntity"), i);
                var rowType = dataRow.GetDynamicValue<int>("RowType", 0);
                var moEntryStatus = dataRow.GetDynamicValue<string>("MoEntryStatus", null);
                var material = dataRow.GetDynamicValue<DynamicObject>("MaterialId", null);
                var auxPro = material.GetDynamicValue<DynamicObjectCollection>("MaterialAuxPty", null);
                var stock = material.GetDynamicValue<DynamicObjectCollection>("MaterialStock", null);

                // BOM is disabled on every row first and is re-enabled further down only for
                // pick-material rows where IsBomEnable returns true.
                View.SetEnabled("FBomId", dataRow, false);

                if (!ObjectUtils.IsNullOrEmpty(material))
                {
                    // Batch management and the shelf-life flag are both read from the first stock
                    // record of the material.
                    var isBatchManage = stock.First().GetDynamicValue<bool>("IsBatchManage", false);
                    if (isBatchManage)
                    {
                        View.SetEnabled("FLot", dataRow, true);
                    }
                    else
                    {
                        View.SetEnabled("FLot", dataRow, false);
                    }

                    // An auxiliary property counts only when its Id is positive and IsEnable1 is
                    // true. With none, the field is disabled. With some, it is enabled only on
                    // pick-material rows, and other rows keep their current state.
                    var auxProIds = auxPro.Where(p => p.GetDynamicValue("Id", 0L) > 0 && p.GetDynamicValue("IsEnable1", false))
                        .Select(d => d.GetDynamicValue<DynamicObject>("AuxPropertyId", null))
                        .ToList();
                    if (ListUtils.IsEmpty(auxProIds))
                    {
                        View.SetEnabled("FAuxpropId", dataRow, false);
                    }
                    else if (rowType == PickMtrlRow && !ListUtils.IsEmpty(auxProIds))
                    {
                        View.SetEnabled("FAuxpropId", dataRow, true);
                    }

                    var isKFPeriod = stock.First().GetDynamicValue<bool>("IsKFPeriod", false);
                    if (isKFPeriod)
                    {
                        View.SetEnabled("FProduceDate", dataRow, true);
                    }
                    else
                    {
                        View.SetEnabled("FProduceDate", dataRow, false);
                    }

                    if (rowType == PickMtrlRow)
                    {
                        var isEnable = IsBomEnable(dataRow);
                        if (isEnable)
                        {
                            View.SetEnabled("FBomId", dataRow, true);
                        }
                    }
                }
                // Rows with MoEntryStatus "6" get a read-only in-stock/pick quantity.
                if (moEntryStatus.Equals("6"))
                {
                    View.SetEnabled("FInStockOrPickMtrlQty", dataRow, false);
                }
                // The location field is disabled when the row has no stock, or when the stock does
                // not have locations open. Otherwise its state is left unchanged.
                var stockInfo = dataRow.GetDynamicValue<DynamicObject>("StockId", null);
                if (ObjectUtils.IsNullOrEmpty(stockInfo))
                {
                    View.SetEnabled("FStockLocId", dataRow, false);
                }
                else
                {
                    var openLocation = stockInfo.GetDynamicValue<bool>("IsOpenLocation");
                    if (!openLocation)
                    {
                        View.SetEnabled("FStockLocId", dataRow, false);
                    }
                }
            }
        }

        #region 执行操作
        /// <summary>
        /// 构建目标单据
        /// </summary>
        private void BuildTargetBills()
        {
            //只处理选中行
            var entityRows = this.View.Model.DataObject.GetDynamicValue<DynamicObjectCollection>("Entity").Where(x => x.GetDynamicValue<bool>("Check", false)).ToList();
            // Only checked rows are processed, and the method returns silently when none are
            // checked.
            if (ListUtils.IsEmpty(entityRows)) return;

            // The default value of the row-type enum is passed, so this check covers the checked
            // rows of every type together.
            var snRows = GetSNManageRowInfo(entityRows, default(IxbeNo.Core.MFG.EnumConst.Enums.Enu_PRD_DirectSendingRowType));
            if (!ListUtils.IsEmpty(snRows))
            {
                this.View.ShowErrMessage($"第{String.Join(",", snRows.Select(o => ((dynamic)o).EntrySeq).ToList())}行物料启用序列号管理，请选择交互式直送");
                return;
            }
            var DataObject = this.View.Model.DataObject;
            // If ViewDataValidate fails, the method stops here without showing a message of its
            // own.
            var checkRouteVesion = this.ViewDataValidate(DataObject);
            if (!checkRouteVesion)
            {
                return;
            }

            //生产领料 一键直送抽为异步任务后端执行 IST-3196
            var taskItem = new TaskProxyItem();
            // The parameters must stay in this order (context, data object, task id) to match the
            // background method that gets invoked.
            List<object> objList = new List<object>() { Context,DataObject ,taskItem.TaskId};
            taskItem.Parameters = objList.ToArray();
            // The assembly-qualified class name and the method name tell the task proxy which
            // server method to run.
            taskItem.ClassName = "IxbeNo.MFG.PRD.App.Core.MoDirectSending.MoDirectSendingService,IxbeNo.MFG.PRD.App.Core";
            taskItem.MethodName = "BuildTargetBills";
            taskItem.ProgressQueryInterval = 1; //进度查询间隔基数。等于1时为少于1s每秒轮询，等于2时为每2s轮询，其余不发消息，界面显示加载框。默认为1
            taskItem.Title = ResManager.LoadKDString("生产直送-[一键直送]操作", "0151515151805000012713", SubSystemType.MFG);
            // The callback runs when the task finishes. On success its FuncResult is cast to a
            // dictionary and passed to RefreshViewData. On failure it builds the same combined
            // message as the synchronous path.
            FormUtils.ShowLoadingForm(View, taskItem, null, true, op =>
            {
                if (op.IsSuccess)
                {
                    var parameter = (Dictionary<string, object>)op.FuncResult;
                    RefreshViewData(parameter);
                }
                else
                {
                    StringBuilder msgText = new StringBuilder();
                    foreach (var message in op.ValidationErrors)
                    {
                        msgText.AppendLine(message.Message);
                    }

                    if (op.InteractionContext != null &&
                        !ObjectUtils.IsNullOrEmptyOrWhiteSpace(op.InteractionContext.SimpleMessage))
                    {
                        msgText.AppendFormat("校验失败，【{0}】，操作终止！", op.InteractionContext.SimpleMessage);
                    }

                    if (msgText.Length > 0)
                    {
                        this.View.ShowErrMessage(msgText.ToString());
                    }
                }
            });
        }
        #endregion
    }
}

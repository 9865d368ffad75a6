/*
 * Drives the client side of a stock-count variance amortization bill. It loads production-order
 * rows and stock rows from CVAServiceHelper, lets users add manual stock rows, and keeps per-row
 * quantities in step as dimensions change. The refresh button runs CheckBeforRefresh,
 * GetFilterOption, FillMoEntity, optionally GetProMaterialIds, then FillStockEntity, which
 * rebuilds the stock entry with manual rows first, optional sum rows (RowType 1) placed ahead of
 * their detail rows (RowType 2), and restored count quantities. Sum and detail rows share a
 * GroupRowId, which the allocate button and CalumateSumInfoDatas use to link them. Amortization
 * operations save pending edits first, and a successful DoBuild turns amortization rows into feed
 * or return material bills in a background task.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Text;
using Kingdee.BOS;
using Kingdee.BOS.Resource;
using Kingdee.BOS.Util;
using Kingdee.BOS.Orm;
using Kingdee.BOS.Orm.DataEntity;
using Kingdee.BOS.Core.DynamicForm;
using Kingdee.BOS.Core.DynamicForm.PlugIn.Args;
using Kingdee.BOS.Core.DependencyRules;
using Kingdee.BOS.Core.Metadata;
using Kingdee.BOS.Log;
using Kingdee.BOS.Core.Metadata.ConvertElement.ServiceArgs;
using Kingdee.BOS.Core.SqlBuilder;
using Kingdee.BOS.ServiceHelper;
using Kingdee.BOS.Core.DynamicForm.PlugIn.ControlModel;
using Kingdee.BOS.Core.List;
using Kingdee.BOS.Core.List.PlugIn;
using Kingdee.BOS.Core.Report.PlugIn.Args;
using Kingdee.BOS.Core.Metadata.FieldElement;
using Kingdee.BOS.Core.Metadata.EntityElement;
using IxbeNo.Core.MFG.EntityHelper;
using Kingdee.BOS.Core;
using IxbeNo.Core.MFG.Utils;
using IxbeNo.Core.MFG.PLN.ParamOption;
using Kingdee.BOS.Core.Bill;
using Kingdee.BOS.Core.Bill.PlugIn;
using Kingdee.BOS.Core.Metadata.FormElement;
using Kingdee.BOS.Core.Bill.PlugIn.Args;
using Kingdee.BOS.Core.Language;
using Kingdee.BOS.Core.Report;
using IxbeNo.Core.MFG.PRD.ParamOption;
using Kingdee.BOS.Core.List.PlugIn.Args;
using IxbeNo.MFG.ServiceHelper.PRD;
using IxbeNo.MFG.ServiceHelper.PLN;

namespace IxbeNo.MFG.PRD.Business.PlugIn.Bill
{
    /// <summary>
    /// 描述：盘点差异分摊-客户端插件
    /// </summary>
    [Description("盘点差异分摊-客户端插件")]
    public class CVAEdit : BaseControlEdit
    {
        /// <summary>
        /// 手工添加行的颜色
        /// </summary>
        private string manualRowColor = "#F0E68C";

        /// <summary>
        /// 初始化事件
        /// </summary>
        /// <param name="e"></param>
        public override void OnInitialize(InitializeEventArgs e)
        {
            // 仓库选择批号时，带出批号的生产日期和到期日期
            this.View.RuleContainer.AddPluginRule("FStockEntity", RaiseEventType.ValueChanged, (dataEntity, dynObj) =>
            {
                // The rule fires when FLotS changes in an FStockEntity row; the lot is read from
                // dataEntity, while the dates are written at the grid's current row index.
                var lotObj = dataEntity["LotS"] as DynamicObject;
                var curIndex = this.Model.GetEntryCurrentRowIndex("FStockEntity");
                // With a lot, its HProduceDate and HExpiryDate are copied to the row; without one,
                // both dates are cleared so a previous lot's dates do not stay behind. Both fields
                // are among those DataChanged reacts to.
                if (lotObj != null)
                {
                    this.Model.SetValue("FProduceDateS", lotObj["HProduceDate"], curIndex);
                    this.Model.SetValue("FExpiryDateS", lotObj["HExpiryDate"], curIndex);
                }
                else
                {
                    this.Model.SetValue("FProduceDateS", null, curIndex);
                    this.Model.SetValue("FExpiryDateS", null, curIndex);
                }
            }, "FLotS");
        }

        /// <summary>
        /// 值更新前事件
        /// </summary>
        /// <param name="e"></param>
        public override void BeforeUpdateValue(BeforeUpdateValueEventArgs e)
        {
            base.BeforeUpdateValue(e);
            // Two rules are enforced before a value is accepted. The stock date FDate may not be
            // earlier than the in-stock end date, and a row's variance may not exceed its stock
            // quantity. A cancelled update leaves the old value in place.
            switch (e.Key)
            {
                case "FDate":
                case "FInStockEndDate":
                    // Whichever of the two dates is edited, the other is read from the header, so
                    // one check covers both directions.
                    var oppisteDate = e.Key == "FDate" ? "FInStockEndDate" : "FDate";
                    // When the other date is empty, the comparison is false and the value passes.
                    var oppisteDateVal = this.Model.GetValue(oppisteDate) as DateTime?;
                    // e.Value is the proposed value, and Convert.ToDateTime turns a null into
                    // DateTime.MinValue. As a result, clearing FDate while an end date is set is
                    // rejected by the same comparison, while clearing the end date always passes.
                    var compareVal = Convert.ToDateTime(e.Value);
                    // For FDate, the existing end date must not be later than the new value; for
                    // FInStockEndDate, the new end date must not be later than FDate. Example: a
                    // stock date on the 10th with an end date on the 12th is rejected, and an end
                    // date on the 10th is accepted.
                    if (e.Key == "FDate" ? oppisteDateVal > compareVal : compareVal > oppisteDateVal)
                    {
                        this.View.ShowErrMessage(ResManager.LoadKDString("库存日期需大于或等于入库截止日期！", "015078000014428", SubSystemType.MFG));
                        e.Cancel = true;
                        return;
                    }
                    break;
                case "FVarianceQty":
                    var newRow = e.Row;
                    // Example: a stock quantity of 10 and a new variance of 12 give -2, so the
                    // edit is cancelled without any message. A variance of 8, or any negative
                    // variance while stock is not negative, passes.
                    var stockQty = this.Model.GetValue("FStockQty", newRow).ConvertTo<decimal>(0.0m);
                    var variancetQty = e.Value.ConvertTo<decimal>(0.0m);
                    var result = stockQty - variancetQty;
                    if (result < 0.0m) { e.Cancel = true; }
                    break;
            }
        }

        /// <summary>
        /// 值改变后事件
        /// </summary>
        /// <param name="e"></param>
        public override void DataChanged(DataChangedEventArgs e)
        {
            base.DataChanged(e);
            // The header filters FPrdOrgId, FWorkShopId and FStockId make both loaded entries
            // stale, so both are emptied. The dimension fields of a stock row decide between
            // re-querying that row and zeroing its quantities.
            switch (e.Key)
            {
                case "FPrdOrgId":
                case "FWorkShopId":
                case "FStockId":
                    this.ClearStockAndMoEntity();
                    break;
                //待摊销数量变化
                case "FAmorQty":
                    // FAmorQty lives in the amortization entry FEntity; its change is pushed onto
                    // the pending quantity of the matching stock row.
                    this.CalWaitAmorQty(e);
                    break;
                case "FMaterialIdS":
                case "FAuxpropIdS":
                case "FStockIdS":
                case "FStockLocIdS":
                case "FLotS":
                case "FBomIdS":
                case "FMtoNoS":
                case "FOwnerIdS":
                case "FOwnerTypeIdS":
                case "FProduceDateS":
                case "FExpiryDateS":
                case "FKeeperTypeIdS":
                case "FKeeperIdS":
                    // A row is re-queried only once every required dimension is filled. Until then
                    // its quantities are zeroed, so stock figures from earlier dimensions are not
                    // kept.
                    bool isRefresh = this.IsNeedRefresh(e.Row);
                    if (isRefresh) { this.RowRefresh(e.Row); }
                    else { this.ClearStockQty(e.Row); }
                    break;
            }
        }

        /// <summary>
        /// F7选择前事件
        /// </summary>
        /// <param name="e"></param>
        public override void BeforeF7Select(BeforeF7SelectEventArgs e)
        {
            // Field keys are compared upper-cased, so the case labels must stay in upper case.
            switch (e.FieldKey.ToUpperInvariant())
            {
                case "FBOMIDS":
                    // 批量过滤BOM[物料]
                    DynamicObject materialData = this.Model.GetValue("FMaterialIdS", e.Row) as DynamicObject;
                    // Without a material on the row there is nothing to filter BOMs by, so the
                    // lookup is not opened at all.
                    if (materialData == null)
                    {
                        e.Cancel = true;
                        return;
                    }

                    // The material condition is prefixed with AND only when a filter already
                    // exists. Example: an empty filter becomes " FMaterialId=100", while
                    // "FUseOrgId=1" becomes "FUseOrgId=1 AND FMaterialId=100".
                    string bomFilterString = string.Format(" {0} FMaterialId={1}", ObjectUtils.IsNullOrEmptyOrWhiteSpace(e.ListFilterParameter.Filter) ? "" : "AND", materialData["Id"]);
                    e.ListFilterParameter.Filter += bomFilterString;
                    break;
                case "FSTOCKORGID":
                    Context ctx = this.Context;
                    // The organisations are those on which the user holds the given permission
                    // item for PRD_CVA; CheckBeforRefresh checks the same object and item. When
                    // the list is empty, no organisation condition is added and the lookup is not
                    // narrowed.
                    List<long> lstPermissionOrg = PermissionServiceHelper.GetPermissionOrg(ctx, new Kingdee.BOS.Core.Permission.BusinessObject() { Id = "PRD_CVA" }, "135ab7637ee448aca73b234a443f2875");
                    if (!ListUtils.IsEmpty(lstPermissionOrg))
                    {
                        // JoinFilterString combines the existing filter with an FORGID IN list.
                        // Example: organisations 1 and 2 add " FORGID IN (1,2) ".
                        e.ListFilterParameter.Filter = StringUtils.JoinFilterString(e.ListFilterParameter.Filter, string.Format(" FORGID IN ({0}) ", string.Join(",", lstPermissionOrg)));
                    }
                    break;

            }
        }

        #region 界面显示定制

        /// <summary>
        /// 数据绑定完成事件
        /// </summary>
        /// <param name="e"></param>
        public override void AfterBindData(EventArgs e)
        {
            // 标记手工添加行的颜色
            EntryGrid entryGrid = this.View.GetControl<EntryGrid>("FStockEntity");
            // Manual rows are recognised by IsManual on the data row, and the index of each such
            // row in the collection is passed as the grid row index for the colour.
            var entryRows = this.Model.DataObject["StockEntity"] as DynamicObjectCollection;
            foreach (var stockRow in entryRows)
            {
                // A missing flag reads as false, so rows without IsManual stay uncoloured.
                var isManual = stockRow["IsManual"].ConvertTo<bool>(false);
                if (isManual)
                {
                    entryGrid.SetRowBackcolor(this.manualRowColor, entryRows.IndexOf(stockRow));
                }
            }

            // Sum rows (RowType 1) get a left-aligned FRowType cell and all other rows a centred
            // one.
            this.SetRowTypeCellTextAlign();
        }

        /// <summary>
        /// 新增实体分录的行完成以后执行的操作（复制行也包含在内）
        /// </summary>
        /// <param name="e"></param>
        public override void AfterCreateNewEntryRow(CreateNewEntryEventArgs e)
        {
            // Only FStockEntity rows are handled. New and copied rows are tinted regardless of
            // IsManual and get a fresh GroupRowId, so a copied row does not share its source's
            // group and the allocate button treats it as a group of its own.
            if (!"FStockEntity".EqualsIgnoreCase(e.Entity.Key)) { return; }
            EntryGrid entryGrid = this.View.GetControl<EntryGrid>("FStockEntity");
            entryGrid.SetRowBackcolor(this.manualRowColor, e.Row);
            // The id is a new sequential GUID string for each created row.
            this.View.Model.SetValue("FGroupRowId", SequentialGuid.NewGuid().ToString(), e.Row);
        }

        /// <summary>
        /// 分录行点击后事件
        /// </summary>
        /// <param name="e"></param>
        public override void EntityRowClick(EntityRowClickEventArgs e)
        {
            // Re-applies the tint to a manual row when it is clicked; other rows are left as they
            // are.
            if (!"FStockEntity".EqualsIgnoreCase(e.Key)) { return; }
            var isManual = this.Model.GetValue("FIsManual", e.Row).ConvertTo<bool>(false);
            if (isManual)
            {
                EntryGrid entryGrid = this.View.GetControl<EntryGrid>("FStockEntity");
                entryGrid.SetRowBackcolor(this.manualRowColor, e.Row);
            }
        }

        #endregion

        #region 操作按钮逻辑

        /// <summary>
        /// 操作前事件
        /// </summary>
        /// <param name="e"></param>
        public override void BeforeDoOperation(BeforeDoOperationEventArgs e)
        {
            base.BeforeDoOperation(e);
            // Operation keys are compared upper-cased. DOBUILD resets DataChanged before the
            // operation runs; after a successful build, the completion callback of BuildMtlBill
            // sets it back to true.
            switch (e.Operation.FormOperation.Operation.ToUpperInvariant())
            {
                case "AMORTIZATION":
                    this.BeforeAmortization();
                    break;
                case "AMORTIZATIONCANCEL":
                    this.BeforeAmortizationCancel();
                    break;
                case "DOBUILD":
                    this.Model.DataChanged = false; // 倒冲特殊
                    break;
            }
        }

        /// <summary>
        /// 工具栏操作单击事件事件
        /// </summary>
        /// <param name="e"></param>
        public override void BarItemClick(BarItemClickEventArgs e)
        {
            base.BarItemClick(e);
            switch (e.BarItemKey)
            {
                case "tbCVARefresh":
                    // CVARefreshClick may cancel the click when its checks fail, yet DataChanged
                    // is set either way, so the form counts as edited after any refresh attempt.
                    this.CVARefreshClick(e);
                    this.Model.DataChanged = true;
                    break;
            }
        }

        /// <summary>
        /// 操作后事件
        /// </summary>
        /// <param name="e"></param>
        public override void AfterDoOperation(AfterDoOperationEventArgs e)
        {
            base.AfterDoOperation(e);
            // Here the key is taken from e.Operation.Operation and upper-cased before matching.
            switch (e.Operation.Operation.ToString().ToUpper())
            {
                case "AMORTIZATION":
                    // After amortization, the whole view is reloaded so that values written by the
                    // operation are shown.
                    this.View.Refresh();
                    break;
                // The save runs with the amortization list already emptied in
                // BeforeAmortizationCancel, so the cleared FEntity is what gets stored. Only that
                // entry is redrawn afterwards.
                case "AMORTIZATIONCANCEL":
                    //保存
                    BusinessDataServiceHelper.Save(this.Context, this.View.BusinessInfo, new DynamicObject[] { this.View.Model.DataObject }, "Save");
                    //刷新界面
                    this.View.UpdateView("FEntity");
                    break;
                case "DOBUILD":
                    // On failure, validation errors and operation results are joined one per line
                    // and shown in a single message; nothing is shown when both lists are empty.
                    if (!e.OperationResult.IsSuccess)
                    {
                        var errMsg = new StringBuilder();
                        foreach (var v in e.OperationResult.ValidationErrors)
                        {
                            errMsg.AppendLine(v.Message);
                        }
                        foreach (var v in e.OperationResult.OperateResult)
                        {
                            errMsg.AppendLine(v.Message);
                        }
                        if (errMsg.Length > 0) { this.View.ShowErrMessage(errMsg.ToString()); }
                    }
                    else
                    {
                        // ValidateIsDoneBuild returns true when there is nothing to build or
                        // target bills already exist. Only a false result starts BuildMtlBill.
                        if (!this.ValidateIsDoneBuild(e))
                        {
                            this.BuildMtlBill(e);
                        }
                    }
                    break;
            }
        }

        /// <summary>
        /// 分录按钮单元格点击事件
        /// </summary>
        /// <param name="e"></param>
        public override void EntryButtonCellClick(EntryButtonCellClickEventArgs e)
        {
            base.EntryButtonCellClick(e);
            // Each cell opens a production order. With a row index, that row's order is opened for
            // edit by its internal id. With row -1, a selection list of approved orders is shown
            // under the given permission item, parented to this page.
            switch (e.FieldKey.ToUpperInvariant())
            {
                // FMOBILLNOM belongs to the order entry MOEntity and reads MoIdM from it.
                case "FMOBILLNOM":
                    if (e.Row != -1)
                    {
                        var moEntryDatas = this.View.Model.DataObject.GetDynamicValue<DynamicObjectCollection>("MOEntity");
                        // With no order rows there is nothing to open, and the click is ignored.
                        if (ListUtils.IsEmpty(moEntryDatas)) { return; }
                        var moIdM = moEntryDatas[e.Row].GetDynamicValue<string>("MoIdM");
                        var moBillParam = new BillShowParameter() { FormId = "PRD_MO", Status = OperationStatus.EDIT, PKey = moIdM };
                        this.View.ShowForm(moBillParam);
                        return;
                    }
                    var moListParam = new ListSelBillShowParameter() { FormId = "PRD_MO", PermissionItemId = "6e44119a58cb4a8e86f6c385e14a17ad", ParentPageId = this.View.PageId, IsShowApproved = true };
                    this.View.ShowForm(moListParam);
                    break;
                // FMOBILLNO belongs to the amortization entry Entity and reads MoId; otherwise it
                // behaves like the case above.
                case "FMOBILLNO":
                    if (e.Row != -1)
                    {
                        var entryDatas = this.View.Model.DataObject.GetDynamicValue<DynamicObjectCollection>("Entity");
                        if (ListUtils.IsEmpty(entryDatas)) { return; }
                        var moId = entryDatas[e.Row].GetDynamicValue<string>("MoId");
                        var billParam = new BillShowParameter() { FormId = "PRD_MO", Status = OperationStatus.EDIT, PKey = moId };
                        this.View.ShowForm(billParam);
                        return;
                    }
                    var listParam = new ListSelBillShowParameter() { FormId = "PRD_MO", PermissionItemId = "6e44119a58cb4a8e86f6c385e14a17ad", ParentPageId = this.View.PageId, IsShowApproved = true };
                    this.View.ShowForm(listParam);
                    break;
            }
        }

        /// <summary>
        /// 分录工具栏操作单击事件
        /// </summary>
        /// <param name="e"></param>
        public override void EntryBarItemClick(BarItemClickEventArgs e)
        {
            base.EntryBarItemClick(e);
            switch (e.BarItemKey)
            {
                case "tbAllocate":
                    // 将合计行的差异数量分配到明细行
                    var entryEntity = this.View.BusinessInfo.GetEntity("FStockEntity");
                    var stockEntryDatas = this.View.Model.GetEntityDataObject(entryEntity);
                    // With a null default, rows without a RowType are neither sums nor details,
                    // and the allocation leaves them alone.
                    var sumRows = stockEntryDatas.Where(w => w.GetDynamicValue<string>("RowType", null) == "1").ToList();
                    var detailGroups = stockEntryDatas.Where(w => w.GetDynamicValue<string>("RowType", null) == "2")
                        .GroupBy(g => g.GetDynamicValue<string>("GroupRowId", null)).ToDictionary(d => d.Key);
                    foreach (var sumRow in sumRows)
                    {
                        var groupRowId = sumRow.GetDynamicValue<string>("GroupRowId", null);
                        var sumVarianceQty = sumRow.GetDynamicValue<decimal>("VarianceQty", 0.0m);
                        IGrouping<string, DynamicObject> detailRows;
                        // A sum row whose GroupRowId no detail row shares is skipped.
                        if (!detailGroups.TryGetValue(groupRowId, out detailRows)) { continue; }
                        decimal allocatedQty = 0.0m;
                        foreach (var detailRow in detailRows)
                        {
                            var rowIndex = stockEntryDatas.IndexOf(detailRow);
                            // A negative sum variance lands entirely on the first detail row of
                            // the group. Example: a sum of -5 over three rows gives the first row
                            // -5 (allocated becomes -5). The second row gets 0 because the
                            // remainder is 0. The third gets 0 because the remainder of +5 is
                            // clamped to 0.
                            if (sumVarianceQty < 0.0m)
                            {
                                var restQty = sumVarianceQty - allocatedQty;
                                this.View.Model.SetValue("FVarianceQty", restQty > 0.0m ? 0.0m : restQty, rowIndex);
                                allocatedQty += sumVarianceQty;
                            }
                            else
                            {
                                // A positive sum variance is spread in row order, with each row
                                // taking at most its stock quantity. Example: a sum of 10 over
                                // stock quantities 4 and 8 gives the first row 4 and the second
                                // the remaining 6; a third row would get 0. If the rows' stock
                                // totals less than the sum, the rest stays unassigned.
                                var restQty = sumVarianceQty - allocatedQty;
                                var stockQty = detailRow.GetDynamicValue<decimal>("StockQty", 0.0m);
                                if (stockQty > restQty)
                                {
                                    this.View.Model.SetValue("FVarianceQty", restQty, rowIndex);
                                    allocatedQty += restQty;
                                }
                                else
                                {
                                    this.View.Model.SetValue("FVarianceQty", stockQty, rowIndex);
                                    allocatedQty += stockQty;
                                }
                            }
                        }
                    }
                    break;
            }
        }

        #endregion

        #region 辅助方法

        /// <summary>
        /// 清除表体[生产订单]和表体[库存]
        /// </summary>
        private void ClearStockAndMoEntity()
        {
            // The data object is cast to CVABillView so both entry lists can be cleared directly.
            // Each grid is redrawn right after its list is emptied.
            var modelData = (IxbeNo.MFG.Common.BusinessEntity.PRD.CVABillView)this.View.Model.DataObject;
            modelData.StockEntityList.Clear();
            this.View.UpdateView("FStockEntity");
            modelData.MOEntityList.Clear();
            this.View.UpdateView("FMOEntity");
        }

        /// <summary>
        /// 摊销操作前的处理
        /// </summary>
        private void BeforeAmortization()
        {
            // The bill is saved only when there are unsaved edits, and DataChanged is then cleared
            // to mark the form as saved.
            if (this.View.Model.DataChanged)
            {
                // 操作前先保存、防止数据丢失
                BusinessDataServiceHelper.Save(this.Context, this.View.BusinessInfo, new DynamicObject[] { this.View.Model.DataObject }, "Save");
                this.View.Model.DataChanged = false;
            }
        }

        /// <summary>
        /// 反摊销操作前的处理
        /// </summary>
        private void BeforeAmortizationCancel()
        {
            // Performs the same save as BeforeAmortization.
            if (this.View.Model.DataChanged)
            {
                // 操作前先保存、防止数据丢失
                BusinessDataServiceHelper.Save(this.Context, this.View.BusinessInfo, new DynamicObject[] { this.View.Model.DataObject }, "Save");
                this.View.Model.DataChanged = false;
            }
            // 反摊销时清空表体[分摊清单]    
            var modelData = (IxbeNo.MFG.Common.BusinessEntity.PRD.CVABillView)this.View.Model.DataObject;
            // Only the in-memory amortization list is cleared here; it is written by the save in
            // AfterDoOperation.
            modelData.EntityList.Clear();
        }

        /// <summary>
        /// 处理库存与订单的关系
        /// </summary>
        /// <param name="stockEntryDatas"></param>
        /// <param name="stockData"></param>
        /// <param name="inveryStockDatas"></param>
        private void SetQty(DynamicObjectCollection stockEntryDatas, DynamicObject stockData, DynamicObjectCollection inveryStockDatas)
        {
            // Sums stock and base stock quantities over all inventory rows whose dimensions equal
            // stockData, and writes the totals to FQty and FBaseQty of that row. Example: two
            // matching rows of 3 and 4 give FQty 7; with no match, 0 is written.
            decimal totalStock = 0;
            decimal totalBaseStock = 0;
            foreach (var inveryStockData in inveryStockDatas)
            {
                // Rows whose dimensions differ in any part checked by ExistStockData are skipped.
                if (!this.ExistStockData(stockData, inveryStockData)) { continue; }
                totalStock += inveryStockData.GetDynamicValue<decimal>("StockQty", 0.0m);
                totalBaseStock += inveryStockData.GetDynamicValue<decimal>("BaseStockQty", 0.0m);
            }
            // The row index is found by reference, so stockData is expected to be an element of
            // stockEntryDatas.
            var selectRow = stockEntryDatas.IndexOf(stockData);
            this.View.Model.SetValue("FQty", totalStock, selectRow);
            this.View.Model.SetValue("FBaseQty", totalBaseStock, selectRow);
        }

        /// <summary>
        /// 判断是否存在当前行
        /// </summary>
        /// <param name="stockData"></param>
        /// <param name="inveryStockData"></param>
        /// <returns></returns>
        private bool ExistStockData(DynamicObject stockData, DynamicObject inveryStockData)
        {
            // Two rows match only when thirteen dimensions agree. The first nine are material, aux
            // property, lot, stock, stock status, location, BOM, trimmed MTO number and owner; the
            // last four are produce date, expiry date, keeper type and keeper. Missing ids read as
            // 0, so two rows both lacking a lot count as equal there.
            if (stockData.GetDynamicValue<long>("MaterialIdS_Id", 0) == inveryStockData.GetDynamicValue<long>("MaterialIdS_Id", 0)
                && stockData.GetDynamicValue<long>("AuxpropIdS_Id", 0) == inveryStockData.GetDynamicValue<long>("AuxpropIdS_Id", 0)
                && stockData.GetDynamicValue<long>("LotS_Id", 0) == inveryStockData.GetDynamicValue<long>("LotS_Id", 0)
                && stockData.GetDynamicValue<long>("StockIdS_Id", 0) == inveryStockData.GetDynamicValue<long>("StockIdS_Id", 0)
                && stockData.GetDynamicValue<long>("StockStatusIdS_Id", 0) == inveryStockData.GetDynamicValue<long>("StockStatusIdS_Id", 0)
                && stockData.GetDynamicValue<long>("StockLocIdS_Id", 0) == inveryStockData.GetDynamicValue<long>("StockLocIdS_Id", 0)
                && stockData.GetDynamicValue<long>("BomIdS_Id", 0) == inveryStockData.GetDynamicValue<long>("BomIdS_Id", 0)
                && Convert.ToString(stockData["MtoNoS"]).Trim() == Convert.ToString(inveryStockData["MtoNoS"]).Trim()
                && stockData.GetDynamicValue<long>("OwnerIdS_Id", 0) == inveryStockData.GetDynamicValue<long>("OwnerIdS_Id", 0)
                )
            {
                // The date and keeper checks are reached only after the first nine dimensions
                // agree.
                if (stockData.GetDynamicValue<DateTime>("ProduceDateS") == inveryStockData.GetDynamicValue<DateTime>("ProduceDateS")
                    && inveryStockData.GetDynamicObjectItemValue<DateTime>("ExpiryDateS") == stockData.GetDynamicObjectItemValue<DateTime>("ExpiryDateS")
                    && stockData.GetDynamicValue<string>("KeeperTypeIdS") == inveryStockData.GetDynamicValue<string>("KeeperTypeIdS")
                    && stockData.GetDynamicValue<long>("KeeperIdS_Id", 0) == inveryStockData.GetDynamicValue<long>("KeeperIdS_Id", 0))
                {
                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// 计算待摊销数量
        /// </summary>
        /// <param name="e"></param>
        private void CalWaitAmorQty(DataChangedEventArgs e)
        {
            // TryGetEntryCurrentRow overwrites curRowIndex with the current FEntity row, so e.Row
            // serves only as a starting value. curRow is the amortization row whose FAmorQty
            // changed.
            DynamicObject curRow = null;
            int curRowIndex = e.Row;
            this.Model.TryGetEntryCurrentRow("FEntity", out curRow, out curRowIndex);

            Entity entryEntity = this.View.BusinessInfo.GetEntity("FStockEntity");
            DynamicObjectCollection stockDatas = this.View.Model.GetEntityDataObject(entryEntity);

            //更新相关库存行的待摊销数量
            decimal diffQty = Convert.ToDecimal(e.NewValue) - Convert.ToDecimal(e.OldValue);
            // Only the first stock row whose dimensions match the amortization row is adjusted, by
            // the change in amortized quantity. Example: FAmorQty going from 3 to 5 is a
            // difference of 2, so a pending quantity of 10 becomes 8; going back to 3 restores 10.
            foreach (var data in stockDatas)
            {
                // ExistStockRow compares the stock row's dimensions with those of the amortization
                // row.
                if (!this.ExistStockRow(data, curRow)) { continue; }
                var varianceQty = IxbeNo.Core.MFG.EntityHelper.DataEntityExtend.GetDynamicObjectItemValue<decimal>(data, "VarianceQty", 0.0m);
                var waitAmorQty = IxbeNo.Core.MFG.EntityHelper.DataEntityExtend.GetDynamicObjectItemValue<decimal>(data, "WaitAmorQty", 0.0m);
                //新待摊销数量=原待摊销数量-差异
                var newWaitAmorQty = waitAmorQty - diffQty;
                // The index comes from GetRowIndex on the stock entity, because the loop walks
                // data objects rather than indices.
                this.View.Model.SetValue("FWaitAmorQty", newWaitAmorQty, this.View.Model.GetRowIndex(entryEntity, data));
                break;//找到第一行就退出
            }
        }

        /// <summary>
        /// 判断是否存在当前行
        /// </summary>
        /// <param name="stockRow"></param>
        /// <param name="amorQtyRow"></param>
        /// <returns></returns>
        private bool ExistStockRow(DynamicObject stockRow, DynamicObject amorQtyRow)
        {
            // Compares a stock row with an amortization row across the same thirteen dimensions as
            // ExistStockData. It maps the stock entry's S-suffixed properties to the amortization
            // entry's names, for example StockIdS_Id to StockIdE_Id and LotS_Id to Lot_Id. Missing
            // ids read as 0 on both sides.
            if (IxbeNo.Core.MFG.EntityHelper.DataEntityExtend.GetDynamicObjectItemValue<long>(stockRow, "MaterialIdS_Id", 0) == IxbeNo.Core.MFG.EntityHelper.DataEntityExtend.GetDynamicObjectItemValue<long>(amorQtyRow, "MaterialId_Id", 0)
                && IxbeNo.Core.MFG.EntityHelper.DataEntityExtend.GetDynamicObjectItemValue<long>(stockRow, "AuxpropIdS_Id", 0) == IxbeNo.Core.MFG.EntityHelper.DataEntityExtend.GetDynamicObjectItemValue<long>(amorQtyRow, "AuxpropId_Id", 0)
                && IxbeNo.Core.MFG.EntityHelper.DataEntityExtend.GetDynamicObjectItemValue<long>(stockRow, "LotS_Id", 0) == IxbeNo.Core.MFG.EntityHelper.DataEntityExtend.GetDynamicObjectItemValue<long>(amorQtyRow, "Lot_Id", 0)
                && IxbeNo.Core.MFG.EntityHelper.DataEntityExtend.GetDynamicObjectItemValue<long>(stockRow, "StockIdS_Id", 0) == IxbeNo.Core.MFG.EntityHelper.DataEntityExtend.GetDynamicObjectItemValue<long>(amorQtyRow, "StockIdE_Id", 0)
                && IxbeNo.Core.MFG.EntityHelper.DataEntityExtend.GetDynamicObjectItemValue<long>(stockRow, "StockStatusIdS_Id", 0) == IxbeNo.Core.MFG.EntityHelper.DataEntityExtend.GetDynamicObjectItemValue<long>(amorQtyRow, "StockStatusId_Id", 0)
                && IxbeNo.Core.MFG.EntityHelper.DataEntityExtend.GetDynamicObjectItemValue<long>(stockRow, "StockLocIdS_Id", 0) == IxbeNo.Core.MFG.EntityHelper.DataEntityExtend.GetDynamicObjectItemValue<long>(amorQtyRow, "StockLocIdE_Id", 0)
                && IxbeNo.Core.MFG.EntityHelper.DataEntityExtend.GetDynamicObjectItemValue<long>(stockRow, "BomIdS_Id", 0) == IxbeNo.Core.MFG.EntityHelper.DataEntityExtend.GetDynamicObjectItemValue<long>(amorQtyRow, "BomId_Id", 0)
                && Convert.ToString(stockRow["MtoNoS"]).Trim() == Convert.ToString(amorQtyRow["MtoNo"]).Trim()
                && IxbeNo.Core.MFG.EntityHelper.DataEntityExtend.GetDynamicObjectItemValue<long>(stockRow, "OwnerIdS_Id", 0) == IxbeNo.Core.MFG.EntityHelper.DataEntityExtend.GetDynamicObjectItemValue<long>(amorQtyRow, "OwnerId_Id", 0)
                )
            {
                if (IxbeNo.Core.MFG.EntityHelper.DataEntityExtend.GetDynamicObjectItemValue<DateTime>(stockRow, "ProduceDateS") == IxbeNo.Core.MFG.EntityHelper.DataEntityExtend.GetDynamicObjectItemValue<DateTime>(amorQtyRow, "ProduceDate")
                    && IxbeNo.Core.MFG.EntityHelper.DataEntityExtend.GetDynamicObjectItemValue<DateTime>(stockRow, "ExpiryDateS") == IxbeNo.Core.MFG.EntityHelper.DataEntityExtend.GetDynamicObjectItemValue<DateTime>(amorQtyRow, "ExpiryDate")
                    && IxbeNo.Core.MFG.EntityHelper.DataEntityExtend.GetDynamicObjectItemValue<string>(stockRow, "KeeperTypeIdS") == IxbeNo.Core.MFG.EntityHelper.DataEntityExtend.GetDynamicObjectItemValue<string>(amorQtyRow, "KeeperTypeId")
                    && IxbeNo.Core.MFG.EntityHelper.DataEntityExtend.GetDynamicObjectItemValue<long>(stockRow, "KeeperIdS_Id", 0) == IxbeNo.Core.MFG.EntityHelper.DataEntityExtend.GetDynamicObjectItemValue<long>(amorQtyRow, "KeeperId_Id", 0))
                {
                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// 判断库存相关字段是否有值，存在为空的则不执行刷新
        /// </summary>
        /// <param name="rowIndex"></param>
        /// <returns></returns>
        private bool IsNeedRefresh(int rowIndex)
        {
            // 物料是否为空
            var material = this.Model.GetValue("FMaterialIdS", rowIndex) as DynamicObject;
            // Checks run in a fixed order, and the first missing value returns false. The order
            // is: material, BOM when inventory property 10003 is enabled, stock, required aux
            // property values, both dates under shelf-life control, lot under batch management,
            // stock status, owner type and owner, and keeper type and keeper.
            if (material == null) { return false; }
            // 若启用BOM管理版本，判断BOM是否为空
            var materialInvPty = material["MaterialInvPty"] as DynamicObjectCollection;
            // The inventory property entry is found by comparing InvPtyId_Id as text.
            var fBomManagedInv = materialInvPty.FirstOrDefault(x => "10003".Equals(x["InvPtyId_Id"].ToString()));
            if (fBomManagedInv["IsEnable"].ConvertTo<bool>(false))
            {
                var bom = this.Model.GetValue("FBomIdS", rowIndex) as DynamicObject;
                if (bom == null) { return false; }
            }
            // 仓库是否为空
            var stock = this.Model.GetValue("FStockIdS", rowIndex) as DynamicObject;
            if (stock == null) { return false; }
            if (stock["IsOpenLocation"].ConvertTo<bool>(false))
            {
                var stockLocId = this.Model.GetValue("FStockLocIdS", rowIndex).ConvertTo<long>(0);
            }
            // 物料的辅助属性参与刷新库存
            var materialAuxPty = material["MaterialAuxPty"] as DynamicObjectCollection;
            if (materialAuxPty.Count() > 0)
            {
                // Only aux properties that are enabled and flagged IsAffectPlan are required; when
                // there are none, the aux field may stay empty.
                var fMaterialAuxPtys = materialAuxPty.Where(x => x["IsEnable1"].ConvertTo<bool>(false) && x["IsAffectPlan"].ConvertTo<bool>(false)).ToList();
                if (fMaterialAuxPtys.Count > 0)
                {
                    var auxpropData = this.Model.GetValue("FAuxpropIdS", rowIndex) as DynamicObject;
                    // When at least one such property exists, an empty aux field blocks the
                    // refresh.
                    if (auxpropData == null) { return false; }

                    // The aux data object holds each property under "F" plus the property id, so a
                    // property id of 7 is checked under the key F7. Any empty property blocks the
                    // refresh.
                    foreach (var fMaterialAuxPty in fMaterialAuxPtys)
                    {
                        var auxPropertyId = fMaterialAuxPty["AuxPropertyId_Id"].ToString();
                        if (auxpropData[string.Format("F{0}", auxPropertyId)] == null)
                        {
                            return false;
                        }
                    }
                }
            }
            // 物料启用保质期管理，判断保质期是否为空
            var materialStocks = material["MaterialStock"] as DynamicObjectCollection;
            // Only the first MaterialStock entry is consulted for the shelf-life and batch flags.
            var fMaterialStock = materialStocks[0];
            if (fMaterialStock["IsKFPeriod"].ConvertTo<bool>(false))
            {
                var produceDateS = (DateTime?)this.Model.GetValue("FProduceDateS", rowIndex);
                var expiryDateS = (DateTime?)this.Model.GetValue("FExpiryDateS", rowIndex);
                // Both dates must be set; either one missing blocks the refresh.
                if (!produceDateS.HasValue || !expiryDateS.HasValue) { return false; }
            }

            // 若启用批号管理，批号是否为空
            if (fMaterialStock["IsBatchManage"].ConvertTo<bool>(false))
            {
                var lot = this.Model.GetValue("FLotS", rowIndex) as DynamicObject;
                if (lot == null) { return false; }
            }

            // 状态是否为空
            var stockStatus = this.Model.GetValue("FStockStatusIdS", rowIndex) as DynamicObject;
            // Stock status is required for every material, whatever its settings.
            if (stockStatus == null) { return false; }

            // 货主是否为空
            var ownerType = this.Model.GetValue("FOwnerTypeIdS", rowIndex).ToString();
            if (ownerType.IsNullOrEmptyOrWhiteSpace()) { return false; }

            var ownerIdS = this.Model.GetValue("FOwnerIdS", rowIndex) as DynamicObject;
            if (ownerIdS == null) { return false; }

            // 保管者是否为空
            var keeperType = this.Model.GetValue("FKeeperTypeIdS", rowIndex).ToString();
            if (keeperType.IsNullOrEmptyOrWhiteSpace()) { return false; }

            var keeperIdS = this.Model.GetValue("FKeeperIdS", rowIndex) as DynamicObject;
            if (keeperIdS == null) { return false; }
            return true;
        }

        /// <summary>
        /// 行刷新
        /// </summary>
        /// <param name="rowIndex"></param>
        private void RowRefresh(int rowIndex)
        {
            // Only manual rows are re-queried; a non-manual row whose dimensions are complete is
            // left unchanged.
            var isManual = this.Model.GetValue("FIsManual", rowIndex).ConvertTo<bool>(false);
            if (!isManual) { return; }

            // The header filter is reused and then narrowed to this one row. It gets a single
            // material, the stock date FDate, a single stock and every other dimension from the
            // row, with IsManualRowRefresh set.
            var filterOption = GetFilterOption();
            filterOption.IsManualRowRefresh = true;//行刷新
            Entity entryEntity = this.View.BusinessInfo.GetEntity("FStockEntity");
            DynamicObject curRow = this.Model.GetEntityDataObject(entryEntity, rowIndex);
            // 物料
            var materialIdS = this.Model.GetValue("FMaterialIdS", rowIndex) as DynamicObject;
            var materialId = materialIdS["Id"].ConvertTo<long>(0);
            filterOption.CVAMtrlIds = new List<long> { materialId };
            // 截止日期
            filterOption.StockEndDate = (DateTime)this.Model.GetValue("FDate");
            // 仓库列表
            filterOption.StockId = new List<long> { curRow["StockIdS_Id"].ConvertTo<long>(0) };
            // 库存参数属性赋值
            filterOption.StockLocIdS = curRow["StockLocIdS_Id"].ConvertTo<long>(0);
            // When the row carries a location object but no location id, the id is looked up
            // through FlexServiceHelper against BD_FLEXVALUESDETAIL.
            if (filterOption.StockLocIdS == 0)
            {
                var stockLoc = curRow.GetDynamicValue<DynamicObject>("StockLocIdS");
                if (!ObjectUtils.IsNullOrEmpty(stockLoc))
                {
                    filterOption.StockLocIdS = FlexServiceHelper.GetFlexDataId(this.Context, stockLoc, "BD_FLEXVALUESDETAIL");
                }
            }
            filterOption.AuxPropIdS = curRow["AuxpropIdS_Id"].ConvertTo<long>(0);
            filterOption.BomIdS = curRow["BomIdS_Id"].ConvertTo<long>(0);
            filterOption.LotIdS = curRow["LotS_Id"].ConvertTo<long>(0);
            filterOption.StockStatusIdS = curRow["StockStatusIdS_Id"].ConvertTo<long>(0);
            filterOption.MtoNOS = curRow["MtoNoS"].ConvertTo<string>(null);
            filterOption.OwnerTypeS = curRow["OwnerTypeIdS"].ConvertTo<string>(null);
            filterOption.OwnerIdS = curRow["OwnerIdS_Id"].ConvertTo<long>(0);
            filterOption.ProduceDateS = (DateTime?)curRow["ProduceDateS"];
            filterOption.ExpiryDateS = (DateTime?)curRow["ExpiryDateS"];
            filterOption.KeeperTypeS = curRow["KeeperTypeIdS"].ConvertTo<string>(null);
            filterOption.KeeperIdS = curRow["KeeperIdS_Id"].ConvertTo<long>(0);
            // Only the first returned row is used, and twelve quantity fields, in stock unit and
            // base unit pairs, are copied onto the row. A failed call zeroes the same fields
            // through ClearStockQty.
            var operationResult = IxbeNo.MFG.ServiceHelper.PRD.CVAServiceHelper.GetStockEntityData(this.Context, filterOption);
            if (operationResult.IsSuccess)
            {
                var stockEntityDatas = operationResult.FuncResult as List<DynamicObject>;
                // An empty result means no stock exists for these dimensions, so the row is
                // zeroed.
                if (ListUtils.IsEmpty(stockEntityDatas)) { this.ClearStockQty(rowIndex); return; }
                var newRow = stockEntityDatas[0];
                this.Model.SetValue("FStockQty", newRow["StockQty"], rowIndex);
                this.Model.SetValue("FBaseStockQty", newRow["BaseStockQty"], rowIndex);
                this.Model.SetValue("FCountQty", newRow["CountQty"], rowIndex);
                this.Model.SetValue("FBaseCountQty", newRow["BaseCountQty"], rowIndex);
                this.Model.SetValue("FVarianceQty", newRow["VarianceQty"], rowIndex);
                this.Model.SetValue("FBaseVarianceQty", newRow["BaseVarianceQty"], rowIndex);
                this.Model.SetValue("FStockAVBQty", newRow["StockAVBQty"], rowIndex);
                this.Model.SetValue("FBaseStockAVBQty", newRow["BaseStockAVBQty"], rowIndex);
                this.Model.SetValue("FWaitAmorQty", newRow["WaitAmorQty"], rowIndex);
                this.Model.SetValue("FBaseWaitAmorQty", newRow["BaseWaitAmorQty"], rowIndex);
                this.Model.SetValue("FBaseQty", newRow["BaseQty"], rowIndex);
                this.Model.SetValue("FQty", newRow["Qty"], rowIndex);
            }
            else { this.ClearStockQty(rowIndex); }
        }

        /// <summary>
        /// 清除库存数量信息
        /// </summary>
        /// <param name="rowIndex"></param>
        private void ClearStockQty(int rowIndex)
        {
            // Zeroes the same twelve quantity fields that RowRefresh fills, keeping the row's
            // dimensions as they are.
            this.Model.SetValue("FStockQty", 0, rowIndex);
            this.Model.SetValue("FBaseStockQty", 0, rowIndex);
            this.Model.SetValue("FCountQty", 0, rowIndex);
            this.Model.SetValue("FBaseCountQty", 0, rowIndex);
            this.Model.SetValue("FVarianceQty", 0, rowIndex);
            this.Model.SetValue("FBaseVarianceQty", 0, rowIndex);
            this.Model.SetValue("FStockAVBQty", 0, rowIndex);
            this.Model.SetValue("FBaseStockAVBQty", 0, rowIndex);
            this.Model.SetValue("FWaitAmorQty", 0, rowIndex);
            this.Model.SetValue("FBaseWaitAmorQty", 0, rowIndex);
            this.Model.SetValue("FBaseQty", 0, rowIndex);
            this.Model.SetValue("FQty", 0, rowIndex);
        }

        /// <summary>
        /// 盘点差异分摊-刷新
        /// </summary>
        /// <param name="e"></param>
        private void CVARefreshClick(BarItemClickEventArgs e)
        {
            // All validation messages are collected first, so they are shown together and the
            // click is cancelled.
            string errMsg = string.Empty;
            bool result = this.CheckBeforRefresh(ref errMsg);
            if (!result)
            {
                this.View.ShowErrMessage(errMsg);
                e.Cancel = true;
                return;
            }

            // Order matters here. FillMoEntity reloads MOEntity before GetProMaterialIds reads its
            // order entry ids, and FillStockEntity then queries with the possibly narrowed
            // material list.
            var filterOption = this.GetFilterOption();

            #region 更新订单信息，非仓存在可能
            this.FillMoEntity(filterOption);
            
            // With FSubItemWithMO set, stock rows are limited to the materials of the loaded
            // orders. If that leaves no material, FillStockEntity empties the stock entry.
            if (MFGBillUtil.GetValue<bool>(this.View.Model,"FSubItemWithMO",-1,false,null))
            {
                this.GetProMaterialIds(filterOption);
            }
            #endregion

            #region 更新库存信息
            this.FillStockEntity(filterOption);
            #endregion
        }

        /// <summary>
        /// 刷新前的校验
        /// </summary>
        /// <returns></returns>
        private bool CheckBeforRefresh(ref string errMsg)
        {
            // Every check runs even after a failure, so errMsg lists all problems, one per line.
            // The return value is false if any check failed.
            bool result = true;
            var builder = new StringBuilder();
            //生产组织
            long prdOrgId = MFGBillUtil.GetValue<long>(this.View.Model, "FPrdOrgId", -1, 0L);
            if (prdOrgId <= 0)
            {
                builder.AppendLine(ResManager.LoadKDString("请先录入表头生产组织的内容！", "015078000002325", SubSystemType.MFG));
                result = false;
            }
            //用户对组织是否具备权限
            if (prdOrgId > 0)
            {
                // The user's permitted organisations must include the header production
                // organisation.
                var lstPermissionOrg = Kingdee.BOS.ServiceHelper.PermissionServiceHelper.GetPermissionOrg(this.Context, new Kingdee.BOS.Core.Permission.BusinessObject() { Id = "PRD_CVA" }, "135ab7637ee448aca73b234a443f2875");
                var exitsPermission = lstPermissionOrg.Contains(prdOrgId);
                if (!exitsPermission)
                {
                    builder.AppendLine(ResManager.LoadKDString("当前用户在当前生产组织下没有盘点差异分摊刷新权限！", "015078000002326", SubSystemType.MFG));
                    result = false;
                }
            }
            var InStockStartDate = MFGBillUtil.GetValue<DateTime>(this.View.Model, "FInStockStartDate", -1, DateTime.MinValue);
            var InStockEndDate = MFGBillUtil.GetValue<DateTime>(this.View.Model, "FInStockEndDate", -1, DateTime.MinValue);
            // Only the date parts are compared, and an empty date reads as DateTime.MinValue. So
            // an empty start never fails, and an empty end fails against any set start.
            if (InStockStartDate.Date > InStockEndDate.Date)
            {
                builder.AppendLine(ResManager.LoadKDString("入库结束日期必须大于等于入库开始日期！", "015078000002327", SubSystemType.MFG));
                result = false;
            }

            // 订单业务状态是否为空
            var moEntryStatus = MFGBillUtil.GetValue<string>(this.View.Model, "FMoEntryStatus", -1);
            // FMoEntryStatus holds the chosen statuses as one comma-separated string, which
            // GetFilterOption splits.
            if (moEntryStatus.IsNullOrEmptyOrWhiteSpace())
            {
                builder.AppendLine("至少需勾选一种订单业务状态。");
                result = false;
            }

            errMsg = builder.ToString();
            return result;
        }

        /// <summary>
        /// 获取查询条件值字段
        /// </summary>
        /// <returns></returns>
        private CVAFilterOption GetFilterOption()
        {
            // 获取单据头字段信息
            var filterOption = new CVAFilterOption();
            // Header values become the query filter. A list stays unset when its multi-select
            // field is empty.
            filterOption.PrdOrgId = MFGBillUtil.GetValue<long>(this.View.Model, "FPrdOrgId", -1, 0);
            filterOption.StockOrgId = MFGBillUtil.GetValue<long>(this.View.Model, "FStockOrgId", -1, 0);

            var workShopIds = MFGBillUtil.GetValue<DynamicObjectCollection>(this.View.Model, "FWorkShopId", -1);
            if (workShopIds != null && workShopIds.Count > 0)
            {
                // Each multi-select row holds its id under a property named after the field, such
                // as WorkShopId_Id, StockId_Id and PCVAMTRLID_Id. Missing ids read as 0 and are
                // kept in the list.
                filterOption.WorkShopId = workShopIds.Select(s => s.GetDynamicObjectItemValue<long>("WorkShopId_Id", 0)).ToList();
            }
            var stockIds = MFGBillUtil.GetValue<DynamicObjectCollection>(this.View.Model, "FStockId", -1);
            if (stockIds != null && stockIds.Count > 0)
            {
                filterOption.StockId = stockIds.Select(s => s.GetDynamicObjectItemValue<long>("StockId_Id", 0)).ToList();
            }
            var famtrlIds = MFGBillUtil.GetValue<DynamicObjectCollection>(this.View.Model, "FPCVAMTRLID", -1);
            if (famtrlIds != null && famtrlIds.Count > 0)
            {
                filterOption.CVAMtrlIds = famtrlIds.Select(s => s.GetDynamicObjectItemValue<long>("PCVAMTRLID_Id", 0)).ToList();
            }
            var moEntryStatus = MFGBillUtil.GetValue<string>(this.View.Model, "FMoEntryStatus", -1);
            var moStatus = new List<string>();
            if (!moEntryStatus.IsNullOrEmptyOrWhiteSpace())
            {
                // Example: "A,B" becomes the list A, B, while an empty string leaves MoEntryStatus
                // unset.
                moStatus = moEntryStatus.Split(',').ToList();
                if (!ListUtils.IsEmpty(moStatus))
                {
                    filterOption.MoEntryStatus = moStatus;
                }
            }
            filterOption.InStockStartDate = MFGBillUtil.GetValue<DateTime>(this.View.Model, "FInStockStartDate", -1);
            // The end date is moved to 23:59:59 of its own day, so rows from that whole day fall
            // inside the range; the start date is used as stored.
            filterOption.InStockEndDate = MFGBillUtil.GetValue<DateTime>(this.View.Model, "FInStockEndDate", -1)
                .Date.AddHours(23).AddMinutes(59).AddSeconds(59);
            // StockEndDate, the stock cut-off, comes from the header FDate.
            filterOption.StockEndDate = MFGBillUtil.GetValue<DateTime>(this.Model, "FDate", -1);
            return filterOption;
        }

        /// <summary>
        /// 反查订单物料
        /// </summary>
        /// <param name="filterOption"></param>
        private void GetProMaterialIds(CVAFilterOption filterOption)
        {
            // Narrows the material filter to the materials of the loaded orders. With no order
            // rows, the filter is left unchanged.
            var proMtlIds = new List<long>();
            var entryEntity = this.View.BusinessInfo.GetEntity("FMOEntity");
            var moEntityDatas = this.View.Model.GetEntityDataObject(entryEntity);
            var moEntryIds = new List<string>();
            if (ListUtils.IsEmpty(moEntityDatas)) { return; }
            foreach (var moEntityData in moEntityDatas)
            {
                var moEntryId = moEntityData.GetDynamicValue<string>("MoEntryIdM");
                // Duplicate order entry ids are dropped, keeping the order in which they were
                // first seen.
                if (!moEntryIds.Contains(moEntryId))
                {
                    moEntryIds.Add(moEntryId);
                }
            }

            // The service returns the orders' materials, and GetDesOrgMaterialIds maps them for
            // the production and stock organisations; only the mapped values are used.
            var opMoMtrIds = IxbeNo.MFG.ServiceHelper.PRD.CVAServiceHelper.GetProMaterialIds(this.Context, moEntryIds);
            var matarial = opMoMtrIds.FuncResult as List<long>;
            var dictOrgMtrIds = IxbeNo.MFG.ServiceHelper.PRD.CVAServiceHelper
                .GetDesOrgMaterialIds(this.Context, matarial, filterOption.PrdOrgId, filterOption.StockOrgId);
            var mtrIds = dictOrgMtrIds.Values.ToList();
            // Without a user material filter, the mapped list becomes the filter; otherwise the
            // filter is intersected with it. Example: a filter of 1, 2, 3 and a mapped list of 2,
            // 3, 4 give 2, 3. If the orders return no materials, the filter becomes empty.
            if (ListUtils.IsEmpty(filterOption.CVAMtrlIds))
            {
                filterOption.CVAMtrlIds = mtrIds;
            }
            else
            {
                if (ListUtils.IsEmpty(matarial))
                {
                    filterOption.CVAMtrlIds = proMtlIds;
                    return;
                }
                foreach (var id in filterOption.CVAMtrlIds)
                {
                    if (mtrIds.Contains(id)) { proMtlIds.Add(id); }
                }
                filterOption.CVAMtrlIds = proMtlIds;
            }
        }

        /// <summary>
        /// 更新库存实体
        /// </summary>
        /// <param name="filterOption"></param>
        private void FillStockEntity(CVAFilterOption filterOption)
        {
            // With FSubItemWithMO on and no materials left after GetProMaterialIds, the stock
            // entry is emptied, manual rows included, without querying.
            if (MFGBillUtil.GetValue<bool>(this.View.Model, "FSubItemWithMO", -1, false) &&ListUtils.IsEmpty(filterOption.CVAMtrlIds))
            {
                var entryEntity = this.View.BusinessInfo.GetEntity("FStockEntity");
                var stockEntryDatas = this.View.Model.GetEntityDataObject(entryEntity);
                stockEntryDatas.Clear();
                this.View.UpdateView("FStockEntity");
                return;
            }
            // On success, the entry is rebuilt in this order: manual rows first, then fetched rows
            // with each group's sum row placed just before the first of its detail rows. Seq is
            // renumbered from 1.
            var operationResult = IxbeNo.MFG.ServiceHelper.PRD.CVAServiceHelper.GetStockEntityData(this.Context, filterOption);
            var errMsg = new StringBuilder();
            if (operationResult.IsSuccess)
            {
                var stockEntityDatas = operationResult.FuncResult as List<DynamicObject>;
                // 更新总表体 
                var entryEntity = this.View.BusinessInfo.GetEntity("FStockEntity");
                var stockEntryDatas = this.View.Model.GetEntityDataObject(entryEntity);

                // 记录原有行的盘点数量，刷新后用于还原
                var newSoureDatas = stockEntryDatas
                    .Where(w => w.GetDynamicObjectItemValue<decimal>("CountQty", 0.0m) >= 0.0m).ToList();

                // 保留手工添加的行
                var manualRows = stockEntryDatas.Where(m => m["IsManual"].ConvertTo<bool>(false)).ToList();

                // The old rows were captured before this Clear, so their count quantities can be
                // restored by dimension key once the new rows are in.
                stockEntryDatas.Clear();
                // Rows are added between BeginIniti and EndIniti, and the grid is redrawn once
                // afterwards with UpdateView.
                this.View.Model.BeginIniti();

                // 手工添加的行始终整体放置在列表的最上方
                var newSeq = 1;
                // Manual rows are the same objects re-added, so their values, including IsManual
                // and GroupRowId, are kept. They take Seq 1 to m. Example: two manual rows get Seq
                // 1 and 2, and the first fetched or sum row gets 3.
                foreach (var manualRow in manualRows)
                {
                    manualRow["Seq"] = newSeq++;
                    stockEntryDatas.Add(manualRow);
                }
                // GetSumInfoDatas also writes GroupRowId onto the fetched rows, which the lookup
                // below depends on.
                var summaryInfoDatas = this.GetSumInfoDatas(stockEntityDatas);
                foreach (var stockData in stockEntityDatas)
                {
                    // 汇总情况下这里要加入合计行
                    var groutRowId = stockData.GetDynamicValue<string>("GroupRowId");
                    // A sum row is added the first time one of its detail rows comes up, and
                    // Contains keeps it from being added again for later rows of the same group.
                    if (!ListUtils.IsEmpty(summaryInfoDatas) && summaryInfoDatas.TryGetValue(groutRowId, out DynamicObject sumData))
                    {
                        if (!stockEntryDatas.Contains(sumData))
                        {
                            sumData["Seq"] = newSeq++;
                            stockEntryDatas.Add(sumData);
                        }
                    }
                    // 清空操作会把GroupRowId也清空，所以需要在这里重新设置
                    if (ListUtils.IsEmpty(summaryInfoDatas))
                    {
                        // Without any sum rows, every fetched row gets its own new GroupRowId.
                        // With sum rows, the ids set by GetSumInfoDatas are kept, single-row
                        // groups included.
                        stockData["GroupRowId"] = SequentialGuid.NewGuid().ToString();
                    }
                    // Every fetched row is marked as a detail row, RowType 2, which the allocate
                    // button and CalumateSumInfoDatas select on.
                    stockData["RowType"] = "2";
                    stockData["Seq"] = newSeq++;
                    stockEntryDatas.Add(stockData);
                }
                this.View.Model.EndIniti();
                this.View.UpdateView("FStockEntity");
                // 盘点数值恢复
                this.RecoverStockCountQty(newSoureDatas, stockEntryDatas);
                // Count quantities are restored first and the sum rows' FCountQty is recomputed
                // afterwards, so the sums reflect the restored detail values.
                this.CalumateSumInfoDatas(stockEntryDatas, sumQty: "1");
                this.SetRowTypeCellTextAlign();
            }
            else
            {
                // On failure only validation errors are shown, and the entry keeps its old rows.
                foreach (var v in operationResult.ValidationErrors)
                {
                    errMsg.AppendLine(v.Message);
                }
            }

            if (errMsg.Length > 0)
            {
                this.View.ShowErrMessage(errMsg.ToString());
            }
        }

        /// <summary>
        /// 获取数据汇总行
        /// </summary>
        private Dictionary<string, DynamicObject> GetSumInfoDatas(List<DynamicObject> stockDatas)
        {
            // 忽略批号或仓位时：按其余维度分组，每组多于一条明细时生成一条合计行
            var igNoreLot = MFGBillUtil.GetValue<bool>(this.View.Model, "FIgnoreLot", -1, false);
            // Sum rows are built only when lots or locations are ignored; otherwise an empty
            // dictionary is returned and FillStockEntity gives each row its own group.
            var igNoreStockLoc = MFGBillUtil.GetValue<bool>(this.View.Model, "FIgnoreStockLoc", -1, false);
            Dictionary<string, IGrouping<string, DynamicObject>> matDataGroup = new Dictionary<string, IGrouping<string, DynamicObject>>();
            Dictionary<string, DynamicObject> rsDict = new Dictionary<string, DynamicObject>();
            if (!igNoreLot && !igNoreStockLoc)
            {
                return rsDict;
            }
            // Ignored dimensions are replaced in the key by a constant: 0 for ids, and the server
            // time, read once, for both dates. Rows that differ only in ignored parts therefore
            // fall into one group. Stock status is not part of the key.
            var excuteTime = IxbeNo.MFG.ServiceHelper.MFGServiceHelper.GetSysDate(this.Context);
            matDataGroup = stockDatas.GroupBy(g => string.Format("{0}&{1}&{2}&{3}&{4}&{5}&{6}&{7}&{8}&{9}&{10}&{11}&{12}",
                        g.GetDynamicValue<long>("MaterialIdS_Id", 0),
                        g.GetDynamicValue<long>("AuxpropIdS_ID", 0),
                        g.GetDynamicValue<long>("StockIdS_Id", 0),
                        igNoreStockLoc ? 0 : g.GetDynamicValue<long>("StockLocIdS_ID", 0),
                        igNoreLot ? 0 : g.GetDynamicValue<long>("LotS_Id", 0),
                        g.GetDynamicValue<long>("BomIdS_Id", 0),
                        (g.GetDynamicValue<string>("MtoNoS", null) ?? string.Empty).Trim(),
                        g.GetDynamicValue<string>("OwnerTypeIdS", null),
                        g.GetDynamicValue<long>("OwnerIdS_Id", 0),
                        g.GetDynamicValue<string>("KeeperTypeIdS", null),
                        g.GetDynamicValue<long>("KeeperIdS_Id", 0),
                        igNoreLot ? excuteTime : g.GetDynamicValue<DateTime>("ProduceDateS"),
                        igNoreLot ? excuteTime : g.GetDynamicValue<DateTime>("ExpiryDateS"))
                        ).ToDictionary(d => d.Key);

            foreach (var group in matDataGroup)
            {
                // Each group gets a fresh GroupRowId that links its detail rows and, for groups of
                // two or more, its sum row. A single row gets the id but no sum row.
                var groupId = SequentialGuid.NewGuid().ToString();
                if (group.Value.Count() == 1)
                {
                    //控制只有一条数据时不生成合计行
                    group.Value.FirstOrDefault().SetDynamicObjectItemValue("GroupRowId", groupId);
                    continue;
                }
                // The sum row is created with the detail rows' type and takes RowType 1 and the
                // dimensions of the group's first row, leaving out location or lot when those are
                // ignored.
                DynamicObject sumData = new DynamicObject(group.Value.FirstOrDefault().DynamicObjectType);
                sumData.SetDynamicObjectItemValue("GroupRowId", groupId);
                foreach (var data in group.Value)
                {
                    data.SetDynamicObjectItemValue("GroupRowId", groupId);
                }
                var lastData = group.Value.FirstOrDefault();
                sumData.SetDynamicObjectItemValue("RowType", "1");
                sumData.SetDynamicObjectItemValue("MaterialIdS_Id", lastData.GetDynamicValue<long>("MaterialIdS_Id", 0));
                sumData.SetDynamicObjectItemValue("AuxpropIdS_ID", lastData.GetDynamicValue<long>("AuxpropIdS_ID", 0));
                sumData.SetDynamicObjectItemValue("StockIdS_Id", lastData.GetDynamicValue<long>("StockIdS_Id", 0));
                if (!igNoreStockLoc)
                {
                    sumData.SetDynamicObjectItemValue("StockLocIdS_ID", lastData.GetDynamicValue<long>("StockLocIdS_ID", 0));  
                }
                if (!igNoreLot)
                {
                    sumData.SetDynamicObjectItemValue("LotS_Id", lastData.GetDynamicValue<long>("LotS_Id", 0));
                }
                sumData.SetDynamicObjectItemValue("BomIdS_Id", lastData.GetDynamicValue<long>("BomIdS_Id", 0));
                sumData.SetDynamicObjectItemValue("MtoNoS", lastData.GetDynamicValue<string>("MtoNoS", null));
                sumData.SetDynamicObjectItemValue("OwnerTypeIdS", lastData.GetDynamicValue<string>("OwnerTypeIdS", null));
                sumData.SetDynamicObjectItemValue("OwnerIdS_Id", lastData.GetDynamicValue<long>("OwnerIdS_Id", 0));
                sumData.SetDynamicObjectItemValue("KeeperTypeIdS", lastData.GetDynamicValue<string>("KeeperTypeIdS", null));
                sumData.SetDynamicObjectItemValue("KeeperIdS_Id", lastData.GetDynamicValue<long>("KeeperIdS_Id", 0));
                sumData.SetDynamicObjectItemValue("StockUnitIdS_Id", lastData.GetDynamicValue<long>("StockUnitIdS_Id", 0));
                sumData.SetDynamicObjectItemValue("BaseUnitIdS_Id", lastData.GetDynamicValue<long>("BaseUnitIdS_Id", 0));
                // The group is looked up again in matDataGroup by its key, which yields the same
                // rows as group.Value; their quantity totals go onto the sum row.
                SetSumInfoQty(matDataGroup[group.Key].ToList(), sumData);
                // 为了在保存倒冲时不被排除，所以需要标记为非手工行
                sumData.SetDynamicObjectItemValue("IsManual", false);//汇总行;
                // LoadReferenceObject fills the referenced objects behind the ids just set on the
                // sum row.
                DBServiceHelper.LoadReferenceObject(this.Context, new DynamicObject[] { sumData }, matDataGroup[group.Key].FirstOrDefault().DynamicObjectType, false);
                // The dictionary is keyed by GroupRowId, which FillStockEntity reads from each
                // detail row.
                rsDict.Add(groupId, sumData);
            }
            return rsDict;
        }

        /// <summary>
        /// 计算合计行
        /// </summary>
        /// <param name="stockEntityData"></param>
        private void CalumateSumInfoDatas(DynamicObjectCollection stockEntityData, string sumQty = "1")
        {
            // For each sum row, the rows sharing its GroupRowId are summed. With sumQty "1" only
            // the count quantity is recomputed; otherwise Qty and BaseQty are. Example: details
            // with counts 2 and 3 set the sum row's FCountQty to 5.
            var oldSumDatas = stockEntityData.Where(w => w.GetDynamicValue<string>("RowType", null) == "1");//旧合计行
            var newGroup = stockEntityData.GroupBy(g => g.GetDynamicValue<string>("GroupRowId", "")).ToDictionary(d => d.Key);
            foreach (var data in oldSumDatas)
            {
                var old = data.GetDynamicValue<string>("GroupRowId", null);
                if (newGroup.TryGetValue(old, out var newData))
                {
                    var selectIndex = stockEntityData.IndexOf(data);
                    if (sumQty == "1")
                    {
                        // Only RowType 2 rows are summed, so the sum row's own value is not
                        // counted.
                        var countQty = newData.Where(w => w.GetDynamicValue<string>("RowType", null) == "2")
                            .Sum(s => s.GetDynamicValue<decimal>("CountQty", 0.0m));
                        this.View.Model.SetValue("FCountQty", countQty, selectIndex);
                    }
                    else
                    {
                        var qty = newData.Where(w => w.GetDynamicValue<string>("RowType", null) == "2")
                        .Sum(s => s.GetDynamicValue<decimal>("Qty", 0.0m));
                        var baseQty = newData.Where(w => w.GetDynamicValue<string>("RowType", null) == "2")
                        .Sum(s => s.GetDynamicValue<decimal>("BaseQty", 0.0m));
                        this.View.Model.SetValue("FQty", qty, selectIndex);
                        this.View.Model.SetValue("FBaseQty", baseQty, selectIndex);
                    }
                }
            }
        }

        /// <summary>
        /// 还原盘点数量
        /// </summary>
        /// <param name="oldCountQtyData"></param>
        /// <param name="stockEntityData"></param>
        private void RecoverStockCountQty(List<DynamicObject> oldCountQtyData, DynamicObjectCollection stockEntityData)
        {
            // Each new row whose GetStockKey key matches an old row gets that old row's count
            // quantity. When several old rows share a key, the first wins.
            int count = stockEntityData.Count;
            var newData = oldCountQtyData.GroupBy(x => GetStockKey(x)).ToDictionary(x => x.Key);
            for (int i = 0; i < count; i++)
            {
                var key = GetStockKey(stockEntityData[i]);
                if (newData.TryGetValue(key, out var oldD))
                {
                    // Sum rows are skipped here and recomputed by CalumateSumInfoDatas afterwards.
                    var rowType = stockEntityData[i].GetDynamicValue<string>("RowType");
                    // 合计行不还原
                    if (rowType != "1")
                    {
                        // Rows are addressed by their position i in stockEntityData.
                        this.View.Model.SetValue("FCountQty", oldD.FirstOrDefault().GetDynamicObjectItemValue<decimal>("CountQty", 0.0m), i);
                    }
                }
            }
        }

        /// <summary>
        /// 判断新旧盘点数量行是否一致
        /// </summary>
        /// <param name="oldCountQty"></param>
        /// <param name="newCountQty"></param>
        /// <returns></returns>
        private bool ExistOldCountQty(DynamicObject oldCountQty, DynamicObject newCountQty)
        {
            // Performs the same thirteen-dimension comparison as ExistStockData between an old and
            // a new stock row, with both sides using the stock entry's property names.
            if (IxbeNo.Core.MFG.EntityHelper.DataEntityExtend.GetDynamicObjectItemValue<long>(oldCountQty, "MaterialIdS_Id", 0) == IxbeNo.Core.MFG.EntityHelper.DataEntityExtend.GetDynamicObjectItemValue<long>(newCountQty, "MaterialIdS_Id", 0)
                && IxbeNo.Core.MFG.EntityHelper.DataEntityExtend.GetDynamicObjectItemValue<long>(oldCountQty, "AuxpropIdS_Id", 0) == IxbeNo.Core.MFG.EntityHelper.DataEntityExtend.GetDynamicObjectItemValue<long>(newCountQty, "AuxpropIdS_Id", 0)
                && IxbeNo.Core.MFG.EntityHelper.DataEntityExtend.GetDynamicObjectItemValue<long>(oldCountQty, "LotS_Id", 0) == IxbeNo.Core.MFG.EntityHelper.DataEntityExtend.GetDynamicObjectItemValue<long>(newCountQty, "LotS_Id", 0)
                && IxbeNo.Core.MFG.EntityHelper.DataEntityExtend.GetDynamicObjectItemValue<long>(oldCountQty, "StockIdS_Id", 0) == IxbeNo.Core.MFG.EntityHelper.DataEntityExtend.GetDynamicObjectItemValue<long>(newCountQty, "StockIdS_Id", 0)
                && IxbeNo.Core.MFG.EntityHelper.DataEntityExtend.GetDynamicObjectItemValue<long>(oldCountQty, "StockStatusIdS_Id", 0) == IxbeNo.Core.MFG.EntityHelper.DataEntityExtend.GetDynamicObjectItemValue<long>(newCountQty, "StockStatusIdS_Id", 0)
                && IxbeNo.Core.MFG.EntityHelper.DataEntityExtend.GetDynamicObjectItemValue<long>(oldCountQty, "StockLocIdS_Id", 0) == IxbeNo.Core.MFG.EntityHelper.DataEntityExtend.GetDynamicObjectItemValue<long>(newCountQty, "StockLocIdS_Id", 0)
                && IxbeNo.Core.MFG.EntityHelper.DataEntityExtend.GetDynamicObjectItemValue<long>(oldCountQty, "BomIdS_Id", 0) == IxbeNo.Core.MFG.EntityHelper.DataEntityExtend.GetDynamicObjectItemValue<long>(newCountQty, "BomIdS_Id", 0)
                && Convert.ToString(oldCountQty["MtoNoS"]).Trim() == Convert.ToString(newCountQty["MtoNoS"]).Trim()
                && IxbeNo.Core.MFG.EntityHelper.DataEntityExtend.GetDynamicObjectItemValue<long>(oldCountQty, "OwnerIdS_Id", 0) == IxbeNo.Core.MFG.EntityHelper.DataEntityExtend.GetDynamicObjectItemValue<long>(newCountQty, "OwnerIdS_Id", 0)
                )
            {
                if (IxbeNo.Core.MFG.EntityHelper.DataEntityExtend.GetDynamicObjectItemValue<DateTime>(oldCountQty, "ProduceDateS") == IxbeNo.Core.MFG.EntityHelper.DataEntityExtend.GetDynamicObjectItemValue<DateTime>(newCountQty, "ProduceDateS")
                    && IxbeNo.Core.MFG.EntityHelper.DataEntityExtend.GetDynamicObjectItemValue<DateTime>(oldCountQty, "ExpiryDateS") == IxbeNo.Core.MFG.EntityHelper.DataEntityExtend.GetDynamicObjectItemValue<DateTime>(newCountQty, "ExpiryDateS")
                    && IxbeNo.Core.MFG.EntityHelper.DataEntityExtend.GetDynamicObjectItemValue<string>(oldCountQty, "KeeperTypeIdS") == IxbeNo.Core.MFG.EntityHelper.DataEntityExtend.GetDynamicObjectItemValue<string>(newCountQty, "KeeperTypeIdS")
                    && IxbeNo.Core.MFG.EntityHelper.DataEntityExtend.GetDynamicObjectItemValue<long>(oldCountQty, "KeeperIdS_Id", 0) == IxbeNo.Core.MFG.EntityHelper.DataEntityExtend.GetDynamicObjectItemValue<long>(newCountQty, "KeeperIdS_Id", 0))
                {
                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// 获取仓存键值
        /// </summary>
        /// <param name="stockData"></param>
        /// <returns></returns>
        private string GetStockKey(DynamicObject stockData)
        {
            // Builds a key from the same thirteen dimensions as ExistStockData, each followed by
            // an underscore. Example: material 100, aux property 0 and lot 5 begin the key as
            // 100_0_5_.
            var resultValue = new StringBuilder();
            resultValue.AppendFormat("{0}_", stockData.GetDynamicValue<long>("MaterialIdS_Id", 0));
            resultValue.AppendFormat("{0}_", stockData.GetDynamicValue<long>("AuxpropIdS_Id", 0));
            resultValue.AppendFormat("{0}_", stockData.GetDynamicValue<long>("LotS_Id", 0));
            resultValue.AppendFormat("{0}_", stockData.GetDynamicValue<long>("StockIdS_Id", 0));
            resultValue.AppendFormat("{0}_", stockData.GetDynamicValue<long>("StockStatusIdS_Id", 0));
            resultValue.AppendFormat("{0}_", stockData.GetDynamicValue<long>("StockLocIdS_Id", 0));
            resultValue.AppendFormat("{0}_", stockData.GetDynamicValue<long>("BomIdS_Id", 0));
            resultValue.AppendFormat("{0}_", Convert.ToString(stockData["MtoNoS"]).Trim());
            resultValue.AppendFormat("{0}_", stockData.GetDynamicValue<long>("OwnerIdS_Id", 0));
            resultValue.AppendFormat("{0}_", stockData.GetDynamicValue<DateTime>("ProduceDateS"));
            resultValue.AppendFormat("{0}_", stockData.GetDynamicObjectItemValue<DateTime>("ExpiryDateS"));
            resultValue.AppendFormat("{0}_", stockData.GetDynamicValue<string>("KeeperTypeIdS"));
            resultValue.AppendFormat("{0}_", stockData.GetDynamicValue<long>("KeeperIdS_Id", 0));
            return resultValue.ToString();
        }

        /// <summary>
        /// 更新生产订单实体
        /// </summary>
        /// <param name="filterOption"></param>
        private void FillMoEntity(CVAFilterOption filterOption)
        {
            // On success, the order entry is replaced by the service result, its extended columns
            // are loaded through LoadMoEntryFieldMaps, and the grid is redrawn. On failure, the
            // old rows stay and validation errors are shown.
            var operationResult = IxbeNo.MFG.ServiceHelper.PRD.CVAServiceHelper.GetMOEntityData(this.Context, filterOption);
            var errMsg = new StringBuilder();
            if (operationResult.IsSuccess)
            {
                var moEntityDatas = operationResult.FuncResult as List<DynamicObject>;
                // 更新订单实体数据            
                var entryEntity = this.View.BusinessInfo.GetEntity("FMOEntity");
                var moEntryDatas = this.View.Model.GetEntityDataObject(entryEntity);
                moEntryDatas.Clear();
                this.View.Model.BeginIniti();
                foreach (var moEntryData in moEntityDatas)
                {
                    moEntryDatas.Add(moEntryData);
                }
                this.View.Model.EndIniti();
                // Field maps are loaded after EndIniti, once the new rows are in the data object
                // that LoadMoEntryFieldMaps hands to the service.
                this.LoadMoEntryFieldMaps();
                this.View.UpdateView("FMOEntity");
            }
            else
            {
                foreach (var v in operationResult.ValidationErrors)
                {
                    errMsg.AppendLine(v.Message);
                }
            }

            if (errMsg.Length > 0)
            {
                this.View.ShowErrMessage(errMsg.ToString());
            }
        }

        /// <summary>
        /// 设置行类型单元格(文本)对齐方式
        /// </summary>
        private void SetRowTypeCellTextAlign()
        {
            // The index of each row in the stock entry collection is passed as the row index to
            // the FEntity grid control.
            var entryEntity = this.View.BusinessInfo.GetEntryEntity("FStockEntity");
            var enStockDataObjs = this.View.Model.GetEntityDataObject(entryEntity);
            foreach (var dataRow in enStockDataObjs)
            {
                string rowType = dataRow.GetDynamicValue<string>("RowType");
                if (rowType == "1")
                {
                    this.View.GetControl<EntryGrid>("FEntity").SetCellTextAlign("FRowType", "Left", enStockDataObjs.IndexOf(dataRow));
                }
                else
                {
                    this.View.GetControl<EntryGrid>("FEntity").SetCellTextAlign("FRowType", "Center", enStockDataObjs.IndexOf(dataRow));
                }
            }
        }

        /// <summary>
        /// 加载订单单身字段映射
        /// </summary>
        private void LoadMoEntryFieldMaps()
        {
            // 订单单据体中的扩展字段配置映射关系
            FormOperation operation = this.View.BusinessInfo.GetForm().FormOperations.Where(w => w.Operation.EqualsIgnoreCase("ExtMoEntryFieldMaps")).First();
            // The mapping is driven by the form operation ExtMoEntryFieldMaps. The option tells
            // the service which entry and columns hold the order id and the order entry id, and
            // the service fills the extra properties on the bill data object.
            if (operation.IsNullOrEmpty()) return;
            ExtFieldMapOption option = new ExtFieldMapOption();
            option.FormId = "PRD_CVA";
            option.EntryKey = "FMOEntity"; // 订单状态表格所在分录的标识
            option.EntryProp = "MOEntity"; // 订单状态表格所在分录的属性名
            option.OperationNumber = "ExtMoEntryFieldMaps"; // 表单上定义扩展表格集合对应的操作名称，参考PRD_MO
            option.BillFormId = "PRD_MO"; // 当前表单中单据关联行对应订单表单标识
            option.BillInterIdKey = "FMoIdM"; // 当前表单中单据关联行对应订单单据内码所在的列名
            option.BillEntryIdKey = "FMoEntryIdM"; // 当前表单中单据关联行对应订单行内码所在的列名
            option.Data = this.View.Model.DataObject as DynamicObject;
            SupplyDemandStateRptServiceHelper.LoadCustPropertyByEFM(this.Context, option);
        }

        /// <summary>
        /// 设置汇总信息列的数量合计
        /// </summary>
        /// <param name="stockEntryDatas"></param>
        /// <param name="sumIfo"></param>
        private void SetSumInfoQty(List<DynamicObject> stockEntryDatas, DynamicObject sumIfo)
        {
            // Totals six quantity pairs, each in stock unit and base unit, over the group's rows
            // and stores them on the sum row. Example: stock quantities 4 and 6 give StockQty 10.
            var stockQty = stockEntryDatas.Sum(s => s.GetDynamicValue<decimal>("StockQty", 0.0m));
            var baseStockQty = stockEntryDatas.Sum(s => s.GetDynamicValue<decimal>("BaseStockQty", 0.0m));
            sumIfo.SetDynamicObjectItemValue("StockQty", stockQty);
            sumIfo.SetDynamicObjectItemValue("BaseStockQty", baseStockQty);

            var qty = stockEntryDatas.Sum(s => s.GetDynamicValue<decimal>("Qty", 0.0m));
            var baseQty = stockEntryDatas.Sum(s => s.GetDynamicValue<decimal>("BaseQty", 0.0m));
            sumIfo.SetDynamicObjectItemValue("Qty", qty);
            sumIfo.SetDynamicObjectItemValue("BaseQty", baseQty);

            var stockAVBQty = stockEntryDatas.Sum(s => s.GetDynamicValue<decimal>("StockAVBQty", 0.0m));
            var baseStockAVBQty = stockEntryDatas.Sum(s => s.GetDynamicValue<decimal>("BaseStockAVBQty", 0.0m));
            sumIfo.SetDynamicObjectItemValue("StockAVBQty", stockAVBQty);
            sumIfo.SetDynamicObjectItemValue("BaseStockAVBQty", baseStockAVBQty);

            var countQty = stockEntryDatas.Sum(s => s.GetDynamicValue<decimal>("CountQty", 0.0m));
            var baseCountQty = stockEntryDatas.Sum(s => s.GetDynamicValue<decimal>("BaseCountQty", 0.0m));
            sumIfo.SetDynamicObjectItemValue("CountQty", countQty);
            sumIfo.SetDynamicObjectItemValue("BaseCountQty", baseCountQty);

            var varianceQty = stockEntryDatas.Sum(s => s.GetDynamicValue<decimal>("VarianceQty", 0.0m));
            var baseVarianceQty = stockEntryDatas.Sum(s => s.GetDynamicValue<decimal>("BaseVarianceQty", 0.0m));
            sumIfo.SetDynamicObjectItemValue("VarianceQty", varianceQty);
            sumIfo.SetDynamicObjectItemValue("BaseVarianceQty", baseVarianceQty);

            var waitAmorQty = stockEntryDatas.Sum(s => s.GetDynamicValue<decimal>("WaitAmorQty", 0.0m));
            var baseWaitAmorQty = stockEntryDatas.Sum(s => s.GetDynamicValue<decimal>("BaseWaitAmorQty", 0.0m));
            sumIfo.SetDynamicObjectItemValue("WaitAmorQty", waitAmorQty);
            sumIfo.SetDynamicObjectItemValue("BaseWaitAmorQty", baseWaitAmorQty);
        }

        /// <summary>
        /// 判断是否已生成了补料或退料单
        /// </summary>
        /// <param name="e"></param>
        private bool ValidateIsDoneBuild(AfterDoOperationEventArgs e)
        {
            var entryEntity = this.View.BillBusinessInfo.GetEntity("FEntity");
            var entityDatas = this.View.Model.GetEntityDataObject(entryEntity);
            // With no amortization rows the method returns true, so BuildMtlBill is not started
            // and no message is shown.
            if (entityDatas.Count <= 0 || entityDatas.IsNullOrEmpty()) { return true; }
            // The distinct amortization row ids are sent to GetTargetBills. Any returned record
            // blocks the build, and the error names the bill number.
            var mtlIds = entityDatas.Select(s => s.GetDynamicObjectItemValue<long>("Id", 0)).Distinct().ToList();
            var existData = IxbeNo.MFG.ServiceHelper.PRD.CVAServiceHelper.GetTargetBills(this.Context, mtlIds);
            var billNo = MFGBillUtil.GetValue<string>(this.View.Model, "FBillNo", -1);
            if (existData.Count > 0)
            {
                this.View.ShowErrMessage(string.Format(ResManager.LoadKDString("倒冲差异分摊{0}已关联生产补料单或退料单，生成失败", "015078000021836", SubSystemType.MFG), billNo));
                //提前返回
                return true;
            }
            return false;
        }

        /// <summary>
        /// 生成补料单和退料单
        /// </summary>
        private void BuildMtlBill(AfterDoOperationEventArgs e)
        {
            // 生成单据耗时较长，所以需要以任务方式开启
            IxbeNo.Core.MFG.Common.TaskProxyItem taskProxyItem = new IxbeNo.Core.MFG.Common.TaskProxyItem();
            // buildResult is assigned inside the background action and read in the completion
            // callback, which shows it after the view is reloaded.
            IOperationResult buildResult = null;
            taskProxyItem.Parameters = new List<object>() { this.Context }.ToArray();
            taskProxyItem.ProgressQueryInterval = 1;
            taskProxyItem.Title = ResManager.LoadKDString("生成补料单或退料单", "015085000014819", SubSystemType.MFG);
            taskProxyItem.BizActionCallback = (x) =>
            {
                // Both callbacks return early when the view is gone. Progress is set to 30 with a
                // message before BuildData runs; an exception is logged and shown, and buildResult
                // then stays null.
                if (this.View.IsNullOrEmpty()) { return; }
                IxbeNo.MFG.ServiceHelper.TaskProxyServiceHelper.SetTaskProgressMessage(this.Context, taskProxyItem.TaskId, ResManager.LoadKDString("正在生成补料单或退料单", "015085000014820", SubSystemType.MFG));
                IxbeNo.MFG.ServiceHelper.TaskProxyServiceHelper.SetTaskProgressValue(this.Context, taskProxyItem.TaskId, 30);
                try
                {
                    buildResult = this.BuildData();
                }
                catch (Exception ex)
                {
                    LoggerWithContext.Error(this.Context, "PRD", ResManager.LoadKDString("生成补料单或退料单异常", "015085000014821", SubSystemType.MFG), ex);
                    this.View.ShowErrMessage(ResManager.LoadKDString("生成补料单或退料单异常", "015085000014821", SubSystemType.MFG) + ex.ToString());
                }
            };
            IxbeNo.Core.MFG.Utils.FormUtils.ShowLoadingForm(this.View, taskProxyItem, null, true, op =>
            {
                if (this.View.IsNullOrEmpty()) { return; }
                this.View.Refresh();
                IxbeNo.Core.MFG.Utils.FormUtils.ShowOperationResult(this.View, buildResult);
                //控制显示“当前单据数据已发生变化是否需要保存”时使用，否则打开界面就会弹出这种提示
                this.View.Model.DataChanged = true;
            });
        }

        /// <summary>
        /// 组织倒冲分摊来源数据
        /// </summary>
        private IOperationResult BuildData()
        {
            // Amortization rows are sorted by sign. Rows with both quantities above zero go to
            // feed, rows with both below zero go to return, and rows that are zero or whose two
            // quantities differ in sign are left out. Example: AmorQty 2 with BaseAmorQty 4 is a
            // feed row, while AmorQty -1 with BaseAmorQty 0 is skipped.
            List<DynamicObject> feedSrcDatas = new List<DynamicObject>();
            List<ListSelectedRow> feedSelectRows = new List<ListSelectedRow>();
            List<DynamicObject> returnSrcDatas = new List<DynamicObject>();
            List<ListSelectedRow> returnSelectRows = new List<ListSelectedRow>();
            var fEntryEntity = this.View.BusinessInfo.Entrys.Where(en => en.Key.EqualsIgnoreCase("FEntity")).FirstOrDefault();
            var entityDatas = this.View.Model.GetEntityDataObject(fEntryEntity);
            foreach (var data in entityDatas)
            {
                //摊销数量大于0则转换补料单，小于0则转换退料单
                var rowAmorQty = data.GetDynamicObjectItemValue<decimal>("BaseAmorQty", 0.0m);
                var rowQty = data.GetDynamicObjectItemValue<decimal>("AmorQty", 0.0m);
                if (rowAmorQty > 0.0m && rowQty > 0.0m)
                {
                    feedSrcDatas.Add(data);
                    var ppbomId = data.GetDynamicObjectItemValue<long>("PpbomId", 0);
                    // Each selected row points at its PRD_PPBOM source by bill id, entry id and
                    // entry sequence taken from the amortization row.
                    ListSelectedRow rowData = new ListSelectedRow(ppbomId.ToString(),
                            data.GetDynamicObjectItemValue<long>("PpbomEntryId", 0).ToString(),
                            data.GetDynamicObjectItemValue<int>("PpbomEntrySeq", 0),
                            "PRD_PPBOM");
                    feedSelectRows.Add(rowData);
                }
                else if (rowAmorQty < 0.0m && rowQty < 0.0m)
                {
                    returnSrcDatas.Add(data);
                    var ppbomId = data.GetDynamicObjectItemValue<long>("PpbomId", 0);
                    ListSelectedRow rowData = new ListSelectedRow(ppbomId.ToString(),
                                                                        data.GetDynamicObjectItemValue<long>("PpbomEntryId", 0).ToString(),
                                                                        data.GetDynamicObjectItemValue<int>("PpbomEntrySeq", 0),
                                                                        "PRD_PPBOM");
                    returnSelectRows.Add(rowData);
                }
            }
            return this.BuildTargetBill(feedSrcDatas, feedSelectRows, returnSrcDatas, returnSelectRows);
        }

        /// <summary>
        /// 生成补料与退料
        /// </summary>
        /// <param name="feedSrcDatas"></param>
        /// <param name="feedSelectRows"></param>
        /// <param name="returnSrcDatas"></param>
        /// <param name="returnSelectRows"></param>
        private IOperationResult BuildTargetBill(List<DynamicObject> feedSrcDatas, List<ListSelectedRow> feedSelectRows, List<DynamicObject> returnSrcDatas, List<ListSelectedRow> returnSelectRows)
        {
            // Feed bills are built first and return bills second, and the return result is merged
            // into the feed result. With nothing to build, an empty OperationResult is returned.
            IOperationResult result = new OperationResult();
            CVAConvertOption convertOption = new CVAConvertOption();
            if (!ListUtils.IsEmpty(feedSelectRows))
            {
                convertOption.targetFormId = "PRD_FeedMtrl"; // 转换目标单据标识（PRD_FeedMtrl：生产补料）
                convertOption.ConvertRuleKey = "PRD_PPBom2FeedMtrl_CVA"; // 转换规则标识
                convertOption.relaEntitys = feedSrcDatas;
                convertOption.BizSelectRows = feedSelectRows;
                convertOption.Option = OperateOption.Create(); // 操作选项                           
                result = IxbeNo.MFG.ServiceHelper.PRD.CVAServiceHelper.BuildFeedMtrlBill(this.Context, convertOption);
            }

            if (!ListUtils.IsEmpty(returnSelectRows))
            {
                // A fresh option is used for returns, so no feed settings carry over; only the
                // return conversion receives a target organisation.
                convertOption = new CVAConvertOption();
                convertOption.targetFormId = "PRD_ReturnMtrl"; // 转换目标单据标识（PRD_ReturnMtrl：生产退料）
                convertOption.ConvertRuleKey = "PRD_PPBom2ReturnMtrl_CVA"; // 转换规则标识
                convertOption.relaEntitys = returnSrcDatas;
                convertOption.BizSelectRows = returnSelectRows;
                // 生产退料和生产补料和WIP仓库都在，因此转换后默认使用盘点表仓库组织作为库存组织
                convertOption.targetOrgId = MFGBillUtil.GetValue<long>(this.View.Model, "FStockOrgId", -1, 0);
                convertOption.Option = OperateOption.Create(); // 操作选项
                result.MergeResult(IxbeNo.MFG.ServiceHelper.PRD.CVAServiceHelper.BuildReturnMtrlBill(this.Context, convertOption));
            }
            return result;
        }
        #endregion
    }
}

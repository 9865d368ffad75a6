/*
 * Supports the lack-analysis bill edit plug-in by filling the stock-scope entry FLKScopeEntity
 * with the warehouses returned for the bill's production org, calculating plan finish dates on the
 * work calendar, opening a row's source bill, and reloading or checking the order rows of FEntity
 * against their source bills. LoadStockSolution fills the scope entry only when it has no data
 * rows, while AppendStockEntry later adds just the warehouses not yet listed. ReloadOrCheck groups
 * order rows by bill type and source bill id and fetches the bills through GetBillDatas. It then
 * either rewrites the rows with ResetEntryDatas or collects a message from CheckEntryDatas. The
 * calendar date service is built on first use and kept in workCalendarCalcService.
 */
using Kingdee.BOS;
using Kingdee.BOS.App.Data;
using Kingdee.BOS.Contracts;
using Kingdee.BOS.Core;
using Kingdee.BOS.Core.Bill;
using Kingdee.BOS.Core.Bill.PlugIn;
using Kingdee.BOS.Core.Const;
using Kingdee.BOS.Core.DynamicForm;
using Kingdee.BOS.Core.DynamicForm.PlugIn;
using Kingdee.BOS.Core.DynamicForm.PlugIn.Args;
using Kingdee.BOS.Core.DynamicForm.PlugIn.ControlModel;
using Kingdee.BOS.Core.Interaction;
using Kingdee.BOS.Core.List;
using Kingdee.BOS.Core.Metadata;
using Kingdee.BOS.Core.Metadata.ConvertElement;
using Kingdee.BOS.Core.Metadata.EntityElement;
using Kingdee.BOS.Core.Metadata.FieldElement;
using Kingdee.BOS.Core.SqlBuilder;
using Kingdee.BOS.DataEntity;
using Kingdee.BOS.JSON;
using Kingdee.BOS.Log;
using Kingdee.BOS.Orm;
using Kingdee.BOS.Orm.DataEntity;
using Kingdee.BOS.Orm.Metadata.DataEntity;
using Kingdee.BOS.ServiceHelper;
using Kingdee.BOS.Util;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Data;
using System.Linq;
using IxbeNo.Core.MFG;
using IxbeNo.Core.MFG.EntityHelper;
using IxbeNo.Core.MFG.Utils;
using IxbeNo.Core.MFG.BizService.ServiceExpr;
using IxbeNo.MFG.ServiceHelper;
using IxbeNo.Core.MFG.EnumConst;
using IxbeNo.MFG.PRD.Common.Core;
using IxbeNo.BD.ServiceHelper;
namespace IxbeNo.MFG.PRD.Business.PlugIn.Bill
{
    /// <summary>
    /// 缺料分析单编辑插件
    /// </summary>
    public partial class LackBillEdit : AbstractBillPlugIn
    {
        /// <summary>
        /// 加载物料对应下的库存
        /// </summary>
        private void LoadStockSolution()
        {
            var prdOrgId = new List<long>();
            var orgId = this.Model.DataObject.GetDynamicValue<long>("PrdOrgId_Id");
            prdOrgId.Add(orgId);
            //根据生产组织获取库存组织对应的生产仓（允许MRP计算）
            var stockInfos = IxbeNo.MFG.ServiceHelper.MFGServiceHelper.GetStockInfosByBizOrgRel(this.Context, orgId, 102, true);
            // With no warehouses returned, the scope entry is left exactly as it was.
            if (stockInfos == null || stockInfos.Count() <= 0)
            {
                return;
            }

            var entryKey = "FLKScopeEntity";
            var entity = View.BusinessInfo.GetEntity(entryKey);

            // Empty rows are cleared before counting, so only rows that hold data decide whether
            // the entry is already filled.
            this.Model.ClearNoDataRow();
            // Any remaining row means the scope was already set up, and this method never
            // overwrites an existing scope.
            if (this.Model.GetEntryRowCount(entryKey) > 0)
            {
                return;
            }
            // The service result may list the same warehouse more than once, and only its first
            // occurrence becomes a row.
            HashSet<long> stocks = new HashSet<long>();
            foreach (var stockInfo in stockInfos)
            {
                var stockOrgId = IxbeNo.Core.MFG.EntityHelper.DataEntityExtend.GetDynamicObjectItemValue<long>(stockInfo, "UseOrgId_Id");
                var stockId = IxbeNo.Core.MFG.EntityHelper.DataEntityExtend.GetDynamicObjectItemValue<long>(stockInfo, "Id");
                // Only a stored value of exactly 1 counts as MRP-allowed.
                var allowMrpPlan = IxbeNo.Core.MFG.EntityHelper.DataEntityExtend.GetDynamicObjectItemValue<long>(stockInfo, "AllowMrpPlan") == 1;
                var stockProperty = stockInfo["StockProperty"].ConvertTo<string>(null);
                if (stocks.Contains(stockId))
                {
                    continue;
                }
                var rowIndex = 0;
                this.Model.CreateNewEntryRow(entryKey);
                // The new row's index is read back as the entry's current row after creation.
                rowIndex = this.Model.GetEntryCurrentRowIndex(entryKey);
                var rowObj = this.Model.GetEntityDataObject(entity, rowIndex);
                rowObj["StockOrgId_Id"] = stockOrgId;
                rowObj["StockId_Id"] = stockId;
                // A row is pre-selected only when MRP is allowed, the warehouse's use org equals
                // the production org and the stock property is not "2"; for example, an
                // MRP-allowed warehouse used by another org is added but left unselected.
                rowObj["Selected"] = allowMrpPlan && stockOrgId == orgId && stockProperty != "2";
                stocks.Add(stockId);
            }
            // The rows were filled with raw ids only, so the referenced org and warehouse objects
            // are loaded for every row of the entry afterwards.
            var row = this.Model.GetEntityDataObject(entity);
            DBServiceHelper.LoadReferenceObject(Context, row.ToArray(), entity.DynamicObjectType, false);
        }
        /// <summary>
        /// 仓库追加时追加库存
        /// </summary>
        private void AppendStockEntry()
        {
            var orgId = this.Model.DataObject.GetDynamicValue<long>("PrdOrgId_Id");
            //根据生产组织获取库存组织对应的生产仓（允许MRP计算）
            var stockInfos = IxbeNo.MFG.ServiceHelper.MFGServiceHelper.GetStockInfosByBizOrgRel(this.Context, orgId, 102, true);
            if (stockInfos == null || stockInfos.Count() <= 0) return;
            var entryKey = "FLKScopeEntity";
            var entity = View.BusinessInfo.GetEntity(entryKey);
            // Collects the warehouse ids already in the scope entry, so that only new warehouses
            // are appended.
            HashSet<long> currentStocks = new HashSet<long>();
            var rows = this.Model.GetEntityDataObject(entity);
            if (!ListUtils.IsEmpty(rows))
            {
                foreach (var row in rows)
                {
                    var stockId = row.GetDynamicValue<long>("StockId_Id");
                    currentStocks.Add(stockId);
                }
            }
            // Keeps just the returned warehouses whose id is not yet in the entry.
            var appendStockInfos = stockInfos.Where(x => !currentStocks.Contains(x.GetDynamicValue<long>("Id"))).ToList();

            // rowCount starts at the last existing index and is advanced once per created row,
            // which assumes new rows go at the end; with 3 rows it starts at 2 and the first
            // appended row is written at index 3.
            var rowCount = this.Model.GetEntryRowCount(entryKey) - 1;
            foreach (var stockInfo in appendStockInfos)
            {
                var stockOrgId = IxbeNo.Core.MFG.EntityHelper.DataEntityExtend.GetDynamicObjectItemValue<long>(stockInfo, "UseOrgId_Id");
                var stockId = IxbeNo.Core.MFG.EntityHelper.DataEntityExtend.GetDynamicObjectItemValue<long>(stockInfo, "Id");
                // Add returns false for a warehouse id seen earlier in this same result, so a
                // duplicate gets no second row.
                if (!currentStocks.Add(stockId))
                {
                    continue;
                }
                this.Model.CreateNewEntryRow(entryKey);
                rowCount = rowCount + 1;
                //不能用CreateNewEntryRow返回值判断。返回值是分录插入点
                this.Model.SetValue("FStockOrgId", stockOrgId, rowCount);
                this.Model.SetValue("FStockId", stockId, rowCount);
            }
        }
        /// <summary>
        /// The service is created once and cached. It calculates FPlanFinishDate forward from
        /// FPlanStartDate on the calendar of the production org FPrdOrgId, using the material and
        /// base unit quantity.
        /// </summary>
        private void CalcDateWithCalendar(DynamicObject raiseEventSource, object row)
        {
            if (this.workCalendarCalcService == null)
            {
                this.workCalendarCalcService = MFGFormBusinessUtil.CreateDateCalcWithWorkCalService(
                    Context,
                    new DateCalcByCalendarExpr
                    {
                        DstDateFieldKey = "FPlanFinishDate",
                        SrcDateFieldKey = "FPlanStartDate",
                        IsForwardCalc = true,
                        CalRefIdFieldKey = "FPrdOrgId",
                        CalRefIdFieldType = IxbeNo.Core.MFG.EnumConst.Enums.Enu_CalendarOwnerLayerType.Org,
                        MainOrgFieldKey = "FPrdOrgId",
                        MaterialFieldKey = "FMaterialId",
                        BaseQtyFieldKey = "FBaseUnitQty"
                    });
            }

            // Runs the cached calendar service for raiseEventSource on the FEntity entry.
            FormBusinessServiceUtil.InvokeService(
                this.View,
                raiseEventSource,
                this.workCalendarCalcService,
                "FEntity",
                raiseEventSource,
                -1
                );
        }

        /// <summary>
        /// 显示关联单据
        /// </summary>
        /// <param name="selOrderType"></param>
        /// <param name="moId"></param>
        private void ShowBill(string selOrderType, string moId)
        {
            var formId = "";
            // Maps the row's order type code to a bill form: A to production order, B to
            // subcontract order, C to requirement order.
            switch (selOrderType)
            {
                case "A":
                    formId = "PRD_MO";
                    break;
                case "B":
                    formId = "SUB_SUBREQORDER";
                    break;
                case "C":
                    formId = "PLN_REQUIREMENTORDER";
                    break;
            }
            // Any other code leaves formId empty, and nothing is opened.
            if (ObjectUtils.IsNullOrEmptyOrWhiteSpace(formId))
            {
                return;
            }
            var errorMsg = string.Empty;
            // The show parameter is built with a permission check. When it comes back null,
            // errorMsg holds the reason shown to the user.
            var parameter = MFGCommonUtil.CreateBillShowParameterByPermission(this.Context, formId, moId, out errorMsg);
            if (parameter != null)
            {
                // The source bill is opened read-only in view mode.
                parameter.Status = Kingdee.BOS.Core.Metadata.OperationStatus.VIEW;
                this.View.ShowForm(parameter);
            }
            else
            {
                this.View.ShowMessage(errorMsg, MessageBoxType.Notice);
            }
        }

        /// <summary>
        /// 重新载入数据
        /// </summary>
        /// <param name="reload"></param>
        /// <param name="errorMsg"></param>
        private void ReloadOrCheck(bool reload, out string errorMsg)
        {
            // errorMsg is set first, so every early return hands back an empty message.
            errorMsg = string.Empty;
            var entity = this.View.BusinessInfo.GetEntity("FEntity");
            var rows = this.Model.GetEntityDataObject(entity);
            if (ListUtils.IsEmpty(rows))
            {
                return;
            }
            // Only rows whose RowType is "0" are treated as order rows to reload or check.
            var orderRows = rows.Where(i => i.GetDynamicValue<string>("RowType").Equals("0"));
            if (ListUtils.IsEmpty(orderRows))
            {
                return;
            }
            // Builds bill type to source bill id to entry id list; rows (A,100,1), (A,100,2),
            // (B,200,5) give {A:{100:[1,2]}, B:{200:[5]}}.
            var dict = orderRows.Select(i => new
            {
                BillType = i.GetDynamicValue<string>("SelOrderType"),
                MoId = i.GetDynamicValue<long>("MoId"),
                MoEntryId = i.GetDynamicValue<long>("MoEntryId"),
            }).GroupBy(k => k.BillType).ToDictionary(v => v.Key, v => v.GroupBy(i => i.MoId).ToDictionary(x => x.Key, s => s.Select(i => i.MoEntryId).ToList()));
            var selectOptions_prd = new List<SelectorItemInfo>()
                {
                new SelectorItemInfo("FId"),
                new SelectorItemInfo("FBillNo"),
                new SelectorItemInfo("FEntryId"),
                new SelectorItemInfo("FMaterialId"),
                new SelectorItemInfo("FBomId"),
                new SelectorItemInfo("FQty"),
                new SelectorItemInfo("FUnitId"),
                new SelectorItemInfo("FPlanStartDate"),
                new SelectorItemInfo("FPlanFinishDate"),
                new SelectorItemInfo("FStatus"),
                new SelectorItemInfo("FIsSuspend"),
                new SelectorItemInfo("FDocumentStatus"),
                new SelectorItemInfo("FMTONO"),
                new SelectorItemInfo("FCancelStatus"),
                new SelectorItemInfo("FPRODUCTTYPE"),
                new SelectorItemInfo("FISSUSPEND"),
                };
            var selectOptions_SUB = new List<SelectorItemInfo>()
                {
                    new SelectorItemInfo("FId"),
                new SelectorItemInfo("FBillNo"),
                new SelectorItemInfo("FEntryId"),
                new SelectorItemInfo("FMaterialId"),
                new SelectorItemInfo("FBomId"),
                new SelectorItemInfo("FQty"),
                new SelectorItemInfo("FUnitId"),
                new SelectorItemInfo("FPlanStartDate"),
                new SelectorItemInfo("FPlanFinishDate"),
                new SelectorItemInfo("FStatus"),
                new SelectorItemInfo("FIsSuspend"),
                new SelectorItemInfo("FDocumentStatus"),
                new SelectorItemInfo("FMTONO"),
                new SelectorItemInfo("FCancelStatus"),
                new SelectorItemInfo("FPRODUCTTYPE"),
                new SelectorItemInfo("FISSUSPEND"),
                };
            // Requirement orders are read with their own fields, such as remaining quantity,
            // demand date and closed flag, instead of the order fields above.
            var selectOptions_REQ = new List<SelectorItemInfo>()
                {
                    new SelectorItemInfo("FId"),
                    new SelectorItemInfo("FBillNo"),
                    new SelectorItemInfo("FMaterialId"),
                    new SelectorItemInfo("FBomId"),
                    new SelectorItemInfo("FReMainQty"),
                    new SelectorItemInfo("FUnitId"),
                    new SelectorItemInfo("FDemandDate"),
                    new SelectorItemInfo("FFirmFinishDate"),
                    new SelectorItemInfo("FMtoNo"),
                    new SelectorItemInfo("FDocumentStatus"),
                    new SelectorItemInfo("FIsClosed")
                };
            // Filled by GetBillDatas with the fetched bills, keyed by the upper-cased type code.
            var billDatasDict = new Dictionary<string, List<DynamicObject>>();

            foreach (var item in dict)
            {
                // The key is upper-cased, so lower-case codes also match; codes other than A, B
                // and C fetch nothing.
                switch (item.Key.ToUpperInvariant())
                {
                    case "A":
                        {
                            // Only the distinct source bill ids of this type are passed, and each
                            // bill is read once.
                            GetBillDatas("PRD_MO", selectOptions_prd, item.Value.Select(i => (object)i.Key).Distinct(), item.Key.ToUpperInvariant(), billDatasDict);
                            break;
                        }
                    case "B":
                        {
                            GetBillDatas("SUB_SUBREQORDER", selectOptions_SUB, item.Value.Select(i => (object)i.Key).Distinct(), item.Key.ToUpperInvariant(), billDatasDict);
                            break;
                        }
                    case "C":
                        {
                            GetBillDatas("PLN_REQUIREMENTORDER", selectOptions_REQ, item.Value.Select(i => (object)i.Key).Distinct(), item.Key.ToUpperInvariant(), billDatasDict);
                            break;
                        }
                }
            }
            // When no source bill data was found, neither the reload nor the check runs, and
            // errorMsg stays empty.
            if (ListUtils.IsEmpty(billDatasDict))
            {
                return;
            }
            if (reload)
            {
                var delRows = new List<DynamicObject>();
                // ResetEntryDatas rewrites the order rows from the fetched bills and returns in
                // delRows the rows that should be removed.
                ResetEntryDatas(billDatasDict, orderRows, out delRows);
                // Reference objects are reloaded for the whole FEntity collection after the
                // rewrite, so that display fields match the new ids.
                DBServiceHelper.LoadReferenceObject(Context, this.View.Model.DataObject.GetDynamicValue<DynamicObjectCollection>("Entity").ToArray(), entity.DynamicObjectType, true);
                if (!ListUtils.IsEmpty(delRows))
                {
                    var delEntryIds = delRows.Select(i => i.GetDynamicValue<long>("MoEntryId")).Distinct();
                    // Removes every row, not only order rows, whose MoEntryId matches a deleted
                    // row. The loop runs backwards so that RemoveAt does not shift rows not yet
                    // visited.
                    for (int i = rows.Count() - 1; i >= 0; i--)
                    {
                        if (delEntryIds.Contains(rows[i].GetDynamicValue<long>("MoEntryId")))
                        {
                            rows.RemoveAt(i);
                        }
                    }
                }
                // The bill is marked dirty and the grid is refreshed, so the rewritten rows are
                // shown and can be saved.
                this.Model.DataChanged = true;
                this.View.UpdateView("FEntity");
            }
            else
            {
                // In check mode the rows stay untouched, and only the text from CheckEntryDatas is
                // returned through errorMsg.
                var errMsg = CheckEntryDatas(billDatasDict, orderRows);
                errorMsg = errMsg.ToString();
            }
        }
    }
}

/*
 * Builds a selectable grid of supply records for one material, using the material and
 * organizations that the parent form passes in. The records are fetched from the planning service
 * once per bind and kept in supplyDataCache, so the search button, the weak-reserve checkbox and
 * refresh only re-filter that list and do not call the service again. Each record is filtered and
 * converted from the base unit to the bill unit, then shown sorted by priority, date and lot.
 * Returning sends the checked rows back to the parent form and closes this one.
 */
using Kingdee.BOS.Core.BusinessFlow.ReserveLogic;
using Kingdee.BOS.Core.DynamicForm;
using Kingdee.BOS.Core.DynamicForm.PlugIn;
using Kingdee.BOS.Core.DynamicForm.PlugIn.Args;
using Kingdee.BOS.Core.DynamicForm.PlugIn.ControlModel;
using Kingdee.BOS.Core.Metadata;
using Kingdee.BOS.Core.Metadata.EntityElement;
using Kingdee.BOS.Core.Metadata.FieldElement;
using Kingdee.BOS.Core.Util;
using Kingdee.BOS.JSON;
using Kingdee.BOS.Orm.DataEntity;
using Kingdee.BOS.ServiceHelper;
using IxbeNo.BD.ServiceHelper;
using IxbeNo.Core.BD;
using IxbeNo.Core.BD.ServiceArgs;
using IxbeNo.Core.MFG.PLN.ParamOption;
using IxbeNo.Core.MFG.Utils;
using IxbeNo.MFG.Common.BusinessEntity.PLN;
using IxbeNo.MFG.ServiceHelper;
using IxbeNo.MFG.ServiceHelper.PLN;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using SupplyData = IxbeNo.MFG.Common.BusinessEntity.PLN.MrpCalcBillView.SupplyData;
using BillsEntity = IxbeNo.MFG.Common.BusinessEntity.PLN.SupplyBillListView.BillsEntity;

namespace IxbeNo.MFG.PLN.Business.PlugIn.DynamicForm
{
    /// <summary>
    /// 获取供应列表插件
    /// </summary>
    [Description("获取供应列表插件")]
    public class SupplyBillList : AbstractDynamicFormPlugIn
    {
        /// <summary>
        ///是否显示弱预留
        /// </summary>
        private bool isShowWeakReserve;

        /// <summary>
        /// Filter snapshot taken by BarItemClick on refresh, or by DataChanged; AfterBarItemClick
        /// writes it back into the filter fields once the refresh action has run.
        /// </summary>
        private FilterFieldKey filedKey;

        /// <summary>
        /// 显示参数
        /// </summary>
        private GetSupplyBillListOption showOption = new GetSupplyBillListOption();

        /// <summary>
        /// Supply rows sorted by form id and then bill number; while it holds any rows, GetBills
        /// returns it without calling the service.
        /// </summary>
        private List<SupplyData> supplyDataCache = new List<SupplyData>();

        public override void BeforeBindData(EventArgs e)
        {
            base.BeforeBindData(e);
            // The parent must have stored a GetSupplyBillListOption under FormInputParam, because
            // the as-cast gives null otherwise and GetBills and ShowBillList read showOption.
            showOption = MFGBillUtil.GetParentFormSession<object>(base.View, "FormInputParam") as GetSupplyBillListOption;
            // Emptying the cache makes GetBills fetch fresh data for this bind instead of reusing
            // rows from an earlier one.
            supplyDataCache.Clear();
            // The first build uses the default arguments: no filter and supply quantity only,
            // because isShowWeak is false.
            ShowBillList();
        }

        public override void AfterBindData(EventArgs e)
        {
            EntryGrid control = base.View.GetControl<EntryGrid>("FBillsEntity");
            List<KeyValuePair<string, EntryGridFieldSortOrder>> list = new List<KeyValuePair<string, EntryGridFieldSortOrder>>();
            list.Add(new KeyValuePair<string, EntryGridFieldSortOrder>("FSupplyPriority", EntryGridFieldSortOrder.Descending));
            list.Add(new KeyValuePair<string, EntryGridFieldSortOrder>("FSupplyDate", EntryGridFieldSortOrder.Ascending));
            list.Add(new KeyValuePair<string, EntryGridFieldSortOrder>("FLotNo", EntryGridFieldSortOrder.Ascending));
            // Rows are ordered by priority descending, then supply date and lot ascending.
            control.SetSort(list);
            // The priority column stays a sort key but is hidden from the user.
            base.View.StyleManager.SetVisible("FSupplyPriority", "", false);
        }

        /// <summary>
        ///  条件过滤
        /// </summary>
        /// <param name="e"></param>
        public override void ButtonClick(ButtonClickEventArgs e)
        {
            base.ButtonClick(e);
            if (e.Key.ToUpper() == "FBtSearch".ToUpper())
            {
                string value = MFGBillUtil.GetValue<string>(base.View.Model, "FFilterField", -1, "");
                FilterFieldKey filterField = null;
                // An empty filter field leaves filterField null, so ShowBillList shows the cached
                // rows unfiltered.
                if (value != "")
                {
                    filterField = new FilterFieldKey(value, MFGBillUtil.GetValue<string>(base.View.Model, "FLogicWord"), MFGBillUtil.GetValue<string>(base.View.Model, "FFilterBillNo", -1, ""));
                }
                isShowWeakReserve = MFGBillUtil.GetValue<bool>(base.View.Model, "FIsShowWeakReserve");
                // The grid is rebuilt from the cache and then redrawn; without UpdateView the new
                // rows would not appear.
                ShowBillList(filterField, isShowWeakReserve);
                View.UpdateView("FBillsEntity");
            }
        }

        public override void BarItemClick(BarItemClickEventArgs e)
        {
            base.BarItemClick(e);
            if (e.BarItemKey.ToUpper() == "tbRefresh".ToUpper())
            {
                isShowWeakReserve = MFGBillUtil.GetValue<bool>(base.View.Model, "FIsShowWeakReserve");
                // The current filter values are saved before the refresh runs, so
                // AfterBarItemClick can restore them afterwards.
                filedKey = new FilterFieldKey(MFGBillUtil.GetValue<string>(base.View.Model, "FFilterField", -1, ""), MFGBillUtil.GetValue<string>(base.View.Model, "FLogicWord", -1, ""), MFGBillUtil.GetValue<string>(base.View.Model, "FFilterBillNo", -1, ""));
            }
        }

        public override void AfterBarItemClick(AfterBarItemClickEventArgs e)
        {
            base.AfterBarItemClick(e);
            switch (e.BarItemKey)
            {
                case "tbReturn":
                    ReturnData();
                    break;
                case "tbRefresh":
                    base.View.Model.SetValue("FFilterField", filedKey.FilterKey);
                    base.View.Model.SetValue("FLogicWord", filedKey.LogicString);
                    base.View.Model.SetValue("FFilterBillNo", filedKey.ValueString);
                    base.View.Model.SetValue("FIsShowWeakReserve", isShowWeakReserve);
                    break;
            }
        }

        public override void DataChanged(DataChangedEventArgs e)
        {
            base.DataChanged(e);
            // Only the weak-reserve checkbox rebuilds the list immediately; changes to the other
            // filter fields wait for the search button.
            if (((AbstractElement)e.Field).Key == "FIsShowWeakReserve")
            {
                isShowWeakReserve = MFGBillUtil.GetValue<bool>(base.View.Model, "FIsShowWeakReserve");
                // Unlike the search button, this builds a key even when the filter field is empty;
                // ShowBillList then skips filtering for an empty or single-space key.
                filedKey = new FilterFieldKey(MFGBillUtil.GetValue<string>(base.View.Model, "FFilterField", -1, ""), MFGBillUtil.GetValue<string>(base.View.Model, "FLogicWord", -1, ""), MFGBillUtil.GetValue<string>(base.View.Model, "FFilterBillNo", -1, ""));
                ShowBillList(filedKey, isShowWeakReserve);
                View.UpdateView("FBillsEntity");
            }
        }

        /// <summary>
        ///  显示单据列表
        /// </summary>
        /// <param name="filterField"></param>
        /// <param name="isShowWeak"></param>
        private void ShowBillList(FilterFieldKey filterField = null, bool isShowWeak = false)
        {
            List<SupplyData> bills = GetBills();
            // Filtering runs only when a filter field is chosen; a key of "" or " " leaves the
            // full list in place.
            if (filterField != null && filterField.FilterKey.Length > 0 && filterField.FilterKey != " ")
            {
                bills = filterField.GetFilterData(bills);
            }
            Entity entity = Model.BillBusinessInfo.GetEntity("FBillsEntity");
            DynamicObjectCollection entityDataObject = Model.GetEntityDataObject(entity);
            entityDataObject.Clear();
            // A single args object is reused for every bill, and the fields below overwrite it on
            // each pass.
            GetUnitConvertRateArgs args = new GetUnitConvertRateArgs();
            foreach (SupplyData bill in bills)
            {
                // A record is kept if either its supply quantity or its total quantity is
                // positive; it is dropped only when both are zero or negative.
                if (!(bill.BaseSupplyQty <= 0m) || !(bill.BaseTotalQty <= 0m))
                {
                    // Records listed in NotShowBills are excluded when form id, inter id, entry id
                    // and entity key all match; only the record's side of each comparison is
                    // trimmed.
                    if (showOption.NotShowBills.Where((OriBillInfo c) => c.FormID == bill.RelationFormId_Id.Trim() && c.InterID == bill.RelationInterId.Trim() && c.EntryID == bill.RelationEntryId.Trim() && c.Entrykey == bill.RelationEntityKey.Trim()).Count() > 0)
                    {
                        continue;
                    }
                    BillsEntity billsEntity = new BillsEntity(new DynamicObject(entity.DynamicObjectType));
                    billsEntity.BaseSupplyQty = bill.BaseSupplyQty;
                    billsEntity.BaseSupplyQtyW = bill.BaseTotalQty;
                    // The displayed base quantity is the total quantity when weak reserves are
                    // shown, and the supply quantity otherwise. For example, supply 0 and total 5
                    // pass the check above, but with isShowWeak false BaseQty is 0, so the next
                    // check drops the row.
                    billsEntity.BaseQty = (isShowWeak ? bill.BaseTotalQty : billsEntity.BaseSupplyQty);
                    if (!(billsEntity.BaseQty <= 0m))
                    {
                        args.MaterialId = bill.MaterialId_Id;
                        // MasterId falls back to 0 when the material reference object is not
                        // loaded.
                        args.MasterId = ((bill.MaterialId == null) ? 0 : bill.MaterialId.MsterID);
                        args.SourceUnitId = bill.BaseUnitID_Id;
                        args.DestUnitId = bill.UnitId_Id;
                        // Each of the three quantities is converted from the base unit to the bill
                        // unit with the same args; the rate is looked up again for each call.
                        billsEntity.SupplyQty = IxbeNo.BD.ServiceHelper.UnitConvertServiceHelper.GetUnitConvertRate(base.View.Context, args).ConvertQty(billsEntity.BaseSupplyQty, "");
                        billsEntity.SupplyQtyW = IxbeNo.BD.ServiceHelper.UnitConvertServiceHelper.GetUnitConvertRate(base.View.Context, args).ConvertQty(billsEntity.BaseSupplyQtyW, "");
                        billsEntity.Qty = IxbeNo.BD.ServiceHelper.UnitConvertServiceHelper.GetUnitConvertRate(base.View.Context, args).ConvertQty(billsEntity.BaseQty, "");
                        billsEntity.AuxPropertyId_Id = bill.AuxPropId_Id;
                        billsEntity.BaseUnitId_Id = bill.BaseUnitID_Id;
                        billsEntity.BomId_Id = bill.BomId_Id;
                        billsEntity.LotNo_Id = bill.Lot_Id;
                        billsEntity.MaterialId_Id = bill.MaterialId_Id;
                        billsEntity.MtoNo = bill.MtoNo;
                        billsEntity.SupplyType_Id = bill.RelationFormId_Id;
                        billsEntity.SupplyBillInterId = bill.RelationInterId;
                        billsEntity.SupplyBillEntryId = bill.RelationEntryId;
                        billsEntity.SupplyBillEntrySeq = Convert.ToString(bill.RelationEntrySeq);
                        billsEntity.SupplyBillNo = bill.RelationBillNo;
                        // The entity key is kept only for planned-order supply and is blank for
                        // all other forms.
                        billsEntity.SupplyEntityKey = ((bill.RelationFormId_Id == "PLN_PLANORDER") ? bill.RelationEntityKey : "");
                        // Stock and stock location are set only for inventory supply.
                        if (billsEntity.SupplyType_Id == "STK_Inventory")
                        {
                            billsEntity.StockId_Id = bill.StockId_Id;
                            billsEntity.StockPlaceId_Id = bill.StockLocId_Id;
                        }
                        // Today's date with the time of day removed, by converting to a short-date
                        // string and back.
                        DateTime t = Convert.ToDateTime(MFGServiceHelper.GetSysDate(base.Context).ToShortDateString());
                        // Inventory is available today. Other supply uses its plan finish date,
                        // but never a date earlier than today; a finish date of yesterday shows as
                        // today.
                        billsEntity.SupplyDate = ((bill.RelationFormId_Id == "STK_Inventory") ? t : ((bill.PlanFinishDate < t) ? t : bill.PlanFinishDate));
                        billsEntity.SupplyOrgId_Id = bill.SupplyOrgId_Id;
                        billsEntity.UnitId_Id = bill.UnitId_Id;
                        billsEntity.SupplyPriority = bill.Priority;
                        entityDataObject.Add(billsEntity);
                    }
                }
            }
            // Loads the reference objects behind the _Id values set above for all rows in one
            // call.
            DBServiceHelper.LoadReferenceObject(base.View.Context, entityDataObject.ToArray(), entity.DynamicObjectType);
        }

        /// <summary>
        /// An empty result is not cached, so every later call asks the service again until it
        /// returns some rows.
        /// </summary>
        private List<SupplyData> GetBills()
        {
            if (supplyDataCache != null && supplyDataCache.Count > 0)
            {
                return supplyDataCache;
            }
            // The service gets a fresh default option; only the material and the two organizations
            // come from showOption.
            GetSupplyBillListOption option = new GetSupplyBillListOption();
            Kingdee.BOS.Core.DynamicForm.IOperationResult operationResult = PLNCommonServiceHelper.GetSupplyData(base.Context, new List<long>
            {
                showOption.MaterialId
            }, showOption.DemandOrgId, showOption.SupplyOrgId, option);
            // The operation's FuncResult is read as a DynamicObject and wrapped to expose its
            // supply list.
            MrpCalcBillView mrpCalcBillView = new MrpCalcBillView(operationResult.FuncResult as DynamicObject);
            supplyDataCache = (from c in mrpCalcBillView.SupplyDataList
                               orderby c.RelationFormId_Id, c.RelationBillNo
                               select c).ToList();
            return supplyDataCache;
        }

        private void ReturnData()
        {
            Entity entity = base.View.BusinessInfo.GetEntity("FBillsEntity");
            DynamicObjectCollection entityDataObject = base.View.Model.GetEntityDataObject(entity);
            // Only rows whose IsSelect flag is true are returned, as a list of the grid's own
            // DynamicObjects.
            IEnumerable<DynamicObject> value = from item in entityDataObject
                                               where (bool)item["IsSelect"]
                                               select item;
            base.View.ReturnToParentWindow(value.ToList());
            base.View.Close();
        }
    }
    /// <summary>
    /// Holds the chosen filter field, an operator code and a comparison value. GetFilterData always
    /// compares RelationBillNo; FilterKey only decides in ShowBillList whether filtering runs at
    /// all.
    /// </summary>
    public class FilterFieldKey
    {
        public string FilterKey { get; set; }

        public string LogicString { get; set; }

        public string ValueString { get; set; }

        public FilterFieldKey(string filterKey, string logicString, string valueString = "")
        {
            this.FilterKey = filterKey;
            this.LogicString = logicString;
            this.ValueString = valueString;
        }

        public List<SupplyData> GetFilterData(List<SupplyData> supplyData)
        {
            // "a" means equal, "b" not equal, "c" contains and "d" does not contain; any other
            // code, including null, returns the list unchanged.
            switch (LogicString)
            {
                case "a":
                    return (from c in supplyData
                            where c.RelationBillNo == ValueString
                            select c).ToList();
                case "b":
                    return (from c in supplyData
                            where c.RelationBillNo != ValueString
                            select c).ToList();
                case "c":
                    // With an empty ValueString, Contains is true for every bill number, so "c"
                    // keeps every row and "d" keeps none.
                    return (from c in supplyData
                            where c.RelationBillNo.Contains(ValueString)
                            select c).ToList();
                case "d":
                    return (from c in supplyData
                            where !c.RelationBillNo.Contains(ValueString)
                            select c).ToList();
                default:
                    return supplyData;
            }
        }
    }
}

/*
 * Edit-form plug-in for production order change bills: it handles form events to keep each entry
 * row's source order link, lock state, BOM, routing, lot and planned dates consistent. Field rules
 * registered at start-up recompute the planned finish date from a work calendar, re-apply MTO
 * number and priority locking, sync the in-stock owner with the production org and lock the owner
 * on entrust orders. Entering an order number runs in two steps that share suitMoInfo:
 * BeforeUpdateValue queries the matching order and DataChanged copies it into the row, so they
 * must run in that order. Per-row locking by change type runs after binding and after every new
 * row. Default BOMs per material master, excluded calendar fields per org and entrust bill types
 * are cached in instance fields for the form's lifetime.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Data;
using System.Linq;
using Kingdee.BOS;
using Kingdee.BOS.Core;
using Kingdee.BOS.Core.Bill;
using Kingdee.BOS.Core.Bill.PlugIn;
using Kingdee.BOS.Core.CommonFilter;
using Kingdee.BOS.Core.DependencyRules;
using Kingdee.BOS.Core.DynamicForm;
using Kingdee.BOS.Core.DynamicForm.PlugIn;
using Kingdee.BOS.Core.DynamicForm.PlugIn.Args;
using Kingdee.BOS.Core.DynamicForm.PlugIn.ControlModel;
using Kingdee.BOS.Core.List;
using Kingdee.BOS.Core.List.PlugIn.Args;
using Kingdee.BOS.Core.Metadata;
using Kingdee.BOS.Core.Metadata.EntityElement;
using Kingdee.BOS.Core.Metadata.FormElement;
using Kingdee.BOS.Core.SqlBuilder;
using Kingdee.BOS.Orm.DataEntity;
using Kingdee.BOS.Orm.Metadata.DataEntity;
using Kingdee.BOS.Resource;
using Kingdee.BOS.ServiceHelper;
using Kingdee.BOS.Util;
using IxbeNo.BD.ServiceHelper;
using IxbeNo.Core.MFG;
using IxbeNo.Core.MFG.BizService.ServiceExpr;
using IxbeNo.Core.MFG.EnumConst;
using IxbeNo.Core.MFG.EntityHelper;
using IxbeNo.Core.MFG.Utils;
using IxbeNo.MFG.Common.BusinessEntity.PRD;
using IxbeNo.MFG.ServiceHelper;
using IxbeNo.MFG.ServiceHelper.ENG;
using IxbeNo.MFG.ServiceHelper.PLN;
using IxbeNo.MFG.ServiceHelper.SFC;
using static IxbeNo.Core.MFG.EnumConst.Enums;
using Convert = System.Convert;
using MaterialServiceHelper = IxbeNo.BD.ServiceHelper.MaterialServiceHelper;

namespace IxbeNo.MFG.PRD.Business.PlugIn.Bill
{
    /// <summary>
    /// 生产订单变更单维护插件
    /// </summary>
    [Description("生产订单变更单维护插件")]
    public class MOChangeEdit : BaseControlEdit
    {
        /// <summary>
        /// 生产组织对应的排除项、工作日历计算插件实例
        /// </summary>
        private FormBusinessService workCalendarCalcService;

        /// <summary>
        /// 源单信息
        /// </summary>
        private DynamicObjectCollection suitMoInfo;

        /// <summary>
        /// 辅助属性修改前的值
        /// </summary>
        private long lastAuxpropId;

        /// <summary>
        ///不替换标记
        /// </summary>
        private Dictionary<long, int> moIsogeny = new Dictionary<long, int>();

        /// <summary>
        /// 委外的生产订单单据类型
        /// </summary>
        private List<string> _CacheEntrustBillType = new List<string>();

        /// <summary>
        /// 初始化，注册依赖规则
        /// </summary>
        /// <param name="e"></param>
        public override void OnInitialize(InitializeEventArgs e)
        {
            // Loads the entrust bill type list before any rule is registered, because the FMoId
            // rule below reads it on Load and on row add. Building it costs one bill type query
            // plus one LoadBillTypePara call per PRD_MO bill type, and the list is kept for the
            // form's lifetime.
            _CacheEntrustBillType = GetCanUseMoType();
            base.OnInitialize(e);

            // The planned finish date is recomputed from the work calendar when the header
            // workshop, production org, row material or planned start date changes. This happens
            // only on a main-product row that has a material while the header has a workshop or a
            // production org. CalcDateWithCalendar can still skip the change when the org excludes
            // that field.
            this.View.RuleContainer.AddPluginRule<MOCHView.Entity>(
                "FEntity",
                RaiseEventType.ValueChanged,
                this.CalcDateWithCalendar,
                (row) => row.ProductType == ((int)Enu_MO_PrdType.MainPrdType).ToString() && row.MaterialId_Id != 0 && (((MOCHView)(DynamicObject)row.DataEntity.Parent).WorkShopID_Id != 0 || ((MOCHView)(DynamicObject)row.DataEntity.Parent).PrdOrgId_Id != 0),
                "FWorkShopID",
                "FPrdOrgId",
                "FMaterialId",
                "FPlanStartDate");

            // Base quantity changes trigger the same recalculation only when the first plan-data
            // entry of the row's material has a VarLeadTime above zero. The other conditions match
            // the rule above.
            this.View.RuleContainer.AddPluginRule<MOCHView.Entity>(
                "FEntity",
                RaiseEventType.ValueChanged,
                this.CalcDateWithCalendar,
                (row) => 
                row.ProductType == ((int)Enu_MO_PrdType.MainPrdType).ToString() && 
                row.MaterialId_Id != 0 && 
                Convert.ToInt32( row.MaterialId.MaterialPlanList.DataEntities.GetDynamicObjectColumnValues<int>("VarLeadTime")[0])>0 &&
                (((MOCHView)(DynamicObject)row.DataEntity.Parent).WorkShopID_Id != 0 || ((MOCHView)(DynamicObject)row.DataEntity.Parent).PrdOrgId_Id != 0),
                "FBaseQty");

            // Re-runs the row-level SetFieldLock overload when FMaterialId or FReqType changes or
            // a row is added, so MTO number, priority and requirement type lockability follow the
            // current material and requirement type.
            this.View.RuleContainer.AddPluginRule<MOCHView>("FEntity", RaiseEventType.ValueChanged | RaiseEventType.ItemAdded, SetFieldLock,"FMaterialId","FReqType");
            // A header production org change pushes the new org into each row whose in-stock owner
            // type is an organization.
            this.View.RuleContainer.AddPluginRule("FBillHead", RaiseEventType.ValueChanged, SetOwnerIdWhenPrdOrgChanged, "FPrdOrgId");
            // For each added or loaded row, and when FMoId changes, the bill type of the row's
            // source order is queried. If it is in the entrust list, the in-stock owner is
            // disabled on that row under the lock key entrustLock. Loading a bill therefore issues
            // one query per row.
            this.View.RuleContainer.AddPluginRule("FEntity", RaiseEventType.ItemAdded | RaiseEventType.Load, (x, dyobj) =>
            {
                // A missing MoId converts to 0; GetMoBillType then finds no order and returns an
                // empty string.
                var id = OtherExtend.ConvertTo<long>(x["MoId"], 0L);
                var moBillType = GetMoBillType(id);
                if (_CacheEntrustBillType.Contains(moBillType))
                {
                    View.StyleManager.SetEnabled("FInStockOwnerId", x, "entrustLock", false);
                }
            }, "FMoId");
        }


        /// <summary>
        /// 单据操作后事件
        /// </summary>
        /// <param name="e"></param>
        public override void AfterDoOperation(AfterDoOperationEventArgs e)
        {
            base.AfterDoOperation(e);

            // Only the lot-by-code-rule operation is handled. The key is upper-cased first, so the
            // match ignores case.
            switch (e.Operation.Operation.ToUpperInvariant())
            {
                //按编码规则生成批号后，清空变更类型为2的行的批号
                case "GENERATELOTBYCODERULE":
                    // After lots are generated, rows with change type 2 are emptied again.
                    // BeforeUpdateValue rejects user edits of FLot on those rows, so together the
                    // two keep their lot empty.
                    int rowCount = this.View.Model.GetEntryRowCount("FEntity");
                    for (var row = rowCount - 1; row >= 0; row--)
                    {
                        if (2 == this.View.Model.GetValue<int>("FChangeType", row, 0, "FEntity"))
                        {
                            this.View.Model.SetValue("FLot", null, row);
                        }
                    }
                    break;
            }
        }


        /// <summary>
        /// 绑定数据前事件
        /// </summary>
        /// <param name="e"></param>
        public override void BeforeBindData(EventArgs e)
        {
            base.BeforeBindData(e);
            // 精简表格列，支持大数据量场景
            this.View.GetControl<EntryGrid>("FEntity").SimplizationAllColumns();
            // Rows that carry an MO entry sequence but no material are removed before binding, so
            // the grid and the locking in AfterBindData never see them.
            this.DelInvalidRow();
        }

        /// <summary>
        /// 绑定数据后事件
        /// </summary>
        public override void AfterBindData(EventArgs e)
        {
            base.AfterBindData(e);
            // Locks and colours are applied after binding, so they act on the rows just loaded.
            // Colouring only touches rows of type Changed.
            this.LockEntity();
            this.SetEntityColor();
        }

        /// <summary>
        /// 新增一行后事件
        /// </summary>
        /// <param name="e"></param>
        public override void AfterCreateNewEntryRow(CreateNewEntryEventArgs e)
        {
            base.AfterCreateNewEntryRow(e);

            // A new row re-runs locking over all rows, not only the new one. Each row's state is
            // recomputed from its change type, product type and status.
            this.LockEntity();
        }

        /// <summary>
        /// 基础资料F7选择事件
        /// </summary>
        /// <param name="e"></param>
        public override void BeforeF7Select(BeforeF7SelectEventArgs e)
        {
            base.BeforeF7Select(e);
            if (e.FieldKey == "FBomId")
            {
                e.DynamicFormShowParameter.MultiSelect = false;
            }

            // CheckPrecondition returns true when a prerequisite is missing and has already shown
            // the error, which cancels the lookup. For FMoNo it opens this plug-in's own order
            // list and returns false; the flow then continues with an empty filter and stops at
            // the blank-filter check.
            e.Cancel = this.CheckPrecondition(e.FieldKey, e.Row);
            if (e.Cancel)
            {
                return;
            }

            string filter = string.Empty;
            // A true result means the owner filter forbids any choice: the lookup is cancelled,
            // yet the filter ' 1 = 0 ' is still appended below. A false result with a blank filter
            // leaves the list filter as it was.
            bool result = this.GetF7FilterCondition(e.FieldKey, e.Row, out filter);
            if (result)
            {
                e.Cancel = true;
            }
            else if (string.IsNullOrWhiteSpace(filter))
            {
                return;
            }

            // The new condition is appended with And, so filters set earlier on the list are kept.
            // Example: an existing FDocumentStatus='C' plus ' (FIsProduce='1') ' gives
            // FDocumentStatus='C' And  (FIsProduce='1') .
            if (!string.IsNullOrEmpty(e.ListFilterParameter.Filter))
            {
                e.ListFilterParameter.Filter += " And " + filter;
            }
            else
            {
                e.ListFilterParameter.Filter = filter;
            }
        }

        /// <summary>
        /// 根据编码反写属性值
        /// </summary>
        /// <param name="e"></param>
        public override void BeforeSetItemValueByNumber(BeforeSetItemValueByNumberArgs e)
        {
            base.BeforeSetItemValueByNumber(e);
            // Entering a value by number goes through the same prerequisite check and the same
            // filters as the F7 list, so a record that could not be picked in the list cannot be
            // typed either. For FMoNo the check still opens the order list.
            if (this.CheckPrecondition(e.BaseDataFieldKey, e.Row))
            {
                return;
            }

            string filter = string.Empty;
            // The boolean result is ignored here. When the owner filter forbids selection the
            // returned filter is ' 1 = 0 ', so no record matches the typed number.
            this.GetF7FilterCondition(e.BaseDataFieldKey, e.Row, out filter);
            if (string.IsNullOrWhiteSpace(filter))
            {
                return;
            }

            if (!string.IsNullOrEmpty(e.Filter))
            {
                e.Filter += " And " + filter;
            }
            else
            {
                e.Filter = filter;
            }
        }

        /// <summary>
        /// 数据更新值之前
        /// </summary>
        public override void BeforeUpdateValue(BeforeUpdateValueEventArgs e)
        {
            //更新值之前
            base.BeforeUpdateValue(e);
            switch (e.Key)
            {
                case "FMoNo":
                    //生产组织
                    if (!this.ValidatePrdOrg())
                    {
                        e.Cancel = true;
                    }
                    // Queries the order with the typed number in the header org and stores it in
                    // suitMoInfo, which DataChanged reads through SetSuitMo. This lookup must
                    // therefore happen before the value changes. An unknown number, or an empty
                    // one that clears suitMoInfo, cancels the update.
                    this.GetSuitMo(Convert.ToString(e.Value));                   
                    if (this.suitMoInfo is null || this.suitMoInfo.Count() == 0)
                    {
                        e.Cancel = true;
                    }

                    break;
                case "FLot":
                    // Rows with change type 2 keep an empty lot, so user edits of FLot on them are
                    // rejected.
                    if (2 == this.View.Model.GetValue<int>("FChangeType", e.Row, 0, "FEntity"))
                    {
                        e.Cancel = true;
                    }
                    break;

                default:
                    break;
            }

            if (e.Cancel)
            {
                // After a cancel, the cell is repainted so the grid shows the unchanged model
                // value instead of the rejected input.
                this.View.UpdateView(e.Key, e.Row);
            }
        }

        /// <summary>
        /// 数据变化后事件
        /// </summary>
        /// <param name="e"></param>
        public override void DataChanged(DataChangedEventArgs e)
        {
            base.DataChanged(e);
            switch (e.Field.Key)
            {
                case "FMoNo":
                    // Copies the order that BeforeUpdateValue found into the row's order, source
                    // and owner fields.
                    this.SetSuitMo(e);
                    break;
                case "FMaterialId":
                case "FWorkShopId1":
                case "FQty":
                case "FPlanStartDate":
                    // The routing is recalculated only while the MO entry has no operation
                    // planning. Once planning exists, material, workshop, quantity or start date
                    // changes leave the routing as it is.
                    long entryid = this.Model.GetValue<long>("FMoEntryId", e.Row);
                    bool isisExistPlanning = OperationPlanningServiceHelper.IsExistMoOperationPlanning(this.Context, entryid);
                    if (!isisExistPlanning)
                    {
                        this.SetRoutingId(e);
                    }
                    break;

                default:
                    break;
            }

            // Main-product rows also drive BOM defaults and push some of their fields to the other
            // rows of their group; that dispatch runs for any field key.
            if (IsMasterProduct(e.Row))
            {
                this.MasterProductFieldDataChanged(e);
            }
        }

        /// <summary>
        /// 转换操作之前事件
        /// </summary>
        /// <param name="e"></param>
        public override void OnShowConvertOpForm(ShowConvertOpFormEventArgs e)
        {
            base.OnShowConvertOpForm(e);
            // Only the Draw conversion is adjusted; other conversions keep the platform defaults.
            if (e.ConvertOperation != FormOperationEnum.Draw)
                return;
            IEnumerable<DynamicObject> effectRows = this.View.Model.DataObject.GetDynamicObjectItemValue<DynamicObjectCollection>(
                "Entity",
                (DynamicObjectCollection)null)
                .Where(w => !(w.GetDynamicObjectItemValue("ChangeType", 0) == 1));
            // The PRD_MO to PRD_MOChange replace relation is added when the bill is in status C,
            // or when it has any row with a change type other than 1 and its status is not Z.
            // Example: status A with one row of type 2 adds it; status Z with only type 1 rows
            // does not.
            if (MFGBillUtil.GetValue<string>(this.View.Model, "FDocumentStatus").ToUpperInvariant() == "C" ||
                (ListUtils.IsEmpty(effectRows) == false &&
                 MFGBillUtil.GetValue<string>(this.View.Model, "FDocumentStatus").ToUpperInvariant() != "Z"))
            {
                e.AddReplaceRelation("PRD_MO", "PRD_MOChange");
            }
        }

        /// <summary>
        /// F7单据维护事件
        /// </summary>
        /// <param name="e"></param>
        public override void EntryButtonCellClick(EntryButtonCellClickEventArgs e)
        {
            base.EntryButtonCellClick(e);
            // The FMoNo button acts on the focused row when there is one and otherwise opens a
            // general order list.
            if (StringUtils.EqualsIgnoreCase(e.FieldKey, "FMoNo"))
            {
                //被选中的单据体行
                if (e.Row != -1)
                {
                    DynamicObjectCollection entryRows = Model.DataObject.GetDynamicValue<DynamicObjectCollection>("Entity");
                    if (ListUtils.IsEmpty(entryRows))
                    {
                        return;
                    }

                    // Opens the row's source order read-only, taking its key from the MoId of the
                    // clicked row.
                    var moId = entryRows[e.Row].GetDynamicValue<string>("MoId");
                    BillShowParameter showParam = new BillShowParameter()
                    {
                        FormId = "PRD_MO",
                        Status = OperationStatus.VIEW,
                        PKey = moId
                    };
                    this.View.ShowForm(showParam);


                }
                //点击文本框修改按钮，未选择单据体行
                else
                {

                    // With no row selected, a PRD_MO list is shown with no callback, so nothing is
                    // written back to the bill.
                    ListSelBillShowParameter listShowParam =
                        new ListSelBillShowParameter()
                        {
                            FormId = "PRD_MO",
                            PermissionItemId = "6e44119a58cb4a8e86f6c385e14a17ad",
                            ParentPageId = View.PageId,
                            IsShowApproved = true
                            
                        };
                    this.View.ShowForm(listShowParam);
                }
            }
        }
        
        /// <summary>
        /// 设置工艺路线
        /// </summary>
        /// <param name="e"></param>
        private void SetRoutingId(DataChangedEventArgs e)
        {
            // The header org is read with row -1. The routing type starts as C and becomes F when
            // the order bill type's FlexibleProduce parameter is on.
            long prdOrgId = this.Model.GetValue<long>("FPrdOrgId", -1);
            string routingType = "C";
            long moId = this.View.Model.GetValue<long>("FMoId", e.Row);
            string moBillType = this.GetMoBillType(moId);
            Dictionary<string, object> autoGetRoutingDic = OperationPlanningServiceHelper.IsAutoGetRouting(this.Context, moBillType);
            // Nothing is done unless the service reports autoGetRouting as true for the order's
            // bill type.
            if (!Convert.ToBoolean(autoGetRoutingDic["autoGetRouting"]))
            {
                return;
            }

            DynamicObject moBillTypeParaSetting = BusinessDataServiceHelper.LoadBillTypePara(this.Context, "MoBillTypeParaSetting", moBillType);
            if (moBillTypeParaSetting != null && moBillTypeParaSetting.GetDynamicValue<bool>("FlexibleProduce", false))
            {
                routingType = "F";
            }

            DynamicObjectCollection enties = (DynamicObjectCollection)this.Model.DataObject["Entity"];
            DynamicObject entry = enties[e.Row];
            // Only main-product rows get a default routing; other product types return before the
            // lookup.
            int productType = entry.GetDynamicObjectItemValue("ProductType", 0);
            if (productType != (int)Enu_MO_PrdType.MainPrdType)
            {
                return;
            }

            long workShop = entry.GetDynamicObjectItemValue<long>("WorkShop1_Id", 0L);
            long materialId = entry.GetDynamicObjectItemValue<long>("MaterialId_Id", 0L);
            decimal qty = entry.GetDynamicObjectItemValue<decimal>("Qty", 0m);
            DateTime planStartDate = entry.GetDynamicObjectItemValue<DateTime>("PlanStartDate");
            long bomId = entry.GetDynamicValue<long>("BomId_Id", 0);
            long auxPropId = entry.GetDynamicValue<long>("AuxPropId_Id", 0);
            long unitId = entry.GetDynamicValue<long>("UnitId_Id", 0);
            // The default routing is chosen from org, workshop, material, BOM, aux property,
            // quantity, start date, routing type, bill type and unit.
            long routingId = RouteServiceHelper.GetDefaultRoutingId(
                this.Context,
                prdOrgId,
                workShop,
                materialId,
                bomId,
                auxPropId,
                qty,
                planStartDate,
                routingType,
                moBillType,
                unitId);
            // A zero result keeps the current routing rather than clearing it.
            if (routingId > 0)
            {
                this.Model.SetValue("FRoutingId", routingId, e.Row);
            }
        }

        /// <summary>
        /// 验证是否有F7单据操作权限
        /// </summary>
        /// <returns></returns>
        private bool ValidatePermission()
        {
            bool result = true;
            // Checks the view permission on the PRD_MO list for the permission item that both
            // order lists in this plug-in use. The message is shown here, so callers only need to
            // return.
            result = MFGCommonUtil.AuthPermissionBeforeShowF7Form(View, "PRD_MO", "6e44119a58cb4a8e86f6c385e14a17ad");
            if (!result)
            {
                this.View.ShowMessage(ResManager.LoadKDString("没有目标单据的“查看”权限！", "015078000002334", Kingdee.BOS.Resource.SubSystemType.MFG));
                result = false;
            }

            return result;
        }

        /// <summary>
        /// 验证生产组织
        /// </summary>
        /// <returns></returns>
        private bool ValidatePrdOrg()
        {
            // Org 0 means no production org entered. The error is shown here, so callers only
            // cancel or return.
            long prdOrgId = this.Model.GetValue<long>("FPrdOrgId", 0);
            if (prdOrgId == 0)
            {
                this.View.ShowErrMessage(ResManager.LoadKDString("请先录入生产组织", "015078000002372", Kingdee.BOS.Resource.SubSystemType.MFG));
                return false;
            }

            return true;
        }

        /// <summary>
        /// 删除已录入的空行
        /// </summary>
        private void DelInvalidRow()
        {
            int rowCount = this.Model.GetEntryRowCount("FEntity");
            // With zero or one row nothing is removed, so the bill never loses its only row here.
            if (rowCount <= 1)
            {
                return;
            }

            var entityRowsCol = (DynamicObjectCollection)this.Model.DataObject["Entity"];
            // A row counts as invalid when it has no material but a positive MO entry sequence,
            // meaning it points at an order entry without carrying its material.
            var invalidRows = entityRowsCol.AsEnumerable().Where(w => w.GetDynamicObjectItemValue<long>("MaterialId_Id", 0L) <= 0 && w.GetDynamicObjectItemValue("MoEntrySeq", 0) > 0);
            // Deletes from the last invalid row to the first, so a deletion never shifts the Seq
            // of a row still waiting to be deleted. The query is re-evaluated on each ElementAt.
            // Example: invalid rows with Seq 2 and 5 delete index 4 first, then index 1.
            for (int i = invalidRows.Count() - 1; i >= 0; i--)
            {
                int rowIndex = invalidRows.ElementAt(i).GetDynamicObjectItemValue("Seq", 0) - 1;
                this.Model.DeleteEntryRow("FEntity", rowIndex);
            }
        }

        /// <summary>
        /// 锁定分录
        /// </summary>
        private void LockEntity()
        {
            int rowCount = this.Model.GetEntryRowCount("FEntity");
            var enu_ChangeType = Enu_MOCHType.AddNew;
            var enu_ProductType = Enu_MO_PrdType.MainPrdType;
            var enu_reqStatus = Enu_MOREQ_Status.KdPlan;
            // Every row's editable state is rebuilt from its change type, product type and
            // requirement status. The enum values above only seed the variables and are
            // overwritten on the first pass.
            for (int i = 0; i < rowCount; i++)
            {
                enu_ChangeType = (Enu_MOCHType)this.View.Model.GetValue<int>("FChangeType", i, 0);
                enu_ProductType = (Enu_MO_PrdType)this.View.Model.GetValue<int>("FProductType", i, 0);
                enu_reqStatus = (Enu_MOREQ_Status)this.View.Model.GetValue<int>("FStatus", i, 0);

                DynamicObject entry = this.Model.GetEntityDataObject(this.View.BusinessInfo.GetEntryEntity("FEntity"), i);
                if (enu_ChangeType == Enu_MOCHType.AddNew)
                {
                    // AddNew rows that were loaded from the database, in a bill whose status is
                    // not Z, get material and unit locked. New unsaved rows, or bills in Z, keep
                    // both editable.
                    bool isExistRow = this.Model.GetEntityDataObject(this.Model.BillBusinessInfo.GetEntity("FEntity"), i).DataEntityState.FromDatabase;

                    if (isExistRow && !this.View.Model.GetValue<string>("FDocumentStatus").Equals("Z", StringComparison.OrdinalIgnoreCase))
                    {
                        //单据非“暂存”
                        MFGBillUtil.SetEnabled(this.View, "FMaterialId", entry, false);
                        MFGBillUtil.SetEnabled(this.View, "FUnitId", entry, false);
                    }

                    // Non-main AddNew rows cannot edit plan dates, and side products cannot edit
                    // the cost rate either. Main AddNew rows instead lock the output operation and
                    // process fields.
                    if (enu_ProductType != Enu_MO_PrdType.MainPrdType)
                    {
                        MFGBillUtil.SetEnabled(this.View, "FPlanStartDate", entry, false);
                        MFGBillUtil.SetEnabled(this.View, "FPlanFinishDate", entry, false);

                        if (enu_ProductType == Enu_MO_PrdType.SidePrdType)
                        {
                            MFGBillUtil.SetEnabled(this.View, "FCostRate", entry, false);
                        }
                    }
                    else
                    {
                        MFGBillUtil.SetEnabled(this.View, "FOperId", entry, false);
                        MFGBillUtil.SetEnabled(this.View, "FProcessId", entry, false);
                    }
                }

                if (enu_ChangeType == Enu_MOCHType.Change)
                {
                    // Rows of type Change are locked completely; the empty list means no field
                    // stays editable.
                    MFGBillUtil.LockEntityRow(
                        this.View,
                        i,
                        "FEntity",
                        new List<string>());
                }

                if (enu_ChangeType == Enu_MOCHType.Changed)
                {
                    // Rows of type Changed lock their identity fields (material, order, unit, BOM,
                    // routing, requirement type, workshop), and SetFieldLock then sets MTO number
                    // and priority.
                    MFGBillUtil.SetEnabled(this.View, "FMaterialId", entry, false);
                    MFGBillUtil.SetEnabled(this.View, "FMoNo", entry, false);
                    MFGBillUtil.SetEnabled(this.View, "FUnitId", entry, false);
                    MFGBillUtil.SetEnabled(this.View, "FBomId", entry, false);
                    MFGBillUtil.SetEnabled(this.View, "FRoutingId", entry, false);
                    MFGBillUtil.SetEnabled(this.View, "FReqType", entry, false);
                    MFGBillUtil.SetEnabled(this.View, "FWorkShopId1", entry, false);

                    // The index-based overload skips change type 4 rows. For other rows it opens
                    // or locks MTO number and priority from the material's plan strategy, and it
                    // locks them on non-main rows.
                    this.SetFieldLock(i, enu_ProductType);

                    if (enu_ProductType != Enu_MO_PrdType.MainPrdType)
                    {
                        MFGBillUtil.SetEnabled(this.View, "FPlanStartDate", entry, false);
                        MFGBillUtil.SetEnabled(this.View, "FPlanFinishDate", entry, false);

                        if (enu_ProductType == Enu_MO_PrdType.SidePrdType)
                        {
                            MFGBillUtil.SetEnabled(this.View, "FCostRate", entry, false);
                        }
                    }
                    else
                    {
                        MFGBillUtil.SetEnabled(this.View, "FOperId", entry, false);
                        MFGBillUtil.SetEnabled(this.View, "FProcessId", entry, false);
                        MFGBillUtil.SetEnabled(this.View, "FCostRate", entry, false);
                        // Main-product rows of type Changed whose status is KdStart or SemiClosed
                        // can no longer move their planned start date.
                        if (enu_reqStatus == Enu_MOREQ_Status.KdStart || enu_reqStatus == Enu_MOREQ_Status.SemiClosed)
                        {
                            MFGBillUtil.SetEnabled(this.View, "FPlanStartDate", entry, false);
                        }
                    }
                }

                if (enu_ChangeType == Enu_MOCHType.ForceClose)
                {
                    // ForceClose rows are locked except FMoNo, matching the lock ShowMoListForm
                    // applies after filling a type 4 row.
                    MFGBillUtil.LockEntityRow(
                        this.View,
                        i,
                        "FEntity",
                        new List<string> { "FMoNo" });
                }
            }
        }

        /// <summary>
        /// 设置单据体背景色
        /// </summary>
        private void SetEntityColor()
        {
            int rowCount = this.Model.GetEntryRowCount("FEntity");

            List<KeyValuePair<int, string>> noReserveRows = new List<KeyValuePair<int, string>>(); 

            for (int i = 0; i < rowCount; i++)
            {
                // Rows of type Changed are collected with the background #FFFFC0. The grid call is
                // skipped when no row qualifies.
                if (MFGBillUtil.GetValue<int>(this.View.Model, "FChangeType", i, 0) == (int)Enu_MOCHType.Changed)
                {
                    noReserveRows.Add(new KeyValuePair<int, string>(i, "#FFFFC0"));
                }
            }

            if (noReserveRows.Count() > 0)
            {
                EntryGrid treeGrid = this.View.GetControl<EntryGrid>("FEntity");
                treeGrid.SetRowBackcolor(noReserveRows);
            }
        }

        /// <summary>
        /// 检查F7字段的前置条件
        /// </summary>
        /// <param name="fieldKey">字段Key</param>
        /// <param name="rowIndex">分录行</param>
        /// <returns>前置条件检查值 如果返回为真表示不符合前置条件</returns>
        private bool CheckPrecondition(string fieldKey, int rowIndex)
        {
            bool result = false;
            // Storage location needs a warehouse and warehouse needs a receiving org. Each missing
            // value shows its error and returns true so the caller cancels; unknown keys return
            // false.
            switch (fieldKey)
            {
                case "FStockId":
                    if (this.View.Model.GetValue<long>("FStockInOrgId", rowIndex, 0, "FEntity") == 0)
                    {
                        this.View.ShowErrMessage(ResManager.LoadKDString("请先录入入库组织", "015078000002337", Kingdee.BOS.Resource.SubSystemType.MFG));
                        result = true;
                    }

                    break;
                case "FStockLocId":
                    if (this.View.Model.GetValue<long>("FStockId", rowIndex, 0, "FEntity") == 0)
                    {
                        this.View.ShowErrMessage(ResManager.LoadKDString("请先录入仓库", "015078000001969", Kingdee.BOS.Resource.SubSystemType.MFG));
                        result = true;
                    }

                    break;
                case "FMaterialId":
                    // Material selection needs a header production org.
                    result = !(this.ValidatePrdOrg());
                    break;
                case "FMoNo":
                    // The order number opens this plug-in's own lookup and leaves the result
                    // false, so the caller does not cancel.
                    this.ShowMoListForm(rowIndex);
                    break;
                default:
                    break;
            }

            return result;
        }



        // 显示生产订单f7选择界面
        private void ShowMoListForm(int row)
        {
            //没有F7框“查看”权限
            if (!this.ValidatePermission())
            {
                // Permission is checked first, then the org; either failure has already informed
                // the user, so the method only returns.
                return;
            }

            //生产组织
            if (!this.ValidatePrdOrg())
            {
                return;
            }

            // The lookup shows orders of the header org that match the status flags in the filter.
            // For a row of change type 4 it also requires product type 1 and a status of 1 to 5.
            // Example for org 100001: FDocumentStatus='C' AND FCancelStatus!='B' AND
            // FIsSuspend!='1' AND FPrdOrgId=100001, sorted by bill number descending.
            ListSelBillShowParameter listShowParam =
                new ListSelBillShowParameter()
                {
                    FormId = "PRD_MO",
                    ParentPageId = this.View.PageId,
                    IsShowApproved = true,
                    PermissionItemId = "6e44119a58cb4a8e86f6c385e14a17ad",
                    IsLookUp = true,
                    UseOrgId = this.Model.GetValue<long>("FPrdOrgId", 0),
                    ListFilterParameter = new ListRegularFilterParameter()
                    {
                        Filter = String.Format((this.Model.GetValue<string>("FChangeType", row) == "4") ?
                        @"FDocumentStatus='{0}' AND FCancelStatus!='{1}' AND FIsSuspend!='1' AND FProductType='1' AND FPrdOrgId={2} AND FSTATUS IN('1','2','3','4','5') " :
                        @"FDocumentStatus='{0}' AND FCancelStatus!='{1}' AND FIsSuspend!='1' AND FPrdOrgId={2}",
                            'C',
                            'B',
                            Convert.ToString(this.Model.GetValue<long>("FPrdOrgId", 0))),
                        OrderBy = " FBILLNO DESC "
                    }
                };

            DynamicObjectCollection entities = this.Model.DataObject["Entity"] as DynamicObjectCollection;
            // Order entries already used by rows whose change type is not 1 are excluded, but only
            // when the current row itself is not type 1. Example: rows linked to entries 5001 and
            // 5002 add AND FTreeEntity_FEntryId NOT IN (5001,5002).
            if (!ListUtils.IsEmpty(entities) && entities[row].GetDynamicValue<string>("ChangeType") != "1")
            {
                List<long> moEntryIdList = entities
                    .Where(f => f.GetDynamicValue<string>("ChangeType") != "1")
                    .Select(x => x.GetDynamicValue<long>("MoEntryId"))
                    .ToList();
                if (!ListUtils.IsEmpty(moEntryIdList))
                {
                    //已经是分录新增变更类型来源的不能再选择
                listShowParam.ListFilterParameter.Filter +=
                    string.Format($" AND FTreeEntity_FEntryId NOT IN ({string.Join(",", moEntryIdList)})");
                }
            }
                
            this.View.ShowForm(listShowParam, result =>
            {
                // Only the first selected row is used. Its entry key must parse to a positive
                // number; otherwise the user is asked to pick an order.
                if (result != null && result.ReturnData != null && (result.ReturnData as ListSelectedRowCollection).Count > 0)
                {
                    ListSelectedRowCollection selectRowCollection = result.ReturnData as ListSelectedRowCollection;
                    long moEntryId = 0;
                    if (long.TryParse(selectRowCollection[0].EntryPrimaryKeyValue, out moEntryId) && moEntryId > 0)
                    {
                        // Writes the order number and id through the model, and mirrors them into
                        // the source bill type, number and id fields.
                        this.View.Model.SetValue("FMoNo", selectRowCollection[0].BillNo, row);
                        this.View.Model.SetValue("FMoId", selectRowCollection[0].PrimaryKeyValue, row);
                        this.View.Model.SetValue("FSrcBillType", selectRowCollection[0].FormID, row);
                        this.View.Model.SetValue("FSrcBillNo", selectRowCollection[0].BillNo, row);
                        this.View.Model.SetValue("FSrcBillId", selectRowCollection[0].PrimaryKeyValue, row);
                        // For change type 4 the whole row is filled from the chosen order entry.
                        // The entry id comes from the t1_FENTRYID column of the selected list row.
                        if (MFGBillUtil.GetValue<string>(Model, "FChangeType", row) == "4")
                        {
                            DynamicObject rowData = OtherExtend.ConvertTo<DynamicObjectDataRow>(selectRowCollection[0].DataRow, null).DynamicObject;
                            QueryBuilderParemeter param = new QueryBuilderParemeter
                            {
                                FormId = "PRD_MO",
                                SelectItems = SelectorItemInfo.CreateItems("FMATERIALID", "FWORKSHOPID", "FUNITID", "FQTY", "FTreeEntity_FSEQ", "FTreeEntity_FENTRYID", "FSTATUS", "FPLANSTARTDATE", "FPLANFINISHDATE", "FREQTYPE", "FPRIORITY", "FMTONO", "FLOT", "FROUTINGID", "FAUXPROPID", "FSTOCKID", "FSTOCKLOCID", "FSTOCKINLIMITH", "FSTOCKINLIMITL", "FOUTPUTOPTQUEUE", "FPROCESSID", "FCOSTRATE", "FBFLOWID", "FBOMID"),
                                FilterClauseWihtKey = $" FID={selectRowCollection[0].PrimaryKeyValue} AND FTreeEntity_FENTRYID = {rowData.GetDynamicValue<long>("t1_FENTRYID")} "
                            };
                            DynamicObjectCollection matchMoMatEntry = QueryServiceHelper.GetDynamicObjectCollection(this.Context, param, null);
                            if (!ListUtils.IsEmpty(matchMoMatEntry))
                            {
                                // These values are written straight into the row object, not
                                // through Model.SetValue. The reference reload and view refresh
                                // below are needed for the grid to show them.
                                DynamicObjectCollection entityRows = this.Model.DataObject.GetDynamicValue<DynamicObjectCollection>("Entity");
                                DynamicObject targetRow = entityRows[row];
                                targetRow.SetDynamicObjectItemValue("MaterialId_Id", matchMoMatEntry[0].GetDynamicValue<string>("FMATERIALID"));
                                targetRow.SetDynamicObjectItemValue("WorkShop1_Id", matchMoMatEntry[0].GetDynamicValue<string>("FWORKSHOPID"));
                                targetRow.SetDynamicObjectItemValue("UnitId_Id", matchMoMatEntry[0].GetDynamicValue<string>("FUNITID"));
                                targetRow.SetDynamicObjectItemValue("MoEntrySeq", matchMoMatEntry[0].GetDynamicValue<decimal>("FTreeEntity_FSEQ"));
                                targetRow.SetDynamicObjectItemValue("Qty", matchMoMatEntry[0].GetDynamicValue<decimal>("FQTY"));
                                targetRow.SetDynamicObjectItemValue("MoEntryId", matchMoMatEntry[0].GetDynamicValue<string>("FTreeEntity_FENTRYID"));
                                targetRow.SetDynamicObjectItemValue("Status", matchMoMatEntry[0].GetDynamicValue<string>("FSTATUS"));
                                targetRow.SetDynamicObjectItemValue("PlanStartDate", matchMoMatEntry[0].GetDynamicValue<string>("FPLANSTARTDATE"));
                                targetRow.SetDynamicObjectItemValue("PlanFinishDate", matchMoMatEntry[0].GetDynamicValue<string>("FPLANFINISHDATE"));
                                targetRow.SetDynamicObjectItemValue("ReqType", matchMoMatEntry[0].GetDynamicValue<string>("FREQTYPE"));
                                targetRow.SetDynamicObjectItemValue("Priority", matchMoMatEntry[0].GetDynamicValue<string>("FPRIORITY"));
                                targetRow.SetDynamicObjectItemValue("MTONo", matchMoMatEntry[0].GetDynamicValue<string>("FMTONO"));
                                targetRow.SetDynamicObjectItemValue("Lot_Id", matchMoMatEntry[0].GetDynamicValue<long>("FLOT"));
                                targetRow.SetDynamicObjectItemValue("RoutingId_Id", matchMoMatEntry[0].GetDynamicValue<string>("FROUTINGID"));
                                targetRow.SetDynamicObjectItemValue("AuxPropId_Id", matchMoMatEntry[0].GetDynamicValue<string>("FAUXPROPID"));
                                targetRow.SetDynamicObjectItemValue("StockId_Id", matchMoMatEntry[0].GetDynamicValue<string>("FSTOCKID"));
                                targetRow.SetDynamicObjectItemValue("StockLocId_Id", matchMoMatEntry[0].GetDynamicValue<long>("FSTOCKLOCID"));
                                targetRow.SetDynamicObjectItemValue("StockInLimitH", matchMoMatEntry[0].GetDynamicValue<string>("FSTOCKINLIMITH"));
                                targetRow.SetDynamicObjectItemValue("StockInLimitL", matchMoMatEntry[0].GetDynamicValue<string>("FSTOCKINLIMITL"));
                                targetRow.SetDynamicObjectItemValue("BomId_Id", matchMoMatEntry[0].GetDynamicValue<string>("FBOMID"));
                                // An empty output operation queue becomes 0 instead of being
                                // converted.
                                targetRow.SetDynamicObjectItemValue("OperId", ObjectUtils.IsNullOrEmptyOrWhiteSpace(matchMoMatEntry[0].GetDynamicValue<string>("FOUTPUTOPTQUEUE")) ? 0 : matchMoMatEntry[0].GetDynamicValue<long>("FOUTPUTOPTQUEUE"));
                                targetRow.SetDynamicObjectItemValue("ProcessId_Id", matchMoMatEntry[0].GetDynamicValue<string>("FPROCESSID"));
                                targetRow.SetDynamicObjectItemValue("CostRate", matchMoMatEntry[0].GetDynamicValue<decimal>("FCOSTRATE"));
                                targetRow.SetDynamicObjectItemValue("BFLowId_Id", matchMoMatEntry[0].GetDynamicValue<string>("FBFLOWID"));
                                // Reloads reference objects for all rows with the PRD_MOChange
                                // entity type, so the _Id values written above resolve to objects
                                // such as the lot.
                                FormMetadata mochMeta = (FormMetadata)MetaDataServiceHelper.Load(this.Context, "PRD_MOChange");
                                Entity entryEntity = mochMeta.BusinessInfo.GetEntity("FEntity");
                                DBServiceHelper.LoadReferenceObject(
                                    this.View.Context,
                                    entityRows.ToArray(),
                                    entryEntity.DynamicObjectType,
                                    true
                                );
                                // The lot text comes from the resolved lot's Number and stays
                                // empty when the row has no lot.
                                DynamicObject lot = targetRow.GetDynamicValue<DynamicObject>("Lot", null);
                                string lotNumber = string.Empty;
                                if (!ObjectUtils.IsNullOrEmpty(lot))
                                {
                                    lotNumber = lot.GetDynamicValue<string>("Number");
                                }

                                targetRow.SetDynamicObjectItemValue("Lot_Text", lotNumber);

                                // Refreshes and focuses the row, then locks every field except
                                // FMoNo.
                                this.View.UpdateView("FEntity", row);
                                this.View.GetControl<EntryGrid>("FEntity").SetFocusRowIndex(row);
                                MFGBillUtil.LockEntityRow(
                                    this.View,
                                    row,
                                    "FEntity",
                                    new List<string> { "FMoNo" });
                            }
                        }
                    }
                    else
                    {
                        this.View.ShowErrMessage(ResManager.LoadKDString("请选择一张生产订单","015078000002374", Kingdee.BOS.Resource.SubSystemType.MFG));
                    }
                }
            });
        }

        /// <summary>
        /// 获取F7带出相关的过滤条件
        /// </summary>
        private bool GetF7FilterCondition(string fieldKey, int rowIndex, out string strFilterCondition)
        {
            bool result = false;
            strFilterCondition = string.Empty;
            // Material and BOM filters depend on the row's product type. The owner filter comes
            // from the base class, built from owner type, production org and the 109L passed here.
            // FMaterialId and FBomId are compared ignoring case; FInStockOwnerId must match
            // exactly.
            if (fieldKey.Equals("FMaterialId", StringComparison.OrdinalIgnoreCase))
            {
                strFilterCondition = this.GetMaterialFilterSql(rowIndex);
            }

            if (fieldKey.Equals("FBomId", StringComparison.OrdinalIgnoreCase))
            {
                strFilterCondition = this.GetBomFilterSql(rowIndex);
            }

            if (fieldKey.Equals("FInStockOwnerId"))
            {
                result = base.GetOwnerFilterStr("FInStockOwnerTypeId", "FPrdOrgId", 109L, out strFilterCondition, false, rowIndex);
            }

            // 货主过滤返回真时，不允许选择任何数据
            if (result)
            {
                // ' 1 = 0 ' matches no record and replaces whatever filter the base call produced.
                strFilterCondition = " 1 = 0 ";
            }

            return result;
        }

        /// <summary>
        /// 入库货主类型为'组织'时,入库货主联动生产订单组织
        /// </summary>
        /// <param name="dataEntity"></param>
        /// <param name="row"></param>
        private void SetOwnerIdWhenPrdOrgChanged(DynamicObject dataEntity, object row)
        {
            // Reads the new org id from the header data object; a missing value becomes 0.
            long stockOrgId =
                OtherExtend.ConvertTo<long>(this.Model.DataObject["PrdOrgId_Id"], 0);
            int rowCount = this.Model.GetEntryRowCount("FEntity");
            for (int i = 0; i < rowCount; i++)
            {
                string ownerType =
                    OtherExtend.ConvertTo(this.Model.GetValue("FInStockOwnerTypeId", i), "");
                // Only rows whose owner type is BD_OwnerOrg follow the org; rows with other owner
                // types keep their owner.
                if (ownerType == ("BD_OwnerOrg"))
                {
                    this.Model.SetValue("FInStockOwnerId", stockOrgId, i);
                }
            }
        }

        /// <summary>
        /// 获取物料的F7过滤Sql
        /// </summary>
        private string GetMaterialFilterSql(int rowIndex)
        {
            string strFilter = string.Empty;
            Enu_ProductType enu_ProductType =
                (Enu_ProductType)MFGBillUtil.GetValue<int>(this.View.Model, "FProductType", rowIndex, 0, "FEntity");
            // Only KeyPart rows get a filter. Other rows return an empty string, which the callers
            // treat as no filter.
            if (enu_ProductType != Enu_ProductType.KeyPart)
            {
                return strFilter;
            }

            strFilter =
                " (FIsProduce='1') ";
            return strFilter;
        }

        /// <summary>
        /// 获取BOM的F7过滤Sql
        /// </summary>
        private string GetBomFilterSql(int rowIndex)
        {
            string strFilter = string.Empty;
            Enu_ProductType enu_ProductType =
                (Enu_ProductType)MFGBillUtil.GetValue<int>(this.View.Model, "FProductType", rowIndex, 0, "FEntity");
            // Only KeyPart rows get a BOM filter; other rows return an empty string.
            if (enu_ProductType != Enu_ProductType.KeyPart)
            {
                return strFilter;
            }

            var entities = this.View.Model.DataObject["Entity"] as DynamicObjectCollection;
            DynamicObject material = entities[rowIndex]["MaterialId"] as DynamicObject;
            long materialId = 0;
            // Without a material the master id stays 0 for the lookup below. The material filter
            // set here is replaced by an FID filter on both later branches.
            if (material == null)
            {
                strFilter = $"FMATERIALID={0}";
            }
            else
            {
                // The BOM lookup uses the material's msterID, not the id of the material row
                // itself.
                materialId = material.GetDynamicValue<long>("msterID");
            }

            long mainOrgId = MFGBillUtil.GetValue<long>(this.View.Model, "FPrdOrgId", -1, 0, "FBillHead");
            //辅助属性
            long auxPropId = entities[rowIndex].GetDynamicValue<long>("AuxPropId_Id");
            List<long> existsBomIds = new List<long>();
            // A positive aux property id is passed as the id; otherwise the row's aux property
            // object is passed instead.
            if (auxPropId > 0)
            {
                existsBomIds =
                    BOGaldeRoHelper.GetApprovedBomIdByOrgId(this.View.Context, materialId, mainOrgId, auxPropId);
            }
            else
            {
                DynamicObject auxPropIdObj = entities[rowIndex]["AuxPropId"] as DynamicObject;
                existsBomIds =
                    BOGaldeRoHelper.GetApprovedBomIdByOrgId(this.View.Context, materialId, mainOrgId, auxPropIdObj);
            }

            // Returned BOM ids become an IN list, e.g. 101 and 102 give ' FID IN (101,102) '. An
            // empty result gives ' FID=0 ', which limits the list to id 0.
            if (!ListUtils.IsEmpty(existsBomIds))
            {
                strFilter =
                    $" FID IN ({string.Join(",", existsBomIds)}) ";
            }
            else
            {
                strFilter = $" FID={0}";
            }

            return strFilter;
        }

        /// <summary>
        /// 根据日历计算日期
        /// </summary>
        /// <param name="view"></param>
        /// <param name="raiseEventSource"></param>
        /// <param name="rows"></param>
        private void CalcDateWithCalendar(IDynamicFormView view, Object raiseEventSource, IEnumerable<MOCHView.Entity> rows)
        {

            // Ends without work for an empty row set, or when the triggering field is excluded for
            // the org.
            if (ListUtils.IsEmpty(rows))
            {
                return;
            }

            bool isNeedCalcDateByCalendar = this.NeedCalcDateWithCalendar(raiseEventSource);
            if (!isNeedCalcDateByCalendar)
            {
                return;
            }

            #region 日期根据工作日历计算

            // The calendar service is created on first use and reused. It calculates
            // FPlanFinishDate forward from FPlanStartDate using the workshop calendar at station
            // level, the org, the material and the base quantity.
            if (this.workCalendarCalcService == null)
            {
                this.workCalendarCalcService = MFGFormBusinessUtil.CreateDateCalcWithWorkCalService(this.Context,
              new DateCalcByCalendarExpr
              {
                  DstDateFieldKey = "FPlanFinishDate",
                  SrcDateFieldKey = "FPlanStartDate",
                  IsForwardCalc = true,
                  CalRefIdFieldKey = "FWorkShopId1",
                  CalRefIdFieldType = Enu_CalendarOwnerLayerType.Station,
                  MainOrgFieldKey = "FPrdOrgId",
                  MaterialFieldKey = "FMaterialId",
                  BaseQtyFieldKey = "FBaseQty"
              });
            }

            EntryEntity entryEntity = this.View.BillBusinessInfo.GetEntryEntity("FEntity");
            DynamicProperty seqProp = ((Entity)entryEntity).SeqDynamicProperty;
            //行Index
            int rowIndex;
            foreach (var row in rows)
            {
                rowIndex = -1;
                // The row index is Seq - 1 when the entity has a sequence property, otherwise -1
                // is passed. Example: a row with Seq 3 runs the service on index 2.
                if (seqProp != null)
                {
                    rowIndex = row.Seq - 1;
                }
                FormBusinessServiceUtil.InvokeService(this.View, null, this.workCalendarCalcService,
               "FEntity", row.DataEntity, rowIndex);
            }

            #endregion

        }

        /// <summary>
        /// 判断是否需要按日历计算日期（排除参数中设置的字段）
        /// </summary>
        /// <param name="raiseEventSource"></param>
        /// <returns></returns>
        private bool NeedCalcDateWithCalendar(Object raiseEventSource)
        {
            //组织
            long prdOrgId = this.Model.GetValue<long>("FPrdOrgId", -1);
            // With no production org there is no exclusion setting to read, so the calculation
            // proceeds.
            if (prdOrgId == 0)
            {
                return true;
            }

            // Exclusions are read once per org and cached even when empty, so later events for
            // that org skip the parameter call.
            if (!this.orgExcludeFieldOnPlanFinishDate.ContainsKey(prdOrgId))
            {
                //“排除”
                orgExcludeFieldOnPlanFinishDate.Add(prdOrgId, new List<string>());
                var value = MFGServiceHelper.GetSystemProfile<string>(
                    this.Context,
                    prdOrgId,
                    "MFG_ProducutonParameter",
                    "ExcludeFieldOnPlanFinishDate", "");
                if (!ObjectUtils.IsNullOrEmptyOrWhiteSpace(value))
                {
                    // The parameter is a comma list of codes: 1 excludes the workshop, 2 the
                    // planned start date, 3 both quantity fields. Example: '1,3' excludes
                    // FWorkShopID, FBaseQty and FQty.
                    string[] strPlanFieldArr = value.Split(new char[] { ',' });
                    if (strPlanFieldArr.Contains("1"))
                    {
                        orgExcludeFieldOnPlanFinishDate[prdOrgId].Add("FWorkShopID");
                    }

                    if (strPlanFieldArr.Contains("2"))
                    {
                        orgExcludeFieldOnPlanFinishDate[prdOrgId].Add("FPlanStartDate");
                    }

                    if (strPlanFieldArr.Contains("3"))
                    {
                        orgExcludeFieldOnPlanFinishDate[prdOrgId].Add("FBaseQty");
                        orgExcludeFieldOnPlanFinishDate[prdOrgId].Add("FQty");
                    }
                }
            }

            //由字段值改变触发时
            if (raiseEventSource is ReadOnlyCollection<BOSRaiseEventSource>)
            {
                // Only a value change is checked, using the field of the first event source. Item
                // adds, empty collections and other source types fall through to true.
                ReadOnlyCollection<BOSRaiseEventSource> eventSources =
                    raiseEventSource as ReadOnlyCollection<BOSRaiseEventSource>;
                if (!ListUtils.IsEmpty(eventSources) &&
                    eventSources[0].RaiseEventType == RaiseEventType.ValueChanged)
                {
                    string fieldKey = eventSources[0].Field.Field.Key;
                    //是排除项？
                    if (orgExcludeFieldOnPlanFinishDate[prdOrgId].Contains(fieldKey))
                    {
                        return false;
                    }
                }
            }

            return true;
        }

        /// <summary>
        /// 字段值锁定规则
        /// </summary>
        /// <param name="row"></param>
        private void SetFieldLock(MOCHView row)
        {
            // Rows of change type 4 keep their current locks and values.
            if (this.View.GetValue<string>("FChangeType", row.DataEntity) == "4")
            {
                return;
            }

            string prdType = this.View.GetValue<string>("FProductType", row.DataEntity);
            // Main-product rows set MTO number and priority from the material's plan strategy. A
            // missing or empty plan mode counts as 0.
            if (prdType.Equals(((int)Enu_MO_PrdType.MainPrdType).ToString()))
            {
                long materialid = this.View.GetValue<long>("FMaterialId", row.DataEntity);
                string reqtype = this.View.GetValue<string>("FReqType", row.DataEntity);
                DynamicObject stragegy = PlanForecastServiceHelper.GetMaterialPlanStratgy(this.Context, materialid);

                if (stragegy != null)
                {
                    string planMode = ObjectUtils.IsNullOrEmpty(stragegy["FPLANMODE"]) ? (0).ToString() : stragegy["FPLANMODE"].ToString();
                    // Plan mode 0 clears and locks MTONO; any other mode makes it editable.
                    if (planMode.Equals((0).ToString()))
                    {
                        this.View.SetValue("FMTONO", row.DataEntity, "");
                        this.View.SetEnabled("FMTONO", row.DataEntity, false);
                    }
                    else
                    {
                        this.View.SetEnabled("FMTONO", row.DataEntity, true);
                    }

                    // Priority is editable only for requirement type 2 while the org has reserve
                    // enabled.
                    if (reqtype.Equals((2).ToString()) && this.IsEnableReserve())
                    {
                        this.View.SetEnabled("FPriority", row.DataEntity, true);
                    }
                    else
                    {
                        // Otherwise priority is cleared and locked. The value is kept only when
                        // the row's source entry is an order entry with a non-blank source bill
                        // type.
                        if (!IsMoSrcBillType(this.View.GetValue<long>("FSrcBillEntryId", row.DataEntity)))
                        {
                            //新增变更单右键物料备料转优先级被清空，再编辑会校验报错
                            this.View.SetValue("FPriority", row.DataEntity, "");
                        }

                        this.View.SetEnabled("FPriority", row.DataEntity, false);
                    }
                }
                else
                {
                    // A material without a plan strategy gets both MTONO and priority cleared and
                    // locked.
                    this.View.SetValue("FMTONO", row.DataEntity, "");
                    this.View.SetEnabled("FMTONO", row.DataEntity, false);
                    this.View.SetValue("FPriority", row.DataEntity, "");
                    this.View.SetEnabled("FPriority", row.DataEntity, false);
                }
            }
            else
            {
                // Non-main rows cannot edit requirement type, priority or MTONO.
                this.View.SetEnabled("FReqType", row.DataEntity, false);
                this.View.SetEnabled("FPriority", row.DataEntity, false);
                this.View.SetEnabled("FMTONO", row.DataEntity, false);
            }
        }

        /// <summary>
        /// 表体变更单 来源是否是生产订单
        /// </summary>
        /// <returns></returns>
        private bool IsMoSrcBillType(long srcEntryId)
        {
            // Returns true only for a positive entry id whose first returned row has a non-blank
            // FSrcBillType; every other path returns false.
            if (srcEntryId <= 0)
            {
                return false;
            }

            var data = this.GetMoSrcBillType(srcEntryId);
            if (data != null && data.Count >0)
            {
                var srcBillType = Convert.ToString(data.FirstOrDefault()["FSrcBillType"]);
                if (!string.IsNullOrWhiteSpace(srcBillType))
                {
                    return true;
                }

                return false;
            }

            return false;
        }
        

        /// <summary>
        /// 优先级编辑控制
        /// </summary>
        /// <param name="rowindex"></param>
        /// <param name="_producttype"></param>
        private void SetFieldLock(int rowindex, Enu_MO_PrdType _producttype)
        {
            // Index-based variant called from LockEntity. It changes only the enabled state and
            // never values, so loading a bill does not clear MTONO or priority.
            if (this.View.Model.GetValue<string>("FChangeType", rowindex) == "4")
            {
                return;
            }

            DynamicObject entry = this.View.Model.GetEntityDataObject(this.View.BusinessInfo.GetEntryEntity("FEntity"), rowindex);
            long materialid = MFGBillUtil.GetValue<long>(this.View, "FMaterialId", entry);
            string reqtype = MFGBillUtil.GetValue<string>(this.View, "FReqType", entry);
            DynamicObject stragegy = PlanForecastServiceHelper.GetMaterialPlanStratgy(this.Context, materialid);

            if (stragegy != null)
            {
                string planMode = ObjectUtils.IsNullOrEmpty(stragegy["FPLANMODE"]) ? (0).ToString() : stragegy["FPLANMODE"].ToString();
                if (planMode.Equals((0).ToString()))
                {
                    MFGBillUtil.SetEnabled(this.View, "FMTONO", entry, false);
                }
                else
                {
                    MFGBillUtil.SetEnabled(this.View, "FMTONO", entry, true);
                }

                // Same rule as the rule-driven overload: priority opens only for requirement type
                // 2 with reserve enabled.
                if (reqtype.Equals((2).ToString()) && this.IsEnableReserve())
                {
                    MFGBillUtil.SetEnabled(this.View, "FPriority", entry, true);
                }
                else
                {
                    MFGBillUtil.SetEnabled(this.View, "FPriority", entry, false);
                }
            }
            else
            {
                MFGBillUtil.SetEnabled(this.View, "FMTONO", entry, false);
                MFGBillUtil.SetEnabled(this.View, "FPriority", entry, false);
            }

            // Applied last, so non-main rows end locked whatever the strategy enabled above.
            if (_producttype != Enu_MO_PrdType.MainPrdType)
            {
                MFGBillUtil.SetEnabled(this.View, "FReqType", entry, false);
                MFGBillUtil.SetEnabled(this.View, "FPriority", entry, false);
                MFGBillUtil.SetEnabled(this.View, "FMTONO", entry, false);
            }
        }

        /// <summary>
        /// 是否启用预留参数
        /// </summary>
        /// <returns></returns>
        private bool IsEnableReserve()
        {
            // Reads the IsEnableReserve planning parameter of the bill's main org, defaulting to
            // false.
            long prdOrgId = MFGBillUtil.GetMainOrgId<long>(this.View);
            return MFGServiceHelper.GetSystemProfile(this.Context, prdOrgId, "MFG_PLNParam", "IsEnableReserve", false);
        }

        /// <summary>
        /// 是否是主产品
        /// </summary>
        /// <param name="rowIndex"></param>
        /// <returns></returns>
        private bool IsMasterProduct(int rowIndex)
        {
            // Negative row indexes, as passed for header fields, are never master products. A
            // missing product type defaults to KeyPart, so such rows count as master.
            if (rowIndex < 0)
            {
                return false;
            }

            bool result = true;
            Enu_ProductType productType = Enu_ProductType.KeyPart;
            productType = (Enu_ProductType)MFGBillUtil.GetValue<int>(this.View.Model, "FProductType", rowIndex, (int)Enu_ProductType.KeyPart, "FEntity");
            if (productType != Enu_ProductType.KeyPart)
            {
                result = false;
            }

            return result;
        }

        /// <summary>
        /// 主产品响应字段修改事件
        /// </summary>
        /// <param name="e"></param>
        private void MasterProductFieldDataChanged(DataChangedEventArgs e)
        {
            switch (e.Field.Key)
            {
                case "FMaterialId":
                    this.MaterialIdDataChanged(e);
                    break;
                case "FReqType":
                case "FPriority":
                case "FMTONO":
                case "FPlanFinishDate":
                case "FPlanStartDate":
                    // Changes to these fields are copied to the group's other, non-main rows.
                    this.SynMasterFieldToLC(e);
                    break;
                case "FAuxPropId":
                    //生产类型
                    string chageType = MFGBillUtil.GetValue<string>(this.View.Model, "FChangeType", e.Row, "0");
                    // On rows of change type 1, a new aux property selects the default master BOM
                    // for the material in the header org; rows of other change types keep their
                    // BOM. The first element returned by GetMaterialMasterAndUserOrgId is the
                    // material passed to the BOM lookup.
                    if (StringUtils.EqualsIgnoreCase(chageType, "1"))
                    {
                        var enties = View.Model.DataObject["Entity"] as DynamicObjectCollection;
                        DynamicObject auxpropId = enties[e.Row]["AuxPropId"] as DynamicObject;
                        long materialId = MFGBillUtil.GetValue<long>(this.View.Model, "FMaterialId", e.Row);
                        long prdOrgId = MFGBillUtil.GetValue<long>(this.Model, "FPrdOrgId", 0);
                        long[] materialInfo = MaterialServiceHelper.GetMaterialMasterAndUserOrgId(this.Context, materialId);
                        long id = BOGaldeRoHelper.GetDefaultBomKey(this.View.Context, materialInfo[0], prdOrgId, auxpropId, Enu_BOMUse.Master);
                        this.View.Model.SetValue("FBomId", id, e.Row);
                    }

                    break;

                default:
                    break;

            }
        }
       

        /// <summary>
        /// 物料字段变化事件
        /// </summary>
        /// <param name="e"></param>
        private void MaterialIdDataChanged(DataChangedEventArgs e)
        {
            // Rows of change type 4 keep their BOM; clearing the material also clears the BOM.
            if (MFGBillUtil.GetValue<string>(this.Model, "FChangeType", e.Row) == "4")
            {
                return;
            }

            DynamicObject materialId = this.Model.GetValue("FMaterialId", e.Row) as DynamicObject;
            if (materialId == null)
            {
                this.View.Model.SetValue("FBomId", 0, e.Row);
                return;
            }

            long msterId = OtherExtend.ConvertTo<long>(materialId["msterID"], 0L);
            long bomid;
            // The cache key is the material master id only, so the header org of the first lookup
            // decides the cached BOM. Only positive results are cached; a miss sets 0 and is
            // queried again next time.
            if (_cacheDefaultBom.TryGetValue(msterId, out bomid))
            {
                //缓存了物料使用组织父类对应的默认bom不再调服务
                this.View.Model.SetValue("FBomId", bomid, e.Row);
                return;
            }

            long prdOrgId = this.Model.GetValue<long>("FPrdOrgId", -1, 0);
            // The lookup passes aux property 0 and BOM use Master.
            long defaultBomId = BOGaldeRoHelper.GetDefaultBomKey(
                this.View.Context,
                OtherExtend.ConvertTo<long>(materialId["msterID"], 0L),
                prdOrgId,
                0L,
                Enu_BOMUse.Master);
            if (defaultBomId > 0)
            {
                _cacheDefaultBom.Add(msterId, defaultBomId);
                this.View.Model.SetValue("FBomId", defaultBomId, e.Row);
                return;
            }

            this.View.Model.SetValue("FBomId", 0, e.Row);
        }

        /// <summary>
        /// Records the row's aux property id before the flex form opens, so AuxpropDataChanged can
        /// tell whether the user changed it.
        /// </summary>
        public override void BeforeFlexSelect(BeforeFlexSelectEventArgs e)
        {
            base.BeforeFlexSelect(e);
            if (StringUtils.EqualsIgnoreCase(e.FieldKey, "FAuxPropId"))
            {
                var enties = View.Model.DataObject["Entity"] as DynamicObjectCollection;
                lastAuxpropId = enties[e.Row].GetDynamicValue<long>("AuxPropId_Id");
            }
        }

        /// <summary>
        /// Only a Modify result on FAuxPropId relinks the BOM; other results leave it unchanged.
        /// </summary>
        public override void AfterShowFlexForm(AfterShowFlexFormEventArgs e)
        {
            base.AfterShowFlexForm(e);
            if (e.Result == AfterShowFlexFormEventArgs.FormResult.Modify &&
                StringUtils.EqualsIgnoreCase(e.FlexField.Key, "FAuxPropId"))
            {
                AuxpropDataChanged(e.Row);
            }
        }

        /// <summary>
        /// 主产品辅助属性修改，BOM联动修改
        /// </summary>
        /// <param name="row"></param>
        private void AuxpropDataChanged(int row)
        {
            var enties = View.Model.DataObject["Entity"] as DynamicObjectCollection;
            long auxpropId = enties[row].GetDynamicValue<long>("AuxPropId_Id");
            var changeType = enties[row].GetDynamicValue<string>("ChangeType");
            // No relink when the id equals the one recorded in BeforeFlexSelect, or when the row
            // has change type 3.
            if (auxpropId == lastAuxpropId)
            {
                return;
            }
            if (StringUtils.EqualsIgnoreCase(changeType, "3"))
            {
                //变更类型为3的行不联动
                return;
            }
            // Clears the BOM, reads it back, then sets the default BOM for the material and new
            // aux property only if it differs from the value read.
            this.View.Model.SetValue("FBomId", 0, row);
            long bomId = MFGBillUtil.GetValue<long>(this.View.Model, "FBomId", row);
            long materialId = MFGBillUtil.GetValue<long>(this.View.Model, "FMaterialId", row);
            long prdOrgId = MFGBillUtil.GetValue<long>(this.Model, "FPrdOrgId", -1, 0);
            long[] materialInfo = MaterialServiceHelper.GetMaterialMasterAndUserOrgId(this.Context, materialId);
            DynamicObject auxpropIdObj = enties[row]["AuxPropId"] as DynamicObject;
            long id = BOGaldeRoHelper.GetDefaultBomKey(this.View.Context, materialInfo[0], prdOrgId, auxpropIdObj, Enu_BOMUse.Master);
            if (id != bomId)
            {
                this.View.Model.SetValue("FBomId", id, row);
            }

            // The applied id becomes the new baseline for the next comparison.
            lastAuxpropId = auxpropId;
        }

        /// <summary>
        /// 主产品字段同步到同组的联副产品
        /// </summary>
        /// <param name="e"></param>
        private void SynMasterFieldToLC(DataChangedEventArgs e)
        {
            int rowindex = e.Row;
            // The group defaults to the main-product value when unset. The edited field's value is
            // read once and copied unchanged.
            int groupid = MFGBillUtil.GetValue<int>(this.View.Model, "FGroup", rowindex, (int)Enu_MO_PrdType.MainPrdType, "FEntity");
            int _count = this.Model.GetEntryRowCount("FEntity");
            string fieldname = e.Field.Key;
            object _fieldvalue = MFGBillUtil.GetValue<object>(this.View.Model, fieldname, rowindex);
            long _moid = MFGBillUtil.GetValue<long>(this.View.Model, "FMoId", rowindex);

            for (int i = 0; i < _count; i++)
            {
                Enu_MO_PrdType producttype = (Enu_MO_PrdType)MFGBillUtil.GetValue<int>(this.View.Model, "FProductType", i);
                Enu_MOCHType ChangeType = (Enu_MOCHType)MFGBillUtil.GetValue<int>(this.View.Model, "FChangeType", i);
                long moid = MFGBillUtil.GetValue<long>(this.View.Model, "FMoId", i);
                // Targets rows of the same group and the same order that are not main product and
                // have change type Changed, skipping the edited row. Example: main row 0 of order
                // 900, group 1, gets a new FPlanStartDate; a by-product row of order 900, group 1,
                // marked Changed receives the same date.
                if (MFGBillUtil.GetValue<int>(this.View.Model, "FGroup", i) == groupid && producttype != Enu_MO_PrdType.MainPrdType && ChangeType == Enu_MOCHType.Changed && _moid == moid)
                {
                    if (i != rowindex)
                    {
                        this.View.Model.SetValue(fieldname, _fieldvalue, i);

                        if (StringUtils.EqualsIgnoreCase(fieldname, "FMTONO"))
                        {
                            // A copied MTO number is cleared again on rows whose own material has
                            // plan mode 0 or no strategy.
                            this.SynMtoToLCByLCPlanMode(i);
                        }
                    }
                }
            }
        }

        /// <summary>
        /// 按联副产品的计划模式清空计划跟踪号
        /// </summary>
        /// <param name="rowindex"></param>
        private void SynMtoToLCByLCPlanMode(int rowindex)
        {
            long materialid = MFGBillUtil.GetValue<long>(this.View.Model, "FMaterialId", rowindex);
            DynamicObject stragegy = PlanForecastServiceHelper.GetMaterialPlanStratgy(this.Context, materialid);
            DynamicObject entry = this.View.Model.GetEntityDataObject(this.View.BusinessInfo.GetEntryEntity("FEntity"), rowindex);
            if (stragegy != null)
            {
                // A null plan mode counts as 0. Unlike SetFieldLock, this only clears the value
                // and does not lock the field.
                string planMode = stragegy["FPLANMODE"] == null ? "0" : stragegy["FPLANMODE"].ToString();
                if (planMode == "0")
                {
                    MFGBillUtil.SetValue(this.View, "FMTONO", entry, "");
                }
            }
            else
            {
                MFGBillUtil.SetValue(this.View, "FMTONO", entry, "");
            }
        }

        /// <summary>
        /// 用于源单替换（勾选）
        /// </summary>
        private void SetIsogenyRow()
        {
            // Runs before the platform delete. It records each selected row that is not AddNew and
            // has a positive order entry id and sequence, keyed by entry id; for a repeated id,
            // the first sequence is kept.
            EntryGrid entryMore = this.View.GetControl<EntryGrid>("FEntity");
            int[] selects = entryMore.GetSelectedRows();
            foreach (var item in selects)
            {
                int changetype = MFGBillUtil.GetValue<int>(this.View.Model, "FChangeType", item, 0, "FEntity");
                if (changetype != (int)Enu_MOCHType.AddNew)
                {
                    long moEntryId = MFGBillUtil.GetValue<long>(this.View.Model, "FMoEntryId", item, 0L, "FEntity");
                    int moEntrySeq = MFGBillUtil.GetValue<int>(this.View.Model, "FMoEntrySeq", item, 0, "FEntity");
                    if (moEntryId > 0 && moEntrySeq > 0)
                    { 
                        if (!moIsogeny.ContainsKey(moEntryId))
                        {
                            moIsogeny.Add(moEntryId, moEntrySeq);
                        }
                    }
                }
            }
        }

        /// <summary>
        /// 用于源单替换（勾选）
        /// </summary>
        private void DelIsogenyRow()
        {
            // Runs after the delete. It removes every remaining row with a recorded entry id and
            // the same sequence, from the last row down so indexes stay valid, then clears the
            // map. Example: deleting a row for entry 7001, sequence 2, also removes the other rows
            // for 7001 with sequence 2.
            if (moIsogeny.Count() == 0)
            {
                return;
            }

            int rowCount = this.View.Model.GetEntryRowCount("FEntity");
            for (var row = rowCount - 1; row >= 0; row--)
            {
                long moEntryId = MFGBillUtil.GetValue<long>(this.View.Model, "FMoEntryId", row, 0L, "FEntity");
                int moEntrySeq = MFGBillUtil.GetValue<int>(this.View.Model, "FMoEntrySeq", row, 0, "FEntity");
                if (moIsogeny.ContainsKey(moEntryId) && moIsogeny[moEntryId] == moEntrySeq)
                {
                    this.View.Model.DeleteEntryRow("FEntity", row);
                }
            }

            moIsogeny.Clear();
        }

        /// <summary>
        /// 单据体工具条操作后事件
        /// </summary>
        /// <param name="e"></param>
        public override void AfterEntryBarItemClick(AfterBarItemClickEventArgs e)
        {
            base.AfterEntryBarItemClick(e);
            string barItemKey = e.BarItemKey;
            // tbDeleteEntry pairs with EntryBarItemClick: selected rows are recorded before the
            // platform delete, and their matching rows are removed here after it.
            switch (barItemKey)
            {
                case "tbDeleteEntry":
                    this.DelIsogenyRow();
                    break;
                case "tbForceClose":
                    this.ForceClose();
                    break;

            }
        }

        /// <summary>
        /// 单据体工具条相关的动作之前
        /// </summary>
        public override void EntryBarItemClick(BarItemClickEventArgs e)
        {
            base.EntryBarItemClick(e);
            
            switch (e.BarItemKey)
            {
                // Adding a change row requires a header production org.
                case "tbChange":
                    e.Cancel = !this.ValidatePrdOrg();
                    break;
                case "tbDeleteEntry":
                    this.SetIsogenyRow();
                    break;
            }
        }

        /// <summary>
        /// Acts on the last entry row: sets its change type to 4 and locks all fields except FMoNo.
        /// Picking an order on that row then uses the type 4 filter and the full row fill in
        /// ShowMoListForm.
        /// </summary>
        private void ForceClose()
        {
            int count = this.Model.GetEntryRowCount("FEntity");
            this.View.Model.GetEntityDataObject(
                this.View.BusinessInfo.GetEntryEntity("FEntity"),
                count - 1);
            this.View.Model.SetValue("FChangeType", '4', count - 1);
            MFGBillUtil.LockEntityRow(
                this.View,
                count - 1,
                "FEntity",
                new List<string> { "FMoNo" });
        }
        
        /// <summary>
        /// 工具条按钮点击事件
        /// </summary>
        /// <param name="e"></param>
        public override void BarItemClick(BarItemClickEventArgs e)
        {
            base.BarItemClick(e);

            // Pulling from orders requires a production org first.
            switch (e.BarItemKey)
            {
                case "tbPull":
                case "tbSplitPull":
                    if (!this.ValidatePrdOrg())
                    {
                        e.Cancel = true;
                    }
                    
                    break;
            }
        }

        /// <summary>
        /// 获取委外的生产订单单据类型
        /// </summary>
        /// <returns></returns>
        private List<string> GetCanUseMoType()
        {
            // Lists the PRD_MO bill types, then loads each one's MoBillTypeParaSetting and keeps
            // those whose IsEntrust value converts to the string True.
            QueryBuilderParemeter _billType = new QueryBuilderParemeter
            {
                FormId = "BOS_BillType",
                SelectItems = SelectorItemInfo.CreateItems("FBILLTYPEID"),
                FilterClauseWihtKey = "FBILLFORMID='PRD_MO'"
            };

            var billTypeRows = MFGServiceHelper.GetDynamicObjectCollection(
                this.Context,
                _billType, null);
            List<string> _billTypeList = new List<string>();
            foreach (DynamicObject obj in billTypeRows)
            {
                var billType = obj.GetDynamicObjectItemValue<string>("FBILLTYPEID");
                DynamicObject para = BusinessDataServiceHelper.LoadBillTypePara(this.Context, "MoBillTypeParaSetting", billType);
                if (((object)para["IsEntrust"]).ToString().Equals("True"))
                {
                    _billTypeList.Add(billType);
                }
            }

            return _billTypeList;
        }


        /// <summary>
        /// 生产订单类型
        /// </summary>
        /// <param name="moId"></param>
        /// <returns></returns>
        private string GetMoBillType(long moId)
        {
            // Looks up the order by a parameterised id and returns the FBillType of the first row,
            // or an empty string when no order is found.
            QueryBuilderParemeter _billType = new QueryBuilderParemeter
            {
                FormId = "PRD_MO",
                SelectItems = SelectorItemInfo.CreateItems("FBillType"),
                FilterClauseWihtKey = "FID=@moid"
            };

            List<SqlParam> sqlParams = new List<SqlParam>
            {
                new SqlParam("@moid", KDDbType.Int64, moId)
            };
            var rows = MFGServiceHelper.GetDynamicObjectCollection(
                this.Context,
                _billType, sqlParams);
            if (!ListUtils.IsEmpty(rows))
            {
                return rows[0]["FBillType"].ToString();
            }

            return string.Empty;
        }

        /// <summary>
        /// 匹配生产订单
        /// </summary>
        /// <param name="targetMoNo">生产订单编码</param>
        private void GetSuitMo(string targetMoNo)
        {
            // An empty number clears any previous match in suitMoInfo.
            if (targetMoNo == string.Empty)
            {
                this.suitMoInfo = null;
                return;
            }

            // Matches on the bill number, passed as a parameter, among orders of the header org
            // with the status flags shown; the org id is formatted into the filter text.
            QueryBuilderParemeter param = new QueryBuilderParemeter
            {
                FormId = "PRD_MO",
                SelectItems = SelectorItemInfo.CreateItems("FBillNo", "FID AS FID", "FMTONO", "FReqType", "FPriority", "FMaterialId", "FInStockOwnerId"),
                FilterClauseWihtKey = string.Format(
                    " FDocumentStatus='{0}' AND FCancelStatus!='{1}' AND FIsSuspend!='1' AND FPrdOrgId={2} AND {3}=@moNo ",
                    'C',
                    'B',
                    Convert.ToString(MFGBillUtil.GetValue<long>(this.Model, "FPrdOrgId", 0, 0)),
                    "FBillNo")
            };
            List<SqlParam> sqlParams = new List<SqlParam>
            {
                new SqlParam("@moNo", KDDbType.String, targetMoNo)
            };
            this.suitMoInfo = MFGServiceHelper.GetDynamicObjectCollection(
                this.Context,
                param, sqlParams);
        }

        /// <summary>
        /// 设置匹配的生产订单
        /// </summary>
        /// <param name="e">DataChangedEventArgs</param>
        private void SetSuitMo(Kingdee.BOS.Core.DynamicForm.PlugIn.Args.DataChangedEventArgs e)
        {
            // Writes nothing when BeforeUpdateValue found no match. Otherwise the first match
            // fills the row's order number and id, source fields (with source type fixed to
            // PRD_MO) and in-stock owner.
            if (this.suitMoInfo is null || this.suitMoInfo.Count() == 0)
            {
                return;
            }

            this.View.Model.SetValue(
                "FMoNo",
                Convert.ToString(this.suitMoInfo.FirstOrDefault()["FBillNo"]),
                e.Row);
            this.View.Model.SetValue(
                "FMoId",
                Convert.ToString(this.suitMoInfo.FirstOrDefault()["FID"]),
                e.Row);
            this.View.Model.SetValue(
                "FSrcBillType",
                "PRD_MO",
                e.Row);
            this.View.Model.SetValue(
                "FSrcBillNo",
                Convert.ToString(this.suitMoInfo.FirstOrDefault()["FBillNo"]),
                e.Row);
            this.View.Model.SetValue(
                "FSrcBillId",
                Convert.ToString(this.suitMoInfo.FirstOrDefault()["FID"]),
                e.Row);
            this.View.Model.SetValue(
                "FInStockOwnerId",
                Convert.ToString(this.suitMoInfo.FirstOrDefault()["FInStockOwnerId"]),
                e.Row);
        }

        /// <summary>
        /// 生产订单单据来源
        /// </summary>
        /// <param name="moEntryId"></param>
        private DynamicObjectCollection GetMoSrcBillType(long moEntryId)
        {
            // Queries the order source bill type by entry id. The id is a long, so the
            // concatenated filter holds a plain number.
            QueryBuilderParemeter param = new QueryBuilderParemeter
            {
                FormId = "PRD_MO",
                SelectItems = SelectorItemInfo.CreateItems("FSrcBillType"),
                FilterClauseWihtKey = "FEntryID = " + moEntryId
            };
            var rows = MFGServiceHelper.GetDynamicObjectCollection(
                this.Context,
                param, null);
            return rows;
        }

        /// <summary>
        /// 物料对应的默认Bom缓存
        /// </summary>
        private Dictionary<long, long> _cacheDefaultBom = new Dictionary<long, long>();

        /// <summary>
        /// 生产组织对应的计划完工日期计算排除字段
        /// </summary>
        private Dictionary<long, List<string>> orgExcludeFieldOnPlanFinishDate =
            new Dictionary<long, List<string>>();
    }
}

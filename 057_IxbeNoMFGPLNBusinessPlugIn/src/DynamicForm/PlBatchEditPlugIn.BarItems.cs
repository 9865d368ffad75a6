/*
 * Sets up the batch editor for plan-order rows. On initialization it registers dependency rules on
 * the FBatchEntity entry, so that edits to material, organizations, release type, dates,
 * quantities and BOM cascade into dependent fields. It also caches bill-type lists and maps
 * toolbar keys to batch actions. OperationNumber is state shared between the handlers:
 * initialization clears it, BeforeDoOperation records each operation, and several rules read it to
 * skip their defaulting while rows are being copied with "CopyEntryRow". The unitIdChanged flag is
 * read and cleared by the SugQty-to-FirmQty rule. Bar clicks send tbDSQuery to a report, and an
 * entry-bar TBCOPY redraws the grid.
 */
using System;
using System.Linq;
using Kingdee.BOS.Core.DependencyRules;
using Kingdee.BOS.Core.DynamicForm.PlugIn.Args;
using Kingdee.BOS.Orm.DataEntity;
using Kingdee.BOS.Util;
using Kingdee.BOS.ServiceHelper;
using IxbeNo.MFG.BusinessCommon.BillPlugIn.Common;
using IxbeNo.MFG.Common.BusinessEntity.PLN;
using Kingdee.BOS.Core.Metadata.FieldElement;
using IxbeNo.MFG.ServiceHelper.PLN;

namespace IxbeNo.MFG.PLN.Business.PlugIn.DynamicForm
{
    public partial class PlBatchEditPlugIn : AbstractBatchEditPlugin
    {
        /// <summary>
        /// 初始化
        /// </summary>
        /// <param name="e"></param>
        public override void OnInitialize(InitializeEventArgs e)
        {
            // Base initialization runs before this class adds its own rules and operation entries.
            base.OnInitialize(e);
          
            GetNotNeedUpdateField();

            // Starting from an empty string rather than null lets the
            // OperationNumber.Equals("CopyEntryRow") checks in the rules below run before any
            // operation, and they do not match.
            this.OperationNumber = string.Empty;
            // Each rule names the entry, the event kind and a handler that receives the row as a
            // DynamicObject; the trailing array lists the field keys whose changes trigger it.
            // Here the supply organization is defaulted when release type or material changes.
            this.View.RuleContainer.AddPluginRule("FBatchEntity", RaiseEventType.WhenFieldValueChanged, new Action<DynamicObject, object>(this.SetSupplyOrgDefault), new string[]{
                "FReleaseType",
                "FMaterialId"
            });
           
            // Most rules below use RaiseEventType.AfterLoad. They are chained: a handler that
            // writes a field listed as a trigger in another rule sets that rule off for the same
            // row.
            this.View.RuleContainer.AddPluginRule("FBatchEntity", RaiseEventType.AfterLoad, new Action<DynamicObject, object>(this.SetSupplyMaterialId), new string[]{
                "FSupplyOrgId",
                "FMaterialId"
            });
          
            this.View.RuleContainer.AddPluginRule("FBatchEntity", RaiseEventType.WhenFieldValueChanged, new Action<DynamicObject, object>(this.SetDemandOrgDefault), new string[]{
                "FDemandOrgId"
            });
          
            this.View.RuleContainer.AddPluginRule("FBatchEntity", RaiseEventType.AfterLoad, new Action<DynamicObject, object>(this.SetUnitByMaterial), new string[]{
                "FMaterialId"
            });
           
            // Registered for WhenAddRow, so new rows also get their release-type choices built
            // from the supply organization.
            this.View.RuleContainer.AddPluginRule("FBatchEntity", RaiseEventType.WhenAddRow, new Action<DynamicObject, object>(this.SetReleaseTypeItems), new string[]{
                "FSupplyOrgId"
            });
            
            this.View.RuleContainer.AddPluginRule("FBatchEntity", RaiseEventType.AfterLoad, new Action<DynamicObject, object>(this.SetOwnerBySupplyOrg), new string[]{
                "FSupplyOrgId"
            });
        
            this.View.RuleContainer.AddPluginRule("FBatchEntity", RaiseEventType.AfterLoad, new Action<DynamicObject, object>(this.SetProductLine), new string[]{
                "FMaterialId"
            });
           
            // Fires when any one of the three organization or material keys changes.
            this.View.RuleContainer.AddPluginRule("FBatchEntity", RaiseEventType.AfterLoad, new Action<DynamicObject, object>(this.SetInStockOrgIdDefault), new string[]
            {
                "FSupplyOrgId",
                "FDemandOrgId",
                "FSupplyMaterialId"
            });
     
            // Release type, supply material and BOM form a chain. A change in either of the first
            // two can reset FBomId, and a new FBomId then fires BomIdChange and the yield-rate
            // rule further down.
            this.View.RuleContainer.AddPluginRule("FBatchEntity", RaiseEventType.AfterLoad, new Action<DynamicObject, object>(this.SetBomIdByReleaseType), new string[]{
                "FReleaseType"
            });
           
            this.View.RuleContainer.AddPluginRule("FBatchEntity", RaiseEventType.AfterLoad, new Action<DynamicObject, object>(this.SetBomIdDefault), new string[]{
                "FSupplyMaterialId"
            });
  
            this.View.RuleContainer.AddPluginRule("FBatchEntity", RaiseEventType.AfterLoad, new Action<DynamicObject,object>(this.BomIdChange), new string[]{
                "FBomId"
            });
            // The event flags are combined with a bitwise OR, so LockMtoNoHead runs on value
            // change, on row add and before a value update of FMaterialId.
            this.View.RuleContainer.AddPluginRule("FBatchEntity", RaiseEventType.WhenFieldValueChanged | RaiseEventType.WhenAddRow | RaiseEventType.BeforeUpdateValue, new Action<DynamicObject, object>(this.LockMtoNoHead), new string[]{
                "FMaterialId"
            });
            // The same trigger fields are registered again in the next rule. This rule calls
            // SinglePlanFinishDatePredicate with false and that one with true, so the predicate's
            // result for each row decides which of the two handlers runs.
            this.View.RuleContainer.AddPluginRule("FBatchEntity", RaiseEventType.AfterLoad, new Action<DynamicObject, object>(this.PlanStartDateChange), o => this.SinglePlanFinishDatePredicate(o, false), new string[]{
                "FPlanStartDate",
                "FMaterialId"
            });
            this.View.RuleContainer.AddPluginRule("FBatchEntity", RaiseEventType.AfterLoad, new Action<DynamicObject, object>(this.SingleOrgPlanStartDateChange), o => this.SinglePlanFinishDatePredicate(o, true), new string[]{
                "FPlanStartDate",
                "FMaterialId",
                "FPrdDeptId"
            });
            // Firm start date handling is driven by its own date plus supply organization, supply
            // material and production department.
            this.View.RuleContainer.AddPluginRule("FBatchEntity", RaiseEventType.AfterLoad, new Action<DynamicObject,object>(this.FirmStartDateChange), new string[]{
                "FFirmStartDate",
                "FSupplyOrgId",
                "FSupplyMaterialId",
                "FPrdDeptId"
            });
            // Same predicate pairing as for the plan start date: the suggested base quantity feeds
            // either the multi-organization or the single-organization date handler.
            this.View.RuleContainer.AddPluginRule("FBatchEntity", RaiseEventType.AfterLoad, new Action<DynamicObject, object>(this.PlanStartDateQtyChange), o => this.SinglePlanFinishDatePredicate(o, false), new string[]{
                "FBaseSugQty"
            });
            this.View.RuleContainer.AddPluginRule("FBatchEntity", RaiseEventType.AfterLoad, new Action<DynamicObject, object>(this.SingleOrgPlanStartDateQtyChange), o => this.SinglePlanFinishDatePredicate(o, true), new string[]{
                "FBaseSugQty"
            });
            this.View.RuleContainer.AddPluginRule("FBatchEntity", RaiseEventType.AfterLoad, new Action<DynamicObject, object>(this.FirmStartDateQtyChange), new string[]{
                "FBaseFirmQty"
            });
            // Each QtyUnitConvert call passes the row property to read (a name without the F
            // prefix) and the field key to write (with the F prefix). Here FirmQty feeds
            // FBaseFirmQty, whose change in turn fires FirmStartDateQtyChange above.
            this.View.RuleContainer.AddPluginRule("FBatchEntity", RaiseEventType.AfterLoad, new Action<DynamicObject, object>(delegate(DynamicObject dynamicObject, object @dynamic)
            {
                this.QtyUnitConvert(dynamicObject, "FirmQty", "FBaseFirmQty");
            }), new string[]{
                "FFirmQty"
            });
            // When this conversion writes FBaseSugQty, the two predicate-guarded quantity rules
            // above fire next.
            this.View.RuleContainer.AddPluginRule("FBatchEntity", RaiseEventType.AfterLoad, new Action<DynamicObject, object>(delegate(DynamicObject dynamicObject, object @dynamic)
            {
                this.QtyUnitConvert(dynamicObject, "SugQty", "FBaseSugQty");
            }), new string[]{
                "FSugQty"
            });
            this.View.RuleContainer.AddPluginRule("FBatchEntity", RaiseEventType.AfterLoad, new Action<DynamicObject, object>(delegate(DynamicObject dynamicObject, object @dynamic)
            {
                this.QtyUnitConvert(dynamicObject, "OrderQty", "FBaseOrderQty");
            }), new string[]{
                "FOrderQty"
            });
            this.View.RuleContainer.AddPluginRule("FBatchEntity", RaiseEventType.AfterLoad, new Action<DynamicObject, object>(delegate(DynamicObject dynamicObject, object @dynamic)
            {
                this.QtyUnitConvert(dynamicObject, "DemandQty", "FBaseDemandQty");
            }), new string[]{
                "FDemandQty"
            });
            // SupplyOrgId_Id of 0 means no supply organization; Convert.ToInt64 also turns a null
            // id into 0, so such rows keep their firm quantity.
            this.View.RuleContainer.AddPluginRule("FBatchEntity", RaiseEventType.AfterLoad, new Action<DynamicObject, object>(delegate(DynamicObject dynamicObject, object @dynamic)
            {
                long num = Convert.ToInt64(dynamicObject["SupplyOrgId_Id"]);
                // For example, with unitIdChanged true the copy of SugQty into FirmQty is skipped
                // once; the flag is then cleared, so the next SugQty change copies again.
                if (num != 0L && !this.unitIdChanged)
                {
                    Field firmQtyField = this.MyBusinessInfo.GetField("FFirmQty");
                    // Writing FFirmQty fires the FirmQty unit conversion rule above.
                    this.View.Model.SetValue(firmQtyField, dynamicObject, dynamicObject["SugQty"]);
                }
                // Cleared whether or not the copy ran, so the flag suppresses only a single copy.
                this.unitIdChanged = false;
            }), new string[]{
                "FSugQty"
            });
            this.View.RuleContainer.AddPluginRule("FBatchEntity", RaiseEventType.AfterLoad, new Action<DynamicObject, object>(delegate(DynamicObject dynamicObject, object @dynamic)
            {
                // Rows produced by CopyEntryRow keep their copied firm dates instead of having
                // them overwritten from the plan dates.
                if (this.OperationNumber.Equals("CopyEntryRow"))
                {
                    return;
                }
                object planStartDate = dynamicObject["PlanStartDate"];
                // Convert.ToString of null gives an empty string, so an empty plan start date
                // leaves the firm start date unchanged.
                if (!string.IsNullOrWhiteSpace(Convert.ToString(planStartDate)))
                {
                    Field firmStartDateField = this.MyBusinessInfo.GetField("FFirmStartDate");
                    // Writing FFirmStartDate fires FirmStartDateChange and ResetPlBomDemandDate,
                    // which are registered on that key.
                    this.View.Model.SetValue(firmStartDateField, dynamicObject, planStartDate);
                }
            }), new string[]{
                "FPlanStartDate"
            });
            this.View.RuleContainer.AddPluginRule("FBatchEntity", RaiseEventType.AfterLoad, new Action<DynamicObject, object>(delegate(DynamicObject dynamicObject, object @dynamic)
            {
                if (this.OperationNumber.Equals("CopyEntryRow"))
                {
                    return;
                }
                object planFinishDate = dynamicObject["PlanFinishDate"];
                // Same rule as for the start date: an empty plan finish date leaves the firm
                // finish date as it is.
                if (!string.IsNullOrWhiteSpace(Convert.ToString(planFinishDate)))
                {
                    Field firmFinishDateField = this.MyBusinessInfo.GetField("FFirmFinishDate");
                    this.View.Model.SetValue(firmFinishDateField, dynamicObject, planFinishDate);
                }
            }), new string[]{
                "FPlanFinishDate"
            });
            this.View.RuleContainer.AddPluginRule("FBatchEntity", RaiseEventType.AfterLoad, new Action<DynamicObject, object>(delegate(DynamicObject dynamicObject, object @dynamic)
            {
                Field clearedMaterialField = this.MyBusinessInfo.GetField("FMaterialId");
                // Changing the bill type or demand organization clears the material. That clearing
                // fires every rule keyed on FMaterialId, so dependent values are redone for the
                // new context.
                this.View.Model.SetValue(clearedMaterialField, dynamicObject, "");
            }), new string[]{
                "FBillTypeID",
                "FDemandOrgId"
            });
            this.View.RuleContainer.AddPluginRule("FBatchEntity", RaiseEventType.AfterLoad, new Action<DynamicObject, object>(delegate(DynamicObject dynamicObject, object @dynamic)
            {
                int num = Convert.ToInt32(dynamicObject["ReleaseStatus"]);
                // Only status values 0, 1 and 2 are copied into FBeforeClose; any other status
                // leaves that field unchanged.
                if (num == 0 || num == 1 || num == 2)
                {
                    Field beforeCloseField = this.MyBusinessInfo.GetField("FBeforeClose");
                    this.View.Model.SetValue(beforeCloseField, dynamicObject, num);
                }
            }), new string[]{
                "FReleaseStatus"
            });
            this.View.RuleContainer.AddPluginRule("FBatchEntity", RaiseEventType.AfterLoad, new Action<DynamicObject, object>(delegate(DynamicObject dynamicObject, object @dynamic)
            {
                if (this.OperationNumber.Equals("CopyEntryRow"))
                {
                    return;
                }
                string releaseType = dynamicObject["ReleaseType"].ToString();
                Field supplierField = this.MyBusinessInfo.GetField("FSupplierId");
                // A supplier is defaulted only for release type "2" or "3" and when a supply
                // material is set; every other case falls through and clears FSupplierId.
                if ((releaseType == "3" || releaseType == "2") && dynamicObject["SupplyMaterialId"] != null && !string.IsNullOrWhiteSpace(dynamicObject["SupplyMaterialId"].ToString()))
                {
                    // The cast to PlanOrderBillView gives typed access to the supply material's
                    // purchase list.
                    PlanOrderBillView planOrderBillView = (PlanOrderBillView)dynamicObject;
                    PlanOrderBillView.MaterialPurchase materialPurchase = planOrderBillView.SupplyMaterialId.MaterialPurchaseList.FirstOrDefault<PlanOrderBillView.MaterialPurchase>();
                    // With an empty purchase list the method returns without writing, so the
                    // current supplier stays rather than being cleared.
                    if (materialPurchase != null)
                    {
                        this.View.Model.SetValue(supplierField, dynamicObject, materialPurchase.DefaultVendor_Id);
                    }
                    return;
                }
                this.View.Model.SetValue(supplierField, dynamicObject, "");
            }), new string[]{
                "FSupplyMaterialId",
                "FReleaseType"
            });
            this.View.RuleContainer.AddPluginRule("FBatchEntity", RaiseEventType.AfterLoad, new Action<DynamicObject, object>(delegate(DynamicObject dynamicObject, object @dynamic)
            {
                Field yieldRateField = this.MyBusinessInfo.GetField("FYieldRate");
                // With no BOM the yield rate is set to 100; otherwise it is taken from the BOM's
                // YIELDRATE.
                if (dynamicObject["BomId"] != null && !string.IsNullOrWhiteSpace(dynamicObject["BomId"].ToString()))
                {
                    PlanOrderBillView planOrderBillView = (PlanOrderBillView)dynamicObject;
                    object yieldRate = planOrderBillView.BomId.YIELDRATE;
                    this.View.Model.SetValue(yieldRateField, dynamicObject, yieldRate);
                    return;
                }
                this.View.Model.SetValue(yieldRateField, dynamicObject, 100);
            }), new string[]{
                "FBomId"
            });
            this.View.RuleContainer.AddPluginRule("FBatchEntity", RaiseEventType.AfterLoad, new Action<DynamicObject,object>(delegate(DynamicObject dynamicObject, object @dynamic)
            {
                DynamicObject rowMaterial = dynamicObject["MaterialId"] as DynamicObject;
                RelatedFlexGroupField fieldByKey = MyBusinessInfo.GetField("FAuxPropId") as RelatedFlexGroupField;
                // Without a material only the auxiliary-property field state is refreshed, and the
                // release type's enabled state is left as it was.
                if (rowMaterial == null)
                {
                    this.SetFlexFieldEnable(fieldByKey, dynamicObject);
                }
                else
                {
                    var materialBase = rowMaterial["MaterialBase"] as DynamicObjectCollection;
                    DynamicObject firstMaterialBase = materialBase.FirstOrDefault<DynamicObject>();
                    Convert.ToInt64(rowMaterial["id"].ToString());
                    this.SetFlexFieldEnable(fieldByKey, dynamicObject);
                    // Only the first MaterialBase entry is checked. An ErpClsID of 1 forces
                    // release type 3 and locks the field; any other value, or no entry, unlocks
                    // it.
                    bool isErpClsOne = firstMaterialBase != null && Convert.ToInt16(firstMaterialBase["ErpClsID"]) == 1;
                    if (isErpClsOne)
                    {
                        Field fieldByKey2 = this.MyBusinessInfo.GetField("FReleaseType");
                        // Setting release type 3 fires the rules keyed on FReleaseType, such as
                        // BOM, supplier and default release bill type.
                        this.View.Model.SetValue(fieldByKey2, dynamicObject, 3);
                        this.View.StyleManager.SetEnabled("FReleaseType", dynamicObject, "FMaterialBatchEntity", false);
                        
                    }
                    else
                    {
                        this.View.StyleManager.SetEnabled("FReleaseType", dynamicObject, "FMaterialBatchEntity", true);
                        
                    }
                }
            }), new string[]{
                "FMaterialId"
            });
            // The entity key is looked up from the bill status field rather than written out.
            // LockDemandOrg runs on new rows and when the status or FDataSource changes.
            string fieldKey = base.MyBusinessInfo.GetField(this.BillStatusFieldKey).EntityKey;
            this.View.RuleContainer.AddPluginRule(fieldKey, RaiseEventType.WhenFieldValueChanged | RaiseEventType.WhenAddRow, new Action<DynamicObject, object>(this.LockDemandOrg), new string[]{
                 this.BillStatusFieldKey,
                "FDataSource"
            });
            // Component demand dates are reset when the firm start date or production department
            // changes.
            this.View.RuleContainer.AddPluginRule("FBatchEntity", RaiseEventType.AfterLoad, new Action<DynamicObject, object>(this.ResetPlBomDemandDate), new string[]{
                "FFirmStartDate",
                "FPrdDeptId"
            });
            // Component quantities are reset when the firm base quantity or supply organization
            // changes.
            this.View.RuleContainer.AddPluginRule("FBatchEntity", RaiseEventType.AfterLoad, new Action<DynamicObject, object>(this.ResetPlBomQty), new string[]{
                "FBaseFirmQty",
                "FSupplyOrgId"
            });
          
            this.View.RuleContainer.AddPluginRule("FBatchEntity", RaiseEventType.AfterLoad, new Action<DynamicObject, object>(this.SetDefaultReleaseBillType), new string[]{
                "FReleaseType",
                "FMaterialId"
            });
            this.View.RuleContainer.AddPluginRule("FBatchEntity", RaiseEventType.AfterLoad, new Action<DynamicObject, object>(this.SetProductDept), new string[]{
                "FMaterialId"
            });

            // The production-order and subcontract bill types and the default purchase-requisition
            // bill type are fetched once per form initialization and kept on the instance, not
            // looked up for each row.
            this.prdBillTypes = BusinessDataServiceHelper.GetBillTypeInfos(base.Context, "PRD_MO", "ProductType", "1", "MoBillTypeParaSetting");
            this.subBillTypes = BusinessDataServiceHelper.GetBillTypeInfos(base.Context, "SUB_SUBREQORDER", "SubType", "1", "SubReqOrderParamSetting");
            this.purBillType = PlanOrderServiceHelper.GetDefaultReleaseBillType(base.Context, "PUR_Requisition");
            // Each toolbar key is mapped to the batch action it runs. tblMrpReserveQuery is
            // wrapped in a lambda instead of a direct method group.
            base.AddOprationToDic("tbFilter", new Action(this.Filter));
            base.AddOprationToDic("tbBatchBillRelease", new Action(this.BillRelease));
            base.AddOprationToDic("tbBatchBillClose", new Action(this.BillClose));
            base.AddOprationToDic("tbBatchBillUnClose", new Action(this.BillUnClose));
            base.AddOprationToDic("tbBatchBillMerge", new Action(this.BillMerge));
            base.AddOprationToDic("tbBatchBillSplit", new Action(this.BillSplit));
            base.AddOprationToDic("tbAlterOrg", new Action(this.SupplyOrgChange));
            base.AddOprationToDic("tbBatchDemandConfirm", new Action(this.BillDemandConfirm));
            base.AddOprationToDic("tbBatchSupplyConfirm", new Action(this.BillSupplyConfirm));
            base.AddOprationToDic("tbBatchReDemandConfirm", new Action(this.BillReDemandConfirm));
            base.AddOprationToDic("tbBatchReSupplyConfirm", new Action(this.BillReSupplyConfirm));
            base.AddOprationToDic("tbReserveSearch", new Action(this.ReserveSearch));
            base.AddOprationToDic("tblMrpReserveQuery", delegate ()
            {
                this.ShowMrpReserveLinkQuery();
            });
           
            // Runs last, after every operation entry has been added.
            BulidBarKeyMap();

        }
        /// <summary>
        /// 操作之前
        /// </summary>
        /// <param name="e"></param>
        public override void BeforeDoOperation(BeforeDoOperationEventArgs e)
        {
            // The base handler runs first; a failed permission check then cancels the operation.
            base.BeforeDoOperation(e);
            if(!VaildateOperationPermission(e.Operation.FormOperation.Operation))
            {
                 e.Cancel = true;
            }
            // Recorded even when the operation was just cancelled, so the rules that compare
            // against "CopyEntryRow" see the latest attempted operation.
            this.OperationNumber = e.Operation.FormOperation.Operation;
        }
        /// <summary>
        /// 点击菜单按钮后
        /// </summary>
        /// <param name="e"></param>
        public override void AfterBarItemClick(AfterBarItemClickEventArgs e)
        {
            // The key is compared without regard to case. tbDSQuery is handled entirely here and
            // returns before the base handler runs.
            if (StringUtils.EqualsIgnoreCase(e.BarItemKey, "tbDSQuery"))
            {
                //物料需求备查
                this.ShowMtrlDSDetailRpt();
                return;
            }
            base.AfterBarItemClick(e);
        }
        /// <summary>
        /// 下拉菜单点击后
        /// </summary>
        /// <param name="e"></param>
        public override void EntryBarItemClick(BarItemClickEventArgs e)
        {
            base.EntryBarItemClick(e);
            // Upper-casing lets the entry-bar key match "TBCOPY" whatever its case.
            string barItemKey = e.BarItemKey.ToUpperInvariant();
            if (barItemKey != null)
            {
                if (barItemKey == "TBCOPY")
                {
                    // The base entry-bar handling has already run, so the FBatchEntity grid is
                    // redrawn after a copy.
                    this.View.UpdateView("FBatchEntity");
                }
            }
        }
    }
}

/*
 * Runs a batch-edit grid (FBatchEntity) over inter-organization requirement order records. Rows
 * come from list selections passed in the open parameters, from the user's saved next-entry filter
 * scheme, or from the filter dialog, and are bound to the grid. Row rules registered in
 * OnInitialize fill in defaults along a chain: demand org, then units, supply org, supply
 * material, owner and BOM. BeforeF7Select and BeforeSetItemValueByNumber limit lookups to values
 * that fit the row. Toolbar keys drive close, unclose and reserve actions on the bill ids behind
 * the selected rows, and OperationNumber lets the rules skip default-filling while a row is being
 * copied.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Globalization;
using System.Linq;
using System.Text;
using Kingdee.BOS;
using Kingdee.BOS.Core;
using Kingdee.BOS.Core.BusinessFlow;
using Kingdee.BOS.Core.BusinessFlow.ReserveLogic;
using Kingdee.BOS.Core.CommonFilter;
using Kingdee.BOS.Core.DependencyRules;
using Kingdee.BOS.Core.DynamicForm;
using Kingdee.BOS.Core.DynamicForm.PlugIn.Args;
using Kingdee.BOS.Core.DynamicForm.PlugIn.ControlModel;
using Kingdee.BOS.Core.List;
using Kingdee.BOS.Core.Metadata;
using Kingdee.BOS.Core.Metadata.ControlElement;
using Kingdee.BOS.Core.Metadata.EntityElement;
using Kingdee.BOS.Core.Metadata.FieldElement;
using Kingdee.BOS.Core.Metadata.FormElement;
using Kingdee.BOS.Core.Metadata.PreInsertData;
using Kingdee.BOS.Core.Permission;
using Kingdee.BOS.Core.Report;
using Kingdee.BOS.JSON;
using Kingdee.BOS.Orm;
using Kingdee.BOS.Orm.DataEntity;
using Kingdee.BOS.Resource;
using Kingdee.BOS.Serialization;
using Kingdee.BOS.ServiceHelper;
using Kingdee.BOS.Util;
using IxbeNo.BD.ServiceHelper;
using IxbeNo.Core.BD;
using IxbeNo.Core.BD.ServiceArgs;
using IxbeNo.Core.MFG.EntityHelper;
using IxbeNo.Core.MFG.PLN.ParamOption;
using IxbeNo.Core.MFG.PLN.Reserved;
using IxbeNo.Core.MFG.PLN.Reserved.ReserveArgs;
using IxbeNo.Core.MFG.Utils;
using IxbeNo.MFG.BusinessCommon;
using IxbeNo.MFG.BusinessCommon.BillPlugIn.Common;
using IxbeNo.MFG.Common.BusinessEntity.BD;
using IxbeNo.MFG.Common.BusinessEntity.PLN;
using IxbeNo.MFG.ServiceHelper.ENG;
using IxbeNo.MFG.ServiceHelper.PLN;
namespace IxbeNo.MFG.PLN.Business.PlugIn.DynamicForm
{
    /// <summary>
    /// 组织间需求单批量维护插件
    /// </summary>
    [Description("组织间需求单批量维护插件")]
    public class RoBatchEditPlugIn : AbstractBatchEditPlugin
    {
         /// <summary>
        /// 需求组织字段
        /// </summary>
        private OrgField _demandOrgId;

        /// <summary>
        /// 需求组织字段
        /// </summary>
        private OrgField DemandOrgField
        {
            // The field is looked up in MyBusinessInfo on first read and cached. The "as" cast
            // gives null when the field is missing or is not an OrgField, and a null result is
            // looked up again on the next read.
            get
            {
                if (this._demandOrgId == null)
                {
                    this._demandOrgId = this.MyBusinessInfo.GetField("FDemandOrgId") as OrgField;
                }
                return this._demandOrgId;
            }
        }

        /// <summary>
        /// 当前显示的预留页面的对象Id,用于消除页面重复加载问题
        /// </summary>
        private long CurrShowRptBillId { get; set; }

        /// <summary>
        /// Runs the base pre-open handling first, then the module's view-only license check against
        /// the context of the form being opened.
        /// </summary>
        public override void PreOpenForm(PreOpenFormEventArgs e)
        {
            base.PreOpenForm(e);
            MFGLicenseVerifier.CheckViewOnlyOperation(e.Context);
        }

        /// <summary>
        /// Tells the base batch-edit class which field of the bound rows holds the document status.
        /// </summary>
        protected override string BillStatusFieldKey
        {
            get
            {
                return "FDocumentStatus";
            }
        }

        /// <summary>
        /// Registers row rules on FBatchEntity, each bound to the listed trigger fields, then maps
        /// toolbar keys to handlers and builds the toolbar-to-operation permission map.
        /// </summary>
        public override void OnInitialize(InitializeEventArgs e)
        {
            base.OnInitialize(e);
            // OperationNumber is reset to an empty string here because several rules call
            // OperationNumber.Equals, which would throw on a null reference.
            OperationNumber = string.Empty;
            // GetDefValue rule: when a new row gets its default values, the demand org is filled
            // from the current organization unless the row already has one.
            this.View.RuleContainer.AddPluginRule("FBatchEntity", RaiseEventType.GetDefValue,
                this.SetDemandOrgDefault, new string[] {"FDemandOrgId"});

            // A material change sets the entered unit, the base unit and the reserve type from the
            // material's data. SetSupplyOrgDefault, registered below, also reacts to this change.
            this.View.RuleContainer.AddPluginRule("FBatchEntity", RaiseEventType.DataChanged,
                this.MtrlSelected, new string[] { "FMaterialId" });

            // CloneNewLine rules re-apply per-row styles on a cloned row. Here the MTO number is
            // locked or unlocked from the material's plan policy.
            this.View.RuleContainer.AddPluginRule("FBatchEntity", RaiseEventType.CloneNewLine,
                this.LockChildMtoNo, new string[] { "FMaterialId" });

            // Runs on cloned rows so the aux-property flex field is enabled or disabled for the
            // copied material. The field is looked up on each call.
            this.View.RuleContainer.AddPluginRule("FBatchEntity", RaiseEventType.CloneNewLine,
                (DynamicObject dynamicObject, dynamic dynamicItem) =>
                {
                    var auxPropField = this.MyBusinessInfo.GetField("FAuxPropId") as RelatedFlexGroupField;
                    this.SetFlexFieldEnable(auxPropField, dynamicObject);
                }, new string[] { "FMaterialId" });

            // A material change also picks a default supply org. Writing FSupplyOrgId then feeds
            // the owner and supply-material rules below and the FSupplyOrgId case in DataChanged.
            this.View.RuleContainer.AddPluginRule("FBatchEntity", RaiseEventType.DataChanged,
                this.SetSupplyOrgDefault, new string[] { "FMaterialId"});

            // The owner follows the supply org whenever either the supply org or the owner type
            // changes.
            this.View.RuleContainer.AddPluginRule("FBatchEntity", RaiseEventType.DataChanged,
                this.SetOwnerDefault, new string[] {"FSupplyOrgId","FOwnerTypeId"});

            // The supply material depends on both the demand material and the supply org, so a
            // change to either recomputes it.
            this.View.RuleContainer.AddPluginRule("FBatchEntity", RaiseEventType.DataChanged,
                this.SetSupplyMaterialId, new string[] {"FSupplyOrgId","FMaterialId"});

            // A change to the entered firm quantity recomputes FBaseFirmQty in base units. The
            // FBaseFirmQty case of BeforeUpdateValue is what moves the remaining base quantity.
            this.View.RuleContainer.AddPluginRule("FBatchEntity", RaiseEventType.DataChanged,
                this.ResetBaseFirmQty, new string[] { "FFirmQty" });

            // A change to the remaining base quantity recomputes the remaining quantity shown in
            // the entered unit.
            this.View.RuleContainer.AddPluginRule("FBatchEntity", RaiseEventType.DataChanged,
                this.ResetReMainQty, new string[] { "FReMainBaseQty" });
            // A demand org change resets every base-data field whose org key is the demand org
            // field. On the main org field it also resets the row status.
            this.View.RuleContainer.AddPluginRule("FBatchEntity", RaiseEventType.DataChanged,
                this.ClearBaseDataFieldByDemandOrg, new string[] { "FDemandOrgId" });

            // Logic rule on FIsClosed: rows whose close flag is not "A" have every field except
            // FChoose disabled.
            this.View.RuleContainer.AddPluginRule("FBatchEntity", RaiseEventType.Logic,
                this.LockFieldWhenClosed, new string[] { "FIsClosed" });

            // Toolbar keys are routed to the handlers below. tbSplitReserve and tbReserveEdit
            // share ReserveEdit.
            AddOprationToDic("tbFilter", this.Filter);
            AddOprationToDic("tbBillClose", this.Close);
            AddOprationToDic("tbBillUnClose", this.UnClose);
            AddOprationToDic("tbSplitReserve", this.ReserveEdit);
            AddOprationToDic("tbReserveEdit", this.ReserveEdit);
            AddOprationToDic("tbReserveRelease", this.ReserveRelease);
            AddOprationToDic("tbReserveSearch", this.ReserveSearch);
            // The map filled here is read by VaildateOperationPermission, which BeforeDoOperation
            // calls for each operation.
            this.BulidBarKeyMap();
        }

        /// <summary>
        /// Limits each lookup list to values that fit the current row. A missing prerequisite shows
        /// an error and cancels the lookup. The demand org is read once and shared by the cases
        /// below.
        /// </summary>
        public override void BeforeF7Select(BeforeF7SelectEventArgs e)
        {
            base.BeforeF7Select(e);
            long demandOrgId = MFGBillUtil.GetValue<long>(this.View.Model, "FDemandOrgId", e.Row);
            switch (e.BaseDataField.Key)
            {
                case "FDemandOrgId":
                    e.ListFilterParameter.Filter = this.GetDemandOrgFilter();
                    break;
                // Materials are filtered by the demand org's use org, so a row without a demand
                // org cannot open the material list.
                case "FMaterialId":
                    if (demandOrgId == 0)
                    {
                        this.View.ShowErrMessage(ResManager.LoadKDString("请先录入需求组织！", "015098000002885", SubSystemType.MFG));
                        e.Cancel = true;
                        return;
                    }
                    e.ListFilterParameter.Filter = this.GetMaterialFilterSql(e.ListFilterParameter.Filter, e.Row);
                    break;
                // BOM lookup needs three values, checked in order: the material, the supply org,
                // and the supply org's own material. GetBomFilter searches BOMs of the supply
                // material, not the demand material.
                case "FBomId":
                    long mtlId = MFGBillUtil.GetValue<long>(this.View.Model, "FMaterialId", e.Row);
                    if (mtlId == 0)
                    {
                        this.View.ShowErrMessage(ResManager.LoadKDString("请先录入物料！", "015098000002895", SubSystemType.MFG));
                        e.Cancel = true;
                        return;
                    }
                    long supplyOrgId = MFGBillUtil.GetValue<long>(this.View.Model, "FSupplyOrgId", e.Row);
                    if (supplyOrgId == 0)
                    {
                        this.View.ShowErrMessage(ResManager.LoadKDString("请先录入供应组织！", "015098000002887", SubSystemType.MFG));
                        e.Cancel = true;
                        return;
                    }                    
                    // FSupplyMaterialId is set by SetSupplyMaterialId. It stays 0 when the supply
                    // org has no counterpart of the demand material, so no BOM can be found.
                    long supplyMtlId = MFGBillUtil.GetValue<long>(this.View.Model, "FSupplyMaterialId", e.Row);
                    if (supplyMtlId == 0)
                    {
                        this.View.ShowErrMessage(ResManager.LoadKDString("供应组织下不存在对应的物料，无法查找对应的BOM！", "015098000002896", SubSystemType.MFG));
                        e.Cancel = true;
                        return;
                    }
                    e.ListFilterParameter.Filter = this.GetBomFilter(e.ListFilterParameter.Filter, e.Row);
                    break;
                // Supply org candidates depend on both the demand org and the material, so a
                // material is required first.
                case "FSupplyOrgId":
                    long mtlId2 = MFGBillUtil.GetValue<long>(this.View.Model, "FMaterialId", e.Row);
                    if (mtlId2 == 0)
                    {
                        this.View.ShowErrMessage(ResManager.LoadKDString("请先录入物料！", "015098000002895", SubSystemType.MFG));
                        e.Cancel = true;
                        return;
                    }
                    e.ListFilterParameter.Filter = this.GetSupplyOrgFilter(demandOrgId, mtlId2);
                    break;
                // The supply org is checked as a referenced object, not by id. Its Id is read from
                // that object to build the in-stock org filter.
                case "FInStockOrgId":
                    var supOrg = this.View.Model.GetValue("FSupplyOrgId", e.Row);
                    if (supOrg == null)
                    {
                        this.View.ShowErrMessage(ResManager.LoadKDString("请先录入供应组织！", "015098000002887", SubSystemType.MFG));
                        e.Cancel = true;
                        return;
                    }
                    e.ListFilterParameter.Filter = this.GetInStockOrgFilter(demandOrgId,Convert.ToInt64((supOrg as DynamicObject)["Id"]));
                    break;
            }
        }

        /// <summary>
        /// Cancels the operation when the mapped permission check fails. The operation number is
        /// stored so the row rules can recognize "CopyEntryRow" while the operation runs.
        /// </summary>
        public override void BeforeDoOperation(BeforeDoOperationEventArgs e)
        {
            base.BeforeDoOperation(e);
            if (!this.VaildateOperationPermission(e.Operation.FormOperation.Operation))
            {
                e.Cancel = true;
            }
            OperationNumber = e.Operation.FormOperation.Operation;
        }

        /// <summary>
        /// Clears the stored operation number so later edits are no longer treated as part of that
        /// operation.
        /// </summary>
        public override void AfterDoOperation(AfterDoOperationEventArgs e)
        {
            base.AfterDoOperation(e);
            OperationNumber = string.Empty;
        }

        /// <summary>
        /// tbDSQuery opens the supply-demand detail report here and is not passed to the base
        /// handler. Every other key goes to the base, which dispatches the registered handlers.
        /// </summary>
        public override void AfterBarItemClick(AfterBarItemClickEventArgs e)
        {
            if (e.BarItemKey.EqualsIgnoreCase("tbDSQuery"))
            {
                   this.ShowMtrlDSDetailRpt();
            }
            else
            {
                base.AfterBarItemClick(e);
            }
        }

        /// <summary>
        /// Applies the same prerequisites as BeforeF7Select to numbers typed directly into a cell.
        /// Instead of cancelling, a failed prerequisite sets the filter to "1=0", which matches no
        /// record, so the typed number cannot resolve.
        /// </summary>
        public override void BeforeSetItemValueByNumber(BeforeSetItemValueByNumberArgs e)
        {
            base.BeforeSetItemValueByNumber(e);

            long demandOrgId = MFGBillUtil.GetValue<long>(this.View.Model, "FDemandOrgId", e.Row);
            switch (e.BaseDataField.Key)
            {
                case "FDemandOrgId":
                    e.Filter = this.GetDemandOrgFilter();
                    break;
                case "FMaterialId":
                    if (demandOrgId == 0)
                    {
                        this.View.ShowErrMessage(ResManager.LoadKDString("请先录入需求组织！", "015098000002885", SubSystemType.MFG));
                        e.Filter = "1=0";
                        return;
                    }
                    e.Filter = this.GetMaterialFilterSql(e.Filter, e.Row);
                    break;
                case "FBomId":
                    long mtlId = MFGBillUtil.GetValue<long>(this.View.Model, "FMaterialId", e.Row);
                    if (mtlId == 0)
                    {
                        this.View.ShowErrMessage(ResManager.LoadKDString("请先录入物料！", "015098000002895", SubSystemType.MFG));
                        e.Filter = "1=0";
                        return;
                    }
                    long supplyOrgId = MFGBillUtil.GetValue<long>(this.View.Model, "FSupplyOrgId", e.Row);
                    if (supplyOrgId == 0)
                    {
                        this.View.ShowErrMessage(ResManager.LoadKDString("请先录入供应组织！", "015098000002887", SubSystemType.MFG));
                        e.Filter = "1=0";
                        return;
                    }
                    long supplyMtlId = MFGBillUtil.GetValue<long>(this.View.Model, "FSupplyMaterialId", e.Row);
                    if (supplyMtlId == 0)
                    {
                        this.View.ShowErrMessage(ResManager.LoadKDString("供应组织下不存在对应的物料，无法查找对应的BOM！", "015098000002896", SubSystemType.MFG));
                        e.Filter = "1=0";
                        return;
                    }
                    e.Filter = this.GetBomFilter(e.Filter, e.Row);
                    break;
                case "FSupplyOrgId":
                    long mtlId2 = MFGBillUtil.GetValue<long>(this.View.Model, "FMaterialId", e.Row);
                    if (mtlId2 == 0)
                    {
                        this.View.ShowErrMessage(ResManager.LoadKDString("请先录入物料！", "015098000002895", SubSystemType.MFG));
                        e.Filter = "1=0";
                        return;
                    }
                    e.Filter = this.GetSupplyOrgFilter(demandOrgId, mtlId2);
                    break;
                case "FInStockOrgId":
                    var supOrg = this.View.Model.GetValue("FSupplyOrgId", e.Row);
                    if (supOrg == null)
                    {
                        this.View.ShowErrMessage(ResManager.LoadKDString("请先录入供应组织！", "015098000002887", SubSystemType.MFG));
                        e.Filter = "1=0";
                        return;
                    }
                    e.Filter = this.GetInStockOrgFilter(demandOrgId, Convert.ToInt64((supOrg as DynamicObject)["Id"]));
                    break;
            }
        }

        /// <summary>
        /// There are two loading paths. If the open parameters carry selected list rows, those
        /// bills are shown. Otherwise the saved next-entry scheme is used, or the filter dialog is
        /// opened.
        /// </summary>
        public override void OnLoad(EventArgs e)
        {
            // 初始加载显示右键的明细视图
            base.OnLoad(e);
            Dictionary<string, object> customeParam = this.View.OpenParameter.GetCustomParameters();
            // Opening from list rows sets IsFilterLoad to false, and AfterBindData uses that to
            // hide the filter button.
            if (!customeParam.IsEmpty() && customeParam.TryGetValue("SelectedItems", out object obj))
            {
                this.IsFilterLoad = false;
                IEnumerable<ListSelectedRow> lstSelectedRow = obj as IEnumerable<ListSelectedRow>;
                if (lstSelectedRow.IsEmpty())
                {
                    return;
                }

                // BuildRoItems removes repeated bill ids, because several selected detail rows may
                // point at the same bill.
                IEnumerable<DynamicObject> lstItems = this.BuildRoItems(lstSelectedRow);
                if (lstItems.IsEmpty())
                {
                    return;
                }
                //需求[62574] 由于F7选择，指标从列表显示那带过来。 针对这种情况处理 
                if (customeParam.TryGetValue("ListColumnSetting",out object colObj) && !colObj.IsNullOrEmpty())
                {
                    this.ColumnSetting = Convert.ToString(colObj);
                }
                // With isFromList true, GetDirectInScheme skips its scheme branch and returns
                // false without loading rows. The column setting taken from the list parameters
                // stays in place.
                this.GetDirectInScheme(true);
                this.BindItemsToView(lstItems);
            }
            else
            {
                // When no next-entry scheme is found, the filter dialog opens with OnInitialize
                // true, so cancelling it closes this form.
                if (!this.GetDirectInScheme(false))
                {
                    this.ShowFilter(true);
                }
            }          
        }

        /// <summary>
        /// 单据、单据体数据加载完成后事件
        /// </summary>
        /// <param name="e"></param>
        public override void AfterBindData(EventArgs e)
        {
            // The filter button is shown only for filter-based loading. Both second panels start
            // hidden, and ShowMtrlDSDetailRpt opens them when the report is requested.
            base.AfterBindData(e);
            // 隐藏工具条筛选按钮
            this.View.GetMainBarItem("tbFilter").Visible = this.IsFilterLoad;

            //动作：隐藏明细容器中第【2】个面板， 
            var fSpliteContainer = this.View.GetControl<SplitContainer>("FSpliteContainer");
            fSpliteContainer.HideSecondPanel(true);
            var fSpliteContainer1 = this.View.GetControl<SplitContainer>("FSpliteContainer1");
            fSpliteContainer1.HideSecondPanel(true);
        }

        /// <summary>
        /// Double-clicking a grid row opens the supply-demand report only when the user setting
        /// DbClickDSQuery is true. A missing setting or missing key counts as false.
        /// </summary>
        public override void EntityRowDoubleClick(EntityRowClickEventArgs e)
        {
            base.EntityRowDoubleClick(e);

            if (e.Key.EqualsIgnoreCase("FBatchEntity"))
            {
                //判断用户参数DbClickDSQuery是否为True
                DynamicObject settInfo = this.GetUserParaSetting();
                bool isDbClickShow = false;
                if (!settInfo.IsNullOrEmpty() && settInfo.Contains("DbClickDSQuery"))
                {
                    isDbClickShow = settInfo.GetDynamicObjectItemValue<bool>("DbClickDSQuery", false);
                }

                if (isDbClickShow)
                {
                    this.ShowMtrlDSDetailRpt();
                }
            }
        }

        /// <summary>
        /// 更新数据前事件
        /// </summary>
        /// <param name="e"></param>
        public override void BeforeUpdateValue(BeforeUpdateValueEventArgs e)
        {
            // Keeps the remaining base quantity consistent when firm quantities change, and blocks
            // cuts larger than the remaining demand.
            base.BeforeUpdateValue(e);
            Decimal orgFirmQty = new Decimal(0);
            Decimal saveFirmQty = new Decimal(0);
            Decimal orgReMainQty = new Decimal(0);
            Decimal totalRemainQty = new Decimal(0);

            switch (e.Key)
            {
                case "FBaseFirmQty":
                    // A copied row keeps the quantities it was copied with, so the remaining
                    // quantity is not adjusted during CopyEntryRow.
                    if (this.OperationNumber == "CopyEntryRow")
                    {
                        break;
                    }
                    // The new remaining quantity is new firm + old remaining - old firm. For
                    // example, old base firm 10, new 15 and remaining 5 give 15 + 5 - 10 = 10. The
                    // remaining quantity is written before the new firm value is stored.
                    orgFirmQty = this.View.Model.GetValue<Decimal>(e.Key, e.Row);
                    saveFirmQty = Convert.ToDecimal(e.Value);
                    orgReMainQty = this.View.Model.GetValue<Decimal>("FReMainBaseQty", e.Row);
                    totalRemainQty = saveFirmQty + orgReMainQty - orgFirmQty;
                    this.View.Model.SetValue("FReMainBaseQty", totalRemainQty, e.Row);
                    break;
                case "FFirmQty":
                    if (this.OperationNumber == "CopyEntryRow")
                    {
                        break;
                    }
                    // The entered value is in FUnitId and is converted to base units before
                    // comparing. For example, with a rate of 12 base per unit, a new value of 2
                    // becomes 24. With old base firm 30 and remaining 4, the result is 4 + 24 - 30
                    // = -2, which is below zero, so the edit is cancelled.
                    saveFirmQty = Convert.ToDecimal(e.Value);
                    orgFirmQty = this.View.Model.GetValue<Decimal>("FBaseFirmQty", e.Row);
                    var mtl = this.View.Model.GetValue<DynamicObject>("FMaterialId", e.Row);
                    GetUnitConvertRateArgs arg = new GetUnitConvertRateArgs
                    {
                        MaterialId = this.View.Model.GetValue<long>("FMaterialId", e.Row),
                        MasterId = (mtl == null) ? 0 : mtl.GetDynamicObjectItemValue<long>("msterID", 0),
                        SourceUnitId = this.View.Model.GetValue<long>("FUnitId", e.Row),
                        DestUnitId = this.View.Model.GetValue<long>("FBaseUnitId", e.Row)
                    };
                    var unitConvert = UnitConvertServiceHelper.GetUnitConvertRate(this.View.Context, arg);
                    saveFirmQty = unitConvert.ConvertQty(saveFirmQty, "");
                    orgReMainQty = this.View.Model.GetValue<Decimal>("FReMainBaseQty", e.Row);
                    totalRemainQty = orgReMainQty + saveFirmQty - orgFirmQty;
                    if (totalRemainQty < new decimal(0))
                    {
                        e.Cancel = true;
                        this.View.ShowErrMessage(ResManager.LoadKDString("确认订单量的减少数量不得超过剩余需求数量，请重新确认！", "015098000002912", SubSystemType.MFG));
                    }
                    break;
                default:
                    break;
            }

            // A cancelled edit refreshes the field so the grid shows the stored value again
            // instead of the rejected input.
            if (e.Cancel)
            {
                this.View.UpdateView(e.Key);
            }
        }

        /// <summary>
        /// An aux property change re-picks the default BOM. A supply org change copies the same org
        /// id into the in-stock org field.
        /// </summary>
        public override void DataChanged(DataChangedEventArgs e)
        {
            base.DataChanged(e);
            switch (e.Field.Key)
            {
                case "FAuxPropId":
                    this.AuxpropDataChanged(e.Row);

                    break;
                case "FSupplyOrgId":
                    long supOrgId = this.View.Model.GetValue<long>("FSupplyOrgId", e.Row);
                    this.View.Model.SetValue("FInStockOrgId",supOrgId, e.Row);
                    break;
            }
        }

        /// <summary>
        /// When the aux-property flex dialog is confirmed with OK, the BOM is re-picked the same
        /// way as in DataChanged.
        /// </summary>
        public override void AfterShowFlexForm(AfterShowFlexFormEventArgs e)
        {
            base.AfterShowFlexForm(e);
            if (e.Result == AfterShowFlexFormEventArgs.FormResult.OK && e.FlexField.Key.EqualsIgnoreCase("FAuxPropId"))
            {
                this.AuxpropDataChanged(e.Row);
            }
        }

        private void AuxpropDataChanged(int rowIndex)
        {
            //因为Bom和A单物料等属性（如：控制拆单类型）标识BOM的唯一性,
            //只要上述属性有一个不同或辅助属性不同就属于对应不同的BOM，需要重新计算Bom带出Bom版本

            long bomId = this.View.Model.GetValue<long>("FBomId", rowIndex);
            long supMtlId = this.View.Model.GetValue<long>("FSupplyMaterialId", rowIndex);
            long supOrgId = this.View.Model.GetValue<long>("FSupplyOrgId", rowIndex);

            // The row is read directly from the BatchEntity collection at rowIndex, so the grid
            // row index must match the collection position.
            DynamicObject[] batchEntity = (this.View.Model.DataObject["BatchEntity"] as DynamicObjectCollection).ToArray();
            long auxId = Convert.ToInt64(batchEntity[rowIndex]["AuxPropId_Id"]);
            // The first element of the returned array is passed to GetDefaultBomKey as the
            // material key. The lookup uses the supply material and supply org, because the BOM
            // belongs to the supplying side.
            var masterAndUser = MaterialServiceHelper.GetMaterialMasterAndUserOrgId(this.Context, supMtlId);
            long defaultBmoId = BOGaldeRoHelper.GetDefaultBomKey(this.View.Context,
                                                                    masterAndUser[0], supOrgId, auxId, 0);

            // FBomId is written only when the default differs, so an unchanged BOM does not raise
            // another change.
            if (defaultBmoId != bomId)
            {
                this.View.Model.SetValue("FBomId", defaultBmoId, rowIndex);
            }
        }

        /// <summary>
        /// 指要显示列集合
        /// </summary>
        /// <returns></returns>
        public override List<Tuple<string, string, int>> GetFieldShowParam()
        {
            // Each row of the user setting's Entity collection becomes a tuple of (field key,
            // display name, width), in stored order. With no setting or no rows, an empty list is
            // returned.
            var param = new List<Tuple<string, string, int>>();
            //从配置对象获取要显示列
            DynamicObject settInfo = this.GetUserParaSetting();
            if (!settInfo.IsNullOrEmpty())
            {
                DynamicObjectCollection entity = settInfo.GetDynamicValue<DynamicObjectCollection>("Entity");
                if (!entity.IsEmpty())
                {
                    param = entity.Select(s =>
                        new Tuple<string, string, int>(s.GetDynamicValue<string>("FieldKey"),
                            s.GetDynamicValue<string>("FieldName"), s.GetDynamicValue<int>("FieldWidth"))).ToList();
                }
            }

            return param;
        }

        /// <summary>
        /// 获取用户参数设置
        /// </summary>
        /// <returns></returns>
        private DynamicObject GetUserParaSetting()
        {
            // Loads the user's PLN_BATCHROEDIT parameters through the PLN_RequireOrderBatchParam
            // form metadata. Any exception is handed to DelUserParamErrorXmlData, and then the
            // load is tried once more. A second failure is not caught.
            DynamicObject settInfo = null;
            try
            {
                var batchMeta = MetaDataServiceHelper.Load(this.Context, "PLN_RequireOrderBatchParam") as FormMetadata;
                settInfo = UserParamterServiceHelper.Load(this.Context, batchMeta.BusinessInfo,
                    this.Context.UserId, "PLN_BATCHROEDIT");
            }
            catch (Exception ex)
            {
                PlanOrderServiceHelper.DelUserParamErrorXmlData(this.Context, ex);
                var batchMeta = MetaDataServiceHelper.Load(this.Context, "PLN_RequireOrderBatchParam") as FormMetadata;
                settInfo = UserParamterServiceHelper.Load(this.Context, batchMeta.BusinessInfo,
                    this.Context.UserId, "PLN_BATCHROEDIT");
            }
            return settInfo;
        }

        /// <summary>
        /// 获取显示列顺序
        /// </summary>
        /// <returns></returns>
        public override List<string> GetFieldOrder()
        {
            // The column order comes from the user setting's Entity rows when present. Otherwise a
            // fixed default order is returned.
            var param = new List<string>();
            DynamicObject settInfo = this.GetUserParaSetting();
            if (!settInfo.IsNullOrEmpty())
            {
                DynamicObjectCollection entity = settInfo.GetDynamicValue<DynamicObjectCollection>("Entity");
                if (!entity.IsEmpty())
                {
                    param = entity.Select(s => s.GetDynamicValue<string>("FieldKey")).ToList();
                    return param;
                }
            }

            //  根据表单默认显示（物料、BOM版本、需求组织、供应组织、需求数量、剩余数量、供应确认日期、单据编号）
            if (param.IsEmpty())
            {
                // param is always empty when this point is reached, since the filled case returned
                // earlier. The list below is therefore the complete default column order.
                param.Add("FBillNo");
                param.Add("FMaterialId");
                param.Add("FMaterialName"); //显示表格中的物料名称
                param.Add("FSpecification"); //规格型号
                param.Add("FUnitId");
                param.Add("FDemandOrgId");
                param.Add("FSupplyOrgId");
                param.Add("FFirmQty");
                param.Add("FFirmFinishDate");
                param.Add("FDemandQty");
                param.Add("FDemandDate");
                param.Add("FReMainQty");
                param.Add("FInStockOrgId");
                param.Add("FReserveType");
                param.Add("FPriority");
                param.Add("FMtoNo");
                param.Add("FBomId");
                param.Add("FAuxPropId");
                param.Add("FBillTypeID");

                param.Add("FDocumentStatus");
                param.Add("FCreatorId");
                param.Add("FDescription");
                param.Add("FCreateDate");
                param.Add("FModifierId");
                param.Add("FModifyDate");
                param.Add("FApproverId");
                param.Add("FApproveDate");
                param.Add("FCreateType");
            }
            return param;
        }

        /// <summary>
        /// 根据过滤方案控制列显示 (可由子类重写)
        /// columnSetting 高级排序字符串.
        /// </summary>
        public override void SetEntryFieldVisableByFliter(FilterParameter filterParam = null, string columnSetting = null)
        {
            ////以下两个参数不能同时为null，否则不刷新列表显示
            if (filterParam.IsNullOrEmpty() && columnSetting.IsNullOrEmpty())
            {
                return;
            }

            // Visibility is decided per field appearance from a set of uppercased column names.
            // The names come from the column-setting JSON when present, else from the filter
            // parameter's ColumnInfo.
            List<Appearance> fieldAppearances = this.LstFieldAppearance;

            //列集合
            HashSet<string> columns = new HashSet<string>();

            //先从具体值获取列字段，如果没有再从方案对象获取列字段
            if (!columnSetting.IsNullOrEmpty())
            {
                var jsonArray = new JSONArray(this.ColumnSetting);
                // Each JSON element is a map whose "F" entry is a field name and whose "V" entry
                // is a flag. Only elements with V equal to 1 add their name.
                for (int i = 0; i < jsonArray.Count; i++)
                {
                    Dictionary<string, Object> jsonObject = (Dictionary<string, object>)jsonArray[i];
                    if (1 == jsonObject.GetInt("V"))
                    {
                        string fName = jsonObject.GetString("F");
                        if (!columns.Contains(fName.ToUpperInvariant()))
                        {
                            columns.Add(fName.ToUpperInvariant());
                        }
                    }
                }
            }
            else if (!filterParam.IsNullOrEmpty())
            {
                // Each ColumnInfo field name is added uppercased. The HashSet removes duplicates
                // that differ only in case.
                List<ColumnField> columnInfo = filterParam.ColumnInfo;
                foreach (var cInfo in columnInfo)
                {
                    string cField = cInfo.FieldName;
                    if (!columns.Contains(cField.ToUpperInvariant()))
                    {
                        columns.Add(cField.ToUpperInvariant());
                    }
                }
            }

            foreach (ControlAppearance appearance in fieldAppearances)
            {
                //交叉表字段
                string upFieldKey = appearance.Key.ToUpperInvariant();
                // Proxy field appearances are left untouched. Only plain field appearances are
                // shown or hidden.
                if (appearance is FieldAppearance && !(appearance is ProxyFieldAppearance))
                {
                    //子项
                    if (columns.Any(w => w.Equals(upFieldKey)))
                    {
                        this.View.StyleManager.SetVisible(appearance, "apFilterKey", true);
                    }
                    else if (columns.Any(w => w.IndexOf(upFieldKey) >= 0))
                    {
                        List<string> tars = columns.Where(w => w.IndexOf(upFieldKey) >= 0).ToList();
                        foreach (string t in tars)
                        {
                            string[] fis = t.Split('_');
                            if (fis.Any(w => w.Equals(upFieldKey)))
                            {
                                this.View.StyleManager.SetVisible(appearance, "apFilterKey", true);
                                break;
                            }
                        }
                    }
                    else
                    {
                        this.View.StyleManager.SetVisible(appearance, "apFilterKey", false);
                    }
                }
            }

            // One refresh of the grid after all appearances are set applies the visibility changes
            // together.
            this.View.UpdateView("FBatchEntity");
        }

        /// <summary>
        /// 源单界面选择记录转为下推使用的数据
        /// </summary>
        protected override List<ListSelectedRow> ConvertSrcPushItem(List<DynamicObject> selectItems)
        {
            // Turns selected grid rows into push rows. A row is kept only when its Id is not "0",
            // IsClosed is not "B" and DocumentStatus is "C". The Id check drops unsaved new rows.
            List<ListSelectedRow> result = new List<ListSelectedRow>();

            foreach (var dyItem in selectItems)
            {
                string id = dyItem["Id"].ToString();
                string documentStatus = dyItem["DocumentStatus"].ToString();
                string isClosed = dyItem["IsClosed"].ToString();
                if (!id.Equals("0") && !isClosed.Equals("B") && documentStatus.Equals("C"))  //剔除新行反选
                {
                    ListSelectedRow row = new ListSelectedRow(id, "", 0, this.TargetFormId);
                    result.Add(row);
                }
            }

            return result;
        }

        #region 接口方法

        #region 等价BillHandler菜单事件

        /// <summary>
        /// 过滤
        /// </summary>
        private void Filter()
        {
            // Opens the filter dialog with OnInitialize false, so cancelling it keeps the form
            // open.
            this.ShowFilter(false);
        }

        /// <summary>
        /// 关闭
        /// </summary>
        private void Close()
        {
            // Closes the bills behind the selected rows. ConvertViewDataToBillData maps grid rows
            // to bill objects, and each bill key's Id is passed with an empty entry value to
            // SetBillStatus under the "HandClose" operation.
            var items = GetSelectedItems();
            if (items.IsEmpty())
            {
                this.View.ShowErrMessage(ResManager.LoadKDString("请选择需要关闭的数据！", "015098000012609", SubSystemType.MFG), "", MessageBoxType.Notice);
                return;
            }
            //视图实体多个分录同一个Id.  通过映射的表单直接变动源单类型，重新查一次使用多个明细也需要重新查询一次。
            var dicItem = ConvertViewDataToBillData(items);
            var lstItem = dicItem.Keys.ToArray();
            List<KeyValuePair<object, object>> billKeyValues = new List<KeyValuePair<object, object>>();

            foreach (var item in lstItem)
            {
                KeyValuePair<object, object> kp = new KeyValuePair<object, object>(item["Id"], "");
                billKeyValues.Add(kp);
            }

            // The status change uses _oriTargetFormMetadata's business info. The result is shown
            // and then passed with the row-to-bill map to UpdateViewAfterOperater to refresh the
            // affected rows.
            var result = BusinessDataServiceHelper.SetBillStatus(this.Context,
                                    _oriTargetFormMetadata.BusinessInfo,
                                    billKeyValues, null, "HandClose");

            this.ShowOperateResult(result, ResManager.LoadKDString("关闭", "015098000012610", SubSystemType.MFG));
            UpdateViewAfterOperater(result, dicItem);
        }

        /// <summary>
        /// 反关闭
        /// </summary>
        private void UnClose()
        {
            // Mirrors Close with the "HandUnClose" operation. The empty-selection message is the
            // same text as in Close.
            var items = GetSelectedItems();
            if (items.IsEmpty())
            {
                this.View.ShowErrMessage(ResManager.LoadKDString("请选择需要关闭的数据！", "015098000012609", SubSystemType.MFG), "", MessageBoxType.Notice);
                return;
            }
            var dicItem = ConvertViewDataToBillData(items);
            var lstItem = dicItem.Keys.ToArray();
            List<KeyValuePair<object, object>> billKeyValues = new List<KeyValuePair<object, object>>();

            foreach (var item in lstItem)
            {
                KeyValuePair<object, object> kp = new KeyValuePair<object, object>(item["Id"], "");
                billKeyValues.Add(kp);
            }

            var result = BusinessDataServiceHelper.SetBillStatus(this.Context,
                _oriTargetFormMetadata.BusinessInfo,
                billKeyValues, null, "HandUnClose");
            this.ShowOperateResult(result, ResManager.LoadKDString("反关闭", "015098000012612", SubSystemType.MFG));
            UpdateViewAfterOperater(result, dicItem);
        }

        /// <summary>
        /// 修改预留/拆分预留
        /// </summary>
        private void ReserveEdit()
        {
            // Rows with DocumentStatus "Z" are dropped before opening the reserve editor.
            // ReserveRelease describes that status as temporary-saved, with no reserve relations
            // to change.
            var lstSelectedItmes = this.GetSelectedItems().Where(o => !o["DocumentStatus"].ToString().Equals("Z"));
            if (lstSelectedItmes.IsEmpty())
            {
                this.View.ShowErrMessage(ResManager.LoadKDString("请选择需要修改的数据！", "015098000012591", SubSystemType.MFG), "", MessageBoxType.Notice);
                return;
            }
            string permissionItemId = "9926a6de14fb4dc2a533c2fbc2a33cf8";
            // The function permission is checked against the target form with a fixed permission
            // item id. When it fails, a message naming the form is shown and nothing opens.
            var permissionResult = PermissionServiceHelper.FuncPermissionAuth(this.View.Context, new BusinessObject { Id = this.TargetFormId }, permissionItemId);
            if (!permissionResult.Passed)
            {
                this.View.ShowMessage(string
                    .Format(ResManager.LoadKDString("您没有“{0}”的“预留修改”权限！", "015065000003373", SubSystemType.MFG),
                        TargetBusinessInfo.GetForm().Name), MessageBoxType.Notice);
                return;
            }
            // Each remaining row becomes one bill-level entry in the editor's open option.
            // ShowReserveView passes the option through the view session.
            var reserveViewOption = this.GetReserveViewOption(lstSelectedItmes);
            if (reserveViewOption.OperationBillInfo.IsEmpty())
            {
                return;
            }
            this.ShowReserveView(reserveViewOption);
        }

        /// <summary>
        /// 预留高级调整菜单事件
        /// </summary>
        private void ReserveRelease()
        {
            // Releases reserve links for the selected bills. Rows with status "Z" get an attention
            // message and are skipped. The rest are released, and one message per row is reported
            // from the link data read first.
            var selectedItmes = this.GetSelectedItems();
            if (selectedItmes.IsEmpty())
            {
                this.View.ShowErrMessage(ResManager.LoadKDString("请选择需要释放预留的数据！", "015098000003284", SubSystemType.MFG), "", MessageBoxType.Notice);
                return;
            }

            //释放预留前权限校验
            string permissionItemId = "c69b26423c8a4ceeb256d3bffe6e0344";
            var permissionResult = PermissionServiceHelper.FuncPermissionAuth(this.Context, new BusinessObject { Id = this.TargetFormId }, permissionItemId);
            if (!permissionResult.Passed)
            {
                this.View.ShowMessage(ResManager.LoadKDString("您没有“组织间需求单”的“释放预留”权限！", "015098000012613", SubSystemType.MFG), MessageBoxType.Notice);
                return;
            }

            //释放前数据校验
            List<ReleaseRowInfo> lstReleaseRow = new List<ReleaseRowInfo>();
            var operationResult = new OperationResult();
            foreach (var item in selectedItmes)
            {
                string id = item["Id"].ToString();
                string documentStatus = item["DocumentStatus"].ToString();
                if (documentStatus.Equals("Z"))
                {
                    var dyRoItem = new OperateResult
                    {
                        SuccessStatus = false,
                        MessageType = MessageType.Attention,
                        Message = ResManager.LoadKDString("暂存状态的组织间需求单不须要释放预留关系;", "015098000012614", SubSystemType.MFG)
                    };
                    operationResult.OperateResult.Add(dyRoItem);
                    continue;
                }
                lstReleaseRow.Add(new ReleaseRowInfo(this.TargetFormId, id, ""));
            }
            // When every selected row was skipped, only the collected attention messages are shown
            // and no release is requested.
            if (lstReleaseRow.IsEmpty())
            {
                MFGBillUtil.ShowOperateResult(this.View, operationResult);
                return;
            }

            //释放前读取关系数据

            List<OriBillInfo> lstReleateLog = new List<OriBillInfo>();
            // Every link row yields four (form, inter id, entry id) triples: source, parent,
            // demand and supply. All of them go into one list that is matched against the rows
            // being released.
            DynamicObject[] lstReleaseBill = ReserveLinkServiceHelper.GetAllRelationLink(this.View.Context, lstReleaseRow.Cast<OriBillInfo>().ToList());
            List<OriBillInfo> lstSourceBillInfo = lstReleaseBill.Select(p => new OriBillInfo(p.GetDynamicObjectItemValue<string>("SrcFormID_Id", ""), p.GetDynamicObjectItemValue<string>("SrcInterID", ""), p.GetDynamicObjectItemValue<string>("SrcEntryID", ""))).ToList();
            List<OriBillInfo> lstDemandBillInfo = lstReleaseBill.Select(p => new OriBillInfo(p.GetDynamicObjectItemValue<string>("ParentFormID_Id", ""), p.GetDynamicObjectItemValue<string>("ParentInterID", ""), p.GetDynamicObjectItemValue<string>("ParentEntryID", ""))).ToList();
            List<OriBillInfo> lstLinkBillInfo = lstReleaseBill.Select(p => new OriBillInfo(p.GetDynamicObjectItemValue<string>("DemandFormID_Id", ""), p.GetDynamicObjectItemValue<string>("DemandInterID", ""), p.GetDynamicObjectItemValue<string>("DemandEntryID", ""))).ToList();
            List<OriBillInfo> lstSupplyBillInfo = lstReleaseBill.Select(p => new OriBillInfo(p.GetDynamicObjectItemValue<string>("SupplyFormID_Id", ""), p.GetDynamicObjectItemValue<string>("SupplyInterID", ""), p.GetDynamicObjectItemValue<string>("SupplyEntryID", ""))).ToList();
            lstReleateLog.AddRange(lstSourceBillInfo);
            lstReleateLog.AddRange(lstDemandBillInfo);
            lstReleateLog.AddRange(lstLinkBillInfo);
            lstReleateLog.AddRange(lstSupplyBillInfo);

            var bizinfo = this.TargetBusinessInfo;
            var opEntry = bizinfo.GetEntity("FBillHead");
            // Maps each row's primary key to a display text such as "单据编号:X". The text is used as
            // the prefix of the per-row messages, and a row without an entry gets an empty prefix.
            var dicNoSeqNo = this.GetBillNOAndSeqNo(opEntry, lstReleaseRow);

            foreach (var item in lstReleaseRow)
            {
                // validDate is true when no gathered link triple has the same primary key as this
                // row. That case produces the "no reserve relation" message, and the other case
                // produces the success message.
                var validDate = lstReleateLog.Where(p => p.GetPkKey().EqualsIgnoreCase(item.GetPkKey())).IsEmpty();
                var key = item.GetPkKey();
                var piNoSeqNo = string.Empty;
                if (dicNoSeqNo.Keys.Contains(key))
                {
                    piNoSeqNo = dicNoSeqNo[key];
                }
                if (validDate)
                {
                    var id = SequentialGuid.NewGuid();
                    id.ToString();
                    var dyItem = new OperateResult
                    {
                        Message = string.Format(ResManager.LoadKDString("{0}不存在预留关系", "015065000003364",
                            SubSystemType.MFG), piNoSeqNo),
                        SuccessStatus = false
                    };

                    operationResult.OperateResult.Add(dyItem);
                }
                else
                {
                    SequentialGuid.NewGuid().ToString();
                    var dyItem = new OperateResult
                    {
                        Message = string.Format(ResManager.LoadKDString("{0}手工释放预留成功", "015065000003365",
                            SubSystemType.MFG), piNoSeqNo)
                    };

                    operationResult.OperateResult.Add(dyItem);
                }
            }

            // The release and link-log cleanup is requested for every row in lstReleaseRow. The
            // combined messages are shown afterwards.
            ReserveArgs<ReleaseRowInfo> reserveArgs = new ReserveArgs<ReleaseRowInfo>();
            reserveArgs.SelectRows = lstReleaseRow;
            ReserveLinkServiceHelper.ReleaseReserveLinkAndCleanLinkLog(this.View.Context, reserveArgs, OperateOption.Create());
            MFGBillUtil.ShowOperateResult(this.View, operationResult);
        }

        /// <summary>
        /// 预留综合查询
        /// </summary>
        private void ReserveSearch()
        {
            // Opens the reserve query form for the selected bills after a permission check on that
            // query form. Each row contributes its bill id with an empty entry id.
            var selectItems = this.GetSelectedItems();
            if (selectItems.IsEmpty())
            {
                this.View.ShowErrMessage(ResManager.LoadKDString("请选择需要查询的数据！", "015098000012603", SubSystemType.MFG), "", MessageBoxType.Notice);
                return;
            }
            //查看当前用户是否有预留综合查询的权限，没有权限直接返回。
            var permissionResult = PermissionServiceHelper.FuncPermissionAuth(this.Context,
                                    new BusinessObject { Id = "PLN_RESERVELINKQUERY" }, "6e44119a58cb4a8e86f6c385e14a17ad");
            if (!permissionResult.Passed)
            {
                this.View.ShowWarnningMessage(
                    ResManager.LoadKDString("当前用户没有预留综合查询的查看权限！", "015098000012604", SubSystemType.MFG));
                return;
            }

            List<ReserveQueryBillInfo> lstBillInfo = new List<ReserveQueryBillInfo>();
            ReserveQueryOption option = new ReserveQueryOption();
            option.IsShowLeftTree = false;
            option.IsShowMenu = false;

            foreach (var dyItem in selectItems)
            {
                var formId = this.TargetFormId;
                var interId = dyItem["Id"].ToString();
                var entryId = string.Empty;
                lstBillInfo.Add(new ReserveQueryBillInfo(formId, interId, entryId));
            }
            option.BillInfos = lstBillInfo;

            DynamicFormShowParameter param = new DynamicFormShowParameter();
            param.ParentPageId = this.View.PageId;
            param.FormId = "PLN_RESERVELINKQUERY";
            if (option != null)
            {
                // The query option is passed through the view session under "FormInputParam" and
                // removed in the close callback, so a later form does not read a stale option.
                this.View.Session["FormInputParam"] = option;
            }
            this.View.ShowForm(param, (result) =>
            {
                if (option != null)
                {
                    this.View.Session.Remove("FormInputParam");
                }
            });
        }

        #endregion

        #region 界面加载附加界面值方法

        /// <summary>
        /// 获取拆分方案显示
        /// </summary>
        protected bool GetDirectInScheme(bool isFromList)
        {
            //查询有没有用户参数。
            string nextEntrySchemeId = UserParamterServiceHelper.GetNextEntrySchemeId(this.Context, "PLN_BATCHROEDIT");
            // Returns true when the user's next-entry scheme record is found, and false otherwise.
            // A found scheme with blank scheme text returns true without loading rows. A non-blank
            // one is turned into a filter parameter whose rows are bound to the grid.
            if (!isFromList && !nextEntrySchemeId.IsNullOrEmptyOrWhiteSpace())
            {
                FormMetadata meta = MetaDataServiceHelper.GetFormMetaData(this.Context, "BOS_FilterScheme");
                FormMetadata scheme = MetaDataServiceHelper.GetFormMetaData(this.Context, "PLN_REQUIREMENTORDERFILTER");
                var entitySchemeMatadata = BusinessDataServiceHelper.Load(this.Context, new object[] { nextEntrySchemeId }, meta.BusinessInfo.GetDynamicObjectType()).FirstOrDefault();
                if (entitySchemeMatadata != null)
                {
                    var dySchemeObj = new FilterScheme(entitySchemeMatadata);
                    if (string.IsNullOrWhiteSpace(dySchemeObj.Scheme))
                    {
                        return true;
                    }
                    FilterParameter filterParamatere = new FilterParameter();
                    Kingdee.BOS.Core.CommonFilter.SchemeEntity schemeEntity =
                        (SchemeEntity)new DcxmlSerializer(new PreInsertDataDcxmlBinder()).DeserializeFromString(dySchemeObj.Scheme, null);

                    // Sort settings are joined into one sort string, always ascending. For
                    // example, entries FBillNo and FMaterialId give "FBillNo ASC,FMaterialId ASC".
                    string sortSetting = schemeEntity.SortSetting;
                    if (!string.IsNullOrEmpty(sortSetting))
                    {
                        StringBuilder stringBuilder = new StringBuilder();

                        JSONArray jsonArray = new JSONArray(sortSetting);
                        for (int i = 0, j = jsonArray.Count; i < j; i++)
                        {
                            Dictionary<string, Object> jsonObject = (Dictionary<string, object>)jsonArray[i];
                            string fieldKey = DictionaryUtils.GetString(jsonObject, "FieldName");
                            if (i > 0)
                            {
                                stringBuilder.Append(",");
                            }
                            stringBuilder.Append(fieldKey).Append(" ").Append("ASC");
                        }
                        filterParamatere.SortString = stringBuilder.ToString();
                    }

                    // The custom filter is deserialized against PLN_REQUIREMENTORDERFILTER's
                    // business info with culture 2052. Non-database properties are included
                    // because OnlyDbProperty is false.
                    DcxmlBinder dcb = new DynamicObjectDcxmlBinder(scheme.BusinessInfo);
                    dcb.OnlyDbProperty = false;
                    CultureInfo c = new CultureInfo(2052);
                    dcb.Culture = c;
                    DcxmlSerializer dcs = new DcxmlSerializer(dcb);
                    filterParamatere.CustomFilter = (DynamicObject)dcs.DeserializeFromString(schemeEntity.CustomFilterSetting, null);
                    // The scheme's column setting is stored so the grid can show the scheme's
                    // columns.
                    this.ColumnSetting = schemeEntity.ColumnSetting;
                    if (!isFromList)
                    {
                        List<DynamicObject> datas = this.BuildROList(filterParamatere);
                        this.BindItemsToView(datas);
                    }

                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// 构建预留修改界面的打开参数
        /// </summary>
        /// <param name="lstSelectedItems"></param>
        /// <returns></returns>
        private ReserveViewOpenOption GetReserveViewOption(IEnumerable<DynamicObject> lstSelectedItems)
        {
            // Builds the reserve editor's open option. The editor works on the FBillHead entry
            // with FReserveType as the reserve type field, and gets one bill-level OriBillInfo per
            // selected row with an empty entry id.
            ReserveViewOpenOption option = new ReserveViewOpenOption();
            option.OperationBillBusinessInfo = this.TargetBusinessInfo;
            option.ReserveTypeFieldKey = "FReserveType";
            option.OperationEntryKey = "FBillHead";
            List<OriBillInfo> lstBillInfo = new List<OriBillInfo>();
            foreach (var item in lstSelectedItems)
            {
                OriBillInfo billInfo = new OriBillInfo();
                billInfo.FormID = this.TargetFormId;
                billInfo.InterID = item["Id"].ToString();
                billInfo.EntryID = string.Empty;
                lstBillInfo.Add(billInfo);
            }
            option.OperationBillInfo = lstBillInfo;
            option.ReturnType = "0";
            return option;
        }

        /// <summary>
        /// 需求组织字段默认为当前组织
        /// </summary>
        /// <param name="dynamicObject"></param>
        /// <param name="dynamicItem"></param>
        private void SetDemandOrgDefault(DynamicObject dynamicObject, dynamic dynamicItem)
        {
            // Only an unset demand org (id 0 or below) is replaced by the current organization. A
            // value already on the row is kept.
            var demandOrg = Convert.ToInt64(dynamicObject["DemandOrgId_Id"]);
            if (demandOrg <= 0)
            {
                this.View.Model.SetValue(DemandOrgField, dynamicObject, this.View.Context.CurrentOrganizationInfo.ID);
            }
        }

        /// <summary>
        /// 供应组织字段默认（默认为物料物料供应作用的默认供应组织）
        /// </summary>
        /// <param name="dynamicObject"></param>
        /// <param name="dynamicItem"></param>
        private void SetSupplyOrgDefault(DynamicObject dynamicObject, dynamic dynamicItem)
        {
            // Picks the default supply org from the material's supply source. It is skipped while
            // copying rows and cleared to 0 when no material is set.
            if (this.OperationNumber.Equals("CopyEntryRow"))
            {
                return;
            }
            //取物料属性默认供应组织  
            DynamicObject maId = dynamicObject["MaterialId"] as DynamicObject;
            Field supplyOrgField = this.View.BusinessInfo.GetField("FSupplyOrgId");
            if (maId == null)
            {
                this.View.Model.SetValue(supplyOrgField, dynamicObject, 0);
                return;
            }           
            long demandOrgId = Convert.ToInt64(dynamicObject["DemandOrgId_Id"]);
            // The supply source is read from the first MaterialPlan row of the material. A value
            // of 0 means no supply source, and the supply org is then set to 0.
            long suppplyType = Convert.ToInt64(((dynamicObject["MaterialId"] as DynamicObject)["MaterialPlan"] as DynamicObjectCollection).FirstOrDefault()["SupplySourceId_Id"]);
            long[] orgIds = PlanOrderServiceHelper.GetOrgIdByMtrlId(this.View.Context, Convert.ToInt64(maId["Id"]));
            var batchField = this.View.BusinessInfo.GetField("FMaterialId") as BaseDataField;
            long val = 0;
            //如果供应策略的供应来源为供应管理，需要到供应管理中找对应的记录，找不到则供应组织为空
            if (suppplyType != 0)
            {
                var supplyMgrMeta = MetaDataServiceHelper.Load(this.View.Context, "PLN_SUPPLYMANAGER") as FormMetadata;
                var supplyMgrDyNamicObj = BusinessDataServiceHelper.LoadSingle(this.View.Context,suppplyType, supplyMgrMeta.BusinessInfo.GetDynamicObjectType());
                // The supply source record is used only when its DocumentStatus is "C" and its
                // ForbidStatus is "A". Otherwise the supply org stays 0.
                if (supplyMgrDyNamicObj["DocumentStatus"].ToString().Equals("C")
                    && supplyMgrDyNamicObj["ForbidStatus"].ToString().Equals("A"))
                {
                    var supplyMgrEntity = supplyMgrDyNamicObj["SUPPLYMANAGEENTRY"] as DynamicObjectCollection;
                    Decimal maxRate = new decimal(0);
                    // Picks the entry with the highest rate that is not the demand org. The
                    // comparison is strict, so the first of equal rates wins and rates of 0 are
                    // never picked. For example, with demand org 100 and entries (100, 60) and
                    // (200, 40), org 100 is excluded and 200 is chosen.
                    foreach (var item in supplyMgrEntity)
                    {
                        long orgId = Convert.ToInt64(item["SupplyOrgId_Id"]);
                        Decimal Rate = Convert.ToDecimal(item["FSUPRate"]);
                        //取供应比例最高且不是需求组织自身的供应组织
                        if (Rate > maxRate && orgId != demandOrgId)
                        {
                            val = orgId;
                            maxRate = Rate;
                        }
                    }
                    
                    // When the material lookup does not use the Base strategy, the chosen org must
                    // also be one of the material's orgs, otherwise it is cleared to 0.
                    if (batchField.LookUpObject.StrategyType != Enu_BaseDataStrategyType.Base
                        && !orgIds.Contains(val))
                    {
                        val = 0;
                    }
                }
            }

            this.View.Model.SetValue(supplyOrgField, dynamicObject, val);
        }

        /// <summary>
        /// 设置货主为供应组织
        /// </summary>
        /// <param name="dynamicObject"></param>
        /// <param name="dynamicItem"></param>
        private void SetOwnerDefault(DynamicObject dynamicObject,dynamic dynamicItem)
        {
            // With owner type "BD_OwnerOrg" the owner becomes the supply org. Any other owner type
            // clears the owner to 0.
            var ownerType = Convert.ToString(dynamicObject["OwnerTypeId"]);
            var supplyOrgField = this.View.BusinessInfo.GetField("FOwnerId");
            long val = 0;
            if (ownerType.EqualsIgnoreCase("BD_OwnerOrg"))
            {
                val = Convert.ToInt64(dynamicObject["SupplyOrgId_Id"]);               
            }
            this.View.Model.SetValue(supplyOrgField, dynamicObject,val);
        }

        /// <summary>
        /// 入库组织字段默认（根据供应管理的供应类型取供应组织或需求组织）
        /// </summary>
        /// <param name="dynamicObject"></param>
        /// <param name="dynamicItem"></param>
        private void SetInStockOrgIdDefault(DynamicObject dynamicObject, dynamic dynamicItem)
        {
            // Picks the in-stock org from the demand org, the supply org and the supply source's
            // entries. It is skipped while copying rows. Each result is kept only if that org has
            // the in-stock field's org functions.
            if (this.OperationNumber.Equals("CopyEntryRow"))
            {
                return;
            }
            long demandOrgId = Convert.ToInt64(dynamicObject["DemandOrgId_Id"]);
            long supplyOrgId = Convert.ToInt64(dynamicObject["SupplyOrgId_Id"]);
            OrgField inStockOrgField = (OrgField)this.View.BusinessInfo.GetField("FInStockOrgId");
            long inStockOrgId = 0;
            if (supplyOrgId == 0)
            {
                this.View.Model.SetValue(inStockOrgField, dynamicObject, inStockOrgId);
                return;
            }
            long[] funcOrgIds = OrganizationServiceHelper.GetOrgIdsByFuncId(this.Context, inStockOrgField.OrgFuncs);
            // When the demand and supply orgs are the same, that org is used if it has the
            // required functions, and 0 otherwise.
            if (demandOrgId == supplyOrgId)
            {
                if (funcOrgIds.Contains(demandOrgId))
                {
                    inStockOrgId = supplyOrgId;
                }
                this.View.Model.SetValue(inStockOrgField, dynamicObject, inStockOrgId);
                return;
            }
            long supplySourceId = Convert.ToInt64(((dynamicObject["MaterialId"] as DynamicObject)["MaterialPlan"] as DynamicObjectCollection).FirstOrDefault()["SupplySourceId_Id"]);
            if (supplySourceId == 0)
            {
                this.View.Model.SetValue(inStockOrgField, dynamicObject, inStockOrgId);
                return;
            }
            var supplyMgrMeta = MetaDataServiceHelper.Load(this.Context, "PLN_SUPPLYMANAGER") as FormMetadata;
            var supplyMgrDyNamicObj = BusinessDataServiceHelper.LoadSingle(this.Context, supplySourceId, supplyMgrMeta.BusinessInfo.GetDynamicObjectType());
            // The supply source must exist and belong to the row's demand org. Otherwise the
            // in-stock org is cleared.
            if (supplyMgrDyNamicObj == null || Convert.ToInt64(supplyMgrDyNamicObj["DemandOrgId_Id"]) != demandOrgId)
            {
                this.View.Model.SetValue(inStockOrgField, dynamicObject, 0);
                return;
            }
            var supplyMgrEntity = supplyMgrDyNamicObj["SUPPLYMANAGEENTRY"] as DynamicObjectCollection;
            // The entry for the row's supply org decides the result. SupplyType "1" gives the
            // supply org and any other value gives the demand org. No matching entry leaves the
            // value at 0.
            string supplyType = supplyMgrEntity.Where(w => Convert.ToInt64(w["SupplyOrgId_Id"]) == supplyOrgId)
                .Select(p => p["SupplyType"].ToString()).FirstOrDefault();
            long val = 0;
            if (!string.IsNullOrEmpty(supplyType))
            {
                inStockOrgId = supplyType.Equals("1") ? supplyOrgId : demandOrgId;
                val = funcOrgIds.Contains(inStockOrgId) ? inStockOrgId : 0;
            }
            this.View.Model.SetValue(inStockOrgField, dynamicObject, val);
        }


        #endregion

        #region 界面FORM计算方法  
        /// <summary>
        /// 生成集合
        /// </summary>
        /// <returns></returns>
        private List<DynamicObject> BuildROList(FilterParameter filterParam)
        {
            // Returns every record that the requirement order service finds for the filter
            // parameter.
            var dyROObjItems = RequirementOrderServiceHelper.GetRoByFilter(this.Context, filterParam);
            return dyROObjItems.ToList();
        }

        /// <summary>
        /// 根据当前页面选中行确定组织间需求单数据行
        /// </summary>
        /// <returns></returns>
        private List<DynamicObject> BuildRoItems(IEnumerable<ListSelectedRow> selectedRows)
        {
            // Loads the bills for the selected rows and returns each bill id once, in selection
            // order. Ids that fail to load are skipped. For example, selected ids 5, 7, 5 return
            // bills 5 and 7.
            List<DynamicObject> lstRoItem = new List<DynamicObject>();
            if (selectedRows.IsEmpty())
            {
                return lstRoItem;
            }

            IEnumerable<DynamicObject> dyBillItems = BusinessDataServiceHelper.Load(this.Context
                    ,selectedRows.Select(o => o.PrimaryKeyValue).ToArray(), this.TargetBusinessInfo.GetDynamicObjectType()); // 明细视图 可能重复ROID
            
            if (dyBillItems.IsEmpty())
            {
                return lstRoItem;
            }
            HashSet<long> selIds = new HashSet<long>();

            // Grouping by Id keeps the first loaded object for each id, so repeated ids in the
            // load result do not break ToDictionary.
            var dicQueryItems = dyBillItems.GroupBy((g) => g.GetDynamicValue<long>("Id"))
                .ToDictionary(d => d.Key, v => v.First());
            foreach (var item in selectedRows)
            {
                long id = Convert.ToInt64(item.PrimaryKeyValue);
                DynamicObject outData;

                if (dicQueryItems.TryGetValue(id, out outData) && !selIds.Contains(id))
                {
                    lstRoItem.Add(outData);
                    selIds.Add(id);
                }
            }
            return lstRoItem;
        }

        /// <summary>
        /// 物料选择触发事件更新关系
        /// </summary>
        private void MtrlSelected(DynamicObject dynamicObject, dynamic dynamicItem)
        {
            // Sets the units and reserve type from the chosen material. It is skipped while
            // copying rows, and both units are cleared when the material is removed.
            if (OperationNumber.Equals("CopyEntryRow"))
            {
                return;
            }
            var unitField = this.View.BusinessInfo.GetField("FUnitId");
            var baseUnitfield = this.View.BusinessInfo.GetField("FBaseUnitId");
            var mid = dynamicObject.GetDynamicObjectItemValue<DynamicObject>("MaterialId");
            if (mid == null)
            {
                this.View.Model.SetValue(unitField, dynamicObject, 0);
                this.View.Model.SetValue(baseUnitfield, dynamicObject, 0);
                return;
            }
            var materialViewObject = (MaterialView)mid;
           
            long curUnit = 0;
            // The entered unit depends on the material's ErpClsID. "1" takes the purchase unit,
            // "3" takes the subcontract unit, and any other value takes the production unit. The
            // base unit and the reserve type come from the base and plan lists in all cases.
            switch (materialViewObject.MaterialBaseList.FirstOrDefault().ErpClsID)
            {
                case "1":
                    //采购
                    curUnit = materialViewObject.MaterialPurchaseList.FirstOrDefault().PurchaseUnitID_Id;
                    break;
                case "3":
                    //委外
                    curUnit = materialViewObject.MaterialSubconList.FirstOrDefault().SubconUnitId_Id;
                    break;
                default:
                    //自制
                    curUnit = materialViewObject.MaterialProduceList.FirstOrDefault().ProduceUnitId_Id;
                    break;
            }
            long curbaseUnit = materialViewObject.MaterialBaseList.FirstOrDefault().BaseUnitId_Id;
            this.View.Model.SetValue(unitField, dynamicObject, curUnit);
            this.View.Model.SetValue(baseUnitfield, dynamicObject, curbaseUnit);
            var reserveField = this.View.BusinessInfo.GetField("FReserveType");
            this.View.Model.SetValue(reserveField, dynamicObject,materialViewObject.MaterialPlanList.FirstOrDefault().ReserveType);                 
        }

        /// <summary>
        /// 设定供应物料关联的物料BOM字段
        /// </summary>
        /// <param name="dynamicObject"></param>
        /// <param name="dynamicItem"></param>
        private void SetSupplyMaterialId(DynamicObject dynamicObject, dynamic dynamicItem)
        {
            // Finds the supply org's material that corresponds to the demand material. It becomes
            // 0 when either the material or the supply org is missing. BOM lookups depend on this
            // value being non-zero.
            if (this.OperationNumber.Equals("CopyEntryRow"))
            {
                return;
            }
            long mtrlId = 0;
            long demMtlId = Convert.ToInt64(dynamicObject["MaterialId_Id"]);
            long supOrgId = Convert.ToInt64(dynamicObject["SupplyOrgId_Id"]);
            if (demMtlId != 0 && supOrgId != 0)
            {
                mtrlId = PlanOrderServiceHelper.GetMtrl(this.Context, supOrgId, demMtlId);
            }
            var supplyMtl = this.View.BusinessInfo.GetField("FSupplyMaterialId");
            this.View.Model.SetValue(supplyMtl, dynamicObject, mtrlId);           
        }


        /// <summary>
        /// 根据物料的计划策略锁定计划跟踪号
        /// </summary>
        /// <param name="dynamicObject"></param>
        /// <param name="dynamicItem"></param>
        private void LockChildMtoNo(DynamicObject dynamicObject, dynamic dynamicItem)
        {
            // The MTO number is editable only when the material's manufacture policy has PlanMode
            // "1" or "2". In every other case, including no material or no policy, it is cleared
            // and disabled under the style tag "MfgPolicy".
            bool isOpen = false;
            var obj = (RequirementOrderBillView)dynamicObject;
            Field mTFiled = this.View.BusinessInfo.GetField("FMtoNo");
            if (obj.MaterialId_Id == 0)
            {
                this.View.Model.SetValue(mTFiled, dynamicObject, string.Empty);
                this.View.StyleManager.SetEnabled(mTFiled, dynamicObject, "MfgPolicy", isOpen);
                return;
            }
            long mfgPolId = obj.MaterialId.MaterialPlanList.FirstOrDefault().MfgPolicyId_Id;
            if (mfgPolId == 0)
            {
                this.View.Model.SetValue(mTFiled, dynamicObject, string.Empty);
                this.View.StyleManager.SetEnabled(mTFiled, dynamicObject, "MfgPolicy", isOpen);
                return;
            }
            var metamgp = MetaDataServiceHelper.Load(this.Context, "PLN_MANUFACTUREPOLICY") as FormMetadata;
            var dym = metamgp.BusinessInfo.GetDynamicObjectType();
            var lo = BusinessDataServiceHelper.LoadSingle(this.Context,mfgPolId, dym);
            var mgpView = (MfgPolicyView)lo;
            isOpen = mgpView.PlanMode.Equals("1") || mgpView.PlanMode.Equals("2");
            if (!isOpen)
            {
                this.View.Model.SetValue(mTFiled, dynamicObject, string.Empty);
            }
            this.View.StyleManager.SetEnabled(mTFiled, dynamicObject, "MfgPolicy", isOpen);
        }

        /// <summary>
        /// 还原供应基本数量事件
        /// </summary>
        /// <param name="roRowItem"></param>
        /// <param name="dynamicObject"></param>
        private void ResetBaseFirmQty(DynamicObject roRowItem, dynamic dynamicObject)
        {
            // Recomputes the base firm quantity from the firm quantity, converting from the row's
            // unit to its base unit. For example, with a rate of 12 base per unit, a firm quantity
            // of 2 gives 24.
            var baseFirmField = this.MyBusinessInfo.GetField("FBaseFirmQty");
            RequirementOrderBillView orderObj = (RequirementOrderBillView)roRowItem;
            GetUnitConvertRateArgs arg = new GetUnitConvertRateArgs
            {
                MaterialId = orderObj.MaterialId_Id,
                MasterId = (orderObj.MaterialId == null) ? 0 : orderObj.MaterialId.MsterID,
                SourceUnitId = orderObj.UnitID_Id,
                DestUnitId = orderObj.BaseUnitId_Id
            };
            var unitConvert = UnitConvertServiceHelper.GetUnitConvertRate(this.Context, arg);
            var baseQty = unitConvert.ConvertQty(orderObj.FirmQty, "");
            this.View.Model.SetValue(baseFirmField, roRowItem, baseQty);
        }

        /// <summary>
        /// 还原供应剩余数量
        /// </summary>
        /// <param name="roRowItem"></param>
        /// <param name="dynamicObject"></param>
        private void ResetReMainQty(DynamicObject roRowItem, dynamic dynamicObject)
        {
            // Converts in the opposite direction, from the base unit to the entered unit. For
            // example, with 12 base per unit, a remaining base quantity of 24 shows as 2.
            var remainField = this.MyBusinessInfo.GetField("FReMainQty");
            RequirementOrderBillView orderObj = (RequirementOrderBillView)roRowItem;
            GetUnitConvertRateArgs arg = new GetUnitConvertRateArgs
            {
                MaterialId = orderObj.MaterialId_Id,
                MasterId = (orderObj.MaterialId == null) ? 0 : orderObj.MaterialId.MsterID,
                SourceUnitId = orderObj.BaseUnitId_Id,
                DestUnitId = orderObj.UnitID_Id
            };
            var unitConvert = UnitConvertServiceHelper.GetUnitConvertRate(this.Context, arg);
            var baseQty = unitConvert.ConvertQty(orderObj.ReMainBaseQty, "");
            this.View.Model.SetValue(remainField, roRowItem, baseQty);
        }

        /// <summary>
        /// 取供应组织过滤条件
        /// </summary>
        /// <param name="demandOrgId"></param>
        /// <param name="demandMtrlId"></param>
        /// <returns></returns>
        private string GetSupplyOrgFilter(long demandOrgId, long demandMtrlId)
        {
            // Candidates are the orgs related to the demand org in both directions of the plan
            // relation, plus the demand org itself. When the material lookup is not Base strategy,
            // only orgs that hold the material are kept. The demand org is then removed.
            string filter = "1=0";
            long[] mtrlOrgIds = PlanOrderServiceHelper.GetOrgIdByMtrlId(this.View.Context,demandMtrlId);
            List<long> ordIds = PLNCommonServiceHelper.GetOrgByPlanRelation(this.View.Context, demandOrgId, true);
            List<long> ordIds2 = PLNCommonServiceHelper.GetOrgByPlanRelation(this.View.Context, demandOrgId, false);
            ordIds.AddRange(ordIds2);
            ordIds.Add(demandOrgId);

            List<long> inOrg = new List<long>();
            var demandMtlField = this.View.BusinessInfo.GetField("FMaterialId") as BaseDataField;
            if (demandMtlField.LookUpObject.StrategyType != Enu_BaseDataStrategyType.Base)
            {
                // Example: relations {2, 3} and {4}, demand org 1, material orgs {1, 3, 4}.
                // Distinct gives {2, 3, 4, 1}, the material filter leaves {3, 4, 1}, and removing
                // 1 gives "FOrgId in (3,4)". An empty result keeps "1=0".
                inOrg = ordIds.Distinct().Where(e => mtrlOrgIds.Contains(e)).Except(new List<long>() { demandOrgId }).ToList();
            }
            else
            {
                inOrg = ordIds.Distinct().Except(new List<long>() { demandOrgId }).ToList();
            }
            if (inOrg.Count > 0)
            {
                filter = string.Format("FOrgId in ({0})", string.Join(",", inOrg));
            }
            return filter;
        }

        /// <summary>
        /// 取物料过滤条件
        /// </summary>
        /// <param name="sysFilter"></param>
        /// <param name="rowIndex"></param>
        /// <returns></returns>
        private string GetMaterialFilterSql(string sysFilter, int rowIndex)
        {
            // The initial "1=0" is always replaced. The filter restricts materials to the demand
            // org's use org and is ANDed after any filter already present. For example, demand org
            // 100 and an existing filter X give "X AND  FUseOrgId = 100".
            string filter = "1=0";
            long demandOrgId = MFGBillUtil.GetValue<long>(this.View.Model, "FDemandOrgId", rowIndex);
            filter = string.Format(" FUseOrgId = {0}", demandOrgId);
            //如果有过滤

            if (!string.IsNullOrWhiteSpace(sysFilter))
            {
                return sysFilter + " AND " + filter; //默认过滤
            }
            return filter;
        }

        /// <summary>
        /// 取BOM过滤条件
        /// </summary>
        /// <returns></returns>
        private string GetBomFilter(string filter,int rowIndex)
        {
            // A null incoming filter is treated as empty. FBOMCATEGORY='1' is always required. The
            // BOM ids come from the supply material's msterID, the supply org and the row's aux
            // property.
            if (filter == null)
                filter = string.Empty;
            string addFilter = " FBOMCATEGORY='1' ";
            var mtlId = this.View.Model.GetValue("FSupplyMaterialId", rowIndex);
            if (mtlId == null)
            {
                addFilter += string.Format(" AND FMATERIALID = {0} ", 0);
            }
            else
            {
                long mtlInt = (mtlId as DynamicObject).GetDynamicValue<long>("msterID");
                long supOrgId = MFGBillUtil.GetValue<long>(this.View.Model, "FSupplyOrgId", rowIndex);
                DynamicObject[] batchEntity = (this.View.Model.DataObject["BatchEntity"] as DynamicObjectCollection).ToArray();

                long auxId = Convert.ToInt64(batchEntity[rowIndex]["AuxPropId_Id"]);
                List<long> bomIds = BOGaldeRoHelper.GetApprovedBomIdByOrgId(this.View.Context,mtlInt, supOrgId,auxId);
                // When no approved BOM matches, "FID = 0" is added instead of an empty IN list,
                // which would not be valid SQL.
                if (!bomIds.IsEmpty())
                {
                    addFilter += string.Format(" AND FID IN ({0}) ", string.Join(",", bomIds));
                }
                else
                {
                    addFilter += string.Format(" AND FID = {0} ", 0);
                }
            }
            // The BOM condition is ANDed onto the existing filter, or used alone when that filter
            // is empty.
            filter += filter.Length > 0 ? " AND " + addFilter:addFilter;

            return filter;
        }

        private string GetDemandOrgFilter()
        {
            // Demand org candidates are the union of orgs holding any of function ids "101", "104"
            // or "103". With none, the filter stays "1=0".
            string filter = "1=0";
            var orgids = OrganizationServiceHelper.GetOrgIdsByFuncId(this.Context, "101");
            var orgids2 = OrganizationServiceHelper.GetOrgIdsByFuncId(this.Context, "104");
            var orgids3 = OrganizationServiceHelper.GetOrgIdsByFuncId(this.Context, "103");
            IEnumerable<long> curOrgs = orgids.Union(orgids2).Union(orgids3).Distinct();
            if (curOrgs.Count() > 0)
            {
                filter = string.Format("FORGID IN ({0})", string.Join(",", curOrgs));
            }
            return filter;
        }

        /// <summary>
        /// 取供应组织仓库管理的入库组织
        /// </summary>
        /// <param name="demandOrgId"></param>
        /// <param name="supplyOrgId"></param>
        /// <returns></returns>
        private string GetInStockOrgFilter(long demandOrgId, long supplyOrgId)
        {
            // In-stock orgs must be related to both sides. The demand org's relations plus itself
            // are intersected with the supply org's relations plus itself. For example, demand 1
            // related to {2} and supply 3 related to {2, 1} give {2, 1} and {2, 1, 3}, so the
            // filter is "FOrgId in (2,1)". With no overlap, the filter falls back to the demand
            // org alone.
            string filter = string.Format("FOrgId={0}",demandOrgId);
            List<long> dOrgIds = PLNCommonServiceHelper.GetOrgByPlanRelation(this.Context, demandOrgId, true);
            List<long> dOrgIds2 = PLNCommonServiceHelper.GetOrgByPlanRelation(this.Context, demandOrgId, false);
            List<long> sOrgIds = PLNCommonServiceHelper.GetOrgByPlanRelation(this.Context, supplyOrgId, true);
            List<long> sOrgIds2 = PLNCommonServiceHelper.GetOrgByPlanRelation(this.Context, supplyOrgId, false);
            dOrgIds.AddRange(dOrgIds2);
            dOrgIds.Add(demandOrgId);
            sOrgIds.AddRange(sOrgIds2);
            sOrgIds.Add(supplyOrgId);

            List<long> inOrgs = dOrgIds.Where((e) => sOrgIds.Contains(e)).ToList();
            if (inOrgs.Count > 0)
            {
                filter = string.Format("FOrgId in ({0})", string.Join(",", inOrgs));
            }
            return filter;
        }

        /// <summary>
        /// 取释放预留行对应的单据编号及分录序号
        /// </summary>
        /// <param name="opEntry"></param>
        /// <param name="lstReleaseRow"></param>
        /// <returns></returns>
        private Dictionary<string, string> GetBillNOAndSeqNo(Entity opEntry, List<ReleaseRowInfo> lstReleaseRow)
        {
            // Builds display text for each release row, keyed by the row's primary key. Bills are
            // loaded from the cache by distinct inter id. Rows whose bill is not found or has a
            // blank bill number get no entry.
            Dictionary<string, string> dicNoSeqNo = new Dictionary<string, string>();
            List<object> lstInterIds = lstReleaseRow.Select(p => (object)p.InterID).ToList();
            Field billNoField = this.TargetBusinessInfo.GetBillNoField();
            if (billNoField == null)
            {
                return dicNoSeqNo;
            }
            DynamicObject[] billItems = BusinessDataServiceHelper.LoadFromCache(this.View.Context,
                lstInterIds.Distinct().ToArray(), this.TargetBusinessInfo.GetDynamicObjectType());
            var dicBillItems = billItems.GroupBy(p => p["Id"].ToString()).ToDictionary(k => k.Key);

            foreach (var item in lstReleaseRow)
            {
                string noSeqNo = string.Empty;
                IGrouping<string, DynamicObject> billGroup;
                if (!dicBillItems.TryGetValue(item.InterID, out billGroup))
                {
                    continue;
                }
                DynamicObject billItem = billGroup.ToList().ElementAt(0);
                string billNo = billItem[billNoField.PropertyName].ToString();
                if (string.IsNullOrWhiteSpace(billNo))
                {
                    continue;
                }
                noSeqNo = string.Format(ResManager.LoadKDString("单据编号:{0}", "015065000003366", SubSystemType.MFG), billNo);
                // An entry sequence number is appended only when the entry passed in is an
                // EntryEntity and a row with the release row's entry id exists. Otherwise the text
                // holds just the bill number.
                if (opEntry is EntryEntity)
                {
                    var entryRows = billItem[opEntry.DynamicProperty.Name] as DynamicObjectCollection;
                    var entryRow = entryRows.Where(p => p["Id"].ToString() == item.EntryID).FirstOrDefault();
                    if (entryRow == null)
                    {
                        continue;
                    }
                    object seq = opEntry.SeqDynamicProperty.GetValue(entryRow);
                    if (seq != null)
                    {
                        int seqNo = Convert.ToInt32(seq);
                        noSeqNo += string.Format(ResManager.LoadKDString(",第{0}分录", "015065000003367", SubSystemType.MFG), seqNo);
                    }
                }
                dicNoSeqNo[item.GetPkKey()] = noSeqNo;
            }
            return dicNoSeqNo;
        }

        #endregion

        #region 表单特性计算方法


        /// <summary>
        /// 业务数据之外的设置到默认使用组织
        /// </summary>
        /// <param name="rowData">提交数据的转换过程行</param>
        /// <param name="billData">包含分录信息的业务数据对象</param>
        public override void RowDataMapToBillData(DynamicObject rowData, DynamicObject billData)
        {
            // A blank DemandType is set to "0" before the mapped bill data is saved. A non-blank
            // value is kept.
            var demandType = billData.GetDynamicValue<string>("DemandType");
            if (demandType.IsNullOrEmptyOrWhiteSpace())
            {
                billData.SetDynamicObjectItemValue("DemandType", "0"); //需求类型为空时默认为0
            }
        }

        #endregion

        #endregion

        #region 附加方法        

        /// <summary>
        /// 弹出显示过滤条件方案
        /// </summary>
        /// <param name="OnInitialize">进来表单初始化事件调用</param>
        private void ShowFilter(bool OnInitialize = false)
        {
            // Opens the filter dialog for PLN_BATCHROEDIT with the PLN_REQUIREMENTORDERFILTER
            // scheme form. The callback binds the matching rows, stores the scheme's column
            // setting and applies column visibility. A result with no rows leaves the grid and
            // column setting unchanged.
            MFGBillUtil.ShowFilterForm(this.View, "PLN_BATCHROEDIT",null, (filterResult) =>
            {
                if (filterResult.ReturnData is FilterParameter)
                {
                    FilterParameter filterParamatere = filterResult.ReturnData as FilterParameter;
                    List<DynamicObject> datas = this.BuildROList(filterParamatere);
                    if (datas.IsEmpty())
                    {
                        return;
                    }
                    this.BindItemsToView(datas);
                    this.ColumnSetting = filterParamatere.SchemeEntity.ColumnSetting;
                    this.SetEntryFieldVisableByFliter(filterParamatere, null);
                    return;
                }
                // A dialog result that is not a filter parameter, such as a cancel, closes the
                // whole form only when the dialog was opened during loading.
                if (OnInitialize)
                {
                    this.View.Close();
                }
            }, "PLN_REQUIREMENTORDERFILTER");
        }

        /// <summary>
        /// 显示预留修改界面
        /// </summary>
        /// <param name="inputParam"></param>
        private void ShowReserveView(object inputParam)
        {
            // Opens the reserve editor as a single-select 800 x 600 form. Its input is passed
            // through the view session under "FormInputParam" and removed when the editor closes.
            DynamicFormShowParameter param = new DynamicFormShowParameter();
            param.ParentPageId = this.View.PageId;
            param.MultiSelect = false;
            param.FormId = "PLN_RESERVEEDIT";
            param.Height = 600;
            param.Width = 800;
            if (inputParam != null)
            {
                this.View.Session["FormInputParam"] = inputParam;
            }
            this.View.ShowForm(param, (result) =>
            {
                if (inputParam != null)
                {
                    this.View.Session.Remove("FormInputParam");
                }
            });
        }

         /// <summary>
        /// 属性改变未关闭记录可编辑
        /// </summary>
        private void LockFieldWhenClosed(DynamicObject dynamicObject, dynamic item)
        {
            // Rows whose IsClosed is "A" are left as they are. Any other value disables every
            // field of the row except FChoose, so the row can still be selected for unclose.
            var isClosed = dynamicObject.GetDynamicValue<string>("IsClosed", default(string));

            if (isClosed.EqualsIgnoreCase("A"))
            {
                return;
            }
            var allField = this.MyBusinessInfo.GetFieldList();
            if (allField.IsEmpty())
            {
                return;
            }
            Field selField = this.MyBusinessInfo.GetField("FChoose");
            allField.Remove(selField); //选择标志列不能锁定
            allField.ForEach((i) =>
            {
                this.View.StyleManager.SetEnabled(i.Key, dynamicObject, i.PropertyName, false);
            });
        }

        /// <summary>
        /// 显示物料供需综合详情
        /// </summary>
        private void ShowMtrlDSDetailRpt()
        {
            // Shows the material supply-demand report for the current grid row in one of two
            // panels. The report is not reopened when the row's bill id matches the last one
            // shown.
            DynamicObject currRow = null;
            int rowIndex;
            //获取当前行
            if (!this.View.Model.TryGetEntryCurrentRow("FBatchEntity", out currRow, out rowIndex))
            {
                return;
            }

            long currentId = currRow.GetDynamicValue<long>("Id");

            if (currentId == this.CurrShowRptBillId)
            {
                return;
            }

            // The id is recorded before the cache and compute-id checks, so those early returns
            // also count as "already shown" for that id.
            this.CurrShowRptBillId = currentId;

            DynamicObject currBill;
            if (!this.BillDataCache.TryGetValue(currentId, out currBill))
            {
                return;
            }

            var computeId = currBill.GetDynamicValue<string>("ComputeId");
            var computerNo = currBill.GetDynamicValue<string>("ComputerNo");
            // The compute id is checked both for blankness and against the valid ids returned by
            // the MRP log service. Either failure shows a message and opens nothing.
            var validComputeIds = MRPLogServiceHelper.GetValidComputeIds(
                                            this.Context, new List<string>() { computeId });
            if (computeId.IsNullOrEmptyOrWhiteSpace() || validComputeIds.IsEmpty())
            {
                this.View.ShowMessage(ResManager.LoadKDString("运算编号为空或运算编号已删除！", "015098000012770", SubSystemType.MFG), MessageBoxType.Notice);
                return;
            }
            
            //动作：显示明细容器中第【2】个面板；
            var fSpliteContainer = this.View.GetControl<SplitContainer>("FSpliteContainer");
            var fSpliteContainer1 = this.View.GetControl<SplitContainer>("FSpliteContainer1");
            fSpliteContainer.HideSecondPanel(false);
          
            // The two page ids let the report switch panels. If the left page (FPanel1) is open,
            // it is closed and the report opens on the right (FPanel2). If the right page is open,
            // it is closed and the report opens on the left. With neither open, it opens on the
            // left, so repeated calls alternate left, right, left.
            string mtlDSDetailRptPageId = LMtrlDSDetailRptPageId;
            string mtlDSDetailPanelTag = "FPanel1";
            
            //如果左侧打开则销毁关闭，开右侧
            var leftOpenPage = this.View.GetView(LMtrlDSDetailRptPageId);
            var rightOpenPage = this.View.GetView(RMtrlDSDetailRptPageId);
            if (!leftOpenPage.IsNullOrEmpty())
            {
                // Closing the page alone is not enough. SendDynamicFormAction forwards the close
                // to the parent page, which the existing comment says lets the frame switch views
                // correctly.
                leftOpenPage.Close();
                //页面关闭必须有加入 SendDynamicFormAction，将关闭的请求发送给父页面，这样表单才可以先后都可以打开，
                //框架会在关闭后根据此对象的情况做出正确的主界面切换
                 this.View.SendDynamicFormAction(leftOpenPage);
                fSpliteContainer1.HideFirstPanel(true);
                mtlDSDetailRptPageId = RMtrlDSDetailRptPageId;
                mtlDSDetailPanelTag= "FPanel2";
            }else if (!rightOpenPage.IsNullOrEmpty())
            {
                rightOpenPage.Close();
                this.View.SendDynamicFormAction(rightOpenPage);
                fSpliteContainer1.HideSecondPanel(true);
            }

            var mtlId = currBill.GetDynamicValue<long>("MaterialId_Id");
            var lstMaterialId = new List<string>() { mtlId.ToString() };
            // The report opens embedded in the chosen panel for the single material of the row. It
            // receives the compute id and number, hides its filter and menus, and names
            // PLN_REQUIREMENTORDER as the parent form.
            SysReportShowParameter param = new SysReportShowParameter();
            param.FormId = "PLN_MtrlSupplyDemandDetailRpt";
            param.ParentPageId = this.View.PageId;
            param.PageId = mtlDSDetailRptPageId;
            param.OpenStyle.ShowType = ShowType.EntrySeparatedPanel;
            param.OpenStyle.TagetKey = mtlDSDetailPanelTag;
            param.IsShowFilter = false;
            param.CustomParams.Add("ParentFormId", "PLN_REQUIREMENTORDER");
            param.CustomParams.Add("ComputeId", computeId);
            param.CustomParams.Add("ComputerNo", computerNo);
            param.CustomComplexParams.Add("LstMaterialId", lstMaterialId);
            param.CustomComplexParams.Add("IsHideMenus", true);
            this.View.ShowForm(param);     
        }

        #endregion

        #region 附加字段

        /// <summary>
        /// 界面页面功能Tag 保持拆分订单和批量编辑保持一至
        /// </summary>
        private bool IsFilterLoad = true;

        /// <summary>
        /// 显示物料供需页面透视表Tag
        /// </summary>
        private string LMtrlDSDetailRptPageId = Guid.NewGuid().ToString();

        /// <summary>
        /// 显示物料供需页面透视表Tag
        /// </summary>
        private string RMtrlDSDetailRptPageId = Guid.NewGuid().ToString();
        #endregion

        #region 操作权限验证

        /// <summary>
        /// 操作对应的按钮字典
        /// </summary>
        private Dictionary<string, string> _dicOperationMap = new Dictionary<string, string>();
        
        /// <summary>
        /// 校验工具条按钮对应操作的权限
        /// </summary>
        protected override bool VaildateOperationPermission(string operationNum)
        {
            // Operation numbers missing from the map always pass. Mapped ones are checked against
            // the permission item of the target form's operation. For example, "CopyEntryRow" maps
            // to "New", so copying a row needs New permission. A failed check shows the
            // operation's name.
            bool result = true;
            FormOperation formOperation = null;
            String aimOperation = string.Empty;
            if (_dicOperationMap.TryGetValue(operationNum, out aimOperation))
            {
                formOperation = this.TargetBusinessInfo.GetForm().GetOperation(aimOperation);
                if (formOperation != null)
                {
                    result = base.ValidatePermission(formOperation.PermissionItemId);
                }
                if (!result)
                {
                    this.View.ShowMessage(string
                        .Format(ResManager.LoadKDString("没有“组织间需求单”的“{0}”权限！", "015098000013550", SubSystemType.MFG) 
                            , formOperation.OperationName), MessageBoxType.Notice);
                }
            }
            return result;
        }

        /// <summary>
        /// 构建工具条Operation 映射【组织间需求单未设置，拆分按钮，查询按钮】
        /// </summary>
        private void BulidBarKeyMap()
        {
            // Several toolbar keys share one operation. The split and plain audit, submit and
            // reserve buttons map to the same operations, and both new-row and copy-row map to
            // "New".
            _dicOperationMap[("tbSave")] = "Save";
            _dicOperationMap["tbAudit"] = "Audit";//审核
            _dicOperationMap["tbSplitAudit"] = "Audit"; //拆分审核
            _dicOperationMap["tbSubmit"] = "Submit";//提交
            _dicOperationMap["tbSplitSubmit"] = "Submit";//拆分提交                       
            _dicOperationMap["tbUnAudit"] = "UnAudit"; //反审核
            _dicOperationMap["tbCancel"] = "CancelAssign"; //作废
            _dicOperationMap["tbDelete"] = "Delete"; //删除
            _dicOperationMap["tbSelBill"] = "Edit";  //选单
            _dicOperationMap["tbBillClose"] = "HandClose";   //手工关闭
            _dicOperationMap["tbBillUnClose"] = "HandUnClose";  //手工反关闭

            _dicOperationMap["tbSplitReserve"] = "ReserveEdit";//拆分预留
            _dicOperationMap["tbReserveEdit"] = "ReserveEdit";//修改预留
            _dicOperationMap["tbReserveRelease"] = "ManualReleaseReserve";//释放预留
            _dicOperationMap["NewEntry"] = "New";//新增行
            _dicOperationMap["CopyEntryRow"] = "New"; //复制行
        }

        #endregion

        #region 行状态联动处理

        /// <summary>
        /// 清除界面基础资料字段
        /// </summary>
        /// <param name="roRowItem"></param>
        /// <param name="dynamicObject"></param>
        private void ClearBaseDataFieldByDemandOrg(DynamicObject roRowItem, dynamic dynamicObject)
        {
            // Passes the demand org field to ClearBaseDataField, so fields scoped by the demand
            // org are reset after the demand org changes.
            this.ClearBaseDataField(this.DemandOrgField, roRowItem);
        }

        /// <summary>
        /// 清除界面基础资料字段
        /// </summary>
        /// <param name="orgField">将使用该组织字段进行关联的字段值重置为0</param>
        /// <param name="roRowItem"></param>
        private void ClearBaseDataField(OrgField orgField, DynamicObject roRowItem)
        {
            // Every base-data field whose OrgFieldKey equals the given org field's key is reset to
            // 0 on the row. Fields with no org key are skipped.
            var allField = this.MyBusinessInfo.GetFieldList();
            //其他业务组织字段参照需求组织进行设置
            foreach (var c in allField)
            {
                if (c is BaseDataField)
                {
                    var bdF = c as BaseDataField;
                    if (bdF.OrgFieldKey.IsNullOrEmptyOrWhiteSpace())
                    {
                        continue;
                    }
                    if (bdF.OrgFieldKey.Equals(orgField.Key))
                    {
                        this.View.Model.SetValue(c, roRowItem, 0);
                    }
                }
                //如果使用的组织为主业务组织的时候进行状态设置
                if (orgField.IsMainOrgField() && c is BillStatusField)
                {
                    var bsF = c as BillStatusField;
                    this.View.Model.SetValue(c, roRowItem, bsF.DefValue.Value);
                    this.SetEntryFieldEnabledByStatus();                 
                }

            }
        } 

        #endregion
    }
}

/*
 * Drives a simulated-MRP bill form. Its entry rows list demand lines from sales orders, forecasts
 * or direct entry. These lines go to the MRP calculation wizard, and afterwards a supply/demand
 * report opens in a split panel. OnInitialize fills two handler dictionaries that BarItemClick,
 * EntryBarItemClick and AfterDoOperation consult, so button keys and successful operations reach
 * the selection, calculation and acceptance methods. The chosen plan scheme limits the allowed
 * demand forms, bill types, organisations and enabled buttons, and sets the demand date window.
 * FSIMUSTATUS is the shared state: edits, saves and scheme changes reset it to "A", while MrpCal,
 * HandleClose and the copy logic move or read it.
 */
using System;
using System.Collections;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.ComponentModel;
using System.Data;
using System.Linq;
using System.Text;
using Kingdee.BOS;
using Kingdee.BOS.Core.Bill;
using Kingdee.BOS.Core.Bill.PlugIn;
using Kingdee.BOS.Core.Bill.PlugIn.Args;
using Kingdee.BOS.Core.BusinessFlow.ReserveLogic;
using Kingdee.BOS.Core.DependencyRules;
using Kingdee.BOS.Core.DynamicForm;
using Kingdee.BOS.Core.DynamicForm.PlugIn.Args;
using Kingdee.BOS.Core.DynamicForm.PlugIn.ControlModel;
using Kingdee.BOS.Core.Interaction;
using Kingdee.BOS.Core.Metadata;
using Kingdee.BOS.Core.Metadata.EntityElement;
using Kingdee.BOS.Core.Metadata.FieldElement;
using Kingdee.BOS.Core.Permission;
using Kingdee.BOS.Core.Report;
using Kingdee.BOS.Core.SqlBuilder;
using Kingdee.BOS.KDThread;
using Kingdee.BOS.Orm;
using Kingdee.BOS.Orm.DataEntity;
using Kingdee.BOS.Resource;
using Kingdee.BOS.ServiceHelper;
using Kingdee.BOS.Util;
using Kingdee.BOS.VerificationHelper;
using IxbeNo.BD.ServiceHelper;
using IxbeNo.Core.MFG;
using IxbeNo.Core.MFG.EnumConst;
using IxbeNo.Core.MFG.EntityHelper;
using IxbeNo.Core.MFG.PLN.ParamOption;
using IxbeNo.Core.MFG.PLN.Reserved;
using IxbeNo.Core.MFG.Utils;
using IxbeNo.MFG.PLN.Business.PlugIn.DynamicForm.WizardForm;
using IxbeNo.MFG.PLN.Business.PlugIn.DynamicForm.WizardForm.SelPlanObj;
using IxbeNo.MFG.Common;
using IxbeNo.MFG.Common.BusinessEntity.PLN;
using IxbeNo.MFG.ServiceHelper;
using IxbeNo.MFG.ServiceHelper.ENG;
using IxbeNo.MFG.ServiceHelper.PLN;
using IxbeNo.MFG.BusinessCommon.BillPlugIn;

namespace IxbeNo.MFG.PLN.Business.PlugIn.Bill.SimuMrp
{
    /// <summary>
    /// 插单模拟单据插件
    /// </summary>
    [Description("插单模拟单据插件")]
    public class SimuMrpBillEdit : AbstractMFGBillPlugIn
    {
        /// <summary>
        /// Page ids for the report pages in the two halves of FMtrlDSSpliteContainer. They are
        /// fixed for the life of the form, so ShowMtrlDSData can find the page it opened earlier
        /// through GetView, close it, and open the next report under the other id.
        /// </summary>
        private string MtrlDSPanelLPageId = SequentialGuid.NewGuid().ToString();
        private string MtrlDSPanelRPageId = SequentialGuid.NewGuid().ToString();
        /// <summary>
        /// Maps toolbar keys to handlers. CreateActionMapDic fills it once, and both BarItemClick
        /// and EntryBarItemClick read it, so a key registered here fires from the main toolbar and
        /// from an entry toolbar alike.
        /// </summary>
        private ConcurrentDictionary<string, Action> _barItemClickEventHandlers = new ConcurrentDictionary<string, Action>(new IgnoreCaseStringComparer());
        /// <summary>
        /// Maps operation ids to handlers. AfterDoOperation runs a handler only after the platform
        /// reports the operation as successful, never on a failed or missing result.
        /// </summary>
        private ConcurrentDictionary<string, Action> _operationEventHandlers = new ConcurrentDictionary<string, Action>(new IgnoreCaseStringComparer());
        /// <summary>
        /// DateTime.MinValue marks "not fetched yet" for CurrentSysDateTime. Once set, the value is
        /// never refreshed, so every date this form derives from it (window start, window end,
        /// default demand dates) uses the first server time read.
        /// </summary>
        private DateTime currentSysDate = DateTime.MinValue;
        /// <summary>
        /// Holds the row's auxiliary property id as it stood when the flex selector opened
        /// (captured in BeforeFlexSelect). AuxpropDataChanged(int) compares against it to skip BOM
        /// recalculation when the selection did not change, then stores the new id.
        /// </summary>
        private long lastAuxpropId;
        /// <summary>
        /// 计划方案元数据
        /// </summary>
        private FormMetadata _planSchemaMeta;

        /// <summary>
        /// Re-entrancy guard for the FPlanSchemaId branch of DataChanged. It is true only while a
        /// declined scheme change writes the old value back, so that nested change does not raise
        /// the confirmation box again.
        /// </summary>
        private bool noChanged;

        /// <summary>
        /// 计划方案元数据
        /// </summary>
        public FormMetadata GetSchemaMeta
        {
            // Loads the PLN_PLANSCHEME form metadata on first access and returns the same object
            // afterwards. If the cast yields null, the field stays null and the load is tried
            // again on the next access.
            get
            {
                if (this._planSchemaMeta == null)
                {
                    this._planSchemaMeta = Kingdee.BOS.ServiceHelper.MetaDataServiceHelper.Load(base.Context, "PLN_PLANSCHEME", true) as FormMetadata;
                }
                return this._planSchemaMeta;
            }
        }

        /// <summary>
        /// 获取服务器当前日期
        /// </summary>
        public DateTime CurrentSysDateTime
        {
            // Takes the server date from MFGServiceHelper.GetSysDate rather than the client clock.
            // GetStartDate uses only its Date part, while GetEndTime keeps the time of day.
            get
            {
                if (currentSysDate == DateTime.MinValue)
                {
                    currentSysDate = MFGServiceHelper.GetSysDate(this.Context);
                }
                return currentSysDate;
            }
        }

        public override void OnInitialize(InitializeEventArgs e)
        {
            base.OnInitialize(e);
            // The handler maps must be filled here, before any toolbar or operation event arrives;
            // otherwise the TryGetValue lookups find nothing and clicks are silently ignored. The
            // plug-in rule makes LockEntryMtoNo run on the demand row whenever FMaterialID is
            // picked through F7.
            this.CreateActionMapDic();
            //物料选择后锁定计划跟踪号
            View.RuleContainer.AddPluginRule("FSimuMrpBillEntry",
                RaiseEventType.AfterF7Select, this.LockEntryMtoNo, new[] { "FMaterialID" });
        }
        public override void AfterBindData(EventArgs e)
        {
            base.AfterBindData(e);
            // Each bind (opening or refreshing the bill) rebuilds the supply/demand report panel
            // for the bill's current FComputeId.
            this.ShowMtrlDSData();
        }

        public override void BeforeSave(BeforeSaveEventArgs e)
        {
            base.BeforeSave(e);
            // Runs before every save. When a bill in status "B" was edited, it discards the
            // simulation results, so the bill is saved in the uncalculated state.
            this.SaveBill();
        }

        public override void BarItemClick(BarItemClickEventArgs e)
        {
            //基类方法必须先调
            base.BarItemClick(e);

            //过滤仅拥有查看权限的用户
            string barKey = e.BarItemKey.ToUpperInvariant();
            // Only the two simulation buttons are gated. When MFGBillUtil.IsViewOnlyUser reports
            // true for them, the method returns before any handler lookup. Every other key goes
            // straight to the dictionary. The switch tests the upper-cased key, while the lookup
            // below uses e.BarItemKey as received.
            switch (barKey)
            {
                case "SIMUCAL":
                case "ACCEPTSIMURESULT":
                    if (MFGBillUtil.IsViewOnlyUser(View, e))
                    {
                        return;
                    }
                    break;
            }

            Action handler;
            // Keys that CreateActionMapDic did not register are left to the base class.
            if (!this._barItemClickEventHandlers.TryGetValue(e.BarItemKey, out handler))
                return;

            handler();
        }

        public override void EntryBarItemClick(BarItemClickEventArgs e)
        {
            //基类方法必须先调
            base.EntryBarItemClick(e);

            Action handler;
            // Entry toolbar clicks use the same map as the main toolbar, so a key such as tbExpand
            // runs its handler from either place.
            if (this._barItemClickEventHandlers.TryGetValue(e.BarItemKey, out handler))
            {
                handler();
            }

            // Any entry-toolbar click on the demand grid while the status is "B" moves the bill
            // back to "A" and clears the simulating user. It also disables tbSimuAccept and
            // enables tbSimuCal, so results cannot be accepted until the bill is recalculated.
            if (StringUtils.EqualsIgnoreCase(e.ParentKey, "FSimuMrpBillEntry"))
            {
                if (this.View.Model.GetValue("FSIMUSTATUS").Equals("B"))
                {
                    this.View.Model.SetValue("FSIMUSTATUS", "A");
                    this.View.Model.SetValue("FSIMUUSERID", null);
                    this.View.GetMainBarItem("tbSimuAccept").Enabled = false;
                    this.View.GetMainBarItem("tbSimuCal").Enabled = true;
                }
            }
        }

        public override void EntryButtonCellClick(EntryButtonCellClickEventArgs e)
        {
            base.EntryButtonCellClick(e);

            // Two grids support cell-button navigation. FOBILLNO in FOrderEntity opens the demand
            // source bill, and FDBILLNO in FReserveLinkDetail opens the linked supply bill. Both
            // pass a form id and a primary key to ShowFormBill, which ignores blank ids and the
            // key "0".
            string formId = string.Empty;
            string billId = string.Empty;
            //需求来源单据关联
            if (StringUtils.EqualsIgnoreCase(e.EntryKey, "FOrderEntity"))
            {
                Entity entity = View.BusinessInfo.GetEntity("FOrderEntity");
                DynamicObjectCollection row = Model.GetEntityDataObject(entity);
                // A negative row, an empty grid or a row past the end (for example row 3 in a
                // two-row grid) leaves nothing to open.
                if (e.Row < 0 || ListUtils.IsEmpty(row) || row.Count <= e.Row)
                {
                    return;
                }
                DynamicObject orderEntityItem = row[e.Row];
                switch (e.FieldKey.ToUpperInvariant())
                {
                    case "FOBILLNO":
                        formId = orderEntityItem.GetDynamicValue<string>("ObjectTypeId_Id");
                        billId = orderEntityItem.GetDynamicValue<string>("BillId");
                        this.ShowFormBill(formId, billId);
                        break;
                }
            }
            //需求关联后参考供给单据打开
            if (StringUtils.EqualsIgnoreCase(e.EntryKey, "FReserveLinkDetail"))
            {
                Entity entity = View.BusinessInfo.GetEntity("FReserveLinkDetail");
                DynamicObjectCollection row = Model.GetEntityDataObject(entity);
                // The same bounds check applies to the reserve-link grid.
                if (e.Row < 0 || ListUtils.IsEmpty(row) || row.Count <= e.Row)
                {
                    return;
                }
                DynamicObject orderEntityItem = row[e.Row];
                switch (e.FieldKey.ToUpperInvariant())
                {
                    case "FDBILLNO":
                        formId = orderEntityItem.GetDynamicValue<string>("DObjectTypeId_Id");
                        billId = orderEntityItem.GetDynamicValue<string>("DBillId");
                        this.ShowFormBill(formId, billId);
                        break;
                }
            }
        }

        public override void AfterDoOperation(AfterDoOperationEventArgs e)
        {
            base.AfterDoOperation(e);

            //如果操作没成功，不进行操作执行完后的操作项
            if (e.OperationResult == null || !e.OperationResult.IsSuccess) return;

            //操作执行结果确认没问题后，进行操作项的相应操作
            Action handler;
            // Failed or missing results have already returned above, so, for example, the SimuCal
            // operation opens the wizard only after the platform operation succeeded.
            if (!this._operationEventHandlers.TryGetValue(e.Operation.Id, out handler)) return;

            handler();
        }

        public override void BeforeF7Select(BeforeF7SelectEventArgs e)
        {
            base.BeforeF7Select(e);
            // Read for every F7 on the row; only the FBillTypeId and FMaterialID cases use it.
            string demandFormId = MFGBillUtil.GetValue<string>(View.Model, "FDemandFormId", e.Row, null, null);

            switch (e.FieldKey)
            {
                case "FBomID":
                    // Restricts the BOM list to approved BOMs for the row's material, supply
                    // organisation and auxiliary property, as built by GetBomId2Filter.
                    e.ListFilterParameter.Filter = this.GetBomId2Filter(e.ListFilterParameter.Filter, e.Row);
                    break;
                case "FBillTypeId":
                    // The bill-type list is narrowed to the row's demand form by FBILLFORMID. When
                    // the scheme selects bill types for that form, it is narrowed further by
                    // FBILLTYPEID. For example, with selected sales-order types X and Y, soFilter
                    // becomes " AND FBILLTYPEID IN ('X','Y') ".
                    string soFilter = "";
                    string foFilter = "";
                    PlanSchemaDataView schemaData = (PlanSchemaDataView)this.GetSchemaData();
                    if (!ObjectUtils.IsNullOrEmpty(schemaData))
                    {
                        var dsOptionList = schemaData.DSOptionList.DataEntities;
                        // Picks option rows that are selected and whose FormType string equals the
                        // numeric value of KdSO, and collects their bill type ids. The next query
                        // does the same for KdFO (forecasts).
                        List<string> soBillTypes = dsOptionList.Where(c =>
                        {
                            PlanSchemaDataView.DSOption dSOption = (PlanSchemaDataView.DSOption)c;
                            return dSOption.IsSelect && dSOption.FormType == Convert.ToString((int)IxbeNo.Core.MFG.EnumConst.Enums.PLN_MrpModel.Enu_DirectDemandSourceType.KdSO);
                        }).Select(c =>
                        {
                            PlanSchemaDataView.DSOption dSOption = (PlanSchemaDataView.DSOption)c;
                            return dSOption.BillTypeId_Id;
                        }).ToList();
                        List<string> foBillTypes = dsOptionList.Where(c =>
                        {
                            PlanSchemaDataView.DSOption dSOption = (PlanSchemaDataView.DSOption)c;
                            return dSOption.IsSelect && dSOption.FormType == Convert.ToString((int)IxbeNo.Core.MFG.EnumConst.Enums.PLN_MrpModel.Enu_DirectDemandSourceType.KdFO);
                        }).Select(c =>
                        {
                            PlanSchemaDataView.DSOption dSOption = (PlanSchemaDataView.DSOption)c;
                            return dSOption.BillTypeId_Id;
                        }).ToList();
                        // When the scheme selects no bill types of a kind, that kind's filter
                        // stays empty and only the form filter below applies.
                        if (!ListUtils.IsEmpty(soBillTypes))
                        {
                            soFilter = $" AND FBILLTYPEID IN ('{string.Join("','", soBillTypes)}') ";
                        }
                        if (!ListUtils.IsEmpty(foBillTypes))
                        {
                            foFilter = $" AND FBILLTYPEID IN ('{string.Join("','", foBillTypes)}') ";
                        }
                    }

                    // A demand form other than these two adds no bill-type filter at all.
                    if (StringUtils.EqualsIgnoreCase(demandFormId, "SAL_SaleOrder"))
                    {
                        if (ObjectUtils.IsNullOrEmptyOrWhiteSpace(e.ListFilterParameter.Filter))
                        {
                            e.ListFilterParameter.Filter = " FBILLFORMID = 'SAL_SaleOrder' " + soFilter;
                        }
                        else
                        {
                            e.ListFilterParameter.Filter += " AND FBILLFORMID = 'SAL_SaleOrder' " + soFilter;
                        }
                    }
                    else if (StringUtils.EqualsIgnoreCase(demandFormId, "PLN_FORECAST"))
                    {
                        if (ObjectUtils.IsNullOrEmptyOrWhiteSpace(e.ListFilterParameter.Filter))
                        {
                            e.ListFilterParameter.Filter = " FBILLFORMID = 'PLN_FORECAST' " + foFilter;
                        }
                        else
                        {
                            e.ListFilterParameter.Filter += " AND FBILLFORMID = 'PLN_FORECAST' " + foFilter;
                        }
                    }
                    break;
                case "FMaterialID":
                    // Only forecast rows are filtered here; sales-order rows get no material
                    // filter. The bill type's parameter object decides the direction: MfgPolicyId
                    // "0" keeps materials whose manufacture policy has FISATO='1', and any other
                    // value excludes them.
                    if (StringUtils.EqualsIgnoreCase(demandFormId, "PLN_FORECAST"))
                    {
                        string billTypeId = MFGBillUtil.GetValue<string>(this.View.Model, "FBillTypeId", e.Row, null, null);

                        // Loaded each time the material selector opens, using the row's current
                        // FBillTypeId.
                        DynamicObject billTypeData = BusinessDataServiceHelper.LoadBillTypePara(base.Context,
                            "PLN_ForecastBillTypeParam", billTypeId, true);
                        string mfgpolicy = billTypeData.GetDynamicValue<string>("MfgPolicyId");
                        if (mfgpolicy == "0")
                        {
                            if (ObjectUtils.IsNullOrEmptyOrWhiteSpace(e.ListFilterParameter.Filter))
                            {
                                e.ListFilterParameter.Filter =
                                    " FMFGPOLICYID IN (select FID from T_PLN_MANUFACTUREPOLICY WHERE FISATO='1') ";
                            }
                            else
                            {
                                e.ListFilterParameter.Filter +=
                                    " AND FMFGPOLICYID IN (select FID from T_PLN_MANUFACTUREPOLICY WHERE FISATO='1') ";
                            }
                        }
                        else
                        {
                            if (ObjectUtils.IsNullOrEmptyOrWhiteSpace(e.ListFilterParameter.Filter))
                            {
                                e.ListFilterParameter.Filter =
                                    " FMFGPOLICYID NOT IN (select FID from T_PLN_MANUFACTUREPOLICY WHERE FISATO='1') ";
                            }
                            else
                            {
                                e.ListFilterParameter.Filter +=
                                    " AND FMFGPOLICYID NOT IN (select FID from T_PLN_MANUFACTUREPOLICY WHERE FISATO='1') ";
                            }
                        }
                    }
                    break;
                case "FDemandOrgId":
                    schemaData = (PlanSchemaDataView)this.GetSchemaData();
                    if (!ObjectUtils.IsNullOrEmpty(schemaData))
                    {
                        var areaOptionList = schemaData.PlanAreaOptionList.DataEntities;
                        // The allowed organisations are the distinct DemandOrgId values of the
                        // scheme's plan-area options. For example, options with orgs 100, 100 and
                        // 200 append "FOrgID in (100,200)" through SqlAppendAnd. An empty list
                        // leaves the filter as it was.
                        var orgList = areaOptionList.Select(s => s.GetDynamicValue<long>("DemandOrgId_Id", 0)).Distinct().ToList();
                        if (!ListUtils.IsEmpty(orgList))
                        {
                            e.ListFilterParameter.Filter = base.SqlAppendAnd(e.ListFilterParameter.Filter, $"FOrgID in ({string.Join(",", orgList)})");
                        }
                    }
                    break;
            }
        }

        public override void BeforeUpdateValue(BeforeUpdateValueEventArgs e)
        {
            base.BeforeUpdateValue(e);

            // A demand form the scheme does not cover is vetoed by setting e.Value to null and
            // showing an error naming the scheme. Blank values pass unchecked, and without a
            // scheme nothing is checked.
            switch (e.Key)
            {
                case "FDemandFormId":
                    if (ObjectUtils.IsNullOrEmptyOrWhiteSpace(e.Value))
                    {
                        return;
                    }
                    PlanSchemaDataView schemaData = (PlanSchemaDataView)this.GetSchemaData();
                    if (!ObjectUtils.IsNullOrEmpty(schemaData))
                    {
                        var dsOptionList = schemaData.DSOptionList.DataEntities;
                        // soFormId and foFormId serve only as presence markers. Each holds the
                        // FormType of the first selected option of its kind, or null when the
                        // scheme selects none of that kind.
                        var soFormId = dsOptionList.Where(c =>
                        {
                            PlanSchemaDataView.DSOption dSOption = (PlanSchemaDataView.DSOption)c;
                            return dSOption.IsSelect && dSOption.FormType == Convert.ToString((int)IxbeNo.Core.MFG.EnumConst.Enums.PLN_MrpModel.Enu_DirectDemandSourceType.KdSO);
                        }).Select(c =>
                        {
                            PlanSchemaDataView.DSOption dSOption = (PlanSchemaDataView.DSOption)c;
                            return dSOption.FormType;
                        }).FirstOrDefault();
                        var foFormId = dsOptionList.Where(c =>
                        {
                            PlanSchemaDataView.DSOption dSOption = (PlanSchemaDataView.DSOption)c;
                            return dSOption.IsSelect && dSOption.FormType == Convert.ToString((int)IxbeNo.Core.MFG.EnumConst.Enums.PLN_MrpModel.Enu_DirectDemandSourceType.KdFO);
                        }).Select(c =>
                        {
                            PlanSchemaDataView.DSOption dSOption = (PlanSchemaDataView.DSOption)c;
                            return dSOption.FormType;
                        }).FirstOrDefault();
                        // When the scheme selects neither kind, any demand form is rejected,
                        // whatever was chosen.
                        if (ObjectUtils.IsNullOrEmptyOrWhiteSpace(soFormId) && ObjectUtils.IsNullOrEmptyOrWhiteSpace(foFormId))
                        {
                            e.Value = null;
                            this.View.ShowErrMessage(string.Format(ResManager.LoadKDString("模拟方案{0}，运算范围中没有包含销售订单或预测单！", "0151515153521000019683", SubSystemType.MFG), schemaData.Name));
                            return;
                        }

                        // The incoming value may arrive as a plain form id string or as a
                        // base-data object whose "Id" holds the form id. Both shapes get the same
                        // per-form check, and other form ids pass.
                        if (e.Value.GetType() == typeof(string))
                        {
                            if (Convert.ToString(e.Value).Equals("PLN_FORECAST"))
                            {
                                if (ObjectUtils.IsNullOrEmptyOrWhiteSpace(foFormId))
                                {
                                    e.Value = null;
                                    this.View.ShowErrMessage(string.Format(ResManager.LoadKDString("模拟方案{0}，运算范围中没有包含预测单！", "0151515153521000019684", SubSystemType.MFG), schemaData.Name));
                                    return;
                                }
                            }
                            else if (Convert.ToString(e.Value).Equals("SAL_SaleOrder"))
                            {
                                if (ObjectUtils.IsNullOrEmptyOrWhiteSpace(soFormId))
                                {
                                    e.Value = null;
                                    this.View.ShowErrMessage(string.Format(ResManager.LoadKDString("模拟方案{0}，运算范围中没有包含销售订单！", "0151515153521000019685", SubSystemType.MFG), schemaData.Name));
                                    return;
                                }
                            }
                        }
                        else
                        {
                            if (((DynamicObject)e.Value)["Id"].Equals("PLN_FORECAST"))
                            {
                                if (ObjectUtils.IsNullOrEmptyOrWhiteSpace(foFormId))
                                {
                                    e.Value = null;
                                    this.View.ShowErrMessage(string.Format(ResManager.LoadKDString("模拟方案{0}，运算范围中没有包含预测单！", "0151515153521000019684", SubSystemType.MFG), schemaData.Name));
                                    return;
                                }
                            }
                            else if (((DynamicObject)e.Value)["Id"].Equals("SAL_SaleOrder"))
                            {
                                if (ObjectUtils.IsNullOrEmptyOrWhiteSpace(soFormId))
                                {
                                    e.Value = null;
                                    this.View.ShowErrMessage(string.Format(ResManager.LoadKDString("模拟方案{0}，运算范围中没有包含销售订单！", "0151515153521000019685", SubSystemType.MFG), schemaData.Name));
                                    return;
                                }
                            }
                        }
                    }
                    break;
            }
        }

        /// <summary>
        /// 列表编辑值变化事件
        /// </summary>
        /// <param name="e">事件参数</param>
        public override void DataChanged(DataChangedEventArgs e)
        {
            base.DataChanged(e);
            // A change of material or supply organisation recomputes the row's default BOM;
            // SetBomId writes 0 when either one is missing.
            switch (e.Field.Key)
            {
                case "FMaterialID":
                case "FSupplyOrgId":
                    this.SetBomId(e.Row);
                    break;
                case "FDemandFormId":
                    if (ObjectUtils.IsNullOrEmptyOrWhiteSpace(e.NewValue))
                    {
                        return;
                    }
                    // For a forecast row, FSalerId is cleared. For both forms, the bill type
                    // becomes the platform default when the scheme selects it, otherwise the first
                    // selected type, or null when none is selected. For example, with selected
                    // types [P, Q] and default Q the result is Q; with default R it is P.
                    if (e.NewValue.Equals("PLN_FORECAST"))
                    {
                        View.Model.SetValue("FSalerId", null, e.Row);
                        List<string> foBillType = new List<string>();
                        PlanSchemaDataView schemaData = (PlanSchemaDataView)this.GetSchemaData();
                        if (!ObjectUtils.IsNullOrEmpty(schemaData))
                        {
                            var dsOptionList = schemaData.DSOptionList.DataEntities;
                            foBillType = dsOptionList.Where(c =>
                            {
                                PlanSchemaDataView.DSOption dSOption = (PlanSchemaDataView.DSOption)c;
                                return dSOption.IsSelect && dSOption.FormType == Convert.ToString((int)IxbeNo.Core.MFG.EnumConst.Enums.PLN_MrpModel.Enu_DirectDemandSourceType.KdFO);
                            }).Select(c =>
                            {
                                PlanSchemaDataView.DSOption dSOption = (PlanSchemaDataView.DSOption)c;
                                return dSOption.BillTypeId_Id;
                            }).ToList();
                        }
                        string defaultBillType =
                            PLNCommonServiceHelper.GetDefaultBillTypeID(this.Context, "PLN_FORECAST");
                        if (foBillType.Contains(defaultBillType))
                        {
                            this.View.Model.SetValue("FBillTypeId", defaultBillType, e.Row);
                        }
                        else
                        {
                            this.View.Model.SetValue("FBillTypeId", foBillType.FirstOrDefault(), e.Row);
                        }
                    }
                    else if (e.NewValue.Equals("SAL_SaleOrder"))
                    {
                        List<string> soBillType = new List<string>();
                        PlanSchemaDataView schemaData = (PlanSchemaDataView)this.GetSchemaData();
                        if (!ObjectUtils.IsNullOrEmpty(schemaData))
                        {
                            var dsOptionList = schemaData.DSOptionList.DataEntities;
                            soBillType = dsOptionList.Where(c =>
                            {
                                PlanSchemaDataView.DSOption dSOption = (PlanSchemaDataView.DSOption)c;
                                return dSOption.IsSelect && dSOption.FormType == Convert.ToString((int)IxbeNo.Core.MFG.EnumConst.Enums.PLN_MrpModel.Enu_DirectDemandSourceType.KdSO);
                            }).Select(c =>
                            {
                                PlanSchemaDataView.DSOption dSOption = (PlanSchemaDataView.DSOption)c;
                                return dSOption.BillTypeId_Id;
                            }).ToList();
                        }
                        string defaultBillType =
                            PLNCommonServiceHelper.GetDefaultBillTypeID(this.Context, "SAL_SaleOrder");
                        if (soBillType.Contains(defaultBillType))
                        {
                            this.View.Model.SetValue("FBillTypeId", defaultBillType, e.Row);
                        }
                        else
                        {
                            this.View.Model.SetValue("FBillTypeId", soBillType.FirstOrDefault(), e.Row);
                        }
                    }
                    break;
                case "FBillTypeId":
                    //单据类型变更清空客户，业务员，产品，计量单位，物料清单
                    if (e.NewValue != e.OldValue)
                    {
                        // When the bill type changes, the row's dependent data is reset. These
                        // five reference fields become null, quantity and priority become 0, the
                        // demand date becomes the server date, the owner becomes the current
                        // organisation and the reserve type becomes "1". Then the row is redrawn.
                        var clearFields = new List<string>
                        {
                            "FCustID",
                            "FSalerId",
                            "FMaterialID",
                            "FUnitID",
                            "FBomID"
                        };
                        foreach (string field in clearFields)
                        {
                            this.View.Model.SetValue(field, null, e.Row);
                        }
                        this.View.Model.SetValue("FDemandQty", 0, e.Row);
                        // Calls GetSysDate afresh, time included. AfterCreateNewEntryRow instead
                        // uses the cached CurrentSysDateTime.Date.
                        this.View.Model.SetValue("FDemandDate", MFGServiceHelper.GetSysDate(this.Context), e.Row);
                        this.View.Model.SetValue("FPriority", 0, e.Row);
                        this.View.Model.SetValue("FOwnerId", Context.CurrentOrganizationInfo.ID, e.Row);
                        this.View.Model.SetValue("FReserveType", "1", e.Row);
                        this.View.UpdateView("FSimuMrpBillEntry", e.Row);
                    }
                    break;
                case "FAuxPropId":
                    // Runs only for table-style flex display. Auxiliary properties chosen in a
                    // popup are handled on confirm in AfterShowFlexForm instead.
                    if (((e.Field as RelatedFlexGroupField).FlexDisplayFormat == FlexType.Format.DisplayTable))
                    {
                        DynamicObject newAuxpropData = e.NewValue as DynamicObject;
                        this.AuxpropDataChanged(newAuxpropData, e.Row);
                    }
                    break;
                case "FComputeId":
                    // A different compute id points at a different simulation result, so the
                    // report panel is rebuilt.
                    this.ShowMtrlDSData();
                    break;
                case "FPlanSchemaId":
                    // With status "B", the user must confirm, because the results are discarded.
                    // Yes keeps only the rows whose bill type the new scheme still selects
                    // (SchemaChange(false)). No restores the old scheme. With any other status the
                    // demand entry is emptied outright (SchemaChange(true)). Both accepted paths
                    // then refresh button availability through LockSelBillMenu.
                    if (View.Model.GetValue("FSIMUSTATUS").Equals("B"))
                    {
                        if (!this.noChanged)
                        {
                            this.View.ShowMessage(ResManager.LoadKDString("修改计划方案会清空模拟结果，是否确认？", "0151515153521000019686", SubSystemType.MFG),
                                    MessageBoxOptions.YesNo, result =>
                                    {
                                        if (result == MessageBoxResult.Yes)
                                        {
                                            this.SchemaChange(false);
                                            this.LockSelBillMenu();
                                            this.View.UpdateView("FSimuMrpBillEntry");
                                        }
                                        else
                                        {
                                            this.noChanged = true;
                                            // Writing back e.OldValue raises DataChanged again.
                                            // noChanged makes that nested call skip the prompt,
                                            // and setting DataChanged to false keeps the restore
                                            // from counting as an unsaved edit.
                                            this.Model.SetValue("FPlanSchemaId", e.OldValue);
                                            this.Model.DataChanged = false;
                                            this.noChanged = false;
                                        }
                                    });
                        }
                    }
                    else
                    {
                        this.SchemaChange(true);
                        this.LockSelBillMenu();
                    }
                    break;
            }
        }

        public override void BeforeFlexSelect(BeforeFlexSelectEventArgs e)
        {
            base.BeforeFlexSelect(e);
            if (StringUtils.EqualsIgnoreCase(e.FieldKey, "FAuxPropId"))
            {
                DynamicObjectCollection Entitys = this.Model.DataObject["SimuMrpBillEntry"] as DynamicObjectCollection;
                // Records the row's auxiliary property id before the selector opens; 0 when the
                // row has none.
                this.lastAuxpropId = Entitys[e.Row].GetDynamicValue<long>("AuxPropId_Id", 0);
            }
        }
        public override void AfterShowFlexForm(AfterShowFlexFormEventArgs e)
        {
            base.AfterShowFlexForm(e);
            // A cancelled selector leaves the BOM untouched.
            if (e.Result == AfterShowFlexFormEventArgs.FormResult.Confirm)
            {
                if (StringUtils.EqualsIgnoreCase(e.FlexField.Key, "FAuxPropId"))
                {
                    this.AuxpropDataChanged(e.Row);
                }
            }
        }

        /// <summary>
        /// 负责拦截动态表单中F7f的按输入的文本选择数据时触发
        /// </summary>
        /// <param name="e">事件对象</param>
        public override void BeforeSetItemValueByNumber(BeforeSetItemValueByNumberArgs e)
        {
            base.BeforeSetItemValueByNumber(e);
        }
        public override void EntityRowDoubleClick(EntityRowClickEventArgs e)
        {
            base.EntityRowDoubleClick(e);

            //预留查询
            if (StringUtils.EqualsIgnoreCase(e.Key, "FOrderEntity"))
            {
                // Double-clicking a supply/demand row opens its reserve-link detail form.
                this.ShowRlDetail(e.Row);
            }
        }

        public override void AfterCopyData(CopyDataEventArgs e)
        {
            base.AfterCopyData(e);
            // Order matters here. Type "A" rows that already produced a demand bill first become
            // type "B" references to it. Then the supply/demand entry is emptied, and the
            // remaining rows are validated.
            this.ChangeDemandTypeAfterCopyBill(e.DataObject);

            //供需信息分录不拷贝
            DynamicObjectCollection orderEntys = e.DataObject["OrderEntity"] as DynamicObjectCollection;
            if (!ListUtils.IsEmpty(orderEntys))
            {
                orderEntys.Clear();
            }

            DynamicObjectCollection simuMrpEnetys = e.DataObject["SimuMrpBillEntry"] as DynamicObjectCollection;
            //如果原单模拟状态是受理，将模拟计算分录清空
            if (StringUtils.EqualsIgnoreCase(e.SrcDataObject.GetDynamicValue<string>("SimuStatus"), "E"))
            {
                // When the source bill's status was "E", every demand row is dropped and the
                // validation below is skipped.
                simuMrpEnetys.Clear();
                return;
            }

            DynamicObject schemaData = null;
            List<DynamicObject> removeRows = new List<DynamicObject>();
            var schemaId = e.DataObject.GetDynamicValue<long>("PlanSchemaId_Id", 0);
            if (schemaId > 0)
            {
                // The scheme is loaded once here and passed to ValidatorDemandDate, which would
                // otherwise load it from the model itself.
                schemaData = PlanSchemaServiceHelper.LoadSchemaData(this.Context, schemaId);
            }
            // Only rows still of type "A" get today's date, which keeps them inside the scheme
            // window checked next. Rows that reference an order keep that order's dates.
            foreach (DynamicObject demandRow in simuMrpEnetys)
            {
                if (StringUtils.EqualsIgnoreCase(demandRow.GetDynamicValue<string>("DemandType"), "A"))
                {
                    demandRow.SetDynamicObjectItemValue("DemandDate", this.CurrentSysDateTime.Date);
                }
            }

            // Both validators only return rows to drop. They are removed after the loops end, so
            // the entry is never modified while it is being enumerated.
            removeRows.AddRange(this.ValidatorDemandDate(simuMrpEnetys, schemaData));
            removeRows.AddRange(this.ValidatorBillStatus(simuMrpEnetys));

            if (!ListUtils.IsEmpty(removeRows))
            {
                foreach (DynamicObject rRow in removeRows)
                {
                    if (simuMrpEnetys.Contains(rRow))
                    {
                        simuMrpEnetys.Remove(rRow);
                    }
                }
            }
        }

        /// <summary>
        /// Returns the rows whose DemandDate lies outside [GetStartDate, GetEndTime], bounds
        /// inclusive; the input is not changed. A null scheme is loaded from the model's
        /// PlanSchemaId, and with no scheme id nothing is returned. Example: CsdWillDays 3 in days
        /// and PlanHorizon 2 in weeks give a window from today minus 3 days at midnight to now plus
        /// 14 days, so a row dated five days ago is returned.
        /// </summary>
        public virtual List<DynamicObject> ValidatorDemandDate(IEnumerable<DynamicObject> demandRows, DynamicObject schemaData)
        {
            List<DynamicObject> removeRows = new List<DynamicObject>();
            if (ListUtils.IsEmpty(demandRows))
            {
                return removeRows;
            }
            if (schemaData == null)
            {
                var schemaId = this.Model.DataObject.GetDynamicValue<long>("PlanSchemaId_Id", 0);
                if (schemaId > 0)
                {
                    schemaData = PlanSchemaServiceHelper.LoadSchemaData(this.Context, schemaId);
                }
                else
                {
                    return removeRows;
                }
            }
            PlanSchemaDataView psDataView = (PlanSchemaDataView)schemaData;
            DateTime srartTime = this.GetStartDate(psDataView);
            DateTime endTime = this.GetEndTime(psDataView.DataEntity);
            foreach (DynamicObject demandRow in demandRows)
            {
                DateTime demandDate = demandRow.GetDynamicValue<DateTime>("DemandDate");
                // The start bound is a midnight date, while the end bound carries the time of day
                // from the server clock.
                if (demandDate < srartTime || demandDate > endTime)
                {
                    removeRows.Add(demandRow);
                }
            }
            return removeRows;
        }

        /// <summary>
        /// Type "A" rows are skipped. Sales-order and forecast rows are grouped, and each group's
        /// source bills are loaded in one batch with only the status fields. A sales order keeps
        /// its row only with DocumentStatus "C", CloseStatus "A" and CancelStatus "A"; a forecast
        /// needs DocumentStatus "C" and CancelStatus "A". A row whose DemandInterId matches no
        /// loaded bill is returned. Rows with any other demand form are not returned.
        /// </summary>
        public virtual List<DynamicObject> ValidatorBillStatus(IEnumerable<DynamicObject> demandRows)
        {
            List<DynamicObject> removeRows = new List<DynamicObject>();
            if (ListUtils.IsEmpty(demandRows))
            {
                return removeRows;
            }
            List<DynamicObject> soRows = new List<DynamicObject>();
            List<DynamicObject> foRows = new List<DynamicObject>();
            foreach (DynamicObject demandRow in demandRows)
            {
                var demandType = demandRow.GetDynamicValue<string>("DemandType");
                if (StringUtils.EqualsIgnoreCase(demandType, "A"))
                {
                    continue;
                }
                var demandFormId = demandRow.GetDynamicValue<string>("FDemandFormId_Id");
                if (StringUtils.EqualsIgnoreCase(demandFormId, "SAL_SaleOrder"))
                {
                    soRows.Add(demandRow);
                }
                if (StringUtils.EqualsIgnoreCase(demandFormId, "PLN_FORECAST"))
                {
                    foRows.Add(demandRow);
                }
            }

            if (!ListUtils.IsEmpty(soRows))
            {
                List<string> selectFields = new List<string>()
                {
                    "FDocumentStatus",
                    "FCancelStatus",
                    "FCloseStatus"
                };
                FormMetadata meta = (FormMetadata)MetaDataServiceHelper.Load(this.Context, "SAL_SaleOrder");
                // The sub business info limits the load to the listed status fields, and the
                // objects are fetched by the rows' DemandInterId values.
                var subBizInfo = meta.BusinessInfo.GetSubBusinessInfo(selectFields);
                var salOrders = BusinessDataServiceHelper.Load(this.View.Context,
                    soRows.Select(p => p.GetDynamicValue<object>("DemandInterId")).ToArray(), subBizInfo.GetDynamicObjectType());
                // Indexed by Id, so each row finds its order in one lookup; several rows pointing
                // at one order read the same loaded object.
                Dictionary<long, DynamicObject> salOrdersDic = salOrders.ToDictionary(p => p.GetDynamicValue<long>("Id"));
                foreach (DynamicObject demandRow in soRows)
                {
                    long diId = demandRow.GetDynamicValue<long>("DemandInterId");
                    DynamicObject salOrder = null;
                    if (salOrdersDic.TryGetValue(diId, out salOrder))
                    {
                        // Any single failing status removes the row; for example, an approved
                        // order whose CloseStatus is not "A".
                        if (salOrder.GetDynamicValue<string>("DocumentStatus") != "C" ||
                            salOrder.GetDynamicValue<string>("CloseStatus") != "A" ||
                            salOrder.GetDynamicValue<string>("CancelStatus") != "A")
                        {
                            removeRows.Add(demandRow);
                        }
                    }
                    else
                    {
                        // A sales order that could not be loaded also drops the row.
                        removeRows.Add(demandRow);
                    }
                }
            }

            if (!ListUtils.IsEmpty(foRows))
            {
                List<string> selectFields = new List<string>()
                {
                    "FDocumentStatus",
                    "FCancelStatus"
                };
                FormMetadata meta = (FormMetadata)MetaDataServiceHelper.Load(this.Context, "PLN_FORECAST");
                var subBizInfo = meta.BusinessInfo.GetSubBusinessInfo(selectFields);
                var forecasts = BusinessDataServiceHelper.Load(this.View.Context,
                    foRows.Select(p => p.GetDynamicValue<object>("DemandInterId")).ToArray(), subBizInfo.GetDynamicObjectType());
                // Forecasts follow the same pattern as sales orders, without the close status.
                Dictionary<long, DynamicObject> foreDic = forecasts.ToDictionary(p => p.GetDynamicValue<long>("Id"));
                foreach (DynamicObject demandRow in foRows)
                {
                    long diId = demandRow.GetDynamicValue<long>("DemandInterId");
                    DynamicObject forecast = null;
                    if (foreDic.TryGetValue(diId, out forecast))
                    {
                        if (forecast.GetDynamicValue<string>("DocumentStatus") != "C" ||
                            forecast.GetDynamicValue<string>("CancelStatus") != "A")
                        {
                            removeRows.Add(demandRow);
                        }
                    }
                    else
                    {
                        removeRows.Add(demandRow);
                    }
                }
            }
            return removeRows;
        }

        public override void AfterCopyRow(AfterCopyRowEventArgs e)
        {
            base.AfterCopyRow(e);
            DynamicObjectCollection billEntrys = this.Model.DataObject["SimuMrpBillEntry"] as DynamicObjectCollection;
            // The row at e.NewRow is the copy. CleanAddBillInfoAfterCopy turns it into a fresh
            // directly entered demand.
            this.CleanAddBillInfoAfterCopy(billEntrys[e.NewRow]);
        }

        public override void AfterCreateNewEntryRow(CreateNewEntryEventArgs e)
        {
            base.AfterCreateNewEntryRow(e);

            // The new row is found through the grid's current row index rather than through the
            // event arguments; every default below targets that index.
            int demandRowIndex = this.View.Model.GetEntryCurrentRowIndex("FSimuMrpBillEntry");
            this.View.Model.SetValue("FOwnerId", Context.CurrentOrganizationInfo.ID, demandRowIndex);
            List<string> soBillType = new List<string>();
            PlanSchemaDataView schemaData = (PlanSchemaDataView)this.GetSchemaData();
            string defaultSoBillType = PLNCommonServiceHelper.GetDefaultBillTypeID(this.Context, "SAL_SaleOrder");
            // The default demand form is sales order when the scheme selects any sales-order bill
            // type, else forecast when it selects any forecast type, else an error is shown and
            // both fields stay empty. Without a scheme, the sales-order form and the platform
            // default sales-order bill type are used.
            if (!ObjectUtils.IsNullOrEmpty(schemaData))
            {
                var dsOptionList = schemaData.DSOptionList.DataEntities;
                soBillType = dsOptionList.Where(c =>
                {
                    PlanSchemaDataView.DSOption dSOption = (PlanSchemaDataView.DSOption)c;
                    return dSOption.IsSelect && dSOption.FormType == Convert.ToString((int)IxbeNo.Core.MFG.EnumConst.Enums.PLN_MrpModel.Enu_DirectDemandSourceType.KdSO);
                }).Select(c =>
                {
                    PlanSchemaDataView.DSOption dSOption = (PlanSchemaDataView.DSOption)c;
                    return dSOption.BillTypeId_Id;
                }).ToList();

                if (!ListUtils.IsEmpty(soBillType))
                {
                    this.View.Model.SetValue("FDemandFormId", "SAL_SaleOrder", demandRowIndex);
                    // The platform default bill type wins when the scheme selects it; otherwise
                    // the first selected type is used.
                    if (soBillType.Contains(defaultSoBillType))
                    {
                        this.View.Model.SetValue("FBillTypeId", defaultSoBillType,
                            demandRowIndex);
                    }
                    else
                    {
                        this.View.Model.SetValue("FBillTypeId", soBillType.FirstOrDefault(),
                            demandRowIndex);
                    }
                }
                else
                {
                    List<string> foBillType = new List<string>();
                    foBillType = dsOptionList.Where(c =>
                    {
                        PlanSchemaDataView.DSOption dSOption = (PlanSchemaDataView.DSOption)c;
                        return dSOption.IsSelect && dSOption.FormType == Convert.ToString((int)IxbeNo.Core.MFG.EnumConst.Enums.PLN_MrpModel.Enu_DirectDemandSourceType.KdFO);
                    }).Select(c =>
                    {
                        PlanSchemaDataView.DSOption dSOption = (PlanSchemaDataView.DSOption)c;
                        return dSOption.BillTypeId_Id;
                    }).ToList();
                    if (!ListUtils.IsEmpty(foBillType))
                    {
                        this.View.Model.SetValue("FDemandFormId", "PLN_FORECAST", demandRowIndex);
                        string defaultBillType = PLNCommonServiceHelper.GetDefaultBillTypeID(this.Context, "PLN_FORECAST");
                        if (foBillType.Contains(defaultBillType))
                        {
                            this.View.Model.SetValue("FBillTypeId", defaultBillType, demandRowIndex);
                        }
                        else
                        {
                            this.View.Model.SetValue("FBillTypeId", foBillType.FirstOrDefault(), demandRowIndex);
                        }
                    }
                    else
                    {
                        this.View.ShowErrMessage(string.Format(ResManager.LoadKDString("模拟方案{0}，运算范围中没有包含销售订单或预测单！", "0151515153521000019683", SubSystemType.MFG), schemaData.Name));
                    }
                }
            }
            else
            {
                this.View.Model.SetValue("FDemandFormId", "SAL_SaleOrder", demandRowIndex);
                this.View.Model.SetValue("FBillTypeId", defaultSoBillType, demandRowIndex);
            }

            List<string> lockFields = new List<string>()
            {
                "FDemandOrgId",
                "FDemandFormId",
                "FBillTypeId",
                "FCustID",
                "FMaterialID",
                "FUnitID",
                "FDemandQty",
                "FDemandDate",
                "FPriority",
                "FSupplyOrgId",
                "FBomID",
                "FStockOrgId",
                "FOwnerId",
                "FReserveType"
            };
            // Every demand field listed above is enabled on the new row.
            foreach (string field in lockFields)
            {
                View.GetFieldEditor(field, demandRowIndex).SetEnabled(string.Empty, true);
            }
            // The demand date defaults to today's server date without time, which lies inside the
            // window ValidatorDemandDate checks.
            this.View.Model.SetValue("FDemandDate", this.CurrentSysDateTime.Date, demandRowIndex);
            this.View.UpdateView("FSimuMrpBillEntry");
        }

        public override void AfterEntryBarItemClick(AfterBarItemClickEventArgs e)
        {
            base.AfterEntryBarItemClick(e);
        }

        /// <summary>
        /// 计划方案变更后
        /// </summary>
        /// <param name="deleteAllData">是否删除全部模拟分录，否则只删除不在方案运算范围内的分录</param>
        private void SchemaChange(bool deleteAllData)
        {
            // FSimuEndDate receives the scheme's horizon end from GetEndTime. It keeps its old
            // value when no scheme is set.
            PlanSchemaDataView schemaData = (PlanSchemaDataView)this.GetSchemaData();
            //预留计算截至日期
            if (!ObjectUtils.IsNullOrEmpty(schemaData))
            {
                Model.SetValue("FSimuEndDate", this.GetEndTime(schemaData.DataEntity));
            }

            // With deleteAllData set, or with no scheme, the entry is emptied. Otherwise a row
            // stays only when its bill type id is among the scheme's selected forecast or
            // sales-order types. For example, with selected types {P, X}, rows of types P and Z
            // keep P and drop Z.
            if (deleteAllData || ObjectUtils.IsNullOrEmpty(schemaData))
            {
                //删除全部模拟分录
                this.View.Model.DeleteEntryData("FSimuMrpBillEntry");
            }
            else
            {
                var dsOptionList = schemaData.DSOptionList.DataEntities;
                List<string> foBillType = new List<string>();
                foBillType = dsOptionList.Where(c =>
                {
                    PlanSchemaDataView.DSOption dSOption = (PlanSchemaDataView.DSOption)c;
                    return dSOption.IsSelect && dSOption.FormType == Convert.ToString((int)IxbeNo.Core.MFG.EnumConst.Enums.PLN_MrpModel.Enu_DirectDemandSourceType.KdFO);
                }).Select(c =>
                {
                    PlanSchemaDataView.DSOption dSOption = (PlanSchemaDataView.DSOption)c;
                    return dSOption.BillTypeId_Id;
                }).ToList();
                List<string> soBillType = new List<string>();
                soBillType = dsOptionList.Where(c =>
                {
                    PlanSchemaDataView.DSOption dSOption = (PlanSchemaDataView.DSOption)c;
                    return dSOption.IsSelect && dSOption.FormType == Convert.ToString((int)IxbeNo.Core.MFG.EnumConst.Enums.PLN_MrpModel.Enu_DirectDemandSourceType.KdSO);
                }).Select(c =>
                {
                    PlanSchemaDataView.DSOption dSOption = (PlanSchemaDataView.DSOption)c;
                    return dSOption.BillTypeId_Id;
                }).ToList();
                //删除不在模型中的需求订单分录
                Entity simuEntryEntity = this.View.BusinessInfo.GetEntity("FSimuMrpBillEntry");
                EntryEntity simuEntity = this.View.BusinessInfo.GetEntryEntity("FSimuMrpBillEntry");
                DynamicObjectCollection demandDatas = this.View.Model.GetEntityDataObject(simuEntryEntity);
                // Rows are gathered in a separate collection first and removed afterwards, so
                // demandDatas is not changed while it is being enumerated.
                DynamicObjectCollection delRows = new DynamicObjectCollection(simuEntity.DynamicObjectType, null);
                foreach (DynamicObject demandRow in demandDatas)
                {
                    if (!foBillType.Contains(demandRow.GetDynamicValue<string>("BillTypeId_Id")) && !soBillType.Contains(demandRow.GetDynamicValue<string>("BillTypeId_Id")))
                    {
                        delRows.Add(demandRow);
                    }
                }
                if (!ObjectUtils.IsNullOrEmpty(delRows))
                {
                    foreach (DynamicObject demandRow in delRows)
                    {
                        demandDatas.Remove(demandRow);
                    }
                }
            }
            //设置单据为未模拟计算状态
            this.View.Model.SetValue("FSIMUSTATUS", "A");
        }

        private void LockSelBillMenu()
        {
            // With no scheme, the three selection buttons are disabled and nothing else is
            // checked. Otherwise the scheme is loaded and LockSelBar sets them.
            long schemaId = MFGBillUtil.GetValue<long>(this.View.Model, "FPlanSchemaId", -1);
            if (schemaId <= 0)
            {
                //清空锁定需求计划范围按钮权限
                this.View.GetMainBarItem("tbSplitPull").Enabled = false;
                this.View.GetMainBarItem("tbSelSo").Enabled = false;
                this.View.GetMainBarItem("tbSelFo").Enabled = false;
                return;
            }
            DynamicObject schemaData = this.GetSchemaData();

            this.LockSelBar(schemaData);
        }

        private void LockEntryMtoNo(DynamicObject simuMrpObject, object simuObject)
        {
            // Rule callback after a material is picked on a demand row. It reads the material's
            // plan strategy and treats a missing strategy or an empty FPLANMODE as MTS. For MTS
            // the row's FMtoNo is cleared and disabled; for any other plan mode it is enabled and
            // keeps its value.
            long materialId = simuMrpObject.GetDynamicValue<long>("MaterialID_Id");
            DynamicObject planStratgy = PlanForecastServiceHelper.GetMaterialPlanStratgy(this.Context, materialId);
            Field mtoNoField = this.View.BusinessInfo.GetField("FMtoNo");
            if (planStratgy != null)
            {
                string planMode = ObjectUtils.IsNullOrEmpty(planStratgy["FPLANMODE"]) ? ((int)IxbeNo.Core.MFG.EnumConst.Enums.Enu_PlanMode.KdMTS).ToString() : planStratgy["FPLANMODE"].ToString();

                //按计划方式，是MTS则清空并锁定计划跟踪号，否则放开
                if (planMode.Equals(((int)IxbeNo.Core.MFG.EnumConst.Enums.Enu_PlanMode.KdMTS).ToString()))
                {
                    this.View.Model.SetValue(mtoNoField, simuMrpObject, string.Empty);
                    MFGBillUtil.SetEnabled(this.View, "FMtoNo", simuMrpObject, false);
                }
                else
                {
                    MFGBillUtil.SetEnabled(this.View, "FMtoNo", simuMrpObject, true);
                }
            }
            else
            {
                this.View.Model.SetValue(mtoNoField, simuMrpObject, string.Empty);
                MFGBillUtil.SetEnabled(this.View, "FMtoNo", simuMrpObject, false);
            }
        }

        /// <summary>
        /// Buttons change only in edit mode with status "A"; otherwise they keep their current
        /// state. tbSplitPull is disabled first and re-enabled only when a selected option is a
        /// sales-order or forecast source, while tbSelSo and tbSelFo each follow their own kind. An
        /// empty option list returns after disabling tbSplitPull only, leaving the two selection
        /// buttons unchanged.
        /// </summary>
        private void LockSelBar(DynamicObject schemaData)
        {
            //如果是浏览状态
            if (this.View.OpenParameter.Status == OperationStatus.VIEW)
            {
                return;
            }

            //如果单据状态不是处理态
            string simuStatus = MFGBillUtil.GetValue<string>(this.View.Model, "FSIMUSTATUS", -1);
            if (!StringUtils.EqualsIgnoreCase(simuStatus, "A"))
            {
                return;
            }

            bool hasSo = false;
            bool hasFo = false;
            //工作中心可用性维护日历
            bool hasWcCal = false;
            this.View.GetMainBarItem("tbSplitPull").Enabled = false;
            //1.获取需求计划分组
            DynamicObjectCollection dsOptions = schemaData["DSOption"] as DynamicObjectCollection;
            if (ListUtils.IsEmpty(dsOptions))
            {
                return;
            }
            foreach (DynamicObject dsOption in dsOptions)
            {
                bool isSelect = dsOption.GetDynamicValue<bool>("IsSelect");
                if (!isSelect) continue;

                // FormType is read as an int here, while the LINQ filters elsewhere compare its
                // string form. Both compare against the enum's numeric value.
                int billTypeFormType = dsOption.GetDynamicValue<int>("FormType");
                if (billTypeFormType == (int)IxbeNo.Core.MFG.EnumConst.Enums.PLN_MrpModel.Enu_DirectDemandSourceType.KdSO)
                {
                    hasSo = true;
                }
                if (billTypeFormType == (int)IxbeNo.Core.MFG.EnumConst.Enums.PLN_MrpModel.Enu_DirectDemandSourceType.KdFO)
                {
                    hasFo = true;
                }
            }

            // hasWcCal is only part of this condition, so the button depends on the sales-order
            // and forecast flags.
            if (hasSo || hasFo || hasWcCal)
            {
                this.View.GetMainBarItem("tbSplitPull").Enabled = true;
            }
            this.View.GetMainBarItem("tbSelSo").Enabled = hasSo;
            this.View.GetMainBarItem("tbSelFo").Enabled = hasFo;
        }

        #region 事件绑定
        /// <summary>
        /// The update delegate returns the existing instance, so calling this method again keeps
        /// the first registration of each key. tbSelSo and tbSelFo share one method and differ only
        /// in the form id. SimuCal, AcceptSimuResult and HandleClose are operations, so they run
        /// only after their operation succeeds.
        /// </summary>
        protected void CreateActionMapDic()
        {
            this._barItemClickEventHandlers.AddOrUpdate("tbSelSo", () => this.BarItemClick_SelDemandCommAction("SAL_SaleOrder"),
                (key, instance) => instance);
            this._barItemClickEventHandlers.AddOrUpdate("tbSelFo", () => this.BarItemClick_SelDemandCommAction("PLN_FORECAST"),
                (key, instance) => instance);
            this._barItemClickEventHandlers.AddOrUpdate("tbExpand", () => this.OrderEntryExpand(), (key, instance) => instance);
            this._barItemClickEventHandlers.AddOrUpdate("tbShrink", () => this.OrderEntryShrink(), (key, instance) => instance);
            this._barItemClickEventHandlers.AddOrUpdate("tbReserveLinkQuery", () => this.OrderEntryReserveLinkQuery(), (key, instance) => instance);

            this._operationEventHandlers.AddOrUpdate("SimuCal", () => this.CallSimuMrp(), (key, instance) => instance);
            this._operationEventHandlers.AddOrUpdate("AcceptSimuResult", () => this.AccpetSimuMrp(), (key, instance) => instance);
            this._operationEventHandlers.AddOrUpdate("HandleClose", () => this.HandleClose(), (key, instance) => instance);
        }

        ///通过项次单据为来源单类型，判断进入需求订单还是预测单选单界面  需求订单tbSelSo  预测单tbSelFo
        public void BarItemClick_SelDemandCommAction(string demandFormid)
        {
            // A null policy (no scheme, or a form id other than the two supported) means nothing
            // opens.
            AbstractSelPlanObjPolicy selPlanObjService = this.GetSelDemandCommonPolicy(demandFormid);
            if (selPlanObjService != null)
            {
                selPlanObjService.Execute();
            }
        }

        private AbstractSelPlanObjPolicy GetSelDemandCommonPolicy(string demandFormid)
        {
            AbstractSelPlanObjPolicy selPlanObjService = null;

            // Without a scheme, the user is told to choose one and null is returned.
            PlanSchemaDataView schemaData = (PlanSchemaDataView)this.GetSchemaData();
            if (schemaData == null)
            {
                this.View.ShowMessage(ResManager.LoadKDString("请先选择计划方案!", "015098000002954", SubSystemType.MFG));
                return selPlanObjService;
            }
            // The MPS-only flag comes from the scheme's first other-option row.
            bool isMPSOnly = schemaData.OtherOptionList.First().IsMPSOnly;

            Entity entity = this.View.BillBusinessInfo.GetEntity("FSimuMrpBillEntry");
            DynamicObjectCollection RowObjs = (DynamicObjectCollection)Model.GetEntityDataObject(entity);
            // The current entry rows are passed to the selector as OriBillInfo (form id, bill id,
            // entry id). Directly entered rows carry whatever values their DemandInterId and
            // DemandEntryId fields hold.
            List<OriBillInfo> lstDemandBill = RowObjs.Select(c =>
                new OriBillInfo(Convert.ToString(c["FDemandFormId_Id"]), Convert.ToString(c["DemandInterId"]), Convert.ToString(c["DemandEntryId"]))).ToList();

            // The horizon end from GetEndTime becomes the selector's EneTime.
            DateTime endTime = this.GetEndTime(schemaData.DataEntity);
            if (StringUtils.EqualsIgnoreCase(demandFormid, "PLN_FORECAST"))
            {
                selPlanObjService = new SelFoDataBySimuMrp(this.Context, this.View, schemaData, isMPSOnly, lstDemandBill)
                {
                    EneTime = endTime
                };
            }
            if (StringUtils.EqualsIgnoreCase(demandFormid, "SAL_SaleOrder"))
            {
                selPlanObjService = new SelSoDataBySimuMrp(this.Context, this.View, schemaData, isMPSOnly, lstDemandBill)
                {
                    EneTime = endTime
                };
            }
            return selPlanObjService;
        }

        /// <summary>
        /// 模拟计算
        /// </summary>
        public void CallSimuMrp()
        {
            // Calculation works on the saved bill, so unsaved edits stop it with an error.
            if (View.Model.DataChanged)
            {
                this.View.ShowErrMessage(ResManager.LoadKDString("界面数据发生变化，请先保存再执行该操作！", "0151515153521000019613", SubSystemType.MFG));
                return;
            }
            // Rows outside the date window produce a warning listing their sequence numbers. OK
            // still passes every entry row to MrpCal, the listed ones included; Cancel stops.
            var validatorMessage = this.GetSimuMrpValidatorMessage();
            if (!string.IsNullOrWhiteSpace(validatorMessage))
            {
                View.ShowMessage(validatorMessage, MessageBoxOptions.OKCancel, result =>
                  {
                      if (result == MessageBoxResult.Cancel)
                      {
                          return;
                      }
                      List<OriBillInfo> lstSimBill = new List<OriBillInfo>();
                      lstSimBill = this.GetSimDemandBill();
                      this.MrpCal(lstSimBill, true);
                  });
                return;
            }
            List<OriBillInfo> lstDemandBill = new List<OriBillInfo>();
            lstDemandBill = this.GetSimDemandBill();
            this.MrpCal(lstDemandBill, true);
        }

        /// <summary>
        /// Reuses ValidatorDemandDate with the bill's own scheme. Each returned row adds one line
        /// naming its Seq; for example, rows 2 and 5 give two lines. An empty string means every
        /// row lies inside the window.
        /// </summary>
        public string GetSimuMrpValidatorMessage()
        {
            StringBuilder error = new StringBuilder();
            DynamicObjectCollection simuMrpEnetys = this.Model.DataObject["SimuMrpBillEntry"] as DynamicObjectCollection;

            List<DynamicObject> removeRows = this.ValidatorDemandDate(simuMrpEnetys, null);

            string demandDateFormat = ResManager.LoadKDString("序号为{0}的分录，需求日期己不在指定范围内，无法参与运算！", "0151515153521000013523", SubSystemType.MFG);

            if (!ListUtils.IsEmpty(removeRows))
            {
                foreach (DynamicObject demandRow in removeRows)
                {
                    var row = demandRow["Seq"].ToString();
                    error.AppendLine(string.Format(demandDateFormat, row));
                }
            }

            return error.ToString();
        }

        /// <summary>
        /// 接受模拟结果
        /// </summary>
        public void AccpetSimuMrp()
        {
            var oriBillInfos = new List<OriBillInfo>();

            // The server generates demand bills from this bill's data object. On failure the
            // operation result is shown and nothing else runs. On success the view is refreshed
            // and a non-simulated calculation (isSimCal false) starts for the lines from
            // GetAcceptDemandBill.
            IOperationResult result = SimuMrpBillServiceHelper.GenerateDemandByAcceptSim(this.View.Context,
                new List<DynamicObject>() { this.View.Model.DataObject }, OperateOption.Create());
            if (result.IsSuccess == false)
            {
                FormUtils.ShowOperationResult(View, result);
                return;
            }
            this.View.UpdateView();

            oriBillInfos = this.GetAcceptDemandBill();
            this.MrpCal(oriBillInfos, false);
        }

        /// <summary>
        /// 关闭
        /// </summary>
        public void HandleClose()
        {
            // Status "C" is written and saved immediately, and both simulation buttons are
            // disabled.
            this.View.Model.SetValue("FSIMUSTATUS", "C");
            this.View.Model.Save(null);
            View.GetMainBarItem("tbSimuCal").Enabled = false;
            View.GetMainBarItem("tbSimuAccept").Enabled = false;
        }

        /// <summary>
        /// Untouched bills save as they are. A changed bill in status "B" is reset to "A", and its
        /// simulating user, compute number and compute id are blanked. The supply/demand entry is
        /// emptied and both result grids are redrawn. FComputeId is read before it is blanked, so
        /// DelSimMrpLog receives the old id.
        /// </summary>
        private void SaveBill()
        {
            //如果单据状态是已计算,更改为未计算
            if (!this.View.Model.DataChanged)
            {
                return;
            }
            if ((View.Model.GetValue("FSIMUSTATUS")).Equals("B"))
            {
                this.View.Model.SetValue("FSIMUSTATUS", "A");
                this.View.Model.SetValue("FSIMUUSERID", null);
                //清空模拟计划运算编号
                string computeId = MFGBillUtil.GetValue<string>(this.View.Model, "FComputeId", -1);
                this.DelSimMrpLog(computeId);
                this.View.Model.SetValue("FComputerNo", string.Empty);
                this.View.Model.SetValue("FComputeId", string.Empty);
                //清空需求来源+相关来源分录
                Entity entity = this.View.BusinessInfo.GetEntity("FOrderEntity");
                DynamicObjectCollection collection = this.View.Model.GetEntityDataObject(entity);
                if (!ListUtils.IsEmpty(collection))
                {
                    collection.Clear();
                }
                this.View.UpdateView("FOrderEntity");
                this.View.UpdateView("FReserveLinkDetail");
            }
        }

        /// <summary>
        /// 模拟运算
        /// </summary>
        /// <param name="lstDemandBill">需求行信息</param>
        /// <param name="isSimCal">是否模拟计算</param>
        private void MrpCal(List<OriBillInfo> lstDemandBill, bool isSimCal)
        {
            // Opens PLN_MRPCALCWIZARD modally for the given demand lines. It checks view
            // permission on the wizard, refuses an empty list, and queues deletion of logs for the
            // previous compute id. It then passes the lines, scheme id, simulation flag and a
            // scene key through the session under FormInputParam. When the wizard reports success,
            // the bill fields and grids are redrawn, the report is rebuilt and the bill is saved.
            Context ctx = this.View.Context;

            //判断用户有没有计划运算向导界面的权限:如果没有权限，则提示无权限，并返回false
            BusinessObject appointBOS = new BusinessObject()
            {
                Id = "PLN_MRPCALCWIZARD"
            };
            string permissionItemId = "6e44119a58cb4a8e86f6c385e14a17ad"; //FView
            PermissionAuthResult appointResult = PermissionServiceHelper.FuncPermissionAuth(ctx, appointBOS, permissionItemId);
            if (!appointResult.Passed)
            {
                this.View.ShowMessage(ResManager.LoadKDString("没有计划运算向导查询权限！", "015098000013207", SubSystemType.MFG));
                return;
            }

            // Reached, for example, when the demand entry is empty: both line builders return an
            // empty list for an empty entry.
            if (lstDemandBill.Count == 0)
            {
                this.View.ShowErrMessage(ResManager.LoadKDString("请至少选择一条数据进行计划运算操作！", "015098000013208", SubSystemType.MFG));
                return;
            }

            // 清除原运算编号的供需日志
            var computeId = MFGBillUtil.GetValue<string>(this.View.Model, "FComputeId", -1);
            if (!string.IsNullOrWhiteSpace(computeId))
            {
                this.DelSimMrpLog(computeId);
            }

            //单据体传到计划运算参数
            long planSchemaId = MFGBillUtil.GetValue<long>(this.View.Model, "FPlanSchemaId");
            string computerNo = MFGBillUtil.GetValue<string>(this.View.Model, "FBillNo");
            ShowMRPWizardOption mrpOption = new ShowMRPWizardOption();
            mrpOption.BillInfos = new List<OriBillInfo>();
            foreach (var oriInfo in lstDemandBill)
            {
                mrpOption.BillInfos.Add(oriInfo);
            }
            // The scene key is the form id followed by the bill number; a bill numbered SM001
            // appends SM001 to the form id.
            mrpOption.SceneKey = ((this.View.BusinessInfo.GetForm()).Id) + computerNo;
            mrpOption.IsSimMrpCal = isSimCal;
            mrpOption.PlanSchemaId = planSchemaId;
            DynamicFormShowParameter formParams = new DynamicFormShowParameter();
            // 父窗口的主键，保证了返回原窗口
            formParams.ParentPageId = View.PageId;
            // 以模态方式打开
            formParams.OpenStyle.ShowType = ShowType.Modal;
            // 目标表单的标识
            formParams.FormId = "PLN_MRPCALCWIZARD";

            // The whole bill object travels in the option under SIMMRP_SIMBILLDATAKEY, and the
            // wizard reports back through IsMrpSuccess in the same option.
            mrpOption.Option.SetVariableValue("SIMMRP_SIMBILLDATAKEY", this.View.Model.DataObject);
            //参数对象存放到会话中，供目标表单获取
            this.View.Session["FormInputParam"] = mrpOption;
            this.View.ShowForm(formParams, (result) =>
            {
                bool mrpSuccess = false;
                mrpOption.Option.TryGetVariableValue("IsMrpSuccess", out mrpSuccess);
                // Unless the wizard stored IsMrpSuccess as true, or if the view is already gone,
                // the bill is left unchanged.
                if (mrpSuccess && (View != null))
                {
                    // A simulation run records the current user as the simulating user; an
                    // acceptance run sets status "E".
                    if (isSimCal)
                    {
                        this.View.Model.SetValue("FSIMUUSERID", this.Context.UserId);
                    }
                    else
                    {
                        this.View.Model.SetValue("FSIMUSTATUS", "E");
                    }

                    this.View.UpdateView("FSIMUSTATUS");
                    this.View.UpdateView("FSIMUUSERID");
                    this.View.UpdateView("FComputeId");
                    this.View.UpdateView("FComputerNo");
                    this.View.UpdateView("FSimuMrpBillEntry");
                    this.View.UpdateView("FOrderEntity");
                    this.View.UpdateView("FReserveLinkDetail");
                    this.View.UpdateViewState();
                    // Focuses the first supply/demand line.
                    this.View.SetEntityFocusRow("FOrderEntity", 0);
                    this.ShowMtrlDSData();
                    // The bill is saved right away, without asking the user.
                    this.View.Model.Save(null);
                }

            });
        }

        /// <summary>
        /// 单据体展开
        /// </summary>
        protected virtual void OrderEntryExpand()
        {
            // Expands the current FOrderEntity row and, recursively, every descendant that has
            // children. Rows are grouped once by ParentRowId (a row's children) and once by RowId,
            // and ExpandedOrCollapsedRowAllRows walks those groups. OrderEntryShrink does the same
            // with opType 1.
            TreeEntryGrid egOrderEntry = this.View.GetControl<TreeEntryGrid>("FOrderEntity");
            Entity entity = this.View.BusinessInfo.GetEntity("FOrderEntity");
            DynamicObjectCollection weekEntrys = this.Model.GetEntityDataObject(entity);
            if (!ListUtils.IsEmpty(weekEntrys))
            {
                var orderEntryParentGroups =
                 weekEntrys.GroupBy(g => g.GetDynamicValue<string>("ParentRowId")).ToDictionary(d => d.Key);
                var orderEntryGroups = weekEntrys.GroupBy(g => g.GetDynamicValue<string>("RowId")).ToDictionary(d => d.Key);
                int rowIndex = this.Model.GetEntryCurrentRowIndex("FOrderEntity");
                DynamicObject curRow = this.Model.GetEntityDataObject(entity, rowIndex);
                // Focus is restored to the same row after the tree changes.
                string curRowId = curRow["RowId"].ToString();
                this.ExpandedOrCollapsedRowAllRows(rowIndex, curRowId, orderEntryParentGroups, orderEntryGroups, egOrderEntry, 0);
                this.View.SetEntityFocusRow("FOrderEntity", rowIndex);
            }
        }

        /// <summary>
        /// 单据体收缩
        /// </summary>
        protected virtual void OrderEntryShrink()
        {
            // Collapses the current row and every descendant with children, using the same
            // grouping and walk as OrderEntryExpand.
            TreeEntryGrid egOrderEntry = this.View.GetControl<TreeEntryGrid>("FOrderEntity");
            Entity entity = this.View.BusinessInfo.GetEntity("FOrderEntity");
            DynamicObjectCollection weekEntrys = this.Model.GetEntityDataObject(entity);
            if (!ListUtils.IsEmpty(weekEntrys))
            {
                var orderEntryParentGroups =
                 weekEntrys.GroupBy(g => g.GetDynamicValue<string>("ParentRowId")).ToDictionary(d => d.Key);
                var orderEntryGroups = weekEntrys.GroupBy(g => g.GetDynamicValue<string>("RowId")).ToDictionary(d => d.Key);
                int rowIndex = this.Model.GetEntryCurrentRowIndex("FOrderEntity");
                DynamicObject curRow = this.Model.GetEntityDataObject(entity, rowIndex);
                string curRowId = curRow["RowId"].ToString();
                this.ExpandedOrCollapsedRowAllRows(rowIndex, curRowId, orderEntryParentGroups, orderEntryGroups, egOrderEntry, 1);
                this.View.SetEntityFocusRow("FOrderEntity", rowIndex);
            }
        }


        /// <summary>
        /// 预留综合查询
        /// </summary>
        protected virtual void OrderEntryReserveLinkQuery()
        {
            // Opens the reserve-link query for the selected supply/demand rows after a
            // view-permission check on PLN_RESERVELINKQUERY.
            Context ctx = this.Context;

            //判断用户有没有预留综合查询的查看权限:如果没有权限，则提示无权限并返回
            BusinessObject appointBOS = new BusinessObject()
            {
                Id = "PLN_RESERVELINKQUERY"
            };
            string permissionItemId = "6e44119a58cb4a8e86f6c385e14a17ad"; //FView
            PermissionAuthResult appointResult = PermissionServiceHelper.FuncPermissionAuth(ctx, appointBOS, permissionItemId);
            if (!appointResult.Passed)
            {
                this.View.ShowWarnningMessage(ResManager.LoadKDString("当前用户没有预留综合查询的查看权限！", "015098000012604", SubSystemType.MFG));
                return;
            }

            int[] selectedRowIndexs = this.View.GetControl<EntryGrid>("FOrderEntity").GetSelectedRows();
            // No selection, or a negative index in it, stops with a message.
            if (ListUtils.IsEmpty(selectedRowIndexs) || selectedRowIndexs.Any(w => w < 0))
            {
                this.View.ShowMessage(ResManager.LoadKDString("请选择需要查询的数据！", "015098000012603", SubSystemType.MFG));
                return;
            }

            Entity entity = this.View.BusinessInfo.GetEntity("FOrderEntity");
            DynamicObjectCollection spanOrderDatas = this.View.Model.GetEntityDataObject(entity);
            ReserveQueryOption option = new ReserveQueryOption
            {
                IsShowLeftTree = false,
                IsShowMenu = false
            };
            List<ReserveQueryBillInfo> lstBillInfos = new List<ReserveQueryBillInfo>();
            HashSet<string> hasChkBillInfos = new HashSet<string>();
            foreach (int rowIndex in selectedRowIndexs)
            {
                DynamicObject spanOrderData = spanOrderDatas[rowIndex];
                string formId = spanOrderData.GetDynamicValue<string>("ObjectTypeId_Id");
                string billId = spanOrderData.GetDynamicValue<string>("BillId");
                string billEntryId = spanOrderData.GetDynamicValue<string>("BillEId");
                // A blank entry id and "0" are both treated as empty, so they produce the same
                // key.
                if (ObjectUtils.IsNullOrEmptyOrWhiteSpace(billEntryId) || billEntryId.Equals("0"))
                {
                    billEntryId = String.Empty;
                }
                // Rows are de-duplicated by "formId|billId|entryId"; for example, two selected
                // rows for the same bill entry yield one query item.
                string queryKey = string.Format("{0}|{1}|{2}", formId, billId, billEntryId);
                if (!hasChkBillInfos.Contains(queryKey))
                {
                    hasChkBillInfos.Add(queryKey);
                    ReserveQueryBillInfo billInfo = new ReserveQueryBillInfo();
                    billInfo.BillInfo.FormID = formId;
                    billInfo.BillInfo.InterID = billId;
                    billInfo.BillInfo.EntryID = billEntryId;
                    billInfo.IsDemand = true;
                    //计划订单、工单BOM、采购申请单，参考供给显示的列表选择，则为列表单据体的标识为FEntity
                    if (StringUtils.EqualsIgnoreCase(billInfo.BillInfo.FormID, "PLN_PLANORDER")
                        || StringUtils.EqualsIgnoreCase(billInfo.BillInfo.FormID, "PRD_PPBOM")
                        || StringUtils.EqualsIgnoreCase(billInfo.BillInfo.FormID, "SUB_PPBOM"))
                    {
                        billInfo.BillInfo.Entrykey = "FEntity";
                    }
                    //本次查询指定的定位实体标识，需要平台查询树能够对外开放指定定位控件。
                    billInfo.DstControlEntity = billInfo.BillInfo.Entrykey;
                    lstBillInfos.Add(billInfo);
                }
            }
            if (!ListUtils.IsEmpty(lstBillInfos))
            {
                // A second de-duplication pass uses ReserveQueryBillInfoCompare; its equality rule
                // is defined by that comparer.
                lstBillInfos = lstBillInfos.Distinct(new ReserveQueryBillInfoCompare()).ToList();
            }
            option.BillInfos = lstBillInfos;

            //实例化动态表单参数
            DynamicFormShowParameter formParams = new DynamicFormShowParameter();
            // 父窗口的主键，保证了返回原窗口
            formParams.ParentPageId = this.View.PageId;
            // 目标表单的标识
            formParams.FormId = "PLN_RESERVELINKQUERY";

            //参数对象存放到会话中，供目标表单获取
            if (option != null)
            {
                // The query option goes through the session under FormInputParam, and the close
                // callback removes it again.
                this.View.Session["FormInputParam"] = option;
            }
            this.View.ShowForm(formParams, (results) =>
            {
                //params类参数只需要移除一次
                if (option != null)
                {
                    this.View.Session.Remove("FormInputParam");
                }
            });
        }

        ///执行展开收缩的Row行
        private void ExpandedOrCollapsedRowAllRows(int curRowIndex, string curRowId, Dictionary<string, IGrouping<string, DynamicObject>> orderEntryParentGroups,
            Dictionary<string, IGrouping<string, DynamicObject>> orderEntryGroups,
            TreeEntryGrid treeEntryGrid, int opType) //opType 0:展开 1:收缩
        {
            // Returns at once when curRowId has no children. Otherwise it toggles curRowIndex and
            // recurses into each child at that child's index in the entry. Example: R1 has
            // children R2 and R3, and R2 has child R4. Expanding R1 toggles R1 and R2, while the
            // calls for R3 and R4 return immediately.
            IGrouping<string, DynamicObject> entitys = null;
            if (!orderEntryParentGroups.TryGetValue(curRowId, out entitys)) return;

            Entity entity = this.View.BusinessInfo.GetEntity("FOrderEntity");
            DynamicObjectCollection weekEntrys = this.Model.GetEntityDataObject(entity);

            var subEntrys = entitys.ToList();

            if (!ListUtils.IsEmpty(subEntrys))
            {
                if (opType == 0)
                {
                    treeEntryGrid.ExpandedRow(curRowIndex);
                }
                else
                {
                    treeEntryGrid.CollapsedRow(curRowIndex);
                }
                foreach (DynamicObject subEntry in subEntrys)
                {
                    string rowId = subEntry.GetDynamicValue<string>("RowId");
                    IGrouping<string, DynamicObject> entitys2 = null;
                    if (orderEntryGroups.TryGetValue(rowId, out entitys2))
                    {
                        // The child's position in the full entry is needed because the grid
                        // toggles rows by index.
                        int rowIndex2 = weekEntrys.IndexOf(subEntry);
                        this.ExpandedOrCollapsedRowAllRows(rowIndex2, rowId, orderEntryParentGroups, orderEntryGroups, treeEntryGrid, opType);
                    }
                }
            }
        }
        /// <summary>
        /// 根据参数形成查询单据体
        /// </summary>
        protected void ShowFormBill(string formId, string pkValue, bool isPermission = true, Action<FormResult> action = null)
        {
            // Opens a bill read-only by form id and primary key. Blank ids or the key "0" open
            // nothing. With isPermission true (the default), it first checks view permission on
            // that form and shows a warning instead of opening.
            if (ObjectUtils.IsNullOrEmptyOrWhiteSpace(formId) || ObjectUtils.IsNullOrEmptyOrWhiteSpace(pkValue) || StringUtils.EqualsIgnoreCase(pkValue, "0")) return;
            if (isPermission)
            {
                Context ctx = Context;
                //判断用户有没有此单据的查看权限:如果没有权限，则提示无权限并返回
                BusinessObject appointBOS = new BusinessObject()
                {
                    Id = formId
                };
                string permissionItemId = "6e44119a58cb4a8e86f6c385e14a17ad"; //FView
                PermissionAuthResult appointResult = PermissionServiceHelper.FuncPermissionAuth(ctx, appointBOS, permissionItemId);
                if (!appointResult.Passed)
                {
                    this.View.ShowWarnningMessage(ResManager.LoadKDString("当前用户没有此单据的查看权限！", "015098000002859", SubSystemType.MFG));
                    return;
                }
            }
            BillShowParameter param = new BillShowParameter();
            param.FormId = formId;
            param.OpenStyle.ShowType = ShowType.Default;
            param.Status = OperationStatus.VIEW;
            param.ParentPageId = View.PageId;
            param.PKey = pkValue.ToString();
            this.View.ShowForm(param, action);
        }

        /// <summary>
        /// Swaps the supply/demand report between the two panels. If a left page exists, it is
        /// closed, the first panel is hidden and the report goes right. Otherwise any right page is
        /// closed, the second panel is hidden and the report goes left. Without a compute id, or
        /// without supply/demand data for it, the method stops after closing, leaving no report.
        /// </summary>
        private void ShowMtrlDSData()
        {
            SplitContainer splitContainer = (SplitContainer)this.View.GetControl("FMtrlDSSpliteContainer");
            string containerKey = "FMtrlDSDataPanelL";
            string pageId = MtrlDSPanelLPageId;
            var documentView = this.View.GetView(MtrlDSPanelLPageId);
            if (!ObjectUtils.IsNullOrEmpty(documentView))
            {
                documentView.Close();
                // Sends the close to the client straight away.
                this.View.SendDynamicFormAction(documentView);
                splitContainer.HideFirstPanel(true);
                containerKey = "FMtrlDSDataPanelR";
                pageId = MtrlDSPanelRPageId;
            }
            else
            {
                //如右侧也有界面打开，先关闭
                documentView = this.View.GetView(MtrlDSPanelRPageId);
                if (!ObjectUtils.IsNullOrEmpty(documentView))
                {
                    documentView.Close();
                    this.View.SendDynamicFormAction(documentView);
                }
                splitContainer.HideSecondPanel(true);
            }

            string computeId = MFGBillUtil.GetValue<string>(Model, "FComputeId");
            if (ObjectUtils.IsNullOrEmptyOrWhiteSpace(computeId))
            {
                return;
            }
            // The report is opened only when the server confirms supply/demand data for this
            // compute id.
            bool hasDsData = MtrlDSDataSumCalcServiceHelper.CheckMtrlDSDataByComputeId(this.Context, computeId);
            if (!hasDsData)
            {
                return;
            }

            Kingdee.BOS.Core.Report.SysReportShowParameter formParam = new Kingdee.BOS.Core.Report.SysReportShowParameter();
            formParam.FormId = "PLN_MtrlSupplyDemandRpt";
            formParam.IsShowFilter = false;
            formParam.PageId = pageId;
            formParam.ParentPageId = View.PageId;
            // 以无标题方式打开表单
            formParam.OpenStyle.ShowType = ShowType.NoTitle;
            // 显示在容器面板
            formParam.OpenStyle.TagetKey = containerKey;
            // The report receives the parent form, compute id, compute number and a simulation
            // flag as custom parameters.
            formParam.CustomParams.Add("ParentFormId", "PLN_SIMUMRPBILL");
            formParam.CustomParams.Add("ComputeId", computeId);
            formParam.CustomParams.Add("ComputerNo", Model.DataObject.GetDynamicValue<string>("ComputerNo"));
            formParam.CustomParams.Add("ISSIMUMRP", "1");
            this.View.ShowForm(formParam);
        }

        /// <summary>
        /// 获取模拟单新增的需求
        /// </summary>
        public List<OriBillInfo> GetAcceptDemandBill()
        {
            // Builds one line per row for the real calculation after acceptance, each using the
            // row's demand form. Type "A" rows take the NewDemand ids, and other rows take
            // DemandInterId and DemandEntryId. An empty entry gives an empty list.
            List<OriBillInfo> lstDemandBills = new List<OriBillInfo>();
            DynamicObjectCollection demandRows = this.Model.DataObject["SimuMrpBillEntry"] as DynamicObjectCollection;
            if (ListUtils.IsEmpty(demandRows))
            {
                return lstDemandBills;
            }
            foreach (DynamicObject demandRow in demandRows)
            {
                OriBillInfo oriBillInfo = new OriBillInfo();
                var type = demandRow.GetDynamicValue<string>("DemandType");
                oriBillInfo.FormID = demandRow.GetDynamicValue<string>("FDemandFormId_Id");
                if (type.Equals("A"))
                {
                    oriBillInfo.InterID = demandRow.GetDynamicValue<string>("NewDemandInterId");
                    oriBillInfo.EntryID = demandRow.GetDynamicValue<string>("NewDemandEntryId");
                }
                else
                {
                    oriBillInfo.InterID = demandRow.GetDynamicValue<string>("DemandInterId");
                    oriBillInfo.EntryID = demandRow.GetDynamicValue<string>("DemandEntryId");
                }
                lstDemandBills.Add(oriBillInfo);
            }
            return lstDemandBills;
        }

        /// <summary>
        /// 获取模拟单中的所有模拟需求
        /// </summary>
        public List<OriBillInfo> GetSimDemandBill()
        {
            // For simulation, each type "A" row is its own demand source: form PLN_SIMUMRPBILL,
            // this bill's Id and the row's Id. Other rows point at their order or forecast line.
            // For example, one entered row plus one sales-order row gives one line for this bill
            // and one for the order.
            List<OriBillInfo> lstDemandBills = new List<OriBillInfo>();
            DynamicObjectCollection demandRows = this.Model.DataObject["SimuMrpBillEntry"] as DynamicObjectCollection;
            if (ListUtils.IsEmpty(demandRows))
            {
                return lstDemandBills;
            }
            foreach (DynamicObject demandRow in demandRows)
            {
                OriBillInfo oriBillInfo = new OriBillInfo();
                var type = demandRow.GetDynamicValue<string>("DemandType");
                if (type.Equals("A"))
                {
                    oriBillInfo.FormID = "PLN_SIMUMRPBILL";
                    oriBillInfo.InterID = this.Model.DataObject["Id"].ToString();
                    oriBillInfo.EntryID = demandRow["Id"].ToString();
                }
                else
                {
                    oriBillInfo.FormID = demandRow.GetDynamicValue<string>("FDemandFormId_Id");
                    oriBillInfo.InterID = demandRow.GetDynamicValue<string>("DemandInterId");
                    oriBillInfo.EntryID = demandRow.GetDynamicValue<string>("DemandEntryId");
                }
                lstDemandBills.Add(oriBillInfo);
            }
            return lstDemandBills;
        }

        /// <summary>
        /// 获取需求区间开始日期
        /// 当前日期N天前
        /// </summary>
        /// <param name="psDataView">计划方案对象</param>
        private DateTime GetStartDate(PlanSchemaDataView psDataView)
        {
            // The window start is today's date minus CsdWillDays, counted in months when DateUnit
            // is "M" and in days otherwise, taken from the first calc option. Zero or a negative
            // value leaves today. Example: 3 with a day unit gives today minus 3 days at midnight.
            DateTime startDate = this.CurrentSysDateTime.Date;
            PlanSchemaDataView.CalcOption calcOption = psDataView.CalcOptionList.FirstOrDefault();
            long pastWorkDay = calcOption.CsdWillDays;
            if (pastWorkDay > 0)
            {
                if (StringUtils.EqualsIgnoreCase(calcOption.DateUnit, "M"))
                {
                    startDate = startDate.AddMonths(-Convert.ToInt32(pastWorkDay));
                }
                else
                {
                    startDate = startDate.AddDays(-Convert.ToInt32(pastWorkDay));
                }
            }
            return startDate;
        }

        /// <summary>
        /// 获取需求区间结束日期
        /// 当前日期N天后
        /// </summary>
        private DateTime GetEndTime(DynamicObject shemaData)
        {
            // The window end is the server date-time plus PlanHorizon in PHTimeUnit units: D, W (7
            // days each), M or Y. A zero horizon or an unknown unit returns the current date-time.
            // Example: 2 with "W" adds 14 days.
            DateTime endTime = this.CurrentSysDateTime;
            long nWorkDay = ((PlanSchemaDataView)shemaData).PlanHorizon;
            if (0 == nWorkDay)
            {
                return endTime;
            }
            string timeUnit = ((PlanSchemaDataView)shemaData).PHTimeUnit;
            switch (timeUnit)
            {
                case "D":
                    endTime = endTime.AddDays((double)nWorkDay);
                    break;
                case "W":
                    endTime = endTime.AddDays((double)(nWorkDay * 7));
                    break;
                case "M":
                    endTime = endTime.AddMonths(Convert.ToInt32(nWorkDay));
                    break;
                case "Y":
                    endTime = endTime.AddYears(Convert.ToInt32(nWorkDay));
                    break;
            }
            return endTime;
        }

        /// <summary>
        /// 复制行后清空单据关联信息
        /// </summary>
        /// <param name="copyRow">复制行</param>
        private void CleanAddBillInfoAfterCopy(DynamicObject copyRow)
        {
            // A copied row of type "B" becomes type "A". If it carried a demand bill number, that
            // number, the entry seq, the bill id and the entry id are reset, so it no longer
            // points at the source. Type "A" copies stay unchanged, and the whole entry is redrawn
            // either way.
            if (copyRow == null)
            {
                return;
            }
            string type = copyRow.GetDynamicValue<string>("DemandType");
            string demandBillNo = copyRow.GetDynamicValue<string>("DemandBillNo");
            //如果复制的行其他类型，则改为新增的需求
            if (type.Equals("B"))
            {
                copyRow["DemandType"] = "A";
                //如果是新增单据生成的则删除单据相关编号，行号，内码，分录内码
                if (!string.IsNullOrWhiteSpace(demandBillNo))
                {
                    copyRow["DemandBillNo"] = "";
                    copyRow["DemandEntrySeq"] = 0;
                    copyRow["DemandInterId"] = 0;
                    copyRow["DemandEntryId"] = 0;
                }
            }
            this.View.UpdateView("FSimuMrpBillEntry");
        }

        /// <summary>
        /// 复制模拟计算单之后把新增类型的改为非新增
        /// </summary>
        /// <param name="billData">单据实体</param>
        private void ChangeDemandTypeAfterCopyBill(DynamicObject billData)
        {
            // On bill copy, type "A" rows that already produced a demand bill (non-blank
            // DemandBillNo) become type "B" references to it. Their NewDemand ids move into
            // DemandInterId and DemandEntryId and are then zeroed. Rows without a bill number stay
            // type "A".
            DynamicObjectCollection simuMrpEnetys = billData["SimuMrpBillEntry"] as DynamicObjectCollection;

            foreach (DynamicObject demandRow in simuMrpEnetys)
            {
                string type = demandRow.GetDynamicValue<string>("DemandType");
                string demandBillNo = demandRow.GetDynamicValue<string>("DemandBillNo");
                if (type.Equals("A") && !string.IsNullOrWhiteSpace(demandBillNo))
                {
                    demandRow["DemandType"] = "B";
                    demandRow["DemandInterId"] = demandRow["NewDemandInterId"];
                    demandRow["DemandEntryId"] = demandRow["NewDemandEntryId"];
                    demandRow["NewDemandInterId"] = 0;
                    demandRow["NewDemandEntryId"] = 0;
                }
            }
        }

        /// <summary>
        /// 获取计划方案
        /// </summary>
        private DynamicObject GetSchemaData()
        {
            DynamicObject schemaData = null;
            // Returns null when FPlanSchemaId is empty. The result is not cached, so each caller
            // loads the scheme afresh.
            long schemaId = MFGBillUtil.GetValue<long>(this.View.Model, "FPlanSchemaId", -1);
            if (schemaId > 0)
            {
                schemaData = PlanSchemaServiceHelper.LoadSchemaData(this.Context, schemaId);
            }
            return schemaData;
        }

        /// <summary>
        /// 设置物料清单
        /// </summary>
        /// <param name="rowIndex">行号</param>
        private void SetBomId(int rowIndex)
        {
            // Looks up the default simulation BOM from the material's "msterID", the supply
            // organisation and the auxiliary property. It writes 0 when the material is missing or
            // the organisation is not positive, which clears any earlier BOM.
            long defBomId = 0;
            DynamicObject material = MFGBillUtil.GetValue<DynamicObject>(this.View.Model, "FMaterialID", rowIndex);
            long orgId = MFGBillUtil.GetValue<long>(this.View.Model, "FSupplyOrgId", rowIndex);
            if (!ObjectUtils.IsNullOrEmpty(material) && orgId > 0)
            {
                long materialId = material.GetDynamicValue<long>("msterID");
                long auxId = MFGBillUtil.GetValue<long>(this.View.Model, "FAuxPropId", rowIndex);

                defBomId = BOGaldeRoHelper.GetDefaultBomKey(Context, materialId, orgId, auxId, Enums.Enu_BOMUse.SimuBom);
            }
            this.View.Model.SetValue("FBomID", defBomId, rowIndex);
        }

        /// <summary>
        /// 假定只操作单行，批量时批量执行变更辅助属性
        /// </summary>
        /// <param name="row">行号</param>
        private void AuxpropDataChanged(int row)
        {
            // Runs after a popup auxiliary-property selection is confirmed, and does nothing when
            // the id equals the one captured in BeforeFlexSelect. Otherwise it recomputes the
            // default BOM from the material master (the first element returned by
            // GetMaterialMasterAndUserOrgId), the supply organisation and the new auxiliary id. It
            // writes the BOM only when it differs from the current one.
            DynamicObjectCollection Entitys = this.Model.DataObject["SimuMrpBillEntry"] as DynamicObjectCollection;
            long newAuxpropId = Entitys[row].GetDynamicValue<long>("AuxPropId_Id", 0);
            if (newAuxpropId == this.lastAuxpropId)      //辅助属性未变更
                return;
            long oldBomId = MFGBillUtil.GetValue<long>(this.View.Model, "FBomID", row);
            long oldMaterialId = MFGBillUtil.GetValue<long>(this.View.Model, "FMaterialID", row);
            long orgId = MFGBillUtil.GetValue<long>(this.Model, "FSupplyOrgId", row);

            long[] materialMaserAndUserOrg = MaterialServiceHelper.GetMaterialMasterAndUserOrgId(this.Context, oldMaterialId);
            long newBomId = BOGaldeRoHelper.GetDefaultBomKey(this.View.Context, materialMaserAndUserOrg[0], orgId, newAuxpropId, Enums.Enu_BOMUse.SimuBom);
            if (newBomId != oldBomId)   //BOM编号变更
            {
                this.View.Model.BeginIniti();
                this.View.Model.SetValue("FBomID", newBomId, row);
                this.View.Model.EndIniti();
                // Refreshes just the BOM cell of this row.
                this.View.UpdateView("FBomID", row);
            }
            this.lastAuxpropId = newAuxpropId;              //记录本次变更后的辅助属性ID
        }

        private void AuxpropDataChanged(DynamicObject newAuxpropData, int row)
        {
            // Table-style variant called from DataChanged. It takes the auxiliary object from the
            // event, or the row's current one when that is null, and has no unchanged-id shortcut.
            // The BOM is still written only when the recomputed id differs.
            DynamicObjectCollection Entitys = this.Model.DataObject["SimuMrpBillEntry"] as DynamicObjectCollection;
            if (newAuxpropData == null)
            {
                newAuxpropData = Entitys[row]["AuxPropId"] as DynamicObject;
            }
            long oldBomId = MFGBillUtil.GetValue<long>(this.View.Model, "FBomID", row);
            long oldMaterialId = MFGBillUtil.GetValue<long>(this.View.Model, "FMaterialID", row);
            long orgId = MFGBillUtil.GetValue<long>(this.Model, "FSupplyOrgId", row);
            long[] materialMaserAndUserOrg = MaterialServiceHelper.GetMaterialMasterAndUserOrgId(this.Context, oldMaterialId);
            long newBomId = BOGaldeRoHelper.GetDefaultBomKey(this.View.Context, materialMaserAndUserOrg[0], orgId, newAuxpropData, Enums.Enu_BOMUse.SimuBom);
            if (newBomId != oldBomId)   //BOM编号变更
            {
                this.View.Model.BeginIniti();
                this.View.Model.SetValue("FBomID", newBomId, row);
                this.View.Model.EndIniti();
                this.View.UpdateView("FBomID", row);
            }
        }

        /// <summary>
        /// 取特定BOM的FILTER
        /// 保生产BOM
        /// </summary>
        /// <param name="filter">原过滤条件</param>
        /// <param name="row">行号</param>
        private string GetBomId2Filter(string filter, int row)
        {
            // Approved BOM ids for the material master, supply organisation and auxiliary property
            // become " FID IN (...) ", for example " FID IN (11,12) ". With no material or no
            // approved BOM, a filter on key 0 keeps the list constrained rather than open. The
            // result is joined to the existing filter with SqlAppendAnd.
            if (filter == null) filter = string.Empty;
            string strFilter = string.Empty;
            DynamicObject material = MFGBillUtil.GetValue<DynamicObject>(this.View.Model, "FMaterialID", row);
            if (material == null)
            {
                strFilter = string.Format(" FMATERIALID = {0} ", (long)0);   //无效值
            }
            else
            {
                DynamicObjectCollection Entitys = this.Model.DataObject["SimuMrpBillEntry"] as DynamicObjectCollection;
                DynamicObject auxpropData = Entitys[row]["AuxPropId"] as DynamicObject;
                long materialId = material.GetDynamicValue<long>("msterID");
                long orgId = MFGBillUtil.GetValue<long>(this.View.Model, "FSupplyOrgId", row);
                List<long> data = BOGaldeRoHelper.GetApprovedBomIdByOrgId(this.View.Context, materialId, orgId, auxpropData);
                if (!ListUtils.IsEmpty(data))
                {
                    strFilter = string.Format(" FID IN ({0}) ", string.Join(",", data));
                }
                else
                {
                    strFilter = string.Format(" FID = {0} ", (long)0);   //无效值
                }
            }
            strFilter = base.SqlAppendAnd(filter, strFilter);
            return strFilter;
        }

        /// <summary>
        /// 清除供需日志
        /// </summary>
        /// <param name="computeId">运算编号</param>
        public void DelSimMrpLog(string computeId)
        {
            // Deletes supply/demand logs for a compute id on a task queued through MainWorker. The
            // completion callback is empty, so callers continue at once and nothing is done with
            // the result. A blank id is ignored.
            if (ObjectUtils.IsNullOrEmptyOrWhiteSpace(computeId))
            {
                return;
            }
            MainWorker.QuequeTask(this.Context, () =>
            {
                PLNCommonServiceHelper.DeleteMrpLogByComputeId(this.View.Context, new List<string>() { computeId });
            }, result =>
            {
            });
        }

        /// <summary>
        /// Builds a PLN_SIMUMRPRLDetail data object from the clicked supply/demand row's
        /// ReserveLinkDetail sub-entry and shows that form with it under SMRLDetailBizDataObject.
        /// An empty sub-entry opens nothing.
        /// </summary>
        private void ShowRlDetail(int row)
        {
            DynamicObjectCollection spanOrderDatas = this.Model.DataObject.GetDynamicValue<DynamicObjectCollection>("OrderEntity");
            DynamicObject spanOrderData = spanOrderDatas[row];
            DynamicObjectCollection reserveLinkDetail =
                spanOrderData.GetDynamicValue<DynamicObjectCollection>("ReserveLinkDetail");

            if (ListUtils.IsEmpty(reserveLinkDetail))
            {
                return;
            }

            FormMetadata formMetadata = (FormMetadata)Kingdee.BOS.ServiceHelper.MetaDataServiceHelper.Load(this.Context, "PLN_SIMUMRPRLDetail");
            EntryEntity entryEntity = formMetadata.BusinessInfo.GetEntryEntity("FReserveLinkDetail");
            DynamicObject newDataObj = new DynamicObject(formMetadata.BusinessInfo.GetDynamicObjectType());

            DynamicObjectCollection newCollection = newDataObj.GetDynamicValue<DynamicObjectCollection>("ReserveLinkDetail");
            OperateOption opt = OperateOption.Create();
            opt.SetVariableValue("FormMetadata", formMetadata);
            // The rows are copied with the target form metadata in the option, then their
            // reference objects are loaded so the detail form can display them.
            newCollection.FromDataSource(reserveLinkDetail, true, null, null, opt);
            DBServiceHelper.LoadReferenceObject(this.Context, newCollection.ToArray(), entryEntity.DynamicObjectType);
            DynamicFormShowParameter showParameter = new DynamicFormShowParameter();
            showParameter.FormId = "PLN_SIMUMRPRLDetail";
            showParameter.CustomComplexParams.Add("SMRLDetailBizDataObject", newDataObj);
            this.View.ShowForm(showParameter);
        }
        #endregion
    }
}

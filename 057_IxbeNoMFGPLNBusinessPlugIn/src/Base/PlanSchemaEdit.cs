/*
 * Drives the plan scheme edit form. It fills three source-document grids (plan sources FDSEntity,
 * non-plan demand FDemandEntity and supply FSupplyEntity) from service-supplied templates when a
 * scheme is created, copied or loaded. It then keeps the selections in those grids consistent:
 * some source types exclude each other, transfer-direct rows are mirrored between grids, and some
 * rows are forced on or off. OnInitialize must register the rule handlers before any data events
 * arrive. AfterCreateNewData or AfterLoadData builds the grids, and the bind events then set
 * visibility and locks. Lookups for organizations and bill types are narrowed by SQL joins, and
 * saving or auditing may switch on the system reserve parameter. Shared state is the lazily cached
 * template lists, a toolbar click counter and a flag that gates demand-org expansion.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;

using Kingdee.BOS;
using Kingdee.BOS.Core;
using Kingdee.BOS.Core.DependencyRules;
using Kingdee.BOS.Core.DynamicForm;
using Kingdee.BOS.Core.List;
using Kingdee.BOS.Core.Metadata;
using Kingdee.BOS.Core.Metadata.BarElement;
using Kingdee.BOS.Core.Metadata.FieldElement;
using Kingdee.BOS.Core.DynamicForm.PlugIn.Args;
using Kingdee.BOS.Core.DynamicForm.PlugIn.ControlModel;
using Kingdee.BOS.Core.SqlBuilder;
using Kingdee.BOS.ServiceHelper;
using Kingdee.BOS.Util;
using Kingdee.BOS.Orm;
using Kingdee.BOS.Orm.DataEntity;
using Kingdee.BOS.Orm.Metadata.DataEntity;
using Kingdee.BOS.Resource;
using Kingdee.BOS.Core.Metadata.EntityElement;
using IxbeNo.MFG.BusinessCommon.BillPlugIn;
using IxbeNo.Core.MFG.EntityHelper;
using IxbeNo.MFG.ServiceHelper;
using IxbeNo.Core.MFG.EnumConst;
using IxbeNo.Core.MFG.Utils;
using IxbeNo.MFG.ServiceHelper.PLN;
using IxbeNo.MFG.Common.BusinessEntity.PLN;
using Kingdee.BOS.Core.Bill.PlugIn.Args;
using IxbeNo.Core.MFG;
using Kingdee.BOS.VerificationHelper;
using DSOption = IxbeNo.MFG.Common.BusinessEntity.PLN.PlanSchemaDataView.DSOption;
using DemandOption = IxbeNo.MFG.Common.BusinessEntity.PLN.PlanSchemaDataView.DemandOption;
using SupplyOption = IxbeNo.MFG.Common.BusinessEntity.PLN.PlanSchemaDataView.SupplyOption;
using StockOption = IxbeNo.MFG.Common.BusinessEntity.PLN.PlanSchemaDataView.StockOption;
using PlanAreaOption = IxbeNo.MFG.Common.BusinessEntity.PLN.PlanSchemaDataView.PlanAreaOption;
using Enu_DirectDemandSourceType = IxbeNo.Core.MFG.EnumConst.Enums.PLN_MrpModel.Enu_DirectDemandSourceType;
using Kingdee.BOS.ProductModel;
using Kingdee.BOS.VerificationHelper.Verifiers;
using BOSEnums = Kingdee.BOS.Core.Enums.BOSEnums;

namespace IxbeNo.MFG.PLN.Business.PlugIn.Base
{
    // 计划方案插件
    [Description("计划方案基础插件")]
    public class PlanSchemaEdit : AbstractMFGBillPlugIn
    {  
        /// <summary>
        /// Counts clicks on the tbApplyMode button. An odd count means the advanced fields are
        /// shown; it starts at zero, so a new form opens in normal mode.
        /// </summary>
        private int _barItemClickCount = 0;

        /// <summary>
        /// Gates DataChanged for FDemandOrgId so that a typed demand org expands into plan-area
        /// rows once. BeforeF7Select sets it to true, and DataChanged and
        /// PlanAreaEntityDemandOrgValueChanged clear it.
        /// </summary>
        private bool _flagIsChangeDeamandOrgBySetNumber = true;

        /// <summary>
        /// Template caches, empty until the matching getter first queries PlanSchemaServiceHelper.
        /// If the service returns nothing, the cache stays empty and the next access queries again.
        /// </summary>
        private IEnumerable<DynamicObject> _dsSourceBillTypeInfo = new List<DynamicObject>();
        private IEnumerable<DynamicObject> _demandSourceBillTypeInfo = new List<DynamicObject>();
        private IEnumerable<DynamicObject> _supplySourceBillTypeInfo = new List<DynamicObject>();
        /// <summary>
        /// Form ids of demand and supply rows that SetRemPPbomSelect forces on or off, and
        /// disables, whenever FIsProductLinePlan changes.
        /// </summary>
        private HashSet<string> remPPbomBills = new HashSet<string>() { "REM_IndepenReqPlan", "REM_MixedFlowPlan", "REM_ProdSubDayPlan" };
        /// <summary>
        /// Org-function strings keyed by org id. GetOrgFunctionsFromCache looks here before it
        /// calls PLNCommonServiceHelper.
        /// </summary>
        private Dictionary<long, string> _funcDicCache = new Dictionary<long, string>();       
        /// <summary>
        /// 计划来源单据
        /// </summary>
        public IEnumerable<DynamicObject> GetDSSourceBillTypeInfo
        {
            // Loads the plan-source templates on first use, then hands out a new list on every
            // call.
            get
            {
                // An empty cache counts as not loaded yet, so the service is asked again until it
                // returns rows.
                if (_dsSourceBillTypeInfo.IsEmpty())
                {
                    _dsSourceBillTypeInfo = PlanSchemaServiceHelper.GetDSSourceBillTypeInfo(this.Context);
                }
                List<DynamicObject> result = new List<DynamicObject>();
                foreach (DynamicObject temp in _dsSourceBillTypeInfo)
                {
                    // The returned list holds the results of OrmUtils.Clone, not the cached items.
                    // Callers add these objects to grids and flip their IsSelect flags, and the
                    // reconciliation in LoadDataDSSourceData relies on getting its own list.
                    result.Add(OrmUtils.Clone(temp, false, true) as DynamicObject);
                }
                return result;
            }
        }

        /// <summary>
        /// 毛能力需求来源单据
        /// </summary>
        public IEnumerable<DynamicObject> GetDemandSourceBillTypeInfo
        {
            // Same lazy load and clone-per-call pattern as GetDSSourceBillTypeInfo, for the
            // non-plan demand templates used by FDemandEntity.
            get
            {
                if (_demandSourceBillTypeInfo.IsEmpty())
                {
                    _demandSourceBillTypeInfo = PlanSchemaServiceHelper.GetDemandSourceBillTypeInfo(this.Context);
                }
                List<DynamicObject> result = new List<DynamicObject>();
                foreach (DynamicObject temp in _demandSourceBillTypeInfo)
                {
                    result.Add(OrmUtils.Clone(temp, false, true) as DynamicObject);
                }
                return result;
            }
        }

        /// <summary>
        /// 转入可用量来源单据 
        /// </summary>
        public IEnumerable<DynamicObject> GetSupplySourceBillTypeInfo
        {
            // Same lazy load and clone-per-call pattern, for the supply templates used by
            // FSupplyEntity.
            get
            {
                if (_supplySourceBillTypeInfo.IsEmpty())
                {
                    _supplySourceBillTypeInfo = PlanSchemaServiceHelper.GetSupplySourceBillTypeInfo(this.Context);
                }
                List<DynamicObject> result = new List<DynamicObject>();
                foreach (DynamicObject temp in _supplySourceBillTypeInfo)
                {
                    result.Add(OrmUtils.Clone(temp, false, true) as DynamicObject);
                }
                return result;
            }
        }

        /// <summary>
        /// Registers the rule handlers that keep related fields in step. Each rule names an entity,
        /// an event type and the fields whose change, or whose row addition, runs the handler.
        /// </summary>
        public override void OnInitialize(InitializeEventArgs e)
        {
            base.OnInitialize(e);
            #region 动态控件联动
            // 勾选计划来源时控制考虑时界
            this.View.RuleContainer.AddPluginRule<PlanSchemaDataView>("FDSSubEntity", RaiseEventType.ValueChanged, DSOptionLockCsdTimeFenceValueChanged, new string[] { "FDSIsSelect" });
            // 勾选：需求-》计算完成后提交
            this.View.RuleContainer.AddPluginRule<PlanSchemaDataView>("FDSEntity", RaiseEventType.ItemAdded, DSEntityCsdNoApproveValueChanged, new string[] { "FCsdNoApprove" });

            //净需求公式
            this.View.RuleContainer.AddPluginRule<PlanSchemaDataView>("FCalcSubEntity", RaiseEventType.ValueChanged, CalcSubEntityNetDemandCalcValueChanged, new string[] { "FCsdScrapRate", "FCsdStockQty", "FCsdSafeStockQty", "FCsdWillQty" });
            //计划订单公式
            this.View.RuleContainer.AddPluginRule<PlanSchemaDataView>("FCalcSubEntity", RaiseEventType.ValueChanged, CalcSubEntityPlanOrderQtyCalcValueChanged, new string[] { "FCsdYieldRate", "FCsdOrderStrategy" });

            #endregion

            #region 逻辑联动
            // 方案模式:单虚拟组织
            this.View.RuleContainer.AddPluginRule<PlanSchemaDataView>("FPlanAreaEntity", RaiseEventType.ItemAdded, PlanModelValueChanged, new string[] { "FPlanModel" });

            // 设置【调拨直接转】同步计划来源和非计划来源的【选择计划】是否勾选
            this.View.RuleContainer.AddPluginRule("FDemandEntity", RaiseEventType.ItemAdded, DemandTransferDirectChanged, new string[] { "FDIsSelect" });
            // Paired with the FDemandEntity rule above. Each side calls SyncTransferValue toward
            // the other grid, so a transfer-direct row's selection stays equal in both grids.
            this.View.RuleContainer.AddPluginRule("FSupplyEntity", RaiseEventType.ItemAdded, SupplyransferDirectChanged, new string[] { "FSIsSelect" });
            // A change of the header flag FIsProductLinePlan re-applies the forced selection of
            // the rows listed in remPPbomBills.
            this.View.RuleContainer.AddPluginRule("FBillHead", RaiseEventType.ValueChanged, SetRemPPbomSelect, new string[] { "FIsProductLinePlan" });
            #endregion
        }

        /// <summary>
        /// Handles three toolbar buttons: the normal/advanced toggle, delete, which is blocked for
        /// unsaved schemes, and close, which also closes a tree-template host.
        /// </summary>
        public override void BarItemClick(BarItemClickEventArgs e)
        {
            base.BarItemClick(e);
            switch (e.BarItemKey)
            {
                case "tbApplyMode"://高级开关按钮
                    {
                        // Parity of the running count picks the mode. For example, clicks 1 and 3
                        // give remainder 1 and show the advanced fields, while click 2 hides them.
                        this._barItemClickCount++;
                        this.ShowOrHideAdvField(this._barItemClickCount % 2 == 1);
                    }
                    break;
                case "tbDelete":
                    {
                        // FID is read with default 0. A zero key means the scheme was never saved,
                        // so the delete is cancelled before it reaches the server.
                        long primaryKeyValue = MFGBillUtil.GetValue<long>(this.View.Model, "FID", -1, 0);
                        if (primaryKeyValue == 0)
                        {
                            e.Cancel = true;
                            return;
                        }
                    }
                    break;
                case "tbClose":
                    {
                        var parentFormView = View.ParentFormView;
                        // When this form is hosted inside MFG_TreeDFormTemplate, closing it also
                        // closes the host, so no empty shell is left open.
                        if (parentFormView != null && parentFormView.OpenParameter.FormId.EqualsIgnoreCase("MFG_TreeDFormTemplate"))
                        {
                            parentFormView.Close();
                        }
                    }
                    break;
            }
        }      

        /// <summary>
        /// Chooses between two ways of building new data by the number of rows already in
        /// FDSEntity.
        /// </summary>
        public override void AfterCreateNewData(EventArgs e)
        {
            base.AfterCreateNewData(e);
            // More than one plan-source row means the new data arrived with rows, as when copying
            // an existing scheme. A fresh scheme has at most one, usually empty, row.
            if (this.Model.GetEntryRowCount("FDSEntity") > 1)
            {
                // 删除多余空行
                this.RemoveRowByNullBillType();
                // Blank-bill-type rows are removed first. The grids are then rebuilt from the
                // current templates while the copied flags are kept.
                this.InitDSEntryDataAfterCopy();
            }
            else
            {
                // Fresh scheme: fill all three grids from templates, start in normal mode and
                // preset the default release bill types.
                this.InitDSEntryData();
                this.ShowOrHideAdvField(false);
                this.InitReleaseData();
            }
        }

        /// <summary>初始化计划来源单据相关数据 </summary>
        public virtual void InitDSEntryData()
        {
            // 加载：计划来源
            this.InitDSSourceData();
            // 加载：非计划来源
            this.InitDemandSourceData();
            // 加载：转入可用量
            this.InitSupplySourceData();
        }

        /// <summary>
        /// Rebuilds all three grids from the current templates and carries the user flags over from
        /// the copied rows. Matching uses the key "FormId_BillTypeId"; for example, form X with
        /// bill type Y gives "X_Y". Copied rows with no matching template disappear, and new
        /// templates keep their default flags.
        /// </summary>
        public virtual void InitDSEntryDataAfterCopy()
        {
            Entity entity = this.View.BusinessInfo.GetEntity("FDSEntity");
            DynamicObjectCollection dsEntityData = this.Model.GetEntityDataObject(entity);
            entity = this.View.BusinessInfo.GetEntity("FDemandEntity");
            DynamicObjectCollection demandEntityData = this.Model.GetEntityDataObject(entity);
            entity = this.View.BusinessInfo.GetEntity("FSupplyEntity");
            DynamicObjectCollection supplyEntityData = this.Model.GetEntityDataObject(entity);
            // 存储原始数据
            Dictionary<string, DynamicObject> sourceDSEntryDic = dsEntityData.ToDictionary(p => string.Format("{0}_{1}", DataEntityExtend.GetDynamicValue<string>(p, "FormId_Id"), DataEntityExtend.GetDynamicValue<string>(p, "BillTypeId_Id")));
            Dictionary<string, DynamicObject> sourceDemandEntryDic = demandEntityData.ToDictionary(p => string.Format("{0}_{1}", DataEntityExtend.GetDynamicValue<string>(p, "FormId_Id"), DataEntityExtend.GetDynamicValue<string>(p, "BillTypeId_Id")));
            Dictionary<string, DynamicObject> sourceSupplyEntryDic = supplyEntityData.ToDictionary(p => string.Format("{0}_{1}", DataEntityExtend.GetDynamicValue<string>(p, "FormId_Id"), DataEntityExtend.GetDynamicValue<string>(p, "BillTypeId_Id")));
            // 重新初始化数据            
            dsEntityData.Clear();
            // The grids must be cleared before InitDSEntryData, because each Init*SourceData
            // method returns early when its grid already has rows.
            demandEntityData.Clear();
            supplyEntityData.Clear();
            this.InitDSEntryData();
            // 复制勾选信息
            string key;
            DynamicObject tempRow;
            // Plan-source rows restore IsSelect and CsdNoApprove, demand rows restore only
            // IsSelect, and supply rows restore IsSelect, CsdNoApprove and Priority.
            foreach (DynamicObject entry in dsEntityData)
            {
                key = string.Format("{0}_{1}", DataEntityExtend.GetDynamicValue<string>(entry, "FormId_Id"), DataEntityExtend.GetDynamicValue<string>(entry, "BillTypeId_Id"));
                tempRow = null;
                if (sourceDSEntryDic.TryGetValue(key, out tempRow))
                {
                    entry["IsSelect"] = tempRow["IsSelect"];
                    entry["CsdNoApprove"] = tempRow["CsdNoApprove"];
                }
            }
            foreach (DynamicObject entry in demandEntityData)
            {
                key = string.Format("{0}_{1}", DataEntityExtend.GetDynamicValue<string>(entry, "FormId_Id"), DataEntityExtend.GetDynamicValue<string>(entry, "BillTypeId_Id"));
                tempRow = null;
                if (sourceDemandEntryDic.TryGetValue(key, out tempRow))
                {
                    entry["IsSelect"] = tempRow["IsSelect"];
                }
            }
            foreach (DynamicObject entry in supplyEntityData)
            {
                key = string.Format("{0}_{1}", DataEntityExtend.GetDynamicValue<string>(entry, "FormId_Id"), DataEntityExtend.GetDynamicValue<string>(entry, "BillTypeId_Id"));
                tempRow = null;
                if (sourceSupplyEntryDic.TryGetValue(key, out tempRow))
                {
                    entry["IsSelect"] = tempRow["IsSelect"];
                    entry["CsdNoApprove"] = tempRow["CsdNoApprove"];
                    entry["Priority"] = tempRow["Priority"];
                }
            }
        }

        public override void BeforeBindData(EventArgs e)
        {
            base.BeforeBindData(e);
            #region 启用页签控件的事件触发特性
            // 启用页签控件的事件触发特性
            var advanceTabControl = View.GetControl<TabControl>("FTabHead");
            // Without this, switching tabs in FTabHead would not raise TabItemSelectedChange, and
            // the stock grid on the tab at index 7 would never refresh.
            advanceTabControl.SetFireSelChanged(true);
            #endregion
            // In fluid mode or the standard edition, a new scheme loads the stock grid here,
            // before binding, from whatever plan-area rows already exist.
            if (ViewUtils.IsFluidMode(this.View) || this.Context.IsStandardEdition())
            {
                if(this.View.OpenParameter.Status == OperationStatus.ADDNEW)
                {
                    this.LoadMrpStockInfo();
                    View.UpdateView("FStockEntity");
                }
            }
        }
        /// <summary>
        /// Rebuilds the FExceptionType combo from the field's enum metadata, ordered by Seq, and
        /// appends an extra item with value "44". Its Seq is one past the highest; for example,
        /// items with Seq 1 to 5 give the new item Seq 6. With no enum items the combo is left
        /// unchanged.
        /// </summary>
        protected virtual void SetExpTypes()
        {
            var exceptionType = this.View.BusinessInfo.GetField("FExceptionType") as MulComboField;//异常类别枚举修改属性
            DynamicObject enumObject = exceptionType.EnumObject;
            List<DynamicObject> itemList = enumObject.GetDynamicValue<DynamicObjectCollection>("Items", null).OrderBy(g => g.GetDynamicValue<int>("Seq",0)).ToList();
            if (itemList.IsEmpty())
            {
                return;
            }
            List<EnumItem> enumItems = new List<EnumItem>();
            foreach (var item in itemList)
            {
                enumItems.Add(new EnumItem()
                {
                    Value = item.GetDynamicValue<string>("Value", null),
                    Caption = item.GetDynamicValue<LocaleValue>("Caption", null),
                    Seq = item.GetDynamicValue<int>("Seq", 0)
                });
            }
            var text = "整理例外";
            enumItems.Add(new EnumItem()
            {
                Value = "44",
                Caption = new LocaleValue(text, Context.UserLocale.LCID),
                Seq = enumItems.Max(m => m.Seq) + 1
            });
            var sourceTypeCombControl = this.View.GetControl<ComboFieldEditor>("FExceptionType");
            sourceTypeCombControl.SetComboItems(enumItems);
        }

        /// <summary>
        /// 动态加载选择选项
        /// </summary>
        public override void AfterBindData(EventArgs e)
        {
            // After binding, this sets which reserve-related controls show, applies the
            // standard-edition locks and brings the write-off and plan-area controls into line
            // with the data.
            base.AfterBindData(e);
            // The result is assigned directly to Visible below, so the reserve controls show when
            // reserve is enabled, or when the scheme-count query returns less than one.
            var isHideAdvanced = IsEnableReserve();
            if (this.Context.IsStandardEdition())
            {
                // 设置标品字段不可编辑
                var lockFields = new List<string> { "FAutoAuditRO", "FTrunstBillTypeId" };
                // The standard edition locks the automatic-audit and transfer bill-type fields and
                // hides the product-line-plan flag.
                FormUtils.StdLockField(this.View, lockFields);
                FormUtils.StdHideField(this.View, "FIsProductLinePlan");
                
                // Loads the form metadata and passes it, with the reserve link keys for this form
                // id, to MFGFormBusinessUtil.UpdateReserveEnable.
                FormMetadata fm = MetaDataServiceHelper.Load(View.Context, View.GetFormId(), true) as FormMetadata;
                Dictionary<string, List<string>> reserveIds = MFGCommonUtil.GetReserveLinkKeys(View.GetFormId());
                MFGFormBusinessUtil.UpdateReserveEnable(fm, reserveIds, true);
                //判断是否有权限
                long count = PlanSchemaServiceHelper.GetStdRightSchemeCount(this.Context);
                if (count < 1)
                {
                    //如果是空权限时，直接隐藏
                    isHideAdvanced = true;
                }
            }
            else
            {
                // Outside the standard edition, the scheme count comes from GetRightSchemeCount
                // instead of GetStdRightSchemeCount. Both paths force the controls visible on a
                // count below one.
                long count = PlanSchemaServiceHelper.GetRightSchemeCount(this.Context);
                if (count < 1)
                {
                    //如果是空权限时，直接隐藏
                    isHideAdvanced = true;
                }
            }
            View.GetControl("FGroup2").Visible = isHideAdvanced;

            View.GetControl("FPanel15").Visible = isHideAdvanced;

            View.GetControl("FAutoCalcPriority").Visible = isHideAdvanced;
            View.GetControl("FLinkFreeType").Visible = isHideAdvanced;
            View.GetControl("FFreeLinkByCalBill").Visible = isHideAdvanced;
            View.GetControl("FFreeLinkByForecast").Visible = isHideAdvanced;
            View.GetControl("FGrabReserveByPriority").Visible = isHideAdvanced;
            View.GetControl("FCsdDemandPriority").Visible = isHideAdvanced;

            PlanSchemaDataView dataView = (PlanSchemaDataView)this.Model.DataObject;
            // The plan-source grid is expected to hold a PLN_WriteOffResult row;
            // RemoveRowByNullBillType keeps it even though its bill type is blank. Its bill type
            // id is set to "0" here.
            DSOption writeOffOption = dataView.DSOptionList.Where(c => c.FormId_Id == "PLN_WriteOffResult").FirstOrDefault();
            writeOffOption.BillTypeId_Id = "0";
            // Order matters: single-org defaults are written first, the write-off locks are then
            // derived from the plan-source selections, and the calculation sub-entity is refreshed
            // last.
            this.SingleOrgControl();
            this.UpdateWriteOffRelatedFieldsStatus();
            View.UpdateView("FCalcSubEntity");
        }

        #region + F7动态过滤
        /// <summary>
        /// F7动态过滤
        /// </summary>
        public override void BeforeF7Select(BeforeF7SelectEventArgs e)
        {
            // Narrows F7 lookups per field before the list opens. Supply orgs and bill types have
            // UI caching turned off, so each opening rebuilds the filter from the current row.
            base.BeforeF7Select(e);
            switch (e.FieldKey)
            {
                case "FSupplyOrgId":
                    {
                        // The supply-org list depends on the same row's demand org, so the cached
                        // list from another row must not be reused.
                        long demandOrgId = MFGBillUtil.GetValue<long>(this.View.Model, "FDemandOrgId", e.Row, 0);
                        e.EnableUICache = false;
                        this.GetSuppplyOrgFilter4F7(e, demandOrgId);
                    }
                    break;
                case "FMOBillTypeId":
                case "FSubBillTypeId":
                case "FTrunstBillTypeId":
                    e.EnableUICache = false;
                    this.GetBillTypeFilter4F7(e);
                    break;
                case "FDemandOrgId":
                    // Re-arms the flag so that a demand org typed in later is expanded by
                    // DataChanged. A value chosen in the F7 list is handled in AfterF7Select
                    // instead.
                    this._flagIsChangeDeamandOrgBySetNumber = true;
                    break;
                case "FDefPurchaseMan":
                    //过滤该表体下货主所在组织下的采购员
                    var entity = this.Model.GetEntityDataObject(this.View.BusinessInfo.GetEntity("FPlanAreaEntity"));
                    if (!entity.IsEmpty())
                    {
                        // Buyers are limited to orgs used as demand orgs in the plan area. For
                        // example, rows with demand orgs 100, 100 and 200 give the filter
                        // "FUseOrgId in (100,200)".
                        var orgIds = entity.Select(s => s.GetDynamicValue<long>("DemandOrgId_Id", 0)).Distinct().ToList();
                        var filter = string.Format("FUseOrgId in ({0})", string.Join(",", orgIds));
                        e.ListFilterParameter.Filter = StringUtils.JoinFilterString(e.ListFilterParameter.Filter, filter, "AND");
                    }
                    else
                        e.ListFilterParameter.Filter = null;
                    break;
            }
        }
        #endregion

        #region + 通过编码设置值触发的动态过滤
        /// <summary>
        /// 通过编码设置值触发的动态过滤
        /// </summary>
        public override void BeforeSetItemValueByNumber(BeforeSetItemValueByNumberArgs e)
        {
            // Applies the same supply-org and bill-type restrictions when a value is typed as a
            // number instead of picked from F7. FTrunstBillTypeId has no branch here.
            base.BeforeSetItemValueByNumber(e);
            switch (e.BaseDataFieldKey)
            {
                case "FSupplyOrgId":

                    long demandOrgId = MFGBillUtil.GetValue<long>(this.View.Model, "FDemandOrgId", e.Row, 0);
                    this.GetSuppplyOrgFilter4SetItem(e, demandOrgId);
                    break;
                case "FDemandOrgId":
                    break;
                case "FMOBillTypeId":
                case "FSubBillTypeId":
                    this.GetBillTypeFilter4SetItem(e);
                    break;
            }
        }
        #endregion

        #region + UpdateValue
        /// <summary>
        /// 更新单据体上的字段前触发
        /// </summary>
        public override void BeforeUpdateValue(BeforeUpdateValueEventArgs e)
        {
            // Vetoes invalid edits before they reach the model: a blank demand org, or a horizon
            // and unit combination that runs past the DateTime range.
            base.BeforeUpdateValue(e);
            long planHorizon = 0;
            string ph_timeUnit = string.Empty;
            switch (e.Key)
            {
                case "FDemandOrgId":
                    // A null or whitespace demand org is cancelled, so clearing the field never
                    // writes an empty value.
                    if (e.Value == null)
                    {
                        e.Cancel = true;
                        return;
                    }
                    e.Cancel = ObjectUtils.IsNullOrEmptyOrWhiteSpace(Convert.ToString(e.Value));
                    break;
                case "FPlanHorizon":
                    // The new horizon is checked against the unit currently stored. The
                    // FPHTimeUnit case below does the reverse, so either edit order is validated.
                    planHorizon = Convert.ToInt64(e.Value);
                    ph_timeUnit = Convert.ToString(this.View.Model.DataObject["PHTimeUnit"]);
                    if (this.IsTimeOutOfRange(planHorizon, ph_timeUnit))
                    {
                        this.View.ShowMessage(ResManager.LoadKDString("计划展望期的设置导致计划展望期超出系统日期的范围,请重新设置!", "015098000025380", SubSystemType.MFG));
                        e.Cancel = true;
                    }
                    break;
                case "FPHTimeUnit":
                    planHorizon = Convert.ToInt64(this.View.Model.DataObject["PlanHorizon"]);
                    ph_timeUnit = Convert.ToString(e.Value);
                    if (this.IsTimeOutOfRange(planHorizon, ph_timeUnit))
                    {
                        this.View.ShowMessage(ResManager.LoadKDString("计划展望期单位的设置导致计划展望期超出系统日期的范围,请重新设置!", "015098000025381", SubSystemType.MFG));
                        e.Cancel = true;
                    }
                    break;
            }
        }
        #endregion

        #region + DataChanged
        /// <summary>
        /// DataChanged
        /// </summary>
        public override void DataChanged(DataChangedEventArgs e)
        {
            // Reacts to committed field values: demand-org expansion, plan-source exclusion, the
            // MPS/MRP-only pair, the free-link flag and plan simulation.
            base.DataChanged(e);
            switch (e.Field.Key)
            {
                case "FDemandOrgId":
                    // Runs only while the flag is set and the service type is not BOS. The flag is
                    // cleared before the call, so FDemandOrgId values written during the expansion
                    // do not expand again.
                    if (this._flagIsChangeDeamandOrgBySetNumber && this.Context.ServiceType != WebType.BOS)// 直接修改编码时
                    {
                        this._flagIsChangeDeamandOrgBySetNumber = false;
                        List<string> demandOrgIds = new List<string>() { Convert.ToString(e.NewValue) };
                        this.PlanAreaEntityDemandOrgValueChanged(demandOrgIds);
                    }
                    break;

                case "FDSIsSelect":
                    this.DSEntityIsSelectValueChanged(e.Row, Convert.ToBoolean(e.NewValue));
                    break;
                case "FIsMPSOnly":
                    // FIsMPSOnly and FIsMRPOnly exclude each other: setting either one to true
                    // clears the other, and setting one to false leaves the other alone.
                    if (Convert.ToBoolean(e.NewValue)) this.Model.SetValue("FIsMRPOnly", false);
                    break;
                case "FIsMRPOnly":
                    if (Convert.ToBoolean(e.NewValue)) this.Model.SetValue("FIsMPSOnly", false);
                    break;

                case "FIsPreciseSelBill":
                    string linkFreeType = MFGBillUtil.GetValue<string>(this.Model, "FLinkFreeType", -1, (string)null);
                    // FFreeLinkByCalBill is forced on when precise selection is on and the link
                    // free type is "1" or "2". The FLinkFreeType case checks the same pair from
                    // the other side, so either change order gives the same result.
                    if ((bool)e.NewValue && (linkFreeType == "1" || linkFreeType == "2"))
                    {
                        this.Model.SetValue("FFreeLinkByCalBill", true);
                    }
                    break;
                case "FLinkFreeType":
                    bool isPreciseSelBill = MFGBillUtil.GetValue<bool>(this.Model, "FIsPreciseSelBill", -1, false);
                    if (isPreciseSelBill && (Convert.ToString(e.NewValue) == "1" || Convert.ToString(e.NewValue) == "2"))
                    {
                        this.Model.SetValue("FFreeLinkByCalBill", true);
                    }
                    break;
                case "FIsPlanSimulate":
                    Field field = this.View.Model.BusinessInfo.GetField("FDSIsSelect");
                    EntryEntity entity = this.View.BusinessInfo.GetEntryEntity("FDSEntity");
                    // Finds the first plan-source row whose FormType is 3. Plan simulation may not
                    // use that source.
                    DynamicObject row = (
                        from p in this.Model.GetEntityDataObject(entity) 
                        where Convert.ToInt16(((DSOption)p).FormType) == 3 
                        select p).FirstOrDefault<DynamicObject>();
                    bool isChecked = !ObjectUtils.IsNullOrEmpty(row) && Convert.ToBoolean(row["IsSelect"]);

                    // 进入模拟时，不允许选择该数据源
                    if (Convert.ToBoolean(e.NewValue))
                    {
                        if (isChecked)
                        {
                            this.Model.SetValue(field, row, false);
                        }
                        this.View.StyleManager.SetEnabled(field, row, null, false);
                    }
                    else
                    {
                        this.View.StyleManager.SetEnabled(field, row, null, true);
                    }
                    break;
            }
        }
        #endregion

        /// <summary>
        /// Saved rows are reconciled with the current templates and the stock grid is refreshed.
        /// DataChanged is then reset, so a scheme that was only opened does not count as modified.
        /// </summary>
        public override void AfterLoadData(EventArgs e)
        {
            base.AfterLoadData(e);
            this.LoadDataDSSourceData();
            this.LoadDemandSourceData();
            this.LoadSupplySourceData();
            this.LoadMrpStockInfo();
            this.Model.DataChanged = false;
        }
        #region + TabItemSelectedChange
        /// <summary>
        /// 页签切换时加载
        /// </summary>
        public override void TabItemSelectedChange(TabItemSelectedChangeEventArgs e)
        {
            base.TabItemSelectedChange(e);
            // Index 7 is the tab whose stock grid is reloaded on selection, so it reflects
            // plan-area edits made on other tabs.
            if(e.TabIndex == 7)
            {
                LoadMrpStockInfo();
                View.UpdateView("FStockEntity");
            }
        }
        #endregion

        #region + F7选择事件
        /// <summary>
        /// F7选择事件
        /// </summary>
        public override void AfterF7Select(AfterF7SelectEventArgs e)
        {
            // A demand-org F7 pick is not written into the field. Each selected org is expanded
            // into plan-area rows instead, which also supports multiple selection.
            base.AfterF7Select(e);
            // 联动：涉及修改单据体数据
            if (e.FieldKey.ToUpper() == "FDemandOrgId".ToUpper())
            {
                e.Cancel = true;
                List<string> demandOrgIds = e.SelectRows.Select(c => c.PrimaryKeyValue).ToList();
                this.PlanAreaEntityDemandOrgValueChanged(demandOrgIds);
            }
        }
        #endregion

        #region + 保存事件
        /// <summary>
        /// 保存事件
        /// </summary>
        public override void BeforeSave(BeforeSaveEventArgs e)
        {
            // The consignment notice only informs and never cancels. Setting the plan-order submit
            // flags happens before the reserve check so it applies to every save attempt.
            base.BeforeSave(e);
            // 消耗寄售仓时提示
            this.CheckCustomerStockByConsign();
            // 设置计划订单上的[提交]字段值
            this.SetPOCsdNoApprove();
            // Plan simulation needs the reserve system parameter. With reserve off, a checked
            // FIsPlanSimulate cancels the save with an error.
            if (!IsEnableReserve())
            {
                bool isPlanSimulate = MFGBillUtil.GetValue<bool>(this.View.Model, "FIsPlanSimulate", -1, false);
                if (isPlanSimulate)
                {
                    View.ShowErrMessage(ResManager.LoadKDString("必须启用预留才可以勾选计划模拟!", "015098000020958", SubSystemType.MFG));
                    e.Cancel = true;
                }
            }
        }
        #endregion
        #region 操作
        /// <summary>
        /// After a successful save or audit, this may switch on the system-wide reserve parameter.
        /// After a delete, it refreshes the host form.
        /// </summary>
        public override void AfterDoOperation(AfterDoOperationEventArgs e)
        {
            base.AfterDoOperation(e);
            if (!e.ExecuteResult)
            {
                return;
            }
            switch (e.Operation.Operation)
            {
                case "Save":
                    // Save drives reserve enabling outside the standard edition, and Audit below
                    // drives it in the standard edition. The two branches differ only in this
                    // edition check and in the scheme-count query.
                    if (this.Context.IsStandardEdition() == false && e.OperationResult.IsSuccess)
                    {
                        bool isEnableReserve = IsEnableReserve();
                        if (!isEnableReserve)
                        {
                            long count = PlanSchemaServiceHelper.GetRightSchemeCount(this.Context);
                            // The parameter is enabled only when reserve is still off and the
                            // count query returns exactly 1.
                            if (count == 1)
                            {
                                ProductModelContainer productModel = ProductModelContainerFactory.TryGetCurrent(this.Context);
                                // License checks run only for a known, non-demo product. A
                                // commercial product needs both the MFG app group and the PLN
                                // system license, and a cloud product needs only the app group.
                                // Any exception from these checks shows a message and returns
                                // without enabling reserve.
                                if (productModel.KDProduct != null && !productModel.KDProduct.BOS.IsDemoVersion)
                                {
                                    if (productModel.KDProduct.ProductType == ProductLicType.COMM)
                                    {
                                        try
                                        {
                                            LicenseVerifier.CheckUserAppGroup(this.Context, this.Context.UserName, "MFG");
                                            LicenseVerifier.CheckSystemLicense(this.Context, "PLN");
                                        }
                                        catch
                                        {
                                            string message = ResManager.LoadKDString("对不起，您没有购买计划管理，无法启用预留！", "015098000016816", Kingdee.BOS.Resource.SubSystemType.MFG);
                                            this.View.ShowErrMessage(message);
                                            return;
                                        }
                                    }
                                    else if (productModel.KDProduct.ProductType == ProductLicType.CLOUD)
                                    {
                                        try
                                        {
                                            LicenseVerifier.CheckUserAppGroup(this.Context, this.Context.UserName, "MFG");
                                        }
                                        catch
                                        {
                                            string message = ResManager.LoadKDString("对不起，您没有购买智能制造云，无法启用预留！", "015098000016817", SubSystemType.MFG);
                                            this.View.ShowErrMessage(message);
                                            return;
                                        }
                                    }
                                }
                                // Loads MFG_PLNParam for org 0, sets IsEnableReserve to true and
                                // saves it through the cached form metadata.
                                BusinessInfo businessInfo = FormMetaDataCache.GetCachedFormMetaData(this.Context, "MFG_PLNParam").BusinessInfo;
                                DynamicObject obj = SystemParameterServiceHelper.Load(this.Context, 0, 0, "MFG_PLNParam", 0, true);
                                obj["IsEnableReserve"] = true;
                                SystemParameterServiceHelper.Save(this.Context, businessInfo, obj, 0, 0, true, 0, "");
                                // PLNSysParamEnableReserve runs after the parameter is saved. If
                                // it throws, only an error message is shown; the saved parameter
                                // stays enabled.
                                try
                                {
                                    PlanSchemaServiceHelper.PLNSysParamEnableReserve(this.Context);
                                }
                                catch (System.Exception)
                                {
                                    this.View.ShowErrMessage(ResManager.LoadKDString("更新计划系统参数启用预留字段默认值失败!", "0151515152004000014259", SubSystemType.MFG));
                                }
                            }
                        }
                    }
                    break;
                case "Audit":
                    if (this.Context.IsStandardEdition() && e.OperationResult.IsSuccess)
                    {
                        bool isEnableReserve = IsEnableReserve();
                        if (!isEnableReserve)
                        {
                            long count = PlanSchemaServiceHelper.GetStdRightSchemeCount(this.Context);
                            if (count == 1)
                            {
                                ProductModelContainer productModel = ProductModelContainerFactory.TryGetCurrent(this.Context);
                                if (productModel.KDProduct != null && !productModel.KDProduct.BOS.IsDemoVersion)
                                {
                                    if (productModel.KDProduct.ProductType == ProductLicType.COMM)
                                    {
                                        try
                                        {
                                            LicenseVerifier.CheckUserAppGroup(this.Context, this.Context.UserName, "MFG");
                                            LicenseVerifier.CheckSystemLicense(this.Context, "PLN");
                                        }
                                        catch
                                        {
                                            string message = ResManager.LoadKDString("对不起，您没有购买计划管理，无法启用预留！", "015098000016816", Kingdee.BOS.Resource.SubSystemType.MFG);
                                            this.View.ShowErrMessage(message);
                                            return;
                                        }
                                    }
                                    else if (productModel.KDProduct.ProductType == ProductLicType.CLOUD)
                                    {
                                        try
                                        {
                                            LicenseVerifier.CheckUserAppGroup(this.Context, this.Context.UserName, "MFG");
                                        }
                                        catch
                                        {
                                            string message = ResManager.LoadKDString("对不起，您没有购买智能制造云，无法启用预留！", "015098000016817", SubSystemType.MFG);
                                            this.View.ShowErrMessage(message);
                                            return;
                                        }
                                    }
                                }
                                BusinessInfo businessInfo = FormMetaDataCache.GetCachedFormMetaData(this.Context, "MFG_PLNParam").BusinessInfo;
                                DynamicObject obj = SystemParameterServiceHelper.Load(this.Context, 0, 0, "MFG_PLNParam", 0, true);
                                obj["IsEnableReserve"] = true;
                                SystemParameterServiceHelper.Save(this.Context, businessInfo, obj, 0, 0, true, 0, "");
                                try
                                {
                                    PlanSchemaServiceHelper.PLNSysParamEnableReserve(this.Context);
                                }
                                catch (System.Exception)
                                {
                                    this.View.ShowErrMessage(ResManager.LoadKDString("更新计划系统参数启用预留字段默认值失败!", "0151515152004000014259", SubSystemType.MFG));
                                }
                            }
                        }
                    }
                    break;
                case "Delete":
                    // After a delete, the host form is refreshed and sent a form action so it
                    // reflects the removal.
                    if (this.View.ParentFormView != null)
                    {
                        this.View.ParentFormView.Refresh();
                        this.View.SendDynamicFormAction(this.View.ParentFormView);
                    }
                    break;
            }
        }
        #endregion

        #region 私有方法
        /// <summary>
        /// Keeps plan-source rows consistent when one is checked or unchecked. The first switch
        /// clears rows of conflicting form types, and the second adjusts related header fields for
        /// both check and uncheck.
        /// </summary>
        private void DSEntityIsSelectValueChanged(int rowIndex, bool newValueIsChecked)
        {
            // 给FORMID赋值            
            EntryEntity entity = this.View.BusinessInfo.GetEntryEntity("FDSEntity");
            DynamicObject row = this.Model.GetEntityDataObject(entity, rowIndex);
            string formType = ((DSOption)row).FormType;
            string billTypeId = ((DSOption)row).BillTypeId_Id;
            // 处理来源之间互斥
            if (newValueIsChecked)
            {
                // Each source type names the FormType values it excludes. For example, checking a
                // sales order row clears every row of types 2, 5, 4 and 7 through
                // UnCheckEntityByFormType, and then clears forecast rows outside the permitted
                // bill types.
                switch ((Enu_DirectDemandSourceType)Convert.ToInt16(formType))
                {
                    // 预测单
                    case Enu_DirectDemandSourceType.FORECAST:
                        // 预测法计算量直接取预测单，不用选择能提非计划源
                        var billTypes = BusinessDataServiceHelper.GetBillTypeInfos(this.Context, "PLN_FORECAST", "MfgPolicyId", "0", "PLN_ForecastBillTypeParam");
                        // Forecast bill types whose MfgPolicyId parameter is "0" get a narrower
                        // exclusion. Only type 3 is cleared, and the break leaves the switch
                        // before the wider list is applied.
                        List<string> ids = billTypes.Select(O => { return O.Id; }).ToList();
                        if (ids.Contains(billTypeId))
                        {
                            this.UnCheckEntityByFormType(entity, new int[] { 3 });
                            break;
                        }
                        this.UnCheckEntityByFormType(entity, new int[] { 3, 5, 4, 7 });
                        break;
                    // 计划订单
                    case Enu_DirectDemandSourceType.PLANORDER:
                        this.UnCheckEntityByFormType(entity, new int[] { 3, 5 ,4 ,7});
                        break;
                    // 销售订单
                    case Enu_DirectDemandSourceType.SALEORDER:
                        this.UnCheckEntityByFormType(entity, new int[] { 2, 5, 4, 7 });
                        this.UnCheckFOByBillType(entity);
                        break;
                    // 需求单
                    case Enu_DirectDemandSourceType.REQORDER:
                        this.UnCheckEntityByFormType(entity, new int[] { 2, 5, 4, 7 });
                        this.UnCheckFOByBillType(entity);
                        break;
                    // 转储单
                    case Enu_DirectDemandSourceType.STK_TRANSFERAPPLY:
                        this.UnCheckEntityByFormType(entity, new int[] { 3, 2, 4, 7 });
                        this.UnCheckFOByBillType(entity);
                        break;
                    // 物料清单
                    case Enu_DirectDemandSourceType.BOM:
                    // 工单 非计划源
                    case Enu_DirectDemandSourceType.MO:
                    //让步申请单 非计划源
                    case Enu_DirectDemandSourceType.COMPROMISE:
                        this.UnCheckEntityByFormType(entity, new int[] { 3, 2, 5, 6 });
                        this.UnCheckFOByBillType(entity);
                        break;
                    case Enu_DirectDemandSourceType.SUBAPPLY:
                    case Enu_DirectDemandSourceType.PUR_PURCHASEAPPLY://采购申请单
                        UnCheckEntityByFormType(entity, new int[] { 3, 2, 5, 6 });
                        UnCheckFOByBillType(entity);
                        break;
                }
            }
            // This switch runs on uncheck as well, so it can both set and reset fields that depend
            // on the row.
            switch ((Enu_DirectDemandSourceType)Convert.ToInt16(formType))
            {
                // 调拨直接转
                case Enu_DirectDemandSourceType.STK_TRANSFERDIRECT:
                    if (!newValueIsChecked)
                    {
                        // Unchecking transfer-direct clears automatic write-off and resets the
                        // write-off scheme to 0 before the fields are locked.
                        this.Model.SetValue("FAutoWriteOff", false);
                        this.Model.SetValue("FWriteOffScheme", 0);
                    }
                    bool isEnableMultiOrgWriteOff = Convert.ToBoolean(MFGServiceHelper.GetSystemProfile<int>(this.Context, 0, "MFG_PLNParam", "IsEnableMultiOrgWriteOff", 0));
                    // 因后续需要更改为多组织或者禁用,暂时直接锁定
                    this.View.LockField("FAutoWriteOff", newValueIsChecked ? isEnableMultiOrgWriteOff : false);
                    this.View.LockField("FWriteOffScheme", newValueIsChecked ? isEnableMultiOrgWriteOff : false);
                    break;
                // 销售订单
                case Enu_DirectDemandSourceType.SALEORDER:
                // 需求单
                case Enu_DirectDemandSourceType.REQORDER:
                    if (newValueIsChecked)
                    {
                        // Checking a sales or requirement order turns on MRP-only and turns off
                        // MPS-only. Unchecking only clears MRP-only.
                        this.Model.SetValue("FIsMPSOnly", false);
                        this.Model.SetValue("FIsMRPOnly", true);
                    }
                    else
                    {
                        this.Model.SetValue("FIsMRPOnly", false);
                    }
                    break;
            }
        }

        /// <summary>
        /// Sets the enabled state of the FormType 3 plan-source checkbox and the write-off locks
        /// from the loaded data. It is called from AfterBindData and mirrors the FIsPlanSimulate
        /// branch of DataChanged.
        /// </summary>
        private void UpdateWriteOffRelatedFieldsStatus()
        {
            Field field = this.View.Model.BusinessInfo.GetField("FDSIsSelect");
            EntryEntity entity = this.View.BusinessInfo.GetEntryEntity("FDSEntity");
            DynamicObject row = (
                from e in this.Model.GetEntityDataObject(entity) 
                where Convert.ToInt16(((DSOption)e).FormType) == 3 
                select e).FirstOrDefault<DynamicObject>();
            bool sourceSelected = !ObjectUtils.IsNullOrEmpty(row) && Convert.ToBoolean(row["IsSelect"]);

            // 进入模拟时，不允许选择该数据源
            if (MFGBillUtil.GetValue<bool>(this.View.Model, "FIsPlanSimulate", -1, false))
            {
                // When simulation is on, a checked row is cleared and sourceSelected is reset, so
                // the write-off locks below see the cleared value.
                if (sourceSelected)
                {
                    this.Model.SetValue(field, row, false);
                    sourceSelected = false;
                }
                this.View.StyleManager.SetEnabled(field, row, null, false);
            }
            else
            {
                this.View.StyleManager.SetEnabled(field, row, null, true);
            }

            this.View.LockField("FAutoWriteOff", sourceSelected);
            this.View.LockField("FWriteOffScheme", sourceSelected);

            // 缺少界面初始化完成事件,添加在此处
            if (this.View.OpenParameter.Status == OperationStatus.ADDNEW)
            {
                DynamicObject simpleMoOption = (
                    from e in this.Model.GetEntityDataObject(entity)
                    where Convert.ToInt16(((DSOption)e).FormType) == 5
                    select e).FirstOrDefault<DynamicObject>();
                if (!ObjectUtils.IsNullOrEmpty(simpleMoOption))
                {
                    bool isCheckedSimpleMoOption = Convert.ToBoolean(simpleMoOption["IsSelect"]);
                    if (isCheckedSimpleMoOption)
                    {
                        this.Model.SetValue("FIsMPSOnly", false);
                    }
                }
            }
        }

        /// <summary>同步“提交字段到计划订单和供需表的简易订单行上
        /// </summary>
        private void DSEntityCsdNoApproveValueChanged(PlanSchemaDataView row)
        {
            // The flags are read from the first matching plan-source rows. FirstOrDefault on a
            // bool yields false when no such row exists.
            Entity entity = this.View.BusinessInfo.GetEntryEntity("FDSEntity");
            DynamicObjectCollection dsEntityData = this.Model.GetEntityDataObject(entity);
            bool isCheckNoApprovedReq = dsEntityData.Where(c => ((DSOption)c).FormId_Id == "PLN_REQUIREMENTORDER").Select(c =>((DSOption)c).CsdNoApprove).FirstOrDefault();
            bool isCheckNoApprovedPO = dsEntityData.Where(c => ((DSOption)c).FormId_Id == "PLN_PLANORDER").Select(c => ((DSOption)c).CsdNoApprove).FirstOrDefault();
            entity = this.View.BusinessInfo.GetEntryEntity("FSupplyEntity");
            DynamicObjectCollection supplyEntityData = this.Model.GetEntityDataObject(entity);
            DynamicObject reqOption = supplyEntityData.Where(c => ((SupplyOption)c).FormId_Id == "PLN_REQUIREMENTORDER").FirstOrDefault();
            DynamicObject poOption = supplyEntityData.Where(c => ((SupplyOption)c).FormId_Id == "PLN_PLANORDER").FirstOrDefault();
            Field field = this.View.BusinessInfo.GetField("FCsdNoApproveS");
            // The requirement-order supply row always receives the plan-source value. The
            // plan-order supply row is written only when that row exists and the flag is true, so
            // unchecking does not clear it.
            if(!ObjectUtils.IsNullOrEmpty(reqOption))
            {
                this.Model.SetValue(field, reqOption, isCheckNoApprovedReq);
                //计划订单
                if(isCheckNoApprovedPO)
                {
                    this.Model.SetValue(field, poOption, isCheckNoApprovedPO);
                }
            }
        }

        /// <summary>计划来源同时勾选两类单据时锁定考虑时界，否则清除并解锁
        /// </summary>
        private void DSOptionLockCsdTimeFenceValueChanged(PlanSchemaDataView row)
        {
            Entity entity = this.View.BusinessInfo.GetEntryEntity("FDSEntity");
            DynamicObjectCollection dsEntityData = this.Model.GetEntityDataObject(entity);
            // Each query yields the FormType string of a selected row of type "1" or "2", or null
            // when none is selected.
            string isSelectReqOrder = dsEntityData.Where(c => ((DSOption)c).IsSelect && ((DSOption)c).FormType == "1").Select(c => ((DSOption)c).FormType).FirstOrDefault();
            string isSelectPO = dsEntityData.Where(c => ((DSOption)c).IsSelect && ((DSOption)c).FormType == "2").Select(c => ((DSOption)c).FormType).FirstOrDefault();
            if (isSelectReqOrder != null && isSelectPO != null)
            {
                // When both types are selected the field is locked with its value kept. Otherwise
                // FCsdTimeFence is cleared to false before LockField is called with false.
                this.View.LockField("FCsdTimeFence", true);
            }
            else
            {
                this.View.Model.SetValue("FCsdTimeFence",false);
                this.View.LockField("FCsdTimeFence", false);
            }
        }

        private void CalcSubEntityNetDemandCalcValueChanged(PlanSchemaDataView row)
        {
            // LossFormula is read for the current organization with default 1. Value 1 shows the
            // scrap rate as "× (1 + rate(%))", and any other value shows it as "/ (1 - rate(%))".
            int lossFormula = MFGServiceHelper.GetSystemProfile<int>(this.Context, this.Context.CurrentOrganizationInfo.ID, "MFG_EngParameter", "LossFormula", 1);

            string ScrapRateLabel = lossFormula == 1 ? string.Format(" × (1 + {0}(%))", ResManager.LoadKDString("损耗率", "015098000002870", SubSystemType.MFG)) : string.Format(" / (1 - {0}(%))", ResManager.LoadKDString("损耗率", "015098000002870", SubSystemType.MFG));
            string formulaLabel = ResManager.LoadKDString("毛需求", "015098000002871", SubSystemType.MFG);
            bool isCheckedScrapRate = MFGBillUtil.GetValue<bool>(this.View.Model, "FCsdScrapRate", -1);
            bool isCheckedStockQty = MFGBillUtil.GetValue<bool>(this.View.Model, "FCsdStockQty", -1);
            bool isCheckedSafeStockQty = MFGBillUtil.GetValue<bool>(this.View.Model, "FCsdSafeStockQty", -1);
            bool isCheckedWillQty = MFGBillUtil.GetValue<bool>(this.View.Model, "FCsdWillQty", -1);
            // The label grows in a fixed order. With formula 1 and all four options checked it
            // reads gross demand × (1 + scrap rate(%)) - on-hand stock + safety stock - expected
            // receipts + allocated quantity.
            formulaLabel = isCheckedScrapRate ? formulaLabel + ScrapRateLabel : formulaLabel;
            formulaLabel = isCheckedStockQty ? formulaLabel + String.Format(" - {0}", ResManager.LoadKDString("现在库存", "015098000002872", SubSystemType.MFG)) : formulaLabel;
            formulaLabel = isCheckedSafeStockQty ? formulaLabel + String.Format(" + {0}", ResManager.LoadKDString("安全库存", "015098000002873", SubSystemType.MFG)) : formulaLabel;
            formulaLabel = isCheckedWillQty ? formulaLabel + String.Format(" - {0} + {1}", ResManager.LoadKDString("预计入库数量", "015098000002874", SubSystemType.MFG), ResManager.LoadKDString("已分配数量", "015098000002875", SubSystemType.MFG)) : formulaLabel;
            this.View.GetControl("FFormulaLabel").Text = formulaLabel;
        }
        private void CalcSubEntityPlanOrderQtyCalcValueChanged(PlanSchemaDataView row)
        {
            string formulaLabel = ResManager.LoadKDString("净需求数量", "015098000002876", SubSystemType.MFG);
            bool isCheckedYieldRate = MFGBillUtil.GetValue<bool>(this.View.Model, "FCsdYieldRate", -1);
            bool isCheckedOrderStrategy = MFGBillUtil.GetValue<bool>(this.View.Model, "FCsdOrderStrategy", -1);
            formulaLabel = isCheckedYieldRate ? formulaLabel + String.Format(" / {0}", ResManager.LoadKDString("成品率", "015098000002877", SubSystemType.MFG)) : formulaLabel;
            // The yield division is applied first and the batch adjustment then wraps the whole
            // expression. With both checked the label reads batch adjustment( net demand quantity
            // / yield rate ).
            formulaLabel = isCheckedOrderStrategy ? String.Format("{0}( ", ResManager.LoadKDString("批量调整", "015098000002878", SubSystemType.MFG)) + formulaLabel + " )" : formulaLabel;
            this.View.GetControl("FPlnOrderQtyLabel").Text = formulaLabel;
        }

        /// <summary>
        /// 需求组织改变，带出计划区域和供应组织数据
        /// </summary>
        private void PlanAreaEntityDemandOrgValueChanged(List<string> demandOrgIds)
        {
            // A null or empty list does nothing. This covers an F7 close with no selection and a
            // DataChanged call with no value.
            if (demandOrgIds == null || demandOrgIds.Count < 1)
            {
                return;
            }

            // FPlanModel "1" limits supply orgs to the demand org itself. Any other mode also adds
            // orgs found through the plan relation.
            bool isFindAll = MFGBillUtil.GetValue<string>(this.View.Model, "FPlanModel", -1) == "1" ? false : true;

            foreach (var demandOrgIdStr in demandOrgIds)
            {
                var orgIds = this.GetSupplyOrgIds(isFindAll, Convert.ToInt64(demandOrgIdStr));
                // With no supply org to add, one row holding only the demand org is created. The
                // row count is read after the row is created, so the new row's index is count - 1.
                if (orgIds.Count <= 0)
                {
                    this.Model.CreateNewEntryRow("FPlanAreaEntity");
                    var rowIndex = this.Model.GetEntryRowCount("FPlanAreaEntity");
                    this.Model.BeginIniti();
                    this.Model.SetValue("FDemandOrgId", demandOrgIdStr, rowIndex - 1);
                    this.Model.EndIniti();
                }
                else
                {
                    bool isFirst = true;
                    foreach (var orgId in orgIds)
                    {
                        // Here the count is read before CreateNewEntryRow, so it already equals
                        // the index of the row about to be added. For example, with 2 existing
                        // rows and supply orgs [A, B], rows 2 and 3 receive them.
                        var rowIndex = this.Model.GetEntryRowCount("FPlanAreaEntity");
                        if (isFirst)
                        {
                            isFirst = false;
                            this.Model.CreateNewEntryRow("FPlanAreaEntity");
                        }
                        else
                        {
                            this.Model.CreateNewEntryRow("FPlanAreaEntity");
                        }
                        // The demand org is written inside BeginIniti/EndIniti. The supply org is
                        // set outside that block.
                        this.Model.BeginIniti();
                        this.Model.SetValue("FDemandOrgId", demandOrgIdStr, rowIndex);
                        this.Model.EndIniti();
                        this.Model.SetValue("FSupplyOrgId", orgId, rowIndex);
                    }
                }
            }
            // The stock grid depends on the plan-area orgs, so it is reloaded before both grids
            // are redrawn. ClearNoDataRow removes empty rows, and the flag is cleared last.
            this.LoadMrpStockInfo();
            this.View.Model.ClearNoDataRow();
            this.View.UpdateView("FPlanAreaEntity");
            this.View.UpdateView("FStockEntity");
            this._flagIsChangeDeamandOrgBySetNumber = false;
        }

        /// <summary>
        /// 方案模式设置单虚拟组织
        /// </summary>
        private void PlanModelValueChanged(PlanSchemaDataView dyObj)
        {
            // A change of FPlanModel empties the plan-area grid, because rows built under one
            // mode's supply-org rule do not fit the other mode.
            this.Model.DeleteEntryData("FPlanAreaEntity");
            this.View.UpdateView("FPlanAreaEntity");
        }
        // 转储直接转数据同步
        private void DemandTransferDirectChanged(DynamicObject dyObj, object obj)
        {
            Entity entity = this.View.BusinessInfo.GetEntity("FSupplyEntity");
            DynamicObjectCollection supplydata = this.Model.GetEntityDataObject(entity);
            this.SyncTransferValue(dyObj, supplydata, true);
        }
        // 转储直接转数据同步
        private void SupplyransferDirectChanged(DynamicObject dyObj, object obj)
        {
            Entity entity = this.View.BusinessInfo.GetEntity("FDemandEntity");
            DynamicObjectCollection demanddata = this.Model.GetEntityDataObject(entity);
            this.SyncTransferValue(dyObj, demanddata, false);
        }

        /// <summary>
        /// Copies a transfer-direct row's selection to the row with the same FormId and BillTypeId
        /// in the other grid. Only the target checkbox field differs between the two directions.
        /// </summary>
        private void SyncTransferValue(DynamicObject srcData, DynamicObjectCollection tarGetData, bool isDemand)
        {
            string srcFormIdName = string.Empty;
            string srcBillTypeName = string.Empty;
            string targetFormIdName = string.Empty;
            string targetBillTypeName = string.Empty;
            string srcSelect = string.Empty;
            string targetSelect = string.Empty;
            Field setField;
            Dictionary<string, DynamicObject> targetDic = new Dictionary<string, DynamicObject>();
            if (srcData == null || tarGetData.IsEmpty())
            {
                return;
            }
            if (isDemand)
            {
                srcFormIdName = "FormId_Id";
                srcBillTypeName = "BillTypeId_Id";
                targetFormIdName = "FormId_Id";
                targetBillTypeName = "BillTypeId_Id";
                srcSelect = "IsSelect";
                targetSelect = "IsSelect";
                setField = this.View.BusinessInfo.GetField("FSIsSelect");
            }
            else
            {
                srcFormIdName = "FormId_Id";
                srcBillTypeName = "BillTypeId_Id";
                targetFormIdName = "FormId_Id";
                targetBillTypeName = "BillTypeId_Id";
                srcSelect = "IsSelect";
                targetSelect = "IsSelect";
                setField = this.View.BusinessInfo.GetField("FDIsSelect");
            }
            // Target rows are keyed "FormId#BillTypeId". A duplicate pair in the target grid makes
            // ToDictionary throw.
            targetDic = tarGetData.ToDictionary(p => p[targetFormIdName].ToString() + "#" + p[targetBillTypeName].ToString());
            string srcFormId = srcData[srcFormIdName].ToString();
            // Rows of any other form are ignored, so only STK_TransferDirect selections are
            // mirrored.
            if (!srcFormId.EqualsIgnoreCase("STK_TransferDirect"))
            {
                return;
            }
            string srcBillType = srcData[srcBillTypeName].ToString();
            string key = srcFormId + "#" + srcBillType;
            DynamicObject targetRow = null;
            if (targetDic.TryGetValue(key, out targetRow))
            {
                bool targetSelectValue = Convert.ToBoolean(targetRow[targetSelect]);
                bool srcSelectValue = Convert.ToBoolean(srcData[srcSelect]);
                // The value is written only when it differs. The write triggers the opposite rule,
                // which then finds both sides equal and stops.
                if (!targetSelectValue.Equals(srcSelectValue))
                {
                    this.Model.SetValue(setField, targetRow, srcSelectValue);
                }
            }

        }

        private void SetRemPPbomSelect(DynamicObject dyObj, object obj)
        {
            // In both branches the remPPbomBills rows are disabled under the style keys
            // remDemandPPbom and remSupplyPPbom. The flag only decides whether they are forced
            // checked or unchecked.
            bool isProductLinePlan = Convert.ToBoolean(this.Model.DataObject["IsProductLinePlan"]);
            DynamicObjectCollection demandData = this.Model.DataObject["DemandOption"] as DynamicObjectCollection;
            DynamicObjectCollection supplyData = this.Model.DataObject["SupplyOption"] as DynamicObjectCollection;
            Field dField = this.View.BusinessInfo.GetField("FDIsSelect");
            Field sField = this.View.BusinessInfo.GetField("FSIsSelect");
            if (isProductLinePlan)
            {
                foreach (var demand in demandData)
                {
                    var formId = Convert.ToString(demand["FormId_Id"]);
                    if (remPPbomBills.Contains(formId))
                    {
                        this.Model.SetValue(dField,demand,true);
                        this.View.StyleManager.SetEnabled(dField, demand, "remDemandPPbom", false);
                    }
                }
                foreach (var supply in supplyData)
                {
                    var formId = Convert.ToString(supply["FormId_Id"]);
                    if (remPPbomBills.Contains(formId))
                    {
                        this.Model.SetValue(sField,supply, true);
                        this.View.StyleManager.SetEnabled(sField, supply, "remSupplyPPbom", false);
                    }
                }
            }
            else
            {
                foreach (var demand in demandData)
                {
                    var formId = Convert.ToString(demand["FormId_Id"]);
                    if (remPPbomBills.Contains(formId))
                    {
                        this.Model.SetValue(dField, demand, false);
                        this.View.StyleManager.SetEnabled(dField, demand, "remDemandPPbom", false);
                    }
                }
                foreach (var supply in supplyData)
                {
                    var formId = Convert.ToString(supply["FormId_Id"]);
                    if (remPPbomBills.Contains(formId))
                    {
                        this.Model.SetValue(sField, supply, false);
                        this.View.StyleManager.SetEnabled(sField, supply, "remSupplyPPbom", false);
                    }
                }
            }

        }
        /// <summary>初始化发放单据 </summary>
        private void InitReleaseData()
        {
            // Presets release bill types from the service's default map, keyed by form id. A form
            // id missing from the map leaves its field unchanged, and an empty or null map skips
            // all of them.
            Dictionary<string, DynamicObject> dic = new Dictionary<string, DynamicObject>();
            dic = PlanSchemaServiceHelper.GetDefaultBillTypeIds(this.Context);
            if (dic != null && dic.Count() > 0)
            {
                DynamicObject mo = null;
                dic.TryGetValue("PRD_MO", out mo);
                if (!ObjectUtils.IsNullOrEmptyOrWhiteSpace(mo))
                {
                    this.Model.SetValue("FMOBillTypeId", mo["FBillTypeId"]);
                }
                mo = null;
                dic.TryGetValue("SUB_SUBREQORDER", out mo);
                if (!ObjectUtils.IsNullOrEmptyOrWhiteSpace(mo))
                {
                    this.Model.SetValue("FSubBillTypeId", mo["FBillTypeId"]);
                }
                mo = null;
                dic.TryGetValue("PUR_Requisition", out mo);
                if (!ObjectUtils.IsNullOrEmptyOrWhiteSpace(mo))
                {
                    this.Model.SetValue("FPOBillTypeId", mo["FBillTypeId"]);
                }
                #region 【转储单-直接调拨】单据类型默认值
                // 不允许修改单据类型，和【转储单】保持一致
                this.Model.SetValue("FTrunstBillTypeId", "00505694499eb16411e3cd16dc62e287");
                #endregion
            }
        }

        /// <summary>【直接调拨】+寄售仓库 提示 </summary>
        private void CheckCustomerStockByConsign()
        {
            // 检验是否系统参数启用了寄售             
            bool isEnableConsign = MFGServiceHelper.GetSystemProfile<bool>(this.Context, 0, "MFG_PLNParam", "IsConsign", false);
            // The notice appears only when the IsConsign parameter is on. It is shown once, for
            // the first stock that takes part in the calculation and whose StockProperty is "4".
            if (isEnableConsign)
            {
                DynamicObjectCollection stockOption = this.Model.DataObject["StockOption"] as DynamicObjectCollection;
                //检验是否勾选了参与计算
                foreach (var data in stockOption)
                {
                    bool isUsedStock = DataEntityExtend.GetDynamicValue<bool>(data, "IsUsedStock", false);
                    if (isUsedStock)
                    {
                        var stock = data["StockId"] as DynamicObject;
                        string stockProperty = DataEntityExtend.GetDynamicValue<string>(stock, "StockProperty");
                        //寄售属性含寄售仓时，给出提示
                        if (stockProperty.EqualsIgnoreCase("4"))
                        {
                            this.View.ShowMessage(ResManager.LoadKDString("【考虑寄售调拨】计算时，请确认寄售仓不参与计算！", "015098000021686", SubSystemType.MFG), MessageBoxType.Notice);
                            break;
                        }
                    }
                }
            }
        }
        /// <summary>设置计划订单上的[提交]字段值</summary>
        private void SetPOCsdNoApprove()
        {
            bool isPreciseSelBill = MFGBillUtil.GetValue<bool>(this.View.Model, "FIsPreciseSelBill", -1);
            string linkFreeType = MFGBillUtil.GetValue<string>(this.View.Model, "FLinkFreeType", -1);
            // Applies only when precise selection is on and the link free type is "3". The first
            // FormType 5 plan-source row and every FormType 5 supply row are then marked for
            // submission.
            if (isPreciseSelBill && linkFreeType == "3")
            {
                Entity entity = this.View.BusinessInfo.GetEntryEntity("FDSEntity");
                DynamicObject simpleMoOption = (
                    from e in this.Model.GetEntityDataObject(entity)
                    where Convert.ToInt16(((DSOption)e).FormType) == 5
                    select e).FirstOrDefault<DynamicObject>();
                if (!ObjectUtils.IsNullOrEmpty(entity))
                {
                    Field field = this.View.BusinessInfo.GetField("FCsdNoApprove");
                    this.Model.SetValue(field, simpleMoOption, true);
                }
                //计划来源
                entity = this.View.BusinessInfo.GetEntryEntity("FSupplyEntity");
                List<DynamicObject> simpleMoOptions = (
                    from e in this.Model.GetEntityDataObject(entity)
                    where Convert.ToInt16(((SupplyOption)e).FormType) == 5
                    select e).ToList<DynamicObject>();
                if (!ObjectUtils.IsNullOrEmpty(entity))
                {
                    Field field = this.View.BusinessInfo.GetField("FCsdNoApproveS");
                    foreach (var supplyOption in simpleMoOptions)
                    {
                        this.Model.SetValue(field, supplyOption, true);
                    }
                }
            }
        }

        private void GetBillTypeFilter4F7(BeforeF7SelectEventArgs e)
        {
            if (e.BaseDataField.Key.Equals("FMOBillTypeId"))
            {
                // MO bill types must meet both conditions. The two lists are joined on Id, so only
                // types with ProductType "1" and IsEntrust "false" remain, projected to their
                // numbers.
                var billTypes1 = BusinessDataServiceHelper.GetBillTypeInfos(this.Context, BOSEnums.Enu_BOSBillType.PRD_MO.ToString(), "ProductType", "1", "MoBillTypeParaSetting");
                var billTypes2 = BusinessDataServiceHelper.GetBillTypeInfos(this.Context, BOSEnums.Enu_BOSBillType.PRD_MO.ToString(), "IsEntrust", "false", "MoBillTypeParaSetting");
                List<string> numbers = billTypes2
                        .Join(
                        billTypes1,
                        p => p.Id,
                        o => o.Id,
                        (p, o) => p.Number)
                        .ToList();
                this.GetBillTypeFilter4F7(e, numbers);
            }
            else if (e.BaseDataField.Key.Equals("FSubBillTypeId"))
            {
                // Subcontract bill types are limited to those whose SubType parameter is "1".
                var billTypes = BusinessDataServiceHelper.GetBillTypeInfos(this.Context, BOSEnums.Enu_BOSBillType.SUB_SUBREQORDER.ToString(), "SubType", "1", "SubReqOrderParamSetting");
                this.GetBillTypeFilter4F7(e, billTypes.Select(o => { return o.Number; }).ToList());
            }
            else if (e.BaseDataField.Key.Equals("FTrunstBillTypeId"))
            {
                // Transfer bill types are the PRD_MO types that have both IsEntrust "true" and
                // ProductType "1", joined on Id the same way.
                var billTypes1 = BusinessDataServiceHelper.GetBillTypeInfos(this.Context, BOSEnums.Enu_BOSBillType.PRD_MO.ToString(), "IsEntrust", "true", "MoBillTypeParaSetting");
                var billTypes2 = BusinessDataServiceHelper.GetBillTypeInfos(this.Context, BOSEnums.Enu_BOSBillType.PRD_MO.ToString(), "ProductType", "1", "MoBillTypeParaSetting");
                List<string> numbers = billTypes1
                        .Join(
                        billTypes2,
                        p => p.Id,
                        o => o.Id,
                        (p, o) => p.Number)
                        .ToList(); 
                this.GetBillTypeFilter4F7(e, numbers);
            }
        }

        private void GetBillTypeFilter4F7(BeforeF7SelectEventArgs e, List<string> numbers)
        {
            if (e.DynamicFormShowParameter is ListShowParameter)
            {
                ListShowParameter listShowParameter = e.DynamicFormShowParameter as ListShowParameter;
                // Replaces any earlier join tables and parameters. The lookup then inner-joins
                // FNUMBER against the split @FID list, so only the listed numbers appear.
                listShowParameter.ExtJoinTables = new List<ExtJoinTableDescription>();
                listShowParameter.SqlParams = new List<SqlParam>();
                if (numbers.Count > 0)
                {
                    listShowParameter.ExtJoinTables.Add(new ExtJoinTableDescription
                    {
                        FieldName = "FID",
                        JoinOption = QueryBuilderParemeter.JoinOption.InnerJoin,
                        ScourceKey = "FNUMBER",
                        TableName = "table(fn_StrSplit(@FID,',',2))",
                        TableNameAs = "Tmp"
                    });
                    SqlParam parameter = new SqlParam("@FID", Kingdee.BOS.KDDbType.String, numbers.Distinct().ToArray());
                    listShowParameter.SqlParams.Add(parameter);
                }
                else
                {
                    // An empty number list becomes the filter " 1=0 ", so the lookup shows no rows
                    // instead of all of them.
                    listShowParameter.ListFilterParameter.Filter = " 1=0 ";
                }
            }
        }
        private void GetBillTypeFilter4SetItem(BeforeSetItemValueByNumberArgs e)
        {
            if (e.BaseDataField.Key.Equals("FMOBillTypeId"))
            {
                var billTypes = BusinessDataServiceHelper.GetBillTypeInfos(this.Context, BOSEnums.Enu_BOSBillType.PRD_MO.ToString(), "ProductType", "1", "MoBillTypeParaSetting");
                if (!ListUtils.IsEmpty(billTypes))
                {
                    // For typed numbers, the join and parameter are appended to the existing lists
                    // rather than replacing them. MO types here are restricted by ProductType "1"
                    // only.
                    e.QueryBuilderParemeter.ExtJoinTables.Add(new ExtJoinTableDescription
                    {
                        FieldName = "FID",
                        JoinOption = QueryBuilderParemeter.JoinOption.InnerJoin,
                        ScourceKey = "FNUMBER",
                        TableName = "table(fn_StrSplit(@FID,',',2))",
                        TableNameAs = "Tmp"
                    });
                    SqlParam parameter = new SqlParam("@FID", Kingdee.BOS.KDDbType.String, billTypes.Select(o => { return o.Number; }).Distinct().ToArray());
                    e.QueryBuilderParemeter.SqlParams.Add(parameter);
                }
                else
                {
                    e.Filter = " 1=0 ";
                }
            }
            else if (e.BaseDataField.Key.Equals("FSubBillTypeId"))
            {
                var billTypes = BusinessDataServiceHelper.GetBillTypeInfos(this.Context, BOSEnums.Enu_BOSBillType.SUB_SUBREQORDER.ToString(), "SubType", "1", "SubReqOrderParamSetting");
                if (!ListUtils.IsEmpty(billTypes))
                {
                    e.QueryBuilderParemeter.ExtJoinTables.Add(new ExtJoinTableDescription
                    {
                        FieldName = "FID",
                        JoinOption = QueryBuilderParemeter.JoinOption.InnerJoin,
                        ScourceKey = "FNUMBER",
                        TableName = "table(fn_StrSplit(@FID,',',2))",
                        TableNameAs = "Tmp"
                    });
                    SqlParam parameter = new SqlParam("@FID", Kingdee.BOS.KDDbType.String, billTypes.Select(o => { return o.Number; }).Distinct().ToArray());
                    e.QueryBuilderParemeter.SqlParams.Add(parameter);
                }
                else
                {
                    e.Filter = " 1=0 ";
                }

            }
        }

        /// <summary>取消指定单据类型行的选择和提交勾选
        /// </summary>
        private void UnCheckEntityByFormType(EntryEntity entity, int[] formType)
        {
            // The entity argument is not read. Rows are walked by index through the FDSFormType
            // field, and every row whose type is in the list gets both its select and submit flags
            // cleared.
            int entityRowCount = this.Model.GetEntryRowCount("FDSEntity");
            for (int i = 0; i < entityRowCount; i++)
            {
                if (formType.Contains<int>(MFGBillUtil.GetValue<int>(this.Model, "FDSFormType", i)))
                {
                    this.Model.SetValue("FDSIsSelect", false, i);
                    this.Model.SetValue("FCsdNoApprove", false, i);
                }
            }
        }

        /// <summary>取消《预测订单》不是物料预测订单的勾选---针对销售订单/需求单/物料清单 与预测订单互斥
        /// </summary>
        private void UnCheckFOByBillType(EntryEntity entity)
        {
            int entityRowCount = this.Model.GetEntryRowCount("FDSEntity");
           // The allowed set is the forecast bill types whose MfgPolicyId parameter is "0".
           // FormType 1 rows outside that set are cleared.
           var billTypes = BusinessDataServiceHelper.GetBillTypeInfos(this.Context, BOSEnums.Enu_BOSBillType.PLN_FORECAST.ToString(), "MfgPolicyId", "0", "PLN_ForecastBillTypeParam");
           List<string> ids = billTypes.Select(O => { return O.Id; }).ToList();
            for (int i = 0; i < entityRowCount; i++)
            {
                int formType = MFGBillUtil.GetValue<int>(this.Model, "FDSFormType", i);
                string billTypeId = MFGBillUtil.GetValue<string>(this.View.Model, "FDSBillTypeId", i);
                if (formType == 1 && !ids.Contains(billTypeId))
                {
                    this.Model.SetValue("FDSIsSelect", false, i);
                    this.Model.SetValue("FCsdNoApprove", false, i);
                }
            }
        }

        private string GetOrgFunctionsFromCache(long orgId)
        {
            string funs = string.Empty;
            // Returns the stored string for the org if present; otherwise it asks
            // PLNCommonServiceHelper.
            if (!_funcDicCache.TryGetValue(orgId, out funs))
            {
                funs = PLNCommonServiceHelper.GetOrgFunctions(this.Context, orgId);
            }
            return funs;
        }

        private List<long> GetSupplyOrgIds(bool isFindAll, long demandOrgId)
        {
            long orgId = demandOrgId;
            List<long> ids = new List<long>();
            var demandFunctions = GetOrgFunctionsFromCache(orgId);
            // The demand org becomes its own supply org when its function string contains "102" or
            // "104".
            if (demandFunctions.Contains("102") || demandFunctions.Contains("104"))
            {
                // 资源组织功能包含片区供应/自制
                ids.Add(orgId);
            }
            // 计算供应组织
            if (isFindAll)
            {                
                ids.AddRange(PLNCommonServiceHelper.GetOrgByPlanRelation(this.Context, orgId, true));
            }
            Entity entity = this.View.BillBusinessInfo.GetEntity("FPlanAreaEntity");
            DynamicObjectCollection entityDatas = this.Model.GetEntityDataObject(entity);
            List<long> hasIn = new List<long>();
            if (entityDatas != null && entityDatas.Count > 0)
            {
                // Supply orgs already paired with this demand org in the plan area are excluded.
                // For example, ids [100, 200, 100] with an existing row (100, 200) give [100]
                // after Distinct.
                hasIn = entityDatas.Where(c => Convert.ToInt64(c["DemandOrgId_Id"]) == demandOrgId).Select(c => Convert.ToInt64(c["SupplyOrgId_Id"])).ToList();
            }
            return ids
                .Where(c => !hasIn.Contains(c))
                .Distinct()
                .ToList();
        }

        /// <summary>
        /// Checks every plan-source row whose FormType is 2.
        /// </summary>
        private void SetDefaultValue()
        {
            int entityRowCount = this.Model.GetEntryRowCount("FDSEntity");
            for (int i = 0; i < entityRowCount; i++)
            {
                int formType = MFGBillUtil.GetValue<int>(this.Model, "FDSFormType", i);
                if (formType == 2)//销售订单
                {
                    this.Model.SetValue("FDSIsSelect", true, i);
                }
            }
        }

        /// <summary>单组织控制
        /// </summary>
        private void SingleOrgControl()
        {
            // Only single-org contexts are handled. Row 0 of the plan area gets the current org as
            // both demand and supply, all plan-area toolbar items are disabled, and FPlanModel is
            // locked.
            if (this.Context.IsMultiOrg)
            {
                return;
            }
            this.Model.BeginIniti();
            Model.SetValue("FDemandOrgId", this.Context.CurrentOrganizationInfo.ID, 0);
            Model.SetValue("FSupplyOrgId", this.Context.CurrentOrganizationInfo.ID, 0);
            this.Model.EndIniti();
            this.View.UpdateView("FPlanAreaEntity");
            var tooBarItems = View.LayoutInfo.GetEntryEntityAppearance("FPlanAreaEntity").Menu.GetAllBarItems();
            foreach (KeyValuePair<string, BarItem> item in tooBarItems)
            {
                item.Value.Enabled = 0;
            }
            this.View.LockField("FPlanModel",false);
        }

        private void GetSuppplyOrgFilter4F7(BeforeF7SelectEventArgs e, long demandOrgId)
        {
            // 显示的组织都带资源供应属性
            bool isFindAll = true;
            // isFindAll is fixed to true, so the F7 list includes plan-relation orgs whatever
            // FPlanModel holds, minus orgs already paired in the plan area.
            List<long> ids = this.GetSupplyOrgIds(isFindAll, demandOrgId);
            if (e.DynamicFormShowParameter is ListShowParameter)
            {
                ListShowParameter listShowParameter = e.DynamicFormShowParameter as ListShowParameter;
                listShowParameter.ExtJoinTables = new List<ExtJoinTableDescription>();
                listShowParameter.SqlParams = new List<SqlParam>();
                // An empty id list becomes the filter " 1=0 " and shows no orgs. Otherwise FORGID
                // is inner-joined against the @FID integer table.
                if (ids.Distinct().Count() > 0)
                {
                    listShowParameter.ExtJoinTables.Add(new ExtJoinTableDescription
                    {
                        FieldName = "FID",
                        JoinOption = QueryBuilderParemeter.JoinOption.InnerJoin,
                        ScourceKey = "FORGID",
                        TableName = "table(fn_StrSplit(@FID,',',1))",
                        TableNameAs = "Tmp"
                    });
                    SqlParam parameter = new SqlParam("@FID", Kingdee.BOS.KDDbType.udt_inttable, ids.Distinct().ToArray());
                    listShowParameter.SqlParams.Add(parameter);
                }
                else
                {
                    listShowParameter.ListFilterParameter.Filter = " 1=0 ";
                }
            }
        }

        private void GetSuppplyOrgFilter4SetItem(BeforeSetItemValueByNumberArgs e, long demandOrgId)
        {
            // 显示的组织都带资源供应属性
            bool isFindAll = true;
            List<long> ids = this.GetSupplyOrgIds(isFindAll, demandOrgId);
            // Adding -1 keeps the integer-table parameter non-empty even when no supply org
            // qualifies.
            ids.Add(-1);
            e.QueryBuilderParemeter.ExtJoinTables.Add(new ExtJoinTableDescription
            {
                FieldName = "FID",
                JoinOption = QueryBuilderParemeter.JoinOption.InnerJoin,
                ScourceKey = "FORGID",
                TableName = "table(fn_StrSplit(@FID,',',1))",
                TableNameAs = "Tmp"
            });
            SqlParam parameter = new SqlParam("@FID", Kingdee.BOS.KDDbType.udt_inttable, ids.Distinct().ToArray());
            e.QueryBuilderParemeter.SqlParams.Add(parameter);
        }

        // 判断业务日期 + 展望期后日期是否越系统日期范围
        private bool IsTimeOutOfRange(long planHorizon, string phTimeUnit)
        {
            // A zero horizon never counts as out of range. An unknown unit leaves the date
            // unchanged, so it also passes.
            var outOfRange = false;
            DateTime dt = MFGServiceHelper.GetSysDate(this.Context);
            if (planHorizon != 0)
            {
                try
                {
                    switch (phTimeUnit)
                    {
                        case "D":
                            dt = dt.AddDays(planHorizon);
                            break;
                        case "M":
                            dt = dt.AddMonths(Convert.ToInt32(planHorizon));
                            break;
                        case "W":
                            // Weeks are converted to days, so a horizon of 3 W adds 21 days.
                            dt = dt.AddDays(7 * planHorizon);
                            break;
                        case "Y":
                            dt = dt.AddYears(Convert.ToInt32(planHorizon));
                            break;
                    }
                }
                catch (ArgumentOutOfRangeException)
                {
                    outOfRange = true;
                }
            }

            return outOfRange;
        }

        private bool IsEnableReserve()
        {
            long orgId = MFGBillUtil.GetMainOrgId<long>(this.View);

            // Reads IsEnableReserve from MFG_PLNParam at org 0, the same parameter that
            // AfterDoOperation sets.
            bool isEnable = Convert.ToBoolean(SystemParameterServiceHelper.GetParamter(this.Context, 0, 0, "MFG_PLNParam", "IsEnableReserve", 0));
            
            return isEnable;
        }

        /// <summary>初始化计划来源
        /// </summary>
        private void InitDSSourceData()
        {
            Entity entity = this.View.BusinessInfo.GetEntity("FDSEntity");
            DynamicObjectCollection dataEntries = this.Model.GetEntityDataObject(entity);
            // Existing rows are left untouched. This early return is why InitDSEntryDataAfterCopy
            // must clear the grid first.
            if (dataEntries.Count > 0)
            {
                return;
            }
            IEnumerable<DynamicObject> dsSourceBillTypeInfos = this.GetDSSourceBillTypeInfo;
            // 初始化已选择，默认所有信息件，无论是否启用，界面初始化后动态控制显隐
            foreach (DynamicObject temp in dsSourceBillTypeInfos)
            {
                dataEntries.Add(temp);
            }
        }

        /// <summary>初始化非计划来源
        /// </summary>
        private void InitDemandSourceData()
        {
            // Same empty-grid guard and fill as InitDSSourceData, for the demand grid.
            Entity entity = this.View.BusinessInfo.GetEntity("FDemandEntity");
            DynamicObjectCollection dataEntries = this.Model.GetEntityDataObject(entity);
            if (dataEntries.Count > 0)
            {
                return;
            }
            IEnumerable<DynamicObject> dsSourceBillTypeInfos = this.GetDemandSourceBillTypeInfo;
            foreach (DynamicObject temp in dsSourceBillTypeInfos)
            {
                dataEntries.Add(temp);
            }
        }

        /// <summary>
        /// 转入可用量来源单据 
        /// </summary>
        private void InitSupplySourceData()
        {
            // Same empty-grid guard and fill, for the supply grid.
            Entity entity = this.View.BusinessInfo.GetEntity("FSupplyEntity");
            DynamicObjectCollection dataEntries = this.Model.GetEntityDataObject(entity);
            if (dataEntries.Count > 0)
            {
                return;
            }
            IEnumerable<DynamicObject> dsSourceBillTypeInfos = this.GetSupplySourceBillTypeInfo;
            foreach (DynamicObject temp in dsSourceBillTypeInfos)
            {
                dataEntries.Add(temp);
            }
        }

        /// <summary>业务类型为空时，删除行
        /// </summary>
        private void RemoveRowByNullBillType()
        {
            var entity = this.View.BusinessInfo.GetEntity("FDSEntity");
            var dsEntityData = this.Model.GetEntityDataObject(entity);
            var delRows = new List<DynamicObject>();
            // Rows are collected first and removed afterwards, because removing from a collection
            // while foreach enumerates it would throw.
            foreach (var row in dsEntityData)
            {
                var formId = DataEntityExtend.GetDynamicValue<string>(row, "FormId_Id");  //冲销结果单类型为空，不删除该行
                // The PLN_WriteOffResult row is kept despite its blank bill type, because
                // AfterBindData looks it up and writes its bill type id.
                if (StringUtils.EqualsIgnoreCase(formId, "PLN_WriteOffResult"))
                {
                    continue;
                }
                var billTypeId = DataEntityExtend.GetDynamicValue<string>(row, "BillTypeId_Id");
                if (string.IsNullOrWhiteSpace(billTypeId))
                {
                    delRows.Add(row);
                }
            }
            if (!ListUtils.IsEmpty(delRows))
            {
                delRows.ForEach(p => dsEntityData.Remove(p));
            }

            delRows = new List<DynamicObject>();
            entity = this.View.BusinessInfo.GetEntity("FDemandEntity");
            var demandEntityData = this.Model.GetEntityDataObject(entity);
            // Demand and supply rows have no such exception: every row with a blank bill type is
            // removed.
            foreach (var row in demandEntityData)
            {
                var billTypeId = DataEntityExtend.GetDynamicValue<string>(row, "BillTypeId_Id");
                if (string.IsNullOrWhiteSpace(billTypeId))
                {
                    delRows.Add(row);
                }
            }
            if (!ListUtils.IsEmpty(delRows))
            {
                delRows.ForEach(p => demandEntityData.Remove(p));
            }

            delRows = new List<DynamicObject>();
            entity = this.View.BusinessInfo.GetEntity("FSupplyEntity");
            var supplyEntityData = this.Model.GetEntityDataObject(entity);
            foreach (var row in supplyEntityData)
            {
                var BillTypeId = DataEntityExtend.GetDynamicValue<string>(row, "BillTypeId_Id");
                if (string.IsNullOrWhiteSpace(BillTypeId))
                {
                    delRows.Add(row);
                }
            }
            if (!ListUtils.IsEmpty(delRows))
            {
                delRows.ForEach(p => supplyEntityData.Remove(p));
            }
        }

        /// <summary>
        /// 显示 普通 高级信息
        /// </summary>
        private void ShowOrHideAdvField(bool bVisible)
        {
            // The button shows the mode the next click switches to: "normal" while the advanced
            // editors are shown, "advanced" while they are hidden. Both data-policy editors are
            // shown and enabled together.
            this.View.GetMainBarItem("tbApplyMode").Text = bVisible ? ResManager.LoadKDString("普通", "015098000002879", SubSystemType.MFG) : ResManager.LoadKDString("高级", "015098000002880", SubSystemType.MFG);
            this.View.GetFieldEditor<FieldEditor>("FDDataPolicy", -1).Visible = bVisible;
            this.View.GetFieldEditor<FieldEditor>("FDDataPolicy", -1).Enabled = bVisible;
            this.View.GetFieldEditor<FieldEditor>("FSDataPolicy", -1).Visible = bVisible;
            this.View.GetFieldEditor<FieldEditor>("FSDataPolicy", -1).Enabled = bVisible;
        }

        /// <summary>
        /// 查询数据后，加载计划来源
        /// </summary>
        private void LoadDataDSSourceData()
        {
            Entity entity = this.View.BusinessInfo.GetEntity("FDSEntity");
            DynamicObjectCollection dataEntries = this.Model.GetEntityDataObject(entity);

            // The template list is read once into a local, so insertion and removal below work
            // against the same clones.
            IEnumerable<DynamicObject> dsSourceBillTypeInfos = this.GetDSSourceBillTypeInfo;

            string formIdPropKey = string.Format("{0}_{1}", "FormId", "Id");
            string billTypeIdPropKey = string.Format("{0}_{1}", "BillTypeId", "Id");
            // Two comparers: full matches FormId and BillTypeId, and form-only matches FormId
            // alone, to find where a new bill type of a known form belongs.
            IEqualityComparer<DynamicObject> fullEqualityComparer = new DynamicObjectEqualityComparer(new List<KeyValuePair<DynamicProperty, DynamicProperty>>()
            { 
                new KeyValuePair<DynamicProperty,DynamicProperty>(entity.DynamicObjectType.Properties[formIdPropKey], entity.DynamicObjectType.Properties[formIdPropKey]), 
                new KeyValuePair<DynamicProperty,DynamicProperty>(entity.DynamicObjectType.Properties[billTypeIdPropKey], entity.DynamicObjectType.Properties[billTypeIdPropKey])
            });
            IEqualityComparer<DynamicObject> onlyFormEqualityComparer = new DynamicObjectEqualityComparer(new List<KeyValuePair<DynamicProperty, DynamicProperty>>()
            { 
                new KeyValuePair<DynamicProperty,DynamicProperty>(entity.DynamicObjectType.Properties[formIdPropKey], entity.DynamicObjectType.Properties[formIdPropKey])
            });
            // 初始化已选择
            foreach (DynamicObject temp in dsSourceBillTypeInfos)
            {
                // A template missing from the saved rows is inserted unchecked after the last row
                // of the same form, or appended if the form is new. For example, saved [A/x, B/y]
                // with templates [A/x, A/z, B/y] becomes [A/x, A/z, B/y].
                if (!dataEntries.Contains(temp, fullEqualityComparer))
                {
                    int index = dataEntries.FindLastIndex(temp, onlyFormEqualityComparer);
                    ((DSOption)temp).IsSelect = false;
                    ((DSOption)temp).CsdNoApprove = false;
                    if (index >= 0)
                    {
                        dataEntries.Insert(index + 1, temp);
                    }
                    else
                    {
                        dataEntries.Add(temp);
                    }
                }
            }
            // 移除多余信息件
            for (int i = 0, j = dataEntries.Count; i < j; i++)
            {
                // Saved rows with no matching template are removed. After each RemoveAt, i and j
                // are decremented so the element that shifts into position i is not skipped.
                if (!dsSourceBillTypeInfos.Contains(dataEntries[i], fullEqualityComparer))
                {
                    dataEntries.RemoveAt(i);
                    i--;
                    j--;
                }
            }
        }

        /// <summary>
        /// 查询数据后，加载非计划来源
        /// </summary>
        private void LoadDemandSourceData()
        {
            Entity entity = this.View.BusinessInfo.GetEntity("FDemandEntity");
            DynamicObjectCollection dataEntries = this.Model.GetEntityDataObject(entity);

            IEnumerable<DynamicObject> dsSourceBillTypeInfos = this.GetDemandSourceBillTypeInfo;

            string formIdPropKey = string.Format("{0}_{1}", "FormId", "Id");
            string billTypeIdPropKey = string.Format("{0}_{1}", "BillTypeId", "Id");
            IEqualityComparer<DynamicObject> fullEqualityComparer = new DynamicObjectEqualityComparer(new List<KeyValuePair<DynamicProperty, DynamicProperty>>()
            { 
                new KeyValuePair<DynamicProperty,DynamicProperty>(entity.DynamicObjectType.Properties[formIdPropKey], entity.DynamicObjectType.Properties[formIdPropKey]), 
                new KeyValuePair<DynamicProperty,DynamicProperty>(entity.DynamicObjectType.Properties[billTypeIdPropKey], entity.DynamicObjectType.Properties[billTypeIdPropKey])
            });
            IEqualityComparer<DynamicObject> onlyFormEqualityComparer = new DynamicObjectEqualityComparer(new List<KeyValuePair<DynamicProperty, DynamicProperty>>()
            { 
                new KeyValuePair<DynamicProperty,DynamicProperty>(entity.DynamicObjectType.Properties[formIdPropKey], entity.DynamicObjectType.Properties[formIdPropKey])
            });
            // 初始化已选择
            foreach (DynamicObject temp in dsSourceBillTypeInfos)
            {
                if (!dataEntries.Contains(temp, fullEqualityComparer))
                {
                    // Demand rows have no submit flag, so only IsSelect is reset on newly inserted
                    // templates. Insertion and removal work as in LoadDataDSSourceData.
                    int index = dataEntries.FindLastIndex(temp, onlyFormEqualityComparer);
                    ((DemandOption)temp).IsSelect = false;
                    if (index >= 0)
                    {
                        dataEntries.Insert(index + 1, temp);
                    }
                    else
                    {
                        dataEntries.Add(temp);
                    }
                }
            }
            // 移除多余信息件
            for (int i = 0, j = dataEntries.Count; i < j; i++)
            {
                if (!dsSourceBillTypeInfos.Contains(dataEntries[i], fullEqualityComparer))
                {
                    dataEntries.RemoveAt(i);
                    i--;
                    j--;
                }
            }
        }

        /// <summary>
        /// 查询数据后，加载转入可用量来源单据 
        /// </summary>
        private void LoadSupplySourceData()
        {
            Entity entity = this.View.BusinessInfo.GetEntity("FSupplyEntity");
            DynamicObjectCollection dataEntries = this.Model.GetEntityDataObject(entity);

            IEnumerable<DynamicObject> dsSourceBillTypeInfos = this.GetSupplySourceBillTypeInfo;

            string formIdPropKey = string.Format("{0}_{1}", "FormId", "Id");
            string billTypeIdPropKey = string.Format("{0}_{1}", "BillTypeId", "Id");
            IEqualityComparer<DynamicObject> fullEqualityComparer = new DynamicObjectEqualityComparer(new List<KeyValuePair<DynamicProperty, DynamicProperty>>()
            { 
                new KeyValuePair<DynamicProperty,DynamicProperty>(entity.DynamicObjectType.Properties[formIdPropKey], entity.DynamicObjectType.Properties[formIdPropKey]), 
                new KeyValuePair<DynamicProperty,DynamicProperty>(entity.DynamicObjectType.Properties[billTypeIdPropKey], entity.DynamicObjectType.Properties[billTypeIdPropKey])
            });
            IEqualityComparer<DynamicObject> onlyFormEqualityComparer = new DynamicObjectEqualityComparer(new List<KeyValuePair<DynamicProperty, DynamicProperty>>()
            { 
                new KeyValuePair<DynamicProperty,DynamicProperty>(entity.DynamicObjectType.Properties[formIdPropKey], entity.DynamicObjectType.Properties[formIdPropKey])
            });
            // 初始化已选择
            foreach (DynamicObject temp in dsSourceBillTypeInfos)
            {
                if (!dataEntries.Contains(temp, fullEqualityComparer))
                {
                    // New supply templates come in with both IsSelect and CsdNoApprove cleared,
                    // placed after the last row of the same form.
                    int index = dataEntries.FindLastIndex(temp, onlyFormEqualityComparer);
                    ((SupplyOption)temp).IsSelect = false;
                    ((SupplyOption)temp).CsdNoApprove = false;
                    if (index >= 0)
                    {
                        dataEntries.Insert(index + 1, temp);
                    }
                    else
                    {
                        dataEntries.Add(temp);
                    }
                }
            }
            // 移除多余信息件
            for (int i = 0, j = dataEntries.Count; i < j; i++)
            {
                if (!dsSourceBillTypeInfos.Contains(dataEntries[i], fullEqualityComparer))
                {
                    dataEntries.RemoveAt(i);
                    i--;
                    j--;
                }
            }
        }

        /// <summary>查询数据后，加载安全库存信息
        /// </summary>
        private void LoadMrpStockInfo()
        {
            // 计划区域无数据时取消加载
            Entity planAreaEntity = this.View.BusinessInfo.GetEntity("FPlanAreaEntity");
            DynamicObjectCollection planAreaEntityDatas = this.Model.GetEntityDataObject(planAreaEntity);
            // With no plan-area rows the stock grid is left as it is. It is emptied only when rows
            // exist but carry no org ids.
            if (planAreaEntityDatas.Count < 1)
            {
                return;
            }
            List<long> ids = new List<long>();
            foreach (PlanAreaOption tempRow in planAreaEntityDatas)
            {
                // Nonzero demand and supply orgs are both collected, and duplicates are passed on
                // to the service unchanged.
                if (tempRow.DemandOrgId_Id != 0)
                {
                    ids.Add(tempRow.DemandOrgId_Id);
                }
                if (tempRow.SupplyOrgId_Id != 0)
                {
                    ids.Add(tempRow.SupplyOrgId_Id);
                }
            }
            //标准版时加入当前组织
            if (this.Context.IsStandardEdition() && !ids.Contains(this.Context.CurrentOrganizationInfo.ID))
            {
                ids.Add(this.Context.CurrentOrganizationInfo.ID);
            }
            // 无编码无数据
            if (ids.Count < 1)
            {
                this.Model.DeleteEntryData("FStockEntity");
                return;
            }

            Entity entity = this.View.BusinessInfo.GetEntity("FStockEntity");
            DynamicObjectCollection dataEntries = this.Model.GetEntityDataObject(entity);

            IEnumerable<DynamicObject> mrpStockInfos = PlanSchemaServiceHelper.GetMrpStockInfo(this.Context, ids);

            // 新增单据加载数据
            if (this.View.OpenParameter.Status == OperationStatus.ADDNEW)
            {
                dataEntries.Clear();
                foreach (DynamicObject temp in mrpStockInfos)
                {
                    dataEntries.Add(temp);
                }
            }
            else
            {
                string propKey = string.Format("{0}_{1}", "StockId", "Id");
                IEqualityComparer<DynamicObject> equalityComparer = new DynamicObjectEqualityComparer(new List<KeyValuePair<DynamicProperty, DynamicProperty>>()
            { 
                new KeyValuePair<DynamicProperty,DynamicProperty>(entity.DynamicObjectType.Properties[propKey], entity.DynamicObjectType.Properties[propKey])
            });
                // 移除多余信息件
                for (int i = 0, j = dataEntries.Count; i < j; i++)
                {
                    // Stocks the service no longer returns are removed, with the same i/j
                    // adjustment after RemoveAt as the source-grid reconciliation.
                    if (!mrpStockInfos.Contains(dataEntries[i], equalityComparer))
                    {
                        dataEntries.RemoveAt(i);
                        i--;
                        j--;
                    }
                }
                // 查询并保存数据
                foreach (DynamicObject temp in mrpStockInfos)
                {
                    // Newly returned stocks are added with IsUsedStock false, so they do not take
                    // part in calculation until a user checks them.
                    if (!dataEntries.Contains(temp, equalityComparer))
                    {
                        ((StockOption)temp).IsUsedStock = false;
                        dataEntries.Add(temp);
                    }
                }
            }
        }
        #endregion
    }
}

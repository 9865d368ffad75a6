/*
 * Drives a filter form for a planner workbench where the user picks a material range mode and then
 * fills the grid for that mode by looking up materials, sales order rows or forecast rows. On
 * initialize it queues a background MRP compute acceleration once per process, guarded by a static
 * flag, and registers a data-changed rule so tab visibility follows FCoMaterialRange. The toolbar
 * button calls ShowBizBill, which uses GetBillFilter to hide rows already in the grid and to keep
 * only the chosen organizations. The rows the user picks are then appended by FillEntryByFormId.
 * On OK, ButtonClick checks the date range and the input required by the current mode, and cancels
 * the click on the first failure.
 */
namespace IxbeNo.MFG.PLN.Business.PlugIn.DynamicForm
{
    using Kingdee.BOS;
    using Kingdee.BOS.Core.CommonFilter.PlugIn;
    using Kingdee.BOS.Core.DependencyRules;
    using Kingdee.BOS.Core.DynamicForm;
    using Kingdee.BOS.Core.DynamicForm.PlugIn.Args;
    using Kingdee.BOS.Core.Interaction;
    using Kingdee.BOS.Core.List;
    using Kingdee.BOS.Core.Metadata;
    using Kingdee.BOS.Core.Metadata.ControlElement;
    using Kingdee.BOS.Core.Metadata.EntityElement;
    using Kingdee.BOS.Core.Metadata.FieldElement;
    using Kingdee.BOS.Core.SqlBuilder;
    using Kingdee.BOS.KDThread;
    using Kingdee.BOS.Log;
    using Kingdee.BOS.Orm.DataEntity;
    using Kingdee.BOS.Resource;
    using Kingdee.BOS.ServiceHelper;
    using Kingdee.BOS.Util;
    using IxbeNo.Core.MFG;
    using IxbeNo.Core.MFG.EntityHelper;
    using IxbeNo.Core.MFG.Utils;
    using IxbeNo.MFG.ServiceHelper;
    using IxbeNo.MFG.ServiceHelper.PLN;
    using System;
    using System.Collections.Generic;
    using System.ComponentModel;
    using System.Linq;
    using System.Text;
    using System.Text.RegularExpressions;

    [Description("计划员工作台过滤界面插件")]
    public class PlanWorkBenchFilter : AbstractCommonFilterPlugIn
    {
        /// <summary>
        /// The static flag IsAcceleratedMfgData is set to true before the task is queued. Any later
        /// initialize in the same process therefore skips the acceleration, even while the first
        /// task is still running.
        /// </summary>
        public override void OnInitialize(InitializeEventArgs e)
        {
            base.OnInitialize(e);
            if (!MFGToolsUtil.IsAcceleratedMfgData)
            {
                MFGToolsUtil.IsAcceleratedMfgData = true;
                // QuequeTask runs the first delegate as a background task and then calls the
                // second with an AsynResult. A failure is only written to the log and is never
                // shown to the user.
                MainWorker.QuequeTask(base.Context, delegate
                {
                    MrpComputeServiceHelper.AccelerateMrpCompute(base.Context);
                }, delegate (AsynResult result)
                {
                    MFGToolsUtil.IsAcceleratedMfgData = true;
                    // Logging happens only when the task failed and carried an exception, so a
                    // failure without an exception leaves no trace.
                    if ((!result.Success) && (result.Exception != null))
                    {
                        LoggerWithContext.Error(base.Context, "PLN", "IxbeNo.MFG.PLN.Business.PlugIn.DynamicForm.PlanWorkBenchFilter.OnInitialize,Call Method (AccelerateMrpCompute)", result.Exception);
                    }
                });
            }
            // Binds SetTabVisble to DataChanged of FCoMaterialRange on the header entity. Changing
            // the range mode therefore swaps which of the three tabs is visible.
            this.View.RuleContainer.AddPluginRule("FBillHead", RaiseEventType.DataChanged, new Action<DynamicObject, object>(SetTabVisble), new string[]{
                "FCoMaterialRange"
            });
        }

        /// <summary>
        /// Only in the standard edition, the supply org and multi-org fields default to the current
        /// organization when they are empty. Other editions keep whatever values were bound.
        /// </summary>
        public override void AfterBindData(EventArgs e)
        {
            base.AfterBindData(e);
            if (base.Context.IsStandardEdition())
            {
                // The default passed to GetValue is null, so only an unset field reads as null. A
                // field that already holds a value is left untouched.
                if (MFGBillUtil.GetValue<string>(this.View.Model, "FSupplyOrg", -1, null, null) == null)
                {
                    this.View.Model.SetValue("FSupplyOrg", base.Context.CurrentOrganizationInfo.ID);
                }
                if (MFGBillUtil.GetValue<string>(this.View.Model, "FMulOrg", -1, null, null) == null)
                {
                    this.View.Model.SetValue("FMulOrg", base.Context.CurrentOrganizationInfo.ID);
                }
            }
        }

        /// <summary>
        /// Turns off organization isolation for the planner lookup only. Every other field keeps
        /// the isolation decided by the base class.
        /// </summary>
        public override void AuthPermissionBeforeF7Select(AuthPermissionBeforeF7SelectEventArgs e)
        {
            base.AuthPermissionBeforeF7Select(e);
            if (e.FieldKey == "FPlannerID")
            {
                e.IsIsolationOrg = false;
            }
        }

        /// <summary>
        /// When the forbid-org-query setting is on, the FMulOrg, FSupplyOrg and FPlannerID lookups
        /// open with IsShowUsed turned off. Any other field key, or the setting being off, leaves
        /// the event unchanged.
        /// </summary>
        public override void BeforeF7Select(BeforeF7SelectEventArgs e)
        {
            base.BeforeF7Select(e);
            var filter = e.ListFilterParameter.Filter;
            bool forbidOrgQuery = MFGServiceHelper.IsEnabledForbidOrgQuery(base.Context);
            string fieldKey = e.FieldKey;
            if (fieldKey != null)
            {
                if (!(fieldKey == "FMulOrg"))
                {
                    if (fieldKey == "FSupplyOrg")
                    {
                        if (forbidOrgQuery)
                        {
                            e.IsShowUsed = false;
                        }
                        return;
                    }
                    if (fieldKey == "FPlannerID")
                    {
                        if (forbidOrgQuery)
                        {
                            e.IsShowUsed = false;
                            return;
                        }
                        return;
                    }
                    return;
                }
                else
                {
                    if (forbidOrgQuery)
                    {
                        e.IsShowUsed = false;
                        return;
                    }
                    return;
                }
            }
        }

        /// <summary>
        /// FLBomCode accepts only digits; a blank or whitespace value passes so the field can be
        /// cleared. For example, "12" is accepted, while "1a" or "-3" cancels the update and the
        /// old value stays. This is what lets LowestbomcodeIsExits call Convert.ToInt32 without a
        /// format error.
        /// </summary>
        public override void BeforeUpdateValue(BeforeUpdateValueEventArgs e)
        {
            base.BeforeUpdateValue(e);
            if (e.Key == "FLBomCode")
            {
                string val = Convert.ToString(e.Value);
                Regex oRegex = new Regex("^\\d+$");
                if (!string.IsNullOrWhiteSpace(val) && (!oRegex.IsMatch(val)))
                {
                    e.Cancel = true;
                }
            }
        }

        /// <summary>
        /// The button routes by e.ParentKey, the grid that owns the toolbar, so one button key
        /// serves all three grids.
        /// </summary>
        public override void EntryBarItemClick(BarItemClickEventArgs e)
        {
            base.EntryBarItemClick(e);
            if (e.BarItemKey.Equals("tbChoose") || e.BarItemKey.Equals("tbChoose") || e.BarItemKey.Equals("tbChoose"))
            {
                ShowChooseMaterialList(e.ParentKey);
            }
        }

        /// <summary>
        /// Only the OK button is validated; the key is upper-cased, so any casing matches. The
        /// checks run in order and each failure returns at once, so at most one message appears per
        /// click.
        /// </summary>
        public override void ButtonClick(ButtonClickEventArgs e)
        {
            base.ButtonClick(e);
            string key = e.Key.ToUpperInvariant();
            if (key == "FBTNOK")
            {
                // FCoMaterialRange reads 0 when unset. Value 0 requires an existing low-level BOM
                // code, 1 requires at least one sales order row and 2 requires at least one
                // forecast row. These are the same values SetTabVisble uses to pick the visible
                // tab.
                int value = MFGBillUtil.GetValue<int>(this.Model, "FCoMaterialRange", -1, 0, null);
                // CompareDate returns true for an invalid range, so true here is the error case.
                if (this.CompareDate())
                {
                    this.View.ShowErrMessage(ResManager.LoadKDString("结束日期必须大于等于开始日期", "015098000002941", SubSystemType.MFG, new object[0]), "", MessageBoxType.Notice);
                    e.Cancel = true;
                    return;
                }
                if ((value == 0) && (!this.LowestbomcodeIsExits()))
                {
                    this.View.ShowErrMessage(ResManager.LoadKDString("输入的低位码不存在,请重新输入", "015098000002943", SubSystemType.MFG, new object[0]), "", MessageBoxType.Notice);
                    e.Cancel = true;
                    return;
                }
                if ((value == 1) && (!this.CheckEntryHasData("FSalOrderEntity")))
                {
                    this.View.ShowErrMessage(ResManager.LoadKDString("销售订单页签不可为空", "015098000002944", SubSystemType.MFG, new object[0]), "", MessageBoxType.Notice);
                    e.Cancel = true;
                    return;
                }
                if ((value == 2) && (!this.CheckEntryHasData("FOrecastOrderEntity")))
                {
                    this.View.ShowErrMessage(ResManager.LoadKDString("预测单页签不可为空", "015098000002945", SubSystemType.MFG, new object[0]), "", MessageBoxType.Notice);
                    e.Cancel = true;
                }
            }
        }

        /// <summary>
        /// Returns true only when both dates are set and the end date is before the start date. An
        /// unset date reads as DateTime.MinValue and turns the check off. For example, an end date
        /// one day before the start fails, while equal dates pass.
        /// </summary>
        private bool CompareDate()
        {
            DateTime fromDate = MFGBillUtil.GetValue<DateTime>(this.View.Model, "FFromDate", -1, DateTime.MinValue, null);
            DateTime toDate = MFGBillUtil.GetValue<DateTime>(this.View.Model, "FToDate", -1, DateTime.MinValue, null);
            return (fromDate != DateTime.MinValue) && (toDate != DateTime.MinValue) && (toDate < fromDate);
        }

        /// <summary>
        /// Counts rows only; a row whose fields are all empty still makes this true.
        /// </summary>
        private bool CheckEntryHasData(string entryKey)
        {
            int num = this.View.Model.GetEntryRowCount(entryKey);
            if (num > 0)
            {
                return true;
            }
            return false;
        }

        /// <summary>
        /// An empty code counts as existing, so mode 0 passes without one. Otherwise the digit-only
        /// string, guaranteed by BeforeUpdateValue, is converted to int and checked with the BOM
        /// check service.
        /// </summary>
        private bool LowestbomcodeIsExits()
        {
            string lowestbomcode = MFGBillUtil.GetValue<string>(this.View.Model, "FLBomCode", -1, "", null);
            if (!string.IsNullOrWhiteSpace(lowestbomcode))
            {
                int lowbomcode = Convert.ToInt32(lowestbomcode);
                return BomCheckServiceHelper.LowBomCodeIsExists(this.View.Context, lowbomcode);
            }
            return true;
        }

        /// <summary>
        /// Matches the grid key without regard to case. The material grid opens BD_MATERIAL, the
        /// sales order grid opens SAL_SaleOrder, and any other key falls through to PLN_FORECAST.
        /// </summary>
        private void ShowChooseMaterialList(string entityKey)
        {
            if (StringUtils.EqualsIgnoreCase(entityKey, "FMaterialEntity"))
            {
                this.ShowBizBill("BD_MATERIAL");
                return;
            }
            if (StringUtils.EqualsIgnoreCase(entityKey, "FSalOrderEntity"))
            {
                this.ShowBizBill("SAL_SaleOrder");
                return;
            }
            this.ShowBizBill("PLN_FORECAST");
        }

        /// <summary>
        /// Reads CoMaterialRange from the header row, defaulting to "0", and shows one tab while
        /// hiding the other two. "0" shows the material tab, "1" the sales order tab and "2" the
        /// forecast tab. Any other value returns and leaves visibility as it was.
        /// </summary>
        private void SetTabVisble(DynamicObject dyObj, object obj)
        {
            string materialRange = dyObj.GetDynamicObjectItemValue<string>("CoMaterialRange", "0");
            ControlAppearance maTab = this.View.LayoutInfo.GetControlAppearance("FTab_MaterialRange");
            ControlAppearance salTab = this.View.LayoutInfo.GetControlAppearance("FTab_SALORDER");
            ControlAppearance foreTab = this.View.LayoutInfo.GetControlAppearance("FTab_ORECASTORDER");
            if (materialRange != null)
            {
                if (!(materialRange == "0"))
                {
                    if (!(materialRange == "1"))
                    {
                        if (!(materialRange == "2"))
                        {
                            return;
                        }
                        this.View.StyleManager.SetVisible(maTab, "ShowMore", false);
                        this.View.StyleManager.SetVisible(salTab, "ShowMore", false);
                        this.View.StyleManager.SetVisible(foreTab, "ShowMore", true);
                        return;
                    }
                    this.View.StyleManager.SetVisible(maTab, "ShowMore", false);
                    this.View.StyleManager.SetVisible(salTab, "ShowMore", true);
                    this.View.StyleManager.SetVisible(foreTab, "ShowMore", false);
                    return;
                }
                else
                {
                    this.View.StyleManager.SetVisible(maTab, "ShowMore", true);
                    this.View.StyleManager.SetVisible(salTab, "ShowMore", false);
                    this.View.StyleManager.SetVisible(foreTab, "ShowMore", false);
                    return;
                }
            }
        }

        /// <summary>
        /// Opens formId as a multi-select lookup list with org isolation off and its own filter
        /// panel hidden. The filter text and SqlParams are built together because the clauses name
        /// the parameters GetBillFilter adds. The callback fills the grid only when the result is a
        /// non-empty row selection, so a cancelled lookup changes nothing.
        /// </summary>
        private void ShowBizBill(string formId)
        {
            ListShowParameter listShowParameter = new ListShowParameter();
            listShowParameter.FormId = formId;
            // This same permission item is used for all three lookup forms.
            listShowParameter.PermissionItemId = "6e44119a58cb4a8e86f6c385e14a17ad";
            listShowParameter.IsIsolationOrg = false;
            listShowParameter.IsShowQuickFilter = true;
            listShowParameter.IsShowUsed = true;
            listShowParameter.IsShowApproved = true;
            listShowParameter.IsShowFilter = false;
            listShowParameter.MultiSelect = true;
            listShowParameter.IsLookUp = true;
            listShowParameter.ListType = 3;
            var sqlParams = new List<SqlParam>();
            listShowParameter.ListFilterParameter.Filter = this.GetBillFilter(formId, sqlParams);
            listShowParameter.SqlParams = sqlParams;
            listShowParameter.ParentPageId = this.View.PageId;
            this.View.ShowForm(listShowParameter, delegate (FormResult result)
            {
                object returnData = result.ReturnData;
                if (returnData is ListSelectedRowCollection)
                {
                    ListSelectedRowCollection listData = returnData as ListSelectedRowCollection;
                    if (listData.Count > 0)
                    {
                        this.FillEntryByFormId(formId, listData);
                    }
                }
            });
        }

        /// <summary>
        /// Collects the ids of the organizations selected in the multi-org field as strings. When
        /// that field has no collection, it returns an empty list, and GetBillFilter then skips the
        /// organization clause.
        /// </summary>
        private List<string> GetQueryOrg()
        {
            List<string> result = new List<string>();
            DynamicObjectCollection orgCol = this.Model.DataObject.GetDynamicObjectItemValue<DynamicObjectCollection>("MulOrg", null);
            if (orgCol != null)
            {
                result = (from p in orgCol
                          select p.GetDynamicObjectItemValue<string>("MulOrg_Id", "")).ToList<string>();
            }
            return result;
        }

        /// <summary>
        /// Starts from " 1=1 " so that every added clause can begin with AND; an unknown formId
        /// returns only that. Each case adds a NOT EXISTS against the ids already in its grid, so
        /// reopening the lookup hides rows picked before. It also adds an EXISTS on its own org
        /// column when orgs are chosen. Id lists go in as udt_inttable parameters split by
        /// fn_StrSplit rather than being written into the SQL text.
        /// </summary>
        private string GetBillFilter(string formId, List<SqlParam> sqlParams)
        {
            StringBuilder sbFilter = new StringBuilder();
            List<string> strQueryOrg = this.GetQueryOrg();
            sbFilter.AppendLine(" 1=1 ");
            switch (formId)
            {
                case "BD_MATERIAL":
                    {
                        sbFilter.AppendLine(" AND FDOCUMENTSTATUS='C' AND FFORBIDSTATUS='A' ");
                        DynamicObjectCollection billColl = this.Model.DataObject["MaterialEntity"] as DynamicObjectCollection;
                        // Grid rows with no material (id 0) are skipped, so blank rows add nothing
                        // to the exclusion list.
                        IEnumerable<long> billIds = from p in billColl
                                                    where p.GetDynamicObjectItemValue<long>("MaterialId_Id", 0L) > 0L
                                                    select p.GetDynamicObjectItemValue<long>("MaterialId_Id", 0L);
                        if (!billIds.IsEmpty<long>())
                        {
                            sbFilter.AppendFormat(" AND NOT EXISTS(SELECT 1 FROM TABLE(fn_StrSplit(@MaterialIds,',',1)) M WHERE M.FID= FMaterialId)", new object[0]);
                            sqlParams.Add(new SqlParam("@MaterialIds", KDDbType.udt_inttable, billIds.ToArray<long>()));
                        }
                        // The use-org clause is added only when orgs are chosen and the plan
                        // order's FMaterialId lookup does not use the Share strategy. The plan
                        // order metadata is loaded again on every material lookup to read that
                        // strategy.
                        FormMetadata formMetadat = (FormMetadata)MetaDataServiceHelper.Load(base.Context, "PLN_PLANORDER", true);
                        Field materialField = formMetadat.BusinessInfo.GetField("FMaterialId");
                        if (!strQueryOrg.IsEmpty<string>() && (materialField as BaseDataField).LookUpObject.StrategyType != Enu_BaseDataStrategyType.Share)
                        {
                            sbFilter.AppendFormat(" AND EXISTS (SELECT 1 FROM TABLE(fn_StrSplit(@QueryOrg,',',1)) Q WHERE Q.FID={0}) ", "FUseOrgId");
                            sqlParams.Add(new SqlParam("@QueryOrg", KDDbType.udt_inttable, strQueryOrg.ToArray()));
                        }
                        break;
                    }
                case "SAL_SaleOrder":
                    {
                        DynamicObjectCollection billColl = this.Model.DataObject["SalOrderEntity"] as DynamicObjectCollection;
                        IEnumerable<long> billIds = from p in billColl
                                                    where p.GetDynamicObjectItemValue<long>("SalEntryId", 0L) > 0L
                                                    select p.GetDynamicObjectItemValue<long>("SalEntryId", 0L);
                        if (!billIds.IsEmpty<long>())
                        {
                            // Excludes by sale order entry id (the placeholder expands to
                            // FSaleOrderEntry_FEntryId). An order that already has one entry in
                            // the grid can therefore still offer its other entries.
                            sbFilter.AppendFormat(" AND NOT EXISTS(SELECT 1 FROM TABLE(fn_StrSplit(@SalOrderEntryIds,',',1)) M WHERE M.FID= {0}_FEntryId)", "FSaleOrderEntry");
                            sqlParams.Add(new SqlParam("@SalOrderEntryIds", KDDbType.udt_inttable, billIds.ToArray<long>()));
                        }
                        if (!strQueryOrg.IsEmpty<string>())
                        {
                            sbFilter.AppendFormat(" AND EXISTS (SELECT 1 FROM TABLE(fn_StrSplit(@QueryOrg,',',1)) Q WHERE Q.FID={0}) ", "FSaleOrgId");
                            sqlParams.Add(new SqlParam("@QueryOrg", KDDbType.udt_inttable, strQueryOrg.ToArray()));
                        }
                        // Keeps only sales order rows whose MRP close, cancel, document and close
                        // statuses equal the listed values.
                        sbFilter.AppendFormat(" AND {0} = 'A' ", "FMrpCloseStatus");
                        sbFilter.AppendLine(" AND FCANCELSTATUS = 'A'  AND FDOCUMENTSTATUS='C'  AND FCLOSESTATUS='A' ");
                        sbFilter.AppendFormat("", new object[0]);
                        break;
                    }
                case "PLN_FORECAST":
                    {
                        // The forecast grid keeps its entry id in OreEntryId and is matched
                        // against FEntity_FEntryId.
                        DynamicObjectCollection billColl = this.Model.DataObject["OrecastOrderEntity"] as DynamicObjectCollection;
                        IEnumerable<long> billIds = from p in billColl
                                                    where p.GetDynamicObjectItemValue<long>("OreEntryId", 0L) > 0L
                                                    select p.GetDynamicObjectItemValue<long>("OreEntryId", 0L);
                        if (!billIds.IsEmpty<long>())
                        {
                            sbFilter.AppendFormat(" AND NOT EXISTS(SELECT 1 FROM TABLE(fn_StrSplit(@OreOrderEntryIds,',',1)) M WHERE M.FID= {0}_FEntryId)", "FEntity");
                            sqlParams.Add(new SqlParam("@OreOrderEntryIds", KDDbType.udt_inttable, billIds.ToArray<long>()));
                        }
                        if (!strQueryOrg.IsEmpty<string>())
                        {
                            sbFilter.AppendFormat(" AND EXISTS (SELECT 1 FROM TABLE(fn_StrSplit(@QueryOrg,',',1)) Q WHERE Q.FID={0}) ", "FForeOrgId");
                            sqlParams.Add(new SqlParam("@QueryOrg", KDDbType.udt_inttable, strQueryOrg.ToArray()));
                        }
                        // Keeps only forecast rows whose close, cancel and document statuses equal
                        // the listed values.
                        sbFilter.AppendLine(" AND FCLOSESTATUS = 'A' ");
                        sbFilter.AppendLine(" AND FCANCELSTATUS = 'A' AND FDOCUMENTSTATUS='C' ");
                        break;
                    }
            }
            return sbFilter.ToString();
        }

        /// <summary>
        /// Appends the rows after those already in the target grid. entryRowCount starts at the
        /// last existing index and is incremented before each CreateNewEntryRow, so every SetValue
        /// writes into the row just added. This relies on CreateNewEntryRow adding the row at the
        /// end.
        /// </summary>
        private void FillEntryByFormId(string formId, ListSelectedRowCollection listData)
        {
            int rowIndex = 0;
            int entryRowCount = 0;
            switch (formId)
            {
                case "BD_MATERIAL":
                    {
                        rowIndex = this.Model.GetEntryRowCount("FMaterialEntity");
                        // For an empty grid this starts at -1, so the first new row is written at
                        // 0. With three existing rows it starts at 2, and the first new row is
                        // written at 3.
                        entryRowCount = rowIndex >= 1 ? rowIndex - 1 : -1;
                        foreach (ListSelectedRow row in listData)
                        {
                            entryRowCount++;
                            this.Model.CreateNewEntryRow("FMaterialEntity");
                            // A material row takes only the primary key of the selected list row
                            // as its material id.
                            this.Model.SetValue("FMaterialId", row.PrimaryKeyValue, entryRowCount);
                        }
                        break;
                    }
                case "SAL_SaleOrder":
                    {
                        // Only entry-level keys are used; selections without an entry key are
                        // dropped, and when none remain no row is added.
                        IEnumerable<string> billEntryid = from p in listData
                                                          where !string.IsNullOrWhiteSpace(p.EntryPrimaryKeyValue)
                                                          select p.EntryPrimaryKeyValue;
                        if (billEntryid.IsEmpty<string>())
                        {
                            break;
                        }
                        // The select list comes from the reserve-link service, which is why the
                        // query returns the aliases read below, such as RelationBillNo and
                        // RelationEntrySeq. The joined split table limits the result to the picked
                        // entries, and Distinct removes repeated keys from the parameter.
                        IEnumerable<string> mapFields = ReserveLinkServiceHelper.GetBillMapFieldByFormId(base.Context, "SAL_SaleOrder", true, "");
                        QueryBuilderParemeter queryParaSale = new QueryBuilderParemeter
                        {
                            FormId = "SAL_SaleOrder",
                            SelectItems = SelectorItemInfo.CreateItems(mapFields.ToArray<string>())
                        };
                        ExtJoinTableDescription joinTableSale = new ExtJoinTableDescription
                        {
                            TableName = "table(fn_StrSplit(@spPKValue,',',1))",
                            TableNameAs = "sp",
                            FieldName = "FId",
                            ScourceKey = "FSaleOrderEntry_FEntryId"
                        };
                        queryParaSale.ExtJoinTables.Add(joinTableSale);
                        queryParaSale.SqlParams.Add(new SqlParam("@spPKValue", KDDbType.udt_inttable, billEntryid.Distinct<string>().ToArray<string>()));
                        // One grid row is added for every row this query returns.
                        DynamicObjectCollection saleOrderColl = QueryServiceHelper.GetDynamicObjectCollection(this.View.Context, queryParaSale, null);
                        rowIndex = this.Model.GetEntryRowCount("FSalOrderEntity");
                        entryRowCount = rowIndex >= 1 ? rowIndex - 1 : -1;
                        foreach (DynamicObject objSale in saleOrderColl)
                        {
                            entryRowCount++;
                            this.Model.CreateNewEntryRow("FSalOrderEntity");
                            this.Model.SetValue("FSalBillNo", objSale.GetDynamicObjectItemValue<string>("RelationBillNo", ""), entryRowCount);
                            this.Model.SetValue("FSalEntrySeqNo", objSale.GetDynamicObjectItemValue<int>("RelationEntrySeq", 0), entryRowCount);
                            // A missing DemandDate falls back to DateTime.Now, and missing ids and
                            // quantity fall back to zero.
                            this.Model.SetValue("FSalDemandDate", objSale.GetDynamicObjectItemValue<DateTime>("DemandDate", DateTime.Now), entryRowCount);
                            this.Model.SetValue("FSalMaterialId", objSale.GetDynamicObjectItemValue<long>("MaterialId_Id", 0L), entryRowCount);
                            this.Model.SetValue("FSalUnitID", objSale.GetDynamicObjectItemValue<long>("UnitId_Id", 0L), entryRowCount);
                            this.Model.SetValue("FSalQty", objSale.GetDynamicObjectItemValue<decimal>("Qty", 0m), entryRowCount);
                            this.Model.SetValue("FSalBomId", objSale.GetDynamicObjectItemValue<long>("BomId_Id", 0L), entryRowCount);
                            this.Model.SetValue("FSalInterId", objSale.GetDynamicObjectItemValue<long>("RelationInterId", 0L), entryRowCount);
                            this.Model.SetValue("FSalEntryId", objSale.GetDynamicObjectItemValue<long>("RelationEntryId", 0L), entryRowCount);
                            // The row's organization is taken from the order's demand
                            // organization.
                            this.Model.SetValue("FSaleOrgId", objSale.GetDynamicObjectItemValue<long>("DemandOrgId_Id", 0L), entryRowCount);
                        }
                        break;
                    }
                case "PLN_FORECAST":
                    {
                        // Follows the sales order flow, but against PLN_FORECAST joined on
                        // FEntity_FEntryId, and writes to the forecast grid. An empty key list
                        // simply skips the block.
                        IEnumerable<string> billEntryid = from p in listData
                                                          where !string.IsNullOrWhiteSpace(p.EntryPrimaryKeyValue)
                                                          select p.EntryPrimaryKeyValue;
                        if (!billEntryid.IsEmpty<string>())
                        {
                            IEnumerable<string> mapFields = ReserveLinkServiceHelper.GetBillMapFieldByFormId(base.Context, "PLN_FORECAST", true, "");
                            QueryBuilderParemeter queryParaSale = new QueryBuilderParemeter
                            {
                                FormId = "PLN_FORECAST",
                                SelectItems = SelectorItemInfo.CreateItems(mapFields.ToArray<string>())
                            };
                            ExtJoinTableDescription joinTableSale = new ExtJoinTableDescription
                            {
                                TableName = "table(fn_StrSplit(@spPKValue,',',1))",
                                TableNameAs = "sp",
                                FieldName = "FId",
                                ScourceKey = "FEntity_FEntryId"
                            };
                            queryParaSale.ExtJoinTables.Add(joinTableSale);
                            queryParaSale.SqlParams.Add(new SqlParam("@spPKValue", KDDbType.udt_inttable, billEntryid.Distinct<string>().ToArray<string>()));
                            DynamicObjectCollection saleOrderColl = QueryServiceHelper.GetDynamicObjectCollection(this.View.Context, queryParaSale, null);
                            rowIndex = this.Model.GetEntryRowCount("FOrecastOrderEntity");
                            entryRowCount = rowIndex >= 1 ? rowIndex - 1 : -1;
                            foreach (DynamicObject objSale in saleOrderColl)
                            {
                                entryRowCount++;
                                this.Model.CreateNewEntryRow("FOrecastOrderEntity");
                                this.Model.SetValue("FOreBillNo", objSale.GetDynamicObjectItemValue<string>("RelationBillNo", ""), entryRowCount);
                                this.Model.SetValue("FOreEntrySeqNo", objSale.GetDynamicObjectItemValue<int>("RelationEntrySeq", 0), entryRowCount);
                                // As in the sales branch, a missing DemandDate becomes
                                // DateTime.Now.
                                this.Model.SetValue("FOreDemandDate", objSale.GetDynamicObjectItemValue<DateTime>("DemandDate", DateTime.Now), entryRowCount);
                                this.Model.SetValue("FOreMaterialId", objSale.GetDynamicObjectItemValue<long>("MaterialId_Id", 0L), entryRowCount);
                                this.Model.SetValue("FOreUnitId", objSale.GetDynamicObjectItemValue<long>("UnitId_Id", 0L), entryRowCount);
                                this.Model.SetValue("FOreQty", objSale.GetDynamicObjectItemValue<decimal>("Qty", 0m), entryRowCount);
                                this.Model.SetValue("FOreBomId", objSale.GetDynamicObjectItemValue<long>("BomId_Id", 0L), entryRowCount);
                                this.Model.SetValue("FOreInterId", objSale.GetDynamicObjectItemValue<long>("RelationInterId", 0L), entryRowCount);
                                this.Model.SetValue("FOreEntryId", objSale.GetDynamicObjectItemValue<long>("RelationEntryId", 0L), entryRowCount);
                                // The forecast row's organization is taken from the demand
                                // organization.
                                this.Model.SetValue("FForeCastOrgId", objSale.GetDynamicObjectItemValue<long>("DemandOrgId_Id", 0L), entryRowCount);
                            }
                        }
                        break;
                    }
            }
        }
    }
}

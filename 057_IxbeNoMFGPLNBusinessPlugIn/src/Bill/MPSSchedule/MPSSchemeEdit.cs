/*
 * Runs the main-plan scheme bill form and keeps four entries in step: org rows pairing a demand
 * org with a supply org, demand bill types, supply bill types, and stock orgs. On new data, both
 * bill-type entries are rebuilt from scratch. After loading a document whose status is not C or B,
 * and after unaudit or cancel-assign, it only appends missing bill types and reconciles stocks,
 * then clears the dirty flag. The org rows drive the stock entry: supply-org changes, row deletes
 * and reloads add stocks flagged AllowMrpPlan under the supply orgs and drop stocks whose supply
 * org no longer appears in any row.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using Kingdee.BOS.Core.Bill.PlugIn;
using Kingdee.BOS.Core.Bill.PlugIn.Args;
using Kingdee.BOS.Core.List.PlugIn.Args;
using Kingdee.BOS.Core.Metadata;
using Kingdee.BOS.Core.SqlBuilder;
using Kingdee.BOS.Orm.DataEntity;
using Kingdee.BOS.Util;
using Kingdee.BOS.Core.DynamicForm.PlugIn.Args;
using Kingdee.BOS.Core.Metadata.EntityElement;
using Kingdee.BOS;
using IxbeNo.Core.MFG;
using IxbeNo.Core.MFG.EntityHelper;
using Kingdee.BOS.ServiceHelper;
using IxbeNo.MFG.ServiceHelper;
using IxbeNo.MFG.BusinessCommon.BillPlugIn;
using IxbeNo.MFG.ServiceHelper.PLN;
using Kingdee.BOS.Core.List;

namespace IxbeNo.MFG.PLN.Business.PlugIn.Bill.MPSSchedule
{
	/// <summary>
	/// The plug-in holds no state of its own beyond the four entry keys. All data lives in
	/// this.Model, where MPSSCHEMEORGS and MPSSCHEMESTOCK are read as the org-row and stock-row
	/// collections.
	/// </summary>
	[Description("主计划方案-表单")]
	public class MPSSchemeEdit : AbstractMFGBillPlugIn
	{
		// 计划组织分录
        string OrgEntityKey = "FPlanAreaEntity";
        /// 需求分录
        string DemandEntityKey = "FDemandEntity";
        /// 供给分录
        string SupplyEntityKey = "FSupplyEntity";
        /// 库存组织分录
        string StockEntityKey = "FStockEntity";
        /// <summary>
        /// 初始化
        /// </summary>
        /// <param name="e"></param>
		public override void OnInitialize(InitializeEventArgs e)
		{
        }
        /// <summary>
        /// 新增数据时
        /// </summary>
        /// <param name="e"></param>
        public override void AfterCreateNewData(EventArgs e)
        {
            // In standard edition, or when multi-org is off, the org entry is reset to one row
            // that pairs the current organization with itself. Its planning-enabled stocks are
            // then added ticked, because AppendStockBySupplyOrg passes append false.
            if (this.Context.ProductEdition == ServerProductEdition.Std || !this.Context.IsMultiOrg)
            {
                this.Model.DeleteEntryData("FPlanAreaEntity");
                this.Model.CreateNewEntryRow("FPlanAreaEntity");
                this.Model.SetValue("FDemandOrgId", this.Context.CurrentOrganizationInfo.ID, 0);
                this.Model.SetValue("FSupplyOrgId", this.Context.CurrentOrganizationInfo.ID, 0);
                this.AppendStockBySupplyOrg(this.Context.CurrentOrganizationInfo.ID);
            }
            // Both bill-type entries are cleared and rebuilt here, with every row marked selected.
            // The reload path appends instead.
            this.LoadDemandEntrys();
            this.LoadSupplyEntrys();
        }
        /// <summary>
        /// 数据加载完成后
        /// </summary>
        /// <param name="e"></param>
        public override void AfterLoadData(EventArgs e)
        {
            // Documents with status C or B are shown as stored. Any other status gets missing bill
            // types and stock rows merged in every time it loads.
            if (this.Model.DataObject.GetDynamicValue<string>("DocumentStatus", null) != "C" && this.Model.DataObject.GetDynamicValue<string>("DocumentStatus", null) != "B")
            {
                // Appending instead of reloading keeps the user's existing rows and their
                // selection flags, and adds only bill types not yet present.
                this.AppendDemandEntrys();
                this.AppendSupplyEntrys();
                this.LoadStockEntrysBySupplyOrgs();
                // 重新加载后回到原始状态
                this.Model.DataChanged = false;
            }
        }
        /// <summary>
        /// 数据绑定后
        /// </summary>
        /// <param name="e"></param>
        public override void AfterBindData(EventArgs e)
        {
        }
        /// <summary>
        /// 编号值修改之前
        /// </summary>
        /// <param name="e"></param>
        public override void BeforeSetItemValueByNumber(BeforeSetItemValueByNumberArgs e)
        {
            switch (e.BaseDataField.Key.ToUpperInvariant())
            {
                case "":
                    break;
            }
        }
        /// <summary>
        /// Before click the F7 in billform, permit to modifiy basedata plugin filter
        /// </summary>
        /// <param name="e">BeforeF7SelectEventArgs</param>
        public override void BeforeF7Select(BeforeF7SelectEventArgs e)
        {
            // Only the supply-org lookup is narrowed; the demand-org lookup passes through
            // unchanged.
            var fieldKey = e.FieldKey.ToUpperInvariant();
            switch (fieldKey)
            {
                case "FDEMANDORGID":
                    break;
                case "FSUPPLYORGID":
                    // 根据需求组织规则和组织关系，计算可选择的计划组织
                    var oldValue = this.Model.GetValue("FDemandOrgId", e.Row).ConvertTo<DynamicObject>(null);
                    var availabelOrgIds = new List<long>();
                    if (oldValue != null)
                    {
                        var demandOrgId = oldValue.GetDynamicValue<long>("Id", 0);
                        var boms = this.GetOrgsByOrgFunction(oldValue);
                        var selectedRows = this.Model.DataObject.GetDynamicValue<DynamicObjectCollection>("MPSSCHEMEORGS", null);
                        // Example: for demand org 5 with candidates [5, 7, 9], a row already
                        // pairing 5 with 7 gives selectedOrgIds [7], so the lookup offers 5 and 9.
                        // The current row's own supply org is counted too, so its present value is
                        // left out of its own lookup.
                        var selectedOrgIds = selectedRows.Where(x => x.GetDynamicValue<long>("DemandOrgId_Id", 0) == demandOrgId).Select(x => x.GetDynamicValue<long>("SupplyOrgId_Id", 0)).ToList();
                        if (!ListUtils.IsEmpty(selectedOrgIds))
                        {
                            boms = boms.Except(selectedOrgIds).ToList();
                        }
                        availabelOrgIds.AddRange(boms);
                    }
                    if (ListUtils.IsEmpty(availabelOrgIds))
                    {
                        // If the row has no demand org, or every candidate is already paired, the
                        // condition 1=0 makes the lookup list empty.
                        e.ListFilterParameter.Filter = this.SqlAppendAnd(e.ListFilterParameter.Filter, "1=0");
                    }
                    else
                    {
                        // The ids are longs joined into the IN clause, for example FOrgId IN(5,9),
                        // which is ANDed onto any filter already set.
                        e.ListFilterParameter.Filter = this.SqlAppendAnd(e.ListFilterParameter.Filter, $"FOrgId IN({string.Join(",", availabelOrgIds)})");
                    }
                    break;
            }
        }
        /// <summary>
        /// 在已选择值后。
        /// </summary>
        /// <param name="e">AfterF7SelectEventArgs</param>
        /// <remarks>
        /// 1. F7反填操作应在此处处理；2.主业务组织F7过滤应在此处处理。
        /// </remarks>
        public override void AfterF7Select(AfterF7SelectEventArgs e)
        {
            switch (e.FieldKey.ToUpperInvariant())
            {
                case "FDEMANDORGID":
                    // 获取选中的组织
                    e.Cancel = true;
                    var demandOrgIds = e.SelectRows.Select(c => c.PrimaryKeyValue).ToList();
                    // 第一个
                    var firstOrgId = demandOrgIds.FirstOrDefault();
                    this.Model.SetValue("FDemandOrgId", firstOrgId, e.Row);
                    for (int i = 1; i < demandOrgIds.Count; i++)
                    {
                        // A last row with no demand org is reused instead of adding another row,
                        // so a blank row left behind by the FDEMANDORGID handler is filled first.
                        if (this.Model.GetValue("FDemandOrgId", this.Model.GetEntryRowCount(OrgEntityKey) - 1) != null)
                        {
                            this.Model.CreateNewEntryRow(OrgEntityKey);
                        }
                        this.Model.SetValue("FDemandOrgId", demandOrgIds[i], this.Model.GetEntryRowCount(OrgEntityKey) - 1);
                    }
                    break;
            }
        }
        /// <summary>
        /// 字段值更新前触发事件
        /// </summary>
        /// <param name="e">BeforeUpdateValueEventArgs</param>
        public override void BeforeUpdateValue(BeforeUpdateValueEventArgs e)
        {
            switch (e.Key.ToUpperInvariant())
            {
                case "":
                    break;
            }
        }
        /// <summary>
        /// 数据更改时
        /// </summary>
        /// <param name="e"></param>
        public override void DataChanged(DataChangedEventArgs e)
        {
            var key = e.Field.Key.ToUpperInvariant();
            switch (key)
            {
                case "":
                    break;
                case "FDEMANDORGID":
                    // 供给组织为空时，在需求组织对应的计划组织体加行，自动带上可选的计划组织
                    var demandOrgId = this.Model.GetValue("FDemandOrgId", e.Row).ConvertTo<DynamicObject>(null);
                    var supplyOrgId = this.Model.GetValue("FSupplyOrgId", e.Row).ConvertTo<DynamicObject>(null);
                    // Auto-fill runs only when the row has a demand org but no supply org yet, so
                    // a row whose supply org is already chosen is never expanded.
                    if (demandOrgId != null && supplyOrgId == null)
                    {
                        var orgId = demandOrgId.GetDynamicValue<long>("Id", 0);
                        var boms = this.GetOrgsByOrgFunction(demandOrgId);
                        var selectedRows = this.Model.DataObject.GetDynamicValue<DynamicObjectCollection>("MPSSCHEMEORGS", null);
                        // Pairs are keyed as "demand,supply" strings, so a supply org already
                        // paired with this demand org in any row is skipped. At this point the
                        // current row reads as "demand,0".
                        var selectedOrgIds = selectedRows.Select(x => $"{x.GetDynamicValue<long>("DemandOrgId_Id", 0)},{x.GetDynamicValue<long>("SupplyOrgId_Id", 0)}").ToList();
                        if (ListUtils.IsEmpty(boms))
                        {
                            return;
                        }
                        // Example: demand org 5 is on row 0, candidates are [5, 7, 9], and another
                        // row pairs 5 with 7. Org 5 fills row 0's supply and 7 is skipped. Org 9
                        // goes to new row 1 with demand 5 copied in, and a blank row 2 is left at
                        // the end.
                        var index = e.Row;
                        foreach (var bom in boms)
                        {
                            if (!selectedOrgIds.Contains($"{orgId},{bom}"))
                            {
                                // Supply is written before demand on each new row, so if this case
                                // runs again for that row it finds supply filled and adds nothing.
                                this.Model.SetValue("FSupplyOrgId", bom, index);
                                if (index > e.Row)
                                {
                                    this.Model.SetValue("FDemandOrgId", orgId, index);
                                }
                                // A blank row is always added after each filled row, so one blank
                                // row trails the entry when the loop ends. The next pass fills
                                // that row at the last row index.
                                this.Model.CreateNewEntryRow(OrgEntityKey);
                                index = this.Model.GetEntryRowCount(OrgEntityKey) - 1;
                            }
                        }
                    }
                    break;
                case "FSUPPLYORGID":
                    // 计划组织变化后，库存组织需要相应变化
                    // 1.计划组织分录
                    var orgEntrys = this.Model.DataObject.GetDynamicValue<DynamicObjectCollection>("MPSSCHEMEORGS", null);
                    // 2.当前的计划组织分录上存在的计划组织
                    var orgIds = new List<long>();
                    // The collection is read after the change, so it already holds the new value
                    // and no longer holds this row's old one. Blank rows contribute 0.
                    orgIds = orgEntrys.Select(x => x.GetDynamicValue<long>("SupplyOrgId_Id", 0)).Distinct().ToList();
                    // 3.如当前计划组织不作为计划组织，删除当前计划组织的供给组织下的库存组织
                    var oldOrgId = 0L;
                    // The old and new values may arrive as a base-data object or as a bare id, so
                    // both forms are reduced to a long id with 0 as the fallback.
                    if (e.OldValue is DynamicObject)
                    {
                        oldOrgId = (e.OldValue as DynamicObject).GetDynamicValue<long>("Id", 0);
                    }
                    else
                    {
                        oldOrgId = e.OldValue.ConvertTo<long>(0);
                    }
                    // Stocks of the old supply org are dropped only if no other row still uses
                    // that org. Example: with supply orgs 7 and 7, changing the second row to 9
                    // keeps 7's stocks and appends 9's.
                    if (!orgIds.Contains(oldOrgId))
                    {
                        this.RemoveStocksBySupplyOrgs(oldOrgId);
                    }
                    // 4.追加当前计划组织下有权限并允许MRP运算的库存组织
                    var newOrgId = 0L;
                    if (e.NewValue is DynamicObject)
                    {
                        newOrgId = (e.NewValue as DynamicObject).GetDynamicValue<long>("Id", 0);
                    }
                    else
                    {
                        newOrgId = e.NewValue.ConvertTo<long>(0);
                    }
                    // Clearing the field yields 0, which appends nothing.
                    if (newOrgId > 0)
                    {
                        this.AppendStockBySupplyOrg(newOrgId);
                    }
                    break;
            }
        }
        /// <summary>
        /// 根据选择的需求组织获取可选择的计划组织
        /// </summary>
        /// <param name="demandOrgId"></param>
        /// <returns></returns>
        private List<long> GetOrgsByOrgFunction(DynamicObject demandOrgId)
        {
            var orgId = demandOrgId.GetDynamicValue<long>("Id", 0);
            // GetOrgsByOrgFunction feeds both the supply-org lookup filter and the auto-fill in
            // DataChanged, so both offer the same candidate set.
            var boms = PLNCommonServiceHelper.GetOrgByPlanRelation(this.Context, orgId, true);
            var result = new List<long>();
            // The demand org itself becomes a candidate only when its OrgFunctions text contains
            // 102 or 104. This is a substring test on the stored text.
            if (demandOrgId.GetDynamicValue<string>("OrgFunctions", null).Contains("102") || demandOrgId.GetDynamicValue<string>("OrgFunctions", null).Contains("104"))
            {
                result.Add(orgId);
            }
            if (!ListUtils.IsEmpty(boms))
            {
                result.AddRange(boms);
            }
            // Distinct keeps first occurrences. If the demand org is both added here and returned
            // by the plan relation, it appears once, ahead of the related orgs.
            result = result.Distinct().ToList();
            return result;
        }
        /// <summary>
        /// 行删除后
        /// </summary>
        /// <param name="e"></param>
        public override void AfterDeleteRow(AfterDeleteRowEventArgs e)
        {
            if (StringUtils.EqualsIgnoreCase(e.EntityKey, this.OrgEntityKey))
            {
                // 清理行上计划组织的库存组织
                var supplyOrgId = e.DataEntity.GetDynamicValue<long>("SupplyOrgId_Id", 0);
                var orgs = this.Model.DataObject.GetDynamicValue<DynamicObjectCollection>("MPSSCHEMEORGS", null);
                var orgIds = new List<long>();
                orgIds = orgs.Select(x => x.GetDynamicValue<long>("SupplyOrgId_Id", 0)).Distinct().ToList();
                // Stocks are removed only when no remaining row still uses that supply org.
                if (!orgIds.Contains(supplyOrgId))
                {
                    this.RemoveStocksBySupplyOrgs(supplyOrgId);
                }
            }
        }
        /// <summary>
        /// 表单操作执行之前触发事件
        /// </summary>
        /// <param name="e"></param>
        public override void BeforeDoOperation(BeforeDoOperationEventArgs e)
        {
            switch (e.Operation.FormOperation.Operation.ToUpperInvariant())
            {
                case "":
                    break;
            }
        }
        /// <summary>
        /// 表单操作执行之后触发事件
        /// </summary>
        /// <param name="e"></param>
        public override void AfterDoOperation(AfterDoOperationEventArgs e)
        {
            switch (e.Operation.Operation.ToUpperInvariant())
            {
                case "UNAUDIT":
                case "CANCELASSIGN":
                    // This runs the same refresh as AfterLoadData, so after these two operations
                    // the document picks up bill types and stocks it does not yet list.
                    this.AppendDemandEntrys();
                    this.AppendSupplyEntrys();
                    this.LoadStockEntrysBySupplyOrgs();
                    // 重新加载后回到原始状态
                    this.Model.DataChanged = false;
                    break;
            }
        }
        /// <summary>
        /// 查询测试数据。
        /// </summary>
        /// <returns>DynamicObjectCollection.</returns>
        public DynamicObjectCollection GetQueryDatas()
        {
            QueryBuilderParemeter parameters = new QueryBuilderParemeter
            {
                FormId = "",
                FilterClauseWihtKey = "",
                SelectItems = SelectorItemInfo.CreateItems(new[] { "", "", "" }),
            };
            // 调通用查询接口执行查询。
            return QueryServiceHelper.GetDynamicObjectCollection(this.Context, parameters);
        }
        /// <summary>
        /// 加载需求实体
        /// </summary>
        private void LoadDemandEntrys()
        {
            // The demand entry draws its bill types from sales orders and forecasts only.
            var fromIds = new List<string>
            {
                "SAL_SaleOrder",
                "PLN_FORECAST"
            };
            // 初始时清空需求实体
            this.Model.DeleteEntryData(this.DemandEntityKey);
            // 加载启用且已审核的需求单据
            var prm = new QueryBuilderParemeter
            {
                FormId = "BOS_BillType",
                SelectItems = SelectorItemInfo.CreateItems(new[] { "FBILLTYPEID", "FBillFormID" }),
                FilterClauseWihtKey = $" FBillFormID IN('{string.Join("','", fromIds)}') And FDocumentStatus='C' And FForbidStatus='A'",
            };
            var dynamicObject = QueryServiceHelper.GetDynamicObjectCollection(this.Context, prm);
            if (!ListUtils.IsEmpty(dynamicObject))
            {
                var index = 0;
                foreach (var item in dynamicObject)
                {
                    // The entry was just cleared, so the running index always matches the row that
                    // CreateNewEntryRow adds at the end.
                    this.Model.CreateNewEntryRow(this.DemandEntityKey);
                    this.Model.SetValue("FDBillTypeId", item.GetDynamicValue<string>("FBILLTYPEID", null), index);
                    this.Model.SetValue("FDFormId", item.GetDynamicValue<string>("FBillFormID", null), index);
                    this.Model.SetValue("FDIsSelect", true, index);
                    index++;
                }
            }
        }
        /// <summary>
        /// 增补需求实体
        /// </summary>
        private void AppendDemandEntrys()
        {
            var fromIds = new List<string>
            {
                "SAL_SaleOrder",
                "PLN_FORECAST"
            };
            // 加载启用且已审核的需求单据
            var prm = new QueryBuilderParemeter
            {
                FormId = "BOS_BillType",
                SelectItems = SelectorItemInfo.CreateItems(new[] { "FBILLTYPEID", "FBillFormID" }),
                FilterClauseWihtKey = $" FBillFormID IN('{string.Join("','", fromIds)}') And FDocumentStatus='C' And FForbidStatus='A'",
            };
            var dynamicObject = QueryServiceHelper.GetDynamicObjectCollection(this.Context, prm);
            if (!ListUtils.IsEmpty(dynamicObject))
            {
                // 当前的需求单据集合
                var entity = this.View.BusinessInfo.GetEntity(this.DemandEntityKey);

                var entrys = this.Model.GetEntityDataObject(entity);
                // Existing bill type ids are read from BillTypeId_Id on the current rows, and they
                // decide which query results are skipped.
                var billTypeIds = new HashSet<string>(entrys.Select(x => x.GetDynamicValue<string>("BillTypeId_Id", null)));
                // Writing starts at the old row count, which is the index of the first appended
                // row. Rows added here do not set FDIsSelect, unlike LoadDemandEntrys.
                var index = this.Model.GetEntryRowCount(this.DemandEntityKey);
                foreach (var item in dynamicObject)
                {
                    // 已经存在的单据类型过滤掉
                    if (!billTypeIds.Contains(item.GetDynamicValue<string>("FBILLTYPEID", null)))
                    {
                        this.Model.CreateNewEntryRow(this.DemandEntityKey);
                        this.Model.SetValue("FDBillTypeId", item.GetDynamicValue<string>("FBILLTYPEID", null), index);
                        this.Model.SetValue("FDFormId", item.GetDynamicValue<string>("FBillFormID", null), index);
                        index++;
                    }
                }
            }
        }
        /// <summary>
        /// 加载供给实体
        /// </summary>
        private void LoadSupplyEntrys()
        {
            var fromIds = new List<string>{
                "PRD_MO",
                "SUB_SUBREQORDER",
                "PLN_PLANORDER",
                "PUR_PurchaseOrder",
                "PLN_REQUIREMENTORDER",
            };
            // 初始时清空供给实体
            this.Model.DeleteEntryData(this.SupplyEntityKey);
            // 加载启用且已审核的供给单据
            var prm = new QueryBuilderParemeter
            {
                FormId = "BOS_BillType",
                SelectItems = SelectorItemInfo.CreateItems(new[] { "FBILLTYPEID", "FBillFormID" }),
                FilterClauseWihtKey = $" FBillFormID IN('{string.Join("','", fromIds)}') And FDocumentStatus='C' And FForbidStatus='A'",
            };
            var dynamicObject = QueryServiceHelper.GetDynamicObjectCollection(this.Context, prm);
            if (!ListUtils.IsEmpty(dynamicObject))
            {
                // 考虑需要推荐计划订单的情况
                var mpsBillType = this.GetMPSBillType();
                var index = 0;
                foreach (var item in dynamicObject)
                {
                    // 过滤掉主计划类型的计划订单（有值则销售订单推荐生成主计划；否则推荐生成计划订单）
                    if (!StringUtils.EqualsIgnoreCase(item.GetDynamicValue<string>("FBillFormID", null), "PLN_PLANORDER") || mpsBillType.Contains(item.GetDynamicValue<string>("FBILLTYPEID", null)))
                    {
                        this.Model.CreateNewEntryRow(this.SupplyEntityKey);
                        this.Model.SetValue("FSBillTypeId", item.GetDynamicValue<string>("FBILLTYPEID", null), index);
                        this.Model.SetValue("FSFormId", item.GetDynamicValue<string>("FBillFormID", null), index);
                        // Each row's priority comes from its form id through GetSupplyPriority.
                        this.Model.SetValue("FSPriority", GetSupplyPriority(item.GetDynamicValue<string>("FBillFormID", null)), index);
                        this.Model.SetValue("FSIsSelect", true, index);
                        index++;
                    }
                }
            }
        }
        /// <summary>
        /// 增补供给实体
        /// </summary>
        private void AppendSupplyEntrys()
        {
            var fromIds = new List<string>{
                "PRD_MO",
                "SUB_SUBREQORDER",
                "PLN_PLANORDER",
                "PUR_PurchaseOrder",
                "PLN_REQUIREMENTORDER",
            };
            // 加载启用且已审核的供给单据
            var prm = new QueryBuilderParemeter
            {
                FormId = "BOS_BillType",
                SelectItems = SelectorItemInfo.CreateItems(new[] { "FBILLTYPEID", "FBillFormID" }),
                FilterClauseWihtKey = $" FBillFormID IN('{string.Join("','", fromIds)}') And FDocumentStatus='C' And FForbidStatus='A'",
            };
            var dynamicObject = QueryServiceHelper.GetDynamicObjectCollection(this.Context, prm);
            if (!ListUtils.IsEmpty(dynamicObject))
            {
                // 考虑需要推荐计划订单的情况
                var mpsBillType = this.GetMPSBillType();
                // 当前的供给单据集合
                var entity = this.View.BusinessInfo.GetEntity(this.SupplyEntityKey);
                var entrys = this.Model.GetEntityDataObject(entity);
                var billTypeIds = new HashSet<string>(entrys.Select(x => x.GetDynamicValue<string>("BillTypeId_Id", null)));
                // As in AppendDemandEntrys, writing starts at the current row count and FSIsSelect
                // is left unset on appended rows.
                var index = this.Model.GetEntryRowCount(this.SupplyEntityKey);
                foreach (var item in dynamicObject)
                {
                    // 已经存在的单据类型过滤掉
                    if (!billTypeIds.Contains(item.GetDynamicValue<string>("FBILLTYPEID", null)))
                    {
                        // 过滤掉主计划类型的计划订单（有值则销售订单推荐生成主计划；否则推荐生成计划订单）
                        if (!StringUtils.EqualsIgnoreCase(item.GetDynamicValue<string>("FBillFormID", null), "PLN_PLANORDER") || mpsBillType.Contains(item.GetDynamicValue<string>("FBILLTYPEID", null)))
                        {
                            this.Model.CreateNewEntryRow(this.SupplyEntityKey);
                            this.Model.SetValue("FSBillTypeId", item.GetDynamicValue<string>("FBILLTYPEID", null), index);
                            this.Model.SetValue("FSFormId", item.GetDynamicValue<string>("FBillFormID", null), index);
                            this.Model.SetValue("FSPriority", GetSupplyPriority(item.GetDynamicValue<string>("FBillFormID", null)), index);
                            index++;
                        }
                    }
                }
            }
        }
        /// <summary>
        /// 设置优先级
        /// </summary>
        /// <param name="formId"></param>
        /// <returns></returns>
        private int GetSupplyPriority(string formId)
        {
            // The fixed values rise in this order: PRD_MO 10, SUB_SUBREQORDER 20,
            // PUR_PurchaseOrder 30, PLN_PLANORDER 40, PLN_REQUIREMENTORDER 50. The switch is
            // case-sensitive, so any other text, including a differently cased id, gets 99.
            switch (formId)
            {
                case "PRD_MO":
                    return 10;
                case "SUB_SUBREQORDER":
                    return 20;
                case "PUR_PurchaseOrder":
                    return 30;
                case "PLN_PLANORDER":
                    return 40;
                case "PLN_REQUIREMENTORDER":
                    return 50;
                default:
                    return 99;
            }
        }
        /// <summary>
        /// 获取可以作为主计划计划订单的单据类型
        /// </summary>
        /// <returns>返回单据类型ID</returns>
        private List<string> GetMPSBillType()
        {
            var prm = new QueryBuilderParemeter
            {
                FormId = "BOS_BillType",
                SelectItems = SelectorItemInfo.CreateItems("FBILLTYPEID"),
                FilterClauseWihtKey = $"FBILLFORMID='{"PLN_PLANORDER"}'",
            };
            var ds = QueryServiceHelper.GetDynamicObjectCollection(this.Context, prm);
            var mpsBillType = new List<string>();
            // 获取计划订单的单据类型
            foreach (var item in ds)
            {
                var billTypeId = item.GetDynamicObjectItemValue<string>("FBILLTYPEID");
                var planStrategy = BusinessDataServiceHelper.LoadBillTypePara(this.Context, "PLN_PlanOrderBillTypeParam", billTypeId, true);
                // A missing PlanStrategy converts to "1", so only bill types whose strategy is 0
                // are returned.
                if (StringUtils.EqualsIgnoreCase(planStrategy["PlanStrategy"].ConvertTo<string>("1"), "0"))
                {
                    mpsBillType.Add(billTypeId);
                }
            }
            return mpsBillType;
        }
        /// <summary>
        /// 加载库存组织分录
        /// </summary>
        private void LoadStockEntrysBySupplyOrgs()
        {
            var orgs = this.Model.DataObject.GetDynamicValue<DynamicObjectCollection>("MPSSCHEMEORGS", null);
            var orgIds = new List<long>();
            // 获取选择的计划组织
            if (!ListUtils.IsEmpty(orgs))
            {
                // Every distinct supply org on the org rows is used, and blank rows contribute 0.
                orgIds = orgs.Select(x => x.GetDynamicValue<long>("SupplyOrgId_Id", 0)).Distinct().ToList();
            }
            if (ListUtils.IsEmpty(orgIds))
            {
                this.Model.DeleteEntryData(this.StockEntityKey);
                return; // 无计划组织，清除库存组织并退出
            }
            var stocks = MFGServiceHelper.GetStockInfo(this.Context, orgIds);
            if (stocks == null)
            {
                // A null result from the stock service is treated as no stocks.
                stocks = new List<DynamicObject>();
            }
            stocks = stocks.Where(x => x.GetDynamicValue<bool>("AllowMrpPlan", false)).ToList();     // 过滤不允许计划的库存组织
            // Grouping by Id keeps the first record when a stock is returned more than once, which
            // keeps the dictionary keys unique.
            var dicStocks = stocks.GroupBy(x => x.GetDynamicValue<long>("Id", 0)).ToDictionary(x => x.Key, v => v.First());
            // RemoveOutRangeStocks deletes rows whose stock fell out of range and removes the kept
            // stocks from dicStocks. Afterwards the dictionary holds only stocks that still lack a
            // row.
            this.RemoveOutRangeStocks(dicStocks);
            if (ListUtils.IsEmpty(dicStocks))
            {
                return; // 过滤掉请清除库存组织并退出
            }
            // On this reload path new stocks are appended with FIsUsedStock false, whereas
            // AppendStockBySupplyOrg adds them ticked.
            this.AppendStocks(dicStocks, true);
        }
        /// <summary>
        /// 根据计划组织清除对应的库存组织
        /// </summary>
        /// <param name="orgId"></param>
        private void RemoveStocksBySupplyOrgs(long orgId)
        {
            var count = this.Model.GetEntryRowCount(this.StockEntityKey); // 获取当前库存组织分录行数
            // Walking backwards means a deletion never shifts rows still to be visited. Rows with
            // no stock are deleted along the way.
            for (var index = count - 1; index >= 0; index--)
            {
                var stock = this.Model.GetValue("FStockId", index) as DynamicObject;
                if (stock == null)
                {
                    // 库存组织为空，清除该行
                    this.Model.DeleteEntryRow(this.StockEntityKey, index);
                    continue;
                }
                // A row is matched by its stock's UseOrgId_Id against the given supply org.
                if (stock.GetDynamicValue<long>("UseOrgId_Id", 0) == orgId)
                {
                    this.Model.DeleteEntryRow(this.StockEntityKey, index);
                }
            }
        }
        /// <summary>
        /// 根据计划组织追加对应的库存组织
        /// </summary>
        /// <param name="orgId"></param>
        private void AppendStockBySupplyOrg(long orgId)
        {
            // Only the one supply org is queried, and the result is filtered and keyed the same
            // way as in LoadStockEntrysBySupplyOrgs.
            var stocks = MFGServiceHelper.GetStockInfo(this.Context, new List<long>() { orgId }); // 获取库存组织
            if (stocks == null)
            {
                stocks = new List<DynamicObject>();
            }
            stocks = stocks.Where(x => x.GetDynamicValue<bool>("AllowMrpPlan", false)).ToList();     // 过滤不允许计划的库存组织
            var dicStocks = stocks.GroupBy(x => x.GetDynamicValue<long>("Id", 0)).ToDictionary(x => x.Key, v => v.First());
            // 过滤掉已经存在的库存组织
            var stockEntrys = this.Model.DataObject.GetDynamicValue<DynamicObjectCollection>("MPSSCHEMESTOCK", null);
            if (!ListUtils.IsEmpty(stockEntrys))
            {
                // Stocks already in the entry are taken out of the dictionary, whatever supply org
                // brought them in, so no stock gets a second row.
                var exists = stockEntrys.Select(x => x.GetDynamicValue<long>("StockId_Id", 0)).ToList();
                exists.ForEach(x =>
                {
                    dicStocks.Remove(x);
                });
            }
            if (!ListUtils.IsEmpty(dicStocks))
            {
                this.AppendStocks(dicStocks, false);
            }
        }
        /// <summary>
        /// 追加库存分录
        /// </summary>
        /// <param name="dicStocks"></param>
        private void AppendStocks(Dictionary<long, DynamicObject> dicStocks, bool append = false)
        {
            // New rows follow the current last row, and the index tracks the row each
            // CreateNewEntryRow adds.
            var index = this.Model.GetEntryRowCount(this.StockEntityKey);
            foreach (var stock in dicStocks.Values)
            {
                var orgId = stock.GetDynamicObjectItemValue<long>("UseOrgId_Id");
                var stockId = stock.GetDynamicObjectItemValue<long>("Id");
                var stockProperty = stock["StockProperty"].ConvertTo<string>(null);
                this.Model.CreateNewEntryRow(this.StockEntityKey);
                this.Model.SetValue("FStockId", stockId, index);
                // With append true (the reload path) rows are added unticked; with append false (a
                // supply-org choice) they are added ticked.
                var isUsed = !append;
                this.Model.SetValue("FIsUsedStock", isUsed, index);
                index++;
            }
        }
        /// <summary>
        /// 清除非允许运算的库存组织
        /// </summary>
        /// <param name="dicStocks"></param>
        private void RemoveOutRangeStocks(Dictionary<long, DynamicObject> dicStocks)
        {
            var count = this.Model.GetEntryRowCount(StockEntityKey); // 获取当前库存组织分录行数
            if (count > 0)
            {
                // The walk goes backwards so that deletions leave the unvisited lower indices in
                // place.
                for (var index = count - 1; index >= 0; index--)
                {
                    var stock = this.Model.GetValue("FStockId", index) as DynamicObject;
                    if (stock == null)
                    {
                        // 库存组织为空，清除该行
                        this.Model.DeleteEntryRow(StockEntityKey, index);
                        continue;
                    }
                    // Example: with dictionary {11, 12} and rows [11, 13], row 13 is deleted, row
                    // 11 stays and 11 leaves the dictionary, so only 12 remains for the caller to
                    // append.
                    if (dicStocks.ContainsKey(stock.GetDynamicValue<long>("Id", 0)))
                    {
                        dicStocks.Remove(stock.GetDynamicValue<long>("Id", 0));
                    }
                    else
                    {
                        // 库存组织不在允许运算范围内，清除该行
                        this.Model.DeleteEntryRow(StockEntityKey, index);
                    }
                }
            }
        }
    }
}

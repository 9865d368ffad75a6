/*
 * Keeps the stock-scope and bill-type entries of a production matching-scheme bill in line with
 * what the platform currently returns, and trims the options of three status and priority
 * drop-downs. When a new bill is created, it sets both organisation fields to the current
 * organisation, rebuilds the stock scope from scratch and refills the bill-type entry. When a
 * saved bill is loaded, or after UnAudit or CancelAssign, it only appends stocks and bill types
 * that are not yet present, then clears the dirty flag. After binding, it replaces the items of
 * the FPriorityType, FStatus and FStatusS combos. The two bill-type routines share one query, and
 * the form ids for that query can come from the parameters of the SupplyBillType operation.
 */
using Kingdee.BOS;
using Kingdee.BOS.Core.Bill.PlugIn;
using Kingdee.BOS.Core.DynamicForm;
using Kingdee.BOS.Core.DynamicForm.PlugIn;
using Kingdee.BOS.Core.DynamicForm.PlugIn.Args;
using Kingdee.BOS.Core.DynamicForm.PlugIn.ControlModel;
using Kingdee.BOS.Core.Metadata;
using Kingdee.BOS.Core.Metadata.FieldElement;
using Kingdee.BOS.Core.Metadata.FormElement;
using Kingdee.BOS.Core.SqlBuilder;
using Kingdee.BOS.Orm;
using Kingdee.BOS.Orm.DataEntity;
using Kingdee.BOS.ServiceHelper;
using Kingdee.BOS.Util;
using IxbeNo.Core.MFG.EntityHelper;
using IxbeNo.MFG.ServiceHelper;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;

namespace IxbeNo.MFG.PRD.Business.PlugIn.Bill
{
    /// <summary>
    /// Form plug-in for the matching-scheme bill; it keeps no state of its own besides the entry
    /// key constant, so every handler reads and writes the view's model directly.
    /// </summary>
    [Description("生管齐套方案表单插件")]
    public class PMMatchSchemeEdit : AbstractBillPlugIn
    {
        /// <summary>
        /// Key of the bill-type entry that both BillTypeSupplyEntity and AppendBillTypeEntry fill.
        /// </summary>
        private const string BillTypeEntityKey = "FSupplyEntity";

        ///<summary>
        /// 初始化
        ///</summary>
        public override void OnInitialize(InitializeEventArgs e)
        {
            // Only defers to the base class; no initialisation of its own is done here.
            base.OnInitialize(e);
        }

        /// <summary>
        /// 创建新数据后事件
        /// </summary>
        /// <param name="e"></param>
        public override void AfterCreateNewData(EventArgs e)
        {
            // 创建时默认值
            SetDefaultOrgRegion();
            // 加载库存范围
            LoadStockSolution();
            // 初始化单据类型
            BillTypeSupplyEntity();
        }



        /// <summary>
        /// 设置组织供应域默认值
        /// </summary>
        private void SetDefaultOrgRegion()
        {
            // Both the production and the subcontract organisation default to the organisation the
            // user is logged into.
            this.Model.SetValue("FPrdOrgId", base.Context.CurrentOrganizationInfo.ID);
            this.Model.SetValue("FSubOrgId", base.Context.CurrentOrganizationInfo.ID);
        }

        /// <summary>
        /// 数据加载完事件
        /// </summary>
        /// <param name="e"></param>
        public override void AfterLoadData(EventArgs e)
        {
            // Bills with status B or C are left untouched, so a bill in either status shows
            // exactly the rows it was saved with; any other status gets the missing stocks and
            // bill types appended.
            if (this.Model.DataObject.GetDynamicValue<string>("DocumentStatus") != "C" && this.Model.DataObject.GetDynamicValue<string>("DocumentStatus") != "B")
            {
                // 追加库存
                this.AppendStockEntry();
                // 追加单据类型
                this.AppendBillTypeEntry();
                // 刷新完值后会更改过 DataChanged的状态，此处重置为未修改
                this.Model.DataChanged = false;
            }
        }

        /// <summary>
        /// 绑定数据前事件
        /// </summary>
        /// <param name="e"></param>
        public override void BeforeBindData(EventArgs e)
        {
            // Pass-through; combo items are set later in AfterBindData, once the controls exist.
            base.BeforeBindData(e);
        }
        /// <summary>
        /// 数据绑定完成事件
        /// </summary>
        /// <param name="e"></param>
        public override void AfterBindData(EventArgs e)
        {
            // 设置优先级下拉选项
            this.SetPriorityTypeCombo();
            // Production and subcontract status combos are trimmed the same way as the priority
            // combo.
            this.SetPRDStatus();
            this.SetSUBStatus();
        }

        /// <summary>
        /// 操作执行后事件
        /// </summary>
        /// <param name="e"></param>
        public override void AfterDoOperation(AfterDoOperationEventArgs e)
        {
            // Any operation other than the two below leaves the entries unchanged.
            switch (e.Operation.Operation)
            {
                // After an unaudit or cancel-assign the bill becomes editable again, so stocks or
                // bill types that appeared since it was saved are appended, just as AfterLoadData
                // does for editable bills.
                case "UnAudit":
                case "CancelAssign":
                    {
                        // 追加库存
                        this.AppendStockEntry();
                        // 追加单据类型
                        this.AppendBillTypeEntry();
                        // 刷新完值后会更改过 DataChanged的状态，此处重置为未修改
                        this.Model.DataChanged = false;
                    }
                    // Resetting DataChanged here keeps the appended rows from counting as unsaved
                    // user edits.
                    break;
            }
        }

        /// <summary>
        /// 设置优先级类型下拉选项
        /// </summary>
        private void SetPriorityTypeCombo()
        {
            #region

            // The editor control and the field metadata are both needed: the metadata supplies the
            // full enum list, and the control receives the reduced list.
            var fieldEdit = this.View.GetControl<ComboFieldEditor>("FPriorityType");
            var comboField = this.View.BusinessInfo.GetField("FPriorityType") as ComboField;
            // The enum items are wrapped as EnumItem objects built from clones, so sorting and
            // filtering work on the new list and the field's own Items collection is not touched.
            var items = comboField.EnumObject["Items"] as DynamicObjectCollection;
            // 根据排序序号
            var orderedItems = items.Select(item => new EnumItem(OrmUtils.Clone(item, false, true) as DynamicObject))
                        .OrderBy(x => x.Seq).ToList();
            // Value "1" is dropped, so the user cannot pick it from this combo; this only changes
            // the options shown and does not change a value already stored on the bill.
            orderedItems = orderedItems.Where(x => x.Value != "1").ToList();
            fieldEdit.SetComboItems(orderedItems);



            #endregion

        }

        /// <summary>
        /// 设置委外状态下拉选项
        /// </summary>
        private void SetSUBStatus()
        {
            #region

            // Same routine as SetPriorityTypeCombo, applied to the subcontract status field
            // FStatusS.
            var fieldEdit = this.View.GetControl<ComboFieldEditor>("FStatusS");
            var comboField = this.View.BusinessInfo.GetField("FStatusS") as ComboField;
            var items = comboField.EnumObject["Items"] as DynamicObjectCollection;
            // 根据排序序号
            var orderedItems = items.Select(item => new EnumItem(OrmUtils.Clone(item, false, true) as DynamicObject))
                        .OrderBy(x => x.Seq).ToList();
            // Values "1", "6" and "7" are removed; for example, an enum of 1 to 7 leaves 2, 3, 4
            // and 5, in Seq order.
            orderedItems = orderedItems.Where(x =>  x.Value != "1" && x.Value != "6" && x.Value != "7" ).ToList();
            fieldEdit.SetComboItems(orderedItems);



            #endregion

        }

        /// <summary>
        /// 设置生产状态下拉选项
        /// </summary>
        private void SetPRDStatus()
        {
            #region

            // Same routine again, applied to the production status field FStatus.
            var fieldEdit = this.View.GetControl<ComboFieldEditor>("FStatus");
            var comboField = this.View.BusinessInfo.GetField("FStatus") as ComboField;
            var items = comboField.EnumObject["Items"] as DynamicObjectCollection;
            // 根据排序序号
            var orderedItems = items.Select(item => new EnumItem(OrmUtils.Clone(item, false, true) as DynamicObject))
                        .OrderBy(x => x.Seq).ToList();
            // Excludes the same three values as SetSUBStatus, so both status combos offer matching
            // choices.
            orderedItems = orderedItems.Where(x => x.Value != "1" && x.Value != "6" && x.Value != "7").ToList();
            fieldEdit.SetComboItems(orderedItems);



            #endregion

        }

        /// <summary>
        /// F7点击前事件
        /// </summary>
        /// <param name="e"></param>
        public override void BeforeF7Select(BeforeF7SelectEventArgs e)
        {
            // No filter is added to F7 lookups; base behaviour only.
            base.BeforeF7Select(e);
        }


        /// <summary>
        /// 根据编码设置字段值之前事件
        /// </summary>
        /// <param name="e"></param>
        public override void BeforeSetItemValueByNumber(BeforeSetItemValueByNumberArgs e)
        {
            // No extra handling when a value is entered by code; base behaviour only.
            base.BeforeSetItemValueByNumber(e);
        }

        /// <summary>
        /// 工具条菜单点击事件
        /// </summary>
        /// <param name="e"></param>
        public override void EntryBarItemClick(Kingdee.BOS.Core.DynamicForm.PlugIn.Args.BarItemClickEventArgs e)
        {
            // The key is upper-cased before matching, so a toolbar item with key tbRefreshStock
            // also matches.
            switch (e.BarItemKey.ToUpperInvariant())
            {
                // The refresh button only appends new stocks; existing rows and their Selected
                // flags stay as they are.
                case "TBREFRESHSTOCK":
                    {
                        //追加库存
                        this.AppendStockEntry();
                    }
                    break;
            }
        }

        /// <summary>
        /// 加载库存范围
        /// </summary>
        private void LoadStockSolution()
        {
            // The list is built from the bill's use organisation but is not passed to the stock
            // query below.
            var useOrgIDs = new List<long>();
            var useOrgID = this.Model.DataObject.GetDynamicValue<long>("UseOrgId_Id");
            useOrgIDs.Add(useOrgID);

            // The same query as in AppendStockEntry, so both routines work from the same stock
            // list; if it returns nothing, the entry keeps its current rows.
            var stocks = MFGServiceHelper.GetStockInfosByBizOrgRel(this.Context, 0, 102, true);
            if (stocks == null || stocks.Count() <= 0) return;
            var entryKey = "FLKScopeEntity";
            var entity = this.View.BusinessInfo.GetEntity(entryKey);

            // Remembers each stock's Selected flag before the entry is cleared, so a rebuild does
            // not lose choices already made.
            var stockSelectDic = new Dictionary<long, bool>();
            DynamicObjectCollection coll = this.Model.GetEntityDataObject(entity);
            if (!ListUtils.IsEmpty(coll))
            {
                foreach (DynamicObject detailObj in coll)
                {
                    long stockId = detailObj.GetDynamicValue<long>("StockId_Id", 0);
                    bool isSelect = detailObj.GetDynamicValue<bool>("Selected", false);
                    // If a stock id occurs more than once, the flag of the last row wins.
                    stockSelectDic[stockId] = isSelect;
                }
            }
            // 清空当前所有库存数据
            this.Model.DeleteEntryData(entryKey);
            // Guards against the query returning the same stock id twice, which would otherwise
            // produce duplicate rows.
            var existingStockIds = new HashSet<long>();
            foreach (DynamicObject row in stocks)
            {
                long stockOrgId = row.GetDynamicObjectItemValue<long>("UseOrgId_Id", 0);
                long stockId = row.GetDynamicObjectItemValue<long>("Id", 0);

                // A stock is pre-selected only when AllowMrpPlan equals 1 and StockProperty is not
                // "2".
                var allowMrpPLan = row.GetDynamicObjectItemValue<long>("AllowMrpPlan", 0) == 1;
                var stockProperty =row[ "StockProperty"].ConvertTo<string>(null);
                if (!existingStockIds.Contains(stockId))
                {
                    int rowIndex = 0;
                    // 根据使用组织、库存，追加一行库存信息
                    this.Model.CreateNewEntryRow(entryKey);
                    // The row just created is located through the current-row index instead of
                    // being counted.
                    rowIndex = this.Model.GetEntryCurrentRowIndex(entryKey);
                    DynamicObject rowObj = this.Model.GetEntityDataObject(entity, rowIndex);

                    // Values are written straight into the row object, not through Model.SetValue,
                    // so only the id fields are filled at first.
                    rowObj["StockOrgId_Id"] = stockOrgId;
                    rowObj["StockId_Id"] = stockId;
                    var isSelect = allowMrpPLan && stockProperty != "2";
                    // A remembered flag overrides the default; for example, a stock with
                    // AllowMrpPlan 1 and property "1" would default to true, but stays false if it
                    // was unchecked before the rebuild.
                    isSelect = stockSelectDic.ContainsKey(stockId) ? stockSelectDic[stockId] : isSelect;
                    rowObj["Selected"] = isSelect;

                    existingStockIds.Add(stockId);
                }
            }
            var entryObj = this.Model.GetEntityDataObject(entity);
            // Loads the referenced stock and organisation objects for all rows, because direct id
            // assignment does not fill them.
            DBServiceHelper.LoadReferenceObject(this.Context, entryObj.ToArray(), entity.DynamicObjectType, false);
        }
        /// <summary>
        /// 添加仓库信息
        /// </summary>
        private void AppendStockEntry()
        {
            // Unlike LoadStockSolution this routine never deletes rows; it only adds stocks not
            // already in the entry.
            var stocks = MFGServiceHelper.GetStockInfosByBizOrgRel(this.Context, 0, 102, true);
            if (stocks == null || stocks.Count() <= 0) return;
            var entryKey = "FLKScopeEntity";
            var entity = this.View.BusinessInfo.GetEntity(entryKey);

            // 获取当前单据已有的仓库信息
            var currentStocks = new HashSet<long>();
            DynamicObjectCollection coll = this.Model.GetEntityDataObject(entity);
            if (!ListUtils.IsEmpty(coll))
            {
                foreach (DynamicObject detailObj in coll)
                {
                    long stockId = detailObj.GetDynamicValue<long>("StockId_Id", 0);
                    currentStocks.Add(stockId);
                }
            }

            // 需要新增的仓库信息
            var newStocks = stocks.Where(x => !currentStocks.Contains(x.GetDynamicValue<long>("Id"))).ToList();
            // Starts one before the next free index, because the loop increments before each
            // write; with 3 existing rows the first new stock goes to index 3.
            int rowIndex = this.Model.GetEntryRowCount(entryKey) - 1;
            foreach (DynamicObject row in newStocks)
            {
                long stockOrgId = row.GetDynamicObjectItemValue<long>("UseOrgId_Id", 0);
                long stockId = row.GetDynamicObjectItemValue<long>("Id", 0);
                // HashSet.Add returns false for an id already seen, which also skips a stock that
                // occurs twice in the query result.
                if (!currentStocks.Add(stockId))
                {
                    continue;
                }

                // New rows are assumed to be appended at the end, matching the running rowIndex.
                this.Model.CreateNewEntryRow(entryKey);
                rowIndex += 1;
                // SetValue is used here, so the model resolves the references itself; Selected is
                // not set for appended rows.
                this.Model.SetValue("FStockOrgId", stockOrgId, rowIndex);
                this.Model.SetValue("FStockId", stockId, rowIndex);
            }
        }
        /// <summary>
        /// 初始化整单发放单据类型
        /// </summary>
        private void BillTypeSupplyEntity()
        {
            // The form ids default to five built-in bills and are replaced by the keys of the
            // SupplyBillType operation's parameters when that operation defines any.
            var fOperation = this.View.GetFormOperation("SupplyBillType");
            var formIds = new List<string>() { "PRD_MO", "SUB_SUBREQORDER", "PUR_PurchaseOrder", "PUR_ReceiveBill" , "PLN_REQUIREMENTORDER" };
            if (fOperation != null)
            {
                var fopParas = GetMfgCommonOperationParas(fOperation.FormOperation);
                if (!ListUtils.IsEmpty(fopParas))
                {
                    // Only parameter keys are used as form ids; their values are ignored.
                    formIds = fopParas.Select(x => x.Key).ToList();
                }
            }
            // Unlike AppendBillTypeEntry, this clears the entry first, so a new bill always starts
            // with a full, fresh list.
            this.Model.DeleteEntryData(BillTypeEntityKey);
            QueryBuilderParemeter list = new QueryBuilderParemeter
            {
                FormId = "BOS_BillType",
                SelectItems = SelectorItemInfo.CreateItems("FBILLTYPEID", "FBillFormID"),
                FilterClauseWihtKey = $" FBillFormID IN('{string.Join("','", formIds.Select(x => x.Replace("'", "''")))}') And FDocumentStatus='C' And FForbidStatus='A'"
            };
            var _billTypentCols = QueryServiceHelper.GetDynamicObjectCollection(this.Context, list);
            if (!ListUtils.IsEmpty(_billTypentCols))
            {
                // Because the entry was just emptied, row indexes start at zero and match the
                // order of creation.
                int rowIndex = 0;
                // 根据类型填充单据类型
                foreach (var row in _billTypentCols)
                {

                    this.Model.CreateNewEntryRow(BillTypeEntityKey);
                    this.Model.SetValue("FBillTypeId", row.GetDynamicValue<string>("FBILLTYPEID"), rowIndex);
                    this.Model.SetValue("FBillFormId", row.GetDynamicValue<string>("FBillFormID"), rowIndex);
                    var isSelect = true;
                    // Bill types of PUR_Requisition are listed but left unchecked; this form id
                    // only shows up when the operation parameters name it.
                    if (StringUtils.EqualsIgnoreCase(row.GetDynamicValue<string>("FBillFormID"), "PUR_Requisition"))
                    {
                        isSelect = false;
                    }
                    this.Model.SetValue("FSelect", isSelect, rowIndex);
                    rowIndex++;
                }
            }
        }

        /// <summary>
        /// 加载单据类型
        /// </summary>
        private void AppendBillTypeEntry()
        {
            // Same form-id resolution and query as BillTypeSupplyEntity; keep both in step when
            // one changes.
            var fOperation = this.View.GetFormOperation("SupplyBillType");
            var formIds = new List<string>() { "PRD_MO", "SUB_SUBREQORDER", "PUR_PurchaseOrder", "PUR_ReceiveBill", "PLN_REQUIREMENTORDER" };
            if (fOperation != null)
            {
                var fopParas = GetMfgCommonOperationParas(fOperation.FormOperation);
                if (!ListUtils.IsEmpty(fopParas))
                {
                    formIds = fopParas.Select(x => x.Key).ToList();
                }
            }
            QueryBuilderParemeter list = new QueryBuilderParemeter
            {
                FormId = "BOS_BillType",
                SelectItems = SelectorItemInfo.CreateItems("FBILLTYPEID", "FBillFormID"),
                FilterClauseWihtKey = $" FBillFormID IN('{string.Join("','", formIds.Select(x => x.Replace("'", "''")))}') And FDocumentStatus='C' And FForbidStatus='A'"
            };
            var _billTypentCols = QueryServiceHelper.GetDynamicObjectCollection(this.Context, list);
            if (!ListUtils.IsEmpty(_billTypentCols))
            {
                var entity = this.View.BusinessInfo.GetEntity(BillTypeEntityKey);
                DynamicObjectCollection coll = this.Model.GetEntityDataObject(entity);
                // Existing rows are keyed by bill-type id, so a bill type already in the entry is
                // never added a second time.
                var currentTypenames = new HashSet<string>(coll.Select(x => x.GetDynamicValue<string>("BillTypeId_Id")));

                // Rows are appended after the current last index, for example index 4 when 4 rows
                // exist.
                int rowIndex = this.Model.GetEntryRowCount(BillTypeEntityKey);
                // 根据类型填充单据类型
                foreach (var row in _billTypentCols)
                {
                    if (!currentTypenames.Contains(row.GetDynamicValue<string>("FBILLTYPEID")))
                    {
                        this.Model.CreateNewEntryRow(BillTypeEntityKey);
                        // New rows do not set FSelect, unlike BillTypeSupplyEntity, so they keep
                        // the field's default.
                        this.Model.SetValue("FBillTypeId", row.GetDynamicValue<string>("FBILLTYPEID"), rowIndex);
                        this.Model.SetValue("FBillFormId", row.GetDynamicValue<string>("FBillFormID"), rowIndex);
                        rowIndex++;
                    }
                }
            }
        }

        /// <summary>
        /// Returns null when the operation has no parameter expression, and callers then keep their
        /// default form-id list.
        /// </summary>
        private List<KeyValuePair<string, string>> GetMfgCommonOperationParas(FormOperation operation)
        {
            if (ObjectUtils.IsNullOrEmptyOrWhiteSpace(operation.Parmeter.ExpressValue))
            {
                return null;
            }

            return this.GetParas(operation.Parmeter.ExpressValue);
        }

        private List<KeyValuePair<string, string>> GetParas(string paraString)
        {
            if (string.IsNullOrWhiteSpace(paraString))
            {
                return null;
            }
            List<KeyValuePair<string, string>> paraList = new List<KeyValuePair<string, string>>();
            // Parameters are separated by "!@;@" and each key and value by "#$(!". Empty entries
            // are dropped. A segment without the inner separator has no second part, so indexing
            // paraParts[1] throws.
            string[] array = paraString.Split(new string[]
                {
                    "!@;@"
                }, StringSplitOptions.RemoveEmptyEntries);
            if (array.Length > 0)
            {
                foreach (string text in array)
                {

                    string[] paraParts = text.Split(new string[]
                    {
                        "#$(!"
                    }, StringSplitOptions.None);
                    // Text after a second inner separator is dropped, because only parts 0 and 1
                    // are kept.
                    paraList.Add(new KeyValuePair<string, string>(paraParts[0], paraParts[1]));
                }
            }
            // A string made only of separators yields an empty list, not null, and callers treat
            // both as "no parameters".
            return paraList;
        }
    }
}

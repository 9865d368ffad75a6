/*
 * Client-side plug-in for a form that maps cost items to expense items and work activities, one
 * bill per application scope (FAPPLYFUNCTION) and applicable organization (FAPPLYORGID). When a
 * new bill opens, or the organization is changed, it queries for a bill with the same scope and
 * organization. If one is found the view is reloaded to edit it; otherwise it is reloaded as a
 * blank new bill, and for scope 0 one row is added per cost item. Every reload passes APPLYORGID
 * and ISRELOAD as custom parameters, which OnInitialize reads back, so the reloaded form restores
 * the organization without searching again. Lookups and by-number entry are filtered to hide items
 * already used by competing rows, and lookup picks for the multi-select fields are merged with the
 * row's existing values. BeforeSave collects every validation error for the current scope and
 * cancels the save if there are any.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Text;
using Kingdee.BOS;
using Kingdee.BOS.Business.PlugIn;
using Kingdee.BOS.Core.Bill.PlugIn;
using Kingdee.BOS.Core.Bill.PlugIn.Args;
using Kingdee.BOS.Core.DynamicForm;
using Kingdee.BOS.Core.DynamicForm.PlugIn.Args;
using Kingdee.BOS.Core.DynamicForm.PlugIn.ControlModel;
using Kingdee.BOS.Core.Metadata;
using Kingdee.BOS.Core.Metadata.EntityElement;
using Kingdee.BOS.Core.Report;
using Kingdee.BOS.Core.SqlBuilder;
using Kingdee.BOS.Orm.DataEntity;
using Kingdee.BOS.Resource;
using Kingdee.BOS.ServiceHelper;
using Kingdee.BOS.Util;
using IxbeNo.FIN.Core;
using IxbeNo.FIN.ServiceHelper;

namespace IxbeNo.FIN.HS.Business.PlugIn
{
    [Description("成本项目与要素费用对应关系表客户端插件")]
    public class CostItemExpItemRelEdit : AbstractBillPlugIn
    {
        /// <summary>
        /// Set by AfterF7Select for the two multi-select fields and consumed by
        /// AddMultiSelRangeValue, so only values coming from a lookup dialog are merged with the
        /// row's existing values; other updates replace them.
        /// </summary>
        private bool _isAfterF7Select = false;

        /// <summary>
        /// Organization id carried across a reload through the APPLYORGID custom parameter;
        /// SetDefApplyOrgId writes it back into FAPPLYORGID on the reloaded view.
        /// </summary>
        private long lastSelApplyOrgId = 0;

        /// <summary>
        /// True when the form was opened by ReloadBill; AfterCreateNewData then skips the existence
        /// check, which would otherwise reload the form yet again.
        /// </summary>
        private bool isReload = false;

        /// <summary>
        /// Raised only while SetDefApplyOrgId restores the organization after a reload, so
        /// BindEntryData, reached through DataChanged, ignores that change instead of querying and
        /// reloading once more.
        /// </summary>
        private bool isSetValueAfterReLoad = false;

        /// <summary>
        /// 适用范围，0：核算范围，1：收入及成本范围
        /// </summary>
        private int ApplyFunValue => Convert.ToInt32(this.Model.GetValue("FAPPLYFUNCTION"));

        /// <summary>
        /// 适用核算组织
        /// </summary>
        private long ApplyOrgId => this.View.Model.GetValue<long>("FAPPLYORGID", -1, 0);

        public override void OnInitialize(InitializeEventArgs e)
        {
            base.OnInitialize(e);
            Dictionary<string, object> customParams = e.Paramter.GetCustomParameters();
            // Both keys are written together by ReloadBill; if either is missing the open is
            // treated as a normal one, leaving lastSelApplyOrgId at 0 and isReload false.
            if (customParams != null && customParams.Count > 0 && customParams.ContainsKey("APPLYORGID") && customParams.ContainsKey("ISRELOAD"))
            {
                this.lastSelApplyOrgId = Convert.ToInt64(customParams["APPLYORGID"]);
                this.isReload = Convert.ToBoolean(customParams["ISRELOAD"]);
            }
        }

        /// <summary>
        /// 新建数据初始化完成后触发
        /// </summary>
        /// <param name="e"></param>
        public override void AfterCreateNewData(EventArgs e)
        {
            // A reloaded form was already directed to the right bill by the caller, so the check
            // is not repeated.
            if (this.isReload)
            {
                return;
            }

            long pkId = 0;
            // Organization 0 is what SetDefApplyOrgId gives a plain new bill; if a bill for the
            // current scope with organization 0 already exists, the view switches to editing it
            // instead of starting a duplicate.
            if (this.CheckExists(0, out pkId))
            {
                ReloadBill(pkId);
            }
        }

        /// <summary>
        /// 绑定数据包后触发
        /// </summary>
        /// <param name="e"></param>
        public override void AfterBindData(EventArgs e)
        {
            #region 在标准版隐藏适用组织
            // On the standard edition the organization selector is hidden through a named style
            // group. The combo is still filled before the default organization is set, so the
            // value set afterwards has a matching item.
            if (this.Context.IsStandardEdition())
            {
                this.View.StyleManager.SetVisible("FAPPLYORGID", "StandardEdition", false);
            }
            #endregion
            // 绑定核算组织
            this.BindAcctgOrgItem();

            // 设置默认适用组织
            SetDefApplyOrgId();
        }

        /// <summary>
        /// 选择基础资料后触发
        /// </summary>
        public override void AfterF7Select(AfterF7SelectEventArgs e)
        {
            base.AfterF7Select(e);
            // Any other lookup clears the flag, so a leftover true cannot make a later update of
            // these fields merge values.
            switch (e.FieldKey.ToUpperInvariant())
            {
                case "FEXPENSEITEMID":
                case "FWORKACTIVITEID":
                    _isAfterF7Select = true;
                    break;
                default:
                    _isAfterF7Select = false;
                    break;
            }
        }

        /// <summary>
        /// 基础资料字段过滤界面打开前
        /// </summary>
        /// <param name="e"></param>
        public override void BeforeF7Select(BeforeF7SelectEventArgs e)
        {
            base.BeforeF7Select(e);

            // The same builder serves lookup dialogs and by-number entry, so both paths hide the
            // same items; an empty string leaves the list unrestricted.
            e.ListFilterParameter.Filter =  this.GetFilter(e.FieldKey, e.Row);
        }

        /// <summary>
        /// 调用SetItemValueByNumber方法设值前触发
        /// </summary>
        /// <param name="e"></param>
        public override void BeforeSetItemValueByNumber(BeforeSetItemValueByNumberArgs e)
        {
            base.BeforeSetItemValueByNumber(e);
            e.Filter = this.GetFilter(e.BaseDataFieldKey, e.Row);
        }

        /// <summary>
        /// 保存前
        /// </summary>
        /// <param name="e"></param>
        public override void BeforeSave(BeforeSaveEventArgs e)
        {
            base.BeforeSave(e);
            // Both scopes add to one collection so the user sees every failing row at once, not
            // only the first.
            OperateResultCollection resultColl = new OperateResultCollection();

            // 核算范围
            if (ApplyFunValue == 0)
            {
                // Scope 0 only requires a cost item and expense items per row; any other scope
                // checks required fields and then conflicting rows.
                CheckMustInputForHS(resultColl);
            }
            // 收入及成本范围
            else
            {
                CheckMustInputForCB(resultColl);
                CheckRowRepeatForCB(resultColl);
            }

            // Any collected error cancels the save and shows all messages together in the batch
            // tips dialog.
            if (resultColl.Count > 0)
            {
                e.Cancel = true;
                this.View.ShowOperateResult(resultColl, "BOS_BatchTips");
            }
        }

        /// <summary>
        /// 设置参数值之前
        /// </summary>
        /// <param name="e"></param>
        public override void BeforeUpdateValue(BeforeUpdateValueEventArgs e)
        {
            base.BeforeUpdateValue(e);
            switch (e.Key)
            {
                case "FEXPENSETYPE":
                    CheckExpenseType(e);
                    break;
                case "FEXPENSEITEMID":
                    // The ORM key names the id property inside each multi-select sub-row, used to
                    // read the ids already stored on the row.
                    AddMultiSelRangeValue(e, "EXPENSEITEMID_Id");
                    break;
                case "FWORKACTIVITEID":
                    AddMultiSelRangeValue(e, "WORKACTIVITEID_Id");
                    break;
                default:
                    break;
            }
        }

        /// <summary>
        /// 字段值更新后
        /// </summary>
        /// <param name="e"></param>
        public override void DataChanged(DataChangedEventArgs e)
        {
            base.DataChanged(e);
            switch (e.Field.Key)
            {
                case "FAPPLYORGID":
                    // Changing the organization either loads the bill that already exists for it
                    // or starts a fresh one.
                    BindEntryData();
                    break;
                default:
                    break;
            }
        }

        /// <summary>
        /// Merges lookup picks with the row's stored ids as strings; Union keeps the stored order
        /// and drops repeats. Example: stored {"10","11"} and picked {"11","12"} give
        /// {"10","11","12"}. When the row has no stored ids yet, the picked array is used as it is.
        /// </summary>
        private void AddMultiSelRangeValue(BeforeUpdateValueEventArgs e, string ormKey)
        {
            string[] value = e.Value as string[];
            if (value == null) return;

            DynamicObjectCollection sourceValues = this.View.Model.GetValue(e.Key, e.Row) as DynamicObjectCollection;
            if(sourceValues == null || sourceValues.Count == 0)
            {
                return;
            }

            if (_isAfterF7Select)
            {
                e.Value = sourceValues.Select(o => Convert.ToString(o[ormKey])).Union(value).ToArray();
                _isAfterF7Select = false;
            }
            
        }

        /// <summary>
        /// 检查费用类型
        /// </summary>
        /// <param name="e"></param>
        private void CheckExpenseType(BeforeUpdateValueEventArgs e)
        {
            // An empty value, such as clearing the field, is always accepted.
            if (e.Value.IsNullOrEmptyOrWhiteSpace())
            {
                return;
            }

            DynamicObjectCollection entryColls = this.Model.DataObject["HS_COSTEXPITEMRELENTRY"] as DynamicObjectCollection;

            // Direct material is refused unless the row's cost center attribute is basic
            // production; a row without an attribute gets -1 from GetCostCenterPro and is refused
            // as well. Cancelling keeps the previous value.
            if (GetCostCenterPro(entryColls, e.Row) != (int)CostCenterBizType.BasicProduction
                && Convert.ToInt32(e.Value) == (int)ExpenseType.DirectMaterial)
            {
                this.View.ShowMessage(ResManager.LoadKDString("非基本生产成本中心对应的费用类型不允许为直接材料！", "003043000011879", SubSystemType.BD));
                e.Cancel = true;
            }
        }

        /// <summary>
        /// 获取基础资料的过滤条件
        /// </summary>
        /// <param name="key"></param>
        /// <param name="row">当前分录行</param>
        /// <returns></returns>
        private string GetFilter(string key, int row)
        {
            // Keys without a case get an empty filter, leaving the lookup unrestricted.
            string dynamicFilter = string.Empty;

            switch (key)
            {
                case "FCOSTITEMID":
                    dynamicFilter = GetCostItemFilter(row);
                    break;
                case "FEXPENSEITEMID":
                    dynamicFilter = GetExpenseItemFilter(row);
                    break;
                case "FWORKACTIVITEID":
                    dynamicFilter = GetWorkActivitesFilter(row);
                    break;
                default:
                    break;
            }

            return dynamicFilter;
        }

        /// <summary>
        /// 获取成本项目过滤条件
        /// </summary>
        /// <returns></returns>
        private string GetCostItemFilter(int row)
        {
            // Builds a NOT IN clause hiding cost items used by other rows that share this row's
            // cost center attribute and expense type and overlap it on at least one expense item
            // or work activity.
            DynamicObject dataObject = this.Model.DataObject;
            DynamicObjectCollection entryColl = dataObject["HS_COSTEXPITEMRELENTRY"] as DynamicObjectCollection;

            List<DynamicObject> expenseEntries = entryColl[row].GetValue<DynamicObjectCollection>("EXPENSEITEMID").ToList();
            List<DynamicObject> workActEntries = entryColl[row].GetValue<DynamicObjectCollection>("WORKACTIVITEID").ToList();
            var curCostItemId = entryColl[row].GetValue<long>("COSTITEMID_Id", row);

            var curRowCostCenterPro = entryColl[row].GetValue<string>("COSTCENTERPRO");
            var curRowExpType = entryColl[row].GetValue<string>("EXPENSETYPE");

            // Without attribute, type, or any expense item or work activity there is nothing to
            // compare, so no restriction is applied.
            if(string.IsNullOrWhiteSpace(curRowCostCenterPro) || 
                string.IsNullOrWhiteSpace(curRowExpType) || 
                (expenseEntries.Count == 0 && workActEntries.Count == 0))
            {
                return string.Empty;
            }

            var expenseIds = expenseEntries.Select(o => {
                return Convert.ToInt64(o["EXPENSEITEMID_Id"]);
            }).ToList();

            var workActIds = workActEntries.Select(o => {
                return Convert.ToInt64(o["WORKACTIVITEID_Id"]);
            }).ToList();
            

            // Rows without a cost item (id 0) are skipped because they contribute nothing to
            // exclude.
            List<DynamicObject> containsEntries = entryColl.Where(o => {
                // 1 成本项目不为空
                return o.GetValue<long>("COSTITEMID_Id") > 0 &&
                // 2 非当前行
                entryColl.IndexOf(o) != row &&
                // 3 成本中心属性 相同
                o.GetValue<string>("COSTCENTERPRO") == curRowCostCenterPro &&
                // 4 费用类型 相同
                o.GetValue<string>("EXPENSETYPE") == curRowExpType &&
                // 5 费用项目与其他行相同，或 作业活动与其他行相同
                (o.GetValue<DynamicObjectCollection>("EXPENSEITEMID")
                .Select(p => Convert.ToInt64(p["EXPENSEITEMID_Id"]))
                .ToList().Intersect(expenseIds).Count() > 0 ||
                o.GetValue<DynamicObjectCollection>("WORKACTIVITEID")
                .Select(p => Convert.ToInt64(p["WORKACTIVITEID_Id"]))
                .ToList().Intersect(workActIds).Count() > 0);
            }).ToList();

            if (containsEntries.Count == 0)
            {
                return string.Empty;
            }

            // Example: rows 0 and 2 match row 1 on attribute and type and share expense item 100
            // with it, and hold cost items 7 and 9, giving "FCOSTITEMID NOT IN (7,9)". Repeated
            // ids are not removed, which NOT IN tolerates.
            List<long> itemIds = containsEntries.Select(o => Convert.ToInt64(o["COSTITEMID_Id"])).ToList();
            return string.Format("FCOSTITEMID NOT IN ({0})", string.Join(",", itemIds));

        }

        /// <summary>
        /// 获取费用项目过滤条件
        /// </summary>
        /// <returns></returns>
        private string GetExpenseItemFilter(int row)
        {
            // 收入及成本范围
            if (ApplyFunValue == 1)
            {
                // Scope 1 only compares rows with the same attribute and type; any other scope
                // compares against the whole bill.
                return this.GetExpenseItemFilterForCB(row);
            }
            else 
            {
                // 核算范围
                return this.GetExpenseItemFilterForHS(row);
            }
        }

        /// <summary>
        /// Expense items in any row of the bill are excluded, except ids already on the current
        /// row, which stay selectable. Except also removes repeats. Example: row 0 {1,2}, row 1
        /// {3}, current row 1 gives "FEXPID NOT IN (1,2)".
        /// </summary>
        private string GetExpenseItemFilterForHS(int row)
        {
            DynamicObject dataObject = this.Model.DataObject;
            DynamicObjectCollection entryColl = dataObject["HS_COSTEXPITEMRELENTRY"] as DynamicObjectCollection;

            if(entryColl == null || entryColl.Count == 0)
            {
                return string.Empty;
            }

            List<List<long>> expenseEntries = entryColl.Select(
                o => o["EXPENSEITEMID"] as DynamicObjectCollection)
                .ToList().Select(p => p.Select(q => Convert.ToInt64(q["EXPENSEITEMID_Id"])).ToList()).ToList();

            List<long> curEntries = (entryColl[row]["EXPENSEITEMID"] as DynamicObjectCollection)
                .Select(o => Convert.ToInt64(o["EXPENSEITEMID_Id"])).ToList();

            List<long> allExpenseEntries = expenseEntries.SelectMany(o => o, (o, p) => p).ToList();

            // No expense items anywhere means nothing to hide.
            if (allExpenseEntries.Count == 0)
            {
                return string.Empty;
            }

            List<long> otherExpenseEntries = allExpenseEntries.Except(curEntries).ToList();
            // All used ids sit on the current row, so nothing is excluded.
            if (otherExpenseEntries.Count == 0)
            {
                return string.Empty;
            }

            return string.Format("FEXPID NOT IN ({0})", string.Join(",", otherExpenseEntries));
        }

        /// <summary>
        /// Only rows sharing this row's attribute and type compete, and their expense items are
        /// excluded. Unlike the other builders it always returns at least the neutral " 1=1 "
        /// clause, appending the NOT IN part when there are ids.
        /// </summary>
        private string GetExpenseItemFilterForCB(int row)
        {
            List<DynamicObject> entryColl = GetExceptObjects(row);
            StringBuilder filterStr = new StringBuilder();
            filterStr.AppendLine(" 1=1 ");

            if (entryColl.Count == 0)
            {
                return filterStr.ToString();
            }

            List<List<long>> expenseEntries = entryColl.Select(o => o["EXPENSEITEMID"] as DynamicObjectCollection)
                .ToList().Select(p => p.Select(q => Convert.ToInt64(q["EXPENSEITEMID_Id"])).ToList()).ToList();

            List<long> allEntries = expenseEntries.SelectMany(o => o, (o, p) => p).ToList();

            if (allEntries.Count == 0)
            {
                return filterStr.ToString();
            }

            // Ids are joined as found, so an id used by two matching rows appears twice in the
            // list.
            return string.Format(" {0} AND FEXPID NOT IN ({1})", filterStr.ToString(), string.Join(",", allEntries));
        }

        /// <summary>
        /// 获取作业活动的过滤条件
        /// </summary>
        /// <returns></returns>
        private string GetWorkActivitesFilter(int row)
        {
            // Same row selection as GetExpenseItemFilterForCB, but excludes those rows' work
            // activities through FWORKACTIVEID and returns an empty string when there is nothing
            // to hide.
            List<DynamicObject> entryColl = GetExceptObjects(row);

            if (entryColl.Count == 0)
            {
                return string.Empty;
            }

            List<List<long>> workActEntries = entryColl.Select(o => o["WORKACTIVITEID"] as DynamicObjectCollection)
                .ToList().Select(p => p.Select(q => Convert.ToInt64(q["WORKACTIVITEID_Id"])).ToList()).ToList();

            List<long> allEntries = workActEntries.SelectMany(o => o, (o, p) => p).ToList();

            if (allEntries.Count == 0)
            {
                return string.Empty;
            }

            return string.Format("FWORKACTIVEID NOT IN ({0})", string.Join(",", allEntries));
        }

        /// <summary>
        /// 获取排除当前行的所有分录行
        /// </summary>
        /// <param name="row"></param>
        /// <returns></returns>
        private List<DynamicObject> GetExceptObjects(int row)
        {
            List<DynamicObject> entryColl = new List<DynamicObject>();
            DynamicObject dataObject = this.Model.DataObject;
            DynamicObjectCollection entryColls = dataObject["HS_COSTEXPITEMRELENTRY"] as DynamicObjectCollection;

            var curCostItemId = entryColls[row].GetValue<long>("COSTITEMID_Id", row);

            var curRowCostCenterPro = entryColls[row].GetValue<string>("COSTCENTERPRO");
            var curRowExpType = entryColls[row].GetValue<string>("EXPENSETYPE");

            // Without attribute or type the current row competes with nothing, so an empty list is
            // returned and callers apply no restriction.
            if (string.IsNullOrWhiteSpace(curRowCostCenterPro) || string.IsNullOrWhiteSpace(curRowExpType))
            {
                return entryColl;
            }

            entryColl = entryColls.Where(o =>
            {
                // SEQ minus one is compared with the zero-based row index, so the current row is
                // skipped only while SEQ is the one-based position; row 3 is SEQ 4.
                return o.GetValue<int>("SEQ") - 1 != row &&
                o.GetValue<string>("COSTCENTERPRO") == curRowCostCenterPro &&
                o.GetValue<string>("EXPENSETYPE") == curRowExpType;
            }).ToList();

            return entryColl;
        }

        /// <summary>
        /// 设置默认适用组织
        /// </summary>
        private void SetDefApplyOrgId()
        {
            // 非新建
            if (this.View.OpenParameter.Status != OperationStatus.ADDNEW)
            {
                // Only new bills get a default; an opened existing bill keeps its stored
                // organization.
                return;
            }
            if (this.isReload)
            {
                // The guard is set around the write so the resulting DataChanged does not start
                // another existence check and reload.
                this.isSetValueAfterReLoad = true;
                this.View.Model.SetValue("FAPPLYORGID", this.lastSelApplyOrgId);
                this.isSetValueAfterReLoad = false;
            }
            else
            {
                // A plain new bill starts at organization 0, the empty first entry added by
                // BindAcctgOrgItem.
                this.View.Model.SetValue("FAPPLYORGID", 0);
            }
        }

        /// <summary>
        /// 适用组织变更时绑定分录数据
        /// </summary>
        private void BindEntryData()
        {
            if (this.isSetValueAfterReLoad)
            {
                // 由于isSetValueAfterReLoad为True，不在这个方法中处理重新加载页面的通讯，由SetDefApplyOrgId方法处理
                return;
            }

            long pkId = 0;
            // The query uses the current scope and the newly chosen organization; a match reopens
            // that bill for editing, otherwise a blank bill is loaded.
            if (!this.CheckExists(this.ApplyOrgId, out pkId))
            {
                // 没有重复数据，则新增分录数据
                AddNewEntryRows();
            }
            else
            {
                ReloadBill(pkId);
            }
        }

        /// <summary>
        /// 检查表中是否存在适用范围、适用组织相同的单据
        /// </summary>
        /// <returns></returns>
        private bool CheckExists(long orgId,  out long pkId)
        {
            pkId = 0;
            // The scope is compared as a quoted value and the organization as a number, e.g.
            // FAPPLYFUNCTION='0' AND FAPPLYORGID=101.
            string filter = string.Format("{0}='{1}' AND {2}={3}", "FAPPLYFUNCTION", this.ApplyFunValue, "FAPPLYORGID", orgId);
            var dynColls = GetDynamicObjects("HS_COSTEXPITEMREL", "FID", filter);

            if (dynColls == null || dynColls.Count == 0)
            {
                return false;
            }

            // Only the first matching row's FID is used.
            pkId = Convert.ToInt64(dynColls[0]["FID"]);
            return true;
        }

        /// <summary>
        /// 新增分录数据
        /// </summary>
        private void AddNewEntryRows()
        {
            // The form is first reloaded as a new bill carrying the chosen organization; scope 1
            // stops here and leaves the rows to the user.
            ReloadBill(0);
            // 收入及成本范围，不新增分录
            if (this.ApplyFunValue == 1)
            {
                return;
            }
            // Each cost item returned by the query becomes one row.
            DynamicObjectCollection costItemColls = GetDynamicObjects("HS_CostItem", "FCOSTITEMID");

            if (costItemColls == null || costItemColls.Count == 0)
            {
                return;
            }
            // Rows are created in one batch and filled by index, so row i gets the i-th cost item;
            // three cost items fill rows 0, 1 and 2.
            this.View.Model.BatchCreateNewEntryRow("FEntity", costItemColls.Count);
            // 新增行分录数据
            int i = 0;
            foreach (var item in costItemColls)
            {
                this.View.Model.SetValue("FCOSTITEMID", item["FCOSTITEMID"], i);
                i++;
            }

            // Refreshes the entity grid so the rows set through the model are shown.
            this.View.UpdateView("FEntity");
        }

        /// <summary>
        /// 获取动态数据集合
        /// </summary>
        /// <param name="formId">单据标识</param>
        /// <param name="selectItems">查询的属性，以‘，’分隔</param>
        /// <param name="filter">过滤条件</param>
        /// <returns></returns>
        private DynamicObjectCollection GetDynamicObjects(string formId, string selectItems, string filter = "")
        {
            // selectItems goes to CreateItems as one string; the default empty filter leaves the
            // query unrestricted.
            QueryBuilderParemeter selectParam = new QueryBuilderParemeter();
            selectParam.FormId = formId;
            selectParam.SelectItems = SelectorItemInfo.CreateItems(selectItems);
            selectParam.IsShowUsed = true;
            selectParam.IsShowApproved = true;
            selectParam.FilterClauseWihtKey = filter;

            return QueryServiceHelper.GetDynamicObjectCollection(this.Context, selectParam);
        }

        /// <summary>
        /// 重新加载当前表单
        /// </summary>
        /// <param name="pkId">主键</param>
        private void ReloadBill(long pkId)
        {
            // OnInitialize of the reloaded form reads these back: the current organization becomes
            // lastSelApplyOrgId, and ISRELOAD makes AfterCreateNewData skip the existence check.
            Dictionary<string, object> customParams = new Dictionary<string, object>();
            customParams["APPLYORGID"] = this.ApplyOrgId;
            customParams["ISRELOAD"] = true;
            // pkId 0 means no matching bill exists, so the form opens as new; any other id opens
            // that bill for editing.
            if (pkId == 0)
            {
                CommonBusinessUtils.ReLoadExistsBill(this.View, this.Context, 0,
                    OperationStatus.ADDNEW, customParams);
            }
            else
            {
                CommonBusinessUtils.ReLoadExistsBill(this.View, this.Context, pkId,
                    OperationStatus.EDIT, customParams);
            }
        }

        /// <summary>
        /// 检查保存时必录字段
        /// </summary>
        /// <param name="resultColl"></param>
        private void CheckMustInputForHS(OperateResultCollection resultColl)
        {
            // Each row lacking a cost item (id 0) or any expense item gives one error, numbered as
            // its zero-based index plus one.
            DynamicObject dataObject = this.Model.DataObject;
            DynamicObjectCollection entryColls = dataObject["HS_COSTEXPITEMRELENTRY"] as DynamicObjectCollection;

            int count = entryColls.Select(o => Convert.ToInt64(o["COSTITEMID_Id"])).Count();
            int expenseItemInfoCount = entryColls.Select(o => (o["EXPENSEITEMID"] as DynamicObjectCollection).Count > 0).Count();

            int seqNum = 0;
            foreach (DynamicObject entryRow in entryColls)
            {
                if (Convert.ToInt64(entryRow["COSTITEMID_Id"]) == 0
                    || (entryRow["EXPENSEITEMID"] as DynamicObjectCollection).Count == 0)
                {
                    seqNum = entryColls.IndexOf(entryRow) + 1;
                    OperateResult result = new OperateResult();
                    result.SuccessStatus = false;
                    result.Message = string.Format(ResManager.LoadKDString("第{0}行分录，成本项目、费用项目必录！", "003043000010811", SubSystemType.BD), seqNum);
                    result.MessageType = MessageType.Normal;
                    result.Name = ResManager.LoadKDString("保存", "003043000000283", SubSystemType.BD);
                    resultColl.Add(result);
                }
            }
        }

        private void CheckMustInputForCB(OperateResultCollection resultColl)
        {
            DynamicObject dataObject = this.Model.DataObject;
            DynamicObjectCollection entryColls = dataObject["HS_COSTEXPITEMRELENTRY"] as DynamicObjectCollection;

            int count = entryColls.Select(o => Convert.ToInt64(o["COSTITEMID_Id"])).Count();
            int expenseItemInfoCount = entryColls.Select(o => (o["EXPENSEITEMID"] as DynamicObjectCollection).Count > 0).Count();

            int seqNum = 0;
            foreach (DynamicObject entryRow in entryColls)
            {
                // SEQ is used both for the message and, minus one, as the row index passed to
                // GetCostCenterPro.
                seqNum = entryRow.GetValue<int>("SEQ");

                // The else-if yields at most one error per row: first a missing type or attribute,
                // otherwise a basic-production row of type Expense that has no expense item.
                if(string.IsNullOrWhiteSpace(entryRow["EXPENSETYPE"].ToString())
                    || string.IsNullOrWhiteSpace(entryRow["COSTCENTERPRO"].ToString()))
                {
                    OperateResult result = new OperateResult();
                    result.SuccessStatus = false;
                    result.Message = string.Format(ResManager.LoadKDString("第{0}行分录，成本中心属性、费用类型必录！", "003043000010812", SubSystemType.BD), seqNum);
                    result.MessageType = MessageType.Normal;
                    result.Name = ResManager.LoadKDString("保存", "003043000000283", SubSystemType.BD);
                    resultColl.Add(result);
                }
                else if(Convert.ToInt32(entryRow["EXPENSETYPE"]) == (int)ExpenseType.Expense
                    && (entryRow["EXPENSEITEMID"] as DynamicObjectCollection).Count == 0
                    && GetCostCenterPro(entryColls, seqNum - 1) == (int)CostCenterBizType.BasicProduction)
                {
                    OperateResult result = new OperateResult();
                    result.SuccessStatus = false;
                    result.Message = string.Format(ResManager.LoadKDString("第{0}行分录，成本中心属性为基本生产、费用类型为费用，费用项目必录！", "003043000010960", SubSystemType.BD), seqNum);
                    result.MessageType = MessageType.Normal;
                    result.Name = ResManager.LoadKDString("保存", "003043000000283", SubSystemType.BD);
                    resultColl.Add(result);
                }
            }
        }


        private void CheckRowRepeatForCB(OperateResultCollection resultColl)
        {
            DynamicObject dataObject = this.Model.DataObject;
            DynamicObjectCollection entryColls = dataObject["HS_COSTEXPITEMRELENTRY"] as DynamicObjectCollection;

            #region  校验成本中心属性+费用类型相同的数据行的作业活动的值不能存在 ‘作业活动为空’ 的情况
            // notEmptyEntryRow holds rows where both EXPENSEITEMID and WORKACTIVITEID are empty;
            // when there are none, both checks below are skipped.
            List<DynamicObject> notEmptyEntryRow = entryColls.Where(o =>
               {
                   return o.GetValue<DynamicObjectCollection>("EXPENSEITEMID").IsEmpty()
                   && o.GetValue<DynamicObjectCollection>("WORKACTIVITEID").IsEmpty();
               }).ToList();

            if (notEmptyEntryRow.IsEmpty())
            {
                return;
            }

            var notEmptyExpDataObjs = entryColls.Where(o =>
            {
                // Rows with cost center attribute 5 are grouped by expense type.
                return o.GetValue<int>("COSTCENTERPRO") == 5;
            });

            if (!notEmptyExpDataObjs.IsEmpty())
            {
                // 按费用类型分组
                var expenseTypeGroups = notEmptyExpDataObjs.GroupBy(o => o.GetValue<int>("EXPENSETYPE"));

                foreach (var group in expenseTypeGroups)
                {
                    // 同组存在多行时，作业活动不能为空
                    if (group.Count() > 1)
                    {
                        var emptyRow = group.Where(o =>
                        {
                            return o.GetValue<DynamicObjectCollection>("WORKACTIVITEID").IsEmpty();
                        });

                        if (!emptyRow.IsEmpty())
                        {
                            int seq = emptyRow.First().GetValue<int>("SEQ");
                            var result = new OperateResult();
                            result.SuccessStatus = false;
                            result.Message = string.Format(ResManager.LoadKDString("第{0}行数据作业活动设置为空，与其他成本中心属性和费用类型相同的数据行设置的作业活动冲突，请检查！", "003043000018313", SubSystemType.BD), seq);
                            result.MessageType = MessageType.Normal;
                            result.Name = ResManager.LoadKDString("保存", "003043000000283", SubSystemType.BD);
                            resultColl.Add(result);

                        }
                    }
                }
            }

            #endregion
            #region 校验成本中心属性 + 费用类型+费用项目+作业活动的重复事件
            // Compares every pair in notEmptyEntryRow; each pair sharing attribute and type gives
            // one message naming both SEQs, so rows 2, 4 and 6 all matching give (2,4), (2,6) and
            // (4,6).
            for (int i = 0; i < notEmptyEntryRow.Count - 1; i++)
            {
                for (int j = i + 1; j < notEmptyEntryRow.Count; j++)
                {
                    if(notEmptyEntryRow[i].GetValue<string>("COSTCENTERPRO") == notEmptyEntryRow[j].GetValue<string>("COSTCENTERPRO")
                        && notEmptyEntryRow[i].GetValue<string>("EXPENSETYPE") == notEmptyEntryRow[j].GetValue<string>("EXPENSETYPE"))
                    {
                        var result = new OperateResult();
                        result.SuccessStatus = false;
                        result.Message = string.Format(ResManager.LoadKDString("单据体的第{0},{1}行中，成本中心属性+费用类型+费用项目+作业活动值重复，请检查！", "003043000010982", SubSystemType.BD), notEmptyEntryRow[i].GetValue<int>("SEQ"), notEmptyEntryRow[j].GetValue<int>("SEQ"));
                        result.MessageType = MessageType.Normal;
                        result.Name = ResManager.LoadKDString("保存", "003043000000283", SubSystemType.BD);
                        resultColl.Add(result);
                    }
                }
            }

            #endregion
        }

        /// <summary>
        /// 获取成本中心属性
        /// </summary>
        /// <param name="entryColls"></param>
        /// <param name="row"></param>
        /// <returns></returns>
        private int GetCostCenterPro(DynamicObjectCollection entryColls, int row)
        {
            // An empty attribute returns -1, so comparisons with basic production fail for that
            // row.
            string costCenterProStr = entryColls[row]["COSTCENTERPRO"].ToString();

            if (string.IsNullOrWhiteSpace(costCenterProStr))
            {
                return -1;
            }

            return Convert.ToInt32(costCenterProStr);
        }

        /// <summary>
        /// 绑定核算组织
        /// </summary>
        private void BindAcctgOrgItem()
        {
            // 获取具有核算组织中心审核权限的业务组织
            var permOrgIds = CommonServiceHelper.GetPermissionOrgIdList(this.Context,
                this.View.BillBusinessInfo.GetForm().Id,
                "6e44119a58cb4a8e86f6c385e14a17ad");

            // With no permitted organizations the combo keeps whatever items it already had.
            if (ListUtils.IsEmpty(permOrgIds))
            {
                return;
            }

            // An item with value 0 and empty caption comes first, so the organization 0 assigned
            // to new bills has an entry.
            List<EnumItem> comboItems = new List<EnumItem>();
            // 添加所有
            comboItems.Add(new EnumItem() { EnumId = "0", Value = "0", Caption = new LocaleValue(string.Empty, this.Context.UserLocale.LCID) });

            var queryParam = new QueryBuilderParemeter();
            queryParam.FormId = "ORG_Organizations";
            queryParam.SelectItems = SelectorItemInfo.CreateItems("FORGID", "FNAME");
            queryParam.IsShowApproved = true;
            queryParam.IsShowUsed = true;

            // Only accounting organizations among the permitted ids are listed.
            queryParam.FilterClauseWihtKey = string.Format("FISACCOUNTORG='1' AND FORGID in ({0})",
                string.Join(",", permOrgIds.ToArray()));

            var dynObjColl = QueryServiceHelper.GetDynamicObjectCollection(this.Context, queryParam);

            foreach (var dynObj in dynObjColl)
            {
                EnumItem comboItem = new EnumItem();
                // The organization id is both EnumId and Value, so the combo's value is the id
                // that ApplyOrgId reads back.
                comboItem.EnumId = dynObj["FORGID"].ToString();
                comboItem.Value = dynObj["FORGID"].ToString();
                // A null name gives an empty caption instead of failing.
                string name = (dynObj["FNAME"] == null) ? string.Empty : Convert.ToString(dynObj["FNAME"]);
                comboItem.Caption = new LocaleValue(name, this.Context.UserLocale.LCID);
                comboItems.Add(comboItem);
            }

            ComboFieldEditor cf = this.View.GetControl<ComboFieldEditor>("FAPPLYORGID");

            // Replaces the combo's items with the list built here.
            cf.SetComboItems(comboItems);
        }
    }
}

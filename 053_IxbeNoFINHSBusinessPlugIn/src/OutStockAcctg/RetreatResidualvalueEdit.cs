/*
 * Drives the edit form for return residual-value rate settings. It filters lookups and typed
 * numbers for the source bill type, stock status and material fields. It also copies each material
 * row's master id into the row, and empties the child rows when the salvage setting type changes.
 * The constructor maps upper-cased field keys to handlers in two dictionaries, and BeforeF7Select
 * and BeforeSetItemValueByNumber look the current field up there, so the F7 list and entry by
 * number share one filter string per field. A toolbar button reloads the inventory-category entry
 * from the server.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using Kingdee.BOS;
using Kingdee.BOS.Core;
using Kingdee.BOS.Core.Bill.PlugIn;
using Kingdee.BOS.Core.DependencyRules;
using Kingdee.BOS.Core.DynamicForm;
using Kingdee.BOS.Core.DynamicForm.PlugIn.ControlModel;
using Kingdee.BOS.Core.DynamicForm.PlugIn.Args;
using Kingdee.BOS.Core.List;
using Kingdee.BOS.Core.Metadata.EntityElement;
using Kingdee.BOS.Orm.DataEntity;
using Kingdee.BOS.Resource;
using Kingdee.BOS.ServiceHelper;
using Kingdee.BOS.Util;
using Kingdee.BOS.VerificationHelper;
using Kingdee.BOS.VerificationHelper.Verifiers;
using IxbeNo.Core;
using IxbeNo.FIN.Core;
using IxbeNo.FIN.Business.PlugIn;
using IxbeNo.FIN.ServiceHelper;
using IxbeNo.FIN.HS.Common.Core;
using IxbeNo.FIN.HS.ServiceHelper;

namespace IxbeNo.FIN.HS.Business.PlugIn.OutStockAcctg
{
    [Description("退料残值率设置")]
    public class RetreatResidualvalueEdit : AbstractBillPlugIn
    {
        private const string FACCTSYSTEMID = "FACCTSYSTEMID";
        private const string FACCTPOLICYID = "FACCTPOLICYID";
        private const string FFINORGID = "FFinOrgID";
        private const string FRESIDUALVALUESET = "FResidualvalueSet";
        private const string FBILLFROMID = "FBillFromId";
        private const string FSTOCKSTATUSID = "FSTOCKSTATUSID";
        private const string FRESIDUALVALUERATE = "FResidualvalueRate";
        private const string FRESIDUALVALUESETENTRY = "FResidualvalueSetEntry";
        private const string FMATERIALID = "FMaterialId";
        private const string FMASTERID = "FMasterId";
        private const string FSUBRESIDUALVALUERATE = "FSubResidualvalueRate";

        /// <summary>
        /// Maps an upper-cased field key to the handler run before its F7 list opens.
        /// BeforeF7Select upper-cases the incoming key, so every key added here must already be
        /// upper case; the material entry therefore uses "FMATERIALID" rather than the mixed-case
        /// constant.
        /// </summary>
        private Dictionary<string, Action<BeforeF7SelectEventArgs>> _beforeF7SelectAction;
        /// <summary>
        /// Maps an upper-cased base-data field key to a function that builds the SQL filter applied
        /// when a value is typed by number. The source bill type and stock status fields reuse the
        /// same builders as their F7 handlers, so both paths admit the same records.
        /// </summary>
        private Dictionary<string, Func<string>> _beforeSetItemValueAction;

        public RetreatResidualvalueEdit()
        {
            _beforeF7SelectAction = new Dictionary<string, Action<BeforeF7SelectEventArgs>>();
            _beforeF7SelectAction.Add("FBILLFROMID", BillFromFilter);
            _beforeF7SelectAction.Add(FSTOCKSTATUSID, StockStateFilter);
            _beforeF7SelectAction.Add("FMATERIALID", MaterialF7Select);

            _beforeSetItemValueAction = new Dictionary<string, Func<string>>();
            _beforeSetItemValueAction.Add("FBILLFROMID", GetBillFromFilterString);
            _beforeSetItemValueAction.Add(FSTOCKSTATUSID, GetStockStateFilterString);
        }
        public override void PreOpenForm(PreOpenFormEventArgs e)
        {
            LicenseVerifier.CheckViewOnlyOperation(e.Context, e.OpenParameter.Caption);
            base.PreOpenForm(e);
        }

        public override void OnInitialize(InitializeEventArgs e)
        {
            base.OnInitialize(e);
            // Registers ClearChildEntryRow as a bill-head rule that fires when FSALVAGESETTYPE
            // changes, so switching the setting type discards the child rows entered under the old
            // type.
            this.View.RuleContainer.AddPluginRule("FBillHead", RaiseEventType.DataChanged, ClearChildEntryRow, new string[] { "FSALVAGESETTYPE" });
        }

        /// <summary>
        /// 残值设置方式变化时清空子单据体
        /// </summary>
        /// <param name="dyObj">单据头的数据对象</param>
        /// <param name="dynamicObject">操作对象</param>
        private void ClearChildEntryRow(DynamicObject dyObj, object dynamicObject)
        {
            var entryEntity = this.View.BusinessInfo.GetEntity(FRESIDUALVALUESET);
            var entryRows = this.View.Model.GetEntityDataObject(entryEntity);

            // Each FResidualvalueSet row holds its own HS_ResidualvalueSetEntry collection, and
            // all of them are cleared between BeginIniti and EndIniti. UpdateView then redraws the
            // whole form so the emptied grids show.
            this.View.Model.BeginIniti();
            foreach (var entryRow in entryRows)
            {
                var rowCollection = entryRow["HS_ResidualvalueSetEntry"] as DynamicObjectCollection;
                rowCollection.Clear();
            }
            this.View.Model.EndIniti();
            this.View.UpdateView();
        }

        public override void EntryBarItemClick(BarItemClickEventArgs e)
        {
            if (StringUtils.EqualsIgnoreCase(e.BarItemKey, "tbLoadMaterialGroup"))
            {
                // The tbLoadMaterialGroup button replaces the rows rather than merging them.
                // Existing rows are dropped, and the service builds rows of the entry's own
                // DynamicObjectType so they can be added to the collection directly.
                var entryEntity = this.View.BusinessInfo.GetEntity(FRESIDUALVALUESETENTRY);
                var entryRows = this.View.Model.GetEntityDataObject(entryEntity);

                // 获取所有存货分类
                var loadMaterialGroups =
                    RetreatResidualvalueServiceHelper.LoadMaterialGroup(this.Context, entryEntity
                        .DynamicObjectType);

                this.View.Model.BeginIniti();
                entryRows.Clear();
                foreach (var row in loadMaterialGroups)
                {
                    entryRows.Add(row);
                }

                this.View.Model.EndIniti();
                // Only the FResidualvalueSetEntry grid is redrawn.
                this.View.UpdateView(FRESIDUALVALUESETENTRY);
            }
        }

        /// <summary>
        /// F7弹出前事件
        /// </summary>
        /// <param name="e"></param>
        public override void BeforeF7Select(BeforeF7SelectEventArgs e)
        {
            base.BeforeF7Select(e);
            Action<BeforeF7SelectEventArgs> action;
            // A field with no entry in the dictionary keeps the platform's default lookup.
            if (_beforeF7SelectAction.TryGetValue(e.FieldKey.ToUpperInvariant(), out action))
            {
                action(e);
            }
        }

        /// <summary>
        /// 按编码设置基础资料值前事件
        /// </summary>
        /// <param name="e"></param>
        public override void BeforeSetItemValueByNumber(BeforeSetItemValueByNumberArgs e)
        {
            base.BeforeSetItemValueByNumber(e);
            Func<string> getFilter;
            if (_beforeSetItemValueAction.TryGetValue(e.BaseDataFieldKey.ToUpperInvariant(),
                out getFilter))
            {
                var filterStr = getFilter();
                // A blank filter becomes 1=2, which no row satisfies, so a typed number then
                // matches nothing instead of going unfiltered.
                if (String.IsNullOrWhiteSpace(filterStr))
                {
                    e.Filter = " 1=2 ";
                    return;
                }

                e.Filter = filterStr;
            }
        }
        public override void DataChanged(DataChangedEventArgs e)
        {
            base.DataChanged(e);
            // Only material changes are handled; the material's master id is written to FMasterId
            // on the same row.
            if (e.Field.Key.Equals(FMATERIALID,
                StringComparison.InvariantCultureIgnoreCase))
            {
                var entity =
                    this.View.Model.GetValue(FMATERIALID, e.Row) as DynamicObject;
                // A cleared material gives a master id of 0. The "msterID" key is used as
                // written.
                long masterid = entity == null ? 0 : Convert.ToInt64(entity["msterID"]);
                this.View.Model.SetValue(FMASTERID, masterid, e.Row);
            }
        }

        #region F7弹出前事件
        /// <summary>
        /// 源单类型F7弹出前
        /// </summary>
        /// <param name="e"></param>
        private void BillFromFilter(BeforeF7SelectEventArgs e)
        {
            e.ListFilterParameter.Filter = GetBillFromFilterString();
        }

        /// <summary>
        /// Limits source bill types to forms that have a row in T_HS_OutStockIndexEntry marked
        /// outbound (InOutIndex.Out) with the Normal transfer direction, excluding the Production
        /// and Withdrawal out-in stock types. The subquery correlates on the lookup's form id
        /// column.
        /// </summary>
        private string GetBillFromFilterString()
        {
            // 取得出库类型的单据
            string filter = $@" exists (select 1 from T_HS_OutStockIndexEntry temp where temp.FBillFromId = FBILLFORMID and 
                    temp.FINOUTINDEX='{(Int32) InOutIndex.Out}' and temp.FTRANSFERDIRECT='{TransferDirect.Normal}' and FOUTINSTOCKTYPE not in ('{(Int32) OutInStockType.Production}','{(Int32) OutInStockType.Withdrawal}')) ";

            return filter;
        }

        private void StockStateFilter(BeforeF7SelectEventArgs e)
        {
            e.ListFilterParameter.Filter = GetStockStateFilterString();
            // Only one stock status may be picked from the list.
            e.DynamicFormShowParameter.MultiSelect = false;
        }

        /// <summary>
        /// Admits stock status types whose T_HS_StockStateType entry has FStockState '1', or has
        /// FStockState '2' together with stock state type 6.
        /// </summary>
        private string GetStockStateFilterString()
        {
            string filter =
                " exists (select 1 from T_HS_StockStateType temp where temp.FStockStateType = FType and (temp.FStockState='1' or (temp.FStockState='2' and temp.fstockstatetype=6))) ";

            return filter;
        }
        #endregion F7弹出前事件


        /// <summary>
        /// The material lookup needs both the accounting system and the finance organization. With
        /// no accounting system the list is cancelled silently; with no organization the user gets
        /// a message and the list is cancelled.
        /// </summary>
        private void MaterialF7Select(BeforeF7SelectEventArgs e)
        {
            // 获取账簿相关信息
            long acctSysId = this.View.Model.GetBaseDataID(FACCTSYSTEMID);
            if (acctSysId == 0)
            {
                e.Cancel = true;
                return;
            }

            long finOrgId = this.View.Model.GetBaseDataID(FFINORGID);
            if (finOrgId == 0)
            {
                this.View.ShowMessage(ResManager.LoadKDString("请先选择核算组织！", "003043000000589",
                    SubSystemType.FIN));
                e.Cancel = true;
                return;
            }


            // 多组织过滤
            BaseFunction.UseMutiOrg(Context, acctSysId, finOrgId, e, "FMATERIALID");

            // Materials are restricted to those whose use organization is one of the business
            // organizations under the finance organization, combined with the material property
            // filter on FERPCLSID. For ids 101 and 102 this gives FUSEORGID IN (101,102) AND the
            // property clause. With no such organizations the filter is 1=2 and the list is empty.
            var subordinateOrgIds =
                CommonServiceHelper.GetOrgIdsdByAccountOrgId(Context, acctSysId,
                    finOrgId);
            // 按核算组织下属的业务组织进行过滤
            string filter = String.Empty;
            if (subordinateOrgIds.Count <= 0)
            {
                // 组织关系错误
                filter = " 1=2";
            }
            else
            {
                filter = $" FUSEORGID IN ({String.Join(",", subordinateOrgIds)}) AND {BaseFunction.GetMaterialPropertyFilter("", "FERPCLSID")} ";
            }
            // Joined with AND onto whatever filter the list already carries, so earlier conditions
            // are kept and only narrowed.
            e.ListFilterParameter.Filter = StringUtils.JoinFilterString(e.ListFilterParameter.Filter, filter, "AND");
        }
    }
}

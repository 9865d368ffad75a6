/*
 * Hosts a selection form for the MRP order supply/demand query, where the user picks sales orders
 * or forecasts to query. On load it reads a form id and bill id pairs passed in by the caller.
 * When both are present, AfterBindData binds those bills and runs the query at once. When either
 * is missing, the user builds the list through the entry toolbar, which opens a modal list
 * filtered by data rules, the chosen organizations and the chosen MRP run. The FObjectTypeIds
 * value decides which toolbar buttons are enabled and which selected rows survive.
 */
using Kingdee.BOS;
using Kingdee.BOS.Core;
using Kingdee.BOS.Core.DynamicForm;
using Kingdee.BOS.Core.DynamicForm.PlugIn;
using Kingdee.BOS.Core.DynamicForm.PlugIn.Args;
using Kingdee.BOS.Core.DynamicForm.PlugIn.ControlModel;
using Kingdee.BOS.Core.List;
using Kingdee.BOS.Core.Metadata;
using Kingdee.BOS.Core.Metadata.FormElement;
using Kingdee.BOS.Core.Permission.Objects;
using Kingdee.BOS.Core.SqlBuilder;
using Kingdee.BOS.Orm.DataEntity;
using Kingdee.BOS.ServiceHelper;
using Kingdee.BOS.Util;
using IxbeNo.Core.MFG.EntityHelper;
using IxbeNo.Core.MFG.Utils;
using IxbeNo.MFG.ServiceHelper.PLN;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;

namespace IxbeNo.MFG.PLN.Business.PlugIn.DynamicForm
{
    [Description("MRP订单供需查询 - 选单表单")]
    public class MRPOrderDSQuerySelEdit : MRPOrderDSQueryBase
    {
        /// <summary>
        /// 单据名
        /// </summary>
        public string BizFormId { get; set; }
        /// <summary>
        /// 当前单据的内码集合
        /// </summary>
        public List<Tuple<long, long>> BizIds { get; set; }

        public override void OnLoad(EventArgs e)
        {
            base.OnLoad(e);

            // A value of another type comes back null from the "as" cast and counts as missing,
            // like an absent parameter.
            BizFormId = this.View.OpenParameter.GetCustomParameter("BizFormIdForMRPOrderDSQuery", true) as string;
            BizIds = this.View.OpenParameter.GetCustomParameter("BizIdsForMRPOrderDSQuery", true) as List<Tuple<long, long>>;

            // SetMrpBillNo runs only when the caller passed no usable bills; with both values
            // present, AfterBindData consumes them instead.
            if (ObjectUtils.IsNullOrEmptyOrWhiteSpace(BizFormId) || ListUtils.IsEmpty(BizIds))
            {
                SetMrpBillNo();
            }
        }

        public override void AfterBindData(EventArgs e)
        {
            base.AfterBindData(e);
            // Runs on every bind, so the select buttons always match the current object types,
            // whether or not bills were passed in.
            LockSelBarItems();

            if (!ObjectUtils.IsNullOrEmptyOrWhiteSpace(BizFormId) && !ListUtils.IsEmpty(BizIds))
            {
                // The first header filter tab is selected before the passed bills are bound and
                // the query is refreshed.
                this.View.GetControl<TabControl>("FTab_HeadFilter").SelectedTabItemKey = "FTab_HeadFilter_P1";
                BindSelBizEntrys(BizFormId, BizIds);
                RefreshClick();

            }
        }

        public override void BeforeF7Select(BeforeF7SelectEventArgs e)
        {
            base.BeforeF7Select(e);
            switch (e.FieldKey)
            {
                case "FMrpBillNos":
                    // The standard F7 lookup is cancelled; ShowMrpBilllist receives both the bill
                    // number field and the compute id field keys.
                    e.Cancel = true;
                    ShowMrpBilllist("FMrpBillNos", "FComputeIds");
                    break;
            }
        }

        public override void DataChanged(DataChangedEventArgs e)
        {
            base.DataChanged(e);

            switch (e.Field.Key)
            {
                case "FObjectTypeIds":
                    // DeleteSelEntrys reads the already changed FObjectTypeIds, so rows of types
                    // just removed are dropped before the buttons are re-evaluated.
                    DeleteSelEntrys();
                    LockSelBarItems();
                    break;
                case "FMrpBillNos":
                    // An empty bill number clears the compute id directly; otherwise the compute
                    // id is looked up from the number.
                    if (ObjectUtils.IsNullOrEmptyOrWhiteSpace(e.NewValue))
                    {
                        this.View.Model.SetValue("FComputeIds", string.Empty);
                    }
                    else
                    {
                        SetComputeIdByNo(e.NewValue.ToString());
                    }
                    break;
            }
        }

        public override void EntryBarItemClick(BarItemClickEventArgs e)
        {
            base.EntryBarItemClick(e);
            switch (e.BarItemKey)
            {
                case "tbDelEntity":
                    this.View.Model.DeleteEntryData("FSelEntity");
                    break;
                case "tbSelSOBill":
                    // The second argument is the entry key field that SelBillByFromId joins the
                    // demand entry ids against.
                    SelBillByFromId("SAL_SaleOrder", "FSaleOrderEntry_FEntryId");
                    break;
                case "tbSelFOBill":
                    SelBillByFromId("PLN_FORECAST", "FEntity_FEntryId");
                    break;
            }
        }

        private void LockSelBarItems()
        {
            // Both buttons are disabled first, so any type not listed in FObjectTypeIds leaves its
            // button off. For example "sal_saleorder,PLN_FORECAST" enables both, and an empty
            // value enables neither.
            this.View.GetBarItem<BarItemControl>("FSelEntity", "tbSelSOBill").Enabled = false;
            this.View.GetBarItem<BarItemControl>("FSelEntity", "tbSelFOBill").Enabled = false;
            string entityValue = MFGBillUtil.GetValue<string>(this.View.Model, "FObjectTypeIds");
            if (ObjectUtils.IsNullOrEmptyOrWhiteSpace(entityValue))
            {
                return;
            }
            // Parts are not trimmed, so "SAL_SALEORDER, PLN_FORECAST" would leave the forecast
            // button disabled.
            List<string> entity = entityValue.Split(',').ToList();
            foreach (var row in entity)
            {
                switch (row.ToUpperInvariant())
                {
                    case "SAL_SALEORDER":
                        this.View.GetBarItem<BarItemControl>("FSelEntity", "tbSelSOBill").Enabled = true;
                        break;
                    case "PLN_FORECAST":
                        this.View.GetBarItem<BarItemControl>("FSelEntity", "tbSelFOBill").Enabled = true;
                        break;
                }
            }
        }

        private void SetComputeIdByNo(string mrpBillNo)
        {
            string computeId = MrpComputeServiceHelper.GetMrpComputeIdByBillNo(this.View.Context, mrpBillNo);
            // FComputeIds takes the lookup result even when it is empty.
            this.Model.SetValue("FComputeIds", computeId);
            if (ObjectUtils.IsNullOrEmptyOrWhiteSpace(computeId))
            {
                // When no run matches the number, the bill number is written straight onto the
                // data object and the field's display is then refreshed with UpdateView.
                this.View.Model.DataObject.SetDynamicObjectItemValue("MrpBillNos", string.Empty);
                this.View.UpdateView("FMrpBillNos");
            }
        }


        /// <summary>
        /// 删除选单的单据
        /// </summary>
        private void DeleteSelEntrys()
        {
            var entityRows = this.View.Model.DataObject.GetDynamicValue<DynamicObjectCollection>("SelEntity");
            // Nothing to prune when the entry has no rows.
            if (ListUtils.IsEmpty(entityRows))
            {
                return;
            }

            string entityValue = MFGBillUtil.GetValue<string>(this.View.Model, "FObjectTypeIds");

            if (ObjectUtils.IsNullOrEmptyOrWhiteSpace(entityValue))
            {
                // With no object type chosen, every selected row is removed.
                entityRows.Clear();
                this.View.UpdateView("FSelEntity");
                return;
            }



            var hashset = new HashSet<string>(entityValue.Split(','), StringComparer.OrdinalIgnoreCase);
            bool hasDel = false;
            // Walks backwards so RemoveAt never shifts a row that has not been checked yet.
            for (int i = entityRows.Count - 1; i >= 0; i--)
            {
                // The form id is upper-cased before lookup; the set compares without regard to
                // case, so selected type ids of any case match. A row with no form id
                // throws here.
                var formId = entityRows[i].GetDynamicValue<string>("RelationFormId_Id", null).ToUpperInvariant();
                if (!hashset.Contains(formId))
                {
                    entityRows.RemoveAt(i);
                    hasDel = true;
                }
            }

            if (hasDel)
            {
                // Seq is renumbered from 1 only after a removal; rows with Seq 1, 2, 3 that lose
                // the second become 1, 2.
                int seq = 1;
                foreach (var row in entityRows)
                {
                    row.SetDynamicObjectItemValue("Seq", seq++);
                }
                this.View.UpdateView("FSelEntity");
            }
        }


        protected virtual void SelBillByFromId(string formId, string epkFieldKey = "")
        {
            // Builds a modal, multi-select lookup list of the given form. Its filter is built up
            // step by step, each condition joined with AND: data rule filter, organization filter,
            // then MRP demand filter.
            ListShowParameter sourceForm = new ListShowParameter();
            sourceForm.FormId = formId;
            sourceForm.PermissionItemId = "6e44119a58cb4a8e86f6c385e14a17ad";
            sourceForm.ListType = 3;
            sourceForm.IsShowApproved = true;
            sourceForm.MultiSelect = true;
            sourceForm.IsLookUp = true;
            sourceForm.IsShowUsed = true;
            sourceForm.OpenStyle.ShowType = ShowType.Modal;

            var localForm = MetaDataServiceHelper.Load(this.Context, formId, true) as FormMetadata;
            DataRuleFilterParamenter dataRuleFilter = new DataRuleFilterParamenter(formId)
            {
                PermissionItemId = "6e44119a58cb4a8e86f6c385e14a17ad",
                BusinessInfo = localForm.BusinessInfo,
            };
            var filterResult = PermissionServiceHelper.LoadDataRuleFilter(this.Context, dataRuleFilter);
            // The data rule filter is loaded for the same permission item the list uses.
            sourceForm.ListFilterParameter.Filter = StringUtils.JoinFilterString(sourceForm.ListFilterParameter.Filter, filterResult.FilterString, "AND");

            string bizOrgIds = MFGBillUtil.GetValue<string>(this.View.Model, "FOrgIds");
            // The organization filter applies only when organizations are chosen and the target
            // form has a main organization field.
            if (!ObjectUtils.IsNullOrEmptyOrWhiteSpace(bizOrgIds) && !ObjectUtils.IsNullOrEmpty(localForm.BusinessInfo.MainOrgField))
            {
                // Each comma part is parsed as a long and any part that does not parse becomes 0,
                // so only numbers reach the filter text; "100,abc" gives "100,0".
                string safeOrgIds = string.Join(",", bizOrgIds.Split(',').Select(s => { long orgId; return long.TryParse(s, out orgId) ? orgId.ToString() : "0"; }));
                // Several parts give an IN list, a single part an equality; "100,200" yields
                // "<key> IN (100,200)".
                string ids = bizOrgIds.Split(',').Count() != 1
                    ? $" {localForm.BusinessInfo.MainOrgField.Key} IN ({safeOrgIds}) "
                    : $" {localForm.BusinessInfo.MainOrgField.Key} = {safeOrgIds} ";
                sourceForm.ListFilterParameter.Filter = StringUtils.JoinFilterString(sourceForm.ListFilterParameter.Filter, ids, "AND");
            }

            string mrpBillComputeId = MFGBillUtil.GetValue<string>(this.View.Model, "FComputeIds");
            Dictionary<string, string> mrpBillInfo = new Dictionary<string, string>();
            // Without a compute id the list is not restricted by demand and mrpBillInfo stays
            // empty.
            if (!ObjectUtils.IsNullOrEmptyOrWhiteSpace(mrpBillComputeId))
            {
                var mrpBillNos = MFGBillUtil.GetValue<string>(this.View.Model, "FMrpBillNos");
                // Maps the run's compute id to its bill numbers, which are passed on to
                // BindSelBizEntrys after selection.
                mrpBillInfo.Add(mrpBillComputeId, mrpBillNos);

                var demandInfo = MRPOrderDSQueryServiceHelper.GetDemandInfoByComputeId(this.Context, formId, mrpBillComputeId);
                if (!ListUtils.IsEmpty(demandInfo))
                {
                    // Distinct relation entry ids of the run's demand; a row missing
                    // FRELATIONENTRYID contributes 0.
                    var demandEntryIds = demandInfo.Select(s => s.GetDynamicValue<long>("FRELATIONENTRYID", 0)).Distinct().ToArray();
                    // The ids are sent as a table-valued parameter and joined as alias SPTT on FID
                    // against the entry key field, limiting the list to entries that are demand of
                    // that run.
                    sourceForm.ExtJoinTables.Add(new ExtJoinTableDescription
                    {
                        TableName = StringUtils.GetSqlWithCardinality(demandEntryIds.Length, "@DemandEntryIds", 1, true),
                        TableNameAs = "SPTT",
                        FieldName = "FID",
                        ScourceKey = epkFieldKey
                    });
                    sourceForm.SqlParams.Add(new SqlParam("@DemandEntryIds", KDDbType.udt_inttable, demandEntryIds));
                }
                else
                {
                    // A run with no demand for this form yields "1=0", so the list shows nothing
                    // rather than every bill.
                    sourceForm.ListFilterParameter.Filter = StringUtils.JoinFilterString(sourceForm.ListFilterParameter.Filter, " 1=0 ", "AND");
                }
            }

            this.View.ShowForm(sourceForm, (result) =>
            {
                var sels = result.ReturnData as ListSelectedRowCollection;
                // Nothing happens when the user picks no rows or the view has gone away before the
                // list returns.
                if (!ListUtils.IsEmpty(sels) && this.View != null)
                {
                    List<Tuple<long, long>> selIds = new List<Tuple<long, long>>();
                    foreach (var row in sels)
                    {
                        long fid = 0;
                        long entryId = 0;
                        // Rows whose header key does not parse are skipped; an entry key that does
                        // not parse stays 0.
                        if (long.TryParse(row.PrimaryKeyValue, out fid))
                        {
                            long.TryParse(row.EntryPrimaryKeyValue, out entryId);
                            selIds.Add(new Tuple<long, long>(fid, entryId));
                        }
                    }
                    this.BindSelBizEntrys(formId, selIds, mrpBillInfo);
                    // AfterSelectBill is invoked only if this form defines an operation of that
                    // name, compared without regard to case.
                    if (!ListUtils.IsEmpty(this.View.BusinessInfo.GetForm().FormOperations))
                    {
                        var ops = this.View.BusinessInfo.GetForm().FormOperations.Where(w => StringUtils.EqualsIgnoreCase(w.Operation, "AfterSelectBill")).FirstOrDefault();
                        if (ops != null)
                        {
                            this.View.InvokeFormOperation("AfterSelectBill");
                        }
                    }
                }
            });
        }

        /// <summary>
        /// Delegates unchanged to the base class, keeping the binding available as an override
        /// point for subclasses.
        /// </summary>
        protected override void BindSelBizEntrys(string formId, List<Tuple<long, long>> bizIds, Dictionary<string, string> mrpBillInfo = null)
        {
            base.BindSelBizEntrys(formId, bizIds, mrpBillInfo);
        }
    }
}

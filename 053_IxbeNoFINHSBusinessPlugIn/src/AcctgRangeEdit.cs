/*
 * Drives the edit form of an accounting-range bill: a header holding an accounting system, an
 * accounting organization, an accounting policy and a dividing basis, and an entry grid whose rows
 * hold a stock organization, a warehouse and an owner. Header changes clear or refill the grid,
 * and every F7 lookup or typed number on a field goes through GetFilter, which builds a SQL
 * where-clause from the header values and the clicked row. When range bills already exist for the
 * header, those builders exclude combinations that other non-forbidden bills with the same header
 * already hold. Row state written by selection events (iCurrentRow, iF8CurrentSelRow,
 * lstSelRowCol, bAddRowByHand) is read later by row-creation and owner-filling code, so those
 * events must run first. Saving removes incomplete rows and rejects duplicates, deleting a saved
 * row is blocked when initial data uses it, and audit state decides whether the grid can be
 * edited.
 */
using Kingdee.BOS.Core;
using Kingdee.BOS.Core.Bill;
using Kingdee.BOS.Core.Bill.PlugIn;
using Kingdee.BOS.Core.Bill.PlugIn.Args;
using Kingdee.BOS.Core.DependencyRules;
using Kingdee.BOS.Core.DynamicForm;
using Kingdee.BOS.Core.DynamicForm.PlugIn.Args;
using Kingdee.BOS.Core.DynamicForm.PlugIn.ControlModel;
using Kingdee.BOS.Core.List;
using Kingdee.BOS.Core.Metadata;
using Kingdee.BOS.Core.Metadata.EntityElement;
using Kingdee.BOS.Core.SqlBuilder;
using Kingdee.BOS.Orm.DataEntity;
using Kingdee.BOS.Resource;
using Kingdee.BOS.ServiceHelper;
using Kingdee.BOS.Util;
using IxbeNo.FIN.Business.PlugIn;
using IxbeNo.FIN.Core;
using IxbeNo.FIN.Core.Util;
using IxbeNo.FIN.ServiceHelper;
using IxbeNo.FIN.HS.Common.BusinessEntity;
using IxbeNo.FIN.HS.Common.Core;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using CommonServiceHelper = IxbeNo.FIN.ServiceHelper.CommonServiceHelper;

namespace IxbeNo.FIN.HS.Business.PlugIn
{
    /// <summary>
    /// 核算范围划分
    /// </summary>
    public class AcctgRangeEdit : AbstractBillPlugIn
    {
        /// <summary>
        /// 核算体系字段
        /// </summary>
        private string strAcctgSysId = "FACCTGSYSTEMID";
        /// <summary>
        /// 核算组织字段
        /// </summary>
        private string strAcctgOrgId = "FACCTGORGID";
        /// <summary>
        /// 会计政策字段
        /// </summary>
        private string strAcctgPolId = "FACCTPOLICYID";
        /// <summary>
        /// 划分依据字段
        /// </summary>
        private string strDividedbais = "FDIVIDEDBASIS";
        /// <summary>
        /// 分录标识
        /// </summary>
        private string sEntryKey = "FEntity";

        /// <summary>
        /// 仓库字段
        /// </summary>
        private string strStockId = "FSTOCKID";
        /// <summary>
        /// 库存组织字段
        /// </summary>
        private string strStockOrgId = "FSTOCKORGID";
        /// <summary>
        /// Owner field key; together with strStockId and strStockOrgId it names the three row
        /// values that are looked up, compared for duplicates, filtered and locked by audit state.
        /// </summary>
        private string strOwner = "FOwner";

        /// <summary>
        /// 核算范围分录标识
        /// </summary>
        private string strAcctRangeEntry = "HS_ACCTGRANGEENTRY";

        /// <summary>
        /// 核算体系Id
        /// </summary>
        private long AcctSysID
        {
            // Reads the header accounting-system reference and returns its Id; an empty reference
            // yields 0, which BeforeCreateNewEntryRow and GetRangeInfo's callers treat as not yet
            // chosen.
            get
            {
                DynamicObject acctSysObj = this.Model.GetValue("FACCTGSYSTEMID") as DynamicObject;
                if (acctSysObj != null)
                {
                    return Convert.ToInt64(acctSysObj["Id"]);
                }
                return 0;
            }
        }
        /// <summary>
        /// 核算组织Id
        /// </summary>
        private long AcctOrgID
        {
            // Reads the header accounting-organization reference; 0 when it is empty, so filters
            // and the service calls below receive 0 rather than failing on a missing object.
            get
            {
                DynamicObject acctOrgObj = this.Model.GetValue("FACCTGORGID") as DynamicObject;
                if (acctOrgObj != null)
                {
                    return Convert.ToInt64(acctOrgObj["Id"]);
                }
                return 0;
            }
        }

        /// <summary>
        /// 会计政策Id
        /// </summary>
        private long AcctPolicyID
        {
            // Returns 0 when no policy is chosen; GetRangeInfo then returns null, so
            // IsExistsValuaMethod is false and no filter builder appends its NOT EXISTS exclusion
            // of ranges held by other bills.
            get
            {
                DynamicObject acctPolicyObj = this.Model.GetValue(strAcctgPolId) as DynamicObject;
                if (acctPolicyObj != null)
                {
                    return Convert.ToInt64(acctPolicyObj["Id"]);
                }
                return 0;
            }
        }

        /// <summary>
        /// Dividing basis as a number; the switches in this class read 0 as stock organization, 1
        /// as warehouse, 2 as owner, 3 as owner plus stock organization and 4 as owner plus
        /// warehouse.
        /// </summary>
        private long BaseType
        {
            get
            {
                // Convert.ToInt64 of a null value returns 0, so an unset basis is read as 0, the
                // stock-organization case, everywhere BaseType is switched on.
                return Convert.ToInt64(this.Model.GetValue(strDividedbais));
            }
        }

        /// <summary>
        /// The order of the checks matters: duplicates are tested with a message shown, incomplete
        /// rows are removed, and only then is the entry collection of the object being saved
        /// counted, so a grid with only incomplete rows ends in the prompt to enter detail rows.
        /// </summary>
        public override void BeforeSave(BeforeSaveEventArgs e)
        {
            // 明细数据重复性校验
            if (this.KeyFieldIsRepeat(true))
            {
                // A duplicate pair found by KeyFieldIsRepeat has already shown its row-number
                // message, so the save is cancelled with no further prompt.
                e.Cancel = true;
                return;
            }
            // Removes every row lacking a key field that the current basis requires; the entry
            // collection is then re-read from the saved object, and if it is null or empty the
            // save is cancelled.
            DeleteEmptyRowBeforeSave(e.DynamicObjects[0]);
            DynamicObjectCollection entryObjs = e.DynamicObjects[0].GetValue<DynamicObjectCollection>("HS_ACCTGRANGEENTRY");
            if (entryObjs == null || entryObjs.Count == 0)
            {
                e.Cancel = true;
                this.View.ShowMessage(ResManager.LoadKDString("请录入核算范围划分明细数据！", "015041000019561", SubSystemType.HS));
            }
        }
        /// <summary>
        /// Runs after data is bound: header key fields are locked through FinUtil, entries copied
        /// from another bill are discarded once, control enabling is recomputed from existing
        /// ranges, and an audited or auditing bill gets all row editors and the row toolbar
        /// disabled.
        /// </summary>
        public override void AfterBindData(EventArgs e)
        {
            base.AfterBindData(e);

            // 核算组织(核算体系、核算组织、划分科目)，只允许在新增操作状态时可录入
            FinUtil.FINStdLockField(View, new string[] { "FACCTGSYSTEMID", "FACCTGORGID", "FOWNER" });
            // isCopyBill is set by CopyData and must stay set until here, because SetDefaultValue,
            // reached earlier from BeforeBindData, reads it to keep the copied header; resetting
            // it makes later rebinds keep their rows.
            if (isCopyBill)
            {
                this.Model.DeleteEntryData(sEntryKey);
                isCopyBill = false;
                this.View.UpdateView(sEntryKey);
            }
            // 设置可维护规则
            SetControlEnable();
            // A bill in audit status B or C has every row locked here; EntityRowClick later
            // re-enables only rows that were not loaded from the database.
            if (IsBillAuditOrAuditing())
            {
                SetDeleteBarEnable(false);
                int iRowCount = this.View.Model.GetEntryRowCount(sEntryKey);
                for (int i = 0; i < iRowCount; i++)
                {
                    SetFieldEnable(false, i);
                }
            }
        }

        /// <summary>
        /// Records where the F7 pick landed and which rows were picked, for SetOwnerByStockOrg,
        /// which both this method and AfterCreateNewEntryRow call.
        /// </summary>
        public override void AfterF7Select(AfterF7SelectEventArgs e)
        {
            base.AfterF7Select(e);

            // 记录当前选中的行（即添加一行后，当行的位置）
            iF8CurrentSelRow = this.Model.GetEntryCurrentRowIndex(sEntryKey);
            lstSelRowCol = e.SelectRows;
            //库存组织
            if (StringUtils.EqualsIgnoreCase(e.FieldKey, strStockOrgId))
            {// 批量引入时，根据库存组织带出货主
                // Marks rows as coming from a batch pick, so AfterCreateNewEntryRow calls
                // SetOwnerByStockOrg for rows the grid creates; only the add-row toolbar button in
                // EntryBarItemClick sets the flag back to true.
                bAddRowByHand = false;
                // The owner fill runs now only when the picked rows fit from iCurrentRow, set in
                // BeforeF7Select, to the end of the grid; for example with 5 rows, clicked row 2
                // and 3 picks, 3 <= 5 - 2 passes, while 4 picks skip the fill here.
                if (e.SelectRows != null && e.SelectRows.Count <= (this.Model.GetEntryRowCount(sEntryKey) - iCurrentRow))
                {
                    SetOwnerByStockOrg();
                }
            }
        }

        /// <summary>
        /// Only marks the bill as a copy; SetDefaultValue skips header defaults and AfterBindData
        /// clears the copied entry rows when this flag is set.
        /// </summary>
        public override void CopyData(CopyDataEventArgs e)
        {
            base.CopyData(e);

            isCopyBill = true;
        }

        /// <summary>
        /// Stores the clicked row in iCurrentRow before building the filter, because the owner,
        /// stock-organization and warehouse filter builders read iCurrentRow rather than the row
        /// they are passed.
        /// </summary>
        public override void BeforeF7Select(BeforeF7SelectEventArgs e)
        {
            // 设置F7过滤条件
            string strFilter = "";
            // 记录当前单击位置（即添加一行后，当行的位置）
            iCurrentRow = e.Row;
            // 获取过滤条件
            strFilter = GetFilter(e.FieldKey.ToUpperInvariant(), e.Row);
            // 没有过滤条件，直接取消过滤
            if (strFilter == "")
            {
                // An empty filter means either no dividing basis or a builder that already showed
                // a prompt about a missing organization or policy, so the lookup is not opened at
                // all.
                e.Cancel = true;
            }
            else
            {
                // A non-empty filter, including the single space GetFilter returns for fields it
                // does not handle, is applied as the list filter.
                e.ListFilterParameter.Filter = strFilter;
            }
            string currKey = e.FieldKey.ToUpperInvariant();
            // Warehouse lookups under basis 1 or 4 switch off the list's own
            // organization-permission check, as the existing comment explains, before the
            // organization scope is set below.
            if (currKey == strStockId.ToUpperInvariant())
            {
                // Only bases 1 and 4 are covered; under bases 0, 2 and 3 the permission check
                // stays as the list parameter provides it.
                if (this.BaseType == 4 || this.BaseType == 1)
                {
                    //不检查用户业务组织有没有分配仓库（仓库资料支持跨业务组织共享，需要收集全部的租户业务组织）
                    ((ListShowParameter)e.DynamicFormShowParameter).ForbidCheckOrgsPermission = true;
                }
            }
            // For every basis except 4, the warehouse lookup is scoped to the business
            // organizations belonging to the current accounting system, fetched by its Id; an
            // unset system passes 0.
            if (currKey == strStockId.ToUpperInvariant() && this.BaseType != 4)
            {
                List<long> alllowOrgs = CommonServiceHelper.GetBusinessOrgIdsByAcctSysId(this.Context, this.AcctSysID);
                CommonBusinessUtils.UseMutiOrg(this.Context, this.AcctSysID, alllowOrgs, e, currKey);
            }
            // 仓库必须关联仓库组织，需要直接进行原生控制
            if (currKey == strStockId.ToUpperInvariant() && this.BaseType == 4)
            {
                // Under basis 4 the organization scope is applied with no organization list, per
                // the existing comment on the native control for warehouses.
                BaseFunction.UseMutiOrg(this.Context, null, e, currKey);
            }
        }

        /// <summary>
        /// Handles a value typed as a number instead of picked through F7; it shares GetFilter with
        /// BeforeF7Select but cannot cancel, so an empty or whitespace filter is replaced by a
        /// condition matching nothing.
        /// </summary>
        public override void BeforeSetItemValueByNumber(BeforeSetItemValueByNumberArgs e)
        {
            string filter = ""; // 设置F7过滤条件
            // Set before GetFilter for the same reason as in BeforeF7Select: the filter builders
            // read iCurrentRow.
            iCurrentRow = e.Row; // 记录当前单击位置（即添加一行后，当行的位置）
            // 获取过滤条件
            filter = GetFilter(e.BaseDataFieldKey.ToUpperInvariant(), e.Row);
            // IsNullOrWhiteSpace also catches the single space GetFilter returns for unhandled
            // fields, so those fields fall into this branch as well.
            if (string.IsNullOrWhiteSpace(filter))
            {
                // In multi-organization mode an empty filter always becomes an always-false
                // condition, so no typed number resolves, for example for an owner while the
                // header is incomplete.
                if (this.Context.IsMultiOrg)
                {
                    e.Filter = " 1=2 ";  // 清空代码时ShowTag为False，不走任何过滤条件(供应商、货主)
                    return;
                }
                else if (e.BaseDataFieldKey.ToUpperInvariant().Equals("FSTOCKORGID"))
                {
                    // In single-organization mode the stock-organization field keeps the empty
                    // filter, so a typed number is not restricted; every other field falls through
                    // to the always-false condition.
                    e.Filter = filter;
                    return;
                }

                e.Filter = " 1=2";
            }
            else
                e.Filter = filter;
        }

        /// <summary>
        /// Reacts to header changes; switching on the upper-cased key lets these cases match
        /// whatever case the field key has.
        /// </summary>
        public override void DataChanged(DataChangedEventArgs e)
        {
            base.DataChanged(e);
            switch (e.Field.Key.ToUpperInvariant())
            {
                // A new accounting organization clears the grid in multi-organization mode, then
                // looks up a default policy; when none is found the policy and the row refill
                // below are left untouched.
                case "FACCTGORGID":
                    // 多核算组织，清除分录数据
                    this.ClearWhenDataChanged();
                    long AcctPolicyId = GetDefAcctPolicyId();
                    if (AcctPolicyId == 0)
                    {
                        break;
                    }
                    View.Model.SetValue("FACCTPOLICYID", AcctPolicyId);
                    // Refills or clears the row stock organizations for the current basis;
                    // UpdateEntityObjects does nothing in multi-organization mode.
                    UpdateEntityObjects(Convert.ToInt32(this.Model.GetValue(strDividedbais)));
                    break;
                case "FACCTPOLICYID":
                    // 多核算组织，清除分录数据
                    this.ClearWhenDataChanged();
                    // With a policy chosen, owner rows are prefilled (basis 2 only) and the basis
                    // and valuation-method controls are re-evaluated against ranges already saved
                    // for this header.
                    if (this.AcctPolicyID > 0)
                    {
                        SetDefOwnerValue();
                        SetControlEnable();
                    }
                    // In standard edition the entry rows are deleted outright whenever the policy
                    // changes.
                    if (this.Context.IsStandardEdition()) // 标准版下隐藏了分录信息，需要在切换核算组织时清除库存组织、货主之类的数据
                    {
                        this.Model.DeleteEntryData(sEntryKey);
                    }
                    break;
                case "FDIVIDEDBASIS": // 划分依据
                    // Standard edition deletes every row; iterating from the last index down keeps
                    // each remaining index valid, since removing row i does not shift rows before
                    // it.
                    if (this.Context.IsStandardEdition())
                    {
                        // 标准版下清除所有分录数据
                        int iRowCount = View.Model.GetEntryRowCount(sEntryKey);
                        for (int i = iRowCount - 1; i >= 0; i--)
                        {
                            View.Model.DeleteEntryRow(sEntryKey, i);
                        }
                    }
                    else
                    {
                        // Outside standard edition the rows are refilled for the new basis in
                        // single-organization mode, and in multi-organization mode basis 2 shows
                        // the notice about enabling inventory for all stock organizations.
                        UpdateEntityObjects(Convert.ToInt32(this.Model.GetValue(strDividedbais)));
                        // 多组织并且划分依据为货主未启用库存
                        int iType = Convert.ToInt32(this.Model.GetValue(strDividedbais));
                        if (View.Context.IsMultiOrg && (iType == 2))
                        {
                            this.View.ShowMessage(ResManager.LoadKDString("由于星空支持多组织库存委托保管，为了保证初始数据完整性，当划分依据为货主时，需要账套下所有具有库存职能的业务组织启用库存。如需分批启用库存组织，请切换为“货主+库存组织”的划分依据。", "003043000026008", SubSystemType.HS));
                        }
                    }
                    break;
                // A new accounting system clears the grid in multi-organization mode, like the
                // organization and policy cases.
                case "FACCTGSYSTEMID":
                    // 多核算组织，清除分录数据
                    this.ClearWhenDataChanged();
                    break;
                default:
                    break;
            }
        }

        #region 初始化，插件增加规则
        /// <summary>
        /// Besides resetting ParentId, registers ClearStockOrg in multi-organization mode as a
        /// value-changed rule on the header fields FDIVIDEDBASIS and FACCTGORGID.
        /// </summary>
        public override void OnInitialize(InitializeEventArgs e)
        {
            base.OnInitialize(e);
            this.View.OpenParameter.ParentId = 0;
            if (this.Context.IsMultiOrg)
            {
                var tmpRule = this.View.RuleContainer.AddPluginRule("FBillHead", RaiseEventType.ValueChanged, ClearStockOrg, new string[] { "FDIVIDEDBASIS", "FACCTGORGID" });
                // The rule is removed and reinserted at index 0, placing it ahead of every rule
                // already in the container's list.
                this.View.RuleContainer.Rules.Remove(tmpRule);
                this.View.RuleContainer.Rules.Insert(0, tmpRule);
            }
        }
        #endregion
        /// <summary>
        /// Blocks a new row in standard edition while the accounting system and organization are
        /// set but no policy is, so rows are not entered against an incomplete header.
        /// </summary>
        public override void BeforeCreateNewEntryRow(BeforeCreateNewEntryEventArgs e)
        {
            base.BeforeCreateNewEntryRow(e);
            // 标准版判断会计政策，11.0标准版会暴露会计政策
            if (this.Context.IsStandardEdition() && AcctPolicyID == 0 && AcctSysID != 0 && AcctOrgID != 0)
            {
                this.View.ShowMessage(ResManager.LoadKDString("请先选择所属会计政策！", "003043000000379", SubSystemType.HS));
                e.Cancel = true;
            }
        }

        //新增分录行赋值
        public override void AfterCreateNewEntryRow(CreateNewEntryEventArgs e)
        {
            // Defaults new-row fields from the current login organization, then fills owners for
            // batch-picked rows. Example: standard edition, single organization, basis 3 gives the
            // row both the owner and the stock organization of the current organization; basis 2
            // gives only the owner.
            base.AfterCreateNewEntryRow(e);
            // 根据划分依据设置值
            int iType = Convert.ToInt32(this.Model.GetValue(strDividedbais));
            //标准单组织，货主=当前登录业务组织
            if (this.Context.IsStandardEdition() && (iType == 2 || iType == 4 || iType == 3))
            {
                // Standard edition with an owner-based basis (2, 3 or 4) takes the current
                // organization as the owner.
                this.View.Model.SetItemValueByID(strOwner, this.View.Context.CurrentOrganizationInfo.ID, e.Row);
            }
            //非多组织-库存组织=当前登录业务组织
            if (!this.View.Context.IsMultiOrg && (iType == 1 || iType == 4 || iType == 0 || iType == 3))
            {
                // Without multi-organization, every basis that carries a stock organization (0, 1,
                // 3, 4) takes the current organization as it; basis 2 is left empty.
                this.View.Model.SetItemValueByID(strStockOrgId, this.View.Context.CurrentOrganizationInfo.ID, e.Row);
            }
            // Only rows created by an F7 batch pick reach SetOwnerByStockOrg; rows added from the
            // toolbar keep bAddRowByHand true.
            if (!bAddRowByHand)
            {
                this.SetOwnerByStockOrg();
            }
        }

        #region 记录当前工具栏动作，是手动添加行还是引入
        /// <summary>
        /// Tracks whether the next rows come from the add-row button, resetting the batch-pick mode
        /// that AfterF7Select sets for the stock-organization field.
        /// </summary>
        public override void EntryBarItemClick(BarItemClickEventArgs e)
        {
            base.EntryBarItemClick(e);
            if (e.BarItemKey.ToUpperInvariant() == "TBADDROW")
            {
                bAddRowByHand = true;
            }
        }
        #endregion
        /// <summary>
        /// Adjusts grid editability after a successful operation; failed or result-less operations
        /// change nothing.
        /// </summary>
        public override void AfterDoOperation(AfterDoOperationEventArgs e)
        {
            base.AfterDoOperation(e);
            if (e.OperationResult != null && e.OperationResult.IsSuccess)
            {
                switch (e.Operation.Operation.ToUpperInvariant())
                {
                    case "SAVE":
                        // After save the grid is locked only when the bill is already in audit
                        // status B or C; an ordinary save leaves rows editable.
                        if (!this.IsBillAuditOrAuditing())
                        {
                            return;
                        }
                        //保存之后不可编辑删除行
                        SetDeleteBarEnable(false);
                        int iRowCnt = this.View.Model.GetEntryRowCount(sEntryKey);
                        for (int i = 0; i < iRowCnt; i++)
                        {
                            this.SetFieldEnable(false, i);
                        }
                        break;
                    // Submit and audit lock the row toolbar and every row's owner, warehouse and
                    // stock-organization editors without checking the status.
                    case "SUBMIT":
                    case "AUDIT":
                        SetDeleteBarEnable(false);
                        int iRowCount = this.View.Model.GetEntryRowCount(sEntryKey);
                        for (int i = 0; i < iRowCount; i++)
                        {
                            SetFieldEnable(false, i);
                        }
                        break;
                    // Unaudit re-enables the toolbar and every row, undoing the lock applied by
                    // submit, audit or binding.
                    case "UNAUDIT":
                        // 反审核后可编辑
                        SetDeleteBarEnable(true);
                        int iCount = this.View.Model.GetEntryRowCount(sEntryKey);
                        for (int i = 0; i < iCount; i++)
                        {
                            SetFieldEnable(true, i);
                        }
                        break;
                    default:
                        break;
                }
            }
        }

        /// <summary>
        /// Recomputes editability for the clicked row only; the delete, batch-fill and insert
        /// toolbar items follow the clicked row's state.
        /// </summary>
        public override void EntityRowClick(EntityRowClickEventArgs e)
        {
            // 审核(已审核、审核中），仅未保存到数据库的行可编辑删除
            base.EntityRowClick(e);

            Entity entity = this.View.BillBusinessInfo.GetEntity(sEntryKey);
            // The row's data object is read so its DataEntityState can tell rows loaded from the
            // database from rows added in this session.
            DynamicObject dyobj = View.Model.GetEntityDataObject(entity, e.Row);
            // An unaudited bill makes the clicked row and the toolbar editable, undoing any
            // per-row lock set earlier.
            if (!IsBillAuditOrAuditing())
            {
                SetDeleteBarEnable(true);
                SetFieldEnable(true, e.Row);
                return;
            }
            // On an audited or auditing bill only rows never saved remain editable and deletable;
            // saved rows stay locked.
            bool isFromDataBase = dyobj.DataEntityState.FromDatabase;
            SetDeleteBarEnable(!isFromDataBase);
            SetFieldEnable(!isFromDataBase, e.Row);
        }
        /// <summary>
        /// Blocks deleting a saved row when initial data already uses its stock organization,
        /// warehouse or owner. New bills delete freely, and so does any bill whose grid currently
        /// holds a duplicate pair, checked without a message.
        /// </summary>
        public override void BeforeDeleteRow(BeforeDeleteRowEventArgs e)
        {
            base.BeforeDeleteRow(e);
            int DeleteRow = e.Row;
            long stockOrgID = 0;
            long StockID = 0;
            long OwnerID = 0;
            // 新增状态可以删除
            if (this.View.OpenParameter.Status == OperationStatus.ADDNEW || KeyFieldIsRepeat(false))
            {
                return;
            }
            DynamicObject acctSysObj = (DynamicObject)this.Model.DataObject["ACCTGSYSTEMID"];
            DynamicObject acctOrgObj = (DynamicObject)this.View.Model.DataObject["ACCTGORGID"];
            DynamicObject acctPolicyObj = (DynamicObject)this.View.Model.DataObject["ACCTPOLICYID"];

            long acctSysID = Convert.ToInt64(acctSysObj["Id"]);
            long acctOrgID = Convert.ToInt64(acctOrgObj["Id"]);
            long acctPolicyID = Convert.ToInt64(acctPolicyObj["Id"]);

            string acctSysNumber = acctSysObj["Number"].ToString();
            string acctOrgNumber = acctOrgObj["Number"].ToString();
            string acctPolicyNumber = acctPolicyObj["Number"].ToString();

            string faultMsg = "";
            // 所属核算组织是否启用核算体系
            bool bIsEnabled = CommonBusinessUtils.CheckSystemEnabled(this.Context, acctSysID, acctOrgID,
                                    acctPolicyID, acctSysNumber, acctOrgNumber, acctPolicyNumber, out faultMsg);
            // Whether initial entry has ended for this organization, system and policy;
            // CheckHasBusiness runs its initial-inventory query only when this is true.
            bool bInited = CommonServiceHelper.IsEndInit(this.Context, acctOrgID, acctSysID, acctPolicyID, "HS");
            // Only edit status with the system enabled is checked; any other status lets the
            // deletion proceed.
            if (this.View.OpenParameter.Status == OperationStatus.EDIT)
            {
                // 核算组织已启用核算体系
                if (bIsEnabled)
                {
                    // 没有填写信息
                    if (GetStockID(DeleteRow) == 0 && GetStockOrgID(DeleteRow) == 0 && GetOwnerID(DeleteRow) == 0)
                    {
                        return;
                    }
                    int iType = Convert.ToInt32(this.Model.GetValue("FDIVIDEDBASIS"));
                    // Passes only the IDs that the basis uses and 0 for the others. Example: basis
                    // 3 passes the row's stock organization and owner with warehouse 0; basis 1
                    // passes only the warehouse.
                    switch (iType)
                    {
                        case 0:
                            {
                                stockOrgID = GetStockOrgID(DeleteRow);
                                CheckHasBusiness(e, iType, DeleteRow, stockOrgID, 0, 0, bInited);
                                break;
                            }
                        case 1:
                            {
                                StockID = GetStockID(DeleteRow);
                                CheckHasBusiness(e, iType, DeleteRow, 0, StockID, 0, bInited);
                                break;
                            }
                        case 2:
                            {
                                OwnerID = GetOwnerID(DeleteRow);
                                CheckHasBusiness(e, iType, DeleteRow, 0, 0, OwnerID, bInited);
                                break;
                            }
                        case 3:
                            {
                                OwnerID = GetOwnerID(DeleteRow);
                                stockOrgID = GetStockOrgID(DeleteRow);
                                CheckHasBusiness(e, iType, DeleteRow, stockOrgID, 0, OwnerID, bInited);
                                break;
                            }
                        case 4:
                            {
                                OwnerID = GetOwnerID(DeleteRow);
                                StockID = GetStockID(DeleteRow);
                                CheckHasBusiness(e, iType, DeleteRow, 0, StockID, OwnerID, bInited);
                                break;
                            }
                    }
                }
            }
        }
        /// <summary>
        /// 根据库存组织带出货主
        /// </summary>
        private void SetOwnerByStockOrg()
        {
            // Reads the owner already on the row where the F7 pick landed; it is copied onto the
            // following picked rows.
            DynamicObject ownerObj = this.Model.GetValue(strOwner, iF8CurrentSelRow) as DynamicObject;
            long lOwnerID = (ownerObj == null) ? 0 : Convert.ToInt64(ownerObj["Id"]);
            int iType = Convert.ToInt32(View.Model.GetValue(strDividedbais));
            // Nothing was picked, so there are no rows to fill.
            if (lstSelRowCol == null || lstSelRowCol.Count == 0)
            {
                return;
            }
            // 当前库存组织带出的货主值
            if ((iType == 3 || iType == 4) && lOwnerID > 0)
            {
                int iSeq = 1;
                // 明细数据从F7选中所在行开始算起，库存组织带出的货主
                for (int iCurrRow = iF8CurrentSelRow + 1; iCurrRow <= iF8CurrentSelRow + lstSelRowCol.Count - 1; iCurrRow++)
                {
                    this.View.Model.SetValue(strStockOrgId, lstSelRowCol[iSeq].PrimaryKeyValue, iCurrRow);
                    this.View.Model.SetValue(strOwner, lOwnerID, iCurrRow);
                    iSeq++;
                }
            }
        }

        /// <summary>
        /// 核算体系/核算组织/会计政策发生变化时，清空明细数据
        /// </summary>
        private void ClearWhenDataChanged()
        {
            // Only multi-organization mode clears rows on header changes; single-organization
            // grids are refilled by UpdateEntityObjects instead.
            if (this.Context.IsMultiOrg)
            {
                this.View.Model.DeleteEntryData(sEntryKey);
                this.View.UpdateView(sEntryKey);
            }
        }

        /// <summary>
        /// 检查是否有业务发生
        /// </summary>
        /// <param name="e">删除行事件</param>
        /// <param name="baseType">根据baseType判断要查询的业务</param>
        /// <param name="iRow">点击行</param>
        /// <param name="stockOrgId">库存组织</param>
        /// <param name="stockId">仓库</param>
        /// <param name="OwnerId">货主</param>
        /// <param name="isEndInit">是否期初录入</param>
        private void CheckHasBusiness(BeforeDeleteRowEventArgs e, int baseType, int iRow, long stockOrgId, long stockId, long OwnerId, bool isEndInit)
        {
            // Builds two filters from the row's IDs: sqlFilterIE for the initial-calculation form
            // HS_INITCALCULATE and sqlFilterIS for the initial inventory form STK_InvInit. Any
            // match cancels the deletion and names the row's values in the message.
            DynamicObjectCollection dynamicObjs = null;
            StringBuilder sqlFilterIE = new StringBuilder();
            StringBuilder sqlFilterIS = new StringBuilder();
            string sMsg = string.Empty;
            switch (baseType)
            {
                // Bases 0 and 1 use the same column condition for both forms; a zero ID leaves
                // both filters empty, so no query runs.
                case 0:
                    //库存组织
                    if (stockOrgId != 0)
                    {
                        sqlFilterIE.AppendFormat(" FSTOCKORGID={0}", stockOrgId);
                        sqlFilterIS.AppendFormat(" FSTOCKORGID={0}", stockOrgId);
                        sMsg = ResManager.LoadKDString("库存组织", "003043000000367", SubSystemType.HS) + GetStockOrgNum(iRow);
                    }
                    break;
                case 1:
                    //仓库
                    if (stockId != 0)
                    {
                        sqlFilterIE.AppendFormat(" FSTOCKID={0}", stockId);
                        sqlFilterIS.AppendFormat(" FSTOCKID={0}", stockId);
                        sMsg = ResManager.LoadKDString("仓库", "003043000000370", SubSystemType.HS) + GetStockNum(iRow);
                    }
                    break;
                case 2:
                    //货主
                    if (OwnerId != 0)
                    {
                        sqlFilterIE.AppendFormat(" FOWNERID={0}", OwnerId);
                        // The inventory form stores the owner as a header owner ID with an owner
                        // type, so its filter also requires owner type 'BD_OwnerOrg'.
                        sqlFilterIS.AppendFormat(" (FOwnerTypeIdHead='BD_OwnerOrg' and FOwnerIdHead={0} )", OwnerId);
                        sMsg = ResManager.LoadKDString("货主", "003043000000373", SubSystemType.HS) + GetOwnerNum(iRow);
                    }
                    break;
                case 3:
                    //货主+库存组织
                    if (OwnerId != 0)
                    {
                        sqlFilterIE.AppendFormat(" FOWNERID={0}", OwnerId);
                        // For basis 3 the inventory filter is built only when an owner is present;
                        // with an owner of 0 it stays empty and only the initial-calculation check
                        // runs on the stock organization.
                        sqlFilterIS.AppendFormat(" (FOwnerTypeIdHead='BD_OwnerOrg' and FOwnerIdHead={0} and FSTOCKORGID={1})", OwnerId, stockOrgId);
                        sMsg = ResManager.LoadKDString("货主", "003043000000373", SubSystemType.HS) + GetOwnerNum(iRow);
                    }
                    if (stockOrgId != 0)
                    {
                        // The stock-organization condition joins with 'and' only when an owner
                        // condition precedes it. Example: owner 100 and stock organization 200
                        // give ' FOWNERID=100 and FSTOCKORGID=200'.
                        if (string.IsNullOrEmpty(sqlFilterIE.ToString()))
                        {
                            sqlFilterIE.AppendFormat(" FSTOCKORGID={0}", stockOrgId);
                        }
                        else
                        {
                            sqlFilterIE.AppendFormat(" and FSTOCKORGID={0}", stockOrgId);
                        }
                        // The message text grows to the owner number followed by the
                        // stock-organization number.
                        sMsg += ResManager.LoadKDString("库存组织", "003043000000367", SubSystemType.HS) + GetStockOrgNum(iRow);
                    }
                    break;
                case 4:
                    //货主+仓库
                    if (OwnerId != 0)
                    {
                        sqlFilterIE.AppendFormat(" FOWNERID={0}", OwnerId);
                        // Basis 4 mirrors basis 3 with the warehouse in place of the stock
                        // organization.
                        sqlFilterIS.AppendFormat(" (FOwnerTypeIdHead='BD_OwnerOrg' and FOwnerIdHead={0} and FSTOCKID={1})", OwnerId, stockId);
                        sMsg = ResManager.LoadKDString("货主", "003043000000373", SubSystemType.HS) + GetOwnerNum(iRow);
                    }
                    if (stockId != 0)
                    {
                        if (string.IsNullOrEmpty(sqlFilterIE.ToString()))
                        {
                            sqlFilterIE.AppendFormat(" FSTOCKID={0}", stockId);
                        }
                        else
                        {
                            sqlFilterIE.AppendFormat(" and FSTOCKID={0}", stockId);
                        }
                        sMsg += ResManager.LoadKDString("仓库", "003043000000370", SubSystemType.HS) + GetStockNum(iRow);
                    }
                    break;
                default:
                    break;
            }
            // The initial-calculation check runs first; a hit cancels, shows the message and
            // returns, so the inventory check is skipped.
            if (!string.IsNullOrWhiteSpace(sqlFilterIE.ToString()))
            {
                // 初始化单据增加核算范围过滤
                QueryBuilderParemeter _paramIE = new QueryBuilderParemeter
                {
                    FormId = "HS_INITCALCULATE",
                    SelectItems = SelectorItemInfo.CreateItems("FMATERIALID"),
                    FilterClauseWihtKey = sqlFilterIE.ToString()
                };
                dynamicObjs = QueryServiceHelper.GetDynamicObjectCollection(this.Context, _paramIE);
                if (dynamicObjs != null && dynamicObjs.Count > 0)
                {
                    e.Cancel = true;
                    //界面提示：初始化设置： 该[库存组织###]已有业务发生，不允许删除！
                    this.View.ShowMessage(string.Format(ResManager.LoadKDString("该{0}已有业务发生，不允许删除！", "003043000000376", SubSystemType.HS), sMsg));
                    return;
                }
            }
            // 期初只检查，财务已期初的核算范围以及库存定义的期初设置
            if (!string.IsNullOrWhiteSpace(sqlFilterIS.ToString()))
            {
                // The initial inventory form is queried only after initial entry has ended, as
                // reported by IsEndInit in BeforeDeleteRow.
                if (isEndInit)
                {
                    // 期初库存
                    QueryBuilderParemeter _paramIS = new QueryBuilderParemeter
                    {
                        FormId = "STK_InvInit",
                        SelectItems = SelectorItemInfo.CreateItems("FMATERIALID"),
                        FilterClauseWihtKey = sqlFilterIS.ToString()
                    };
                    dynamicObjs = QueryServiceHelper.GetDynamicObjectCollection(this.Context, _paramIS);
                    if (dynamicObjs != null && dynamicObjs.Count > 0)
                    {
                        e.Cancel = true;
                        //界面提示：期初设置： 该[库存组织###]已有业务发生，不允许删除！
                        this.View.ShowMessage(string.Format(ResManager.LoadKDString("该{0}已有业务发生，不允许删除！", "003043000000376", SubSystemType.HS), sMsg));
                    }
                }
            }
        }
        #region  初始化

        /// <summary>
        /// Fills header defaults for a new bill only. Without a parent view the defaults come from
        /// context; with one, the accounting system, organization and policy come from the parent's
        /// custom open parameters.
        /// </summary>
        public override void BeforeBindData(EventArgs e)
        {
            base.BeforeBindData(e);
            if (this.View.OpenParameter.Status == OperationStatus.ADDNEW)
            {
                if (this.View.ParentFormView == null)
                {
                    SetDefaultValue();
                    return;
                }
                object oAcctSysId = this.View.ParentFormView.OpenParameter.GetCustomParameter("FAcctgSystemID");
                object oAcctOrgId = this.View.ParentFormView.OpenParameter.GetCustomParameter("FAcctgOrgID");
                object oAcctPolicyId = this.View.ParentFormView.OpenParameter.GetCustomParameter("FacctgPolID");
                // Missing parent parameters become 0, and SetDefaultValue replaces each 0 with its
                // own default lookup.
                long lAcctSysId = (oAcctSysId == null) ? 0 : Convert.ToInt64(oAcctSysId);
                long lOrgId = (oAcctOrgId == null) ? 0 : Convert.ToInt64(oAcctOrgId);
                long lAcctPolicyId = (oAcctPolicyId == null) ? 0 : Convert.ToInt64(oAcctPolicyId);

                this.SetDefaultValue(lAcctSysId, lOrgId, lAcctPolicyId);
            }
        }
        #endregion
        #region 通用方法
        /// <summary>
        /// 获取F7过滤条件
        /// </summary>
        /// <param name="strToUpper">标识源头，大写</param>
        /// <param name="iRow">当前点击行</param>
        /// <returns></returns>
        private string GetFilter(string strToUpper, int iRow)
        {
            // Routes a field key to its filter builder. An empty result makes BeforeF7Select
            // cancel the lookup, and the builders return empty after prompting for a missing
            // organization or policy.
            StringBuilder sbFilter = new StringBuilder();
            // 没有选择划分依据
            if (this.Model.GetValue("FDIVIDEDBASIS") == null || string.IsNullOrEmpty(this.Model.GetValue("FDIVIDEDBASIS").ToString()))
            {
                return "";
            }

            long lOrgId = 0;
            // 库存组织
            DynamicObject stkObj = this.Model.GetValue(strStockOrgId, iRow) as DynamicObject;
            if (stkObj != null)
            {
                lOrgId = Convert.ToInt64(stkObj["Id"]);
            }
            switch (strToUpper.ToString())
            {
                case "FACCTGSYSTEMID":
                    // Accounting-system lookups only require document status 'C' and forbid status
                    // 'A'.
                    return "FDOCUMENTSTATUS = 'C' AND FFORBIDSTATUS = 'A' ";
                case "FACCTGORGID":
                    return GetAcctOrgFilter(sbFilter);
                // Warehouses under basis 4 use the owner-plus-warehouse exclusion; every other
                // basis uses the plain warehouse filter.
                case "FSTOCKID":
                    if (this.BaseType == 4)
                    {
                        return GetOwnerNStockBaseStockFilter(sbFilter, lOrgId);
                    }
                    return GetStockBaseStockFilter(sbFilter, lOrgId);
                // Bases 3 and 4 use the owner-plus-stock-organization filter; other bases use the
                // plain stock-organization filter.
                case "FSTOCKORGID":
                    if (this.BaseType == 3 || this.BaseType == 4)
                    {
                        return GetOwnerNStockOrgBaseStockOrgFilter(sbFilter);
                    }
                    return GetStockOrgBaseStockOrgFilter(sbFilter, iRow);
                case "FOWNER":
                    return GetOwnerFilter(sbFilter);
                // A policy lookup needs an organization first; the prompt and empty result cancel
                // the lookup.
                case "FACCTPOLICYID":
                    if (this.AcctOrgID == 0)
                    {
                        this.View.ShowMessage(ResManager.LoadKDString("请先选择核算组织！", "003043000000589", SubSystemType.HS));
                        return "";
                    }
                    return CommonBusinessUtils.GetAcctpolicyFilter(this.AcctSysID, this.AcctOrgID);
                default:
                    break;
            }
            // Unhandled fields get a single space rather than an empty string, so BeforeF7Select
            // applies no restriction instead of cancelling; BeforeSetItemValueByNumber treats it
            // as blank.
            return " ";
        }
        #endregion
        #region 过滤条件
        /// <summary>
        /// 货主过滤 
        /// 过滤条件：启用核算体系的核算组织+已启用库存+已启用当前状态的会计政策 - 已维护的货主
        /// </summary>
        /// <param name="sb"></param>
        /// <returns></returns>
        private string GetOwnerFilter(StringBuilder sb)
        {
            // 核算组织
            DynamicObject AcctOrgObj = this.Model.GetValue(strAcctgOrgId) as DynamicObject;
            // A missing organization reference skips to the else branch; a present one with Id 0,
            // or a missing policy, prompts and returns empty so the lookup is cancelled.
            if (AcctOrgObj != null)
            {
                long lAcctOrgId = Convert.ToInt64(AcctOrgObj["Id"]);
                if (lAcctOrgId == 0)
                {
                    this.View.ShowMessage(ResManager.LoadKDString("请先选择所属核算组织！", "003043000000580", SubSystemType.HS));
                    return "";
                }
                if (this.AcctPolicyID == 0)
                {
                    this.View.ShowMessage(ResManager.LoadKDString("请先选择所属会计政策！", "003043000000379", SubSystemType.HS));
                    return "";
                }
                // 核算体系
                DynamicObject AcctSysObj = this.Model.GetValue(strAcctgSysId) as DynamicObject;
                // Base condition: an audited, non-forbidden business organization that is a
                // sub-organization of the chosen accounting organization within the chosen,
                // enabled accounting system. OrgFieldNameNoAs correlates the EXISTS subquery to
                // the candidate organization.
                long lAcctSysId = Convert.ToInt64(AcctSysObj["Id"]);
                // 货主
                sb.AppendLine(" fdocumentstatus = 'C' AND fforbidstatus = 'A' and FIsBusinessOrg = 1");
                sb.AppendLine("  and (EXISTS (SELECT 1 ");
                sb.AppendFormat(" \t\tfrom {0} org0", "T_ORG_ACCOUNTSYSTEM");
                sb.AppendFormat(" \t\tinner join {0} org1 on org0.FAcctSystemId=org1.FAcctSystemId", "T_ORG_ACCTSYSENTRY");
                sb.AppendFormat(" \t\tINNER JOIN {0} org2 ON org1.fentryid = org2.fentryid ", "T_ORG_ACCTSYSDETAIL");
                sb.AppendFormat(" \t\tWHERE org2.fsuborgid = {0}  and org0.FDOCUMENTSTATUS='C' and org0.FFORBIDSTATUS='A'", OrgFieldNameNoAs);
                sb.AppendFormat(" \t\tAND org1.fmainorgid ={0} and org0.FAcctSystemId={1}) ", lAcctOrgId, lAcctSysId);
                sb.AppendLine(" \t )");
                // 是否已录入定义
                StringBuilder sbInitDef = new StringBuilder();
                // The NOT EXISTS part is built separately; its closing parenthesis is appended in
                // whichever basis branch below uses it.
                sbInitDef.AppendLine("  AND NOT EXISTS (SELECT 1 ");
                sbInitDef.AppendFormat(" FROM {0} hs1 ", "T_HS_ACCTGRANGE");
                sbInitDef.AppendFormat(" INNER JOIN {0} hs2 ON hs1.facctgrangeid = hs2.facctgrangeid ", "T_HS_ACCTGRANGEENTRY");
                sbInitDef.AppendFormat(" WHERE hs1.fforbidstatus = 'A' AND hs2.FOwnerID = {2} and hs1.FACCTGSYSTEMID={0}  and hs1.FACCTGORGID = {1} ", lAcctSysId, lAcctOrgId, OrgFieldNameNoAs);
                sbInitDef.AppendFormat(" and hs1.FACCTPOLICYID={0}", this.AcctPolicyID);
                sbInitDef.AppendFormat(" and hs1.FDIVIDEDBASIS={0}", this.BaseType);
                // When editing, this bill's own ID is excluded so its saved rows do not hide their
                // own owners.
                if (this.View.OpenParameter.Status == OperationStatus.EDIT)
                {
                    long lId = Convert.ToInt64(this.Model.DataObject["Id"]);
                    sbInitDef.AppendFormat(" and hs1.FACCTGRANGEID <>{0}", lId);
                }
                // Without any saved range for this header there is nothing to exclude, so only the
                // base condition is returned.
                if (!IsExistsValuaMethod())
                {
                    return sb.ToString();
                }
                // Basis 3 excludes owners already paired with the current row's stock organization
                // on another bill; with no stock organization on the row it falls through to the
                // plain condition.
                if (BaseType == 3 && GetStockOrgID(iCurrentRow) > 0)
                {
                    sb.AppendLine(sbInitDef.ToString());
                    sb.AppendFormat(" and hs2.FSTOCKORGID={0}", GetStockOrgID(iCurrentRow));
                    sb.AppendLine(")");
                    return sb.ToString();
                }
                else if (BaseType == 4 && GetStockID(iCurrentRow) > 0)
                {
                    // Basis 4 excludes owners already paired with the row's stock organization and
                    // warehouse; rows without a warehouse get the base condition only.
                    sb.AppendLine(sbInitDef.ToString());
                    sb.AppendFormat(" and hs2.FSTOCKORGID={0} and hs2.FSTOCKID={1}", GetStockOrgID(iCurrentRow), GetStockID(iCurrentRow));
                    sb.AppendLine(")");
                    return sb.ToString();
                }
                else if (BaseType == 2)
                {
                    // Basis 2 excludes any owner already recorded on another bill with the same
                    // header and basis.
                    sb.AppendLine(sbInitDef.ToString());
                    sb.AppendLine(")");
                    return sb.ToString();
                }
            }
            else
            {
                // A missing organization reference shows the prompt except in standard edition; sb
                // is still empty, so the empty result cancels the lookup either way.
                if (!this.Context.IsStandardEdition())
                {
                    this.View.ShowMessage(ResManager.LoadKDString("请先选择所属核算组织！", "003043000000580", SubSystemType.HS));
                }
            }
            return sb.ToString();
        }

        /// <summary>
        /// 库存组织过滤
        /// 基于所选核算组织可到账簿的业务组织
        /// 过滤条件：启用核算体系的核算组织+已启用库存+已启用当前状态的会计政策 - 已维护的库存组织
        /// </summary>
        /// <param name="sb"></param>
        /// <returns></returns>
        private string GetStockOrgBaseStockOrgFilter(StringBuilder sb, int iRow)
        {
            // 核算组织过滤条件：
            DynamicObject AcctOrgObj = this.Model.GetValue(strAcctgOrgId) as DynamicObject;
            // Same preconditions as GetOwnerFilter: an organization and a policy must be chosen,
            // or an empty filter cancels the lookup.
            if (AcctOrgObj != null)
            {
                long lAcctOrgId = Convert.ToInt64(AcctOrgObj["Id"]);
                if (lAcctOrgId == 0)
                {
                    this.View.ShowMessage(ResManager.LoadKDString("请先选择所属核算组织！", "003043000000580", SubSystemType.HS));
                    return "";
                }
                if (this.AcctPolicyID == 0)
                {
                    this.View.ShowMessage(ResManager.LoadKDString("请先选择所属会计政策！", "003043000000379", SubSystemType.HS));
                    return "";
                }
                // 核算体系
                DynamicObject AcctSysObj = this.Model.GetValue(strAcctgSysId) as DynamicObject;
                long lAcctSysId = Convert.ToInt64(AcctSysObj["Id"]);

                // Candidates must be audited, non-forbidden business organizations whose function
                // list contains '103' and that belong to the chosen organization in the chosen
                // accounting system.
                sb.AppendLine(" fdocumentstatus = 'C' AND fforbidstatus = 'A' AND forgfunctions LIKE '%103%' AND FISBUSINESSORG<>0");
                sb.AppendLine("  and (EXISTS (SELECT 1 ");
                sb.AppendFormat(" \t\tfrom {0} org0", "T_ORG_ACCOUNTSYSTEM");
                sb.AppendFormat(" \t\tinner join {0} org1 on org0.FAcctSystemId=org1.FAcctSystemId", "T_ORG_ACCTSYSENTRY");
                sb.AppendFormat(" \t\tleft JOIN {0} org2 ON org1.fentryid = org2.fentryid ", "T_ORG_ACCTSYSDETAIL");
                sb.AppendFormat(" \t\tWHERE (org2.fsuborgid = {0})  and org0.FDOCUMENTSTATUS='C' and org0.FFORBIDSTATUS='A'", OrgFieldNameNoAs);
                sb.AppendFormat(" \t\tAND org1.fmainorgid ={0} and org0.FAcctSystemId={1}) ", lAcctOrgId, lAcctSysId);
                sb.AppendLine(" \t)");
                // Stock organizations are only excluded when ranges already exist for this header.
                if (!IsExistsValuaMethod())
                {
                    return sb.ToString();
                }
                // 是否已录入定义
                sb.AppendLine(" AND NOT EXISTS (SELECT 1 ");
                sb.AppendFormat(" FROM {0} hs1 ", "T_HS_ACCTGRANGE");
                sb.AppendFormat(" INNER JOIN {0} hs2 ON hs1.facctgrangeid = hs2.facctgrangeid ", "T_HS_ACCTGRANGEENTRY");
                // Excludes a stock organization already recorded with the same warehouse as this
                // row on another bill with the same header and basis; a row with no warehouse
                // matches stock ID 0.
                sb.AppendFormat(" WHERE  hs2.fstockorgid = {0} and hs1.FACCTGSYSTEMID={1} ", OrgFieldNameNoAs, lAcctSysId);
                sb.AppendFormat(" and hs1.FACCTGORGID = {0} and hs1.FACCTPOLICYID={1}", lAcctOrgId, this.AcctPolicyID);
                sb.AppendFormat(" AND hs1.fforbidstatus = 'A' AND hs1.FDIVIDEDBASIS={0}", this.BaseType);
                sb.AppendFormat(" and hs2.FStockId={0}", this.GetStockID(iRow));
                if (this.View.OpenParameter.Status == OperationStatus.EDIT)
                {
                    long lId = Convert.ToInt64(this.Model.DataObject["Id"]);
                    sb.AppendFormat(" and hs1.FACCTGRANGEID <>{0}", lId);
                }
                sb.AppendLine(")");
            }
            else
            {
                // The prompt for a missing organization appears only in multi-organization mode;
                // the empty result cancels the lookup either way.
                if (this.Context.IsMultiOrg)
                {
                    this.View.ShowMessage(ResManager.LoadKDString("请先选择所属核算组织！", "003043000000580", SubSystemType.HS));
                }
            }
            return sb.ToString();
        }
        /// <summary>
        /// 货主+库存组织
        /// </summary>
        /// <param name="sb"></param>
        /// <returns></returns>
        private string GetOwnerNStockOrgBaseStockOrgFilter(StringBuilder sb)
        {
            // 核算组织过滤条件：
            DynamicObject AcctOrgObj = this.Model.GetValue(strAcctgOrgId) as DynamicObject;
            // Used for bases 3 and 4; unlike the plain stock-organization filter it does not
            // require membership in the accounting system.
            if (AcctOrgObj != null)
            {
                long lAcctOrgId = Convert.ToInt64(AcctOrgObj["Id"]);
                if (lAcctOrgId == 0)
                {
                    this.View.ShowMessage(ResManager.LoadKDString("请先选择所属核算组织！", "003043000000580", SubSystemType.HS));
                    return "";
                }
                if (this.AcctPolicyID == 0)
                {
                    this.View.ShowMessage(ResManager.LoadKDString("请先选择所属会计政策！", "003043000000379", SubSystemType.HS));
                    return "";
                }
                // 核算体系
                DynamicObject AcctSysObj = this.Model.GetValue(strAcctgSysId) as DynamicObject;
                long lAcctSysId = Convert.ToInt64(AcctSysObj["Id"]);

                // Base condition: audited, non-forbidden organizations whose function list
                // contains '103'.
                sb.AppendLine(" fdocumentstatus = 'C' AND fforbidstatus = 'A' AND forgfunctions LIKE '%103%'");
                if (!IsExistsValuaMethod())
                {
                    return sb.ToString();
                }
                // Exclusion applies only under basis 3 with an owner on the current row: stock
                // organizations already paired with that owner on another bill are removed,
                // correlated to the candidate through t0.FORGID.
                if (GetOwnerID(iCurrentRow) > 0 && BaseType == 3)
                {
                    sb.AppendLine("  AND NOT EXISTS (SELECT 1 ");
                    sb.AppendFormat(" FROM {0} hs1 ", "T_HS_ACCTGRANGE");
                    sb.AppendFormat(" INNER JOIN {0} hs2 ON hs1.facctgrangeid = hs2.facctgrangeid ", "T_HS_ACCTGRANGEENTRY");
                    sb.AppendFormat(" WHERE hs1.fforbidstatus = 'A' AND hs2.FOWNERID = {0} and hs1.FACCTGSYSTEMID={1} and hs1.FACCTGORGID = {2} and hs1.FACCTPOLICYID={3}",
                                    GetOwnerID(iCurrentRow), lAcctSysId, lAcctOrgId, this.AcctPolicyID);
                    sb.AppendFormat(" and hs2.FSTOCKORGID=t0.FORGID AND hs1.FDIVIDEDBASIS = {0}", BaseType);
                    long lId = 0;
                    if (this.View.OpenParameter.Status == OperationStatus.EDIT)
                    {
                        // A failed parse leaves the ID at 0.
                        long.TryParse(this.Model.DataObject["Id"].ToString(), out lId);
                        sb.AppendFormat(" and hs1.FACCTGRANGEID <>{0}", lId);
                    }
                    sb.AppendLine(" )");
                }
            }
            else
            {
                if (this.Context.IsMultiOrg)
                {
                    this.View.ShowMessage(ResManager.LoadKDString("请先选择所属核算组织！", "003043000000580", SubSystemType.HS));
                }
            }
            return sb.ToString();
        }

        /// <summary>
        /// 仓库+库存组织(单仓库管理+仓库管理)
        /// 
        /// </summary>
        /// <param name="sb"></param>
        /// <returns></returns>
        private string GetStockBaseStockFilter(StringBuilder sb, long stockOrgId)
        {
            // 核算组织过滤条件：
            DynamicObject AcctOrgObj = this.Model.GetValue(strAcctgOrgId) as DynamicObject;
            // Warehouse candidates must have a use-organization that belongs to the chosen
            // accounting organization in the chosen accounting system, optionally narrowed to the
            // clicked row's stock organization.
            if (AcctOrgObj != null)
            {
                long lAcctOrgId;
                Int64.TryParse(AcctOrgObj["Id"].ToString(), out lAcctOrgId);
                if (lAcctOrgId == 0)
                {
                    this.View.ShowMessage(ResManager.LoadKDString("请先选择所属核算组织！", "003043000000580", SubSystemType.HS));
                    return "";
                }
                if (this.AcctPolicyID == 0)
                {
                    this.View.ShowMessage(ResManager.LoadKDString("请先选择所属会计政策！", "003043000000379", SubSystemType.HS));
                    return "";
                }
                // 核算体系
                DynamicObject AcctSysObj = this.Model.GetValue(strAcctgSysId) as DynamicObject;
                long lAcctSysId;
                Int64.TryParse(AcctSysObj["Id"].ToString(), out lAcctSysId);
                sb.AppendLine("FDOCUMENTSTATUS = 'C' AND FFORBIDSTATUS = 'A' AND");
                sb.AppendLine(" (exists (");
                sb.AppendFormat(" select 1 from {0} ORG0 ", "T_ORG_ACCOUNTSYSTEM");
                sb.AppendFormat(" inner join {0} ORG1 on ORG1.FAcctSystemId=ORG0.FAcctSystemId", "T_ORG_ACCTSYSENTRY");
                sb.AppendFormat(" inner join {0} ORG2 on ORG1.FENTRYID=ORG2.FENTRYID", "T_ORG_ACCTSYSDETAIL");
                sb.AppendLine(" where ORG2.FSUBORGID=FUSEORGID and ORG0.FDOCUMENTSTATUS = 'C' AND ORG0.FFORBIDSTATUS = 'A' ");
                sb.AppendFormat(" and ORG1.FMAINORGID={0} and org0.FAcctSystemId={1}))", lAcctOrgId, lAcctSysId);
                // 库存组织
                if (stockOrgId != 0)
                {
                    // stockOrgId comes from the row passed to GetFilter, and iCurrentRow is set to
                    // that same row just before, so both refer to the clicked row.
                    sb.AppendFormat(" and FUSEORGID={0}", stockOrgId);
                }

                if (!IsExistsValuaMethod())
                {
                    return sb.ToString();
                }
                // Excludes warehouses that another bill with the same header and basis already
                // records under this row's stock organization, correlated through t0.FSTOCKID.
                sb.AppendFormat(" and not exists(select 1 from {0} HS1 inner join {1} HS2 on hs1.FACCTGRANGEID=hs2.FACCTGRANGEID", "T_HS_ACCTGRANGE", "T_HS_ACCTGRANGEENTRY");
                sb.AppendFormat(" where HS1.FFORBIDSTATUS = 'A' and HS2.FSTOCKID=FSTOCKID and hs1.FACCTGSYSTEMID={0}  and hs1.FACCTGORGID = {1} ", lAcctSysId, lAcctOrgId);
                sb.AppendFormat(" and hs1.FACCTPOLICYID={0} and hs2.FSTOCKORGID={1}", this.AcctPolicyID, GetStockOrgID(iCurrentRow));
                sb.AppendFormat(" and hs2.FSTOCKID=t0.FSTOCKID AND hs1.FDIVIDEDBASIS = {0}", this.BaseType);
                long lId;
                if (this.View.OpenParameter.Status == OperationStatus.EDIT)
                {
                    Int64.TryParse(this.Model.DataObject["Id"].ToString(), out lId);
                    sb.AppendFormat(" and hs1.FACCTGRANGEID <>{0}", lId);
                }
                sb.AppendLine(")");
            }
            else
            {
                this.View.ShowMessage(ResManager.LoadKDString("请先选择所属核算组织！", "003043000000580", SubSystemType.HS));
            }
            return sb.ToString();
        }
        /// <summary>
        /// 货主+仓库
        /// </summary>
        /// <param name="sb"></param>
        /// <param name="stockOrgId"></param>
        /// <returns></returns>
        private string GetOwnerNStockBaseStockFilter(StringBuilder sb, long stockOrgId)
        {
            // 核算组织过滤条件：
            DynamicObject AcctOrgObj = this.Model.GetValue(strAcctgOrgId) as DynamicObject;
            // Used for basis 4; it applies no accounting-system membership condition, only status
            // and the optional stock organization.
            if (AcctOrgObj != null)
            {
                long lAcctOrgId;
                Int64.TryParse(AcctOrgObj["Id"].ToString(), out lAcctOrgId);
                if (lAcctOrgId == 0)
                {
                    this.View.ShowMessage(ResManager.LoadKDString("请先选择所属核算组织！", "003043000000580", SubSystemType.HS));
                    return "";
                }
                if (this.AcctPolicyID == 0)
                {
                    this.View.ShowMessage(ResManager.LoadKDString("请先选择所属会计政策！", "003043000000379", SubSystemType.HS));
                    return "";
                }
                // 核算体系
                DynamicObject AcctSysObj = this.Model.GetValue(strAcctgSysId) as DynamicObject;
                long lAcctSysId;
                // The current row's owner decides whether the exclusion is added; without an
                // owner, all warehouses passing the base condition are offered.
                long lOwnerId = GetOwnerID(iCurrentRow);
                long.TryParse(AcctSysObj["Id"].ToString(), out lAcctSysId);
                sb.AppendLine("FDOCUMENTSTATUS = 'C' AND FFORBIDSTATUS = 'A' ");
                // 库存组织
                if (stockOrgId != 0)
                {
                    sb.AppendFormat(" and FUSEORGID={0}", stockOrgId);
                }
                if (!IsExistsValuaMethod())
                {
                    return sb.ToString();
                }
                if (lOwnerId > 0)
                {
                    // Excludes warehouses already recorded on another bill with the same owner,
                    // stock organization, header and basis.
                    sb.AppendFormat(" and not exists(select 1 from {0} HS1 inner join {1} HS2 on hs1.FACCTGRANGEID=hs2.FACCTGRANGEID", "T_HS_ACCTGRANGE", "T_HS_ACCTGRANGEENTRY");
                    sb.AppendFormat(" where HS1.FFORBIDSTATUS = 'A' and HS2.FSTOCKID=FSTOCKID and hs1.FACCTGSYSTEMID={0}  and hs1.FACCTGORGID = {1} ", lAcctSysId, lAcctOrgId);
                    sb.AppendFormat(" and hs1.FACCTPOLICYID={0} and hs2.FOWNERID={1} and hs2.FSTOCKORGID={2}", this.AcctPolicyID, lOwnerId, GetStockOrgID(iCurrentRow));
                    sb.AppendFormat(" and hs2.FSTOCKID=t0.FSTOCKID and hs1.FDIVIDEDBASIS={0}", this.BaseType);
                    long lId = 0;
                    if (this.View.OpenParameter.Status == OperationStatus.EDIT)
                    {
                        Int64.TryParse(this.Model.DataObject["Id"].ToString(), out lId);
                        sb.AppendFormat(" and hs1.FACCTGRANGEID <>{0}", lId);
                    }
                    sb.AppendLine(")");
                }
            }
            else
            {
                this.View.ShowMessage(ResManager.LoadKDString("请先选择所属核算组织！", "003043000000580", SubSystemType.HS));
            }
            return sb.ToString();
        }
        /// <summary>
        /// 核算体系不为空，过滤启用核算体系的核算组织；核算体系为空，没有过滤条件
        /// </summary>
        /// <param name="sb"></param>
        /// <returns></returns>
        private string GetAcctOrgFilter(StringBuilder sb)
        {
            // Reads the accounting system, despite the variable name; without a system the lookup
            // prompts and is cancelled.
            DynamicObject AcctOrgObj = this.Model.GetValue(strAcctgSysId) as DynamicObject;
            if (AcctOrgObj != null)
            {
                long lAcctSysId = 0;
                Int64.TryParse(AcctOrgObj["Id"].ToString(), out lAcctSysId);
                if (lAcctSysId == 0)
                {
                    this.View.ShowMessage(ResManager.LoadKDString("请先选择核算体系！", "003043000000544", SubSystemType.HS));
                    return "";
                }
                // The organization condition itself comes from CommonBusinessUtils for this
                // accounting system.
                string acctOrgFilter = CommonBusinessUtils.GetAcctOrgFilter(this.Context, this.View, lAcctSysId, false, null);
                sb.AppendLine(acctOrgFilter);
                return sb.ToString();
            }
            else
            {
                this.View.ShowMessage(ResManager.LoadKDString("请先选择核算体系！", "003043000000544", SubSystemType.HS));
                return "";
            }
        }

        /// <summary>
        /// 会计政策过滤
        /// </summary>
        /// <returns></returns>
        private string GetAcctPolicyFilter()
        {
            StringBuilder sb = new StringBuilder();
            DynamicObject AcctOrgObj = this.Model.GetValue(strAcctgOrgId) as DynamicObject;
            if (AcctOrgObj != null)
            {
                long lAcctOrgId = 0;
                Int64.TryParse(AcctOrgObj["Id"].ToString(), out lAcctOrgId);
                if (lAcctOrgId != 0)
                {
                    sb.AppendLine("FDOCUMENTSTATUS = 'C' AND FFORBIDSTATUS = 'A' AND");
                    sb.AppendFormat(" FUSEORGID={0}", lAcctOrgId);
                }
                else
                {
                    this.View.ShowMessage(ResManager.LoadKDString("请先选择所属核算组织！", "003043000000580", SubSystemType.HS));
                    return "";
                }
            }
            else
            {
                this.View.ShowMessage(ResManager.LoadKDString("请先选择所属核算组织！", "003043000000580", SubSystemType.HS));
                return "";
            }
            return sb.ToString();
        }

        #endregion
        #region 判断
        /// <summary>
        /// 判断明细关键字段（划分依据根据选项决定）是否重复
        /// </summary>
        /// <param name="showmsg">是否显示提示</param>
        /// <returns></returns>
        private bool KeyFieldIsRepeat(bool showmsg)
        {
            // Compares each row with every later row and stops at the first duplicate. Example: 3
            // rows compare (0,1), (0,2) and (1,2).
            bool bIsRepeat = false;
            int iEntryRowCnt = this.View.Model.GetEntryRowCount(sEntryKey);
            DynamicObjectCollection dynamicObjs = this.View.Model.DataObject[strAcctRangeEntry] as DynamicObjectCollection;
            for (int i = 0; i <= iEntryRowCnt - 2; i++)
            {
                DynamicObject frompersondc = dynamicObjs[i] as DynamicObject;
                for (int j = i + 1; j <= iEntryRowCnt - 1; j++)
                {
                    DynamicObject topersondc = dynamicObjs[j] as DynamicObject;
                    if (frompersondc == null || topersondc == null)
                    {
                        // A null row ends the scan and returns the result so far, which is false,
                        // since any earlier duplicate already returned.
                        return bIsRepeat;
                    }
                    bIsRepeat = this.CheckRepeat(frompersondc, topersondc, showmsg);
                    if (bIsRepeat)
                    {
                        return bIsRepeat;
                    }
                }
            }
            return bIsRepeat;
        }
        /// <summary>
        /// 检查是否有重复
        /// </summary>
        /// <param name="dyObj1"></param>
        /// <param name="dyObj2"></param>
        /// <param name="showmsg"></param>
        /// <returns></returns>
        private bool CheckRepeat(DynamicObject dyObj1, DynamicObject dyObj2, bool showmsg)
        {

            // Two rows are duplicates when warehouse, owner and stock organization all match,
            // whatever the dividing basis; only the caller's showmsg flag decides whether a
            // message names the two Seq values.
            if (dyObj1["STOCKID_Id"].Equals(dyObj2["STOCKID_Id"])
                && dyObj1["Owner_Id"].Equals(dyObj2["Owner_Id"])
                && dyObj1["STOCKORGID_Id"].Equals(dyObj2["STOCKORGID_Id"]))
            {
                if (showmsg)
                {
                    this.View.ShowMessage(string.Format(
                        ResManager.LoadKDString("当前设置的核算范围表体,第{0}行与{1}行存在重复！", "015041000000310", SubSystemType.HS),
                        dyObj1["Seq"].ToString(), dyObj2["Seq"].ToString()));
                }
                return true;
            }
            return false;
        }
        /// <summary>
        /// 保存前，删除明细空行（按划分依据，必填的库存组织、仓库、货主有为空的行）
        /// </summary>
        /// <param name="saveObj">要保存的DynamicObject对象</param>
        private void DeleteEmptyRowBeforeSave(DynamicObject saveObj)
        {
            // Selects rows missing a field the basis requires: 0 needs a stock organization, 1 a
            // stock organization and warehouse, 2 an owner, 3 a stock organization and owner, and
            // 4 or any other value all three.
            DynamicObjectCollection chaeckEntries = saveObj.GetValue<DynamicObjectCollection>("HS_ACCTGRANGEENTRY");

            List<DynamicObject> delRows = null;
            switch (this.BaseType)
            {
                case 0:
                    //库存组织
                    delRows = chaeckEntries.Where(o => o.GetValue<long>("STOCKORGID_ID") == 0).ToList();
                    break;
                case 1:
                    //仓库
                    delRows = chaeckEntries.Where(o => o.GetValue<long>("STOCKORGID_ID") == 0 || o.GetValue<long>("STOCKID_ID") == 0).ToList();
                    break;
                case 2:
                    //货主
                    delRows = chaeckEntries.Where(o => o.GetValue<long>("OWNER_ID") == 0).ToList();
                    break;
                case 3:
                    //货主+库存组织
                    delRows = chaeckEntries.Where(o => o.GetValue<long>("STOCKORGID_ID") == 0 || o.GetValue<long>("OWNER_ID") == 0).ToList();
                    break;
                case 4:
                    //货主+仓库
                    delRows = chaeckEntries.Where(o => o.GetValue<long>("STOCKORGID_ID") == 0 || o.GetValue<long>("STOCKID_ID") == 0 || o.GetValue<long>("OWNER_ID") == 0).ToList();
                    break;
                default:
                    delRows = chaeckEntries.Where(o => o.GetValue<long>("STOCKORGID_ID") == 0 || o.GetValue<long>("STOCKID_ID") == 0 || o.GetValue<long>("OWNER_ID") == 0).ToList();
                    break;
            }
            if (delRows == null || delRows.Count == 0)
                return;

            foreach (var obj in delRows)
            {
                // The row index is taken from Seq minus 1, so Seq 3 deletes row index 2.
                int index = Convert.ToInt32(obj["SEQ"]) - 1;
                this.View.Model.DeleteEntryRow("FENTITY", index);
            }
        }
        private string OrgFieldNameNoAs
        {
            get
            {
                // Loads the organization form metadata on every access and returns the unaliased
                // select-field name of FOrgID, which the subqueries use to refer to the candidate
                // organization.
                FormMetadata meta = (FormMetadata)MetaDataServiceHelper.GetFormMetaData(this.View.Context, "ORG_Organizations");
                return meta.BusinessInfo.GetQueryInfo().GetSelectField("FOrgID").GetSelectFieldNameNoAs();
            }
        }
        #endregion
        private DynamicObjectCollection GetRangeInfo(string otherFilter = "")
        {
            // Without a policy no range is queried and null is returned; callers treat null like
            // no ranges.
            if (AcctPolicyID == 0)
            {
                return null;
            }
            StringBuilder sbFilter = new StringBuilder();
            // Matches every non-forbidden range bill for this header, the current bill included
            // once saved, and ANDs any extra filter such as a basis condition.
            sbFilter.AppendFormat(" FACCTGSYSTEMID = {0} and FACCTGORGID = {1} and FACCTPOLICYID={2} and FForbidStatus = 'A'", AcctSysID, AcctOrgID, AcctPolicyID);
            QueryBuilderParemeter _param = new QueryBuilderParemeter
            {
                FormId = "HS_ACCTGRANGE",
                SelectItems = SelectorItemInfo.CreateItems("FDIVIDEDBASIS", "FVALUATIONMETHOD", "FOWNER"),
                FilterClauseWihtKey = StringUtils.JoinFilterString(sbFilter.ToString(), otherFilter, "AND")
            };
            return QueryServiceHelper.GetDynamicObjectCollection(this.Context, _param);
        }
        /// <summary>
        /// 获取设置的核算范围，根据初始化状态设置可编辑项
        /// </summary>
        private void SetControlEnable()
        {
            // Decides whether the dividing basis and valuation method can be changed, based on
            // existing ranges for this header and whether initial entry has ended.
            bool bIsEnabled = CommonServiceHelper.IsEndInit(this.Context, AcctOrgID, AcctSysID, AcctPolicyID, "HS");
            // 核算范围，判断核算体系、核算组织、会计政策是否已有核算范围,有则下面的单据头划分依据跟随范围设定。
            DynamicObjectCollection ranges = GetRangeInfo("");
            // With no range for this header, both controls stay editable so a basis can be chosen
            // freely.
            if (ranges == null || ranges.Count == 0)
            {
                if (this.View.GetControl("FVALUATIONMETHOD") != null)
                {
                    this.View.GetControl("FVALUATIONMETHOD").Enabled = true;
                }
                if (this.View.GetControl(strDividedbais) != null)
                {
                    this.View.GetControl(strDividedbais).Enabled = true;
                }                
                return;
            }
            // 如果初始化前，核算范围表中有数据，出错提示使用核算范围表中的划分依据填充单据
            if (bIsEnabled)
            {// 启用查询过滤条件：开启核算体系、当前期初环节启用，获取核算范围中划分依据的第一种情况参与计算
                // After initial entry, the basis is locked; a new bill adopts the basis of the
                // first range returned, and an existing bill also locks the valuation method.
                if (this.View.GetControl(strDividedbais) != null)
                {
                    this.View.GetControl(strDividedbais).Enabled = false;
                }
                if (this.View.OpenParameter.Status == OperationStatus.ADDNEW)
                {                    
                    this.View.Model.SetValue(strDividedbais, Convert.ToInt32(ranges[0]["FDIVIDEDBASIS"]));                    
                }
                else
                {
                    this.View.GetControl("FVALUATIONMETHOD").Enabled = false;
                }
            }
            else
            {// 期初前，核算范围表（单据头）不为空，根据特殊逻辑暂时先去掉过滤条件，获取第一个划分依据为单据头设置的依据(忽略启用环节与会计体系核算组织的过滤条件)
                // IsExistsValuaMethod repeats the same query already found non-empty above, so in
                // practice the bill status decides: a new bill adopts the first range's basis with
                // the control locked.
                if (IsExistsValuaMethod() && this.View.OpenParameter.Status == OperationStatus.ADDNEW)
                {
                    if (View.GetControl(strDividedbais) != null)
                    {
                        this.View.GetControl(strDividedbais).Enabled = false;
                    }
                    this.View.Model.SetValue(strDividedbais, Convert.ToInt32(ranges[0]["FDIVIDEDBASIS"]));
                }
                else
                {
                    // Before initial entry, an existing bill keeps both controls editable.
                    if (View.GetControl("FVALUATIONMETHOD") != null)
                    {
                        this.View.GetControl("FVALUATIONMETHOD").Enabled = true;
                    }
                    if (View.GetControl(strDividedbais) != null)
                    {
                        this.View.GetControl(strDividedbais).Enabled = true;

                    }
                }
            }
        }

        /// <summary>
        /// 核算组织或划分依据变化时清除分录下库存组织信息（仅在启用多组织的情况下）
        /// </summary>
        /// <param name="row"></param>
        /// <param name="dynamicRow"></param>
        private void ClearStockOrg(DynamicObject row, object dynamicRow)
        {
            // Registered as a header rule in OnInitialize; clears the stock organization and its
            // name on every row so rows cannot keep an organization chosen under the previous
            // basis or accounting organization.
            int rowcount = this.View.Model.GetEntryRowCount("FEntity");
            if (rowcount <= 0)
            {
                return;
            }
            for (int i = 0; i < rowcount; i++)
            {
                this.View.Model.SetValue("FSTOCKORGID", null, i);
                this.View.Model.SetValue("FSTOCKORGNAME", null, i);
            }
            this.View.UpdateView("FEntity");
        }
        /// <summary>
        /// 根据划分依据填充或清空表体基本信息
        /// </summary>
        /// <param name="baseType"></param>
        private void UpdateEntityObjects(int baseType)
        {
            // Multi-organization grids are cleared elsewhere, so only single-organization mode
            // refills rows here.
            if (this.View.Context.IsMultiOrg)
            {
                return;
            }
            int rowcount = this.View.Model.GetEntryRowCount("FEntity");
            if (rowcount <= 0)
            {
                return;
            }
            // Bases carrying a stock organization get the current organization on every row; basis
            // 2 clears it, and any other value leaves the rows unchanged before the refresh.
            switch (baseType)
            {
                case 0:
                case 1:
                case 3:
                case 4:
                    for (int i = 0; i < rowcount; i++)
                    {
                        this.View.Model.SetItemValueByID("FSTOCKORGID", this.View.Context.CurrentOrganizationInfo.ID, i);
                    }
                    break;
                case 2:
                    for (int i = 0; i < rowcount; i++)
                    {
                        this.View.Model.SetItemValueByID("FSTOCKORGID", null, i);
                    }
                    break;
                default:
                    break;
            }
            this.View.UpdateView("FEntity");
        }
        private long GetOwnerID(int iRow)
        {
            // Returns the row's owner ID, or 0 when the row has none; GetStockID and GetStockOrgID
            // follow the same pattern.
            DynamicObject StockObj = this.Model.GetValue(strOwner, iRow) as DynamicObject;
            if (StockObj != null)
            {
                return Convert.ToInt64(StockObj["Id"]);
            }
            return 0;
        }
        private long GetStockID(int iRow)
        {
            DynamicObject StockObj = this.Model.GetValue(strStockId, iRow) as DynamicObject;
            if (StockObj != null)
            {
                return Convert.ToInt64(StockObj["Id"]);
            }
            return 0;
        }
        private long GetStockOrgID(int iRow)
        {
            DynamicObject StockObj = this.Model.GetValue(strStockOrgId, iRow) as DynamicObject;
            if (StockObj != null)
            {
                return Convert.ToInt64(StockObj["Id"]);
            }
            return 0;
        }
        private string GetStockOrgNum(int iRow)
        {
            // Returns the row's stock-organization number, or an empty string, for the message
            // text in CheckHasBusiness.
            DynamicObject stockOrg = this.Model.GetValue(strStockOrgId, iRow) as DynamicObject;
            if (stockOrg != null)
            {
                return stockOrg["Number"].ToString();
            }
            return "";
        }
        private string GetStockNum(int iRow)
        {
            DynamicObject stock = this.Model.GetValue(strStockId, iRow) as DynamicObject;
            if (stock != null)
            {
                return stock["Number"].ToString();
            }
            return "";
        }

        private string GetOwnerNum(int iRow)
        {
            DynamicObject owner = this.Model.GetValue(strOwner, iRow) as DynamicObject;
            if (owner != null)
            {
                return owner["Number"].ToString();
            }
            return "";
        }
        private bool IsExistsValuaMethod()
        {
            // True when at least one non-forbidden range exists for the current header; it gates
            // every NOT EXISTS exclusion and the basis locking in SetControlEnable.
            DynamicObjectCollection ranges = GetRangeInfo("");
            if ((ranges != null) && ranges.Count > 0)
            {
                return true;
            }
            return false;
        }
        private void SetDefOwnerValue()
        {
            // Prefills owners only for basis 2, one row per organization returned by
            // GetValidatorOrgs.
            if (BaseType != 2) return;
            var orgIds = this.GetValidatorOrgs();
            var entryCount = orgIds.Count;

            // 行数不足，插行以满足期初库存组织行数
            int entryCurrCnt = this.View.Model.GetEntryRowCount(sEntryKey);
            if (entryCurrCnt < entryCount)
            {
                // Rows are only added, never removed. Example: 3 organizations and 1 row create 2
                // rows, then rows 0, 1 and 2 receive the owners; with 5 rows, rows 3 and 4 keep
                // their values.
                this.View.Model.BatchCreateNewEntryRow(sEntryKey, entryCount - entryCurrCnt);
            }
            // 赋值
            int index = 0;
            // The owner assignments are wrapped in BeginIniti and EndIniti, and the grid is
            // refreshed once afterwards.
            this.View.Model.BeginIniti();
            foreach (var additionalOrg in orgIds)
            {
                this.Model.SetValue(this.strOwner, additionalOrg, index);
                index++;
            }
            this.View.Model.EndIniti();
            this.View.UpdateView(sEntryKey);
        }
        /// <summary>
        /// 库存组织下的货主必填用
        /// </summary>
        /// <returns></returns>
        private List<long> GetValidatorOrgs()
        {
            //期初库存组织、核算组织都是账簿组织原则，通常是库存组织等于核算组织
            List<long> additionalOrgs = CommonServiceHelper.GetOrgIdsdByAccountOrgId(this.Context, this.AcctSysID, this.AcctOrgID);
            // Owners already recorded on ranges of this header and basis are removed from the
            // organization list. Example: organizations 10, 20 and 30 with a saved owner 20 leave
            // 10 and 30.
            DynamicObjectCollection ranges = this.GetRangeInfo(string.Format("FDIVIDEDBASIS='{0}'", this.BaseType));
            if (ranges == null || ranges.Count == 0) return additionalOrgs;
            return additionalOrgs.Except(ranges.Select(o => Convert.ToInt64(o["FOWNER"])).ToList()).ToList();
        }

        private long GetDefAcctPolicyId()
        {
            // Passes the accounting-system ID and, as text, the accounting-organization ID to the
            // service and takes the first returned policy, or 0 when none is returned.
            long lOrgId = this.AcctSysID;
            long lAcctSys = this.AcctOrgID;

            DynamicObjectCollection defAcctpolicyIds = CommonServiceHelper.GetDefaultAccountPolicyIds(this.Context, lOrgId, lAcctSys.ToString());
            if (defAcctpolicyIds == null || defAcctpolicyIds.Count == 0)
            {
                return 0;
            }
            return Convert.ToInt64(defAcctpolicyIds[0]["FACCTPOLICYID"]);
        }

        /// <summary>
        /// 单据选项的默认值：当前组织 + 核算核算组织 + 核算组织适用的会计政策
        /// </summary>
        private void SetDefaultValue(long lAcctSysId = 0, long lOrgId = 0, long lAcctPolicyId = 0)
        {
            //复制核算范围单据时，不回填
            if (this.isCopyBill)
            {
                // A copied bill keeps the header values it was copied with.
                return;
            }
            // A missing accounting system falls back to the context's default system.
            if (lAcctSysId == 0)
            {
                lAcctSysId = CommonServiceHelper.GetDefaultAccountSystemID(this.Context);
            }
            // 基准核算组织
            long orgId = this.View.Context.CurrentOrganizationInfo.ID;
            // In multi-organization mode the accounting organization is the main organization of
            // the current login organization; otherwise it is the login organization itself.
            if (lOrgId == 0)
            {
                if (this.Context.IsMultiOrg)
                {
                    // 对于管理组织特殊逻辑
                    lOrgId = CommonServiceHelper.GetMainOrgIDBySubOrgID(this.Context, orgId);
                }
                else
                {
                    lOrgId = orgId;
                }
            }
            // 核算体系
            this.View.Model.SetValue(strAcctgSysId, lAcctSysId);
            // 核算组织
            this.View.Model.SetValue(strAcctgOrgId, lOrgId);
            if (lAcctPolicyId == 0)
            {
                lAcctPolicyId = GetDefAcctPolicyId();
            }
            // The policy is only set when one was passed in or found; otherwise the field stays
            // empty and later lookups prompt for it.
            if (lAcctPolicyId > 0)
            {
                // 会计政策
                this.View.Model.SetValue(strAcctgPolId, lAcctPolicyId);
            }
        }
        /// <summary>
        /// 单据是否审核（已审核 and 审核中）
        /// </summary> 
        /// <returns>true--审核，false--未审核</returns>
        private bool IsBillAuditOrAuditing()
        {
            // Reads the header document status as text and compares it with enum members B and C,
            // which the summary above calls audited and auditing.
            string docStatus = this.View.Model.GetValue<string>("FDOCUMENTSTATUS", -1, "");
            if (docStatus == IxbeNo.FIN.Core.DocumentStatus.B.ToString() || docStatus == IxbeNo.FIN.Core.DocumentStatus.C.ToString())
            {
                return true;
            }
            return false;
        }
        /// <summary>
        /// 设置删除工具条是否可用
        /// </summary>
        /// <param name="enable"></param>
        private void SetDeleteBarEnable(bool enable)
        {
            // Delete, batch fill and insert are always toggled together, so no row can be removed
            // or overwritten in bulk while rows are locked.
            this.View.GetBarItem("FENTITY", "tbDelRow").Enabled = enable;  //删除
            this.View.GetBarItem("FENTITY", "tbBtnBatchFill").Enabled = enable; //批量填充
            this.View.GetBarItem("FENTITY", "tbInsertRow").Enabled = enable; //插入行
        }

        #region 私有方法

        /// <summary>
        /// 设置字段无编辑权限
        /// </summary>
        /// <param name="enable">可编辑状态</param>
        /// <param name="row">行</param>
        private void SetFieldEnable(bool enable, int row)
        {
            ((Control)this.View.GetFieldEditor(strOwner, row)).Enabled = enable;
            ((Control)this.View.GetFieldEditor(strStockId, row)).Enabled = enable;
            ((Control)this.View.GetFieldEditor(strStockOrgId, row)).Enabled = enable;
        }

        /// <summary>
        /// Set by CopyData; read by SetDefaultValue and reset in AfterBindData after the copied
        /// rows are cleared.
        /// </summary>
        bool isCopyBill = false; // 是否复制单据

        /// <summary>
        /// True for toolbar-added rows; AfterF7Select sets it false for stock-organization batch
        /// picks, and EntryBarItemClick resets it.
        /// </summary>
        bool bAddRowByHand = true; // 默认手动新增行

        /// <summary>
        /// Row last clicked for a lookup or typed number; the filter builders and AfterF7Select
        /// read it.
        /// </summary>
        int iCurrentRow = 0; // 当前操作行

        /// <summary>
        /// Grid row where the last F7 pick landed; SetOwnerByStockOrg fills owners starting after
        /// this row.
        /// </summary>
        int iF8CurrentSelRow = 0; // F7当前选中的行

        /// <summary>
        /// Rows picked in the last F7 selection; SetOwnerByStockOrg copies entries from index 1
        /// onward onto following rows.
        /// </summary>
        ListSelectedRowCollection lstSelRowCol = null; // 记录勾选上的行

        private bool IsEntityAddNewRows(out string newSeqs)
        {
            newSeqs = "";
            DynamicObjectCollection dynamicObjs = this.Model.DataObject.GetValue<DynamicObjectCollection>("HS_ACCTGRANGEENTRY");
            List<DynamicObject> rows = dynamicObjs.Where(o => o.GetValue<long>("Id") == 0 && 
                                ((o.GetValue<long>("OWNER_ID") > 0 || o.GetValue<long>("STOCKID_ID") > 0 || o.GetValue<long>("STOCKORGID_ID") > 0)))
                                .ToList();
            if (rows == null || rows.Count == 0)
            {
                return false;
            }
            newSeqs = string.Join(",", rows.Select(o => o.GetValue<int>("Seq")).ToList());
            return true;
        }
        #endregion
    }
}

/*
 * Drives the filter form for inbound cost estimation. It seeds the accounting system, organization
 * and policy from the open parameters, keeps dependent fields consistent as the user edits them,
 * and narrows lookups with SQL fragments. SetDefaultValue and the DataChanged policy branch call
 * BindYearPeriod to fill the year and period combos. SetDefaultValue also calls BindBillType,
 * which fills the bill type combo from in/out stock index rows flagged for cost estimation.
 * GetFilter is shared by F7 lookups and by number entry; it requires system, organization and
 * policy in that order, and returns the always-false "1=2" as its cancel signal. The divideBasic
 * value cached on a policy change shapes the stock organization, stock and owner filters.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using Kingdee.BOS;
using Kingdee.BOS.Core;
using Kingdee.BOS.Core.CommonFilter;
using Kingdee.BOS.Core.CommonFilter.PlugIn;
using Kingdee.BOS.Core.DynamicForm;
using Kingdee.BOS.Core.DynamicForm.PlugIn;
using Kingdee.BOS.Core.DynamicForm.PlugIn.Args;
using Kingdee.BOS.Core.DynamicForm.PlugIn.ControlModel;
using Kingdee.BOS.Core.List;
using Kingdee.BOS.Core.Metadata;
using Kingdee.BOS.JSON;
using Kingdee.BOS.Orm.DataEntity;
using Kingdee.BOS.Resource;
using Kingdee.BOS.Util;
using IxbeNo.FIN.Business.PlugIn.Filter;
using IxbeNo.FIN.Core;
using IxbeNo.FIN.Core.Util;
using IxbeNo.FIN.HS.Common.BusinessEntity;
using IxbeNo.FIN.ServiceHelper;
using IxbeNo.FIN.HS.ServiceHelper;

namespace IxbeNo.FIN.HS.Business.PlugIn.Filter
{
    /// <summary>
    /// 入库成本预估过滤界面插件
    /// </summary>
    public class InStockEstimateFilter : AbstractCostFilter
    {
        /// <summary>
        /// Field keys are compared against ToUpperInvariant() results in the switch statements
        /// below, so these values must stay upper case to match.
        /// </summary>
        private const string FACCTGSYSTEMID = "FACCTGSYSTEMID";             //核算体系
        private const string FACCTGORGID = "FACCTGORGID";                   //核算组织
        private const string FACCTPOLICYID = "FACCTPOLICYID";               //会计政策
        private const string FYEAR = "FYEAR";                               //年
        private const string FPERIOD = "FPERIOD";                           //期间
        private const string FBILLTYPE = "FBILLTYPE";                       //单据类型
        private const string FACCTGRANGEID = "FACCTGRANGEID";               //核算范围
        private const string FSTOCKORGID = "FSTOCKORGID";                   //库存组织
        private const string FSTOCKID = "FSTOCKID";                         //仓库
        private const string FOWNERID = "FOWNERID";                         //货主
        private const string FMATERIALID = "FMATERIALID";                   //物料
        private const string FENDMATERIALID = "FENDMATERIALID";             //物料
        private const string FBILLNO = "FBILLNO";                           //单据编号
        private const string FENDBILLNO = "FENDBILLNO";                     //单据编号

        /// <summary>
        /// 分摊计算依据
        /// </summary>
        private int divideBasic;

        #region 取值
        /// <summary>
        /// 帐套ID
        /// </summary>
        protected Int64 AcctSysID
        {
            get
            {
                // Returns 0 when no accounting system is chosen; BindYearPeriod treats 0 as not
                // set and returns without binding.
                DynamicObject AcctSysObj = this.View.Model.GetValue(FACCTGSYSTEMID) as DynamicObject;
                if (AcctSysObj != null)
                {
                    return Convert.ToInt64(AcctSysObj["Id"]);
                }
                return 0;
            }
        }
        /// <summary>
        /// 会计政策ID
        /// </summary>
        protected Int64 AcctPolicyID
        {
            get
            {
                // Returns 0 with no policy chosen, which TreeNodeClick and BindYearPeriod treat as
                // "skip".
                DynamicObject AcctPolicyObj = this.View.Model.GetValue(FACCTPOLICYID) as DynamicObject;
                if (AcctPolicyObj != null)
                {
                    return Convert.ToInt64(AcctPolicyObj["Id"]);
                }
                return 0;
            }
        }
        /// <summary>
        /// 核算范围ID
        /// </summary>
        protected Int64 AcctRangeID
        {
            get
            {
                // Returns 0 with no range chosen.
                DynamicObject AcctRangeObj = this.View.Model.GetValue(FACCTGRANGEID) as DynamicObject;
                if (AcctRangeObj != null)
                {
                    return Convert.ToInt64(AcctRangeObj["Id"]);
                }
                return 0;
            }
        }
        #endregion

        #region 插件事件

        /// <summary>
        /// 界面初始化
        /// </summary>
        /// <param name="e"></param>
        public override void OnInitialize(Kingdee.BOS.Core.DynamicForm.PlugIn.Args.InitializeEventArgs e)
        {
            // The model's FormId is replaced after base initialization, so any value
            // base.OnInitialize set is overridden with HS_INSTOCKESTIMATE.
            base.OnInitialize(e);
            ((ICommonFilterModelService)this.Model).FormId = "HS_INSTOCKESTIMATE"; // 此处数据模型变更

        }

        public override void BeforeF7Select(BeforeF7SelectEventArgs e)
        {
            base.BeforeF7Select(e);
            string fieldKeyUpper = e.FieldKey.ToUpperInvariant();
            string filter = GetFilter(fieldKeyUpper);
            if (!string.IsNullOrEmpty(filter))
            {
                // GetFilter returns "1=2" when a prerequisite field is missing, after showing a
                // notice, and also for FBILLTYPEID when no bill form is chosen; the lookup is then
                // cancelled instead of opening an empty list.
                if (filter == "1=2")
                {
                    e.Cancel = true;
                }
                else
                {
                    e.ListFilterParameter.Filter = filter;
                }
            }

            //检查基础资料
            bool flag = this.CheckBaseData(fieldKeyUpper);
            // Only the accounting policy key can fail this check, and the return skips the
            // organization scoping below.
            if (!flag)
            {
                e.Cancel = true;
                return;
            }
            // 物料按报表物料过滤模式处理
            if (fieldKeyUpper == FMATERIALID || fieldKeyUpper == FENDMATERIALID)
            {
                // The material mode is read per lookup: "0" scopes by multi-org use, "1" and "2"
                // turn off org isolation, and values starting with "3" pin the list to one org.
                string reportFilterMatieralMode = IxbeNo.FIN.ServiceHelper.CommonServiceHelper.GetReportFilterMatieralMode(this.Context);
                if (reportFilterMatieralMode == "0")
                {
                    CommonBusinessUtils.UseMutiOrg(Context, AcctSysID, AcctOrgID, e, fieldKeyUpper);
                }
                else if (reportFilterMatieralMode == "1" || reportFilterMatieralMode == "2")
                {
                    ((ListShowParameter)e.DynamicFormShowParameter).IsIsolationOrg = false;
                }
                else if (reportFilterMatieralMode.StartsWith("3"))
                {
                    // The org id is the text from the third character on; for example, a mode
                    // whose text from that point reads 100 sets UseOrgId to 100.
                    long orgId = Convert.ToInt64(reportFilterMatieralMode.Substring(2));
                    ((ListShowParameter)e.DynamicFormShowParameter).UseOrgId = orgId;
                }
            }
            // Stock and department lookups use multi-organization base data scoped by the current
            // accounting system and organization.
            if (fieldKeyUpper == FSTOCKID || fieldKeyUpper == "FDEPTIDS" || fieldKeyUpper == "FENDDEPTID")
            {
                CommonBusinessUtils.UseMutiOrg(this.Context, AcctSysID, AcctOrgID, e, fieldKeyUpper); //基础资料使用多组织
            }
        }

        /// <summary>
        /// Applies the GetFilter result when a base data value is typed by number. Here "1=2" is
        /// passed through as the filter, so no number matches; GetFilter has already shown its
        /// notice where one applies.
        /// </summary>
        public override void BeforeSetItemValueByNumber(BeforeSetItemValueByNumberArgs e)
        {
            base.BeforeSetItemValueByNumber(e);
            string fieldKeyUpper = e.BaseDataFieldKey.ToUpperInvariant();
            string filter = this.GetFilter(fieldKeyUpper);
            if (!string.IsNullOrEmpty(filter))
            {
                e.Filter = filter;
            }
        }

        public override void DataChanged(Kingdee.BOS.Core.DynamicForm.PlugIn.Args.DataChangedEventArgs e)
        {
            base.DataChanged(e);
            // These ids stay 0 when the field is empty, which makes BindYearPeriod return without
            // binding.
            long accountSystemId = 0;
            long acctOrgId = 0;
            DynamicObject accountSystemObj = (DynamicObject)this.View.Model.GetValue(FACCTGSYSTEMID);
            if (null != accountSystemObj)
            {
                accountSystemId = Convert.ToInt64(accountSystemObj["Id"]);
            }
            DynamicObject acctOrgObj = (DynamicObject)this.View.Model.GetValue(FACCTGORGID);
            if (null != acctOrgObj)
            {
                acctOrgId = Convert.ToInt64(acctOrgObj["Id"]);
            }
            // Each branch clears the fields whose valid values depend on the field that changed,
            // so stale selections cannot survive a change of scope.
            switch (e.Field.Key.ToUpperInvariant())
            {
                case FACCTGSYSTEMID:
                    // A new accounting system invalidates everything scoped to it, including the
                    // policy, so the policy is cleared too.
                    this.View.Model.SetValue(FACCTGORGID, "");
                    this.View.Model.SetValue(FACCTGRANGEID, "");
                    this.View.Model.SetValue(FSTOCKORGID, "");
                    this.View.Model.SetValue(FSTOCKID, "");
                    this.View.Model.SetValue(FOWNERID, "");
                    this.View.Model.SetValue(FMATERIALID, "");
                    this.View.Model.SetValue(FENDMATERIALID, "");
                    this.View.Model.SetValue(FBILLNO, "");
                    this.View.Model.SetValue(FENDBILLNO, "");
                    this.View.Model.SetValue(FACCTPOLICYID, "");
                    break;
                case FACCTGORGID:
                    this.View.Model.SetValue(FACCTGRANGEID, "");
                    this.View.Model.SetValue(FSTOCKORGID, "");
                    this.View.Model.SetValue(FSTOCKID, "");
                    this.View.Model.SetValue(FOWNERID, "");
                    this.View.Model.SetValue(FMATERIALID, "");
                    this.View.Model.SetValue(FENDMATERIALID, "");
                    this.View.Model.SetValue(FBILLNO, "");
                    this.View.Model.SetValue(FENDBILLNO, "");
                    // BindPolicy clears the old policy and writes the organization's default one.
                    // Year, period and divideBasic are rebuilt in the FACCTPOLICYID branch below.
                    this.BindPolicy(this.AcctSysID, this.AcctOrgID);
                    break;
                case FACCTPOLICYID:
                    // Passing 0 makes BindYearPeriod use the current year. divideBasic is assigned
                    // only in this branch, so it stays 0 until a policy change reaches here;
                    // GetFilter passes it to the stock organization, stock and owner filters.
                    this.BindYearPeriod(accountSystemId, acctOrgId, this.AcctPolicyID, 0);
                    // 获取单据记账依据设置
                    this.divideBasic = CommonBusinessUtils.GetDividBasic(Context, this.AcctSysID, this.AcctOrgID, this.AcctPolicyID);
                    break;
                case FACCTGRANGEID:
                    // A new accounting range changes which stock organizations, stocks and owners
                    // GetFilter allows, so those selections are cleared.
                    this.View.Model.SetValue(FSTOCKORGID, "");
                    this.View.Model.SetValue(FSTOCKID, "");
                    this.View.Model.SetValue(FOWNERID, "");
                    break;
                case FYEAR:
                    object year = this.View.Model.GetValue(FYEAR);
                    // An empty year or a 0 is ignored. BindYearPeriod writes 0 to FYEAR before the
                    // real year, and this check keeps a 0 from triggering a rebind.
                    if (ObjectUtils.IsNullOrEmptyOrWhiteSpace(year))
                    {
                        return;
                    }
                    int newYear = Convert.ToInt32(year);
                    if (newYear == 0)
                    {
                        return;
                    }
                    this.BindYearPeriod(accountSystemId, acctOrgId, this.AcctPolicyID, newYear);
                    break;
                case "FDEPTIDS":
                    // Selected departments are mirrored into FENDDEPTID through the helper.
                    CommonBusinessUtils.SetMultiSelectView(this.View, e.NewValue, "FENDDEPTID");
                    break;
            }
        }
        /// <summary>
        /// 树节点点击事件
        /// </summary>
        /// <param name="e"></param>
        public override void TreeNodeClick(Kingdee.BOS.Core.DynamicForm.PlugIn.Args.TreeNodeArgs e)
        {
            base.TreeNodeClick(e);
            // For any scheme other than the default one, and only when a policy is chosen, the
            // year, period and bill type combos are rebuilt while keeping the year and period
            // already in the model.
            if (!this.IsDefaultFilterScheme() && this.AcctPolicyID > 0)
            {
                this.BindYearPeriodAfterTreeNodeClick(this.AcctSysID, this.AcctOrgID, this.AcctPolicyID, FYEAR, FPERIOD);
            }
            // 锁定并设置
            FinUtil.FINStdLockField(this.View, new string[] { FACCTGSYSTEMID, FACCTGORGID });
        }
        /// <summary>
        /// 判断当前组织是否是默认方案
        /// </summary>
        /// <returns></returns>
        public virtual bool IsDefaultFilterScheme()
        {
            // Counts as default only when a scheme exists, carries the default flag and has the
            // default scheme name. A default-flagged scheme with another name counts as not
            // default.
            SchemeEntity scheme = ((ICommonFilterModelService)this.View.Model).SchemeEntity;
            if (scheme == null || scheme.DefaultFlag != DefualtSchemeEnum.Default || scheme.Name != SchemeEntity.DEFAULT_SCHEME_NAME)
            {
                return false;
            }
            return true;
        }
        /// <summary>
        /// 绑定年期间
        /// </summary>
        /// <param name="acctSystemId">核算体系ID</param>
        /// <param name="acctOrgId">核算组织ID</param>
        /// <param name="acctPolicyId">会计政策ID</param>
        /// <param name="yearKey">年控件标识</param>
        /// <param name="periodKey">期间控件标识</param>
        private void BindYearPeriodAfterTreeNodeClick(long acctSystemId, long acctOrgId, long acctPolicyId, string yearKey, string periodKey)
        {
            // Nothing is rebuilt unless both year and period hold a non-empty, non-zero value.
            if (ObjectUtils.IsNullOrEmptyOrWhiteSpace(this.View.Model.GetValue(yearKey)) || ObjectUtils.IsNullOrEmptyOrWhiteSpace(this.View.Model.GetValue(periodKey)))
            {
                return;
            }
            int selectYear = Convert.ToInt32(this.View.Model.GetValue(yearKey));
            int selectPeriod = Convert.ToInt32(this.View.Model.GetValue(periodKey));
            if (selectYear == 0 || selectPeriod == 0)
            {
                return;
            }
            // The year list is rebound and the saved year is written back before the period list,
            // which is fetched for that year.
            List<string> lstYear = CommonServiceHelper.GetAcctYear(base.Context, acctSystemId, acctOrgId, acctPolicyId, true, "HS");
            this.BindComboxByKey(lstYear, yearKey);
            this.View.Model.SetValue(yearKey, selectYear);
            List<string> lstPeriod = CommonServiceHelper.GetAccountPeriod(base.Context, acctSystemId, acctOrgId, acctPolicyId, selectYear, true, "HS");
            this.BindComboxByKey(lstPeriod, periodKey);
            // Keeps the saved period when the new list contains it, and otherwise falls back to
            // the first entry. For example, saved period 13 against a list "1".."12" becomes "1".
            // An empty list leaves the period unchanged.
            if (lstPeriod.Contains(selectPeriod.ToString()))
            {
                this.View.Model.SetValue(periodKey, selectPeriod);
            }
            else
            {
                if (lstPeriod.Count > 0)
                {
                    this.View.Model.SetValue(periodKey, lstPeriod[0]);
                }
            }

            // Uses the same bill type source as SetDefaultValue: only index rows with
            // FIsCostEstimate = '1'.
            string filter = string.Format(" {0}= '1' ", "FIsCostEstimate");
            DynamicObjectCollection dycCol = OutInStockIndexServiceHelper.GetOutInStockIndexData(base.Context, acctSystemId, acctOrgId, filter);
            string defBillTypeId = this.View.OpenParameter.GetCustomParameter("DefBillTypeId").ToString();
            bool isFromOutCal = Convert.ToBoolean(this.View.OpenParameter.GetCustomParameter("isFromOutCal"));
            BindBillType(dycCol, isFromOutCal, defBillTypeId);
        }

        #endregion

        #region 实现抽象方
        /// <summary>
        /// 设置界面默认值
        /// </summary>
        protected override void SetDefaultValue()
        {
            // Ids arrive as custom open parameters; a missing value converts to 0 through
            // Convert.ToInt64.
            long acctSysId = Convert.ToInt64(this.View.OpenParameter.GetCustomParameter("AcctSystemId"));
            long acctOrgId = Convert.ToInt64(this.View.OpenParameter.GetCustomParameter("AcctOrgId"));
            long acctPolicyId = Convert.ToInt64(this.View.OpenParameter.GetCustomParameter("AcctPolicyId"));

            string defBillTypeId = this.View.OpenParameter.GetCustomParameter("DefBillTypeId").ToString();
            bool isFromOutCal = Convert.ToBoolean(this.View.OpenParameter.GetCustomParameter("isFromOutCal"));

            // System and organization are filled only when empty, but the policy is overwritten
            // whenever it differs from the passed id.
            if (this.View.Model.GetValue(FACCTGSYSTEMID) == null)
            {
                this.View.Model.SetValue(FACCTGSYSTEMID, acctSysId);
            }
            if (this.View.Model.GetValue(FACCTGORGID) == null)
            {
                this.View.Model.SetValue(FACCTGORGID, acctOrgId);
            }
            if (this.View.Model.GetValue(FACCTPOLICYID) == null || this.AcctPolicyID != acctPolicyId)
            {
                this.View.Model.SetValue(FACCTPOLICYID, acctPolicyId);
            }
            // Only an existing upper bound of zero triggers this. Both bounds of the
            // FAmount/FEndAmount range are then set to ±9999999999999, so the range effectively
            // admits every value.
            if (!ObjectUtils.IsNullOrEmptyOrWhiteSpace((this.View.Model.GetValue("FEndAmount"))) && Convert.ToDecimal(this.View.Model.GetValue("FEndAmount")) == 0)
            {
                this.View.Model.SetValue("FEndAmount", 9999999999999);  // 数量上限默认为9999999999999
                this.View.Model.SetValue("FAmount", -9999999999999);      // 数量下限默认-9999999999999
            }
            // AcctPolicyID reads the model after the assignment above, so binding uses the policy
            // now in the field.
            this.BindYearPeriod(acctSysId, acctOrgId, AcctPolicyID, 0);

            string filter = string.Format(" {0}= '1' ", "FIsCostEstimate");
            DynamicObjectCollection dycCol = OutInStockIndexServiceHelper.GetOutInStockIndexData(base.Context, acctSysId, acctOrgId, filter);
            BindBillType(dycCol, isFromOutCal, defBillTypeId);
            // Bill type precedence: a passed DefBillTypeId always wins. With none passed, an empty
            // selection defaults to STK_InStock and an existing selection is kept.
            if (string.IsNullOrWhiteSpace(defBillTypeId) && string.IsNullOrWhiteSpace(this.Model.GetValue<string>(FBILLTYPE)))
            {
                this.View.Model.SetValue(FBILLTYPE, "STK_InStock");
            }
            else
            {
                if (!string.IsNullOrWhiteSpace(defBillTypeId))
                {
                    this.View.Model.SetValue(FBILLTYPE, defBillTypeId);
                }
            }
        }
        #endregion

        #region 内部方法
        /// <summary>
        /// Returns a SQL WHERE fragment for the lookup on keyUpper. It returns "1=2" when a
        /// prerequisite is missing, and an empty string for keys with no rule, which both callers
        /// treat as no filter.
        /// </summary>
        private string GetFilter(string keyUpper)
        {
            DynamicObject accountSystemObj = (DynamicObject)this.View.Model.GetValue(FACCTGSYSTEMID);
            DynamicObject acctOrgObj = (DynamicObject)this.View.Model.GetValue(FACCTGORGID);
            DynamicObject acctPolicyObj = (DynamicObject)this.View.Model.GetValue(FACCTPOLICYID);
            DynamicObject acctRangeObj = (DynamicObject)this.View.Model.GetValue(FACCTGRANGEID);

            // Prerequisites are checked in chain order: the organization needs a system, the
            // policy needs an organization, and each of these returns after showing its own
            // notice.
            if ((keyUpper == FACCTGORGID) && (accountSystemObj == null))
            {
                this.View.ShowMessage(ResManager.LoadKDString("请先选择核算体系！", "003043000000544", SubSystemType.FIN), MessageBoxType.Notice);
                return "1=2";
            }
            if ((keyUpper == FACCTPOLICYID) && (acctOrgObj == null))
            {
                this.View.ShowMessage(ResManager.LoadKDString("请先选择核算组织！", "003043000000589", SubSystemType.FIN), MessageBoxType.Notice);
                return "1=2";
            }
            // Any other key needs system, organization and policy. Passing this check is what lets
            // the FSTOCKORGID and FSTOCKID cases dereference accountSystemObj and acctOrgObj
            // directly.
            if ((keyUpper != FACCTGSYSTEMID) && (keyUpper != FACCTGORGID) && (keyUpper != FACCTPOLICYID) && (((accountSystemObj == null) || (acctOrgObj == null)) || (acctPolicyObj == null)))
            {
                this.View.ShowMessage(ResManager.LoadKDString("请先选择核算体系、核算组织和会计政策！", "003043000000484", SubSystemType.FIN), MessageBoxType.Notice);
                return "1=2";
            }
            StringBuilder updateFilter = new StringBuilder();
            switch (keyUpper)
            {
                case FACCTGSYSTEMID:
                    updateFilter.Append(" FDOCUMENTSTATUS = 'C' AND FFORBIDSTATUS = 'A' ");
                    break;
                case FACCTGORGID:
                    if (accountSystemObj != null)
                    {
                        Int64 accountSystemId = Convert.ToInt64(accountSystemObj["Id"]);
                        //缺省核算权限过滤
                        updateFilter.Append(CommonBusinessUtils.GetAcctOrgFilter(this.Context, this.View.ParentFormView, accountSystemId, true, null));
                    }
                    break;
                case FACCTPOLICYID:
                    //核算体系
                    //核算组织
                    updateFilter.Append(CommonBusinessUtils.GetAcctPolicyFilterByAcctRange(this.Context, this.AcctSysID, this.AcctOrgID, true));
                    break;
                case FACCTGRANGEID:
                    if (accountSystemObj != null && acctOrgObj != null)
                    {
                        Int64 acctsystemId = Convert.ToInt64(accountSystemObj["Id"]);
                        Int64 acctorgId = Convert.ToInt64(acctOrgObj["Id"]);
                        updateFilter.Append(CommonBusinessUtils.GetAcctRangeFilter(acctsystemId, acctorgId, this.AcctPolicyID));
                    }
                    break;
                case FSTOCKORGID:
                    Int64 accountSystemIdTemp = Convert.ToInt64(accountSystemObj["Id"]);
                    Int64 acctOrgIdTemp = Convert.ToInt64(acctOrgObj["Id"]);
                    // With a range chosen, the stock organization filter is scoped to it;
                    // otherwise 0 is passed as the range.
                    if (acctRangeObj != null)
                    {
                        Int64 acctRangeId = Convert.ToInt64(acctRangeObj["Id"]);
                        updateFilter.Append(CommonBusinessUtils.GetInStockOrgFilter(accountSystemIdTemp, acctOrgIdTemp, acctRangeId, this.divideBasic));
                    }
                    else
                    {
                        if (accountSystemObj != null && acctOrgObj != null)
                        {
                            updateFilter.Append(CommonBusinessUtils.GetInStockOrgFilter(accountSystemIdTemp, acctOrgIdTemp, 0, this.divideBasic));
                        }
                    }
                    break;
                case FSTOCKID:
                    long fUseOrgId = this.View.Model.GetValue<long>(FSTOCKORGID);
                    if (acctRangeObj != null)
                    {
                        Int64 acctRangeId = Convert.ToInt64(acctRangeObj["Id"]);
                        updateFilter.Append(CommonBusinessUtils.GetStockFilter(Convert.ToInt64(accountSystemObj["Id"]), Convert.ToInt64(acctOrgObj["Id"]), acctRangeId, this.divideBasic));
                    }
                    else
                    {
                        if (accountSystemObj != null && acctOrgObj != null)
                        {
                            updateFilter.Append(CommonBusinessUtils.GetStockFilter(Convert.ToInt64(accountSystemObj["Id"]), Convert.ToInt64(acctOrgObj["Id"]), 0, this.divideBasic));
                        }
                    }
                    // A chosen stock organization further limits stocks to that using
                    // organization; for example, stock organization 100 appends " AND
                    // FUSEORGID=100".
                    if (fUseOrgId > 0)
                    {
                        updateFilter.AppendFormat(" AND FUSEORGID={0}", fUseOrgId);
                    }
                    break;
                case FOWNERID:
                    // When a range is set, the owner filter gets only the range id, with 0 for
                    // both system and organization.
                    if (acctRangeObj != null)
                    {
                        Int64 acctRangeId = Convert.ToInt64(acctRangeObj["Id"]);
                        updateFilter.Append(CommonBusinessUtils.GetOwnerFilter(0, 0, acctRangeId, this.divideBasic));
                    }
                    else
                    {
                        if (accountSystemObj != null && acctOrgObj != null)
                        {
                            updateFilter.Append(CommonBusinessUtils.GetOwnerFilter(Convert.ToInt64(accountSystemObj["Id"]), Convert.ToInt64(acctOrgObj["Id"]), 0, this.divideBasic));
                        }
                    }
                    break;
                case FMATERIALID:
                case FENDMATERIALID:
                    string reportFilterMatieralMode = CommonServiceHelper.GetReportFilterMatieralMode(this.Context);
                    // Any other mode value, including the "3" form handled in BeforeF7Select, adds
                    // no condition here.
                    switch (reportFilterMatieralMode)
                    {
                        case "0":// 按物料使用组织过滤
                            updateFilter.Append(CommonBusinessUtils.GetMaterialFilter());
                            break;
                        case "1":// 无按核算组织过滤
                            updateFilter.Append(" FMASTERID = FMATERIALID ");
                            break;
                        case "2":// 按物料创建组织过滤
                            updateFilter.Append(" FUSEORGID = FCREATEORGID ");
                            break;
                        default:
                            break;
                    }
                    break;
                //增加过滤，只能选择对应的业务系统的单据类型
                case "FBILLTYPEID":
                    string billFormId = Convert.ToString(this.View.Model.GetValue(FBILLTYPE));
                    // Bill types are limited to the form chosen in FBILLTYPE, with single quotes
                    // doubled. No form chosen yields "1=2", which cancels the F7 without a notice.
                    updateFilter.Append(string.IsNullOrWhiteSpace(billFormId) ? "1=2" : string.Format(" FBILLFORMID ='{0}' ", billFormId.Replace("'", "''")));
                    break;
            }
            return updateFilter.ToString();
        }

        /// <summary>
        /// Only the accounting policy lookup is checked: the helper decides whether the current
        /// organization has a policy for the current system. Every other key passes.
        /// </summary>
        private bool CheckBaseData(string fieldKeyUpper)
        {
            bool flag = true;
            string text = fieldKeyUpper;
            string fieldKey = text;
            if (fieldKey != null && fieldKey == FACCTPOLICYID)
            {
                // 根据帐套类型，检查核算组织是否设置了对应的会计政策
                flag = CommonBusinessUtils.CheckHaveAcctPolicy(Context, this.AcctSysID, this.AcctOrgID.ToString(), this.View, true);
            }
            else
            {
                flag = true;
            }
            return flag;
        }

        /// <summary>
        /// 绑定单据类型下拉列表
        /// </summary>
        private void BindBillType(DynamicObjectCollection dyoCol, bool bIsFromOutCal, string strBillType = "")
        {
            // Builds a quoted, comma-separated list of form ids. With strBillType given, only that
            // form is listed. Otherwise each index row is used, minus six forms when bIsFromOutCal
            // is true; for example, rows A and B give "'A','B',".
            List<EnumItem> enumItmLst = new List<EnumItem>();
            string strFeatrue = string.Empty;
            if (dyoCol != null && dyoCol.Count > 0)
            {
                if (string.IsNullOrWhiteSpace(strBillType))
                {
                    foreach (DynamicObject dyoFeatrue in dyoCol)
                    {
                        if (bIsFromOutCal && (dyoFeatrue["FBillFromId"].ToString().Equals("SP_InStock") || dyoFeatrue["FBillFromId"].ToString().Equals("SP_OUTSTOCK") || dyoFeatrue["FBillFromId"].ToString().Equals("PRD_INSTOCK") || dyoFeatrue["FBillFromId"].ToString().Equals("PRD_RetStock") || dyoFeatrue["FBillFromId"].ToString().Equals("REM_INSTOCK") || dyoFeatrue["FBillFromId"].ToString().Equals("REM_OUTSTOCK")))
                        {
                            continue;
                        }
                        strFeatrue = string.Format("{0}'{1}',", strFeatrue, dyoFeatrue["FBillFromId"]);
                    }
                }
                else
                {
                    strFeatrue = string.Format("'{0}',", strBillType.Replace("'", "''"));
                }

            }

            // With no ids the combo is left untouched and keeps whatever items it already had.
            if (!string.IsNullOrWhiteSpace(strFeatrue))
            {
                // Drops the trailing comma, so "'A','B'," becomes "'A','B'".
                strFeatrue = strFeatrue.Remove(strFeatrue.Length - 1);
                DynamicObjectCollection dyoBillForm = InStockEstimateServiceHelper.GetBillFormAndName(base.Context, strFeatrue);
                if (dyoBillForm != null && dyoBillForm.Count > 0)
                {
                    foreach (DynamicObject dyoFormName in dyoBillForm)
                    {
                        EnumItem lstItm = new EnumItem();
                        // EnumId and Value both hold the form id, so the selected FBILLTYPE value
                        // is the id that GetFilter later matches against FBILLFORMID.
                        lstItm.EnumId = dyoFormName["FBILLFORMID"].ToString();
                        lstItm.Value = dyoFormName["FBILLFORMID"].ToString();
                        lstItm.Caption = new LocaleValue(dyoFormName["FName"].ToString(), base.Context.UserLocale.LCID);
                        enumItmLst.Add(lstItm);
                    }
                }


                // Reached whenever ids were built, so an empty lookup result sets an empty item
                // list.
                ComboFieldEditor enumFeature = this.View.GetControl<ComboFieldEditor>(FBILLTYPE);
                enumFeature.SetComboItems(enumItmLst);
            }
        }

        /// <summary>
        /// 根据核算体系ID、核算组织ID、会计政策ID绑定年期间下拉列表
        /// </summary>
        /// <param name="acctSystemId">核算体系Id</param>
        /// <param name="acctOrgId">核算组织Id</param>
        /// <param name="acctPolicyId">会计政策Id</param>
        /// <param name="selectYear">筛选年</param>
        private void BindYearPeriod(long acctSystemId, long acctOrgId, long acctPolicyId, int selectYear)
        {
            // Returns without binding if any of the three ids is 0.
            if (acctSystemId == 0 || acctOrgId == 0 || acctPolicyId == 0)
                return;

            int curYear = 0;
            int curPeriod = 0;
            // 获取当前年期间
            CommonBusinessUtils.GetSystemCurYearPeriod(base.Context, acctSystemId, acctOrgId, acctPolicyId, out curYear, out curPeriod);
            //绑定下拉年列表值，从账簿开始启用会计年开始至系统当前年期间
            List<string> lstAccountYear = CommonServiceHelper.GetAcctYear(base.Context, acctSystemId, acctOrgId, acctPolicyId, true, "HS");
            List<string> lstYear = new List<string>();
            if (lstAccountYear != null && lstAccountYear.Count > 0)
            {
                foreach (string year in lstAccountYear)
                {
                    lstYear.Add(year);
                }
            }
            // A selectYear of 0 means the system's current year.
            if (selectYear == 0)
            {
                selectYear = curYear;
            }

            List<string> lstPeriod = new List<string>();
            List<string> lstPointPeriod = CommonServiceHelper.GetAccountPeriod(base.Context, acctSystemId, acctOrgId, acctPolicyId, selectYear, true, "HS");
            // Periods are copied only for a year up to the current one; for a later year, the
            // helper's list is used as returned.
            if (lstPointPeriod != null && lstPointPeriod.Count > 0 && selectYear <= curYear)
            {
                foreach (string period in lstPointPeriod)
                {
                    lstPeriod.Add(period);
                }
            }
            else
            {
                lstPeriod = lstPointPeriod;
            }
            // With no periods, neither combo is rebound.
            if (lstPeriod.Count == 0)
            {
                return;
            }
            //绑定期间下拉框值
            this.BindComboxByKey(lstYear, "FYear");
            this.BindComboxByKey(lstPeriod, "FPeriod");
            // Writing 0 first makes the final write a change from 0 even when the year is
            // unchanged; the DataChanged FYEAR branch ignores the 0.
            this.View.Model.SetValue(FYEAR, 0);
            this.View.Model.SetValue(FYEAR, selectYear);
            this.View.Model.SetValue(FPERIOD, 0);
            if (ObjectUtils.IsNullOrEmptyOrWhiteSpace(lstPeriod[0]))
            {
                return;
            }

            // A past year selects its first listed period, and the current or a later year selects
            // the system's current period. For example, with current period 5, an earlier year
            // gets lstPeriod[0] and the current year gets 5.
            if (selectYear < curYear)
            {
                int curTempPeriod = Convert.ToInt32(lstPeriod[0]);
                this.View.Model.SetValue(FPERIOD, curTempPeriod);
            }
            else
            {
                this.View.Model.SetValue(FPERIOD, curPeriod);
            }
        }

        /// <summary>
        /// 绑定下拉菜单列表值
        /// </summary>
        /// <param name="list">数据列表</param>
        /// <param name="controlKey">控件标识Key</param>
        private void BindComboxByKey(List<string> list, string controlKey)
        {
            CommonBusinessUtils.BindComboxByKey(this.Context, this.View, list, controlKey);
        }

        /// <summary>
        /// 绑定会计政策
        /// </summary>
        /// <param name="acctSysId">帐套ID</param>
        /// <param name="acctOrgId">核算组织ID</param>
        private void BindPolicy(Int64 acctSysId, Int64 acctOrgId)
        {
            //处理会计政策
            if (this.AcctPolicyID != 0)      //当前组织有设置会计政策
            {
                // Clearing first means that when the ids below are not both positive, the field
                // ends empty rather than keeping the previous organization's policy.
                this.View.Model.SetValue(FACCTPOLICYID, null);
            }
            if (acctSysId > 0 && acctOrgId > 0)
            {
                //获取缺省的会计政策ID
                Int64 defaultAcctPolicyId = CommonServiceHelper.GetDefaultAccountPolicyID(this.Context, acctOrgId, acctSysId);
                // The organization's default policy for this system replaces the cleared one.
                this.View.Model.SetValue(FACCTPOLICYID, defaultAcctPolicyId);
            }
        }
        #endregion
    }
}

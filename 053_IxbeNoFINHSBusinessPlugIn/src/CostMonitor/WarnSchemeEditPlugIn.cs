/*
 * Edits a warning scheme's accounting header and keeps the accounting system, accounting
 * organization and accounting policy fields consistent with one another. When a bill loads without
 * an accounting system, defaults are filled in, and two header fields are passed to
 * FinUtil.FINStdLockField. The F7 picker and typed-number entry both go through GetAcctgFilter,
 * which builds a cascading filter: the organization depends on the chosen system, and the policy
 * depends on both the system and the organization. If a prerequisite field is empty, the helper
 * shows an advisory and returns the sentinel " 1=2 ". That sentinel cancels the picker, or becomes
 * a filter that matches no rows.
 */
using Kingdee.BOS.Core;
using Kingdee.BOS.Core.Bill.PlugIn;
using Kingdee.BOS.Core.DependencyRules;
using Kingdee.BOS.Core.DynamicForm;
using Kingdee.BOS.Core.DynamicForm.PlugIn;
using Kingdee.BOS.Core.DynamicForm.PlugIn.Args;
using Kingdee.BOS.Orm.DataEntity;
using Kingdee.BOS.Resource;
using IxbeNo.FIN.Business.PlugIn;
using IxbeNo.FIN.Core;
using IxbeNo.FIN.Core.Util;
using IxbeNo.FIN.ServiceHelper;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Text;

namespace IxbeNo.FIN.HS.Business.PlugIn.CostMonitor
{
    /// <summary>
    /// 预警方案编辑客户端插件
    /// </summary>
    [Description("预警方案编辑客户端插件")]
    public class WarnSchemeEditPlugIn : AbstractBillPlugIn
    {
        #region Override Methods
        public override void OnInitialize(InitializeEventArgs e)
        {
            base.OnInitialize(e);

            // Both rules fire on DataLoaded for the header. SetAcctYearPeriod only fills the
            // default system, organization and policy when no system is set yet; it touches no
            // year or period.
            this.View.RuleContainer.AddPluginRule("FBillHead", RaiseEventType.DataLoaded, SetAcctYearPeriod);
            this.View.RuleContainer.AddPluginRule("FBillHead", RaiseEventType.DataLoaded, SetStdEditionLocked);
        }

        private void SetStdEditionLocked(DynamicObject dyObject, dynamic dy)
        {
            FinUtil.FINStdLockField(this.View, new string[]
            {
                "FAcctgSystemId",
                "FACCTGORGID",
            });
        }

        public override void BeforeSetItemValueByNumber(BeforeSetItemValueByNumberArgs e)
        {
            base.BeforeSetItemValueByNumber(e);
            // The key is upper-cased to match the upper-case case labels in GetAcctgFilter. Any
            // other key yields an empty string, and the lookup keeps its default filter.
            string acctgFilter = this.GetAcctgFilter(e.BaseDataFieldKey.ToUpperInvariant());
            if (!string.IsNullOrEmpty(acctgFilter))
            {
                // For typed input, the " 1=2 " sentinel is applied as a filter rather than
                // cancelling, so any entered number matches nothing.
                e.Filter = acctgFilter;
            }
        }
        public override void BeforeF7Select(BeforeF7SelectEventArgs e)
        {
            base.BeforeF7Select(e);

            string acctgFilter = this.GetAcctgFilter(e.FieldKey.ToUpperInvariant());
            if (!string.IsNullOrEmpty(acctgFilter))
            {
                // Trim lets the padded " 1=2 " sentinel match. The picker is then cancelled
                // instead of opening on an empty list, and the helper has already shown its
                // advisory.
                if (acctgFilter.Trim().Equals("1=2"))
                {
                    e.Cancel = true;
                    return;
                }

                e.ListFilterParameter.Filter = acctgFilter;
            }
        }
        #endregion

        #region 私有方法
        /// <summary>
        /// Returns a SQL-style condition for the given upper-cased field key, or an empty string
        /// for any other key. It returns " 1=2 " after showing a message when a field this key
        /// depends on is still empty.
        /// </summary>
        private string GetAcctgFilter(string barItemKey)
        {
            long acctSystemId = 0;
            StringBuilder filterStr = new StringBuilder();

            switch (barItemKey)
            {
                case "FACCTGSYSTEMID":
                    // Accounting systems are restricted by document status 'C' and forbid status
                    // 'A'; this case needs no other field filled first.
                    filterStr.Append(" FDOCUMENTSTATUS = 'C' AND FFORBIDSTATUS = 'A' ");
                    break;
                case "FACCTGORGID":
                    acctSystemId = this.View.Model.GetBaseDataID("FAcctgSystemId");
                    if (acctSystemId == 0)
                    {
                        this.View.ShowMessage(ResManager.LoadKDString("请先选择核算体系", "003043000000538", Kingdee.BOS.Resource.SubSystemType.FIN), Kingdee.BOS.Core.DynamicForm.MessageBoxType.Advise);
                        return " 1=2 ";
                    }

                    // Rows are read by the lower-case column "forgid", and those IDs become the
                    // organization list handed to the filter builder together with the chosen
                    // system.
                    DynamicObjectCollection dyColl = CommonServiceHelper.GetEndInitedPolicy(this.Context, acctSystemId, 0L, "HS");
                    List<long> orgList = dyColl.Select(p => Convert.ToInt64(p["forgid"])).ToList();
                    filterStr.Append(BaseFunction.GetAcctOrgFilterByAcctSys(this.View.Context, this.View, acctSystemId, null, orgList, false));
                    break;
                case "FACCTGPOLICYID":
                    acctSystemId = this.View.Model.GetBaseDataID("FAcctgSystemId");
                    long accOrgId = this.View.Model.GetBaseDataID("FACCTGORGID");
                    // The system is checked before the organization, so the user is prompted in
                    // the same order the fields cascade.
                    if (acctSystemId == 0)
                    {
                        this.View.ShowMessage(ResManager.LoadKDString("请先选择核算体系", "003043000000538", Kingdee.BOS.Resource.SubSystemType.FIN), Kingdee.BOS.Core.DynamicForm.MessageBoxType.Advise);
                        return " 1=2 ";
                    }
                    if (accOrgId == 0)
                    {
                        this.View.ShowMessage(ResManager.LoadKDString("请先选择核算组织", "003043000000541", Kingdee.BOS.Resource.SubSystemType.FIN), Kingdee.BOS.Core.DynamicForm.MessageBoxType.Advise);
                        return " 1=2 ";
                    }

                    filterStr.Append(CommonBusinessUtils.GetAcctPolicyFilterByAcctRange(this.View.Context, acctSystemId, accOrgId, true));
                    break;
            }

            return filterStr.ToString();
        }

        /// <summary>
        /// Runs on DataLoaded. A bill that already carries an accounting system is left unchanged,
        /// and only a system ID of 0 triggers the defaults.
        /// </summary>
        private void SetAcctYearPeriod(DynamicObject obj, dynamic row)
        {
            long acctSystemId = this.View.Model.GetBaseDataID("FAcctgSystemId");

            if (acctSystemId == 0)
            {
                this.SetDefaultAcctData();
            }
        }

        /// <summary>
        /// Fills the three accounting fields in cascade order and stops early, so a later field is
        /// set only when its prerequisite resolved. For example, an organization of 0 leaves only
        /// the system set, and a default policy missing from the initialized list leaves the policy
        /// empty.
        /// </summary>
        private void SetDefaultAcctData()
        {
            long acctSystemId = IxbeNo.FIN.ServiceHelper.CommonServiceHelper.GetDefaultAccountSystemID(this.Context);
            this.View.Model.SetValue("FAcctgSystemId", acctSystemId);

            long accountingOrgId = 0;
            // A single-organization context uses the current organization directly; a
            // multi-organization one maps it to its main organization through the service.
            if (!this.Context.IsMultiOrg)
            {
                accountingOrgId = this.Context.CurrentOrganizationInfo.ID;
            }
            else
            {
                accountingOrgId = CommonServiceHelper.GetMainOrgIDBySubOrgID(View.Context, Context.CurrentOrganizationInfo.ID);
            }
            if (accountingOrgId == 0)
            {
                return;
            }
            this.View.Model.SetValue("FACCTGORGID", accountingOrgId);
            long defaultPolicyId = CommonServiceHelper.GetDefaultAccountPolicyID(this.Context, accountingOrgId, acctSystemId);
            // The organization ID is passed as a string, which selects a different
            // GetEndInitedPolicy overload from the long-typed call in GetAcctgFilter.
            List<long> policyIdList = this.GetInitedAcctPolicyIdList(acctSystemId, accountingOrgId.ToString());
            if (policyIdList == null || policyIdList.Count == 0)
            {
                return;
            }
            if (!policyIdList.Contains(defaultPolicyId))
            {
                return;
            }
            this.View.Model.SetValue("FACCTGPOLICYID", defaultPolicyId);
        }

        /// <summary>
        /// Reads the FAcctPolicyID column of each row returned for the system and organization
        /// under module code "HS". An empty result gives an empty list.
        /// </summary>
        private List<long> GetInitedAcctPolicyIdList(long acctSystemId, string acctOrgIds)
        {
            DynamicObjectCollection data = CommonServiceHelper.GetEndInitedPolicy(this.View.Context,
                            acctSystemId, acctOrgIds, "HS");
            return data.Select(o => Convert.ToInt64(o["FAcctPolicyID"])).ToList();
        }
        #endregion
    }
}

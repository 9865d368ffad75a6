/*
 * Drives the filter form of a timely receive/issue summary report, keeping the accounting system,
 * accounting organization, accounting policy and date range consistent with each other. Defaults
 * come from service helpers. The helper's list supplies the system (element 0) and the policy
 * (element 1). The organization is the current organization's main org, or the first enabled org.
 * DataChanged cascades downward: a new system clears the organization, a new organization rebinds
 * the policy, and a new policy recomputes the dates. Lookups and typed entries for these fields
 * are narrowed by GetFilter, whose "1=2" result stops a lookup after a prompt, and OK is refused
 * when the start date is after the end date.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Data;
using System.Linq;
using System.Text;
using Kingdee.BOS;
using Kingdee.BOS.Core;
using Kingdee.BOS.Core.CommonFilter;
using Kingdee.BOS.Core.DynamicForm;
using Kingdee.BOS.Core.DynamicForm.PlugIn.Args;
using Kingdee.BOS.Core.Metadata;
using Kingdee.BOS.Resource;
using Kg = Kingdee.BOS.Core.DynamicForm.PlugIn.ControlModel;
using IxbeNo.FIN.Business.PlugIn.Filter;
using IxbeNo.FIN.Core;
using Kingdee.BOS.Orm.DataEntity;
using IxbeNo.FIN.ServiceHelper;
using IxbeNo.FIN.HS.ServiceHelper;


namespace IxbeNo.FIN.HS.Business.PlugIn.Filter
{
    [Description("即时收发汇总表过滤条件")]
    public class HSTimelyInOutSumFilter : AbstractCostFilter
    {
        #region 变量
        /// <summary>
        /// Field keys are upper-case because every comparison in this class is made against
        /// ToUpperInvariant() of the incoming key; a mixed-case constant would never match.
        /// </summary>
        protected const string FACCTGSYSTEMID = "FACCTGSYSTEMID";
        protected const string FACCTGORGID = "FACCTGORGID";
        protected const string FACCTGPOLICYID = "FACCTGPOLICYID";
        #endregion

        #region 属性
        protected string AcctSysIdParaKey
        {
            get
            {
                return "acctSysId";
            }
        }

        protected string AcctOrgIdParaKey
        {
            get
            {
                return "acctOrgId";
            }
        }

        protected string AcctPolicyIdParaKey
        {
            get
            {
                return "AcctgPolicyId";
            }
        }

        /// <summary>
        /// The code treats 0 as "no accounting system chosen", and GetFilter relies on that to
        /// block the organization and policy lookups.
        /// </summary>
        protected long AcctSysID
        {
            //1.核算体系
            get { return Model.GetBaseDataID(FACCTGSYSTEMID); }
        }
        /// <summary>
        /// Reads the range field by literal key rather than through one of the constants above.
        /// </summary>
        protected long AcctRangeID
        {
            //核算范围
            get { return Model.GetBaseDataID("FACCTGRANGEID"); }
        }


        protected long AcctgPolicyId
        {
            get { return Model.GetBaseDataID(FACCTGPOLICYID); }
        }

        #endregion

        #region 方法
        /// <summary>
        /// Clears the policy first so a policy that belonged to the previous organization does not
        /// survive an organization change.
        /// </summary>
        protected void BindPolicy(long acctSysId, long acctOrgId)
        {
            if (AcctgPolicyId != 0)
            {
                this.View.Model.SetValue(FACCTGPOLICYID, null);
            }

            // Both ids only have to be positive; the policy then comes from the same system-wide
            // helper list used in SetDefaultValue, not from the ids passed in.
            if ((acctSysId > 0) && (acctOrgId > 0))
            {
                List<long> lstPolicy = TimelyAccountingServiceHelper.GetTimelyCostSysPlicy(this.Context);
                // Index 1 is read, so at least two elements are required; with fewer the policy
                // simply stays cleared.
                if (lstPolicy.Count > 1)
                {
                    this.View.Model.SetValue(FACCTGPOLICYID, lstPolicy[1]);
                }
            }
        }

        public override void OnInitialize(InitializeEventArgs e)
        {
            base.OnInitialize(e);
        }

        /// <summary>
        /// 设置默认值
        /// </summary>
        protected override void SetDefaultValue()
        {
            // These zeros remain the defaults whenever the helper returns fewer than two entries.
            long sysId = 0;
            long accountOrgId = 0;
            long acctPolicyId = 0;
            List<long> lstPolicy = TimelyAccountingServiceHelper.GetTimelyCostSysPlicy(this.Context);
            if (lstPolicy.Count > 1)
            {
                sysId = lstPolicy[0];
                acctPolicyId = lstPolicy[1];
            }
            // Each default is written only into an empty field, so values already loaded into the
            // model are kept.
            if (this.View.Model.GetValue(FACCTGSYSTEMID) == null)
            {
                this.View.Model.SetValue(FACCTGSYSTEMID, sysId);
            }
            List<long> lstAccount = TimelyAccountingServiceHelper.GetEnableTimelyCostOrgListByInit(this.Context, this.View.ParentFormView.BillBusinessInfo.GetForm().Id, sysId);
            // Example: if the main org of the current org is 300 and the enabled list is {100,
            // 200}, 300 is not in it, so 100 is used. If the list is empty, 300 is kept even
            // though it is not enabled.
            accountOrgId = CommonServiceHelper.GetMainOrgIDBySubOrgID(this.Context, this.View.Context.CurrentOrganizationInfo.ID);
            if (!lstAccount.Contains(accountOrgId) && lstAccount.Count > 0)
            {
                accountOrgId = lstAccount[0];
            }
            if (this.View.Model.GetValue(FACCTGORGID) == null)
            {
                this.View.Model.SetValue(FACCTGORGID, accountOrgId);
            }
            if (this.View.Model.GetValue(FACCTGPOLICYID) == null)
            {
                this.View.Model.SetValue(FACCTGPOLICYID, acctPolicyId);
            }
            // Unlike ReSetStartDateEndDate, this overwrites any dates already present.
            SetStartDateEndDate();
        }

        public override void AfterBindData(EventArgs e)
        {
            base.AfterBindData(e);
            // For a saved non-default scheme, existing dates are preserved and only empty date
            // fields are filled, and only once a policy is known.
            if (!IsDefaultFilterScheme() && AcctgPolicyId > 0)
            {
                ReSetStartDateEndDate();
            }
        }

        public bool IsDefaultFilterScheme()
        {
            SchemeEntity entity = ((ICommonFilterModelService)this.View.Model).SchemeEntity;
            // All three conditions must hold. A scheme flagged as default but carrying another
            // name is therefore treated as non-default.
            if ((entity == null) || (entity.DefaultFlag != DefualtSchemeEnum.Default) || (entity.Name != SchemeEntity.DEFAULT_SCHEME_NAME))
            {
                return false;
            }
            return true;
        }

        public override void BeforeF7Select(BeforeF7SelectEventArgs e)
        {
            base.BeforeF7Select(e);
            string fieldKeyUpper = e.FieldKey.ToUpperInvariant();
            string filter = this.GetFilter(fieldKeyUpper);
            //参与权限控制基础资料
            if (fieldKeyUpper == "FMATERIALID" || fieldKeyUpper == "FENDMATERIALID" || fieldKeyUpper == "FSTOCKID")
            {
                // Material and stock lookups are routed through the multi-organization helper
                // using the current system and organization.
                CommonBusinessUtils.UseMutiOrg(this.Context, this.AcctSysID, this.AcctOrgID, e, fieldKeyUpper);
            }
            if (!string.IsNullOrEmpty(filter))
            {
                // "1=2" is the exact sentinel GetFilter returns after showing a "select first"
                // prompt, so the lookup is cancelled instead of opened. A padded " 1=2 " from
                // GetAcctOrgFilter does not equal it and is applied as a filter that matches
                // nothing.
                if (filter == "1=2")
                {
                    e.Cancel = true;
                }
                else
                {
                    e.ListFilterParameter.Filter = filter;
                }
            }

            // Runs after the filter is set, so a policy lookup can still be cancelled when
            // CheckBaseData finds no usable policy.
            if (!this.CheckBaseData(e.FieldKey.ToUpperInvariant()))
            {
                e.Cancel = true;
            }
        }

        public override void BeforeSetItemValueByNumber(BeforeSetItemValueByNumberArgs e)
        {
            base.BeforeSetItemValueByNumber(e);
            string fieldKeyUpper = e.BaseDataFieldKey.ToUpperInvariant();
            string filter = this.GetFilter(fieldKeyUpper);
            if (!string.IsNullOrEmpty(filter))
            {
                // Typed numbers get the same filter, but here "1=2" is not special-cased; it is
                // passed through and no record matches.
                e.Filter = filter;
            }
        }

        public override void DataChanged(DataChangedEventArgs e)
        {
            base.DataChanged(e);
            string key;
            if (((key = e.Field.Key.ToUpperInvariant()) != null))
            {
                if (key == FACCTGSYSTEMID)
                {
                    // The valid organizations depend on the system, so the organization is emptied
                    // when the system changes.
                    this.View.Model.SetValue(FACCTGORGID, "");
                }
                else if (key == FACCTGORGID)
                {

                    // A new organization means the previously chosen policy may not apply, so the
                    // policy is cleared and re-picked.
                    BindPolicy(AcctSysID, AcctOrgID);
                }
                else if (key == FACCTGPOLICYID)
                {
                    SetStartDateEndDate();
                }
            }
        }

        public override void ButtonClick(ButtonClickEventArgs e)
        {
            base.ButtonClick(e);
            if (!e.Cancel && (e.Key.ToUpperInvariant() == "FBTNOK"))
            {
                // Convert.ToDateTime(null) yields DateTime.MinValue, so an empty start date never
                // fails this comparison.
                DateTime dtStart = Convert.ToDateTime(this.Model.GetValue("FStartDate"));
                DateTime dtEnd = Convert.ToDateTime(this.Model.GetValue("FEndDate"));
                if (dtStart > dtEnd)
                {
                    e.Cancel = true;
                    this.View.ShowMessage(ResManager.LoadKDString("开始日期不能大于结果日期", "003043000021725", SubSystemType.FIN, new object[0]), MessageBoxType.Advise);
                }
            }
        }
        //取得FILTER内容
        protected string GetFilter(string fieldKeyUpper)
        {
            StringBuilder sbFilter = new StringBuilder();
            if (fieldKeyUpper == FACCTGORGID)
            {
                // Organization lookups need a system first.
                if (AcctSysID == 0)
                {
                    this.View.ShowMessage(ResManager.LoadKDString("请先选择核算体系", "003043000000538", SubSystemType.FIN, new object[0]), MessageBoxType.Advise);
                    return "1=2";
                }
            }
            else if ((fieldKeyUpper == FACCTGPOLICYID))
            {
                // Policy lookups need a system and then an organization; the checks run in that
                // order, so only the first missing one is reported.
                if (AcctSysID == 0)
                {
                    this.View.ShowMessage(ResManager.LoadKDString("请先选择核算体系", "003043000000538", SubSystemType.FIN, new object[0]), MessageBoxType.Advise);
                    return "1=2";
                }
                if (AcctOrgID == 0)
                {
                    this.View.ShowMessage(ResManager.LoadKDString("请先选择核算组织", "003043000000541", SubSystemType.FIN, new object[0]), MessageBoxType.Advise);
                    return "1=2";
                }
                if (AcctgPolicyId == 0 && fieldKeyUpper != FACCTGPOLICYID)
                {
                    this.View.ShowMessage(ResManager.LoadKDString("请先选择会计政策", "003043000000475", SubSystemType.FIN, new object[0]), MessageBoxType.Advise);
                    return "1=2";
                }
            }

            switch (fieldKeyUpper)
            {
                case FACCTGSYSTEMID:
                    // System lookups only list records with document status 'C' and forbid status
                    // 'A'.
                    sbFilter.Append(" FDOCUMENTSTATUS = 'C' AND FFORBIDSTATUS = 'A' ");
                    break;
                case FACCTGORGID:
                    sbFilter.Append(GetAcctOrgFilter());
                    break;
                case FACCTGPOLICYID:
                    // The policy filter is built by the helper from the current system and
                    // organization.
                    sbFilter.Append(CommonBusinessUtils.GetAcctPolicyFilterByAcctRange(this.Context, this.AcctSysID, this.AcctOrgID, true));
                    break;
            }
            // Keys not listed yield an empty string, which callers treat as "leave the lookup
            // unfiltered".
            return sbFilter.ToString();
        }

        private bool CheckBaseData(string fieldKeyUpper)
        {
            bool retVal = true;
            switch (fieldKeyUpper)
            {
                case FACCTGPOLICYID:
                    // Only the policy field is validated. The helper receives the view and the
                    // organization id as text, and a false result cancels the lookup in
                    // BeforeF7Select.
                    retVal = CommonBusinessUtils.CheckHaveAcctPolicy(this.Context, this.AcctSysID, this.AcctOrgID.ToString(), this.View, true);
                    break;
                default:
                    retVal = true;
                    break;
            }
            return retVal;
        }

        /// <summary>
        /// 生成下拉列表项
        /// </summary>
        /// <typeparam name="T"></typeparam>
        /// <param name="ctx"></param>
        /// <param name="list"></param>
        /// <returns></returns>
        private List<EnumItem> GenerateEnumItems<T>(Context ctx, IEnumerable<T> list)
        {
            // Each element's ToString() becomes the id, value and caption, with the caption in the
            // user's locale. A null or empty sequence gives an empty list.
            List<EnumItem> enumList = new List<EnumItem>();
            if (list == null || list.Count() <= 0)
            {
                return enumList;
            }
            EnumItem item;
            foreach (T entity in list)
            {
                item = new EnumItem();
                item.EnumId = entity.ToString();
                item.Value = entity.ToString();
                item.Caption = new LocaleValue(entity.ToString(), ctx.UserLocale.LCID);
                enumList.Add(item);
            }
            return enumList;
        }

        /// <summary>
        /// 设置缺省的默认日期，当发生会计政策变更时，也进行调整
        /// </summary>
        private void SetStartDateEndDate()
        {
            int curYear = 0;
            int curMonth = 0;
            // Finds the current year and period for the system, organization and policy, then asks
            // for that period's start and end dates.
            CommonBusinessUtils.GetSystemCurYearPeriod(this.Context, this.AcctSysID, this.AcctOrgID, this.AcctgPolicyId, out curYear, out curMonth);
            Tuple<DateTime?, DateTime?> date = CommonServiceHelper.GetPeriodDateByAcctPolicy(this.Context, this.AcctgPolicyId, curYear, curMonth);
            // Each date is written only when the helper returned one, so a missing bound leaves
            // the previous value in place.
            if (date.Item1 != null)
            {
                this.View.Model.SetValue("FStartDate", date.Item1);
            }
            if (date.Item2 != null)
            {
                this.View.Model.SetValue("FEndDate", date.Item2);
            }
        }

        protected void BindComboxByKey(List<string> list, string controlKey)
        {
            // Delegates combo binding to the shared helper with this context and view.
            CommonBusinessUtils.BindComboxByKey(this.Context, this.View, list, controlKey);
        }

        /// <summary>
        /// 帐簿组织过滤条件
        /// </summary>
        /// <returns></returns>
        protected string GetAcctOrgFilter()
        {
            // When the parent form is missing, does not have SupportPermissionControl equal to 1,
            // or has no permission object id, " 1=1 " is returned and organizations are not
            // restricted.
            if (this.View.ParentFormView == null ||
                this.View.ParentFormView.BillBusinessInfo == null ||
                this.View.ParentFormView.BillBusinessInfo.GetForm() == null ||
                this.View.ParentFormView.BillBusinessInfo.GetForm().SupportPermissionControl != 1
                || string.IsNullOrWhiteSpace(this.View.ParentFormView.BillBusinessInfo.GetForm().PermissionObjectId))
            {
                return " 1=1 ";
            }
            // 权限验证后的账簿组织
            List<long> lAcctOrgIdList = TimelyAccountingServiceHelper.GetEnableTimelyCostOrgListByInit(this.Context,
                    this.View.ParentFormView.BillBusinessInfo.GetForm().Id, this.AcctSysID);
            if (lAcctOrgIdList.Count > 0)
            {
                // Example: enabled orgs 100 and 200 give " FOrgID in (100,200)".
                return string.Format(" FOrgID in ({0})", string.Join(",", lAcctOrgIdList));
            }

            // With no enabled organization, the lookup opens but matches nothing.
            return " 1=2 ";
        }

        /// <summary>
        /// 设置缺省的默认日期，当发生会计政策变更时，也进行调整
        /// </summary>
        private void ReSetStartDateEndDate()
        {
            int curYear = 0;
            int curMonth = 0;
            CommonBusinessUtils.GetSystemCurYearPeriod(this.Context, this.AcctSysID, this.AcctOrgID, this.AcctgPolicyId, out curYear, out curMonth);
            Tuple<DateTime?, DateTime?> date = CommonServiceHelper.GetPeriodDateByAcctPolicy(this.Context, this.AcctgPolicyId, curYear, curMonth);
            // Same lookup as SetStartDateEndDate, but each date is filled only if that field is
            // still empty.
            if (date.Item1 != null && this.View.Model.GetValue("FStartDate") == null)
            {
                this.View.Model.SetValue("FStartDate", date.Item1);
            }
            if (date.Item2 != null && this.View.Model.GetValue("FEndDate") == null)
            {
                this.View.Model.SetValue("FEndDate", date.Item2);
            }
        }
        #endregion
    }
}

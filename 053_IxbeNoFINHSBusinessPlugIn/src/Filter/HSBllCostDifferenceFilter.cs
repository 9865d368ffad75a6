/*
 * Drives the filter form of a bill cost difference report. It fills the accounting system,
 * accounting organization and accounting policy from the timely-costing settings, then the year
 * and period. Field changes cascade in order: a new system clears the organization, a new
 * organization resets the policy through BindPolicy, a new policy resets year and period through
 * SetYearNPeriod, and a new year reloads the period list. GetFilter narrows lookups and typed
 * numbers on these fields, and returns "1=2" when a prerequisite field is empty so the lookup is
 * cancelled. OK is refused while no policy is set.
 */
using Kingdee.BOS;
using Kingdee.BOS.Core.CommonFilter;
using Kingdee.BOS.Core.DynamicForm;
using Kingdee.BOS.Core.DynamicForm.PlugIn.Args;
using Kingdee.BOS.Core.DynamicForm.PlugIn.ControlModel;
using Kingdee.BOS.Core.Metadata;
using Kingdee.BOS.Orm.DataEntity;
using Kingdee.BOS.Resource;
using Kingdee.BOS.Util;
using IxbeNo.FIN.Core;
using IxbeNo.FIN.Core.Object;
using IxbeNo.FIN.Core.Util;
using IxbeNo.FIN.HS.ServiceHelper;
using IxbeNo.FIN.ServiceHelper;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Text;

namespace IxbeNo.FIN.HS.Business.PlugIn.Filter
{
    /// <summary>
    /// 核算单据成本差异表过滤条件
    /// </summary>
    [Description("核算单据成本差异表过滤条件")]
    public class HSBllCostDifferenceFilter : IxbeNo.FIN.Business.PlugIn.Filter.AbstractCostFilter
    {
        /// <summary>
        /// Field keys. The first three are upper case, so they match the upper-cased keys compared
        /// in DataChanged and GetFilter. FCurrentYear is mixed case, so DataChanged matches it with
        /// a literal instead.
        /// </summary>
        protected const string FACCTGSYSTEMID = "FACCTGSYSTEMID";
        protected const string FACCTGORGID = "FACCTGORGID";
        protected const string FACCTGPOLICYID = "FACCTGPOLICYID";
        protected const string FCURRENTYEAR = "FCurrentYear";
        protected const string FCURRENTPERIOD = "FCurrentPeriod";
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
                return "acctPolicyId";
            }
        }

        /// <summary>
        /// 核算体系ID
        /// </summary>
        protected long AcctSysID
        {
            // Reads the selected base data ID from the model on every call, so it reflects the
            // form's current selection; the code treats 0 as nothing chosen.
            get { return this.View.Model.GetBaseDataID(FACCTGSYSTEMID); }
        }

        protected long AcctRangeID
        {
            get { return this.View.Model.GetBaseDataID("FACCTGRANGEID"); }
        }

        /// <summary>
        /// 会计政策ID
        /// </summary>
        protected long AcctPolicyID
        {
            get { return this.View.Model.GetBaseDataID(FACCTGPOLICYID); }
        }

        #region 参数绑定数据
        /// <summary>
        /// Clears any chosen policy first. When both IDs are positive, it fills in the second
        /// element of the timely-cost list (index 1 holds the policy, as in SetDefaultValue); with
        /// fewer than two elements the field stays empty. The two arguments only gate this step,
        /// since the list is fetched by context alone.
        /// </summary>
        protected void BindPolicy(long acctSysId, long acctOrgId)
        {
            if (this.AcctPolicyID != 0)
            {
                this.View.Model.SetValue(FACCTGPOLICYID, null);
            }
            // 绑定时效成本的会计政策
            if (acctSysId > 0 && acctOrgId > 0)
            {
                var policys = TimelyAccountingServiceHelper.GetTimelyCostSysPlicy(Context);
                if (policys.Count>1)
                {
                    this.View.Model.SetValue(FACCTGPOLICYID, policys[1]);
                }
            }
        }
        #endregion

        public override void OnInitialize(InitializeEventArgs e)
        {
            base.OnInitialize(e);
            
        }

        /// <summary>
        /// Writes defaults only into fields that are still null, so values already loaded from a
        /// saved scheme are kept.
        /// </summary>
        protected override void SetDefaultValue()
        {
            long AcctSysID = 0L;
            long AcctPolicyID = 0L;

            // 默认的数据是 会计体系，会计政策
            var policys = TimelyAccountingServiceHelper.GetTimelyCostSysPlicy(this.Context);
            // Index 0 is taken as the accounting system and index 1 as the policy; with fewer than
            // two entries both defaults stay 0.
            if (policys.Count>1)
            {
                AcctSysID = policys[0];
                AcctPolicyID = policys[1];
            }

            if (this.View.Model.GetValue(FACCTGSYSTEMID) == null)
            {
                this.View.Model.SetValue(FACCTGSYSTEMID, AcctSysID);
            }
            // Organizations enabled for timely costing for the parent bill's form under the
            // default system.
            var acctOrgIdList = TimelyAccountingServiceHelper.GetEnableTimelyCostOrgListByInit(this.Context, this.View.ParentFormView.BillBusinessInfo.GetForm().Id, AcctSysID);
            // 获取当前用户的第一个组织
            long FMainOrgID = CommonServiceHelper.GetMainOrgIDBySubOrgID(this.Context, this.View.Context.CurrentOrganizationInfo.ID);
            // The main organization of the user's current organization is kept if it is enabled;
            // otherwise the first enabled one is used. With an empty list the main organization
            // stays. Example: main org 5 with enabled list [7, 9] gives 7.
            if (!acctOrgIdList.Contains(FMainOrgID) && acctOrgIdList.Count>0)
            {
                FMainOrgID = acctOrgIdList[0];
            }
            if (this.View.Model.GetValue("FACCTGORGID") == null)
            {
                this.View.Model.SetValue(FACCTGORGID, FMainOrgID);
            }
            if (this.View.Model.GetValue(FACCTGPOLICYID) == null)
            {
                this.View.Model.SetValue(FACCTGPOLICYID, AcctPolicyID);
            }
            // Runs last because SetYearNPeriod needs system, organization and policy all set, and
            // returns without change if any of them is 0.
            SetYearNPeriod(FCURRENTYEAR, FCURRENTPERIOD);
        }

        public override void AfterBindData(EventArgs e)
        {
            base.AfterBindData(e);
            // Rebinds year and period only for a saved, non-default scheme that already has a
            // policy, so the combo lists match that scheme's own system, organization and policy.
            if (!IsDefaultFilterScheme() && this.AcctPolicyID > 0)
            {
                RebindYearPeriodComboxAfterTreeNodeClick();
            }
        }

        /// <summary>
        /// 点击treeview后，按会计政策要求重新绑定会计年、期间下拉项
        /// </summary>
        public void RebindYearPeriodComboxAfterTreeNodeClick()
        {
            BindYearPeriodAfterTreeNodeClick(AcctSysID, AcctOrgID, AcctPolicyID, FCURRENTYEAR, FCURRENTPERIOD);
        }

        /// <summary>
        /// Rebuilds both combos for the given dimension while trying to keep the current selection;
        /// empty or zero year or period skips the whole step.
        /// </summary>
        public void BindYearPeriodAfterTreeNodeClick(long acctSystemId, long acctOrgId, long acctPolicyId, string yearKey, string periodKey)
        {
            //如果条件为空，跳过绑定
            if (ObjectUtils.IsNullOrEmptyOrWhiteSpace(this.View.Model.GetValue(yearKey)) || ObjectUtils.IsNullOrEmptyOrWhiteSpace(this.View.Model.GetValue(periodKey)))
            {
                return;
            }
            int acctYear = Convert.ToInt32(this.View.Model.GetValue(yearKey));
            int acctPeriod = Convert.ToInt32(this.View.Model.GetValue(periodKey));
            //年份期间为0，表示还没有格式化，直接跳过绑定
            if (acctYear == 0 || acctPeriod == 0)
            {
                return;
            }

            ComboFieldEditor periodCombo = this.View.GetControl<ComboFieldEditor>(periodKey);

            var acctYearList = CommonServiceHelper.GetAcctYear(this.Context, acctSystemId, acctOrgId, acctPolicyId, true, "HS");
            var obj_cb = this.View.GetControl<ComboFieldEditor>(yearKey);
            obj_cb.SetComboItems(GenerateEnumItems(Context, acctYearList));
            // The period list is emptied before the year is set again, so old period items do not
            // linger while the year is restored.
            periodCombo.SetComboItems(new List<EnumItem>());
            this.View.Model.SetValue(yearKey, acctYear);

            var acctPeriodList = CommonServiceHelper.GetAccountPeriod(Context, acctSystemId, acctOrgId, acctPolicyId, acctYear, true, "HS");
            periodCombo.SetComboItems(GenerateEnumItems(Context, acctPeriodList));
            // The service returns periods as strings, so the check uses the text form of the
            // number. The old period is kept if listed, else the first one is used. Example:
            // period 13 against a list of 1 to 12 becomes 1.
            if (acctPeriodList.Contains(acctPeriod.ToString()))
            {
                this.View.Model.SetValue(periodKey, acctPeriod);
            }
            else if (acctPeriodList.Count > 0)
            {
                this.View.Model.SetValue(periodKey, acctPeriodList[0]);//取列表中第一项期间
            }
        }

        public bool IsDefaultFilterScheme()
        {
            SchemeEntity scheme = (this.View.Model as ICommonFilterModelService).SchemeEntity;
            // True only when the scheme exists, is flagged as the usable default and still carries
            // the default scheme name; any other scheme, or no scheme, counts as non-default.
            if (scheme == null || scheme.DefaultFlag != DefualtSchemeEnum.DefualtSchemeUsable
                || scheme.Name != SchemeEntity.DEFAULT_SCHEME_NAME)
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
            // Material fields get the multi-organization lookup handling for the current system
            // and organization before the filter is applied.
            if (fieldKeyUpper == "FMATERIALID" || fieldKeyUpper == "FENDMATERIALID")
            {
                CommonBusinessUtils.UseMutiOrg(this.Context, this.AcctSysID, this.AcctOrgID, e, fieldKeyUpper);
            }
     
            if (!string.IsNullOrEmpty(filter))
            {
                // The bare "1=2" from GetFilter signals a missing prerequisite, so the lookup is
                // cancelled rather than opened; any other non-empty filter replaces the list
                // filter.
                if (filter == "1=2")
                {
                    e.Cancel = true;
                }
                else
                {
                    e.ListFilterParameter.Filter = filter;
                }
            }
            // CheckBaseData runs after the filter and can still cancel the lookup.
            if (!this.CheckBaseData(e.FieldKey.ToUpperInvariant()))
            {
                e.Cancel = true;
            }
        }

        public override void BeforeSetItemValueByNumber(BeforeSetItemValueByNumberArgs e)
        {
            base.BeforeSetItemValueByNumber(e);
            string fieldKeyUpper = e.BaseDataFieldKey.ToUpperInvariant();
            // Typed numbers are resolved with the same filter as the lookup; here a "1=2" filter
            // is not cancelled but simply matches nothing.
            string filter = this.GetFilter(fieldKeyUpper);
            if (!string.IsNullOrEmpty(filter))
            {
                e.Filter = filter;
            }
        }

        public override void DataChanged(DataChangedEventArgs e)
        {
            base.DataChanged(e);
            // Keys are upper-cased before matching, which is why the year case uses a literal
            // rather than FCURRENTYEAR.
            switch (e.Field.Key.ToUpperInvariant())
            {
                case FACCTGSYSTEMID:
                    // 核算体系变化时清空核算组织
                    this.View.Model.SetValue(FACCTGORGID, "");
                    break;
                case FACCTGORGID:
                    BindPolicy(AcctSysID, AcctOrgID);
                    break;
                case FACCTGPOLICYID:
                    {
                        // Year and period are recomputed, but only once system, organization and
                        // policy are all non-zero.
                        this.SetYearNPeriod(FCURRENTYEAR, FCURRENTPERIOD);
                    }
                    break;
                case "FCURRENTYEAR":
                    {
                        int curYear = 0;
                        int curPeriod = 0;
                        var acctYear = Convert.ToString(this.View.Model.GetValue("FCurrentYear"));
                        //年度值为空时或为0时，直接跳过
                        if (string.IsNullOrEmpty(acctYear) || Convert.ToInt32(acctYear) == 0)
                        {
                            return;
                        }
                        // The system's current year and period are fetched to choose the default
                        // period for the picked year.
                        CommonBusinessUtils.GetSystemCurYearPeriod(this.Context, this.AcctSysID, this.AcctOrgID, this.AcctPolicyID, out curYear, out curPeriod);
                        var list = CommonServiceHelper.GetAccountPeriod(Context, AcctSysID, AcctOrgID, AcctPolicyID, Convert.ToInt32(acctYear), true, "HS");
                        this.BindComboxByKey(list, FCURRENTPERIOD);
                        // The period is reset to 0 first, so no value from the previous year
                        // survives. Picking the system's current year then restores its current
                        // period; any other year gets the first listed period, or null when the
                        // list is empty.
                        this.Model.SetValue("FCurrentPeriod", 0);//添加默认值
                        if (curYear.ToString() == acctYear)
                        {
                            this.Model.SetValue("FCurrentPeriod", curPeriod);
                        }
                        else
                        {
                            this.Model.SetValue("FCurrentPeriod", list.FirstOrDefault());
                        }
                    }
                    break;

                default:
                    break;
            }
        }

        public override void ButtonClick(ButtonClickEventArgs e)
        {
            base.ButtonClick(e);
            // Only an uncancelled OK is checked. Year and period above 0 leave the click allowed,
            // but a zero policy then cancels it with a notice, whatever year and period hold.
            if (!e.Cancel && e.Key.ToUpperInvariant() == "FBTNOK")
            {
                int year = Convert.ToInt32(this.Model.GetValue(FCURRENTYEAR));
                int period = Convert.ToInt32(this.Model.GetValue(FCURRENTPERIOD));
                if (year > 0 && period > 0)
                {
                    e.Cancel = false;
                }
                if (this.AcctPolicyID == 0)
                {
                    this.View.ShowMessage(ResManager.LoadKDString("会计政策为空，请检查该核算组织是否启用存货核算！", "003043000021527", SubSystemType.HS), MessageBoxType.Notice);
                    e.Cancel = true;
                }
            }
        }

        /// <summary>
        /// 按单据上下文扩展字段设置 基础资料字段的默认过滤条件
        /// </summary>
        protected string GetFilter(string fieldKeyUpper)
        {
            // Builds the lookup filter for one upper-cased field key. The organization lookup
            // needs a system, and the policy lookup needs both system and organization. A missing
            // one shows a notice and returns the bare "1=2", which BeforeF7Select treats as a
            // cancel. Keys other than the three listed get an empty string, meaning no extra
            // filter.
            StringBuilder sb = new StringBuilder();
            #region 处理期间，会计体系依赖
            if (fieldKeyUpper == FACCTGORGID)
            {
                if (this.AcctSysID == 0L)
                {
                    this.View.ShowMessage(ResManager.LoadKDString("请先选择核算体系", "003043000000538", SubSystemType.HS), MessageBoxType.Notice);
                    return "1=2";
                }
            }
            else if (fieldKeyUpper == FACCTGPOLICYID)
            {
                if (this.AcctSysID == 0L)
                {
                    this.View.ShowMessage(ResManager.LoadKDString("请先选择核算体系", "003043000000538", SubSystemType.HS), MessageBoxType.Notice);
                    return "1=2";
                }
                if (this.AcctOrgID == 0L)
                {
                    this.View.ShowMessage(ResManager.LoadKDString("请先选择核算组织", "003043000000541", SubSystemType.HS), MessageBoxType.Notice);
                    return "1=2";
                }
                if (this.AcctPolicyID == 0L && fieldKeyUpper != FACCTGPOLICYID)
                {
                    this.View.ShowMessage(ResManager.LoadKDString("请先选择会计政策", "003043000000475", SubSystemType.HS), MessageBoxType.Notice);
                    return "1=2";
                }
            }
            switch (fieldKeyUpper)
            {
                case FACCTGSYSTEMID:
                    // Fixed status condition on the accounting system lookup.
                    sb.Append(" FDOCUMENTSTATUS = 'C' AND FFORBIDSTATUS = 'A' ");
                    break;
                case FACCTGORGID:
                    sb.Append(GetAcctOrgFilter());
                    break;
                case FACCTGPOLICYID:
                    // Policies are limited by the accounting range of the chosen system and
                    // organization.
                    sb.Append(CommonBusinessUtils.GetAcctPolicyFilterByAcctRange(Context, AcctSysID, AcctOrgID, true));
                    break;
                default:
                    break;
            }
            #endregion
            return sb.ToString();
        }

        private bool CheckBaseData(string fieldKeyUpper)
        {
            // Only the policy field is checked, against the chosen system and organization (the
            // organization is passed as text); every other field passes.
            bool result = true;
            switch (fieldKeyUpper)
            {
                case FACCTGPOLICYID:
                    result = CommonBusinessUtils.CheckHaveAcctPolicy(Context, AcctSysID, AcctOrgID.ToString(), View, true);
                    break;
                default:
                    result = true;
                    break;
            }
            return result;
        }

        /// <summary>
        /// 生成枚举(Combo)控件的数据项
        /// </summary>
        /// <param name="ctx">上下文</param>
        /// <param name="list">待生成枚举控件数据项的List对象</param>
        private List<EnumItem> GenerateEnumItems<T>(Context ctx, IEnumerable<T> list)
        {
            // Each element becomes one item whose ID, value and caption are all its ToString text,
            // with the caption in the user's locale. Null or empty input gives an empty list.
            // Example: [1, 2] yields items "1" and "2".
            List<EnumItem> EnumItems = new List<EnumItem>();
            if (list == null || list.Count() <= 0)
            {
                return EnumItems;
            }
            foreach (T s in list)
            {
                EnumItem item = new EnumItem();
                item.EnumId = s.ToString();
                item.Value = s.ToString();
                item.Caption = new LocaleValue(s.ToString(), ctx.UserLocale.LCID);
                EnumItems.Add(item);
            }
            return EnumItems;
        }

        /// <summary>
        /// 设置当前年，当前期间
        /// </summary>
        private void SetYearNPeriod(string yearKey, string periodKey)
        {
            // Builds the dimension from the three current IDs, and leaves year and period
            // untouched unless all three are non-zero.
            CalDimension dim = new CalDimension();            
            dim.AcctSystemId = this.AcctSysID;
            dim.AcctOrgId = this.AcctOrgID;
            dim.AcctPolicyId = this.AcctPolicyID;
            if (dim.AcctSystemId == 0L || dim.AcctOrgId == 0L || dim.AcctPolicyId == 0L)
            {
                return;
            }
            CommonBusinessUtils.SetYearNPeriod(this.Context, this.View, dim, yearKey, periodKey, 0);
        }

        protected void BindComboxByKey(List<string> list, string controlKey)
        {
            // Passes this form's context and view to the shared combo binding helper.
            CommonBusinessUtils.BindComboxByKey(this.Context, this.View, list, controlKey);
        }

        /// <summary>
        /// 获取会计体系组织过滤条件
        /// </summary>
        protected string GetAcctOrgFilter()
        {
            // Unless there is a parent form that uses permission control and names a permission
            // object, the filter is " 1=1 ", meaning no restriction.
            if (this.View.ParentFormView == null || this.View.ParentFormView.BillBusinessInfo == null || this.View.ParentFormView.BillBusinessInfo.GetForm() == null
                || this.View.ParentFormView.BillBusinessInfo.GetForm().SupportPermissionControl != 1 || string.IsNullOrWhiteSpace(this.View.ParentFormView.BillBusinessInfo.GetForm().PermissionObjectId))
            {
                return " 1=1 ";
            }
            // 根据核算体系获取当前界面可用的核算组织
            var orgIdList = TimelyAccountingServiceHelper.GetEnableTimelyCostOrgListByInit(this.Context, this.View.ParentFormView.BillBusinessInfo.GetForm().Id, AcctSysID);
            if (orgIdList.Count>0)
            {
                // Example: enabled organizations 100 and 101 give " FOrgID in (100,101)".
                return string.Format(" FOrgID in ({0})", string.Join(",",orgIdList));
            }
            // The padded " 1=2 " is not the bare "1=2" that BeforeF7Select cancels on, so the
            // lookup still opens but matches no organization.
            return " 1=2 ";
        }
    }
}

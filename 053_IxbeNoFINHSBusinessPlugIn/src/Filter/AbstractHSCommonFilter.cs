/*
 * Drives a filter dialog for accounting reports that is keyed on an accounting system, an
 * accounting organization and an accounting policy. On setup it fills each ID from the dialog's
 * open parameters, or else from a service default. It fills a default date range and both
 * year/period pairs, and shows the period controls. Edits then cascade through DataChanged: a new
 * system clears the org, a new org rebinds the policy, and a new policy refreshes the cost-center
 * switch and the year/period lists. GetFilter narrows both lookups and typed-number entry. On OK,
 * the start/end range is checked in either period mode or date mode, chosen by FRadioGroup.
 * SetVisible decides which result columns are shown.
 */
using Kingdee.BOS;
using Kingdee.BOS.Authentication;
using Kingdee.BOS.Core.CommonFilter;
using Kingdee.BOS.Core.DependencyRules;
using Kingdee.BOS.Core.DynamicForm;
using Kingdee.BOS.Core.DynamicForm.PlugIn.ControlModel;
using Kingdee.BOS.Core.DynamicForm.PlugIn.Args;
using Kingdee.BOS.Core.List;
using Kingdee.BOS.Core.Metadata;
using Kingdee.BOS.Core.SqlBuilder;
using Kingdee.BOS.Orm.DataEntity;
using Kingdee.BOS.Orm.Metadata.DataEntity;
using Kingdee.BOS.Resource;
using Kingdee.BOS.ServiceHelper;
using Kingdee.BOS.Util;
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Text;
using IxbeNo.BD.ServiceHelper;
using IxbeNo.FIN.Business.PlugIn.Filter;
using IxbeNo.FIN.Core;
using IxbeNo.FIN.Core.Object;
using IxbeNo.FIN.Core.Util;
using IxbeNo.FIN.ServiceHelper;
using IxbeNo.FIN.HS.Common.BusinessEntity.BizEntity;
using IxbeNo.FIN.HS.Common.Core;
using IxbeNo.FIN.HS.ServiceHelper;
using IxbeNo.Core;

namespace IxbeNo.FIN.HS.Business.PlugIn.Filter
{
   /// <summary>
   /// 核算公共条件过滤界面
   /// </summary>
   public abstract class AbstractHSCommonFilter : AbstractCostFilter
    {

        #region 常量
        /// <summary>
        /// The field keys are upper case because every handler upper-cases the incoming key before
        /// comparing it with these constants, so any new key added here must also be upper case.
        /// </summary>
        protected const string FACCTGSYSTEMID = "FACCTGSYSTEMID";
        protected const string FACCTGORGID = "FACCTGORGID";
        protected const string FACCTGPOLICYID = "FACCTGPOLICYID";
        protected const string FYEAR = "FYEAR";
        protected const string FPERIOD = "FPERIOD";
        protected const string FSTARTMATERIALID = "FSTARTMATERIALID";
        protected const string FENDMATERIALID = "FENDMATERIALID";
        #endregion

        #region 属性
        /// <summary>
        /// 核算体系参数Key
        /// </summary>
        protected virtual string AcctSysIdParaKey
        {
            // Names of the custom open parameters that SetDefaultValue reads before it falls back
            // to service defaults. Subclasses can override them to read other parameter names.
            get { return "acctSysId"; }
        }

        /// <summary>
        /// 核算组织参数Key
        /// </summary>
        protected virtual string AcctOrgIdParaKey
        {
            get { return "acctOrgId"; }
        }

        /// <summary>
        /// 核算政策参数Key
        /// </summary>
        protected virtual string AcctPolicyIdParaKey
        {
            get { return "acctPolicyId"; }
        }

        /// <summary>
        /// 核算体系
        /// </summary>
        protected virtual long AcctSysID
        {
            // The rest of the class treats 0 from this getter as "no accounting system selected"
            // and uses it to gate lookups, defaults and period binding.
            get { return this.View.Model.GetBaseDataID(FACCTGSYSTEMID); }
        }

        /// <summary>
        /// 核算口径
        /// </summary>
        protected virtual long AcctRangeID
        {
            get { return this.View.Model.GetBaseDataID("FACCTGRANGEID"); }
        }

        /// <summary>
        /// 核算政策
        /// </summary>
        protected virtual long AcctPolicyID
        {
            get { return this.View.Model.GetBaseDataID(FACCTGPOLICYID); }
        }
        #endregion

        #region Public Methods

        /// <summary>
        /// 会计政策从核算组织获取
        /// </summary>
        /// <param name="acctSysId"></param>
        /// <param name="acctOrgId"></param>
        protected virtual void BindPolicy(long acctSysId, long acctOrgId)
        {
            // Any existing policy is cleared first, so that if the new system/org pair is
            // incomplete the policy field ends up empty rather than keeping a policy that belonged
            // to the old pair.
            if (AcctPolicyID != 0)
            {
                //清空会计政策
                this.View.Model.SetValue(FACCTGPOLICYID, null);
            }
            // A default is looked up only when both IDs are positive. For example, after a system
            // change has blanked the org, the org is 0, so the policy stays cleared until an org
            // is chosen.
            if (acctSysId > 0 && acctOrgId > 0)
            {
                long defultpolicyID = CommonServiceHelper.GetDefaultAccountPolicyID(Context, acctOrgId, acctSysId);
                this.View.Model.SetValue(FACCTGPOLICYID, defultpolicyID);
            }
        }

        /// <summary>
        /// 默认的字段显示项
        /// </summary>
        protected List<string> DefaultShowFields { get; set; }

        #endregion

        #region 重写方法

        public override void OnInitialize(InitializeEventArgs e)
        {
            base.OnInitialize(e);
            // Registers FRadioGroupDatachange on the header for both bill load and FRADIOGROUP
            // changes. This keeps the visible period or date controls in step with the saved radio
            // choice and with each later switch.
            View.RuleContainer.AddPluginRule("FBillHead", RaiseEventType.BillLoaded | RaiseEventType.ValueChanged, FRadioGroupDatachange, new string[] { "FRADIOGROUP" });
        }

        /// <summary>
        /// 给界面赋默认值
        /// </summary>
        protected override void SetDefaultValue()
        {
            // For each of the three IDs the open parameter wins when it is present and its text is
            // not "0". A parameter of "0" is handled exactly like a missing one and falls through
            // to the service default.
            object objAcctSysId = View.OpenParameter.GetCustomParameter(AcctSysIdParaKey);
            long acctSysId;
            if (objAcctSysId != null && objAcctSysId.ToString() != "0")
            {
                acctSysId = Convert.ToInt64(objAcctSysId);
            }
            else
            {
                acctSysId = CommonServiceHelper.GetDefaultAccountSystemID(Context);
            }

            // Fields are only filled when empty, so values already restored from a saved filter
            // scheme are kept. The system is set before the org and policy, because the later
            // lookups read AcctSysID.
            if (View.Model.GetValue("FACCTGSYSTEMID") == null) View.Model.SetValue("FACCTGSYSTEMID", acctSysId);

            object objAcctOrgId = View.OpenParameter.GetCustomParameter(AcctOrgIdParaKey);
            long acctOrgId;
            if (objAcctOrgId != null && objAcctOrgId.ToString() != "0")
            {
                acctOrgId = Convert.ToInt64(objAcctOrgId);
            }
            else
            {
                // Without a parameter, the org defaults to the main org of the current
                // organization. It is then re-queried against the same accounting-org filter that
                // the org lookup uses, appended with an equality on this ID.
                acctOrgId = CommonServiceHelper.GetMainOrgIDBySubOrgID(Context, this.View.Context.CurrentOrganizationInfo.ID);//获取的是授权组织
                //增加检查是否在核算体系范围中，避免出现核算组织的帐簿类型为HR的情况
                QueryBuilderParemeter filterPara = new QueryBuilderParemeter
                {
                    FormId = "ORG_Organizations",
                    SelectItems = SelectorItemInfo.CreateItems("FORGID"),
                    FilterClauseWihtKey = GetAcctOrgFilter() + string.Format(" and FOrgID = {0}", acctOrgId)
                };
                DynamicObjectCollection objs = QueryServiceHelper.GetDynamicObjectCollection(Context, filterPara);
                // If the candidate org is not within that filter, it is dropped to 0. The policy
                // default below is then requested with org 0, and the org field is filled with 0
                // when it is empty.
                if (objs == null || objs.Count == 0)
                {
                    acctOrgId = 0;
                }
            }

            object objAcctPolicyId = View.OpenParameter.GetCustomParameter(AcctPolicyIdParaKey);
            long acctPolicyId;
            if (objAcctPolicyId != null && objAcctPolicyId.ToString() != "0")
            {
                acctPolicyId = Convert.ToInt64(objAcctPolicyId);
            }
            else
            {
                // The policy default uses the org resolved above, which may already have been
                // reset to 0 by the range check.
                acctPolicyId = CommonServiceHelper.GetDefaultAccountPolicyID(Context, acctOrgId, acctSysId);
            }

            if (View.Model.GetValue(FACCTGORGID) == null) View.Model.SetValue(FACCTGORGID, acctOrgId);
            if (View.Model.GetValue(FACCTGPOLICYID) == null) View.Model.SetValue(FACCTGPOLICYID, acctPolicyId);

            DateTime dtSys = TimeServiceHelper.GetSystemDateTime(Context);
            // The default date range runs from one month before the system date at 00:00:00 to the
            // system date at 23:59:59. AddMonths clamps to the last valid day, so a system date on
            // the 31st starts on the previous month's last day when that month is shorter.
            if (Model.GetValue("FStartDate") == null) View.Model.SetValue("FStartDate", dtSys.AddMonths(-1).ToString("yyyy/MM/dd") + " 00:00:00");
            if (Model.GetValue("FEndDate") == null) View.Model.SetValue("FEndDate", dtSys.ToString("yyyy/MM/dd") + " 23:59:59");

            // Defaults are set for the start and end year/period pairs. SetYearNPeriod does
            // nothing unless system, org and policy are all nonzero.
            SetYearNPeriod("FYear", "FPeriod");
            SetYearNPeriod("FENDYEAR", "FEndPeriod");
            // The dialog opens in period mode. The registered rule switches the visible controls
            // when the radio value says otherwise.
            FRdPeriodChecked();

            // The cost-center checkbox can only be enabled when the chosen policy calculates by
            // expense item. With no policy it is disabled and forced off by SetEnable.
            bool isCost = false;
            if (AcctPolicyID != 0)
            {
                isCost = CommonServiceHelper.GetIsCalByExpenItem(Context, AcctPolicyID);
            }
            SetEnable(isCost);
        }

        /// <summary>
        /// 在界面控件绑定值之间，先隐藏成本中心，防止界面出现滚动条
        /// </summary>
        /// <param name="e"></param>
        public override void BeforeBindData(EventArgs e)
        {
            base.BeforeBindData(e);
            // Called with false and no key, so the auxiliary-property columns are also hidden and
            // the default column list is captured before the controls bind.
            SetVisible(false);
        }

        /// <summary>
        /// 绑定界面控件值之后，方案设置年度和会计期间更新
        /// </summary>
        /// <param name="e"></param>
        public override void AfterBindData(EventArgs e)
        {
            base.AfterBindData(e);
            //方案设置打开之后 会计期间和年度下拉列表的更新
            if (!IsDefaultFilterScheme() && AcctPolicyID > 0)
            {
                RebindYearPeriodComboxAfterTreeNodeClick();
                DisplayExpenChx(AcctPolicyID);
            }

            FinUtil.FINStdLockField(this.View, FACCTGSYSTEMID, FACCTGORGID);
        }

        /// <summary>
        /// 更新日志界面会计期间和年度下拉菜单
        /// </summary>
        public virtual void RebindYearPeriodComboxAfterTreeNodeClick()
        {
            // The start and end pairs are rebuilt with the same system, org and policy, so both
            // combos offer the same years.
            BindYearPeriodAfterTreeNodeClick(AcctSysID, AcctOrgID, AcctPolicyID, "FYear", "FPeriod");
            BindYearPeriodAfterTreeNodeClick(AcctSysID, AcctOrgID, AcctPolicyID, "FENDYEAR", "FEndPeriod");
        }

        /// <summary>
        /// 绑定年度和期间控件，方案之后
        /// </summary>
        /// <param name="acctSystemId">核算体系</param>
        /// <param name="acctOrgId">核算组织</param>
        /// <param name="acctPolicyId">核算政策</param>
        /// <param name="yearKey"></param>
        /// <param name="periodKey"></param>
        public virtual void BindYearPeriodAfterTreeNodeClick(long acctSystemId, long acctOrgId, long acctPolicyId, string yearKey, string periodKey)
        {
            // The rebuild is done only in period mode ("0"). In date mode the year/period combos
            // are left as they are.
            string flag = Convert.ToString(this.View.Model.GetValue("FRadioGroup"));

            if (flag == "0")
            {
                // Nothing is rebuilt when either stored value is blank or parses to 0, because
                // there is no year to keep or to load periods for.
                if (ObjectUtils.IsNullOrEmptyOrWhiteSpace(View.Model.GetValue(yearKey))
                    || ObjectUtils.IsNullOrEmptyOrWhiteSpace(View.Model.GetValue(periodKey)))
                {
                    return;
                }
                int nowYear = Convert.ToInt32(View.Model.GetValue(yearKey));
                int nowPeriod = Convert.ToInt32(View.Model.GetValue(periodKey));
                if (nowYear == 0 || nowPeriod == 0)
                {
                    return;
                }
                ComboFieldEditor acctPeriodCombo = View.GetControl<ComboFieldEditor>(periodKey);
                List<string> manYear = CommonServiceHelper.GetAcctYear(Context, acctSystemId, acctOrgId, acctPolicyId, true, "HS");
                ComboFieldEditor yearCombo = View.GetControl<ComboFieldEditor>(yearKey);
                // The year items are replaced and the period items emptied before the stored year
                // is written back. The period list is then loaded for that year, so the period
                // combo never offers periods from another year.
                yearCombo.SetComboItems(GenerateEnumItems(Context, manYear));
                acctPeriodCombo.SetComboItems(new List<EnumItem>());
                View.Model.SetValue(yearKey, nowYear);
                List<string> manPeriod = CommonServiceHelper.GetAccountPeriod(Context, acctSystemId, acctOrgId, acctPolicyId, nowYear, true, "HS");
                acctPeriodCombo.SetComboItems(GenerateEnumItems(Context, manPeriod));
                // The stored period is kept if the reloaded list still has it, or else the first
                // listed period is used. For example, a stored 13 against a list of 1 to 12
                // becomes 1. With an empty list the period is left unchanged.
                if (manPeriod.Contains(nowPeriod.ToString()))
                {
                    View.Model.SetValue(periodKey, nowPeriod);
                }
                else if (manPeriod.Count > 0) //返回的启用期间为空时，不需要设置值
                {
                    View.Model.SetValue(periodKey, manPeriod[0]);
                }
            }
        }

        /// <summary>
        /// 判断界面是否是方案配置框，定制了默认的界面下显示项
        /// </summary>
        /// <returns></returns>
        public virtual bool IsDefaultFilterScheme()
        {
            // True only for the super-default scheme carrying the default scheme name. The type
            // pattern also yields false when no scheme entity is attached.
            return ((ICommonFilterModelService)this.View.Model).SchemeEntity is SchemeEntity schema &&
                schema.DefaultFlag == DefualtSchemeEnum.SuperDefault &&
                schema.Name == SchemeEntity.DEFAULT_SCHEME_NAME;
        }

        public override void BeforeF7Select(BeforeF7SelectEventArgs e)
        {
            base.BeforeF7Select(e);
            // The key is upper-cased so that it matches the constants whatever casing the field
            // metadata uses.
            string key = e.FieldKey.ToUpperInvariant();
            string filter = string.Empty;

            filter = GetFilter(key);
            if (!string.IsNullOrEmpty(filter))
            {
                // "1=2" is the marker that GetFilter returns after it has already shown a
                // prerequisite message. The lookup is then cancelled instead of opening a list
                // that matches nothing.
                if (filter == "1=2")
                {
                    e.Cancel = true;
                }
                else
                {
                    e.ListFilterParameter.Filter = filter;
                }
            }

            // CheckBaseData runs after the filter step and can cancel the lookup even when a
            // filter was set. It does this for the policy field when the helper reports no usable
            // policy.
            if (!CheckBaseData(key))
            {
                e.Cancel = true;
                return;
            }
            if (key == FSTARTMATERIALID || key == FENDMATERIALID)
            {
                e.IsShowUsed = false;
                // The material lookup behaves according to a mode string from a service. "0"
                // applies the multi-org helper, "1" and "2" turn off use-org isolation, and values
                // beginning with "3" pin the use org.
                string filterMatieralMode = CommonServiceHelper.GetReportFilterMatieralMode(Context);
                if (filterMatieralMode == "0")
                {
                    CommonBusinessUtils.UseMutiOrg(Context, AcctSysID, AcctOrgID, e, key);
                }
                else if (filterMatieralMode == "1" || filterMatieralMode == "2")
                {
                    ((ListShowParameter)e.DynamicFormShowParameter).IsIsolationOrg = false;//选择物料基础资料界面不允许附加"使用组织"过滤
                }
                else if (filterMatieralMode.StartsWith("3"))
                {
                    // Characters from index 2 onward are parsed as the organization ID to pin the
                    // lookup to.
                    long orgId = Convert.ToInt64(filterMatieralMode.Substring(2));
                    ((ListShowParameter)e.DynamicFormShowParameter).UseOrgId = orgId;
                }
            }
            if (key == "FSTARTSTOCKNUMBER" || key == "FENDSTOCKNUMBER")
            {
                // Stock-number lookups always go through the multi-org helper, whatever the
                // material mode is.
                CommonBusinessUtils.UseMutiOrg(Context, AcctSysID, AcctOrgID, e, key);
                e.IsShowUsed = false;
            }
        }

        public override void BeforeSetItemValueByNumber(BeforeSetItemValueByNumberArgs e)
        {
            base.BeforeSetItemValueByNumber(e);
            string key = e.BaseDataFieldKey.ToUpperInvariant();
            // Typed-number entry shares the lookup filters. The "1=2" marker is applied here as a
            // filter rather than cancelling, so a number typed while a prerequisite is missing
            // matches no row.
            string filter = GetFilter(key);
            if (!string.IsNullOrEmpty(filter))
            {
                e.Filter = filter;
            }
            if (key == FSTARTMATERIALID || key == FENDMATERIALID)
            {
                e.IsShowUsed = false;
            }
        }

        public override void DataChanged(DataChangedEventArgs e)
        {
            base.DataChanged(e);

            // The dependency chain is system → org → policy → year/period. A new policy refreshes
            // the cost-center switch, then resets the start pair and the end pair. A new start or
            // end year reloads only its own period list.
            switch (e.Field.Key.ToUpperInvariant())
            {
                case FACCTGSYSTEMID:
                    View.Model.SetValue(FACCTGORGID, "");//先清空核算组织的值，下拉时重新绑定
                    break;
                case FACCTGORGID:
                    //绑定会计政策
                    BindPolicy(AcctSysID, AcctOrgID);
                    break;
                case FACCTGPOLICYID:
                    DisplayExpenChx(AcctPolicyID);
                    SetYearNPeriod("FYear", "FPeriod");
                    SetEndYearPeriod();
                    break;
                case FYEAR:
                    UpdatePeriod("FYear", "FPeriod");
                    break;
                case "FENDYEAR":
                    UpdatePeriod("FENDYEAR", "FEndPeriod");
                    break;
            }

            // 如果包含成本中心，要进行其他的控制
            if (e.Field.Key.ToUpperInvariant() == "FCHXEXPENSE")
            {
                // Convert.ToString of a boolean true gives "True", so this branch runs exactly
                // when the checkbox is ticked.
                if (Convert.ToString(View.Model.GetValue("FCHXEXPENSE")) == "True")
                {
                    this.View.GetControl("FEXPENID").Enabled = true;
                    this.View.GetControl("FENDEXPENID").Enabled = true;
                    // A non-empty key makes SetVisible skip its auxiliary-property pass and only
                    // adjust the cost-center columns and the shown list.
                    SetVisible(true, e.Field.Key);
                }
                else
                {
                    this.View.GetControl("FEXPENID").Enabled = false;
                    this.View.GetControl("FENDEXPENID").Enabled = false;
                    // Both range ends are cleared when the box is unticked, so no cost-center
                    // range stays in the filter while those fields are disabled.
                    this.View.Model.SetValue("FEXPENID", "");
                    this.View.Model.SetValue("FENDEXPENID", "");
                    SetVisible(false, e.Field.Key);
                }
            }
        }

        /// <summary>
        /// Reloads the period list for the selected year, then picks a period. The accounting
        /// current period is chosen when the selected year is the current accounting year, and
        /// otherwise the first listed period.
        /// </summary>
        private void UpdatePeriod(string strYear, string strPeriod)
        {
            int curyear = 0;
            int curperiod = 0;
            string year = Convert.ToString(View.Model.GetValue(strYear));
            // A blank year or a year of 0 leaves the period list and value untouched.
            if (string.IsNullOrEmpty(year) || Convert.ToInt32(year) == 0)
            {
                return;
            }
            CommonBusinessUtils.GetSystemCurYearPeriod(Context, AcctSysID, AcctOrgID, AcctPolicyID, out curyear, out curperiod);

            List<string> yearList = CommonServiceHelper.GetAccountPeriod(Context, AcctSysID, AcctOrgID, AcctPolicyID, Convert.ToInt32(year), true, "HS");
            BindComboxByKey(yearList, strPeriod);
            // The period is reset to 0 before the new value is set. For example, if the current
            // accounting year is Y with period 5, choosing Y sets 5 and any other year sets the
            // first listed period.
            Model.SetValue(strPeriod, 0);
            if (curyear.ToString() == year)
            {
                Model.SetValue(strPeriod, curperiod);
            }
            else
            {
                // FirstOrDefault gives null when the year has no periods, which leaves the period
                // empty.
                Model.SetValue(strPeriod, yearList.FirstOrDefault());
            }
        }

        public override void ButtonClick(ButtonClickEventArgs e)
        {
            base.ButtonClick(e);
            // Only the OK button is validated, and only when earlier handling has not already
            // cancelled it.
            if (e.Cancel || e.Key.ToUpperInvariant() != "FBTNOK")
            {
                return;
            }
            // Without a mode value neither range check runs, and OK goes ahead.
            if (ObjectUtils.IsNullOrEmptyOrWhiteSpace(this.View.Model.GetValue("FRadioGroup")))
            {
                return;
            }
            int fValue = Convert.ToInt32(this.View.Model.GetValue("FRadioGroup"));
            if (fValue == 0)
            {
                // Period mode ("0") checks the year/period range and any other mode checks the
                // dates. A failed check sets Cancel so the OK action does not proceed.
                e.Cancel = !this.CheckPeriod();
            }
            else
            {
                e.Cancel = !this.CheckDate();
            }
        }
        #endregion

        #region 虚方法 供子类实现
        /// <summary>
        /// 连续期间范围界面，传入核算体系、核算组织、会计政策之后，供外界调用来设置会计期间范围
        /// 按不同来源的服务调用来获取不同的会计期间范围设置
        /// </summary>
        protected virtual void SetEndYearPeriod()
        {
            // Resets only the end pair, and only when all three IDs are nonzero. Subclasses can
            // override it to take the end range from a different source.
            var calDim = new CalDimension();
            calDim.AcctSystemId = AcctSysID;
            calDim.AcctOrgId = AcctOrgID;
            calDim.AcctPolicyId = AcctPolicyID;
            if (calDim.AcctSystemId == 0 || calDim.AcctOrgId == 0 || calDim.AcctPolicyId == 0)
            {
                return;
            }
            //设置默认值
            CommonBusinessUtils.SetYearNPeriod(Context, this.View, calDim, "FENDYEAR", "FEndPeriod", 0);
        }

        /// <summary>
        /// 获取过滤条件 以key做区分，获取具体的过滤条件，在不同的地方，重构具体的过滤条件
        /// </summary>
        /// <param name="fieldKeyUpper"></param>
        /// <returns></returns>
        protected virtual string GetFilter(string fieldKeyUpper)
        {
            StringBuilder filter = new StringBuilder();
            // Org and policy lookups need their parent selections first. A missing one shows an
            // advisory message and returns the "1=2" marker that BeforeF7Select treats as a
            // cancel.
            if (fieldKeyUpper == FACCTGORGID)
            {
                if (AcctSysID == 0)
                {
                    this.View.ShowMessage(ResManager.LoadKDString("请先选择核算体系", "003043000000538", SubSystemType.FIN), MessageBoxType.Advise);
                    return "1=2";
                }
            }
            else if (fieldKeyUpper == FACCTGPOLICYID)
            {
                if (AcctSysID == 0)
                {
                    this.View.ShowMessage(ResManager.LoadKDString("请先选择核算体系", "003043000000538", SubSystemType.FIN), MessageBoxType.Advise);
                    return "1=2";
                }
                if (AcctOrgID == 0)
                {
                    this.View.ShowMessage(ResManager.LoadKDString("请先选择核算组织", "003043000000541", SubSystemType.FIN), MessageBoxType.Advise);
                    return "1=2";
                }
                if (AcctPolicyID == 0 && fieldKeyUpper != FACCTGPOLICYID)
                {
                    this.View.ShowMessage(ResManager.LoadKDString("请先选择会计政策", "003043000000475", SubSystemType.FIN), MessageBoxType.Advise);
                    return "1=2";
                }
            }
            // Accounting-system lookups are limited by fixed document-status and forbid-status
            // codes. Org and policy lookups get helper-built filters, and all other keys get an
            // empty filter, meaning no restriction.
            switch (fieldKeyUpper)
            {
                case FACCTGSYSTEMID:
                    filter.Append(" FDOCUMENTSTATUS = 'C' AND FFORBIDSTATUS = 'A' ");
                    break;
                case FACCTGORGID:
                    filter.Append(GetAcctOrgFilter());
                    break;
                case FACCTGPOLICYID:
                    filter.Append(CommonBusinessUtils.GetAcctPolicyFilterByAcctRange(Context, AcctSysID, AcctOrgID, true));
                    break;
                default:
                    break;
            }
            return filter.ToString();
        }

        /// <summary>
        /// 根据字段key 检查基础资料，不同的地方，不同的资料需求，一半先判断数据包是否启用，即选择基础资料时是否可以进行相关选择
        /// 例：选择会计政策时，判断是否有配置相关的会计政策
        /// </summary>
        /// <param name="fieldKeyUpper"></param>
        /// <returns></returns>
        private bool CheckBaseData(string fieldKeyUpper)
        {
            // Only the policy key is actually checked, through a helper that also receives the
            // view. Every other key passes.
            bool result = true;
            switch (fieldKeyUpper)
            {
                case FACCTGPOLICYID:
                    result = CommonBusinessUtils.CheckHaveAcctPolicy(Context, AcctSysID, AcctOrgID.ToString(), this.View, true);
                    break;
                case FSTARTMATERIALID:
                    break;
                default:
                    result = true;
                    break;
            }
            return result;
        }

        #endregion

        #region 移自公用库无依赖的实现

        /// <summary>
        /// Each item's ToString becomes the enum ID, value and caption, and the caption is tagged
        /// with the user's locale. A null or empty sequence yields an empty list, which clears a
        /// combo.
        /// </summary>
        private List<EnumItem> GenerateEnumItems<T>(Context ctx, IEnumerable<T> list)
        {
            List<EnumItem> bindcontext = new List<EnumItem>();
            if (list == null || list.Count() <= 0)
            {
                return bindcontext;
            }
            foreach (T item in list)
            {
                EnumItem eitem = new EnumItem();
                eitem.EnumId = item.ToString();
                eitem.Value = item.ToString();
                eitem.Caption = new LocaleValue(item.ToString(), ctx.UserLocale.LCID);
                bindcontext.Add(eitem);
            }
            return bindcontext;
        }
        /// <summary>
        /// 设置会计年度、
        /// </summary>
        /// <param name="yearKey"></param>
        /// <param name="periodKey"></param>
        private void SetYearNPeriod(string yearKey, string periodKey)
        {
            var calDim = new CalDimension();
            calDim.AcctSystemId = AcctSysID;
            calDim.AcctOrgId = AcctOrgID;
            calDim.AcctPolicyId = AcctPolicyID;
            // Returns when any of system, org or policy is 0, because no year/period defaults can
            // be derived without all three.
            if (calDim.AcctSystemId == 0 || calDim.AcctOrgId == 0 || calDim.AcctPolicyId == 0)
            {
                return;
            }
            //设置默认值
            CommonBusinessUtils.SetYearNPeriod(Context, this.View, calDim, yearKey, periodKey, 0);
        }

        /// <summary>
        /// 绑定年期下拉框
        /// </summary>
        /// <param name="list">列表</param>
        /// <param name="controlKey">控件key</param>
        protected void BindComboxByKey(List<String> list, string controlKey)
        {
            // Delegates to the shared helper with this view, so the list replaces the items of the
            // combo named by controlKey.
            CommonBusinessUtils.BindComboxByKey(Context, this.View, list, controlKey);
        }

        /// <summary>
        /// 获取核算组织的过滤条件
        /// </summary>
        protected virtual string GetAcctOrgFilter()
        {
            // Built from the parent form view and the current system ID. It is used both by the
            // org lookup and by the default-org check in SetDefaultValue, so an override changes
            // both.
            return CommonBusinessUtils.GetAcctOrgFilter(Context, this.View.ParentFormView, AcctSysID, true, null);
        }

        #endregion
        /// <summary>
        /// 校验年度、期间之间的逻辑关系
        /// </summary>
        private bool CheckPeriod()
        {
            // Missing values convert to 0. The years are compared first and the periods only
            // within the same year. For example, a start of year Y period 12 with an end of year
            // Y+1 period 1 passes, while Y/5 to Y/3 fails.
            int year = Convert.ToInt32(this.Model.GetValue("FYear"));
            int period = Convert.ToInt32(this.Model.GetValue("FPeriod"));
            int endyear = Convert.ToInt32(this.Model.GetValue("FENDYEAR"));
            int endperiod = Convert.ToInt32(this.Model.GetValue("FEndPeriod"));
            if (year > endyear)
            {
                this.View.ShowMessage(ResManager.LoadKDString("结束年期不能小于开始年期！", "003043000000481", SubSystemType.FIN), MessageBoxType.Advise);
                return false;
            }
            else if ((year == endyear) && (period > endperiod))
            {
                this.View.ShowMessage(ResManager.LoadKDString("结束年期不能小于开始年期！", "003043000000481", SubSystemType.FIN), MessageBoxType.Advise);
                return false;
            }
            return true;
        }

        /// <summary>
        /// 校验开始和结束日期之间的逻辑关系
        /// </summary>
        private bool CheckDate()
        {
            // The check runs only when both dates are present. Equal start and end times pass.
            if (this.Model.GetValue("FStartDate") != null && this.Model.GetValue("FEndDate") != null)
            {
                DateTime startDate = Convert.ToDateTime(this.Model.GetValue("FStartDate"));
                DateTime endDate = Convert.ToDateTime(this.Model.GetValue("FEndDate"));
                if (startDate > endDate)
                {
                    this.View.ShowMessage(ResManager.LoadKDString("结束时间不能小于开始时间！", "003043000018314", SubSystemType.FIN), MessageBoxType.Advise);
                    return false;
                }
            }
            return true;
        }
        private void FRadioGroupDatachange(DynamicObject dyRow, object dyObject)
        {
            // The rule arguments are ignored. The current radio value is read directly, with "0"
            // meaning period mode and any other value meaning date mode.
            string flag = Convert.ToString(this.View.Model.GetValue("FRadioGroup"));
            if (flag == "0")
            {
                FRdPeriodChecked();
                return;
            }
            FRdDataChecked();
        }
        /// <summary>
        ///期间设置标签页显示
        /// </summary>
        private void FRdPeriodChecked()
        {
            // Period mode shows the four year/period controls and hides both dates. FRdDataChecked
            // does the exact reverse.
            this.View.GetControl("FYear").Visible = true;
            this.View.GetControl("FENDYEAR").Visible = true;
            this.View.GetControl("FPeriod").Visible = true;
            this.View.GetControl("FEndPeriod").Visible = true;
            this.View.GetControl("FStartDate").Visible = false;
            this.View.GetControl("FEndDate").Visible = false;
        }

        /// <summary>
        /// 日期设置标签页显示
        /// </summary>
        private void FRdDataChecked()
        {
            this.View.GetControl("FYear").Visible = false;
            this.View.GetControl("FENDYEAR").Visible = false;
            this.View.GetControl("FPeriod").Visible = false;
            this.View.GetControl("FEndPeriod").Visible = false;
            this.View.GetControl("FStartDate").Visible = true;
            this.View.GetControl("FEndDate").Visible = true;
        }
        /// <summary>
        ///显示是否维护成本中心
        /// </summary>
        /// <param name="acctPolicyId"></param>
        protected void DisplayExpenChx(long acctPolicyId)
        {
            // Both range fields are disabled first. SetEnable re-enables them from the checkbox
            // value, but it returns early when that value is empty, and the fields then stay
            // disabled.
            this.View.GetControl("FEXPENID").Enabled = false;
            this.View.GetControl("FENDEXPENID").Enabled = false;
            if (acctPolicyId != 0)
            {
                if (CommonServiceHelper.GetIsCalByExpenItem(Context, acctPolicyId))
                {
                    SetEnable(true);
                }
                else
                {
                    SetEnable(false);
                }
            }
            else
            {
                SetEnable(false);
            }
        }
        /// <summary>
        /// 是否显示成本中心和按成本中心核算
        /// </summary>
        protected void SetEnable(bool isCost)
        {
            // When the checkbox has no value, nothing changes, including its own enabled state.
            if (ObjectUtils.IsNullOrEmptyOrWhiteSpace(this.View.Model.GetValue("FCHXEXPENSE")))
            {
                return;
            }

            // The range fields follow the checkbox's current value, while the checkbox itself can
            // only be edited when the policy allows cost centers.
            bool isChxExpense = Convert.ToBoolean(this.View.Model.GetValue("FCHXEXPENSE"));
            this.View.GetControl("FCHXEXPENSE").Enabled = isCost;
            this.View.GetControl("FEXPENID").Enabled = isChxExpense;
            this.View.GetControl("FENDEXPENID").Enabled = isChxExpense;
            // When cost centers are not allowed, the checkbox is forced to false, so a saved tick
            // cannot survive a switch to such a policy.
            if (!isCost)
            {
                this.View.Model.SetValue("FCHXEXPENSE", isCost);
            }
        }
        /// <summary>
        /// 左边科目树是否隐藏成本中心
        /// </summary>
        /// <param name="expenseChecked"></param>
        protected void SetVisible(bool expenseChecked, string key = "")
        {
            // The shown list starts from the column object's current shown fields. The default
            // scheme captures it once as DefaultShowFields, and a non-empty DefaultShowFields then
            // replaces it. Finally every column's visibility is set from that list, except the two
            // cost-center columns.
            ColumnObject columnObject = ((ICommonFilterModelService)base.Model).ColumnObject;
            List<string> toShowFields = columnObject.ShowFields.Select(t => t.Key).ToList();
            if (string.IsNullOrWhiteSpace(key))
            {
                //辅助属性和会计政策没有提供缺省值设置入口，通过取过滤方案的缺省值做为显示列
                columnObject.AllFieldList.ForEach(t =>
                {
                    // Auxiliary-property columns are matched by key fragment. They are hidden and
                    // removed from the list so the final pass keeps them hidden.
                    if (t.Key.ToUpperInvariant().Contains("$$FAUXPROPID")) //辅助属性
                    {
                        t.DefaultVisible = t.Visible = false;
                        toShowFields.Remove(t.Key);
                    }
                });
            }
            //全局方案没有保存过先使用显示字段做为缺省值
            if (IsDefaultFilterScheme() && DefaultShowFields == null)
            {
                // The list is captured only while DefaultShowFields is null. Later calls therefore
                // reuse the first captured list instead of the current shown fields.
                DefaultShowFields = toShowFields;
            }
            //如果设置了方案缺省值，优先使用设置的方案缺省值
            if (DefaultShowFields != null && DefaultShowFields.Count > 0)
            {
                toShowFields = DefaultShowFields;
            }
            columnObject.AllFieldList.ForEach(t =>
            {
                // The cost-center ID and name columns follow expenseChecked regardless of the
                // shown list, so ticking the checkbox shows them and unticking hides them.
                if (t.Key == "FEXPENSEID") t.Visible = t.DefaultVisible = expenseChecked;
                else if (t.Key == "FEXPENSENAME") t.Visible = t.DefaultVisible = expenseChecked;
                else t.DefaultVisible = t.Visible = toShowFields.Contains(t.Key);

            });
            // The field show/hide control may be absent from the form. It is refreshed only when
            // found, using the full field list after the visibility changes above.
            var LeftF7Control = this.View.GetControl<FieldShowHide>(CommonFilterConst.ControlKey_FieldShowHide);
            if (LeftF7Control != null)
            {
                LeftF7Control.SetShowHideFields(columnObject.GetAllFieldList(true));
            }
        }
    }
}

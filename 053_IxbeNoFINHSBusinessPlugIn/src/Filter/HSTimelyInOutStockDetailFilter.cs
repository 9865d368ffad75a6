/*
 * Filter form for the stock in/out detail report that keeps the accounting system, accounting
 * organization, accounting policy, year and period fields consistent. SetDefaultValue fills empty
 * fields from the service's system/policy list and the user's main organization, then derives year
 * and period. DataChanged cascades changes down that chain: a new system clears the organization,
 * a new organization rebinds the policy, a new policy resets year and period, and a new year
 * rebuilds the period list. GetFilter supplies lookup conditions for system, organization and
 * policy, returning "1=2" to block a lookup whose prerequisite field is empty. The OK button is
 * cancelled while no policy is set.
 */
using Kingdee.BOS;
using Kingdee.BOS.Core;
using Kingdee.BOS.Core.CommonFilter;
using Kingdee.BOS.Core.DynamicForm;
using Kingdee.BOS.Core.DynamicForm.PlugIn.Args;
using Kingdee.BOS.Core.DynamicForm.PlugIn.ControlModel;
using Kingdee.BOS.Core.Metadata;
using Kingdee.BOS.Resource;
using Kingdee.BOS.Util;
using IxbeNo.FIN.Business.PlugIn.Filter;
using IxbeNo.FIN.Core;
using IxbeNo.FIN.Core.Object;
using IxbeNo.FIN.HS.ServiceHelper;
using IxbeNo.FIN.ServiceHelper;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Text;

namespace IxbeNo.FIN.HS.Business.PlugIn.Filter
{
    [Description("即时收发明细表过滤条件")]
    public class HSTimelyInOutStockDetailFilter : AbstractCostFilter
    {
        protected const string FACCTGSYSTEMID = "FACCTGSYSTEMID";
        protected const string FACCTGORGID = "FACCTGORGID";
        protected const string FACCTGPOLICYID = "FACCTGPOLICYID";
        protected const string FYear = "FYear";
        protected const string FPeriod = "FPeriod";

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
        /// These properties read the base-data id held in the named model field; 0 means nothing is
        /// chosen yet, which SetYearNPeriod and GetFilter check.
        /// </summary>
        protected long AcctSysID
        {
            get
            {
                return IxbeNo.FIN.Core.BillExtension.GetBaseDataID(this.View.Model, FACCTGSYSTEMID);
            }
        }
        protected long AcctRangeID
        {
            get
            {
                return IxbeNo.FIN.Core.BillExtension.GetBaseDataID(this.View.Model, "FACCTGRANGEID");
            }
        }
        protected long AcctgPolicyId
        {
            get
            {
                return IxbeNo.FIN.Core.BillExtension.GetBaseDataID(this.View.Model, FACCTGPOLICYID);
            }
        }

        /// <summary>
        /// Clears any current policy. Then, when both system and organization are set, it writes
        /// the second id from GetTimelyCostSysPlicy, the same element SetDefaultValue treats as the
        /// policy. With fewer than two ids, the policy stays empty.
        /// </summary>
        protected void BindPolicy(long acctSysId, long acctOrgId)
        {
            if (this.AcctgPolicyId != 0)
            {
                this.View.Model.SetValue(FACCTGPOLICYID, null);
            }
            if (acctSysId > 0 && acctOrgId > 0)
            {
                var pList = TimelyAccountingServiceHelper.GetTimelyCostSysPlicy(this.Context);
                if (pList.Count > 1)
                {
                    this.View.Model.SetValue(FACCTGPOLICYID, pList[1]);
                }
            }
        }
        /// <summary>
        /// 初始化界面数据
        /// </summary>
        /// <param name="e"></param>
        public override void OnInitialize(InitializeEventArgs e)
        {
            base.OnInitialize(e);
        }

        /// <summary>
        /// 设置默认值
        /// </summary>
        protected override void SetDefaultValue()
        {
            // The first two entries of the service list are read as the system id and the policy
            // id; if the list has fewer than two entries, both stay 0.
            long acctSysId = 0;
            long acctOrgId = 0;
            // This local hides the AcctgPolicyId property for the rest of the method.
            long AcctgPolicyId = 0;
            var plist12 = TimelyAccountingServiceHelper.GetTimelyCostSysPlicy(this.Context);
            if (plist12.Count > 1)
            {
                acctSysId = plist12[0];
                AcctgPolicyId = plist12[1];
            }
       
            // Only empty fields are filled, so values already loaded from a scheme are kept.
            if (this.View.Model.GetValue(FACCTGSYSTEMID) == null)
            {
                this.View.Model.SetValue(FACCTGSYSTEMID, acctSysId);
            }

            // Enabled organizations are looked up for the system id computed above, keyed by the
            // parent form's id.
            List<long> orgIdList = TimelyAccountingServiceHelper.GetEnableTimelyCostOrgListByInit(this.Context, this.View.ParentFormView.BillBusinessInfo.GetForm().Id, acctSysId);
            acctOrgId = CommonServiceHelper.GetMainOrgIDBySubOrgID(this.Context, this.View.Context.CurrentOrganizationInfo.ID);
            // The user's main organization is kept if it is enabled, otherwise the first enabled
            // one is used. For example, list [101, 205] with main org 300 gives 101. With an empty
            // list, the main organization is kept.
            if (!orgIdList.Contains(acctOrgId) && orgIdList.Count > 0)
            {
                acctOrgId = orgIdList[0];
            }

            if (this.View.Model.GetValue(FACCTGORGID) == null)
            {
                this.View.Model.SetValue(FACCTGORGID, acctOrgId);
            }
            if (this.View.Model.GetValue(FACCTGPOLICYID) == null)
            {
                this.View.Model.SetValue(FACCTGPOLICYID, AcctgPolicyId);
            }

            // Year and period are only set when system, organization and policy are all non-zero
            // (see SetYearNPeriod).
            SetYearNPeriod(FYear, FPeriod);
        }

        /// <summary>
        /// 数据绑定
        /// </summary>
        /// <param name="e"></param>
        public override void AfterBindData(System.EventArgs e)
        {
            base.AfterBindData(e);
            //在过滤方案中选中任意一个非快速过滤和非我的最近的方案,set期间值后,需要重新绑定期间范围
            if (!this.IsDefaultFilterScheme() && this.AcctgPolicyId > 0)
            {
                RebindYearPeriodComboxAfterTreeNodeClick();
            }
        }

        /// <summary>
        /// 单击过滤方案内的方案，重新加载期间
        /// </summary>
        public void RebindYearPeriodComboxAfterTreeNodeClick()
        {
            // Uses the current field values; the callee returns early if year or period is empty
            // or 0.
            BindYearPeriodAfterTreeNodeClick(this.AcctSysID, this.AcctOrgID, this.AcctgPolicyId, FYear, FPeriod);
        }

        /// <summary>
        /// 根据年、期间控件key重新绑定年、期间控件数据
        /// </summary>
        /// <param name="acctSystemId"></param>
        /// <param name="acctOrgId"></param>
        /// <param name="AcctgPolicyId"></param>
        /// <param name="yearKey"></param>
        /// <param name="periodKey"></param>
        public void BindYearPeriodAfterTreeNodeClick(long acctSystemId, long acctOrgId, long AcctgPolicyId, string yearKey, string periodKey)
        {
            // Does nothing until both year and period hold a value, because the current selection
            // is needed to restore it after the lists are rebuilt.
            if (ObjectUtils.IsNullOrEmptyOrWhiteSpace(this.View.Model.GetValue(yearKey))
                || ObjectUtils.IsNullOrEmptyOrWhiteSpace(this.View.Model.GetValue(periodKey)))
            {
                return;
            }
            int year = Convert.ToInt32(this.View.Model.GetValue(yearKey));
            int period = Convert.ToInt32(this.View.Model.GetValue(periodKey));
            if (year == 0 || period == 0)
            {
                return;
            }
            ComboFieldEditor periodEdit = this.View.GetControl<ComboFieldEditor>(periodKey);
            List<string> yearEnum = CommonServiceHelper.GetAcctYear(this.Context, acctSystemId, acctOrgId, AcctgPolicyId, true, "HS");
            // 年款值改变，清空下拉项，重新赋值
            ComboFieldEditor yearEdit = this.View.GetControl<ComboFieldEditor>(yearKey);
            yearEdit.SetComboItems(this.GenerateEnumItems(this.Context, yearEnum));
            periodEdit.SetComboItems(new List<EnumItem>());
            // Restores the year captured above after the year items were replaced and the period
            // items emptied.
            this.View.Model.SetValue(yearKey, year);
            List<string> datePeriodEnum = CommonServiceHelper.GetAccountPeriod(this.Context, acctSystemId, acctOrgId, AcctgPolicyId, year, true, "HS");
            // 更改过滤项列表
            periodEdit.SetComboItems(this.GenerateEnumItems(this.Context, datePeriodEnum));
            // 检查并更改当前选项
            if (datePeriodEnum.Contains(period.ToString()))
            {
                this.View.Model.SetValue(periodKey, period);
            }
            else
            {
                if (datePeriodEnum.Count > 0)
                {
                    this.View.Model.SetValue(periodKey, datePeriodEnum[0]);
                }
            }
        }
        /// <summary>
        /// 是否为当前机构默认过滤方案
        /// </summary>
        /// <returns></returns>
        public bool IsDefaultFilterScheme()
        {
            // Counts as the default scheme only when an entity exists, has DefaultFlag YES and
            // carries the standard default name; any other scheme gives false.
            SchemeEntity schemeEntity = ((ICommonFilterModelService)this.View.Model).SchemeEntity;
            if (schemeEntity == null
                || schemeEntity.DefaultFlag != DefualtSchemeEnum.YES
                || schemeEntity.Name != SchemeEntity.DEFAULT_SCHEME_NAME)
            {
                return false;
            }
            return true;
        }

        public override void BeforeF7Select(BeforeF7SelectEventArgs e)
        {
            base.BeforeF7Select(e);
            string fieldKeyUpper = e.FieldKey.ToUpperInvariant();
            // GetFilter runs before the lookup-specific handling, and it may already have shown a
            // notice and returned "1=2".
            string filter = GetFilter(fieldKeyUpper);
            // Material range and stock lookups are delegated to UseMutiOrg with the current system
            // and organization.
            if (fieldKeyUpper == ("FMATERIALID") || fieldKeyUpper == ("FENDMATERIALID") || fieldKeyUpper == ("FSTOCKID"))
            {
                CommonBusinessUtils.UseMutiOrg(this.Context, AcctSysID, AcctOrgID, e, fieldKeyUpper);
            }
            if (!string.IsNullOrEmpty(filter))
            {
                // "1=2" is the marker GetFilter returns when a prerequisite field is empty, so the
                // lookup is cancelled instead of opening.
                if (filter == "1=2")
                {
                    e.Cancel = true;
                }
                else
                {
                    e.ListFilterParameter.Filter = filter;
                }
            }
            // The policy lookup is also cancelled when CheckHaveAcctPolicy finds no policy for the
            // current system and organization; other fields pass.
            if (!CheckBaseData(e.FieldKey.ToUpperInvariant()))
            {
                e.Cancel = true;
            }
        }


        /// <summary>
        /// 基础资料设置过滤
        /// </summary>
        /// <param name="e"></param>
        public override void BeforeSetItemValueByNumber(BeforeSetItemValueByNumberArgs e)
        {
            base.BeforeSetItemValueByNumber(e);
            string fieldKeyUpper = e.BaseDataFieldKey.ToUpperInvariant();
            // Applies the same conditions when a value is entered by number; here "1=2" becomes
            // the filter rather than a cancel, so no record matches.
            string filter = GetFilter(fieldKeyUpper);
            if (!string.IsNullOrEmpty(filter))
            {
                e.Filter = filter;
            }
        }

        public override void DataChanged(DataChangedEventArgs e)
        {
            base.DataChanged(e);
            // Each case handles one step of the chain: system, then organization, then policy,
            // then year, then period.
            switch (e.Field.Key.ToUpperInvariant())
            {
                case FACCTGSYSTEMID:
                    // Clears the organization whenever the system changes, so an organization from
                    // the old system is not kept.
                    this.View.Model.SetValue(FACCTGORGID, "");
                    break;
                case FACCTGORGID:
                    // The policy is cleared and rebound for the new organization.
                    BindPolicy(this.AcctSysID, this.AcctOrgID);
                    break;
                case FACCTGPOLICYID:
                    this.SetYearNPeriod(FYear, FPeriod);
                    break;
                case FYear:
                    int nowPeriod = 0;
                    int nowYear = 0;
                    string year = Convert.ToString(this.Model.GetValue(FYear));
                    // An empty or 0 year stops the handler before any period work.
                    if (string.IsNullOrEmpty(year) || Convert.ToInt32(year) == 0)
                    {
                        return;
                    }
                    // The system's current year and period are fetched so that the period can
                    // default to the current one when the chosen year is the current year.
                    CommonBusinessUtils.GetSystemCurYearPeriod(this.Context, AcctSysID, AcctOrgID, AcctgPolicyId, out nowYear, out nowPeriod);
                    List<string> periodEnum = CommonServiceHelper.GetAccountPeriod(this.Context, AcctSysID, AcctOrgID, AcctgPolicyId, Convert.ToInt32(year), true, "HS");
                    BindComboxByKey(periodEnum, FPeriod);
                    // The period is reset to 0 before a new one is chosen. If the current year is
                    // Y with period 5, choosing Y gives period 5. Choosing another year gives the
                    // first entry of its list, or null when that list is empty.
                    this.Model.SetValue(FPeriod, 0);
                    if (nowYear.ToString() == year)
                    {
                        this.Model.SetValue(FPeriod, nowPeriod);
                    }
                    else
                    {
                        this.Model.SetValue(FPeriod, periodEnum.FirstOrDefault());
                    }
                    break;
                default:
                    break;
            }
        }

        public override void ButtonClick(ButtonClickEventArgs e)
        {
            base.ButtonClick(e);
            // Only the OK button is checked, and only if no earlier handler has cancelled it.
            if (!e.Cancel &&
                e.Key.ToUpperInvariant() == "FBTNOK")
            {
                int year = Convert.ToInt32(this.Model.GetValue(FYear));
                int period = Convert.ToInt32(this.Model.GetValue(FPeriod));
                if (year > 0 && period > 0)
                {
                    e.Cancel = false;
                }
                // A missing policy blocks OK with a notice, whatever the year and period hold.
                if (this.View.Model.GetValue(FACCTGPOLICYID) == null)
                {
                    e.Cancel = true;
                    this.View.ShowMessage(ResManager.LoadKDString("会计政策为空，请检查该核算组织是否启用存货核算！", "003043000021527", SubSystemType.FIN), MessageBoxType.Notice);
                }
            }
        }

        /// <summary>
        /// 获取过滤条件
        /// </summary>
        /// <param name="fieldKeyUpper"></param>
        /// <returns></returns>
        protected string GetFilter(string fieldKeyUpper)
        {
            // Returns a SQL condition for the system, organization or policy lookup, or an empty
            // string for other fields. When a prerequisite field is empty, it shows a notice and
            // returns "1=2".
            StringBuilder builder = new StringBuilder();
            //核算单位
            if (fieldKeyUpper == FACCTGORGID)
            {
                // The organization lookup needs a system first.
                if (AcctSysID == 0)
                {
                    this.View.ShowMessage(ResManager.LoadKDString("请先选择核算体系", "003043000000538", SubSystemType.FIN), MessageBoxType.Notice);
                    return "1=2";
                }
            }
            //会计政策
            else if (fieldKeyUpper == FACCTGPOLICYID)
            {
                // The policy lookup needs both a system and an organization.
                if (AcctSysID == 0)
                {
                    this.View.ShowMessage(ResManager.LoadKDString("请先选择核算体系", "003043000000538", SubSystemType.FIN), MessageBoxType.Notice);
                    return "1=2";
                }
                if (AcctOrgID == 0)
                {
                    this.View.ShowMessage(ResManager.LoadKDString("请先选择核算组织", "003043000000541", SubSystemType.FIN), MessageBoxType.Notice);
                    return "1=2";
                }
                if (AcctgPolicyId == 0 && fieldKeyUpper != FACCTGPOLICYID)
                {
                    this.View.ShowMessage(ResManager.LoadKDString("请先选择会计政策", "003043000000475", SubSystemType.FIN), MessageBoxType.Notice);
                    return "1=2";
                }
            }
            switch (fieldKeyUpper)
            {
                case FACCTGSYSTEMID:
                    // The system lookup is limited to records with FDOCUMENTSTATUS 'C' and
                    // FFORBIDSTATUS 'A'.
                    builder.Append(" FDOCUMENTSTATUS = 'C' AND FFORBIDSTATUS = 'A' ");
                    break;
                case FACCTGORGID:      //核算单位为核算体系中启用的权限内有效的库存组织
                    builder.Append(this.GetAcctOrgFilter());
                    break;
                case FACCTGPOLICYID:   //会计政策为会计政策表中有效记录
                    builder.Append(CommonBusinessUtils.GetAcctPolicyFilterByAcctRange(this.Context, this.AcctSysID, this.AcctOrgID, true));
                    break;
                default:
                    break;
            }
            return builder.ToString();
        }

        /// <summary>
        /// 检查基础资料
        /// </summary>
        /// <returns></returns>
        private bool CheckBaseData(String fieldKeyUpper)
        {
            // Only the policy field is checked; any other key returns true.
            bool result = true;
            switch (fieldKeyUpper)
            {
                case FACCTGPOLICYID:
                    result = CommonBusinessUtils.CheckHaveAcctPolicy(this.Context, this.AcctSysID, this.AcctOrgID.ToString(), this.View, true);
                    break;
                default:
                    result = true;
                    break;
            }
            return result;
        }

        /// <summary>
        /// 构造EnumItem集合
        /// </summary>
        /// <typeparam name="T"></typeparam>
        /// <param name="ctx"></param>
        /// <param name="list"></param>
        /// <returns></returns>
        private List<EnumItem> GenerateEnumItems<T>(Context ctx, IEnumerable<T> list)
        {
            List<EnumItem> items = new List<EnumItem>();
            // Each item's id, value and caption are all item.ToString(), with the caption in the
            // user's locale; null or empty input gives an empty list.
            if (list != null && list.Count() > 0)
            {
                foreach (T item in list)
                {
                    EnumItem enumItem = new EnumItem();
                    enumItem.EnumId = item.ToString();
                    enumItem.Value = item.ToString();
                    enumItem.Caption = new LocaleValue(item.ToString(), ctx.UserLocale.LCID);
                    items.Add(enumItem);
                }
            }
            return items;
        }

        /// <summary>
        /// 设置年份和期间
        /// </summary>
        /// <param name="yearKey"></param>
        /// <param name="periodKey"></param>
        private void SetYearNPeriod(string yearKey, string periodKey)
        {
            CalDimension calDimension = new CalDimension();
            calDimension.AcctSystemId = this.AcctSysID;
            calDimension.AcctOrgId = this.AcctOrgID;
            calDimension.AcctPolicyId = this.AcctgPolicyId;
            // Returns without touching the fields unless system, organization and policy are all
            // non-zero.
            if (calDimension.AcctSystemId == 0 || calDimension.AcctOrgId == 0 || calDimension.AcctPolicyId == 0)
            {
                return;
            }
            CommonBusinessUtils.SetYearNPeriod(this.Context, this.View, calDimension, yearKey, periodKey);
        }

        /// <summary>
        /// 根据Key重新绑定控件数据
        /// </summary>
        /// <param name="list"></param>
        /// <param name="controlKey"></param>
        protected void BindComboxByKey(List<string> list, string controlKey)
        {
            CommonBusinessUtils.BindComboxByKey(this.Context, this.View, list, controlKey);
        }

        /// <summary>
        /// 获取核算组织。存货进销存存核算组织过滤，要转换为存货核算组织进行过滤
        /// </summary>
        /// <returns></returns>
        protected string GetAcctOrgFilter()
        {
            // When the parent form is missing, lacks permission control (SupportPermissionControl
            // not 1) or has no permission object id, the organization lookup is unrestricted with
            // " 1=1 ".
            if (this.View.ParentFormView == null ||
                this.View.ParentFormView.BillBusinessInfo == null ||
                this.View.ParentFormView.BillBusinessInfo.GetForm() == null ||
                this.View.ParentFormView.BillBusinessInfo.GetForm().SupportPermissionControl != 1 ||
                string.IsNullOrWhiteSpace(this.View.ParentFormView.BillBusinessInfo.GetForm().PermissionObjectId))
            {
                return " 1=1 ";
            }
            // Otherwise organizations are limited to the enabled list for the current system; for
            // example, ids 101 and 205 give " FOrgID in (101,205)". An empty list gives " 1=2 ",
            // which, with its spaces, is set as the lookup filter rather than cancelling the
            // lookup.
            var list = TimelyAccountingServiceHelper.GetEnableTimelyCostOrgListByInit(this.Context, this.View.ParentFormView.BillBusinessInfo.GetForm().Id, AcctSysID);
            if (list.Count > 0)
            {
                return string.Format(" FOrgID in ({0})", string.Join(",", list));
            }
            return " 1=2 ";
        }
    }
}

/*
 * Filter form for the timely cost log that picks the accounting system, accounting organization
 * and accounting policy and restricts their lookups. Defaults come from a DynamicObject passed as
 * the custom parameter "default" at initialization. Without it, they come from service lookups of
 * the timely-cost system, policy and enabled organizations. Lookups and typed-number entry share
 * GetFilter, which enforces the order system, then organization, then policy, and returns "1=2"
 * when a prerequisite is missing. On load, each filter tab whose layout has no fields is hidden.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using Kingdee.BOS;
using Kingdee.BOS.Core;
using Kingdee.BOS.Core.CommonFilter;
using Kingdee.BOS.Core.DynamicForm;
using Kingdee.BOS.Core.DynamicForm.PlugIn.Args;
using Kingdee.BOS.Core.Metadata.ControlElement;
using Kingdee.BOS.Orm.DataEntity;
using Kingdee.BOS.Resource;
using IxbeNo.FIN.Core;
using IxbeNo.FIN.ServiceHelper;
using IxbeNo.FIN.HS.ServiceHelper;
using Kingdee.BOS.Core.Enums;
using System.ComponentModel;
using IxbeNo.FIN.Business.PlugIn.Filter;

namespace IxbeNo.FIN.HS.Business.PlugIn.Filter
{
    /// <summary>
    /// 即时成本日志过滤界面
    /// </summary>
    [Description("即时成本日志过滤界面")]
    public class TimelyCostLogFilter : AbstractCostFilter
    {
        #region 字段

        /// <summary>
        /// 核算体系字段KEY
        /// </summary>
        protected const string FACCTGSYSTEMID = "FACCTGSYSTEMID";
        /// <summary>
        /// 核算组织字段KEY
        /// </summary>
        protected const string FACCTGORGID = "FACCTGORGID";
        /// <summary>
        /// 会计政策字段KEY
        /// </summary>
        protected const string FACCTGPOLICYID = "FACCTGPOLICYID";
        /// <summary>
        /// 年字段KEY
        /// </summary>
        protected const string FYear = "FYear";
        /// <summary>
        /// 期间字段KEY
        /// </summary>
        protected const string FPeriod = "FPeriod";

        #endregion

        /// <summary>
        /// Defaults handed in by the opener; when set, SetDefaultValue copies its three ids and
        /// skips every service lookup.
        /// </summary>
        private DynamicObject _dy;

        #region 属性

        /// <summary>
        /// 核算体系参数KEY
        /// </summary>
        protected string AcctSysIdParaKey
        {
            get { return "acctSysId"; }
        }
        /// <summary>
        /// 核算组织参数KEY
        /// </summary>
        protected string AcctOrgIdParaKey
        {
            get { return "acctOrgId"; }
        }
        /// <summary>
        /// 会计政策参数KEY
        /// </summary>
        protected string AcctPolicyIdParaKey
        {
            get { return "AcctgPolicyId"; }
        }
        /// <summary>
        /// 核算体系ID
        /// </summary>
        protected long AcctSysID
        {
            get
            {
                // Read from the model on each access, so it follows the current selection;
                // GetFilter treats 0 as not selected.
                return this.View.Model.GetBaseDataID(FACCTGSYSTEMID);
            }
        }

        /// <summary>
        /// 核算范围ID
        /// </summary>
        protected long AcctRangeID
        {
            get
            {
                return this.View.Model.GetBaseDataID("FACCTGRANGEID");
            }
        }

        /// <summary>
        /// 当前会计政策ID
        /// </summary>
        protected long AcctgPolicyId
        {
            get
            {
                return this.View.Model.GetBaseDataID(FACCTGPOLICYID);
            }
        }

        #endregion
        public override void OnInitialize(InitializeEventArgs e)
        {
            base.OnInitialize(e);

            Dictionary<string, object> dic = e.Paramter.GetCustomParameters();
            if (dic.ContainsKey("default"))
            {
                // The as cast yields null when the parameter is not a DynamicObject, leaving the
                // service lookups to supply the defaults.
                this._dy = dic["default"] as DynamicObject;
            }
        }

        public override void OnLoad(EventArgs e)
        {
            base.OnLoad(e);

            FilterSummaryAppearance c = (FilterSummaryAppearance)this.View.LayoutInfo.GetAppearance(CommonFilterConst.ControlKey_SummarySet);
            // Each tab is hidden when its appearance is missing or lists no fields; tab keys are
            // passed upper-cased.
            if (c == null || c.FieldList == null || c.FieldList.Count == 0)
            {
                this.View.GetControl("FTab").InvokeControlMethod("HideTabItem", CommonFilterConst.ControlKey_FTab_Group.ToUpperInvariant());
            }
            FilterGridAppearance filterGridAppearance = (FilterGridAppearance)this.View.LayoutInfo.GetAppearance(CommonFilterConst.ControlKey_FilterGrid);
            if (filterGridAppearance == null || filterGridAppearance.FieldList == null || filterGridAppearance.FieldList.Count == 0)
            {
                this.View.GetControl("FTab").InvokeControlMethod("HideTabItem", CommonFilterConst.ControlKey_FTab_Condition.ToUpperInvariant());
            }
            SortAppearance sortAppearance = (SortAppearance)this.View.LayoutInfo.GetAppearance(CommonFilterConst.ControlKey_Sort);
            if (sortAppearance == null || sortAppearance.FieldList == null || sortAppearance.FieldList.Count == 0)
            {
                this.View.GetControl("FTab").InvokeControlMethod("HideTabItem", CommonFilterConst.ControlKey_FTab_Sort.ToUpperInvariant());
            }
            FieldShowHideAppearance fieldShowHideAppearance = (FieldShowHideAppearance)this.View.LayoutInfo.GetAppearance(CommonFilterConst.ControlKey_FieldShowHide);
            if (fieldShowHideAppearance == null || fieldShowHideAppearance.FieldList == null || fieldShowHideAppearance.FieldList.Count == 0)
            {
                this.View.GetControl("FTab").InvokeControlMethod("HideTabItem", CommonFilterConst.ControlKey_FTab_ShowHide.ToUpperInvariant());
            }
            // Controls whose container equals the upper-cased custom filter panel key are counted;
            // when there are none, the custom tab is hidden.
            var customAppearance = this.View.LayoutInfo.Appearances.Where(p => p is ControlAppearance && ((ControlAppearance)p).Container == CommonFilterConst.ControlKey_CustomFilterPanel.ToUpperInvariant());
            if (customAppearance.Count() == 0)
            {
                this.View.GetControl("FTab").InvokeControlMethod("HideTabItem", CommonFilterConst.ControlKey_FTab_Custom.ToUpperInvariant());
            }

        }

        public override void BeforeF7Select(BeforeF7SelectEventArgs e)
        {
            base.BeforeF7Select(e);
            // 过滤条件方法，特殊情况可覆盖
            var filterString = this.GetFilter(e.FieldKey.ToUpperInvariant());
            // An empty filter keeps the lookup's default list. The exact string "1=2" is
            // GetFilter's sentinel for a missing prerequisite and cancels the lookup, whose
            // message was already shown.
            if (!string.IsNullOrEmpty(filterString))
            {
                if (filterString == "1=2")
                {
                    e.Cancel = true;
                }
                else
                {
                    // Any other filter is applied as the list filter. This includes " 1=2 " with
                    // spaces from GetAcctOrgFilter, so that lookup opens but lists nothing.
                    e.ListFilterParameter.Filter = filterString;
                }
            }

            // 检查基础数据
            bool ret = this.CheckBaseData(e.FieldKey.ToUpperInvariant());

            // CheckBaseData runs even when the filter step already cancelled, and a false result
            // also cancels.
            if (!ret)
            {
                e.Cancel = true;
            }
        }

        private bool CheckBaseData(string fieldKeyUpper)
        {
            bool ret = true;
            switch (fieldKeyUpper)
            {
                // For the policy field the check uses the current system id and the organization
                // id passed as a string, with the view and true passed along.
                case FACCTGPOLICYID:
                    ret = CommonBusinessUtils.CheckHaveAcctPolicy(this.Context, this.AcctSysID,
                        this.AcctOrgID.ToString(), this.View, true);
                    break;
                default:
                    ret = true;
                    break;
            }
            return ret;
        }

        public override void BeforeSetItemValueByNumber(BeforeSetItemValueByNumberArgs e)
        {
            base.BeforeSetItemValueByNumber(e);
            // 过滤条件方法，特殊情况可覆盖
            var filterString = this.GetFilter(e.BaseDataFieldKey.ToUpperInvariant());
            // Typed numbers get the same filter without cancelling, so a "1=2" result matches no
            // record while the prerequisite message is still shown.
            if (!string.IsNullOrEmpty(filterString))
            {
                e.Filter = filterString;
            }
        }

        /// <summary>
        /// 获取字段过滤条件
        /// </summary>
        /// <param name="fieldKeyUpper"></param>
        /// <returns></returns>
        protected string GetFilter(string fieldKeyUpper)
        {
            var filterString = new StringBuilder();

            // Organization requires a system. Policy requires a system and then an organization,
            // checked in that order so only the first missing one is reported.
            if (fieldKeyUpper == FACCTGORGID)
            {
                // 核算组织
                if (this.AcctSysID == 0)
                {
                    // 不允许选择
                    this.View.ShowMessage(ResManager.LoadKDString("请先选择核算体系", "003043000000538", SubSystemType.FI),
                        MessageBoxType.Notice);
                    return "1=2";
                }
            }
            else if (fieldKeyUpper == FACCTGPOLICYID)
            {
                // 会计政策
                if (this.AcctSysID == 0)
                {
                    // 不允许选择
                    this.View.ShowMessage(ResManager.LoadKDString("请先选择核算体系", "003043000000538", SubSystemType.FI),
                        MessageBoxType.Notice);
                    return "1=2";
                }
                else if (this.AcctOrgID == 0)
                {
                    // 不允许选择
                    this.View.ShowMessage(ResManager.LoadKDString("请先选择核算组织", "003043000000541", SubSystemType.FI),
                        MessageBoxType.Notice);
                    return "1=2";
                }
                else if (this.AcctgPolicyId == 0 && fieldKeyUpper != FACCTGPOLICYID)
                {
                    // 不允许选择
                    this.View.ShowMessage(ResManager.LoadKDString("请先选择会计政策", "003043000000475", SubSystemType.FI),
                        MessageBoxType.Notice);
                    return "1=2";
                }
            }

            // Keys other than the three fields fall through with an empty string, which callers
            // treat as no extra filter.
            switch (fieldKeyUpper)
            {
                case FACCTGSYSTEMID:
                    // Systems are limited to rows whose document status is 'C' and forbid status
                    // is 'A'.
                    filterString.Append(" FDOCUMENTSTATUS = 'C' AND FFORBIDSTATUS = 'A' ");
                    break;
                case FACCTGORGID:
                    // 核算组织
                    filterString.Append(this.GetAcctOrgFilter());
                    break;
                case FACCTGPOLICYID:
                    // 会计政策
                    filterString.Append(CommonBusinessUtils.GetAcctPolicyFilterByAcctRange(this.Context,
                            this.AcctSysID, this.AcctOrgID, true));
                    break;
                
            }

            return filterString.ToString();
        }

        protected string GetAcctOrgFilter()
        {
            // Organizations enabled for timely costing are looked up for the parent form's id and
            // the selected system. Ids 101 and 102 give " FOrgID in (101,102)", and an empty list
            // gives " 1=2 ".
            List<long> acctOrgids = TimelyAccountingServiceHelper.GetEnableTimelyCostOrgListByInit(this.Context, this.View.ParentFormView.BusinessInfo.GetForm().Id, this.AcctSysID);
            if (acctOrgids.Count > 0)
            {
                return string.Format(" FOrgID in ({0})", string.Join<long>(",", acctOrgids));
            }
            return " 1=2 ";
        }

        protected override void SetDefaultValue()
        {
            
            // Passed-in defaults are written as they are, replacing any current values, and the
            // method returns without lookups.
            if (this._dy != null)
            {
                this.View.Model.SetValue(FACCTGSYSTEMID, this._dy["AcctgSystemId_Id"]);
                this.View.Model.SetValue(FACCTGORGID, this._dy["AcctgOrgId_Id"]);
                this.View.Model.SetValue(FACCTGPOLICYID, _dy["AcctgPolicyId_Id"]);
                return;
            }
            var acctSysid = 0L;
            var acctOrgid = 0L;
            var acctPolicyID = 0L;
          

            // The first two entries are taken as system id and policy id, so [5, 9] gives system 5
            // and policy 9; with fewer than two entries both stay 0.
            List<long> acctSysPlick = TimelyAccountingServiceHelper.GetTimelyCostSysPlicy(this.Context);
            if (acctSysPlick.Count > 1)
            {
                acctSysid = acctSysPlick[0];
                acctPolicyID = acctSysPlick[1];
            }
            // Each field is filled only while the model still holds null for it, so values already
            // set are kept.
            if (this.View.Model.GetValue(FACCTGSYSTEMID) == null)
            {
                this.View.Model.SetValue(FACCTGSYSTEMID, acctSysid);
            }
            // Enabled organizations are looked up for the system found above, not for a value
            // already present in the model.
            List<long> orgs = TimelyAccountingServiceHelper.GetEnableTimelyCostOrgListByInit(this.Context,
              this.View.ParentFormView.BusinessInfo.GetForm().Id, acctSysid);
            // The main organization of the current organization is preferred. If it is not enabled
            // and the list has entries, the first enabled one is used; with an empty list the main
            // organization stays.
            acctOrgid = CommonServiceHelper.GetMainOrgIDBySubOrgID(this.Context, View.Context.CurrentOrganizationInfo.ID);
            if (!orgs.Contains(acctOrgid) && orgs.Count > 0)
            {
                acctOrgid = orgs[0];
            }
            if (this.View.Model.GetValue(FACCTGORGID) == null)
            {
                this.View.Model.SetValue(FACCTGORGID, acctOrgid);
            }
            
            if (this.View.Model.GetValue(FACCTGPOLICYID) == null)
            {
                this.View.Model.SetValue(FACCTGPOLICYID, acctPolicyID);
            }
        }
    }
}

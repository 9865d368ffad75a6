/*
 * Drives the cost monitoring settings bill. It checks the license before the form opens, prefills
 * the accounting system, organization and policy on new bills, and filters lookups on those fields
 * through the shared CommonBusinessUtils.GetAcctgFilter. The warning scope header field
 * FWarnScopeSet decides which one of three scope fields is visible, and changing it also clears
 * every row of the FSettingEntity entry. On data load, two header fields are passed to
 * FinUtil.FINStdLockField.
 */
using Kingdee.BOS.Core;
using Kingdee.BOS.Core.Bill.PlugIn;
using Kingdee.BOS.Core.DependencyRules;
using Kingdee.BOS.Core.DynamicForm;
using Kingdee.BOS.Core.DynamicForm.PlugIn;
using Kingdee.BOS.Core.DynamicForm.PlugIn.Args;
using Kingdee.BOS.Orm.DataEntity;
using Kingdee.BOS.VerificationHelper;
using Kingdee.BOS.VerificationHelper.Verifiers;
using IxbeNo.FIN.Core.Util;
using IxbeNo.FIN.ServiceHelper;
using System;
using System.ComponentModel;

namespace IxbeNo.FIN.HS.Business.PlugIn.CostMonitor
{
	/// <summary>
	/// 预警方案单据插件
	/// </summary>
    [Description("成本监控设置单据插件")]
    public class WarningSettingPlugIn : AbstractBillPlugIn
    {
        #region Override Methods
        /// <summary>
        /// 界面打开事件
        /// </summary>
        /// <param name="e"></param>
        public override void PreOpenForm(Kingdee.BOS.Core.DynamicForm.PlugIn.Args.PreOpenFormEventArgs e)
        {
            // The license check runs before the base handler, ahead of the base class's own
            // opening logic.
            LicenseVerifier.CheckViewOnlyOperation(e.Context, e.OpenParameter.Caption);
            base.PreOpenForm(e);
        }

        public override void OnInitialize(InitializeEventArgs e)
        {
            base.OnInitialize(e);

            // WarningScopeSetting and WarningScopeChange both run after FWarnScopeSet is set,
            // so the visibility is updated from the new value before the detail rows are cleared.
            this.View.RuleContainer.AddPluginRule("FBillHead", RaiseEventType.AfterSetItemValueByNumber, WarningScopeSetting, "FWarnScopeSet");
            this.View.RuleContainer.AddPluginRule("FBillHead", RaiseEventType.AfterSetItemValueByNumber, WarningScopeChange, "FWarnScopeSet");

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

        public override void AfterCreateNewData(EventArgs e)
        {
            base.AfterCreateNewData(e);
            object acctgSysOrgObj = this.View.Model.GetValue("FAcctgSystemId");
            // Defaults are applied only when the new bill has no accounting system. Unlike the
            // warning scheme editor, here the main organization is always looked up, and the
            // default policy is set without checking it against initialized policies or a zero
            // organization.
            if (acctgSysOrgObj == null)
            {
                long accSysId = IxbeNo.FIN.ServiceHelper.CommonServiceHelper.GetDefaultAccountSystemID(this.Context);
                long accountingOrgId = IxbeNo.FIN.ServiceHelper.CommonServiceHelper.GetMainOrgIDBySubOrgID(Context, Context.CurrentOrganizationInfo.ID);
                long defaultPolicy = IxbeNo.FIN.ServiceHelper.CommonServiceHelper.GetDefaultAccountPolicyID(this.Context, accountingOrgId, accSysId);

                // Fields are set in cascade order: system, then organization, then policy.
                this.View.Model.SetValue("FAcctgSystemId", accSysId);
                this.View.Model.SetValue("FAcctgOrgId", accountingOrgId);
                this.View.Model.SetValue("FAcctgPolicyId", defaultPolicy);
            }
        }

        public override void BeforeSetItemValueByNumber(BeforeSetItemValueByNumberArgs e)
        {
            base.BeforeSetItemValueByNumber(e);
            // Filter building is shared through CommonBusinessUtils, and an empty result leaves
            // the lookup's default filter unchanged.
            string acctgFilter = CommonBusinessUtils.GetAcctgFilter(this.View, e.BaseDataFieldKey.ToUpperInvariant());
            if (!string.IsNullOrEmpty(acctgFilter))
            {
                e.Filter = acctgFilter;
            }
        }
        public override void BeforeF7Select(BeforeF7SelectEventArgs e)
        {
            base.BeforeF7Select(e);

            string acctgFilter = CommonBusinessUtils.GetAcctgFilter(this.View, e.FieldKey.ToUpperInvariant());
            if (!string.IsNullOrEmpty(acctgFilter))
            {
                // A "1=2" result means a field this lookup depends on is empty, so the picker is
                // cancelled instead of opened.
                if (acctgFilter.Trim().Equals("1=2"))
                {
                    e.Cancel = true;
                    return;
                }

                e.ListFilterParameter.Filter = acctgFilter;
            }
        }
        #endregion

        #region 事件处理
        /// <summary>
        /// Convert.ToString turns a null scope into an empty string, so Equals cannot throw, and
        /// all three fields are then hidden. For example, scope "2" shows only FMaterialGroup and
        /// hides FErpClsId and FCategoryId.
        /// </summary>
        private void WarningScopeSetting(DynamicObject dyObject, dynamic dy)
        {
            string warningScopeType = Convert.ToString(dyObject["WarnScopeSet"]);

            this.View.StyleManager.SetVisible("FErpClsId", "SettingScopeLock", warningScopeType.Equals("1"));
            this.View.StyleManager.SetVisible("FMaterialGroup", "SettingScopeLock", warningScopeType.Equals("2"));
            this.View.StyleManager.SetVisible("FCategoryId", "SettingScopeLock", warningScopeType.Equals("3"));
        }

        private void WarningScopeChange(DynamicObject dyObject, dynamic dy)
        {
            // Removes all FSettingEntity rows on each scope change, so detail entered under the
            // previous scope does not stay with the new one.
            this.View.Model.DeleteEntryData("FSettingEntity");
        }
        #endregion
    }
}

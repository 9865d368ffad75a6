/*
 * Filter form for a report that gates its OK button on an HS system parameter and fixes its start
 * period to the accounting system's start year and period. On top of InOutStockRptFilterBase it
 * locks the owner and stock-org fields after binding. It narrows their lookups by adding owner and
 * in-stock-org conditions to the base filter. It resets FYear/FPeriod both when defaults are set
 * and whenever the accounting policy changes. Confirming the form reads the StartTransOutNotIn
 * profile value for the current system, org and policy, and cancels the click with a message when
 * the value is blank or "0".
 */
using System;
using System.ComponentModel;
using Kingdee.BOS.Core.DynamicForm.PlugIn.Args;
using Kingdee.BOS.Resource;
using IxbeNo.FIN.Core.Util;

namespace IxbeNo.FIN.HS.Business.PlugIn.Filter
{
	[Description("分步式调出未调入明细表过滤界面插件")]
	public class TransOutNotInDetailFilter : InOutStockRptFilterBase
	{
		public override void OnInitialize(InitializeEventArgs e)
		{
			base.OnInitialize(e);
		}

		public override void AfterBindData(EventArgs e)
		{
			base.AfterBindData(e);
			// Runs after the base binding, so the lock on FOWNERIDS and FSTOCKORGIDS is applied on
			// top of whatever state the base left.
			FinUtil.FINStdLockField(base.View, "FOWNERIDS", "FSTOCKORGIDS");
		}

		public override void DataChanged(DataChangedEventArgs e)
		{
			base.DataChanged(e);
			// Only a change of accounting policy triggers the reset, because the start period
			// depends on the system, org and policy combination.
			if (e.Field.Key.ToUpperInvariant() == FACCTPOLICYID)
			{
				int startYear = 0;
				int startPeriod = 0;
				CommonBusinessUtils.GetSystemStartYearPeriod(base.Context, base.AcctSysID, base.AcctOrgID, base.AcctPolicyID, out startYear, out startPeriod);
				base.View.Model.SetValue("FYear", startYear);
				base.View.Model.SetValue("FPeriod", startPeriod);
			}
		}

		protected override void DisplayExpenChx(long acctPolicyId)
		{
			// With no policy selected (id 0), the expense checkbox is disabled and also cleared,
			// so a previously ticked value is not carried into the filter.
			if (acctPolicyId == 0L)
			{
				base.View.GetControl("FCHXEXPENSE").Enabled = false;
				base.View.Model.SetValue("FCHXEXPENSE", false);
				return;
			}
			// Once a policy is chosen, the checkbox is enabled according to the policy's
			// expense-item setting, and its current value is left unchanged.
			bool isCloseType = IxbeNo.FIN.ServiceHelper.CommonServiceHelper.GetIsCalByExpenItem(base.Context, acctPolicyId);
			base.View.GetControl("FCHXEXPENSE").Enabled = isCloseType;
		}

		protected override string GetFilter(string fieldKeyUpper)
		{
			string defFilter = base.GetFilter(fieldKeyUpper);
			string fieldsFilter = string.Empty;
			if (fieldKeyUpper == "FOWNERIDS")
			{
				fieldsFilter = this.GetOwnerFilter();
			}
			else if (fieldKeyUpper == "FSTOCKORGIDS")
			{
				fieldsFilter = this.GetInStockOrgFilter();
			}
			// The " and " joiner is added only when both parts are non-blank. For example, "A"
			// with "" gives "A", and "A" with "B" gives "A and B".
			string andText = (!string.IsNullOrWhiteSpace(defFilter) && !string.IsNullOrWhiteSpace(fieldsFilter)) ? " and " : string.Empty;
			return defFilter + andText + fieldsFilter;
		}

		protected override void SetDefaultValue()
		{
			base.SetDefaultValue();
			int startYear = 0;
			int startPeriod = 0;
			// Runs after the base defaults, so the system start year and period overwrite whatever
			// year and period the base set.
			CommonBusinessUtils.GetSystemStartYearPeriod(base.Context, base.AcctSysID, base.AcctOrgID, base.AcctPolicyID, out startYear, out startPeriod);
			base.View.Model.SetValue("FYear", startYear);
			base.View.Model.SetValue("FPeriod", startPeriod);
		}

		protected override void SetEndYearPeriod()
		{
			// The end year and period are filled through the base SetYearNPeriod, applied to
			// FEndYear and FEndPeriod.
			base.SetYearNPeriod("FEndYear", "FEndPeriod");
		}

		/// <summary>
		/// 按钮单击事件【确定保存】
		/// </summary>
		/// <param name="e"></param>
		public override void ButtonClick(ButtonClickEventArgs e)
		{
			base.ButtonClick(e);
			if (!e.Cancel)
			{
				if (e.Key.ToUpperInvariant() == "FBTNOK")
				{
					// The parameter is checked only for the OK button and only if the base has not
					// already cancelled the click. Cancelling keeps the filter form open.
					e.Cancel = !this.GetTransOutNotInParaIsStart();
				}
			}
		}

		/// <summary>
		/// 获取分部式调出未调入参数启用状态
		/// </summary>
		/// <returns></returns>
		private bool GetTransOutNotInParaIsStart()
		{
			string startState = IxbeNo.FIN.ServiceHelper.CommonServiceHelper.GetSysProfileKeyValue(base.Context, this.AcctSysID, this.AcctOrgID, this.AcctPolicyID, "HS", "StartTransOutNotIn");
			// A blank value or "0" means not enabled. Any other value lets the report open.
			if (string.IsNullOrWhiteSpace(startState) || startState == "0")
			{
				this.View.ShowMessage(ResManager.LoadKDString("当前核算体系+核算组织+会计政策未启用分步式调出未调入功能，请先启用再查看报表！", "003043000022832", SubSystemType.FINCORE, new object[0]));
				return false;
			}
			return true;
		}
	}
}

/*
 * Drives the filter screen of the cross-dimension stock receipt and issue detail report. The book
 * policy's expense-item costing setting decides whether the show-expense checkbox can be used.
 * That checkbox in turn enables the expense-item range and shows or hides the expense columns, and
 * the defaults, tree-node clicks and DisplayExpenChx all go through SetEnable for this. Choosing
 * an end year reloads its periods and picks the current period or the first one. Material lookups
 * are widened according to the report's material filter mode.
 */
using System;
using System.ComponentModel;
using System.Linq;
using Kingdee.BOS;
using Kingdee.BOS.Core.CommonFilter;
using Kingdee.BOS.Core.DynamicForm.PlugIn;
using Kingdee.BOS.Core.DynamicForm.PlugIn.Args;
using Kingdee.BOS.Core.DynamicForm.PlugIn.ControlModel;
using Kingdee.BOS.Core.List;
using Kingdee.BOS.Core.Metadata;
using Kingdee.BOS.Util;
using IxbeNo.FIN.ServiceHelper;
using IxbeNo.FIN.HS.Common.Utils;

namespace IxbeNo.FIN.HS.Business.PlugIn.Filter
{
    [Description("存货收发存明细表（跨维度）过滤插件")]
   public class NoDimensInOutStockDetailFilter : InOutStockRptFilterBase
    {
        protected override void SetDefaultValue()
        {
            base.SetDefaultValue();
            // The combo status is set to "C" each time defaults are applied.
            this.View.Model.SetValue("FCOMBOSTATUS", "C");
            var enddate = Convert.ToString(this.View.Model.GetValue("FEndYear"));
            var endPriod = Convert.ToString(this.View.Model.GetValue("FEndPeriod"));
            // The expense controls are evaluated here only when no end year or period is stored
            // yet. The isCost check below then applies in every case.
            if (string.IsNullOrWhiteSpace(enddate) || string.IsNullOrWhiteSpace(endPriod))
            {
                DisplayExpenChx(AcctPolicyID);
            }
            SetEndYearPeriod();
            var isCost = false;
            // With no policy selected, isCost stays false, so SetEnable disables and unticks the
            // show-expense checkbox.
            if(AcctPolicyID!=0)
                isCost=IxbeNo.FIN.ServiceHelper.CommonServiceHelper.GetIsCalByExpenItem(Context, AcctPolicyID);
            SetEnable(isCost);
        }

        public override void TreeNodeClick(TreeNodeArgs e)
        {
            base.TreeNodeClick(e);
            // After a tree node changes the book, the expense controls are evaluated again for the
            // new policy.
            DisplayExpenChx(AcctPolicyID);
        }

        /// <summary>
        /// 取账簿费用项目成本计算方式
        /// </summary>
        /// <param name="acctPolicyId"></param>
        protected override void DisplayExpenChx(long acctPolicyId)
        { 
            // The expense-item range is disabled first. SetEnable enables it again only when the
            // checkbox holds a value and is ticked.
            this.View.GetControl("FEXPENID").Enabled = false;
            this.View.GetControl("FENDEXPENID").Enabled = false;
            if (acctPolicyId != 0)
            {
                var isCost = IxbeNo.FIN.ServiceHelper.CommonServiceHelper.GetIsCalByExpenItem(Context, acctPolicyId);
                if (isCost)
                {
                    SetEnable(isCost);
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
        
        protected override void SetEndYearPeriod()
        {
            SetYearNPeriod("FEndYear", "FEndPeriod");
        }
        /// <summary>
        /// 值发生改变
        /// </summary>
        /// <param name="e"></param>
        public override void DataChanged(DataChangedEventArgs e)
        {
            base.DataChanged(e);
            switch (e.Field.Key.ToUpperInvariant())
            {
                case "FENDYEAR":                                
                    int currYear = 0, currPeriod = 0;
                    var sEndYear = Convert.ToString(this.View.Model.GetValue("FEndYear"));
                    // An empty or zero end year leaves the period list as it is.
                    if (string.IsNullOrEmpty(sEndYear) || Convert.ToInt32(sEndYear) == 0)
                    {
                        return;
                    }
                    
                    CommonBusinessUtils.GetSystemCurYearPeriod(this.Context, this.AcctSysID, this.AcctOrgID, this.AcctPolicyID, out currYear, out currPeriod);
                    var endperiods = CommonServiceHelper.GetAccountPeriod(this.Context, this.AcctSysID, this.AcctOrgID, this.AcctPolicyID, Convert.ToInt32(sEndYear), true, "HS");
                    BindComboxByKey(endperiods, "FEndPeriod");
                    // The period is reset to 0 first. If the chosen year is the system's current
                    // year, the current period is picked, for example 5. Any other year gets the
                    // first period in that year's list.
                    Model.SetValue("FEndPeriod", 0);
                    if (currYear.ToString() == sEndYear)
                    {
                        Model.SetValue("FEndPeriod", currPeriod);
                    }
                    else
                    {
                        Model.SetValue("FEndPeriod",endperiods.FirstOrDefault());
                    }                    
                    break;
                case "FCHXEXPENSE":
                    // Unticking also clears both expense-item values, so no old range is kept.
                    if (Convert.ToString(this.View.Model.GetValue("FCHXEXPENSE")) == "True")
                    {
                        this.View.GetControl("FEXPENID").Enabled = true;
                        this.View.GetControl("FENDEXPENID").Enabled = true;
                    }
                    else
                    {
                        this.View.GetControl("FEXPENID").Enabled = false;
                        this.View.GetControl("FENDEXPENID").Enabled = false;
                        this.View.Model.SetValue("FEXPENID", "");
                        this.View.Model.SetValue("FENDEXPENID", "");
                    }

                    //显示或隐藏汇总维度字段
                    if (ObjectUtils.IsNullOrEmptyOrWhiteSpace(this.View.Model.GetValue("FCHXEXPENSE")))
                    {
                        return;
                    }
                    var chxExpense = Convert.ToBoolean(this.View.Model.GetValue("FCHXEXPENSE"));
                    ColumnObject columnObject = ((ICommonFilterModelService)this.Model).ColumnObject;
                    var toShowFields = columnObject.ShowFields.Select(t => t.Key).ToList<string>();
                    //取消所有汇总维度显示，再显示数据包中的汇总维度
                    columnObject.AllFieldList.ForEach(t =>
                    {
                        //费用项目及名称做特殊处理
                        if (t.Key == "FEXPENSEID" || t.Key == "FEXPENSENAME")
                        {
                            t.DefaultVisible = chxExpense;
                            t.Visible = chxExpense;
                        }
                        else
                        {
                            t.DefaultVisible = t.Visible = toShowFields.Contains(t.Key);
                        }
                    });
                    FieldShowHide fsh = this.View.GetControl<FieldShowHide>(CommonFilterConst.ControlKey_FieldShowHide);
                    // If the form has no show/hide control, only the column object is updated.
                    if (null != fsh)
                    {
                        fsh.SetShowHideFields(columnObject.GetAllFieldList(true));
                    }
                    break;                                           
            }

        }

        public override void BeforeF7Select(BeforeF7SelectEventArgs e)
        {
            base.BeforeF7Select(e);
            var fieldKey = e.FieldKey.ToUpperInvariant();
            if (fieldKey == "FSTARTMATERIALID")
            {
                // Used-status filtering is switched off for the start material lookup.
                e.IsShowUsed = false;
                // Mode "0" hands the lookup to the multi-organization helper. Modes "1" and "2"
                // turn off organization isolation, and a mode starting with "3" sets the use
                // organization.
                var reportGeneralMode = CommonServiceHelper.GetReportFilterMatieralMode(Context);
                if (reportGeneralMode == "0")
                {
                    CommonBusinessUtils.UseMutiOrg(this.Context, AcctSysID, AcctOrgID, e, fieldKey);
                }
                else if (reportGeneralMode == "1" || reportGeneralMode == "2")
                {
                    ((ListShowParameter)e.DynamicFormShowParameter).IsIsolationOrg = false;
				}
				else if (reportGeneralMode.StartsWith("3"))
				{
					// Substring(2) skips the "3" and one more character. The rest must parse as an
					// Int64, or Convert throws.
					var useOrgId = Convert.ToInt64(reportGeneralMode.Substring(2));
					((ListShowParameter)e.DynamicFormShowParameter).UseOrgId = useOrgId;
				}

			}
		}

		public override void BeforeSetItemValueByNumber(BeforeSetItemValueByNumberArgs e)
		{
			base.BeforeSetItemValueByNumber(e);
			var baseDataFieldKey = e.BaseDataFieldKey.ToUpperInvariant();
			// Typing a number into either material range field also skips the used-status filter,
			// the same as the lookup.
			if (baseDataFieldKey == "FSTARTMATERIALID" || baseDataFieldKey == FEndMaterialID)
			{
				e.IsShowUsed = false;
			}
		}
		/// <summary>
		/// 是否作为费用项目成本计算
		/// </summary>
		/// <param name="isCost">是否成本计算</param>
		private void SetEnable(bool isCost)
        {
            // With an empty checkbox value nothing changes, not even the checkbox's own enabled
            // state.
            if (ObjectUtils.IsNullOrEmptyOrWhiteSpace(this.View.Model.GetValue("FCHXEXPENSE")))
            {
                return;
            }
            var chxExpense = Convert.ToBoolean(this.View.Model.GetValue("FCHXEXPENSE"));
            // 1、“显示费用项目”复选框只有在“作为费用项目成本计算”复选框打钩后才可选中，否则灰显且默认不打钩
            this.View.GetControl("FCHXEXPENSE").Enabled = isCost;
            this.View.GetControl("FEXPENID").Enabled = chxExpense;
            this.View.GetControl("FENDEXPENID").Enabled = chxExpense;
            if (!isCost)
            {
                // Without expense-item costing, the checkbox is unticked.
                this.View.Model.SetValue("FCHXEXPENSE", isCost);
            }                   
        }
	}
}

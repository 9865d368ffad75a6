/*
 * Filter plugins for the inventory receive/issue/stock summary report. The abstract base refuses
 * OK when the end year and period come before the start. The period-based filter adds defaults and
 * ties the expense-item checkbox to whether the policy calculates by expense item. It also keeps
 * the expense filter and the FCHXTotal option mutually exclusive, and enables or clears the stock
 * organization, owner and stock status according to the dimension type. The date-based filter
 * replaces the OK check with a date check that validates both dates against the accounting
 * calendar and the system start period, then writes the matching years and periods back. It also
 * fills the begin and end dates from the start period.
 */
using System;
using System.ComponentModel;
using System.Text;
using Kingdee.BOS.Core.CommonFilter;
using Kingdee.BOS.Core.DependencyRules;
using Kingdee.BOS.Core.DynamicForm;
using Kingdee.BOS.Core.DynamicForm.PlugIn.Args;
using Kingdee.BOS.Core.Metadata;
using Kingdee.BOS.JSON;
using Kingdee.BOS.Orm.DataEntity;
using Kingdee.BOS.Resource;
using Kingdee.BOS.Util;
using IxbeNo.FIN.Core;
using IxbeNo.FIN.ServiceHelper;
using Kg = Kingdee.BOS.Core.DynamicForm.PlugIn.ControlModel;
using IxbeNo.FIN.Business.PlugIn.Filter;


namespace IxbeNo.FIN.HS.Business.PlugIn.Filter
{
    /// <summary>
    /// 存货收发存汇总表/商品明细账过滤界面插件
    /// </summary>
    public abstract class InOutStockRptFilterBase : AbstractHSFilter
    {
        /// <summary>
        /// The base handler runs first, and a cancellation it made is respected before the period
        /// check.
        /// </summary>
        public override void ButtonClick(ButtonClickEventArgs e)
        {
            base.ButtonClick(e);
            if (!e.Cancel && (e.Key.ToUpperInvariant() == "FBTNOK"))
            {
                // The click is cancelled whenever CheckPeriod reports an invalid range.
                e.Cancel = !this.CheckPeriod();
            }
        }   

        /// <summary>
        /// 根据年期范围过滤期间.并且为尚未结账的期间赋值当前期间
        /// </summary>
        public override void RebindYearPeriodComboxAfterTreeNodeClick()
        {
            //绑定开始年期
            base.BindYearPeriodAfterTreeNodeClick(this.AcctSysID, this.AcctOrgID, this.AcctPolicyID, "FYear", "FPeriod");
            //绑定结束年期
            base.BindYearPeriodAfterTreeNodeClick(this.AcctSysID, this.AcctOrgID, this.AcctPolicyID, "FEndYear", "FEndPeriod");
        }

        /// <summary>
        /// 过滤界面开始年期结束年期校验
        /// </summary>
        /// <returns></returns>
        private bool CheckPeriod()
        {
            // Comparison is by year first and then period. Example: start year Y period 12 and end
            // year Y+1 period 1 passes; start Y period 5 and end Y period 3 fails. Empty values
            // convert to 0.
            int startYear = Convert.ToInt32(Model.GetValue("FYear"));
            int startPeriod = Convert.ToInt32(Model.GetValue("FPeriod"));
            int endYear = Convert.ToInt32(Model.GetValue("FEndYear"));
            int endPeriod = Convert.ToInt32(Model.GetValue("FEndPeriod"));
            if (startYear > endYear || (startYear == endYear && startPeriod > endPeriod))
            {
                this.View.ShowMessage(ResManager.LoadKDString("结束年期不能小于开始年期！", "003043000000481", SubSystemType.FIN), MessageBoxType.Advise);
                return false;
            }
            return true;
        }
    }

    /// <summary>
    /// 存货收发存汇总表过滤插件（按会计期间）
    /// </summary>
    public class InOutStockReportFilter : InOutStockRptFilterBase
    {
        protected override void SetDefaultValue()
        {
            base.SetDefaultValue();
            // Base defaults are applied first, then the total type and status fields get fixed
            // starting values.
            this.View.Model.SetValue("FCOMBOTotalType", 0);
            this.View.Model.SetValue("FCOMBOSTATUS", "C");
        }
        #region 重载

        /// <summary>
        /// 是否选择费用项目（保存数据）
        /// </summary>
        /// <param name="acctPolicyId">会计政策Id</param>
        /// <returns>是否选择费用项目</returns>
        protected override void DisplayExpenChx(long acctPolicyId)
        {
            // A zero policy id means no policy, so the expense checkbox is forced off.
            if (acctPolicyId != 0)
            {
                bool isExpCal = CommonServiceHelper.GetIsCalByExpenItem(this.Context, acctPolicyId);
                SetEnable(isExpCal);
            }
            else
            {
                SetEnable(false);
            }
        }

        /// <summary>
        /// 设置结束年期默认值
        /// </summary>
        protected override void SetEndYearPeriod()
        {
            // End year and period are set through the base SetYearNPeriod helper.
            this.SetYearNPeriod("FEndYear", "FEndPeriod");
        }

        

        #endregion



        #region 生命周期

        public override void OnInitialize(InitializeEventArgs e)
        {
            base.OnInitialize(e);

            // CheckFDimType is re-run by the rule container whenever FDimType changes on the
            // header.
            this.View.RuleContainer.AddPluginRule("FBillHead",
                RaiseEventType.DataChanged,
                CheckFDimType, "FDimType");
        }

        public override void DataChanged(DataChangedEventArgs e)
        {
            base.DataChanged(e);
            string key;
            if ((key= e.Field.Key.ToUpperInvariant())!=null)
            {
                if (key== "FCHXEXPENSE")
                {
                    //选择费用项目时，启用费用过滤及不启用期初差额
                    if (!ObjectUtils.IsNullOrEmptyOrWhiteSpace(this.View.Model.GetValue("FCHXEXPENSE")) && Convert.ToBoolean(this.View.Model.GetValue("FCHXEXPENSE")))
                    {
                        // With the expense checkbox ticked, the total option is disabled and the
                        // expense range opens.
                        this.View.GetControl("FCHXTotal").Enabled = false;

                        this.View.GetControl("FEXPENID").Enabled = true;
                        this.View.GetControl("FENDEXPENID").Enabled = true;
                    }
                    else
                    {
                        // With it unticked, the total option is re-enabled and the expense range
                        // is disabled and emptied so no stale range is applied.
                        this.View.GetControl("FCHXTotal").Enabled = true;

                        this.View.GetControl("FEXPENID").Enabled = false;
                        this.View.GetControl("FENDEXPENID").Enabled = false;
                        this.View.Model.SetValue("FEXPENID", "");
                        this.View.Model.SetValue("FENDEXPENID", "");
                    }
                }
                else if (key == "FCHXTOTAL")
                {
                    //取消费用过滤时判断是否控制期初差额
                    if (CommonServiceHelper.GetIsCalByExpenItem(this.Context, this.AcctPolicyID))
                    {
                        // Only applies when the policy calculates by expense item. Ticking the
                        // total option disables and clears the whole expense filter. Unticking
                        // re-enables just the checkbox, and the range stays disabled until the
                        // checkbox itself is changed.
                        if (!ObjectUtils.IsNullOrEmptyOrWhiteSpace(this.View.Model.GetValue("FCHXTOTAL")) && Convert.ToBoolean(this.View.Model.GetValue("FCHXTOTAL")))
                        {
                            this.View.GetControl("FCHXEXPENSE").Enabled = false;
                            this.View.GetControl("FEXPENID").Enabled = false;
                            this.View.GetControl("FENDEXPENID").Enabled = false;
                            this.View.Model.SetValue("FEXPENID", "");
                            this.View.Model.SetValue("FENDEXPENID", "");
                        }
                        else
                        {
                            this.View.GetControl("FCHXEXPENSE").Enabled = true;
                        }
                    }
                }                
            }
        }
        #endregion

        #region 方法
        /// <summary>
        /// Enables the expense checkbox according to the policy, then stops early if the checkbox
        /// has no value.
        /// </summary>
        private void SetEnable(bool isExpCal)
        {
            this.View.GetControl("FCHXEXPENSE").Enabled = isExpCal;
            if (ObjectUtils.IsNullOrEmptyOrWhiteSpace(this.View.Model.GetValue("FCHXEXPENSE")))
            {
                return;
            }
            //当有按费用过滤的选项时，期初差额不启用
            bool isCheckExpense = Convert.ToBoolean(this.View.Model.GetValue("FCHXEXPENSE"));
            if (!isExpCal)
            {
                // A ticked box under a policy without expense calculation is unticked, and the
                // method returns without touching the range or total controls.
                if (isCheckExpense)
                {
                    this.View.Model.SetValue("FCHXEXPENSE", isExpCal);
                    return;
                }
            }
            // Example: a policy with expense calculation and a ticked box enables the range and
            // disables the total option. An unticked box does the reverse.
            this.View.GetControl("FEXPENID").Enabled = isCheckExpense;
            this.View.GetControl("FENDEXPENID").Enabled = isCheckExpense;
            this.View.GetControl("FCHXTOTAL").Enabled = !isCheckExpense;
        }

        /// <summary>
        /// 先进先出法类型控制核算组织和所有者
        /// </summary>
        /// <param name="dyObject"></param>
        void CheckFDimType(DynamicObject dyObject, object dy)
        {
            // Dimension type "0" disables the stock organization, owner and stock status and
            // zeroes them. Any other type re-enables them without restoring earlier values.
            if (Convert.ToString(this.View.Model.GetValue("FDimType")).Equals("0"))
            {
                this.View.GetControl(FSTOCKORGID).Enabled = false;
                this.View.GetControl("FOwnerID").Enabled = false;
                this.View.GetControl("FSTOCKSTATUSID").Enabled = false;
                this.View.Model.SetValue(FSTOCKORGID, 0);
                this.View.Model.SetValue("FOwnerID", 0);
                this.View.Model.SetValue("FSTOCKSTATUSID", 0);
            }
            else
            {
                this.View.GetControl(FSTOCKORGID).Enabled = true;
                this.View.GetControl("FOwnerID").Enabled = true;
                this.View.GetControl("FSTOCKSTATUSID").Enabled = true;
            }
        }
        #endregion
    }

    /// <summary>
    /// 存货收发存汇总表过滤插件（按日期）
    /// </summary>    
    [Description("存货收发存汇总报表过滤插件（按日期）")]
    public class InOutStockByDateReportFilter : InOutStockReportFilter
    {
        /// <summary>
        /// The base handlers are not called, so the year/period check is replaced by CheckDate,
        /// which then derives the years and periods itself.
        /// </summary>
        public override void ButtonClick(ButtonClickEventArgs e)
        {
            if (!e.Cancel && (e.Key.ToUpperInvariant() == "FBTNOK"))
            {
                e.Cancel = !this.CheckDate();
            }
        }

        public override void DataChanged(DataChangedEventArgs e)
        {
            base.DataChanged(e);
            // On a policy change the begin and end dates are reset to the bounds of the currently
            // selected start period.
            if ( e.Field.Key.Equals(FACCTPOLICYID, StringComparison.OrdinalIgnoreCase))
            {                
                // Any unset id means the period lookup cannot be resolved, so the dates are left
                // alone.
                if (AcctSysID == 0 || AcctOrgID == 0 || AcctPolicyID == 0)
                {
                    return;
                }
                int startYear = Model.GetValue<int>(FYEAR);
                int startPeriod = Model.GetValue<int>(FPERIOD);
                // Both year and period must be non-zero; otherwise there is no period to take
                // dates from.
                if (startYear != 0 && startPeriod != 0)
                {
                    Tuple<DateTime?, DateTime?> startPeroidResult = CommonServiceHelper.GetPeriodDateByAcctPolicy(this.Context, AcctPolicyID, startYear, startPeriod);
                    this.View.Model.SetValue("FBEGINDATE", startPeroidResult.Item1);
                    this.View.Model.SetValue("FENDDATE", startPeroidResult.Item2);
                }
            }
        }

        /// <summary>
        /// 设置默认值
        /// </summary>
        protected override void SetDefaultValue()
        {
            //设置默认业务日期
            base.SetDefaultValue();
            // Same derivation as in DataChanged, applied once after the base defaults have filled
            // the ids and start period.
            if (AcctSysID == 0 || AcctOrgID == 0 || AcctPolicyID == 0)
            {
                return;
            }
            int startYear = Model.GetValue<int>(FYEAR);
            int startPeriod = Model.GetValue<int>(FPERIOD);
            if (startYear != 0 && startPeriod != 0)
            {
                Tuple<DateTime?, DateTime?> startPeroidResult = CommonServiceHelper.GetPeriodDateByAcctPolicy(this.Context, AcctPolicyID, startYear, startPeriod);
                this.View.Model.SetValue("FBEGINDATE", startPeroidResult.Item1);
                this.View.Model.SetValue("FENDDATE", startPeroidResult.Item2);
            }
        }

        /// <summary>
        /// 过滤界面日期校验
        /// </summary>
        /// <returns></returns>
        private bool CheckDate()
        {
            // Checks run in order: date order, then calendar coverage, then the system start
            // period. Only when all pass are the year/period fields written.
            DateTime startTime = Convert.ToDateTime(Model.GetValue("FBEGINDATE"));
            DateTime endTime = Convert.ToDateTime(Model.GetValue("FENDDATE"));
            if (startTime > endTime)
            {
                View.ShowMessage(ResManager.LoadKDString("结束日期不能小于开始日期！", "003043000032001", SubSystemType.FIN), MessageBoxType.Advise);
                return false;
            }

            // The policy is read straight from the model at click time.
            long acctPolicyId = this.Model.GetBaseDataID(FACCTPOLICYID);
            
            //获取年期信息
            JSONObject QryJson1 = CommonServiceHelper.GetYearPeriodInfoByPolicy(this.Context, acctPolicyId, startTime);
            JSONObject QryJson2 = CommonServiceHelper.GetYearPeriodInfoByPolicy(this.Context, acctPolicyId, endTime);
            //日期不在会计日历范围内
            if (QryJson1 == null || QryJson2 == null)
            {
                // A null result for either date means that date has no year/period in the policy's
                // calendar.
                View.ShowMessage(ResManager.LoadKDString("开始日期或结束日期不在会计日历范围内！", "003043000032002", SubSystemType.FIN), MessageBoxType.Advise);
                return false;
            }
            int startYear = QryJson1.GetInt("FYear");
            int startPeriod = QryJson1.GetInt("FPeriod");
            //开始日期不能小于存货核算系统启用时间
            JSONObject system = CommonServiceHelper.GetSystemStartYearPeriod(this.Context, AcctSysID, AcctOrgID, acctPolicyId, "HS");
            int sysStartYear = system.GetInt("StartYear");
            int sysStartPeriod = system.GetInt("StartPeriod");
            // Year and period are packed as year*100+period for a single comparison. Example:
            // system start Y/3 gives Y*100+3, and a start date in Y/2 gives Y*100+2, which is
            // smaller, so it is rejected.
            if (sysStartYear * 100 + sysStartPeriod > startYear * 100 + startPeriod)
            {
                View.ShowMessage(ResManager.LoadKDString("开始日期不能小于存货核算启用期间的开始日期！", "003043000023067", SubSystemType.FIN), MessageBoxType.Advise);
                return false;
            }
            //赋年期
            this.View.Model.SetValue("FYear", QryJson1.GetInt("FYear"));
            // The derived start and end years and periods are written back so the period fields
            // agree with the chosen dates.
            this.View.Model.SetValue("FPeriod", QryJson1.GetInt("FPeriod"));
            this.View.Model.SetValue("FEndYear", QryJson2.GetInt("FYear"));
            this.View.Model.SetValue("FEndPeriod", QryJson2.GetInt("FPeriod"));
            // This is the start date of the period containing the begin date, which can be earlier
            // than the begin date itself.
            DateTime periodStartDate = Convert.ToDateTime(QryJson1.GetString("FPeriodStartDate"));
            this.View.Model.SetValue("FPERIODSTARTDATE", periodStartDate);

            return true;
        }
    }  
}

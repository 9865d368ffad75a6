/*
 * Dialog that imports opening cost-calculation data from a chosen source accounting system,
 * organization and policy into the target triple passed by the calling view. AfterCreateNewData
 * stores the target ids and the stock organization and stock, and in single-organization mode
 * presets the system and organization. Lookups for the three fields are filtered against
 * T_HS_INITCALCULATE in cascade: system, then organization, then policy. On OK the choice is
 * validated, a rate between source and target currency is worked out, ExecInnerImport runs, and
 * the count and rate go back to the parent.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Data;
using System.Text;
using Kingdee.BOS;
using Kingdee.BOS.Core.DynamicForm;
using Kingdee.BOS.Core.DynamicForm.PlugIn;
using Kingdee.BOS.Core.DynamicForm.PlugIn.Args;
using Kingdee.BOS.JSON;
using Kingdee.BOS.Orm.DataEntity;
using Kingdee.BOS.Resource;
using IxbeNo.BD.ServiceHelper;
using IxbeNo.FIN.Core;
using IxbeNo.FIN.HS.ServiceHelper;
using IxbeNo.FIN.ServiceHelper;
using IxbeNo.FIN.Core.Util;
using Kingdee.BOS.Orm;
using IxbeNo.FIN.HS.Common.BusinessEntity;
using IxbeNo.FIN.HS.Common.Core;

namespace IxbeNo.FIN.HS.Business.PlugIn
{
    /// <summary>
    /// 期初引入(HSC)
    /// </summary>
    [Description("期初引入(HSC)")]
    public class InitCalculateImport : AbstractDynamicFormPlugIn
    {
        /// <summary>
        /// The keys are all upper case because GetFilter switches on the upper-cased field key, so
        /// these constants serve both as field names and as case labels.
        /// </summary>
        private const string FACCTGSYSTEMID = "FACCTGSYSTEMID";
        private const string FACCTGORGID = "FACCTGORGID";
        private const string FACCTPOLICYID = "FACCTPOLICYID";

        /// <summary>
        /// Target system, organization and policy from the open parameters; the import writes into
        /// this triple and compares it with the user's choice.
        /// </summary>
        private long TargetSystemId;
        private long TargetOrgId;
        private long TargetPolicyId;

        /// <summary>
        /// Stock organization and stock from the open parameters, passed on unchanged to the
        /// import.
        /// </summary>
        private long stockOrgId;
        private long stockId;

        /// <summary>
        /// 核算体系
        /// </summary>
        protected long AcctSysID
        {
            // Read from the model on each access, so GetFilter sees the current selection; 0
            // stands for nothing chosen.
            get
            {
                return BillExtension.GetBaseDataID(this.View.Model, FACCTGSYSTEMID, 0);
            }
        }

        /// <summary>
        /// 核算组织
        /// </summary>
        protected long AcctOrgID
        {
            get
            {
                return BillExtension.GetBaseDataID(this.View.Model, FACCTGORGID, 0);
            }
        }

        /// <summary>
        /// 会计政策
        /// </summary>
        protected long AcctPolicyID
        {
            get
            {
                return BillExtension.GetBaseDataID(this.View.Model, FACCTPOLICYID, 0);
            }
        }

        public override void AfterCreateNewData(EventArgs e)
        {
            base.AfterCreateNewData(e);
            //目标核算体系，核算组织，会计政策
            TargetSystemId = Convert.ToInt64(this.View.OpenParameter.GetCustomParameter("acctSystemId"));
            // A missing parameter is null, which Convert.ToInt64 turns into 0.
            TargetOrgId = Convert.ToInt64(this.View.OpenParameter.GetCustomParameter("acctOrgId"));
            TargetPolicyId = Convert.ToInt64(this.View.OpenParameter.GetCustomParameter("acctPolicyId"));

            //当前选定的库存组织和仓库
            stockOrgId = Convert.ToInt64(this.View.OpenParameter.GetCustomParameter("stockOrgId"));
            stockId = Convert.ToInt64(this.View.OpenParameter.GetCustomParameter("stockId"));

            //单组织不允许修改
            if (!this.Context.IsMultiOrg)
            {
                // The default accounting system and the main organization of the current
                // organization are written to the form, so a single-organization user starts with
                // both filled.
                long dActSysId = CommonServiceHelper.GetDefaultAccountSystemID(this.Context);
                long dActOrgId = CommonServiceHelper.GetMainOrgIDBySubOrgID(this.Context, this.Context.CurrentOrganizationInfo.ID);
                this.View.Model.SetValue(FACCTGSYSTEMID, dActSysId);
                this.View.Model.SetValue(FACCTGORGID, dActOrgId);
            }
        }

        public override void AfterBindData(EventArgs e)
        {
            base.AfterBindData(e);
            // Runs after binding, so values preset in AfterCreateNewData are already on the form
            // when the system and organization keys are passed to FINStdLockField.
            FinUtil.FINStdLockField(this.View, FACCTGSYSTEMID, FACCTGORGID);
        }

        #region 根据核算体系维护的期初表进行过滤
        public override void BeforeF7Select(BeforeF7SelectEventArgs e)
        {
            base.BeforeF7Select(e);
            string filterStr = this.GetFilter(e.FieldKey.ToUpperInvariant());
            // An empty filter cancels the lookup; this covers both a missing earlier selection and
            // any field key that the switch in GetFilter does not handle.
            if (!String.IsNullOrEmpty(filterStr))
            {
                e.ListFilterParameter.Filter = filterStr;
            }
            else
            {
                e.Cancel = true;
            }

        }
        public override void BeforeSetItemValueByNumber(BeforeSetItemValueByNumberArgs e)
        {
            base.BeforeSetItemValueByNumber(e);
            string strFilter = this.GetFilter(e.BaseDataFieldKey.ToUpperInvariant());
            // Unlike the lookup, an empty filter here leaves the typed-number search unfiltered
            // rather than cancelling it.
            if (!String.IsNullOrEmpty(strFilter))
            {
                e.Filter = strFilter;
            }

        }
        #endregion

        private string GetFilter(string upperKey)
        {
            StringBuilder builder = new StringBuilder();
            // Each case appends an EXISTS clause against T_HS_INITCALCULATE; for example, with
            // system 5 chosen, the organization filter keeps only organizations having rows where
            // FACCTGSYSTEMID = 5.
            switch (upperKey)
            {
                case FACCTGSYSTEMID:
                    builder.AppendFormat(" exists ( select 1 from {0} a where FACCTSYSTEMID=a.FACCTGSYSTEMID ) ", "T_HS_INITCALCULATE");
                    break;
                case FACCTGORGID:
                    // The break inside the if leaves the builder empty, so the caller gets an
                    // empty string after the prompt is shown.
                    if (AcctSysID == 0)
                    {
                        this.View.ShowMessage(ResManager.LoadKDString("请先选择核算体系", "003043000000538", SubSystemType.FIN));
                        break;
                    }
                    builder.AppendFormat(" exists ( select 1 from {0} a where FOrgID=a.FACCTGORGID and a.FACCTGSYSTEMID = {1} ) ", "T_HS_INITCALCULATE", AcctSysID);
                    break;
                case FACCTPOLICYID:
                    if (AcctSysID == 0)
                    {
                        this.View.ShowMessage(ResManager.LoadKDString("请先选择核算体系", "003043000000538", SubSystemType.FIN));
                        break;
                    }
                    // The policy needs both earlier choices; since each failed check breaks out,
                    // at most one prompt appears per call.
                    if (AcctOrgID == 0)
                    {
                        this.View.ShowMessage(ResManager.LoadKDString("请先选择核算组织", "003043000000541", SubSystemType.FIN));
                        break;
                    }
                    builder.AppendFormat(" exists ( select 1 from {0} a where FACCTPOLICYID=a.FACCTPOLICYID and a.FACCTGSYSTEMID = {1} and a.FACCTGORGID = {2} ) ", "T_HS_INITCALCULATE", AcctSysID, AcctOrgID);
                    break;
            }
            return builder.ToString();
        }

        public override void ButtonClick(ButtonClickEventArgs e)
        {
            if (e.Key.ToUpperInvariant() == "FCMDOK")
            {
                Decimal rateValue = 0;
                // An empty field makes GetValue return null, so each one is checked before use.
                DynamicObject dHSActSysID = (DynamicObject)this.View.Model.GetValue(FACCTGSYSTEMID);
                DynamicObject dHSActOrgID = (DynamicObject)this.View.Model.GetValue(FACCTGORGID);
                DynamicObject dHSActPolicyID = (DynamicObject)this.View.Model.GetValue(FACCTPOLICYID);
                if (dHSActSysID == null)
                {
                    this.View.ShowMessage(ResManager.LoadKDString("请先选择核算体系", "003043000000538", SubSystemType.FIN));
                    return;
                }
                if (dHSActOrgID == null)
                {
                    this.View.ShowMessage(ResManager.LoadKDString("请先选择核算组织", "003043000000541", SubSystemType.FIN));
                    return;
                }
                if (dHSActPolicyID == null)
                {
                    this.View.ShowMessage(ResManager.LoadKDString("请先选择会计政策", "003043000000475", SubSystemType.FIN));
                    return;
                }
                long actSysID = Convert.ToInt64(dHSActSysID["Id"]);
                long actOrgID = Convert.ToInt64(dHSActOrgID["Id"]);
                long actPolicyID = Convert.ToInt64(dHSActPolicyID["Id"]);

                // The import is refused only when all three choices equal the target; a source
                // that differs in any one id is allowed.
                if (actSysID == TargetSystemId && actOrgID == TargetOrgId && actPolicyID == TargetPolicyId)
                {
                    this.View.ShowMessage(ResManager.LoadKDString("选择的核算体系，核算组织，会计政策包含了" +
                        "目标核算体系，核算组织，会计政策，不能引入！请重新选择！", "003043000007537", SubSystemType.FIN));
                    return;
                }
                //存储引入参数
                Dictionary<string, Object> paras = new Dictionary<string, Object>();
                // These keys are what ExecInnerImport receives; RateValue is added later, once the
                // rate is known.
                paras.Add("HSSystemId", actSysID);
                paras.Add("HSOrgId", actOrgID);
                paras.Add("HSPolicyId", actPolicyID);

                //目标核算体系，核算组织，会计政策
                paras.Add("TargetSystemId", TargetSystemId);
                paras.Add("TargetOrgId", TargetOrgId);
                paras.Add("TargetPolicyId", TargetPolicyId);
                //当前选定的库存组织和仓库
                paras.Add("StockOrgId", stockOrgId);
                paras.Add("StockId", stockId);

                //校验所选体系和组织是否启用
                string sysNumber = dHSActSysID["Number"].ToString();
                string orgNumber = dHSActOrgID["Number"].ToString();
                string policyNumber = dHSActPolicyID["Number"].ToString();
                string message = "";
                // CheckSystemEnabled reports through its out message, which is shown as it is on
                // failure.
                if (!CommonBusinessUtils.CheckSystemEnabled(this.Context, actSysID, actOrgID, actPolicyID, sysNumber, orgNumber,policyNumber,out message))
                {
                    this.View.ShowMessage(message);
                    return;
                }

                #region 计算汇率
                //转换汇率
                long cyForID = CommonServiceHelper.GetCurrencyIDByAcctPolicy(this.Context, actPolicyID);
                JSONObject policy = CommonServiceHelper.GetRateTypeAndCurrByPolicy(Context, TargetPolicyId);
                long rateTypeID = policy.GetLong("FRateType");
                long cyTypeID = policy.GetLong("FCyForID");
                // Different currencies need a rate dated the day before the source system's
                // current period starts; a period starting on the first of a month uses the rate
                // of the previous month's last day.
                if (cyTypeID != cyForID)
                {
                    Dictionary<string, Object> curDate = CommonServiceHelper.GetSystemCurYearPeriod(this.Context, actSysID, actOrgID, actPolicyID, "HS");
                    Int32 yearNum = Convert.ToInt32(curDate["CurYear"]);
                    Int32 periodNum = Convert.ToInt32(curDate["CurPeriod"]);
                    JSONObject perod = CommonServiceHelper.GetPeriodDate(this.Context, actPolicyID, yearNum, periodNum);
                    rateValue = CommonServiceHelper.GetExchangeBusRate(this.Context, cyForID, cyTypeID, rateTypeID, Convert.ToDateTime(perod["startDate"]).AddDays(-1));
                    // A rate of 0 is treated as not found; the error shows the value and the
                    // import stops before anything is written.
                    if (rateValue == 0)
                    {
                        this.View.ShowErrMessage(string.Format(ResManager.LoadKDString("原币与目标币不同时，转换汇率不能为{0},请检查是否存在该汇率记录或生效日期！", "003043000014848",
                                                  SubSystemType.FIN, new object[0]), rateValue));
                        return;
                    }
                }
                else
                {
                    // The same currency on both sides converts one to one.
                    rateValue = 1;
                }
                paras.Add("RateValue", rateValue);
                #endregion
                //执行引入
                int num = IxbeNo.FIN.HS.ServiceHelper.InitCalculateServiceHelper.ExecInnerImport(this.Context, paras);
                // The parent receives the count returned by ExecInnerImport under RetNum, together
                // with the rate that was applied.
                Dictionary<string, Object> reDic = new Dictionary<string, object>();
                reDic.Add("RetNum", num);
                reDic.Add("RateValue", rateValue);
                //返回值：数量
                this.View.ReturnToParentWindow(reDic);
                // Close comes after ReturnToParentWindow, so the results are handed over before
                // the dialog is closed.
                this.View.Close();
            }
            else if (e.Key.ToUpperInvariant() == "FCMDCANCLE")
            {
                //取消界面
                this.View.Close();
            }
        }
    }
}

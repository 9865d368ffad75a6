/*
 * When a parameter form is opened from a parent view, these plug-ins load the accounting
 * parameters saved for a schedule and copy them onto the form. GetProperties queries
 * FIN_SCHEDULEINFO by schedule id, decodes the Base64 FPROPERTIES value of the first matching row
 * into a dictionary, and takes its AcctgParameters list. SetParamsToView writes the option fields
 * from the first entry only, and fills the organisation and policy fields with the ids from every
 * entry. CostCalParamEdit adds the cost-calculation fields when that first entry is a
 * CostCalParameters.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using Kingdee.BOS;
using Kingdee.BOS.Core.DynamicForm.PlugIn;
using Kingdee.BOS.Core.Metadata;
using Kingdee.BOS.Core.SqlBuilder;
using Kingdee.BOS.Orm.DataEntity;
using Kingdee.BOS.ServiceHelper;
using Kingdee.BOS.Util;
using IxbeNo.BD.ServiceHelper;
using IxbeNo.FIN.Core;
using IxbeNo.FIN.Core.Parameters;
using IxbeNo.FIN.ServiceHelper;

namespace IxbeNo.FIN.HS.Business.PlugIn.ScheduledAcctg
{
    /// <summary>
    /// 获取创建时计划核算参数 类
    /// </summary>
    [Description("获取创建时的出库成本核算参数")]
    public class OutStockParamEdit : AbstractDynamicFormPlugIn
    {
        public override void AfterCreateNewData(EventArgs e)
        {
            base.AfterCreateNewData(e);

            // Without open parameters or a parent view, the new form keeps its default values.
            if (this.View.OpenParameter == null || this.View.ParentFormView == null)
            {
                return;
            }

            // The schedule id arrives as a custom open parameter and is passed on as a string.
            var fScheduleId = this.View.OpenParameter.GetCustomParameter("FSCHEDULEID").ToString();

            var costProperties = this.GetProperties(fScheduleId);
            this.SetParamsToView(costProperties);
        }

        /// <summary>
        /// 把参数设置到视图中
        /// </summary>
        protected virtual void SetParamsToView(List<OutStockAcctgParameters> acctgParameters)
        {
            // An empty list leaves every field unchanged.
            if (ListUtils.IsEmpty(acctgParameters))
            {
                return;
            }

            // Options are taken from the first entry alone; the other entries contribute only
            // their organisation and policy ids below.
            var acctgParameter = acctgParameters.First();

            this.View.Model.SetValue("FWriteCostCalTable", acctgParameter.WriteCostCalTable);
            this.View.Model.SetValue("FNoUpdateAcctgBillCost", acctgParameter.NoUpdateAcctgBillCost);
            this.View.Model.SetValue("FUPDATETOBALANCE", acctgParameter.VoucherIsUpdateBalance);
            this.View.Model.SetValue("FZeroCostAutoGetPrice", acctgParameter.IsZeroCostAutoGetPrice);
            this.View.Model.SetValue("FOrgAcct", acctgParameter.IsOrgAcct);
            this.View.Model.SetValue("FInstockCalBox", acctgParameter.IsAcctgInStock);
            this.View.Model.SetValue("FChkAdjustEndAmount", acctgParameter.IsAutoAdjustBalance);
            this.View.Model.SetValue("FReGetAcctgBill", acctgParameter.ReGetAcctgBill);
            // This checkbox is ticked only when CalServiceType equals IS_TO_CAL_SERVICE1.
            this.View.Model.SetValue("FIsCalService", acctgParameter.CalServiceType == CalServiceType.IS_TO_CAL_SERVICE1);
            this.View.Model.SetValue("FMaterialsCalQty", acctgParameter.MaterialsCalQty);
            this.View.Model.SetValue("FAdjRange", acctgParameter.AutoAdjustBalAmoutRange);
            this.View.Model.SetValue("FWriteErrLog", acctgParameter.WriteErrLog);
            this.View.Model.SetValue("FWriteExpCalDetail", acctgParameter.WriteExpCalDetail);
            this.View.Model.SetValue("FWriteOnlyErr", acctgParameter.WriteOnlyErr);
            this.View.Model.SetValue("FMinusPriceUseEstimate", acctgParameter.UseEstimatePriceWhenAveragePriceIsMinus);
            // The enum is stored in the field as its integer value.
            this.View.Model.SetValue("FMINUSCOSTDEAL", (int)acctgParameter.MinusPriceDealType);
            this.View.Model.SetValue("FUsePreOtherCalWeight", acctgParameter.UsePreOtherCalWeight);
            this.View.Model.SetValue("FOtherAcctg", acctgParameter.IntoOtherAcctg);
            this.View.Model.SetValue("FCHKAMOUNTOUTRANGE", acctgParameter.CheckBillAmountOutOfRange);
            this.View.Model.SetValue("FUseOneCentCost", acctgParameter.UseOneCentCostEstimateBill);
            this.View.Model.SetValue("FEstimateType", acctgParameter.SelectEstimateType);
            this.View.Model.SetValue("FPriorityCal", acctgParameter.PriorityCal);
            this.View.Model.SetValue("FNeedCycleCalCount", acctgParameter.NeedCycleCalCount);

            // Distinct collapses repeats: entries for organisations 1, 1 and 2 give the list [1,
            // 2].
            var acctgOrgList = acctgParameters.Select(i => i.AcctgOrg.Id).Distinct().ToList();
            var acctPolicyList = acctgParameters.Select(i => i.AcctPolicy.Id).Distinct().ToList();

            this.View.Model.SetValue("FACCTGORGID", acctgOrgList);
            this.View.Model.SetValue("FACCTPOLICYID", acctPolicyList);
        }

        /// <summary>
        /// 获取核算方案的配置信息
        /// </summary>
        /// <param name="fScheduleId"></param>
        /// <returns></returns>
        private List<OutStockAcctgParameters> GetProperties(string fScheduleId)
        {
            //获取属性相关的信息
            var builderParams = new QueryBuilderParemeter
            {
                FormId = "FIN_SCHEDULEINFO",
                SelectItems = SelectorItemInfo.CreateItems("FPROPERTIES"),
                FilterClauseWihtKey = " FSCHEDULEID = @FSCHEDULEID "
            };
            // The schedule id is bound as a SQL parameter rather than joined into the filter text.
            var sqlParams = new List<SqlParam> { new SqlParam("@FSCHEDULEID", KDDbType.String, fScheduleId) };

            var properties = QueryServiceHelper.GetDynamicObjectCollection(this.Context, builderParams, sqlParams);
            // Each early exit returns an empty list rather than null, and the callers test for
            // that with ListUtils.IsEmpty.
            if (ListUtils.IsEmpty(properties))
            {
                return new List<OutStockAcctgParameters>();
            }

            //解析计划的配置信息
            var scheduleParam =
                SerializatonUtil.DeserializeFromBase64<Dictionary<string, object>>(properties[0]["FPROPERTIES"].ToString());
            if (ListUtils.IsEmpty(scheduleParam))
            {
                return new List<OutStockAcctgParameters>();
            }

            // The "as" cast yields null instead of throwing when the stored value is of another
            // type.
            var acctgParameters = scheduleParam["AcctgParameters"] as List<OutStockAcctgParameters>;
            if (ListUtils.IsEmpty(acctgParameters))
            {
                return new List<OutStockAcctgParameters>();
            }

            return acctgParameters;
        }


    }

    /// <summary>
    /// 成本计算 类
    /// </summary>
    [Description("获取创建时的成本计算参数")]
    public class CostCalParamEdit : OutStockParamEdit
    {
        /// <summary>
        /// The base fields are set first; the extra fields follow only when the first entry is a
        /// CostCalParameters.
        /// </summary>
        protected override void SetParamsToView(List<OutStockAcctgParameters> acctgParameters)
        {
            base.SetParamsToView(acctgParameters);
            if (ListUtils.IsEmpty(acctgParameters))
            {
                return;
            }

            // A plain OutStockAcctgParameters entry casts to null here, so only the fields written
            // by the base method are filled.
            var acctgParameter = acctgParameters.First() as CostCalParameters;
            if (acctgParameter == null)
            {
                return;
            }

            this.View.Model.SetValue("FCostCalNoUpdateWeight", acctgParameter.CostCalNoUpdateWeight);
            this.View.Model.SetValue("FProductRestore", acctgParameter.NeedRestoreProductCost);
            this.View.Model.SetValue("FExpAllocationQty", acctgParameter.ExpAllocationQty);
            this.View.Model.SetValue("FUseOneCentCost", acctgParameter.UseOneCentCostEstimateBill);
            this.View.Model.SetValue("FExpenseImport", acctgParameter.ExpenseImport);
            this.View.Model.SetValue("FLegalityCheck", acctgParameter.LegalityCheck);
            this.View.Model.SetValue("FExpenseAllocation", acctgParameter.ExpenseAllocation);
            this.View.Model.SetValue("FCostCal", acctgParameter.CostCal);
        }
    }
}

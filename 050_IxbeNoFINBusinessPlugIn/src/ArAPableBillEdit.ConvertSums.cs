/*
 * Derives header and plan values on a bill form by reading and writing through the view's model.
 * One path sets FACCNTTIMEJUDGETIME, either from the payment condition or from the bill date
 * raised to a start date held as a per-settlement-organization parameter. After conversion, detail
 * amounts are totalled into header fields, and the header FALLAMOUNTFOR is pushed into the
 * FEntityPlan rows. A plan-row edit gives the remainder of the total amount and the remainder of
 * 100 percent to the edited row.
 */
using System;
using System.Linq;
using System.Data;
using Kingdee.BOS;
using Kingdee.BOS.Core.Enums;
using Kingdee.BOS.Core.Bill;
using Kingdee.BOS.Core.DynamicForm;
using Kingdee.BOS.Core.List;
using Kingdee.BOS.Core;
using Kingdee.BOS.Orm;
using Kingdee.BOS.Orm.DataEntity;
using Kingdee.BOS.ServiceHelper;
using Kingdee.BOS.Core.Bill.PlugIn;
using Kingdee.BOS.Core.Bill.PlugIn.Args;
using Kingdee.BOS.Core.DynamicForm.PlugIn.Args;
using IxbeNo.FIN.ServiceHelper;
using Kingdee.BOS.Core.CommonFilter;
using IxbeNo.BD.ServiceHelper;
using Kingdee.BOS.Core.Metadata;
using Kingdee.BOS.Core.Metadata.EntityElement;
using Kingdee.BOS.Core.Metadata.FieldElement;
using Kingdee.BOS.Contracts;
using Kingdee.BOS.Util;
using IxbeNo.FIN.Core;
using Kingdee.BOS.Core.DynamicForm.PlugIn;

namespace IxbeNo.FIN.Business.PlugIn
{
    public partial class ArAPableBillEdit : AbstractBillPlugIn
    {
        /// <summary>
        /// A non-MinValue date from the payment condition wins. Otherwise the result is the later
        /// of FDATE and the start date. For example, a bill date before the start date is replaced
        /// by the start date.
        /// </summary>
        private void SetAccntTimeJudgeTime()
        {
            // 按收付条件判断监控日
            DateTime dateByPayConditon = this.GetDateByPayCondition(((IDynamicFormModel)base.View.Model).GetBaseDataID(FPayConditon, 0));
            if (dateByPayConditon != DateTime.MinValue)
            {
                ((IDynamicFormModel)base.View.Model).SetValue("FACCNTTIMEJUDGETIME", dateByPayConditon);
            }
            else
            {
                // An empty FDATE converts to DateTime.MinValue, which then ends up stored unless a
                // parsable start date is found.
                DateTime dateTime = Convert.ToDateTime(((IDynamicFormModel)base.View.Model).GetValue(ArAPableBillEdit.FDATE));
                DateTime startDateValue = this.GetStartDateValue(dateTime);
                ((IDynamicFormModel)base.View.Model).SetValue("FACCNTTIMEJUDGETIME", (dateTime < startDateValue) ? startDateValue : dateTime);
            }
        }

        /// <summary>
        /// Returns dtDefaultValue whenever the parameter is missing or does not parse, so the
        /// caller's comparison leaves the bill date unchanged.
        /// </summary>
        private DateTime GetStartDateValue(DateTime dtDefaultValue)
        {
            string paramterByCtgOrgAcct;
            DateTime dateTime;
            // Forms whose id starts with "CN" read CNStartDate under the "CN" category. All other
            // forms read ARStartDate under "AR" when the id starts with "AR_", and APStartDate
            // under "AP" otherwise.
            if (this.SFORMID.StartsWith("CN"))
            {
                paramterByCtgOrgAcct = CommonServiceHelper.GetParamterByCtgOrgAcct(base.Context, "CN", 0L, ((IDynamicFormModel)base.View.Model).GetBaseDataID("FSettleOrgID", 0), "CNStartDate");
                if (DateTime.TryParse(paramterByCtgOrgAcct, out dateTime))
                {
                    return dateTime;
                }
                return dtDefaultValue;
            }
            string fieldName = this.SFORMID.StartsWith("AR_") ? "ARStartDate" : "APStartDate";
            paramterByCtgOrgAcct = CommonServiceHelper.GetParamterByCtgOrgAcct(base.Context, this.SFORMID.StartsWith("AR_") ? "AR" : "AP", 0L, ((IDynamicFormModel)base.View.Model).GetBaseDataID("FSettleOrgID", 0), fieldName);
            if (DateTime.TryParse(paramterByCtgOrgAcct, out dateTime))
            {
                return dateTime;
            }
            return dtDefaultValue;
        }

        /// <summary>
        /// The three foreign-amount header fields are always summed from their detail fields. The
        /// FNoTaxAmount, FTaxAmount and FALLAMOUNT header fields are recomputed only when the view
        /// was created by drawing.
        /// </summary>
        private void SumaryAmountWhenConvert()
        {
            Field field = base.View.BusinessInfo.GetField(ArAPableBillEdit.FALLAMOUNTFOR_D);
            ((IDynamicFormModel)base.View.Model).SummaryDataAndFill(field, "FALLAMOUNTFOR");
            field = base.View.BusinessInfo.GetField(ArAPableBillEdit.FTAXAMOUNTFOR_D);
            ((IDynamicFormModel)base.View.Model).SummaryDataAndFill(field, "FTaxAmountFor");
            field = base.View.BusinessInfo.GetField(ArAPableBillEdit.FNOTAXAMOUNTFOR_D);
            ((IDynamicFormModel)base.View.Model).SummaryDataAndFill(field, "FNoTaxAmountFor");
            if (base.View.OpenParameter.CreateFrom == CreateFrom.Draw)
            {
                Entity entity = base.View.BusinessInfo.GetEntity("FEntityDetail");
                DynamicObjectCollection entityDataObject = ((IDynamicFormModel)base.View.Model).GetEntityDataObject(entity);
                decimal num = 0m;
                decimal taxAmount = 0m;
                // Convert.ToDecimal turns null cells into 0, and an empty collection sums to 0.
                // For example, rows with no-tax 100 and 50 and tax 13 and 6.5 give 150 and 19.5.
                num = entityDataObject.Sum((DynamicObject p) => Convert.ToDecimal(p["NOTAXAMOUNT"]));
                taxAmount = entityDataObject.Sum((DynamicObject p) => Convert.ToDecimal(p[ArAPableBillEdit.FTAXAMOUNT_D]));
                ((IDynamicFormModel)base.View.Model).SetValue("FNoTaxAmount", num);
                ((IDynamicFormModel)base.View.Model).SetValue("FTaxAmount", taxAmount);
                // FALLAMOUNT is built from the values read back from the model rather than from
                // num and taxAmount. With the numbers above it becomes 169.5.
                object value = ((IDynamicFormModel)base.View.Model).GetValue("FTaxAmount");
                object noTaxAmountValue = ((IDynamicFormModel)base.View.Model).GetValue("FNoTaxAmount");
                ((IDynamicFormModel)base.View.Model).SetValue("FALLAMOUNT", Convert.ToDecimal(value) + Convert.ToDecimal(noTaxAmountValue));
            }
        }

        /// <summary>
        /// Uses the current header FALLAMOUNTFOR, so it must run after that total has been filled.
        /// </summary>
        private void BringAllAmoutWhenConvert()
        {
            object value = ((IDynamicFormModel)base.View.Model).GetValue(ArAPableBillEdit.FALLAMOUNTFOR);
            this.BringAllAmountToHeadPlan(value, "FEntityPlan", ArAPableBillEdit.FPAYRATE);
        }

        /// <summary>
        /// Gives the edited plan row whatever amount and rate the other rows leave over. Take a
        /// total of 1000 with row amounts 300, 200 and 500, where d equals the sum of all rows and
        /// the current row is 500. Then rowAmountFor is 1000 - 1000 + 500 = 500. Rates of 30, 20
        /// and 40 give 100 - 90 + 40 = 50.
        /// </summary>
        private void AutoCalculteRateAndAmountForHead(int curRowIndex)
        {
            decimal num = Convert.ToDecimal(((IDynamicFormModel)base.View.Model).GetValue(ArAPableBillEdit.FALLAMOUNTFOR));
            decimal rowAmountFor = 0m;
            decimal rowPayRate = 0m;
            decimal d = this.SumPayAmountForPlan("FEntityPlan", ArAPableBillEdit.FPAYAMOUNTFOR, true);
            decimal curPayAmountFor = Convert.ToDecimal(((IDynamicFormModel)base.View.Model).GetValue(ArAPableBillEdit.FPAYAMOUNTFOR, curRowIndex));
            rowAmountFor = num - d + curPayAmountFor;
            int entryRowCount = ((IDynamicFormModel)base.View.Model).GetEntryRowCount("FEntityPlan");
            for (int i = 0; i < entryRowCount; i++)
            {
                rowPayRate += Convert.ToDecimal(((IDynamicFormModel)base.View.Model).GetValue(ArAPableBillEdit.FPAYRATE, i));
            }
            // The rate is 100 minus the sum of all rows, with the current row's own rate added
            // back as the amount is. The result is capped at 100 but
            // may go negative when rows exceed 100.
            rowPayRate = 100m - rowPayRate + Convert.ToDecimal(((IDynamicFormModel)base.View.Model).GetValue(ArAPableBillEdit.FPAYRATE, curRowIndex));
            rowPayRate = ((rowPayRate > 100m) ? 100m : rowPayRate);
            ((IDynamicFormModel)base.View.Model).BeginIniti();
            ((IDynamicFormModel)base.View.Model).SetValue(ArAPableBillEdit.FPAYAMOUNTFOR, rowAmountFor, curRowIndex);
            ((IDynamicFormModel)base.View.Model).SetValue(ArAPableBillEdit.FPAYRATE, rowPayRate, curRowIndex);
            ((IDynamicFormView)base.View).UpdateView(ArAPableBillEdit.FPAYRATE, curRowIndex);
            // Runs before EndIniti, so its head-plan update happens in the same
            // BeginIniti/EndIniti block as the two SetValue calls above.
            this.UpdateFieldValueForHeadPlan(curRowIndex, rowAmountFor, true);
            ((IDynamicFormModel)base.View.Model).EndIniti();
        }
    }
}

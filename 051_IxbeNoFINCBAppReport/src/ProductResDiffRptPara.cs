/*
 * Chooses which set of five table or view names a report reads for its main period range and for
 * its difference period range. The constructor first gets the current accounting period of the
 * matching calculation dimension. Each range's start and end are then encoded as year*100+period
 * and compared with that value, and the outcome picks the plain T_ names, the _H-suffixed T_ names
 * or the V_ names.
 */
using System.Collections.Generic;
using System.Linq;
using Kingdee.BOS;
using IxbeNo.FIN.CB.Common.BusinessEntity.FilterCondition;
using IxbeNo.FIN.Core;
using IxbeNo.FIN.Core.Object;
using IxbeNo.FIN.App.Core;

namespace IxbeNo.FIN.CB.App.Report
{
    public class ProductResDiffRptPara
    {
        /// <summary>
        /// The five S_ properties are the names chosen for the main range from Year/Period to
        /// EndYear/EndPeriod; the constructor always assigns all five.
        /// </summary>
        public string S_CB_PROORDERINFO
        {
            get;
            set;
        }

        public string S_CB_CostMatterial
        {
            get;
            set;
        }

        public string S_CB_CostMatterialDetail
        {
            get;
            set;
        }

        public string S_CB_CostCalExpense
        {
            get;
            set;
        }

        public string S_CB_CostCalExpenseDetail
        {
            get;
            set;
        }

        /// <summary>
        /// The Diff_ counterparts are chosen the same way, but from the DiffYear/DiffPeriod to
        /// DiffEndYear/DiffEndPeriod range.
        /// </summary>
        public string Diff_CB_PROORDERINFO
        {
            get;
            set;
        }

        public string Diff_CB_CostMatterial
        {
            get;
            set;
        }

        public string Diff_CB_CostMatterialDetail
        {
            get;
            set;
        }

        public string Diff_CB_CostCalExpense
        {
            get;
            set;
        }

        public string Diff_CB_CostCalExpenseDetail
        {
            get;
            set;
        }
        public ProductResDiffRptPara(Context ctx, ProReStoreCostDiffFilterCon filterCondition)
        {
            // The current period is looked up once and shared by both the main and the difference
            // choice.
            int currentAccountPeriod = this.GetCurrentAccountPeriod(ctx, filterCondition);
            // A range starting at or after the current period uses the plain T_ names; e.g.
            // current 103 (year 1, period 3) and start 103 gives 103 >= 103.
            if (filterCondition.Year * 100 + filterCondition.Period >= currentAccountPeriod)
            {
                this.S_CB_PROORDERINFO = "T_CB_PROORDERINFO";
                this.S_CB_CostMatterial = "T_CB_CostMatterial";
                this.S_CB_CostMatterialDetail = "T_CB_CostMatterialDetail";
                this.S_CB_CostCalExpense = "T_CB_CostCalExpense";
                this.S_CB_CostCalExpenseDetail = "T_CB_CostCalExpenseDetail";
            }
            else if (filterCondition.EndYear * 100 + filterCondition.EndPeriod < currentAccountPeriod)
            {
                // This branch is reached only when the start is before the current period; if the
                // end is also before it, the _H names are used.
                this.S_CB_PROORDERINFO = "T_CB_PROORDERINFO_H";
                this.S_CB_CostMatterial = "T_CB_CostMatterial_H";
                this.S_CB_CostMatterialDetail = "T_CB_CostMatterialDetail_H";
                this.S_CB_CostCalExpense = "T_CB_CostCalExpense_H";
                this.S_CB_CostCalExpenseDetail = "T_CB_CostCalExpenseDetail_H";
            }
            else
            {
                // A range that starts before the current period and ends at or after it uses the
                // V_ names; e.g. start 101 and end 105 against current 103.
                this.S_CB_PROORDERINFO = "V_CB_PROORDERINFO";
                this.S_CB_CostMatterial = "V_CB_CostMatterial";
                this.S_CB_CostMatterialDetail = "V_CB_CostMatterialDetail";
                this.S_CB_CostCalExpense = "V_CB_CostCalExpense";
                this.S_CB_CostCalExpenseDetail = "V_CB_CostCalExpenseDetail";
            }
            // Same three-way rule for the difference range, written with early returns instead of
            // else branches.
            if (filterCondition.DiffYear * 100 + filterCondition.DiffPeriod >= currentAccountPeriod)
            {
                this.Diff_CB_PROORDERINFO = "T_CB_PROORDERINFO";
                this.Diff_CB_CostMatterial = "T_CB_CostMatterial";
                this.Diff_CB_CostMatterialDetail = "T_CB_CostMatterialDetail";
                this.Diff_CB_CostCalExpense = "T_CB_CostCalExpense";
                this.Diff_CB_CostCalExpenseDetail = "T_CB_CostCalExpenseDetail";
                return;
            }
            if (filterCondition.DiffEndYear * 100 + filterCondition.DiffEndPeriod < currentAccountPeriod)
            {
                this.Diff_CB_PROORDERINFO = "T_CB_PROORDERINFO_H";
                this.Diff_CB_CostMatterial = "T_CB_CostMatterial_H";
                this.Diff_CB_CostMatterialDetail = "T_CB_CostMatterialDetail_H";
                this.Diff_CB_CostCalExpense = "T_CB_CostCalExpense_H";
                this.Diff_CB_CostCalExpenseDetail = "T_CB_CostCalExpenseDetail_H";
                return;
            }
            this.Diff_CB_PROORDERINFO = "V_CB_PROORDERINFO";
            this.Diff_CB_CostMatterial = "V_CB_CostMatterial";
            this.Diff_CB_CostMatterialDetail = "V_CB_CostMatterialDetail";
            this.Diff_CB_CostCalExpense = "V_CB_CostCalExpense";
            this.Diff_CB_CostCalExpenseDetail = "V_CB_CostCalExpenseDetail";
        }
        private int GetCurrentAccountPeriod(Context ctx, ProReStoreCostDiffFilterCon filterCondition)
        {
            // All dimensions for "HS" are loaded and then filtered in memory on system,
            // organisation and policy; FirstOrDefault keeps the first match.
            List<CalDimension> allMatchCalDimesion = CommonFunction.GetAllMatchCalDimesion(ctx, "HS", string.Empty, null);
            CalDimension calDimension = allMatchCalDimesion.Where((CalDimension o) => o.AcctSystemId == filterCondition.AcntSystemId && o.AcctOrgId == filterCondition.AcntOrgId && o.AcctPolicyId == filterCondition.AcntPolicyId).FirstOrDefault<CalDimension>();
            // With no match the result is 0, so any non-negative range start satisfies >= 0 and
            // selects the plain T_ names for both sets.
            if (calDimension == null)
            {
                return 0;
            }
            // Periods must stay below 100 for this encoding to order correctly across years.
            return calDimension.CurYear * 100 + calDimension.CurPeriod;
        }
    }
}

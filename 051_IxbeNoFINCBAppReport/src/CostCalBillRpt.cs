/*
 * Picks which tables or views a cost calculation report reads for five cost data sets, based on
 * the filter's accounting system, organization, policy and period range. The CostCalBillRptPara
 * constructor resolves all five names in one pass. When split tables are enabled, each accounting
 * id returned for the filter is mapped to its own table. Otherwise, the filter's start and end
 * periods are compared with the current period. DecimalFieldProperty is a separate holder of
 * column settings with default keys and a decimal SQL type.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Kingdee.BOS;
using IxbeNo.FIN.App.Core;
using IxbeNo.FIN.CB.Common.BusinessEntity;
using IxbeNo.FIN.CB.Common.BusinessEntity.FilterCondition;
using IxbeNo.FIN.Core;
using IxbeNo.FIN.Core.Object;

namespace IxbeNo.FIN.CB.App.Report
{


    public class DecimalFieldProperty
    {
        /// <summary>
        /// The defaults are the keys "Amount" and "Qty", index 0, and a SQL type text that has a
        /// leading and a trailing space, so it needs no extra separators when placed between other
        /// SQL fragments.
        /// </summary>
        public DecimalFieldProperty()
        {
            this.AmountKey = "Amount";
            this.QtyKey = "Qty";
            this.Index = 0;
            this.DataType = " DECIMAL(28,10) ";
        }

        public int Index { get; set; }

        public string PreFix { get; set; }

        public string Description { get; set; }

        public string AmountKey { get; set; }

        public string QtyKey { get; set; }

        public string Name { get; set; }

        public string DataType { get; set; }
    }

    /// <summary>
    /// Each property ends up holding a plain table or view name, or a parenthesized subquery, and
    /// any of these can be placed where a SQL table source is expected.
    /// </summary>
    public class CostCalBillRptPara
    {
        public string CB_PROORDERINFO { get; set; }

        public string CB_CostMatterial { get; set; }

        public string CB_CostMatterialDetail { get; set; }

        public string CB_CostCalExpense { get; set; }

        public string CB_CostCalExpenseDetail { get; set; }

        public CostCalBillRptPara(Context ctx, CostCalBillFilterCondition filterCondition)
        {
            if (CostTableUtil.EnableSplitTable(ctx))
            {

                // The ids cover the filter's accounting system, organization, policy and its
                // start-to-end year and period range.
                List<long> acctgIdList = CommonFunction.GetAcctgIDList(ctx, filterCondition.AcntSystemId, filterCondition.AcntOrgId, filterCondition.AcntPolicyId, filterCondition.Year, filterCondition.Period, filterCondition.EndYear, filterCondition.EndPeriod);
                // With exactly one id, that id's split table name is used directly, with no
                // subquery around it.
                if (acctgIdList.Count == 1)
                {
                    this.CB_PROORDERINFO = CostTableUtil.GetOnlyTargetTable(ctx, "T_CB_PROORDERINFO", acctgIdList[0], TableInitStatus.OnlyFirstPeriod);
                    this.CB_CostMatterial = CostTableUtil.GetOnlyTargetTable(ctx, "T_CB_COSTMATTERIAL", acctgIdList[0], TableInitStatus.OnlyFirstPeriod);
                    this.CB_CostMatterialDetail = CostTableUtil.GetOnlyTargetTable(ctx, "T_CB_COSTMATTERIALDETAIL", acctgIdList[0], TableInitStatus.OnlyFirstPeriod);
                    this.CB_CostCalExpense = CostTableUtil.GetOnlyTargetTable(ctx, "T_CB_COSTCALEXPENSE", acctgIdList[0], TableInitStatus.OnlyFirstPeriod);
                    this.CB_CostCalExpenseDetail = CostTableUtil.GetOnlyTargetTable(ctx, "T_CB_COSTCALEXPENSEDETAIL", acctgIdList[0], TableInitStatus.OnlyFirstPeriod);
                    return;
                }
                // Otherwise each source becomes "(SELECT * FROM t1 UNION ALL SELECT * FROM t2
                // ...)" with one branch per id. UNION ALL keeps every row from every branch. An
                // empty id list yields just "()".
                this.CB_PROORDERINFO = string.Format("({0})", (object)string.Join(" UNION ALL ", acctgIdList.Select(o => string.Format("SELECT * FROM {0}", (object)CostTableUtil.GetOnlyTargetTable(ctx, "T_CB_PROORDERINFO", o, TableInitStatus.OnlyFirstPeriod)))));
                this.CB_CostMatterial = string.Format("({0})", (object)string.Join(" UNION ALL ", acctgIdList.Select(o => string.Format("SELECT * FROM {0}", (object)CostTableUtil.GetOnlyTargetTable(ctx, "T_CB_COSTMATTERIAL", o, TableInitStatus.OnlyFirstPeriod)))));
                this.CB_CostMatterialDetail = string.Format("({0})", (object)string.Join(" UNION ALL ", acctgIdList.Select(o => string.Format("SELECT * FROM {0}", (object)CostTableUtil.GetOnlyTargetTable(ctx, "T_CB_COSTMATTERIALDETAIL", o, TableInitStatus.OnlyFirstPeriod)))));
                this.CB_CostCalExpense = string.Format("({0})", (object)string.Join(" UNION ALL ", acctgIdList.Select(o => string.Format("SELECT * FROM {0}", (object)CostTableUtil.GetOnlyTargetTable(ctx, "T_CB_COSTCALEXPENSE", o, TableInitStatus.OnlyFirstPeriod)))));
                this.CB_CostCalExpenseDetail = string.Format("({0})", (object)string.Join(" UNION ALL ", acctgIdList.Select(o => string.Format("SELECT * FROM {0}", (object)CostTableUtil.GetOnlyTargetTable(ctx, "T_CB_COSTCALEXPENSEDETAIL", o, TableInitStatus.OnlyFirstPeriod)))));
            }
            else
            {
                // Periods are encoded as year*100+period, so year 2020 period 5 becomes 202005,
                // and plain integer comparison then orders them chronologically.
                var currentFirst = GetCurrentAccountPeriod(ctx, filterCondition);
                var currentSecond = filterCondition.Year * 100 + filterCondition.Period;
                var currentThird = filterCondition.EndYear * 100 + filterCondition.EndPeriod;
                // If the range starts at or after the current period, the base tables are read. If
                // it ends before the current period, the _H tables are read. A range that spans
                // the current period reads the V_ views. For example, with current 202005, a
                // filter from 202003 to 202006 reaches the view branch.
                if (currentSecond >= currentFirst)
                {
                    this.CB_PROORDERINFO = "T_CB_PROORDERINFO";
                    this.CB_CostMatterial = "T_CB_CostMatterial";
                    this.CB_CostMatterialDetail = "T_CB_CostMatterialDetail";
                    this.CB_CostCalExpense = "T_CB_CostCalExpense";
                    this.CB_CostCalExpenseDetail = "T_CB_CostCalExpenseDetail";
                }
                else if (currentThird < currentFirst)
                {
                    this.CB_PROORDERINFO = "T_CB_PROORDERINFO_H";
                    this.CB_CostMatterial = "T_CB_CostMatterial_H";
                    this.CB_CostMatterialDetail = "T_CB_CostMatterialDetail_H";
                    this.CB_CostCalExpense = "T_CB_CostCalExpense_H";
                    this.CB_CostCalExpenseDetail = "T_CB_CostCalExpenseDetail_H";
                }
                else
                {
                    this.CB_PROORDERINFO = "V_CB_PROORDERINFO";
                    this.CB_CostMatterial = "V_CB_CostMatterial";
                    this.CB_CostMatterialDetail = "V_CB_CostMatterialDetail";
                    this.CB_CostCalExpense = "V_CB_CostCalExpense";
                    this.CB_CostCalExpenseDetail = "V_CB_CostCalExpenseDetail";
                }
            }
        }
        /// <summary>
        /// The current period is taken from the first "HS" dimension matching the filter's system,
        /// organization and policy. If none matches, the result is 0. In that case any start period
        /// of at least 0 takes the base-table branch in the constructor.
        /// </summary>
        private int GetCurrentAccountPeriod(Context ctx, CostCalBillFilterCondition filterCondition)
        {
            List<CalDimension> list = CommonFunction.GetAllMatchCalDimesion(ctx, "HS", string.Empty, null);
            CalDimension calDimension = list.Where(o => o.AcctSystemId == filterCondition.AcntSystemId && o.AcctOrgId == filterCondition.AcntOrgId && o.AcctPolicyId == filterCondition.AcntPolicyId).FirstOrDefault();
            if (calDimension == null)
            {
                return 0;
            }
            return calDimension.CurYear * 100 + calDimension.CurPeriod;
        }
    }
}

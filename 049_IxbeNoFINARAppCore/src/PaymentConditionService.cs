/*
 * Computes penalty interest and an early-payment discount for a receivable condition record. Each
 * public entry takes a string list of id, end date, start date and amount and checks it with
 * CheckParam. It then reads the condition with one of two SQL texts: a header-only query for
 * GetInterest, or a query joined to the discount entries and sorted by discount day. Interest
 * covers overdue days beyond the free days, capped at the maximum, and includes the principal. The
 * discount is the amount times the rate of the first tier whose day covers the elapsed days.
 */
using Kingdee.BOS;
using Kingdee.BOS.App.Data;
using Kingdee.BOS.Core.Metadata;
using Kingdee.BOS.Orm.Metadata.DataEntity;
using Kingdee.BOS.Resource;
using Kingdee.BOS.Util;
using IxbeNo.FIN.AR.Contracts;
using System;
using System.Collections.Generic;
using System.Data;
using System.Text;

namespace IxbeNo.FIN.AR.App.Core
{
    public class PaymentConditionService : IPaymentConditionService
    {
        private const string FEXTENDEDPENALTY = "FEXTENDEDPENALTY";
        private const string FINTERESTFREEDAY = "FINTERESTFREEDAY";
        private const string FMAXINTERESTDAY = "FMAXINTERESTDAY";
        private const string FCOMPOUNDINTEREST = "FCOMPOUNDINTEREST";
        private const string FPENALTYINTERESTRATE = "FPENALTYINTERESTRATE";
        private const Decimal PERCENTAGE = 100m;
        /// <summary>
        /// Returns discount first and interest second; when CheckParam rejects the input the list
        /// is empty rather than two zeros. Both amounts use the joined query here, so a condition
        /// without entry rows returns no row and both come out zero.
        /// </summary>
        public List<Decimal> GetInterestAndDiscountAmount(Context ctx, List<string> lst)
        {
            List<Decimal> result = new List<Decimal>(2);
            Decimal zero = default(Decimal);
            Decimal interestAmount = default(Decimal);
            if (!this.CheckParam(lst))
            {
                return result;
            }
            string sql = this.GetSql();
            zero = this.ReturnDiscountAmount(ctx, lst, sql);
            interestAmount = this.ReturnInterstAmount(ctx, lst, sql);
            result.Add(zero);
            result.Add(interestAmount);
            return result;
        }

        public Decimal GetInterest(Context ctx, List<string> lst)
        {
            Decimal result = default(Decimal);
            if (!this.CheckParam(lst))
            {
                return result;
            }
            string sql = this.GetInterestSql();
            return this.ReturnInterstAmount(ctx, lst, sql);
        }

        public Decimal GetDiscountAmount(Context ctx, List<string> lst)
        {
            Decimal result = default(Decimal);
            if (!this.CheckParam(lst))
            {
                return result;
            }
            string sql = this.GetSql();
            return this.ReturnDiscountAmount(ctx, lst, sql);
        }

        /// <summary>
        /// Returns zero when no row matches, when extended penalty is set, or when elapsed whole
        /// days do not exceed the free days. The rate column is read as an integer percent.
        /// Example: 40 days elapsed, 10 free and a cap of 20 gives 30 overdue days charged as 20,
        /// so 1000 at 1% simple interest yields 1000 × 1.2 = 1200.
        /// </summary>
        private Decimal ReturnInterstAmount(Context ctx, List<string> lst, string sql)
        {
            Decimal result = default(Decimal);
            long iD = Convert.ToInt64(lst[0]);
            DateTime endDate = Convert.ToDateTime(lst[1]);
            DateTime startDate = Convert.ToDateTime(lst[2]);
            Decimal p = Convert.ToDecimal(lst[3]);
            bool flag = false;
            int num = 0;
            int maxInterestDays = 0;
            Decimal d = default(Decimal);
            bool compoundInterest = false;
            int overdueDays = 0;
            SqlParam sqlParam = new SqlParam("@FID", KDDbType.Int64, iD);
            using (IDataReader dataReader = DBUtils.ExecuteReader(ctx, sql, sqlParam))
            {
                if (!dataReader.Read())
                {
                    return result;
                }
                flag = DBReaderUtils.GetBoolean(dataReader, "FEXTENDEDPENALTY");
                if (flag)
                {
                    return result;
                }
                num = DBReaderUtils.GetInt(dataReader, "FINTERESTFREEDAY");
                maxInterestDays = DBReaderUtils.GetInt(dataReader, "FMAXINTERESTDAY");
                compoundInterest = DBReaderUtils.GetBoolean(dataReader, "FCOMPOUNDINTEREST");
                Decimal ratePercent = Convert.ToDecimal(DBReaderUtils.GetInt(dataReader, "FPENALTYINTERESTRATE"));
                d = ratePercent / 100m;
                // TimeSpan.Days keeps only whole days, so a partial final day is not counted.
                overdueDays = new TimeSpan(endDate.Ticks - startDate.Ticks).Days - num;
                if (overdueDays <= 0)
                {
                    return result;
                }
                int chargeDays = 0;
                chargeDays = ((overdueDays > maxInterestDays) ? maxInterestDays : overdueDays);
                result = this.ComputeInterest(p, chargeDays, d, compoundInterest);
            }
            return result;
        }

        /// <summary>
        /// Rows arrive in ascending discount day and the loop stops at the first tier whose day is
        /// at least the elapsed days. Testing !flag before Read keeps the reader on that matched
        /// row, where the rate is then read. Example: tiers of 10 days at 2% and 30 days at 1% with
        /// 15 days elapsed select 1%, giving 10 on 1000. No matching tier leaves the rate at zero.
        /// </summary>
        private Decimal ReturnDiscountAmount(Context ctx, List<string> lst, string sql)
        {
            Decimal result = default(Decimal);
            long iD = Convert.ToInt64(lst[0]);
            DateTime discountEndDate = Convert.ToDateTime(lst[1]);
            DateTime discountStartDate = Convert.ToDateTime(lst[2]);
            Decimal amount = Convert.ToDecimal(lst[3]);
            SqlParam sqlParam = new SqlParam("@FID", KDDbType.Int64, iD);
            int num = new TimeSpan(discountEndDate.Ticks - discountStartDate.Ticks).Days;
            bool flag = false;
            int day = 0;
            Decimal d = default(Decimal);
            using (IDataReader dataReader = DBUtils.ExecuteReader(ctx, sql, sqlParam))
            {
                while (!flag && dataReader.Read())
                {
                    day = DBReaderUtils.GetInt(dataReader, "FDISCOUNTDAY");
                    flag = ((num <= day) ? true : false);
                }
                if (flag)
                {
                    Decimal d2 = Convert.ToDecimal(DBReaderUtils.GetInt(dataReader, "FDISCOUNTRATE"));
                    d = d2 / 100m;
                }
            }
            result = this.ComputeDiscount(amount, d);
            return result;
        }

        /// <summary>
        /// Needs at least four entries: lst[0] must parse as int, lst[1] and lst[2] as dates and
        /// lst[3] as decimal. Callers later read the id with Convert.ToInt64, so an id beyond the
        /// int range is already rejected here.
        /// </summary>
        private bool CheckParam(List<string> lst)
        {
            bool result = false;
            if (lst.Count < 4)
            {
                return result;
            }
            int num = 0;
            if (!int.TryParse(lst[0].ToString(), out num))
            {
                return result;
            }
            DateTime d;
            if (!DateTime.TryParse(lst[1].ToString(), out d))
            {
                return result;
            }
            DateTime d2;
            if (!DateTime.TryParse(lst[2].ToString(), out d2))
            {
                return result;
            }
            Decimal p = 0m;
            if (!Decimal.TryParse(lst[3].ToString(), out p))
            {
                return result;
            }
            result = true;
            return result;
        }
        /// <summary>
        /// Simple interest returns amount × (1 + day × rate). The compound branch multiplies (1 +
        /// rate) once for each count from 1 that stays below day − 1, so day 5 at 1% gives amount ×
        /// 1.01³; for day 2 or less the factor stays 1.
        /// </summary>
        public Decimal ComputeInterest(Decimal amount, Decimal day, Decimal rate, bool isCompoundInterest)
        {
            Decimal result = default(Decimal);
            if (isCompoundInterest)
            {
                Decimal d = 1m;
                Decimal num = checked(rate + 1m);
                int factorCount = 1;
                Decimal dayLimit = day - 1m;
                while ((Decimal)factorCount < dayLimit)
                {
                    d *= num;
                    factorCount++;
                }
                result = amount * Convert.ToDecimal(d);
            }
            else
            {
                result = amount * checked(1m + day * rate);
            }
            return result;
        }

        /// <summary>
        /// Returns the discount itself, not the amount after discount; rate is already a fraction.
        /// </summary>
        public Decimal ComputeDiscount(Decimal amount, Decimal rate)
        {
            return amount * rate;
        }

        /// <summary>
        /// Reads only the header table, without the discount entry columns.
        /// </summary>
        private string GetInterestSql()
        {
            StringBuilder stringBuilder = new StringBuilder();
            stringBuilder.Append(" SELECT  \n");
            stringBuilder.Append(" pay.FEXTENDEDPENALTY \n");
            stringBuilder.Append(" ,pay.FEXTENDEDPENALTY \n");
            stringBuilder.Append(",pay.FINTERESTFREEDAY \n");
            stringBuilder.Append(",pay.FMAXINTERESTDAY \n");
            stringBuilder.Append(",pay.FCOMPOUNDINTEREST \n");
            stringBuilder.Append(",pay.FPENALTYINTERESTRATE \n");
            stringBuilder.Append(",pay.FDISCOUNTBASIS \n");
            stringBuilder.Append(",pay.FMOREDISCOUNTRATE \n");
            stringBuilder.Append(",pay.FPARTIALPAYMENTDISCOUNT \n");
            stringBuilder.Append("  FROM t_AR_RecCondition pay \n");
            stringBuilder.Append("  WHERE pay.FID=@FID \n");
            return stringBuilder.ToString();
        }

        /// <summary>
        /// The ascending order on FDISCOUNTDAY is what lets ReturnDiscountAmount take the first
        /// qualifying tier as the smallest.
        /// </summary>
        private string GetSql()
        {
            StringBuilder stringBuilder = new StringBuilder();
            stringBuilder.Append(" SELECT \n");
            stringBuilder.Append(" pay.FEXTENDEDPENALTY \n");
            stringBuilder.Append(" ,pay.FEXTENDEDPENALTY \n");
            stringBuilder.Append(",pay.FINTERESTFREEDAY \n");
            stringBuilder.Append(",pay.FMAXINTERESTDAY \n");
            stringBuilder.Append(",pay.FCOMPOUNDINTEREST \n");
            stringBuilder.Append(",pay.FPENALTYINTERESTRATE \n");
            stringBuilder.Append(",pay.FDISCOUNTBASIS \n");
            stringBuilder.Append(",pay.FMOREDISCOUNTRATE \n");
            stringBuilder.Append(",pay.FPARTIALPAYMENTDISCOUNT \n");
            stringBuilder.Append(",ent.FDISCOUNTDAY \n");
            stringBuilder.Append(",ent.FDISCOUNTRATE");
            stringBuilder.Append("  FROM t_AR_RecCondition pay \n");
            stringBuilder.Append("  INNER JOIN  t_AR_RecConditionEntry ent ON ent.FId=pay.FID \n");
            stringBuilder.Append("  WHERE pay.FID=@FID  \n");
            stringBuilder.Append("   order by ent.FDISCOUNTDAY asc \n");
            return stringBuilder.ToString();
        }
    }
}

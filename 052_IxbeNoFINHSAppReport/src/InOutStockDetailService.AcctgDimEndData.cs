/*
 * Computes running end balances for the stock receipt/issue detail report held in a temporary
 * table, and builds an optional statement that adds transferred-out-not-received balances to the
 * opening rows. InsertEndDataForAcctgDim works in two steps. First it rewrites each movement row's
 * end quantity and amount as that row's own net movement. Then it turns these values into a
 * cumulative balance ordered by FNUMBER, which restarts per expense item when expense detail is
 * on. It chooses between a window-function form and a self-join form by a context setting, and
 * runs both statements in one batch. GetTransOutNotInBalance only returns a merge statement, or
 * null, for the caller to run; it relies on the display dimension type and on the dimension, year
 * and period fields of the class.
 */
using System.Collections.Generic;
using System.Text;
using Kingdee.BOS;
using Kingdee.BOS.Contracts;
using Kingdee.BOS.Contracts.Report;
using Kingdee.BOS.Core.DynamicForm.PlugIn.Args;
using Kingdee.BOS.Core.Report;
using Kingdee.BOS.Core.Validation;
using Kingdee.BOS.KDThread;
using Kingdee.BOS.ServiceHelper;
using Kingdee.BOS.Core.Metadata.EntityElement;
using IxbeNo.FIN.App.Core.SplitTable;
using Kingdee.BOS.Resource;
using IxbeNo.FIN.Core;
using Kingdee.BOS.Core.Metadata.FieldElement;
using IxbeNo.FIN.App.Core;
using Kingdee.BOS.App.Data;

namespace IxbeNo.FIN.HS.App.Report
{
    ///<summary>
    /// 存货收发存汇总获取数据分包类
    ///</summary>
    public partial class InOutStockDetailService :AbstratCostReport
    {

        /// <summary> 汇总字段的字符串常量
        /// </summary>
        private string ValuationMethod = string.Empty;
        private string UnitName = string.Empty;
        private string ksql = string.Empty;
        /// <summary>
        /// Each report label is loaded through ResManager.LoadKDString with its resource key for
        /// the FIN subsystem; being instance field initializers, they are resolved whenever a
        /// service object is constructed.
        /// </summary>
        private string strSum = ResManager.LoadKDString("小计", "003203000001738", SubSystemType.FIN);
        private string strBeginOfPeriodAmount = ResManager.LoadKDString("期初结存", "003203000001348", SubSystemType.FIN);
        private string strBeginOfPeriodAdjust = ResManager.LoadKDString("期初调整", "003203000001750", SubSystemType.FIN);
        private string strEndOfPeriodAdjust = ResManager.LoadKDString("期末调整", "003203000001753", SubSystemType.FIN);
        private string strEndOfPeriodAmount = ResManager.LoadKDString("期末结存", "003203000001357", SubSystemType.FIN);
        private string strSumCurPeriodByBill = ResManager.LoadKDString("按单本期合计", "003203000001756", SubSystemType.FIN);
        private string strSumOfCurrentYear = ResManager.LoadKDString("本年累计", "003203000001759", SubSystemType.FIN);
        private string strSumOfCurrentPeriod = ResManager.LoadKDString("本期小计", "003203000001768", SubSystemType.FIN);
        private string strCostAdjust = ResManager.LoadKDString("成本调整", "003203000001762", SubSystemType.FIN);
        private string strTotal = ResManager.LoadKDString("合计", "003203000001765", SubSystemType.FIN);

        private string cardinarySql = "/*+ cardinality({0} {1}) */";
        private enum Seq
        {
            /// <summary>
            /// 年初序时账
            /// </summary>
            YearInit = 0,
            /// <summary>
            /// 期初序时账
            /// </summary>
            Init = 1,
            /// <summary>
            /// 期初调整序时账
            /// </summary>
            InitAdj = 2,
            /// <summary>
            /// 出入库序时账
            /// </summary>
            SeqIn = 4,
            /// <summary>
            /// 出入库序时账
            /// </summary>
            SeqOut = 4,
            /// <summary>
            /// 成本调整序时账
            /// </summary>
            SeqAdj = 5,
            /// <summary>
            /// 期末调整序时账
            /// </summary>
            EndAdj = 6,
            /// <summary>
            /// 本期合计
            /// </summary>
            PeriodTotal = 6,
            /// <summary>
            /// 按单本期合计序时账
            /// </summary>
            InOutTotalByBill = 7,
            /// <summary>
            /// 期末结存
            /// </summary>
            InOutEnd = 8,
            /// <summary>
            /// 按费用项目合计(暂时不用)
            /// </summary>
            InOutTotalExp = 9,
            /// <summary>
            /// 本年累计
            /// </summary>
            YearTotal = 10,

            /// <summary>
            /// 按单本年合计
            /// </summary>
            YearInOutTotal = 11,

            /// <summary>
            /// 按单本年合计(费用项目)
            /// </summary>
            YearInOutTotalExp = 12
        }
        /// <summary>
        /// Row kinds stored in FRowType of the temporary table: the literals 2, 3, 4, 5 and 6 in
        /// the end-balance merges are InitAdj, SeqIn, SeqOut, SeqAdj and EndAdj here, and the '1'
        /// in the transferred-out merge is Init.
        /// </summary>
        private enum rowType
        {
            /// <summary>
            /// 年初序时账
            /// </summary>
            YearInit = 0,
            /// <summary>
            /// 期初序时账
            /// </summary>
            Init = 1,
            /// <summary>
            /// 期初调整序时账
            /// </summary>
            InitAdj = 2,
            /// <summary>
            /// 出入库序时账
            /// </summary>
            SeqIn = 3,
            /// <summary>
            /// 出入库序时账
            /// </summary>
            SeqOut = 4,
            /// <summary>
            /// 成本调整序时账
            /// </summary>
            SeqAdj = 5,
            /// <summary>
            /// 期末调整序时账
            /// </summary>
            EndAdj = 6,
            /// <summary>
            /// 本期合计
            /// </summary>
            PeriodTotal = 7,
            /// <summary>
            /// 按单本期合计序时账
            /// </summary>
            InOutTotalByBill = 8,
            /// <summary>
            /// 期末结存
            /// </summary>
            InOutEnd = 9,
            /// <summary>
            /// 按费用项目合计(暂时不用)
            /// </summary>
            InOutTotalExp = 10,
            /// <summary>
            /// 本年累计
            /// </summary>
            YearTotal = 11,

            /// <summary>
            /// 按单本年合计
            /// </summary>
            YearInOutTotal = 12,

            /// <summary>
            /// 按单本年合计(费用项目)
            /// </summary>
            YearInOutTotalExp = 13
        }
        /// <summary>
        /// Chooses which column of the transferred-out balance serves as the dimension key: in
        /// GetTransOutNotInBalance only ByStockDim selects FDIMEENTRYID, while ByAcctgDim and Fuc01
        /// both select FACCTGDIMEENTRYID.
        /// </summary>
        private enum DisplayDimType
        {
            /// <summary>
            /// 按核算项目显示
            /// </summary>
            ByAcctgDim = 0,
            /// <summary>
            /// 按库存组织显示
            /// </summary>
            ByStockDim=1,
            /// <summary>
            /// 按功能 01 显示（.6 中用到；值为下一个空号，无依据）
            /// </summary>
            Fuc01 = 2
        }

       /// <summary>
       /// Updates materTableName in place. Example without expense, where row 1 (type 1) holds end
       /// qty 10 and amount 100, row 2 receives 5 for 60 and row 3 sends 3 for 36, with rows 2 and
       /// 3 having empty end columns: step one sets rows 2 and 3 to 5/60 and -3/-36, and step two
       /// gives quantities 10, 15 and 12, amounts 100, 160 and 124, and a row 3 price of 124/12.
       /// </summary>
       private void InsertEndDataForAcctgDim(bool isExpense, string materTableName)
        {
            StringBuilder endDataBuilder = new StringBuilder();
            var sqlList = new List<SqlObject>();
            // When this is true, running totals use SUM() OVER(ORDER BY FNUMBER); otherwise a
            // self-join sums every row whose FNUMBER is not above the target row, pairing n rows
            // into n(n+1)/2 combinations.
            bool useSumOverOrderBy = HSRptCommonfunction.IsUseSumOverOrderBy(this.Context);
            if (isExpense)
            {
               // Expense step one: each movement row gets its stored end value plus receipts minus
               // sends, with nulls counted as 0, matched on dimension, material, bill, entry, bill
               // sequence, expense item, year, period and row type.
               endDataBuilder.AppendFormat("merge {1} into {0} t using ", materTableName,string.Format(cardinarySql,"T",this.tempDataCount));
               endDataBuilder.AppendFormat(" (select {0} t1.Fyear,t1.Fperiod, t1.FDIMID,t1.FMATERIALID,t1.FBILLNO,t1.FBILLENTRYID,t1.FINOUTKEY,t1.FRowType,t1.FBILLSEQ,t1.FEXPENSEID,", string.Format(cardinarySql,"T1",this.tempDataCount));
                endDataBuilder.Append(" sum(isnull(t1.FENDQTY,0)+ isnull(t1.FRECEIVEQTY,0)- isnull(t1.FSENDQTY,0)) as FENDQTY, ");
                endDataBuilder.Append(" sum(isnull(t1.FENDAMOUNT,0)+ isnull(t1.FRECEIVEAMOUNT,0)- isnull(t1.FSENDAMOUNT,0)) as FENDAMOUNT ");
                endDataBuilder.AppendFormat(" from {0} t1 ", materTableName);
                endDataBuilder.Append(" group by t1.Fyear,t1.Fperiod,t1.FDIMID,t1.FMATERIALID,t1.FBILLNO,t1.FBILLENTRYID,t1.FINOUTKEY,t1.FRowType,t1.FBILLSEQ,t1.FEXPENSEID) t2 ");
                endDataBuilder.Append(" on (t.FDIMID=t2.FDIMID  and t.FMATERIALID=t2.FMATERIALID and (t.FBILLNO=t2.FBILLNO and t.FBILLENTRYID=t2.FBILLENTRYID)  ");
                endDataBuilder.Append(" and t.FBILLSEQ=t2.FBILLSEQ and t.FEXPENSEID=t2.FEXPENSEID ");
                endDataBuilder.Append(" and t.Fperiod=t2.Fperiod and t.Fyear=t2.Fyear and t.FRowType=t2.FRowType ");
                // Rows of any type other than 2 to 6, such as opening rows, keep their stored end
                // values, and those values enter the running sum unchanged.
                endDataBuilder.AppendFormat(" and t.FRowType in({0},{1},{2} ,{3},{4} )) ", 2, 3, 4, 6, 5);
                endDataBuilder.Append(" when matched then update set t.FENDQTY=t2.FENDQTY,t.FENDAMOUNT=t2.FENDAMOUNT ");
                sqlList.Add(new SqlObject(endDataBuilder.ToString(), new List<SqlParam>()));
                endDataBuilder.Clear();
                // Step two reads the per-row values written by step one, so it is added to the
                // list after it.
                if (!useSumOverOrderBy)
                {
                    endDataBuilder.AppendFormat(" merge {1} into {0} t using ", materTableName, string.Format(cardinarySql,"T",this.tempDataCount));
                	// Both aliases of the self-join carry the row-count hint because each side
                	// scans the whole temporary table.
                	endDataBuilder.AppendFormat(" (select {0} b.FNumber,b.FEXPENSEID,sum(a.FENDAMOUNT) as  FENDAMOUNT ",string.Format("/*+ cardinality(a {0}) cardinality(b {0}) */",this.tempDataCount));
                	endDataBuilder.AppendFormat(" from {0} a inner join {1} b ", materTableName, materTableName);
                    // The self-join restarts the sum for each expense item only, like the window
                    // version below, which partitions by FEXPENSEID.
                    endDataBuilder.AppendFormat(" on a.FEXPENSEID=b.FEXPENSEID ");
                    // Each b row collects itself and every lower-numbered row of the same expense
                    // item; for example, FNUMBER 3 sums the amounts of FNUMBER 1, 2 and 3. Only
                    // the amount is cumulated here, so FENDQTY keeps the per-row value from step
                    // one.
                    endDataBuilder.AppendFormat(" and a.FNUMBER<=b.FNUMBER group by b.FNumber,b.FEXPENSEID ) m ");
                    endDataBuilder.AppendFormat(" on (t.FNumber=m.FNumber and t.FEXPENSEID=m.FEXPENSEID) ");
                    endDataBuilder.AppendFormat(" when matched then update set t.FENDAMOUNT=m.FENDAMOUNT ");
                }
                else
                {
                    endDataBuilder.AppendFormat(" merge {1} into {0} t using ( ", materTableName,string.Format(cardinarySql,"T",this.tempDataCount));
                	endDataBuilder.AppendFormat(" select {0} T1.FNUMBER, ",string.Format(cardinarySql,"T1",this.tempDataCount));
                    // The window restarts the running amount for each FEXPENSEID and follows
                    // FNUMBER order inside it; to_decimal(...,28,10) gives the sum 28 digits with
                    // 10 decimals.
                    endDataBuilder.AppendFormat(" to_decimal(Sum(T1.FENDAMOUNT) over(partition by T1.FEXPENSEID order by T1.FNUMBER),28,10) FENDAMOUNT from {0} T1 ) m ", materTableName);
                    endDataBuilder.AppendFormat(" on (t.FNUMBER=m.FNUMBER) ");
                    endDataBuilder.AppendFormat(" when matched then update set t.FENDAMOUNT=m.FENDAMOUNT ");
                }
                sqlList.Add(new SqlObject(endDataBuilder.ToString(), new List<SqlParam>()));
                endDataBuilder.Clear();
            }
            else
            {
                // Non-expense step one: it works as in the expense branch, but without the expense
                // item in the grouping or in the match.
                endDataBuilder.AppendFormat("merge {1} into {0} t using ", materTableName,string.Format(cardinarySql,"T",this.tempDataCount));
                endDataBuilder.AppendFormat(" (select {0} t1.Fyear,t1.Fperiod, t1.FDIMID,t1.FMATERIALID,t1.FBILLNO,t1.FBILLENTRYID,t1.FBILLSEQ,t1.FINOUTKEY,t1.FRowType,", string.Format(cardinarySql,"T1",this.tempDataCount));
                endDataBuilder.Append(" sum(isnull(t1.FENDQTY,0)+ isnull(t1.FRECEIVEQTY,0)- isnull(t1.FSENDQTY,0)) as FENDQTY, ");
                endDataBuilder.Append(" sum(isnull(t1.FENDAMOUNT,0)+ isnull(t1.FRECEIVEAMOUNT,0)- isnull(t1.FSENDAMOUNT,0)) as FENDAMOUNT ");
                endDataBuilder.AppendFormat(" from {0} t1 ", materTableName);
                endDataBuilder.Append(" group by t1.Fyear,t1.Fperiod,t1.FDIMID,t1.FMATERIALID,t1.FBILLNO,t1.FBILLENTRYID,t1.FINOUTKEY,t1.FRowType,t1.FBILLSEQ) t2 ");
                endDataBuilder.Append(" on (t.FDIMID=t2.FDIMID  and t.FMATERIALID=t2.FMATERIALID  ");
                endDataBuilder.Append(" and t.FBILLNO=t2.FBILLNO and t.FBILLENTRYID=t2.FBILLENTRYID and t.FBILLSEQ=t2.FBILLSEQ ");
                endDataBuilder.Append(" and t.Fperiod=t2.Fperiod and t.Fyear=t2.Fyear and t.FRowType=t2.FRowType ");
                endDataBuilder.AppendFormat(" and t.FRowType in({0},{1},{2} ,{3},{4} )) ", 2, 3, 4, 6, 5);
                endDataBuilder.Append(" when matched then update set t.FENDQTY=t2.FENDQTY,t.FENDAMOUNT=t2.FENDAMOUNT ");
                sqlList.Add(new SqlObject(endDataBuilder.ToString(), new List<SqlParam>()));
                endDataBuilder.Clear();
                if (!useSumOverOrderBy)
                {
                    // Self-join form over the whole table without partitioning, so quantity and
                    // amount both become cumulative balances across all rows.
                    endDataBuilder.AppendFormat(" merge into {0} t using ", materTableName);
                    endDataBuilder.AppendFormat(" ( select b.FNumber, sum(a.FENDQTY) as FENDQTY,to_decimal(sum(a.FENDAMOUNT),28,10) as  FENDAMOUNT ", new object[0]);
                    endDataBuilder.AppendFormat(" from {0} a inner join {1} b ", materTableName, materTableName);
                    endDataBuilder.AppendFormat(" on a.FNUMBER<=b.FNUMBER group by b.FNumber) m ");
                    endDataBuilder.AppendFormat(" on (t.FNUMBER=m.FNUMBER)  ");
                    endDataBuilder.AppendFormat(" when matched then update set t.FENDQTY=m.FENDQTY,t.FENDAMOUNT=m.FENDAMOUNT, ");
                    // The price is the cumulative amount over the cumulative quantity, and 0 when
                    // the quantity is 0 so that no division by zero occurs; for example, 124 and
                    // 12 give 10.3333…, left unrounded in this form.
                    endDataBuilder.AppendFormat("  t.FENDPRICE = case m.FENDQTY when 0 then 0 else m.FENDAMOUNT/m.FENDQTY end ");
                }
                else
                {
                    endDataBuilder.AppendFormat(" merge {1} into {0} t using ( ", materTableName,string.Format(cardinarySql,"T",this.tempDataCount));
                    // Window form with no partition: a single running total over every row in
                    // FNUMBER order, matching the self-join result.
                    endDataBuilder.AppendFormat(" select {0} T1.FNUMBER,Sum(T1.FENDQTY) over(order by T1.FNUMBER) FENDQTY,", string.Format(cardinarySql,"T1",this.tempDataCount));
                    endDataBuilder.AppendFormat(" to_decimal(Sum(T1.FENDAMOUNT) over(order by T1.FNUMBER),28,10) FENDAMOUNT from {0} T1 ) m ", materTableName);
                    endDataBuilder.AppendFormat(" on (t.FNUMBER=m.FNUMBER) ");
                    endDataBuilder.AppendFormat(" when matched then update set t.FENDQTY=m.FENDQTY,t.FENDAMOUNT=m.FENDAMOUNT, ");
                    // Same price rule as the self-join form, but rounded to 10 decimals, so 124/12
                    // becomes 10.3333333333.
                    endDataBuilder.AppendFormat(" t.FENDPRICE = case m.FENDQTY when 0 then 0 else round(m.FENDAMOUNT/m.FENDQTY,10) end ");
                }
                sqlList.Add(new SqlObject(endDataBuilder.ToString(), new List<SqlParam>()));
                endDataBuilder.Clear();
            }
            // Runs the collected statements in one call without a command timeout.
            FINDBUtils.ExecuteBatchNoTimeOut(this.Context, sqlList);
        }

        /// <summary>
        /// Returns a merge that adds transferred-out-not-received balances for the current
        /// FDIMENSIONID, Year and Period to the opening rows of tableName. chxExpense switches it
        /// to expense amounts per expense number, and tableDataCount only feeds the cardinality
        /// hint.
        /// </summary>
        private SqlObject GetTransOutNotInBalance(string tableName, bool chxExpense, int tableDataCount)
        {
            //1.转出未入账参数是否启用
            bool isStart = CommonFunction.GetTransOutNotInParaIsStart(this.Context, this.FDIMENSIONID);
            //未启用 不获取数据
            if (!isStart)
            {
                // Callers receive null when the parameter is off and must skip execution.
                return null;
            }
            //转出方核算维度ID
            string acctgDim = _dispalyDimType == DisplayDimType.ByStockDim? "FDIMEENTRYID":"FACCTGDIMEENTRYID";
            StringBuilder retBuilder = new StringBuilder();
            // The expense branch updates only the amount; the quantity branch also updates
            // quantity and price.
            if (chxExpense)
            {
                retBuilder.AppendFormat(" merge {1} into {0} T using ( ",tableName,string.Format(cardinarySql,"T",tableDataCount));
                // A null expense number becomes a single space, so the FEXPENSEID equality in the
                // ON clause compares two values instead of failing on null.
                retBuilder.AppendFormat("  select T0.{0} FDIMEENTRYID,isnull(EXP.FNUMBER,N' ') FEXPENSEID,to_decimal(Sum(EX.FEXPENSESAMOUNT),28,10) FINITAMOUNT,T1.FYEAR,T1.FPERIOD ", acctgDim);
                retBuilder.AppendFormat("  from  {0} T0 ", "T_HS_TRANSOUTNOTINBALANCE");
                retBuilder.AppendFormat("  inner join {0} EX on T0.FACCTGID=EX.FACCTGID and T0.FDIMEENTRYID=EX.FDIMEENTRYID ", "T_HS_TRANSOUTNOTINBALANCEEXP");
                retBuilder.AppendFormat("  inner join {0} EXP on EX.FEXPENSESITEMID = EXP.FEXPID  ", "T_BD_EXPENSE");
                // Each balance is tied to the out-accounting record named by FNEXTACCTGID, and
                // that record's dimension, year and period decide whether the balance is included.
                retBuilder.AppendFormat("  inner join {0} T1 on T0.FNEXTACCTGID = T1.FID ", "T_HS_OUTACCTG");
                // This inner join keeps only records whose dimension also has a row in
                // T_HS_CALDIMENSIONS.
                retBuilder.AppendFormat("  inner join {0} CALD on T1.FDIMENSIONID = CALD.FDIMENSIONID ", "T_HS_CALDIMENSIONS");
                retBuilder.AppendFormat("  where T1.FDIMENSIONID={0} and T1.FYEAR = {1} and T1.FPERIOD = {2}  ", FDIMENSIONID, Year, Period);
                retBuilder.AppendFormat(" group by T0.{0},T1.FYEAR,T1.FPERIOD,EXP.FNUMBER ) RET ", acctgDim);
                // Only opening rows (FROWTYPE '1') with the same dimension key, year, period and
                // expense number are touched, and the amount is added to the existing end amount
                // rather than replacing it.
                retBuilder.AppendFormat(" on ( T.FROWTYPE='1' and T.FDIMID = RET.FDIMEENTRYID and T.FYEAR = RET.FYEAR and T.FPERIOD = RET.FPERIOD and T.FEXPENSEID=RET.FEXPENSEID)", acctgDim);
                retBuilder.AppendFormat(" when matched then update set T.FENDAMOUNT = T.FENDAMOUNT+RET.FINITAMOUNT ");
            }
            else
            {
                retBuilder.AppendFormat(" merge {1} into {0} T using ( ",tableName,string.Format(cardinarySql,"T",tableDataCount));
                // Sums quantity and amount per dimension key for the same dimension, year and
                // period filter as the expense branch.
                retBuilder.AppendFormat("  select T0.{0} FDIMEENTRYID,Sum(T0.FQty) FINITQTY,to_decimal(Sum(FAMOUNT),28,10)FINITAMOUNT,T1.FYEAR,T1.FPERIOD ", acctgDim);
                retBuilder.AppendFormat("  from  {0} T0 ", "T_HS_TRANSOUTNOTINBALANCE");
                retBuilder.AppendFormat("  inner join {0} T1 on T0.FNEXTACCTGID = T1.FID ", "T_HS_OUTACCTG");
                retBuilder.AppendFormat("  inner join {0} CALD on T1.FDIMENSIONID = CALD.FDIMENSIONID ", "T_HS_CALDIMENSIONS");
                retBuilder.AppendFormat("  where T1.FDIMENSIONID={0} and T1.FYEAR = {1} and T1.FPERIOD = {2}  ", FDIMENSIONID, Year, Period);
                retBuilder.AppendFormat(" group by T0.{0},T1.FYEAR,T1.FPERIOD ) RET ", acctgDim);
                retBuilder.AppendFormat(" on ( T.FROWTYPE='1' and T.FDIMID = RET.FDIMEENTRYID and T.FYEAR = RET.FYEAR and T.FPERIOD = RET.FPERIOD )", acctgDim);
                // The right-hand side T.FENDQTY still holds the pre-update value, which is why the
                // price expression below adds RET.FINITQTY again.
                retBuilder.AppendFormat(" when matched then update set T.FENDQTY = T.FENDQTY+RET.FINITQTY,T.FENDAMOUNT = T.FENDAMOUNT+RET.FINITAMOUNT, ");
                // Example: an opening row at 10 for 100 plus a balance of 5 for 50 becomes 15 for
                // 150 at a price of 10; if the combined quantity is 0, the price is 0.
                retBuilder.AppendFormat(" T.FENDPRICE = case T.FENDQTY+RET.FINITQTY when  0 then 0 else Round((RET.FINITAMOUNT+T.FENDAMOUNT) / (T.FENDQTY+RET.FINITQTY), 10) end ");
            }
            // The parameter list is empty because the dimension, year and period values are
            // formatted directly into the SQL text.
            return new SqlObject(retBuilder.ToString(), new List<SqlParam>());
        }
    }
}

/*
 * Builds and runs batches of SQL statements against a temporary table of stock in/out report rows.
 * InsertEndData fills each row's end quantity, amount and price with running balances.
 * InsertTotalData appends subtotal and total rows under new row-type codes and then patches the
 * year-end balances on them. BindFilterSQL turns the report's filter object into a string of " and
 * ..." conditions for a query built elsewhere. The two insert methods collect their statements in
 * a list and send it as one batch, and later statements read rows or values written by earlier
 * ones in the same list.
 */
using Kingdee.BOS;
using Kingdee.BOS.App.Data;
using Kingdee.BOS.Core;
using Kingdee.BOS.Core.DynamicForm.PlugIn.Args;
using Kingdee.BOS.Core.Metadata;
using Kingdee.BOS.Orm.DataEntity;
using Kingdee.BOS.Util;
using IxbeNo.Core.MFG.EnumConst;
using IxbeNo.FIN.App.Core;
using IxbeNo.FIN.App.Core.SplitTable;
using IxbeNo.FIN.Core;
using IxbeNo.FIN.HS.App.Report;
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Text;

namespace IxbeNo.FIN.HS.App.Report
{
    public partial class InOutStockDetailService : AbstratCostReport
    {
        #region 在期初临时表中：汇总数据,期初余额数,期末余额数
        /// <summary>
        /// 在期初临时表中期初余额数,期末余额数
        /// </summary>
        /// <param name="materTableName"></param>
        private void InsertEndData(bool isExpense, string materTableName)
        {
            // Handles two row layouts. When isExpense is true, every grouping and match key also
            // includes FEXPENSEID, so balances are kept per expense item. Otherwise they are kept
            // per dimension and material. Each branch queues two MERGE statements: a per-row
            // movement update, then a running-balance update. The second statement reads the
            // FENDQTY and FENDAMOUNT values the first one wrote.
            StringBuilder stringBuilder = new StringBuilder();
            List<SqlObject> lstObject = new List<SqlObject>();
            // Chooses how the running balance is computed. When true, a windowed SUM ... OVER
            // (ORDER BY FNUMBER) is used. When false, the table is self-joined so that each row is
            // paired with every row whose FNUMBER is at or before its own.
            bool isSumOverOrderBy = HSRptCommonfunction.IsUseSumOverOrderBy(Context);
            if (isExpense)
            {
                // First MERGE: for each key group, end = existing end + received − sent, with
                // missing values treated as 0. For example, a row with FENDQTY null, FRECEIVEQTY 5
                // and FSENDQTY 2 gets FENDQTY 3. The same calculation is applied to the amount
                // columns.
                stringBuilder.AppendFormat(" merge {1} into {0} t using ", materTableName, string.Format(this.cardinarySql, "T", this.tempDataCount));
                stringBuilder.AppendFormat(" (select {0} t1.Fyear,t1.Fperiod, t1.FDIMID,t1.FMATERIALID,t1.FBILLNO,t1.FBILLENTRYID,t1.FINOUTKEY,t1.FRowType,t1.FBILLSEQ,t1.FEXPENSEID,", string.Format(this.cardinarySql, "T1", this.tempDataCount));
                stringBuilder.Append(" sum(isnull(t1.FENDQTY,0)+ isnull(t1.FRECEIVEQTY,0)- isnull(t1.FSENDQTY,0)) as FENDQTY, ");
                stringBuilder.Append(" sum(isnull(t1.FENDAMOUNT,0)+ isnull(t1.FRECEIVEAMOUNT,0)- isnull(t1.FSENDAMOUNT,0)) as FENDAMOUNT ");
                stringBuilder.AppendFormat(" from {0} t1 ", materTableName);
                stringBuilder.Append(" group by t1.Fyear,t1.Fperiod,t1.FDIMID,t1.FMATERIALID,t1.FBILLNO,t1.FBILLENTRYID,t1.FINOUTKEY,t1.FRowType,t1.FBILLSEQ,t1.FEXPENSEID ) t2 ");
                stringBuilder.Append(" on (t.FDIMID=t2.FDIMID  and t.FMATERIALID=t2.FMATERIALID and t.FBILLNO=t2.FBILLNO and t.FBILLENTRYID=t2.FBILLENTRYID ");
                stringBuilder.Append(" and t.FBILLSEQ=t2.FBILLSEQ and t.FEXPENSEID=t2.FEXPENSEID ");
                stringBuilder.Append(" and t.Fperiod=t2.Fperiod and t.Fyear=t2.Fyear and t.FRowType=t2.FRowType ");
                // Only rows with these row-type codes are updated. Rows of any other type keep the
                // FENDQTY and FENDAMOUNT they already hold, and those values still feed the
                // running sum in the next statement.
                stringBuilder.AppendFormat(" and t.FRowType in({0},{1},{2} ,{3},{4} )) ", new object[]
                {
                    2,
                    3,
                    4,
                    6,
                    5
                });
                stringBuilder.Append(" when matched then update set t.FENDQTY=t2.FENDQTY,t.FENDAMOUNT=t2.FENDAMOUNT ");
                lstObject.Add(new SqlObject(stringBuilder.ToString(), new List<SqlParam>
                {

                }));
                stringBuilder.Clear();
                // Self-join form of the running balance. Row b's new FENDAMOUNT is the sum of
                // a.FENDAMOUNT over all rows a with the same dimension, material, expense and
                // stock status and with a.FNUMBER <= b.FNUMBER. For example, FNUMBER 1, 2, 3 with
                // amounts 10, −4, 6 become 10, 6, 12. Only the amount is accumulated in this
                // branch; FENDQTY keeps the value from the first MERGE.
                if (!isSumOverOrderBy)
                {
                    // 累计余额
                    stringBuilder.AppendFormat(" merge {1} into {0} t using ", materTableName, string.Format(this.cardinarySql, "T", this.tempDataCount));
                    // The explicit hint text gives both aliases of the self-join the temp row
                    // count as their expected cardinality.
                    stringBuilder.AppendFormat(" ( select {0} b.FDIMID,b.FBILLNO,b.FBILLENTRYID,b.FINOUTKEY,b.FRowType,b.FBILLSEQ,b.FEXPENSEID, ", string.Format("/*+ cardinality(a {0}) cardinality(b {0}) */", this.tempDataCount));
                    stringBuilder.AppendFormat(" sum(a.FENDAMOUNT) as FENDAMOUNT ", new object[0]);
                    stringBuilder.AppendFormat(" from {0} a inner join {1} b ", materTableName, materTableName);
                    stringBuilder.AppendFormat(" on a.FDIMID=b.FDIMID and a.FMATERIALID=b.FMATERIALID and a.FEXPENSEID=b.FEXPENSEID and a.FSTOCKSTATUSID=b.FSTOCKSTATUSID ", new object[0]);
                    stringBuilder.AppendFormat(" and a.FNUMBER<=b.FNUMBER ", new object[0]);
                    stringBuilder.AppendFormat(" group by b.FDIMID ,b.FBILLNO,b.FBILLENTRYID ,b.FINOUTKEY,b.FRowType,b.FBILLSEQ,b.FEXPENSEID ) m ", new object[0]);
                    stringBuilder.AppendFormat(" on (t.FDIMID=m.FDIMID and t.FBILLNO=m.FBILLNO and t.FBILLENTRYID=m.FBILLENTRYID and t.FRowType=m.FRowTYpe", new object[0]);
                    stringBuilder.AppendFormat(" and t.FBILLSEQ=m.FBILLSEQ and t.FEXPENSEID=m.FEXPENSEID) ", new object[0]);
                    stringBuilder.AppendFormat(" when matched then update set t.FENDAMOUNT=m.FENDAMOUNT ", new object[0]);
                }
                else
                {
                    // 累计余额
                    stringBuilder.AppendFormat(" merge {1} into {0} t using ( ", materTableName, string.Format(this.cardinarySql, "T", this.tempDataCount));
                    // Window form for expense rows. The running sum is partitioned by FEXPENSEID
                    // only and ordered by FNUMBER. It is matched back to the target row through
                    // FNUMBER alone, so FNUMBER has to identify one row for the update to be
                    // unambiguous.
                    stringBuilder.AppendFormat(" select {0} T1.FNUMBER, ", string.Format(this.cardinarySql, "T1", this.tempDataCount));
                    stringBuilder.AppendFormat(" to_decimal(Sum(T1.FENDAMOUNT) over(partition by T1.FEXPENSEID order by T1.FNUMBER),28,10) FENDAMOUNT from {0} T1 ) m ", materTableName);
                    stringBuilder.AppendFormat(" on (t.FNUMBER=m.FNUMBER) ", new object[0]);
                    stringBuilder.AppendFormat(" when matched then update set t.FENDAMOUNT=m.FENDAMOUNT ", new object[0]);
                }
                lstObject.Add(new SqlObject(stringBuilder.ToString(), new List<SqlParam>
                {

                }));
                stringBuilder.Clear();
            }
            else
            {
                // Same per-row movement MERGE as the expense branch, minus FEXPENSEID in the
                // grouping and match keys. End = existing end + received − sent, limited to the
                // same row-type codes.
                stringBuilder.AppendFormat(" merge {1} into {0} t using ", materTableName, string.Format(this.cardinarySql, "T", this.tempDataCount));
                stringBuilder.AppendFormat(" (select {0} t1.Fyear,t1.Fperiod, t1.FDIMID,t1.FMATERIALID,t1.FBILLNO,t1.FBILLENTRYID,t1.FBILLSEQ,t1.FINOUTKEY,t1.FRowType,", string.Format(this.cardinarySql, "T1", this.tempDataCount));
                stringBuilder.Append(" sum(isnull(t1.FENDQTY,0)+ isnull(t1.FRECEIVEQTY,0)- isnull(t1.FSENDQTY,0)) as FENDQTY, ");
                stringBuilder.Append(" sum(isnull(t1.FENDAMOUNT,0)+ isnull(t1.FRECEIVEAMOUNT,0)- isnull(t1.FSENDAMOUNT,0)) as FENDAMOUNT ");
                stringBuilder.AppendFormat(" from {0} t1 ", materTableName);
                stringBuilder.Append(" group by t1.Fyear,t1.Fperiod,t1.FDIMID,t1.FMATERIALID,t1.FBILLNO,t1.FBILLENTRYID,t1.FINOUTKEY,t1.FRowType,t1.FBILLSEQ) t2  ");
                stringBuilder.Append(" on (t.FDIMID=t2.FDIMID  and t.FMATERIALID=t2.FMATERIALID  ");
                stringBuilder.Append(" and t.FBILLNO=t2.FBILLNO and t.FBILLENTRYID=t2.FBILLENTRYID and t.FBILLSEQ=t2.FBILLSEQ ");
                stringBuilder.Append(" and t.Fperiod=t2.Fperiod and t.Fyear=t2.Fyear and t.FRowType=t2.FRowType ");
                stringBuilder.AppendFormat(" and t.FRowType in({0},{1},{2} ,{3},{4} )) ", new object[]
                {
                    2,
                    3,
                    4,
                    6,
                    5
                });
                stringBuilder.Append(" when matched then update set t.FENDQTY=t2.FENDQTY,t.FENDAMOUNT=t2.FENDAMOUNT ");
                lstObject.Add(new SqlObject(stringBuilder.ToString(), new List<SqlParam>
                {

                }));
                stringBuilder.Clear();
                if (!isSumOverOrderBy)
                {
                    // 累计余额
                    stringBuilder.AppendFormat(" merge {1} into {0} t using ", materTableName, string.Format(this.cardinarySql, "T", this.tempDataCount));
                    // Self-join form for material rows. It accumulates both quantity and amount
                    // over rows with the same dimension, material and stock status and an FNUMBER
                    // at or below the row's own. It groups and matches on FINOUTKEY instead of
                    // FRowType.
                    stringBuilder.AppendFormat(" (select {0} b.FDIMID,b.FBILLNO,b.FBILLENTRYID,b.FBILLSEQ,b.FINOUTKEY, ", string.Format("/*+ cardinality(a {0}) cardinality(b {0}) */", this.tempDataCount));
                    stringBuilder.AppendFormat(" sum(a.FENDQTY) as FENDQTY,to_decimal(sum(a.FENDAMOUNT),28,10) as FENDAMOUNT ", new object[0]);
                    stringBuilder.AppendFormat(" from {0} a inner join {1} b ", materTableName, materTableName);
                    stringBuilder.AppendFormat(" on a.FDIMID=b.FDIMID and a.FMATERIALID=b.FMATERIALID and a.FSTOCKSTATUSID=b.FSTOCKSTATUSID", new object[0]);
                    stringBuilder.AppendFormat(" and a.FNUMBER<=b.FNUMBER ", new object[0]);
                    stringBuilder.AppendFormat(" group by b.FDIMID ,b.FBILLNO,b.FBILLENTRYID,b.FBILLSEQ,b.FINOUTKEY ) m ", new object[0]);
                    stringBuilder.AppendFormat(" on (t.FDIMID=m.FDIMID and t.FBILLNO=m.FBILLNO and t.FBILLENTRYID=m.FBILLENTRYID ", new object[0]);
                    stringBuilder.AppendFormat(" and t.FBILLSEQ=m.FBILLSEQ and t.FINOUTKEY=m.FINOUTKEY) ", new object[0]);
                    stringBuilder.AppendFormat(" when matched then update set t.FENDQTY=m.FENDQTY,t.FENDAMOUNT=m.FENDAMOUNT, ", new object[0]);
                    // Price is amount divided by quantity, rounded to 10 decimals, or 0 when the
                    // running quantity is 0. For example, quantity 4 and amount 10 give a price of
                    // 2.5.
                    stringBuilder.AppendFormat(" t.FENDPRICE = case m.FENDQTY when 0 then 0 else round(m.FENDAMOUNT/m.FENDQTY,10) end ", new object[0]);
                }
                else
                {
                    // 累计余额
                    stringBuilder.AppendFormat(" merge {1} into {0} t using ( ", materTableName, string.Format(this.cardinarySql, "T", this.tempDataCount));
                    // Window form for material rows. The OVER clause has no PARTITION BY, so
                    // quantity and amount accumulate across the whole temp table in FNUMBER order.
                    // Each result is matched back by FNUMBER.
                    stringBuilder.AppendFormat(" select {0} T1.FNUMBER,Sum(T1.FENDQTY) over(order by T1.FNUMBER) FENDQTY,", string.Format(this.cardinarySql, "T1", this.tempDataCount));
                    stringBuilder.AppendFormat(" to_decimal(Sum(T1.FENDAMOUNT) over(order by T1.FNUMBER),28,10) FENDAMOUNT from {0} T1 ) m ", materTableName);
                    stringBuilder.AppendFormat(" on (t.FNUMBER=m.FNUMBER) ", new object[0]);
                    stringBuilder.AppendFormat(" when matched then update set t.FENDQTY=m.FENDQTY,t.FENDAMOUNT=m.FENDAMOUNT, ", new object[0]);
                    stringBuilder.AppendFormat(" t.FENDPRICE = case m.FENDQTY when 0 then 0 else round(m.FENDAMOUNT/m.FENDQTY,10) end ", new object[0]);
                }
                lstObject.Add(new SqlObject(stringBuilder.ToString(), new List<SqlParam>
                {

                }));
                stringBuilder.Clear();
            }
            // Both queued MERGE statements are sent together. The running-balance statement
            // depends on the first one having already rewritten FENDQTY and FENDAMOUNT.
            FINDBUtils.ExecuteBatchNoTimeOut(Context, lstObject);
        }

        /// <summary>
        /// 插入总计数据
        /// </summary>
        /// <param name="materTableName"></param>
        private void InsertTotalData(string materTableName, long dimId)
        {
            // Appends total rows in a chain, where each statement reads the rows an earlier one
            // inserted. Row type 8 is built from detail rows. Types 10, 7 and 12 are then built
            // from type 8. Type 9 comes from types 1 and 10, and type 11 from types 1 and 12.
            // Finally, type 11 rows take their end balance from type 9 or from a stored balance.
            // Reordering the list would leave later statements reading rows that do not exist yet.
            StringBuilder stringBuilder = new StringBuilder();
            List<SqlObject> lstObject = new List<SqlObject>();
            // 月合计
            stringBuilder.AppendFormat(" insert /*+append*/ into {0}", materTableName);
            // First insert: sums receipts and issues over rows whose FINOUTKEY is one of the
            // listed codes, grouped by dimension, bill number, year and period. Each group becomes
            // one FISTOTAL 1 row with FINOUTKEY 7 and row type 8. Unit prices are amount/qty
            // rounded to 10 decimals, or 0 when qty is 0. For example, 100 over 8 gives 12.5.
            stringBuilder.Append(" (FYear,FPeriod,FISTOTAL,FDIMID,FINOUTKEY,FRowType,FRECEIVEQTY,FRECEIVEAMOUNT,FSENDQTY,FSENDAMOUNT,FRECEIVEPRICE,FSENDPRICE ,FQtyDigits)");
            stringBuilder.Append(" select FYear,FPeriod,1 as FISTOTAL,FDIMID,FINOUTKEY,FRowType,AllReceiveQty,AllReceiveAmt,AllSendQty,AllSendAmt ");
            stringBuilder.Append(" ,case when AllReceiveQty= 0 then 0 else round(AllReceiveAmt/AllReceiveQty,10)  end as AllReceivePrice ");
            stringBuilder.Append(" ,case when AllSendQty= 0 then 0 else round(AllSendAmt/AllSendQty,10)  end as AllSendPrice,FQtyDigits ");
            stringBuilder.AppendFormat(" from( select FYear,FPeriod,FDIMID, {0} as FINOUTKEY,{1} as FROWTYPE, sum(FRECEIVEQTY) as AllReceiveQty,to_decimal(sum(FRECEIVEAMOUNT),28,10) as AllReceiveAmt,sum(FSENDQTY) as AllSendQty,to_decimal(sum(FSENDAMOUNT),28,10) as AllSendAmt,Max(FQtyDIgits) as FQtyDigits ", 7, 8);
            stringBuilder.AppendFormat(" From {0}", materTableName);
            stringBuilder.AppendFormat(" where FINOUTKEY in({0},{1},{2} ,{3},{4} ) ", new object[]
            {
                2,
                3,
                4,
                6,
                5
            });
            stringBuilder.Append(" group by FDIMID,FBILLNO,FYear,FPeriod ) t ");
            lstObject.Add(new SqlObject(stringBuilder.ToString(), new List<SqlParam>
            {

            }));
            stringBuilder.Clear();
            // 期间合计
            stringBuilder.AppendFormat(" insert /*+append*/ into {0}", materTableName);
            // Rolls all type-8 rows of a dimension into one FISTOTAL 2 row of type 10 with
            // FINOUTKEY 9. No year or period is written, so this row spans the whole queried
            // range.
            stringBuilder.Append(" (FISTOTAL,FDIMID,FINOUTKEY,FRowType,FRECEIVEQTY,FRECEIVEAMOUNT,FSENDQTY,FSENDAMOUNT,FRECEIVEPRICE,FSENDPRICE,FQtyDigits) ");
            stringBuilder.Append(" select 2 as FISTOTAL,FDIMID,FINOUTKEY,FRowType,AllReceiveQty,AllReceiveAmt,AllSendQty,AllSendAmt ");
            stringBuilder.Append(" ,case when AllReceiveQty= 0 then 0 else round(AllReceiveAmt/AllReceiveQty,10)  end as AllReceivePrice ");
            stringBuilder.Append(" ,case when AllSendQty= 0 then 0 else round(AllSendAmt/AllSendQty,10)  end as AllSendPrice,FQtyDIgits ");
            stringBuilder.AppendFormat(" from( select FDIMID, {0} as FINOUTKEY,{1} as FROWTYPE, sum(FRECEIVEQTY) as AllReceiveQty,to_decimal(sum(FRECEIVEAMOUNT),28,10) as AllReceiveAmt,sum(FSENDQTY) as AllSendQty,to_decimal(sum(FSENDAMOUNT),28,10) as AllSendAmt,max(FQtyDIgits) as FQtyDigits ", 9, 10);
            stringBuilder.AppendFormat(" From {0}", materTableName);
            stringBuilder.AppendFormat(" where FRowType={0} group by FDIMID ) t ", 8);
            lstObject.Add(new SqlObject(stringBuilder.ToString(), new List<SqlParam>
            {

            }));
            stringBuilder.Clear();
            // 月总计
            stringBuilder.AppendFormat(" insert /*+append*/ into {0}", materTableName);
            // Rolls type-8 rows up per year, period and dimension into type-7 rows. These carry a
            // blank bill number and FORDERSEQ 10000. Quantities are summed as plain sums, while
            // amounts are fixed to 28 digits with 10 decimals.
            stringBuilder.Append(" (FYear,FPeriod,FISTOTAL,FDIMID,FBILLNO,FINOUTKEY,FRowType,FORDERSEQ,FRECEIVEAMOUNT,FSENDAMOUNT,FReceiveQty,FSendQty,FReceivePrice,FSendPrice, FQtyDigits) ");
            stringBuilder.Append(" select FYear,FPeriod,2 FISTOTAL,FDIMID,N' ' as FBILLNO,FINOUTKEY,FRowTYpe,10000,AllReceiveAmt,AllSendAmt, ");
            stringBuilder.AppendFormat(" FReceiveQty,FSendQty,case when FReceiveQty = 0 then 0 else Round(AllReceiveAmt/FReceiveQty,10) end as FReceivePrice, ", new object[0]);
            stringBuilder.AppendFormat(" case when FSendQty = 0 then 0 else Round(AllSendAmt/FSendQty,10) end as FSendPrice, FQtyDigits  ", new object[0]);
            stringBuilder.AppendFormat(" from (select FYear,FPeriod, FDIMID, {0} as FINOUTKEY,{1} as FROWTYPE, to_decimal(sum(FRECEIVEAMOUNT),28,10) as AllReceiveAmt,to_decimal(sum(FSENDAMOUNT),28,10) as AllSendAmt,sum(FReceiveQty) as FReceiveQty,sum(FSendQty) as FSendQty,max(FQtyDIgits) as FQtyDigits  ", 6, 7);
            stringBuilder.AppendFormat(" From {0}", materTableName);
            stringBuilder.AppendFormat(" where  FRowTYpe={0} group by FYear,FPeriod,FDIMID ) t ", 8);
            lstObject.Add(new SqlObject(stringBuilder.ToString(), new List<SqlParam>
            {

            }));
            stringBuilder.Clear();
            // 年总计
            stringBuilder.AppendFormat(" insert /*+append*/ into {0}", materTableName);
            // Rolls type-8 rows up per year and dimension into FISTOTAL 3... correction: into
            // FISTOTAL 2 rows of type 12 with FINOUTKEY 11. Prices follow the same zero-quantity
            // rule as above.
            stringBuilder.Append(" (FYear,FISTOTAL,FDIMID,FINOUTKEY,FRowType,FRECEIVEQTY,FRECEIVEAMOUNT,FSENDQTY,FSENDAMOUNT,FRECEIVEPRICE,FSENDPRICE,FQtyDigits) ");
            stringBuilder.Append(" select FYear,2 as FISTOTAL,FDIMID,FINOUTKEY,FRowType,AllReceiveQty,AllReceiveAmt,AllSendQty,AllSendAmt ");
            stringBuilder.Append(" ,case when AllReceiveQty= 0 then 0 else round(AllReceiveAmt/AllReceiveQty,10)  end as AllReceivePrice ");
            stringBuilder.Append(" ,case when AllSendQty= 0 then 0 else round(AllSendAmt/AllSendQty,10)  end as AllSendPrice,FQtyDIgits ");
            stringBuilder.AppendFormat(" from( select FYear,FDIMID, {0} as FINOUTKEY,{1} as FROWTYPE, sum(FRECEIVEQTY) as AllReceiveQty,to_decimal(sum(FRECEIVEAMOUNT),28,10) as AllReceiveAmt,sum(FSENDQTY) as AllSendQty,to_decimal(sum(FSENDAMOUNT),28,10) as AllSendAmt,max(FQtyDIgits) as FQtyDigits ", 11, 12);
            stringBuilder.AppendFormat(" From {0}", materTableName);
            stringBuilder.AppendFormat(" where FRowType={0} group by FYear,FDIMID) t ", 8);
            lstObject.Add(new SqlObject(stringBuilder.ToString(), new List<SqlParam>
            {

            }));
            stringBuilder.Clear();
            // 合计
            stringBuilder.AppendFormat(" insert /*+append*/ into {0}", materTableName);
            // Builds one type-9 row per dimension from the type-1 rows' end balances plus the
            // type-10 period movement. The type-1 rows contribute 0 receipts and issues. Material
            // id, name and model are taken with MAX. For example, end qty 10 plus 5 received minus
            // 3 sent gives 12.
            stringBuilder.Append(" (FISTOTAL,FDIMID,FMATERIALID,FMATERIALNAME,FMODEL,FINOUTKEY,FRowType,FENDQTY,FENDAMOUNT,FENDPRICE,FQtyDigits) ");
            stringBuilder.AppendFormat(" select 3 as FISTOTAL,FDIMID,FMATERIALID,FMATERIALNAME,FMODEL,{0} as FINOUTKEY,{1} as FROWTYPE ", 8, 9);
            // This end price is not rounded. It is 0 when either the quantity or the amount is 0.
            stringBuilder.Append(" ,FENDQTY,FENDAMOUNT,case when FENDQTY=0 or FENDAMOUNT=0 then 0 else FENDAMOUNT/FENDQTY end as FENDPRICE,FQtyDigits");
            stringBuilder.Append(" from (select FDIMID,max(FMATERIALID)FMATERIALID,max(FMATERIALNAME)FMATERIALNAME,max(FMODEL)FMODEL,sum(isnull(FENDQTY,0))+sum(FRECEIVEQTY)-sum(FSENDQTY) as FENDQTY ");
            stringBuilder.Append(" ,to_decimal(sum(isnull(FENDAMOUNT,0)),28,10)+to_decimal(sum(FRECEIVEAMOUNT),28,10)- to_decimal(sum(FSENDAMOUNT),28,10) as FENDAMOUNT,max(FQtyDigits) as FQtyDigits ");
            stringBuilder.AppendFormat("  from (select FDIMID,FMATERIALID,FMATERIALNAME,FMODEL,0 as FRECEIVEQTY,0 as FRECEIVEAMOUNT, 0 as FSENDQTY, 0 as FSENDAMOUNT ,FENDQTY,FENDAMOUNT,FQtyDigits from {0} where FRowType={1} ", materTableName, 1);
            stringBuilder.AppendFormat(" union select FDIMID,FMATERIALID,FMATERIALNAME,FMODEL,FRECEIVEQTY,FRECEIVEAMOUNT, FSENDQTY, FSENDAMOUNT ,FENDQTY,FENDAMOUNT,FQtyDigits from {0} where FRowType={1} ", materTableName, 10);
            stringBuilder.Append(" ) tmp group by FDIMID ) t ");
            lstObject.Add(new SqlObject(stringBuilder.ToString(), new List<SqlParam>
            {

            }));
            stringBuilder.Clear();
            // 年合计
            stringBuilder.AppendFormat(" insert /*+append*/ into {0}", materTableName);
            // Builds type-11 rows per year and dimension from the type-1 and type-12 rows'
            // receipts and issues. The expense name column is filled from strSum. End quantity,
            // amount and price start at 0 and are filled by the updates that follow.
            stringBuilder.Append(" (FYear,FISTOTAL,FDIMID,FBillNo,FINOUTKEY,FRowType,FEXPENSEID,FEXPENSENAME,FRECEIVEQTY,FRECEIVEAMOUNT,FSENDQTY,FSENDAMOUNT,FRECEIVEPRICE,FSENDPRICE,FENDQTY,FENDAMOUNT,FENDPRICE,FQtyDigits) ");
            stringBuilder.AppendFormat(" select FYear,2 as FISTOTAL,FDIMID,N' ' as FBillNo , {0} as FINOUTKEY,{1} as FROWTYPE,N' ' as FEXPENSEID , N'{2}' as FEXPENSENAME,FRECEIVEQTY,FRECEIVEAMOUNT,FSENDQTY,FSENDAMOUNT, ", 10, 11, strSum);
            stringBuilder.Append(" case when FRECEIVEQTY=0 or FRECEIVEAMOUNT=0 then 0 else FRECEIVEAMOUNT/FRECEIVEQTY end as FRECEIVEPRICE,case when FSENDQTY=0 or FSENDAMOUNT=0 then 0 else FSENDAMOUNT/FSENDQTY end as FSENDPRICE,FENDQTY,FENDAMOUNT,0 as FENDPRICE,FQtyDigits ");
            stringBuilder.Append(" from (select FYear,FDIMID,sum(isnull(FRECEIVEQTY,0)) as FRECEIVEQTY , to_decimal(sum(isnull(FRECEIVEAMOUNT,0)),28,10) as FRECEIVEAMOUNT,");
            stringBuilder.Append("  sum(isnull(FSENDQTY,0)) as FSENDQTY, to_decimal(sum(isnull(FSENDAMOUNT,0)),28,10) as FSENDAMOUNT,0 as FENDQTY,0 as FENDAMOUNT,max(FQtyDIgits) as FQtyDigits ");
            stringBuilder.AppendFormat(" from {0}", materTableName);
            stringBuilder.AppendFormat(" where FRowType in ({0},{1} ) group by FYear,FDIMID ) t  ", 1, 12);
            lstObject.Add(new SqlObject(stringBuilder.ToString(), new List<SqlParam>
            {

            }));
            stringBuilder.Clear();
            // For type-11 rows of EndYear, copies FENDAMOUNT, FENDPRICE and FENDQTY from the first
            // type-9 row returned by the subquery.
            stringBuilder.AppendFormat(" update {0} as t0 set (FENDAMOUNT,FENDPRICE,FENDQTY) = (select top 1 FENDAMOUNT,FENDPRICE,FENDQTY from {0} as t1 ", materTableName);
            stringBuilder.AppendFormat("where t1.frowtype = {0}) where t0.frowtype = {1} and t0.FYear={2} ", 9, 11, this.EndYear);
            lstObject.Add(new SqlObject(stringBuilder.ToString(), new List<SqlParam>
            {

            }));
            stringBuilder.Clear();
            // 跨年更新年期末余额
            if (this.Year != this.EndYear)
            {
                stringBuilder.AppendFormat(" UPDATE {0} AS T0 SET (FENDQTY,FENDAMOUNT,FENDPRICE)=(", materTableName);
                stringBuilder.AppendFormat(" select iv.FQty AS FQTY,iv.FAMOUNT AS FAmount,CASE WHEN iv.FQty=0 THEN 0 ELSE iv.FAMOUNT/iv.FQty END AS FRPICE ", new object[0]);
                stringBuilder.AppendFormat(" from {0} iv", base.GetTable("T_HS_InivBalance", false));
                stringBuilder.AppendFormat(" inner join {0} ag on ag.fid=iv.fid", "T_HS_OUTACCTG");
                stringBuilder.AppendFormat(" inner join {0} dim on iv.FDimeEntryId = dim.FEntryId", "T_HS_InivStockDimension");
                // Balances are filtered by FEndInitKey '0' and by the dimension entry passed in as
                // dimId. If no balance row matches, the scalar subquery yields no row, and the SET
                // assigns nulls.
                stringBuilder.AppendFormat(" where iv.FEndInitKey='{0}' and dim.FEntryId={1} AND ag.FYear=T0.FYear+1 and ag.FPeriod=1 ", 0, dimId);
                stringBuilder.AppendFormat(") where T0.FYear<{0} and frowtype={1}", this.EndYear, 11);
                lstObject.Add(new SqlObject(stringBuilder.ToString(), new List<SqlParam>
                {

                }));
                stringBuilder.Clear();
            }
            // Runs the whole chain of inserts and updates as one batch.
            FINDBUtils.ExecuteBatchNoTimeOut(Context, lstObject);
        }

        /// <summary>
        /// 绑定过滤条件[形式字符串]
        /// </summary>
        private string BindFilterSQL(string asTableName, DynamicObject filterDyo, string filetrKey, bool needPeriodFilter = false)
        {
            // Every condition is added with a leading " and", so the result must be appended after
            // an existing WHERE clause. It is an empty string when no filter applies. The caller's
            // query must expose the aliases referenced here: AG, MAT, rang, stockdim and mat_T for
            // the "list" branch, or asTableName for the other branch.
            StringBuilder sqlBuilder = new StringBuilder();
            if (needPeriodFilter == true)
            {
                // The year/period condition is built for the alias AG and only when
                // needPeriodFilter is true.
                sqlBuilder.Append(this.GetYearPeriodFilter("AG"));
            }
            // The key "list" selects material, range, stock, category and stock-dimension filters.
            // Any other key selects the expense-number range on asTableName.
            if (filetrKey == "list")
            {
                // 获取物料过滤条件
                DynamicObject materStartDyo = filterDyo["MATERIALID"] as DynamicObject;
                DynamicObject materEndDyo = filterDyo["ENDMATERIALID"] as DynamicObject;
                if (materStartDyo != null)
                {
                    // Number bounds are embedded as N'...' literals with single quotes doubled, so
                    // a number like A'1 is written as A''1 and the literal stays closed. Either
                    // bound may be missing, giving an open-ended range.
                    sqlBuilder.AppendFormat(" and MAT.FNUMBER >= N'{0}'", Convert.ToString(materStartDyo["Number"]).Replace("'", "''"));
                }
                if (materEndDyo != null)
                {
                    sqlBuilder.AppendFormat(" and MAT.FNUMBER <= N'{0}'", Convert.ToString(materEndDyo["Number"]).Replace("'", "''"));
                }
                // 核算范围
                DynamicObject accRangeDyo = filterDyo["ACCTGRANGEID"] as DynamicObject;
                if (accRangeDyo != null)
                {
                    // Ids are converted to Int64 before being written into the SQL, so only
                    // numeric text reaches the statement.
                    sqlBuilder.AppendFormat(" and rang.FACCTGRANGEID = {0} ", Convert.ToInt64(accRangeDyo["Id"]));
                }
                // 仓库
                DynamicObject stockDyo = filterDyo["STOCKID"] as DynamicObject;
                if (stockDyo != null)
                {
                    sqlBuilder.AppendFormat(" and stockdim.FSTOCKID = {0}", Convert.ToInt64(stockDyo["Id"]));
                }
                DynamicObject materTypeDyo = filterDyo.GetValue<DynamicObject>("MATERTYPE");
                if (materTypeDyo != null)
                {
                    sqlBuilder.AppendFormat(" and mat_T.FCATEGORYID ={0}", materTypeDyo.GetValue<long>("Id"));
                }

                DynamicObject stockorgDyo = filterDyo["STOCKORGID"] as DynamicObject;
                DynamicObject ownerDyo = filterDyo["OWNERID"] as DynamicObject;
                DynamicObjectCollection stockStatus = filterDyo["STOCKSTATUSID"] as DynamicObjectCollection;
                // In the Fuc01 display mode, stock organization, owner and stock status have no
                // matching columns to filter. If any of them is set, "1=2" is appended, which
                // makes the query return no rows.
                if (this._dispalyDimType == InOutStockDetailService.DisplayDimType.Fuc01)
                {
                    if (stockorgDyo != null || ownerDyo != null || !stockStatus.IsEmpty<DynamicObject>())
                    {
                        sqlBuilder.AppendFormat(" and 1=2 ", new object[0]);
                    }
                }
                else
                {
                    if (stockorgDyo != null)
                    {
                        sqlBuilder.AppendFormat(" and stockdim.FSTOCKORGID = {0}", Convert.ToInt64(stockorgDyo["Id"]));
                    }
                    if (ownerDyo != null)
                    {
                        sqlBuilder.AppendFormat(" and stockdim.FCARGOOWNERID = {0}", Convert.ToInt64(ownerDyo["Id"]));
                    }
                    if (!stockStatus.IsEmpty<DynamicObject>())
                    {
                        // Selected stock statuses are joined into an IN list. For example, ids 101
                        // and 102 produce "in (101,102)".
                        string stockstatus = string.Join(",", from a in stockStatus
                                                              select a["STOCKSTATUSID_Id"]);
                        sqlBuilder.AppendFormat(" and stockdim.FSTOCKSTATUSID in ({0})", stockstatus);
                    }
                }
            }
            else
            {
                // 获取非物料费用过滤条件
                DynamicObject startGoodDyo = filterDyo["EXPENID"] as DynamicObject;
                // Expense bounds use the same quote doubling as the material bounds, but are
                // applied to the caller-supplied table alias.
                DynamicObject endGoodDyo = filterDyo["ENDEXPENID"] as DynamicObject;
                if (startGoodDyo != null)
                {
                    sqlBuilder.AppendFormat(" and {0}.FNUMBER >= N'{1}'", asTableName, Convert.ToString(startGoodDyo["Number"]).Replace("'", "''"));
                }
                if (endGoodDyo != null)
                {
                    sqlBuilder.AppendFormat(" and {0}.FNUMBER <= N'{1}'", asTableName, Convert.ToString(endGoodDyo["Number"]).Replace("'", "''"));
                }
            }
            // The caller receives only the concatenated condition text. It contains no parameters,
            // because every value has been written inline.
            return sqlBuilder.ToString();
        }
        #endregion
    }
}

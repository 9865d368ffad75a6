/*
 * Rolls up the rows already staged in one report table into subtotal, period, year and whole-range
 * total rows, each family marked by its own FRowType and FINOUTKEY codes. For a range spanning
 * several years, it also reads closing balances from the stock balance tables. A single private
 * method writes every statement as SQL text into one list, with values placed inline and empty
 * parameter lists. Nothing reaches the database until that list is passed to
 * FINDBUtils.ExecuteBatchNoTimeOut at the end. Later statements read rows that earlier ones insert
 * (type 8 feeds types 7, 10, 12 and 13; types 10, 12 and 13 feed 9 and 11), so the list order
 * follows those dependencies.
 */
using System.Collections.Generic;
using System.Text;
using Kingdee.BOS;
using Kingdee.BOS.App.Data;
using IxbeNo.FIN.App.Core;
using IxbeNo.FIN.App.Core.SplitTable;

namespace IxbeNo.FIN.HS.App.Report
{
    public partial class InOutStockDetailService : AbstratCostReport
    {
        /// <summary>
        /// materTableName is both the source and the target of every insert, and dimId is written
        /// into the multi-year balance lookups as the dimension entry id. Throughout, FEXPENSEID
        /// splits the rows: a blank value marks material-level rows, written with FISTOTAL 2 and
        /// often with strSum as FEXPENSENAME; a non-blank value marks per-expense rows, written
        /// with FISTOTAL 1.
        /// </summary>
        private void InsertExpenTotalData(string materTableName, long dimId)
        {
            // One builder is reused for every statement, so it must be cleared after each Add;
            // otherwise the next statement would be appended to the previous SQL text.
            StringBuilder sb = new StringBuilder();
            // Statements are queued here in the order their inputs become available, because later
            // ones read rows that earlier ones insert.
            List<SqlObject> insertList = new List<SqlObject>();

            #region 汇总 期初+上期收发存 +本期收发存

            // Per-expense subtotals: detail rows with an expense id are summed per year, period,
            // dimension, bill number and expense, then written back as FRowType 8 (FINOUTKEY 7)
            // with a blank bill number.
            sb.AppendFormat(" insert /*+append*/ into {0}", materTableName);
            sb.Append(" ( ");
            sb.Append(" FYear,FPeriod,FISTOTAL,FDIMID,FBILLNO,FEXPENSEID,FEXPENSENAME,FINOUTKEY,FRowType,FRECEIVEAMOUNT,FSENDAMOUNT,FReceiveQty,FSendQty ");
            sb.Append(" )");
            sb.Append(" select FYear,FPeriod,1 as FISTOTAL,FDIMID,FBILLNO,FEXPENSEID,FEXPENSENAME,FINOUTKEY,FRowType,AllReceiveAmt,AllSendAmt,AllReceiveQty,AllSendQty ");
            sb.AppendFormat(" from (select FYear,FPeriod,FDIMID, N' ' as FBILLNO,FEXPENSEID,FEXPENSENAME, {0} as FINOUTKEY,{1} as FROWTYPE, sum(FRECEIVEAMOUNT) as AllReceiveAmt,sum(FSENDAMOUNT) as AllSendAmt,sum(FReceiveQty) as AllReceiveQty,sum(FSendQty) as AllSendQty", 7, 8);
            sb.AppendFormat(" From {0}", materTableName);
            // Only types 2 to 6 are read, so type 1 rows and every total type this method inserts
            // (7 and above) stay out of these subtotals.
            sb.AppendFormat(" where FRowTYpe in({0},{1},{2} ,{3},{4}) and FEXPENSEID<>N' '  ", 2, 3, 4, 6, 5);
            sb.Append(" group by FYear,FPeriod,FDIMID,FBILLNO,FEXPENSEID,FEXPENSENAME");
            sb.Append(" ) t ");
            insertList.Add(new SqlObject(sb.ToString(), new List<SqlParam>()));
            sb.Clear();
            // Same subtotal as above for rows without an expense, this time carrying quantities,
            // unit prices and the strSum label.
            sb.AppendFormat(" insert /*+append*/ into {0}", materTableName);
            sb.Append(" ( ");
            sb.Append(" FYear,FPeriod,FISTOTAL,FDIMID,FBillNo,FINOUTKEY,FRowType,FEXPENSEID,FEXPENSENAME,FRECEIVEQTY,FRECEIVEAMOUNT,FSENDQTY,FSENDAMOUNT,FRECEIVEPRICE,FSENDPRICE,FQtyDigits ");
            sb.Append(" )");
            sb.AppendFormat(" select FYear,FPeriod,2 as FISTOTAL,FDIMID,N' ' as FBillNo ,FINOUTKEY,FRowType,N' ' as FEXPENSEID , N'{0}' as FEXPENSENAME,AllReceiveQty,AllReceiveAmt,AllSendQty,AllSendAmt ", strSum);
            // Price is amount divided by quantity, rounded to 10 places, and forced to 0 when the
            // quantity is 0; for example, amount 125 and quantity 40 give 3.125.
            sb.Append(" ,case when AllReceiveQty= 0 then 0 else round(AllReceiveAmt/AllReceiveQty,10)  end as AllReceivePrice ");
            sb.Append(" ,case when AllSendQty= 0 then 0 else round(AllSendAmt/AllSendQty,10)  end as AllSendPrice,FQtyDigits ");
            // Amount sums are cast with to_decimal(...,28,10) before the division above.
            // FQtyDigits takes the largest value in each group.
            sb.AppendFormat(" from( select FYear,FPeriod,FDIMID, {0} as FINOUTKEY,{1} as FROWTYPE, sum(FRECEIVEQTY) as AllReceiveQty,to_decimal(sum(FRECEIVEAMOUNT),28,10) as AllReceiveAmt,sum(FSENDQTY) as AllSendQty,to_decimal(sum(FSENDAMOUNT),28,10) as AllSendAmt,max(FQTYDigits) as FQtyDIgits ", 7, 8);
            sb.AppendFormat(" From {0}", materTableName);
            sb.AppendFormat(" where FRowType in({0},{1},{2} ,{3},{4}) and FEXPENSEID=N' '  ", 2, 3, 4, 6, 5);
            sb.Append(" group by FYear,FPeriod,FDIMID,FBILLNO");
            sb.Append(" ) t ");
            insertList.Add(new SqlObject(sb.ToString(), new List<SqlParam>()));
            sb.Clear();
            // Period totals for material rows: the blank-expense type 8 subtotals are summed per
            // year, period and dimension into type 7 (FINOUTKEY 6) with FORDERSEQ 10000.
            sb.AppendFormat(" insert /*+append*/ into {0}", materTableName);
            sb.Append(" ( ");
            sb.Append(" FYear,FPeriod,FISTOTAL,FDIMID,FBILLNO,FEXPENSEID,FEXPENSENAME,FINOUTKEY,FRowType,FORDERSEQ,FRECEIVEAMOUNT,FSENDAMOUNT,FReceiveQty,FSendQty,FReceivePrice,FSendPrice, FQtyDigits ");
            sb.Append(" )");
            sb.Append(" select FYear,FPeriod,2 as FISTOTAL,FDIMID,N' ' as FBILLNO,FEXPENSEID,FEXPENSENAME,FINOUTKEY,FRowTYpe,10000,AllReceiveAmt,AllSendAmt, ");
            sb.AppendFormat(" FReceiveQty,FSendQty,case when FReceiveQty = 0 then 0 else Round(AllReceiveAmt/FReceiveQty,10) end as FReceivePrice, ");
            sb.AppendFormat(" case when FSendQty = 0 then 0 else Round(AllSendAmt/FSendQty,10) end as FSendPrice,FQtyDigits  ");
            sb.AppendFormat(" from (select FYear,FPeriod, FDIMID, FEXPENSEID,FEXPENSENAME, {0} as FINOUTKEY,{1} as FROWTYPE, to_decimal(sum(FRECEIVEAMOUNT),28,10) as AllReceiveAmt,to_decimal(sum(FSENDAMOUNT),28,10) as AllSendAmt,sum(FReceiveQty) as FReceiveQty,sum(FSendQty) as FSendQty,max(FQtyDIgits) as FQtyDigits  ", 6, 7);
            sb.AppendFormat(" From {0}", materTableName);
            // Reads the type 8 rows inserted by the second statement, so it has to stay after that
            // statement in the list.
            sb.AppendFormat(" where  FRowTYpe={0} and FExpenseID = N' ' ", 8);
            sb.Append(" group by FYear,FPeriod,FDIMID,FEXPENSEID,FEXPENSENAME ");
            sb.Append(" ) t ");
            insertList.Add(new SqlObject(sb.ToString(), new List<SqlParam>()));
            sb.Clear();
            // Same period totals for the per-expense type 8 subtotals, grouped per expense and
            // written with FISTOTAL 1.
            sb.AppendFormat(" insert /*+append*/ into {0}", materTableName);
            sb.Append(" ( ");
            sb.Append(" FYear,FPeriod,FISTOTAL,FDIMID,FBILLNO,FEXPENSEID,FEXPENSENAME,FINOUTKEY,FRowType,FORDERSEQ,FRECEIVEAMOUNT,FSENDAMOUNT,FReceiveQty,FSendQty,FReceivePrice,FSendPrice, FQtyDigits ");
            sb.Append(" )");
            sb.Append(" select FYear,FPeriod,1 as FISTOTAL,FDIMID,N' ' as FBILLNO,FEXPENSEID,FEXPENSENAME,FINOUTKEY,FRowTYpe,10000,AllReceiveAmt,AllSendAmt, ");
            sb.AppendFormat(" FReceiveQty,FSendQty,case when FReceiveQty = 0 then 0 else Round(AllReceiveAmt/FReceiveQty,10) end as FReceivePrice, ");
            sb.AppendFormat(" case when FSendQty = 0 then 0 else Round(AllSendAmt/FSendQty,10) end as FSendPrice,FQtyDigits  ");
            sb.AppendFormat(" from (select FYear,FPeriod, FDIMID, FEXPENSEID,FEXPENSENAME, {0} as FINOUTKEY,{1} as FROWTYPE, to_decimal(sum(FRECEIVEAMOUNT),28,10) as AllReceiveAmt,to_decimal(sum(FSENDAMOUNT),28,10) as AllSendAmt,sum(FReceiveQty) as FReceiveQty,sum(FSendQty) as FSendQty,max(FQtyDIgits) as FQtyDigits  ", 6, 7);
            sb.AppendFormat(" From {0}", materTableName);
            sb.AppendFormat(" where  FRowTYpe={0} and FExpenseID <> N' ' ", 8);
            sb.Append(" group by FYear,FPeriod,FDIMID,FEXPENSEID,FEXPENSENAME ");
            sb.Append(" ) t ");
            insertList.Add(new SqlObject(sb.ToString(), new List<SqlParam>()));
            sb.Clear();
            // Whole-range totals per expense: type 8 rows are summed across all years and periods
            // into type 10 (FINOUTKEY 9). FYear and FPeriod are left unset, and only amounts are
            // carried.
            sb.AppendFormat(" insert /*+append*/ into {0}", materTableName);
            sb.Append(" ( ");
            sb.Append(" FISTOTAL,FDIMID,FBILLNO,FEXPENSEID,FEXPENSENAME,FINOUTKEY,FRowType,FRECEIVEAMOUNT,FSENDAMOUNT ");
            sb.Append(" )");
            sb.Append(" select 1 as FISTOTAL,FDIMID,N' ' as FBILLNO,FEXPENSEID,FEXPENSENAME,FINOUTKEY,FRowTYpe,AllReceiveAmt,AllSendAmt ");
            sb.AppendFormat(" from (select FDIMID, FEXPENSEID,FEXPENSENAME, {0} as FINOUTKEY,{1} as FROWTYPE, sum(FRECEIVEAMOUNT) as AllReceiveAmt,sum(FSENDAMOUNT) as AllSendAmt", 9, 10);
            sb.AppendFormat(" From {0}", materTableName);
            sb.AppendFormat(" where  FRowTYpe={0} and FEXPENSEID<>N' ' ", 8);
            sb.Append(" group by FDIMID,FEXPENSEID,FEXPENSENAME ");
            sb.Append(" ) t ");
            insertList.Add(new SqlObject(sb.ToString(), new List<SqlParam>()));
            sb.Clear();
            // Yearly totals per expense: type 8 rows are summed per year into type 13 (FINOUTKEY
            // 12), keeping both quantities and amounts.
            sb.AppendFormat(" insert /*+append*/ into {0}", materTableName);
            sb.Append(" ( ");
            sb.Append(" FYear,FISTOTAL,FDIMID,FBILLNO,FEXPENSEID,FEXPENSENAME,FINOUTKEY,FRowTYpe,FRECEIVEAMOUNT,FSENDAMOUNT,FReceiveQty,FSendQty ");
            sb.Append(" )");
            sb.Append(" select FYear,1 as FISTOTAL,FDIMID,N' ' as FBILLNO,FEXPENSEID,FEXPENSENAME,FINOUTKEY,FRowType,AllReceiveAmt,AllSendAmt,AllReceiveQty,AllSendQty ");
            sb.AppendFormat(" from (select FYear,FDIMID, FEXPENSEID,FEXPENSENAME, {0} as FINOUTKEY,{1} as FROWTYPE, sum(FRECEIVEAMOUNT) as AllReceiveAmt,sum(FSENDAMOUNT) as AllSendAmt,sum(FReceiveQty) as AllReceiveQty,sum(FSendQty) as AllSendQty", 12, 13);
            sb.AppendFormat(" From {0}", materTableName);
            sb.AppendFormat(" where  FRowType={0} and FEXPENSEID<>N' ' ", 8);
            sb.Append(" group by FYear,FDIMID,FEXPENSEID,FEXPENSENAME ");
            sb.Append(" ) t ");
            insertList.Add(new SqlObject(sb.ToString(), new List<SqlParam>()));
            sb.Clear();
            // Yearly material totals: blank-expense type 8 rows are summed per year into type 12
            // (FINOUTKEY 11) with prices. FExpenseID is written as blank so that later filters on
            // a blank expense match these rows.
            sb.AppendFormat(" insert /*+append*/ into {0}", materTableName);
            sb.Append(" ( ");
            sb.Append(" FYear,FISTOTAL,FDIMID,FINOUTKEY,FRowType,FRECEIVEQTY,FRECEIVEAMOUNT,FSENDQTY,FSENDAMOUNT,FRECEIVEPRICE,FSENDPRICE,FQtyDigits,FExpenseID ");
            sb.Append(" )");
            sb.Append(" select FYear,2 as FISTOTAL,FDIMID,FINOUTKEY,FRowType,AllReceiveQty,AllReceiveAmt,AllSendQty,AllSendAmt ");
            sb.Append(" ,case when AllReceiveQty= 0 then 0 else round(AllReceiveAmt/AllReceiveQty,10)  end as AllReceivePrice ");
            sb.Append(" ,case when AllSendQty= 0 then 0 else round(AllSendAmt/AllSendQty,10)  end as AllSendPrice,FQtyDIgits,FExpenseID");
            sb.AppendFormat(" from( select FYear,FDIMID, {0} as FINOUTKEY,{1} as FROWTYPE, sum(FRECEIVEQTY) as AllReceiveQty,to_decimal(sum(FRECEIVEAMOUNT),28,10) as AllReceiveAmt,sum(FSENDQTY) as AllSendQty,to_decimal(sum(FSENDAMOUNT),28,10) as AllSendAmt,max(FQtyDIgits) as FQtyDigits ,N' ' as FExpenseID", 11, 12);
            sb.AppendFormat(" From {0}", materTableName);
            sb.AppendFormat(" where FRowType={0} and FExpenseID = N' '  ", 8);
            sb.Append(" group by FYear,FDIMID ");
            sb.Append(" ) t ");
            insertList.Add(new SqlObject(sb.ToString(), new List<SqlParam>()));
            sb.Clear();
            // Closing amount per expense for the whole range: the type 1 FENDAMOUNT plus type 10
            // receipts minus type 10 issues, written as type 9 (FINOUTKEY 8).
            sb.AppendFormat(" insert /*+append*/ into {0}", materTableName);
            sb.Append(" ( ");
            sb.Append(" FISTOTAL,FDIMID,FBILLNO,FEXPENSEID,FEXPENSENAME,FINOUTKEY,FRowTYpe,FENDAMOUNT ");
            sb.Append(" )");
            sb.AppendFormat(" select 1 as FISTOTAL,FDIMID,N' ' as FBILLNO,FEXPENSEID,FEXPENSENAME, {0} as FINOUTKEY ,{1} as FROWTYPE", 8, 9);
            sb.Append(" ,FENDAMOUNT");
            sb.Append(" from (");
            sb.Append(" select FDIMID,FEXPENSEID,FEXPENSENAME ");
            sb.Append(" ,sum(isnull(FRECEIVEAMOUNT,0)) as FRECEIVEAMOUNT");
            sb.Append(" ,sum(isnull(FSENDAMOUNT,0)) as FSENDAMOUNT");
            // Example: a type 1 end amount of 100 and type 10 receipts of 30 and issues of 20 give
            // 100 + 30 - 20 = 110. isnull turns a missing value into 0 so that a single null can't
            // make the whole figure null.
            sb.Append(" ,sum(isnull(FENDAMOUNT,0))+sum(isnull(FRECEIVEAMOUNT,0))- sum(isnull(FSENDAMOUNT,0)) as FENDAMOUNT ");
            sb.Append(" from (");
            // The type 1 branch contributes only its FENDAMOUNT; its receipts and issues are
            // replaced by 0 so they are counted only through the type 10 rows.
            sb.AppendFormat(" select FDIMID,FEXPENSEID,FEXPENSENAME,0 as FRECEIVEAMOUNT, 0 as FSENDAMOUNT ,FENDAMOUNT from {0} where FRowTYpe={1} and FEXPENSEID<>N' ' ", materTableName, 1);
            sb.AppendFormat(" union select FDIMID,FEXPENSEID,FEXPENSENAME,FRECEIVEAMOUNT, FSENDAMOUNT ,FENDAMOUNT from {0} where FRowType={1} and FEXPENSEID<>N' ' ", materTableName, 10);
            sb.Append(" ) tmp group by FDIMID,FEXPENSEID,FEXPENSENAME ");
            sb.Append(" ) t ");
            insertList.Add(new SqlObject(sb.ToString(), new List<SqlParam>()));
            sb.Clear();
            // Whole-range material totals as type 10 (FINOUTKEY 9), with no year. The next
            // statement reads these rows, so this one must come first.
            sb.AppendFormat(" insert /*+append*/ into {0}", materTableName);
            sb.Append(" ( ");
            sb.Append(" FISTOTAL,FDIMID,FBillNo,FINOUTKEY,FRowType,FEXPENSEID,FEXPENSENAME,FRECEIVEQTY,FRECEIVEAMOUNT,FSENDQTY,FSENDAMOUNT,FRECEIVEPRICE,FSENDPRICE,FQtyDigits ");
            sb.Append(" )");
            sb.AppendFormat(" select 2 as FISTOTAL,FDIMID,N' ' as FBillNo ,FINOUTKEY,FRowType,N' ' as FEXPENSEID , N'{0}' as FEXPENSENAME,AllReceiveQty,AllReceiveAmt,AllSendQty,AllSendAmt ", strSum);
            sb.Append(" ,case when AllReceiveQty= 0 then 0 else round(AllReceiveAmt/AllReceiveQty,10)  end as AllReceivePrice ");
            sb.Append(" ,case when AllSendQty= 0 then 0 else round(AllSendAmt/AllSendQty,10)  end as AllSendPrice ,FQtyDigits");
            sb.AppendFormat(" from( select FDIMID, {0} as FINOUTKEY,{1} as FROWTYPE, sum(FRECEIVEQTY) as AllReceiveQty,to_decimal(sum(FRECEIVEAMOUNT),28,10) as AllReceiveAmt,sum(FSENDQTY) as AllSendQty,to_decimal(sum(FSENDAMOUNT),28,10) as AllSendAmt,max(FQtyDigits) as FQtyDigits ", 9, 10);
            sb.AppendFormat(" From {0}", materTableName);
            sb.AppendFormat(" where FRowType={0} and FEXPENSEID=N' ' ", 8);
            sb.Append(" group by FDIMID");
            sb.Append(" ) t ");
            insertList.Add(new SqlObject(sb.ToString(), new List<SqlParam>()));

            sb.Clear();
            // Closing quantity and amount for material rows: type 1 end figures plus type 10
            // receipts minus type 10 issues per dimension, written as type 9.
            sb.AppendFormat(" insert /*+append*/ into {0}", materTableName);
            sb.Append(" ( ");
            sb.Append(" FISTOTAL,FDIMID,FBillNo,FINOUTKEY,FRowType,FEXPENSEID,FEXPENSENAME,FENDQTY,FENDAMOUNT,FENDPRICE,FQtyDigits ");
            sb.Append(" )");
            sb.AppendFormat(" select 2 as FISTOTAL,FDIMID,N' ' as FBillNo , {0} as FINOUTKEY,{1} as FROWTYPE,N' ' as FEXPENSEID , N'{2}' as FEXPENSENAME ", 8, 9, strSum);
            // End price is 0 when either the quantity or the amount is 0; otherwise it is the
            // rounded quotient, so quantity 40 and amount 90 give 2.25.
            sb.Append(" ,FENDQTY,FENDAMOUNT,case when FENDQTY=0 or FENDAMOUNT=0 then 0 else round(FENDAMOUNT/FENDQTY,10) end as FENDPRICE,FQtyDigits");
            sb.Append(" from (");
            sb.Append(" select FDIMID, sum(isnull(FENDQTY,0))+sum(FRECEIVEQTY)-sum(FSENDQTY) as FENDQTY ");
            sb.Append(" ,to_decimal(sum(isnull(FENDAMOUNT,0)),28,10)+to_decimal(sum(FRECEIVEAMOUNT),28,10)- to_decimal(sum(FSENDAMOUNT),28,10) as FENDAMOUNT,max(FQtyDigits) as FQtyDigits ");
            sb.Append(" from (");
            sb.AppendFormat(" select FDIMID,0 as FRECEIVEQTY,0 as FRECEIVEAMOUNT, 0 as FSENDQTY, 0 as FSENDAMOUNT ,FENDQTY,FENDAMOUNT,FQtyDIgits from {0} where FRowType={1} and FEXPENSEID=N' ' ", materTableName, 1);
            sb.AppendFormat(" union select FDIMID,FRECEIVEQTY,FRECEIVEAMOUNT, FSENDQTY, FSENDAMOUNT ,FENDQTY,FENDAMOUNT,FQtyDigits from {0} where FRowType={1} and FEXPENSEID=N' ' ", materTableName, 10);
            sb.Append(" ) tmp group by FDIMID");
            sb.Append(" ) t ");
            insertList.Add(new SqlObject(sb.ToString(), new List<SqlParam>()));

            sb.Clear();
            // Yearly material rows of type 11 (FINOUTKEY 10): receipts and issues are summed per
            // year from type 1 and type 12 rows. End quantity, amount and price start at 0 and are
            // filled by the updates below.
            sb.AppendFormat(" insert /*+append*/ into {0}", materTableName);
            sb.Append(" ( ");
            sb.Append(" FYear,FISTOTAL,FDIMID,FBillNo,FINOUTKEY,FRowType,FEXPENSEID,FEXPENSENAME,FRECEIVEQTY,FRECEIVEAMOUNT,FSENDQTY,FSENDAMOUNT,FRECEIVEPRICE,FSENDPRICE,FENDQTY,FENDAMOUNT,FENDPRICE,FQtyDigits ");
            sb.Append(" )");
            sb.AppendFormat(" select FYear,2 as FISTOTAL,FDIMID,N' ' as FBillNo , {0} as FINOUTKEY,{1} as FROWTYPE,N' ' as FEXPENSEID , N'{2}' as FEXPENSENAME ", 10, 11, strSum);
            sb.Append(" ,FRECEIVEQTY,FRECEIVEAMOUNT,FSENDQTY,FSENDAMOUNT ");
            // Both prices fall back to 0 when either the quantity or the amount is 0.
            sb.Append(" ,case when FRECEIVEQTY=0 or FRECEIVEAMOUNT=0 then 0 else round(FRECEIVEAMOUNT/FRECEIVEQTY,10) end as FRECEIVEPRICE,case when FSENDQTY=0 or FSENDAMOUNT=0 then 0 else round(FSENDAMOUNT/FSENDQTY,10) end as FSENDPRICE  ");
            sb.Append(" ,FENDQTY,FENDAMOUNT,0 as FENDPRICE,FQtyDigits");
            sb.Append(" from (");
            sb.Append(" select FYear,FDIMID  ");
            sb.Append(" ,sum(isnull(FRECEIVEQTY,0)) as FRECEIVEQTY , to_decimal(sum(isnull(FRECEIVEAMOUNT,0)),28,10) as FRECEIVEAMOUNT, sum(isnull(FSENDQTY,0)) as FSENDQTY, to_decimal(sum(isnull(FSENDAMOUNT,0)),28,10) as FSENDAMOUNT");
            sb.Append(" ,0 as FENDQTY ");
            sb.Append(" ,0 as FENDAMOUNT,max(FQtyDIgits) as FQtyDigits ");
            sb.AppendFormat(" from {0}", materTableName);
            // Type 1 rows are grouped under their own FYear, so they add only to that year's
            // totals.
            sb.AppendFormat(" where FRowType in ({0},{1} ) and FEXPENSEID=N' ' ", 1, 12);
            sb.Append(" group by FYear,FDIMID ");
            sb.Append(" ) t ");
            insertList.Add(new SqlObject(sb.ToString(), new List<SqlParam>()));

            sb.Clear();
            // The same yearly type 11 rows per expense, built from type 1 and type 13 rows. They
            // carry amounts only, and the end amount starts at 0.
            sb.AppendFormat(" insert /*+append*/ into {0}", materTableName);
            sb.Append(" ( ");
            sb.Append(" FYear,FISTOTAL,FDIMID,FBillNo,FINOUTKEY,FRowType,FEXPENSEID,FEXPENSENAME,FRECEIVEAMOUNT,FSENDAMOUNT,FENDAMOUNT");
            sb.Append(" )");
            sb.AppendFormat(" select FYear,1 as FISTOTAL,FDIMID,N' ' as FBillNo , {0} as FINOUTKEY,{1} as FROWTYPE, FEXPENSEID , FEXPENSENAME ", 10, 11);
            sb.Append(" ,FRECEIVEAMOUNT,FSENDAMOUNT ");
            sb.Append(" ,FENDAMOUNT");
            sb.Append(" from (");
            sb.Append(" select FYear,FDIMID ,FExpenseID,FExpenseName ");
            sb.Append(" , sum(isnull(FRECEIVEAMOUNT,0)) as FRECEIVEAMOUNT, sum(isnull(FSENDAMOUNT,0)) as FSENDAMOUNT");
            sb.Append(" ,0 as FENDAMOUNT");
            sb.AppendFormat(" from {0}", materTableName);
            sb.AppendFormat(" where FRowType in ({0},{1} ) and FEXPENSEID<>N' ' ", 1, 13);
            sb.Append(" group by FYear,FDIMID,FExpenseID,FExpenseName ");
            sb.Append(" ) t ");
            insertList.Add(new SqlObject(sb.ToString(), new List<SqlParam>()));
            sb.Clear();

            // Type 11 rows of EndYear take their end amount, price and quantity from a type 9 row
            // with the same FExpenseID. Blank-expense rows therefore receive the material closing
            // figures. Matching uses FExpenseID alone, and top 1 picks a single row.
            sb.AppendFormat(" update {0} as t0 set (FENDAMOUNT,FENDPRICE,FENDQTY) = (select top 1 FENDAMOUNT,FENDPRICE,FENDQTY from {0} as t1 ", materTableName);
            sb.AppendFormat("where t1.frowtype = {0} and t1.FExpenseID=t0.FExpenseID ) where t0.frowtype = {1} and t0.FYear={2}", 9, 11, this.EndYear);
            insertList.Add(new SqlObject(sb.ToString(), new List<SqlParam>()));
            sb.Clear();

            #endregion

            #region 处理多年度的SQL汇总问题

            // Runs only when the range spans more than one year. Each earlier year's type 11 rows
            // then take their closing figures from the balance records of period 1 in the
            // following year.
            if (this.Year != this.EndYear)
            {
                // Per-expense rows: for a row of year Y, FENDAMOUNT becomes the FExpensesAmount of
                // the balance expense line for dimension entry dimId, with FEndInitKey '0', in
                // accounting year Y+1 and period 1. The expense FNumber must equal FEXPENSEID.
                // Under standard SQL, a subquery that finds no row sets the column to null.
                sb.AppendFormat(" UPDATE {0} AS T0 SET (FENDAMOUNT)=(", materTableName);
                sb.AppendLine(" select iexp.FExpensesAmount as FAmount");
                sb.AppendFormat(" from {0} iv", GetTable("T_HS_InivBalance", false));
                sb.AppendFormat(" inner join {0} iexp  on iv.FEntryId =iexp.FEntryId", GetTable("T_HS_InivBalanceExp", false));
                sb.AppendFormat(" inner join {0} ag on ag.fid=iv.fid", "T_HS_OUTACCTG");
                sb.AppendFormat(" inner join {0} dim on iv.FDimeEntryId = dim.FEntryId", "T_HS_InivStockDimension");
                sb.AppendFormat(" inner join {0} exp on exp.FExpId = iexp.FExpensesItemID", "T_BD_EXPENSE");
                sb.AppendFormat(" where iv.FEndInitKey='{0}' and dim.FEntryId={1} AND ag.FYear=T0.FYear+1 and ag.FPeriod=1 and exp.FNumber=T0.FEXPENSEID ", 0, dimId);
                // Only rows before EndYear are touched, since the EndYear rows were already filled
                // from type 9.
                sb.AppendFormat(") where T0.FYear<{0} and ISNULL(T0.FEXPENSEID,N' ') <> N' ' and frowtype={1}", EndYear, 11);
                insertList.Add(new SqlObject(sb.ToString(), new List<SqlParam>()));
                sb.Clear();

                // Material rows for years before EndYear take their quantity, amount and price
                // from the same period-1 balance records of the following year.
                sb.AppendFormat(" UPDATE {0} AS T0 SET (FENDQTY,FENDAMOUNT,FENDPRICE)=(", materTableName);
                sb.AppendLine(" select a.FQTY,a.FAmount,a.FRPICE ");
                sb.AppendLine(" from (");
                // The join to expense lines repeats each balance row once per line, so MAX keeps
                // the quantity from being multiplied, while SUM adds the expense amounts. For
                // example, quantity 50 with lines of 10, 20 and 5 gives amount 35 and price 0.7.
                // This price is not rounded and is 0 when the quantity is 0.
                sb.AppendFormat(" select ag.FYear,ag.FPeriod,MAX(iv.FQty) AS FQTY,SUM(iexp.FExpensesAmount) AS FAmount,CASE WHEN MAX(iv.FQty)=0 THEN 0 ELSE to_decimal(SUM(iexp.FExpensesAmount),28,10)/MAX(iv.FQty) END AS FRPICE ");
                sb.AppendFormat(" from {0} iv", GetTable("T_HS_InivBalance", false));
                sb.AppendFormat(" inner join {0} iexp  on iv.FEntryId =iexp.FEntryId", GetTable("T_HS_InivBalanceExp", false));
                sb.AppendFormat(" inner join {0} ag on ag.fid=iv.fid", "T_HS_OUTACCTG");
                sb.AppendFormat(" inner join {0} dim on iv.FDimeEntryId = dim.FEntryId", "T_HS_InivStockDimension");
                sb.AppendFormat(" where iv.FEndInitKey='{0}' and dim.FEntryId={1} GROUP BY ag.FYear,ag.FPeriod)a where a.FYear=T0.FYear+1 and a.FPeriod=1  ", 0, dimId);
                sb.AppendFormat(") where T0.FYear<{0} and ISNULL(T0.FEXPENSEID,N' ') = N' ' and frowtype={1}", EndYear, 11);
                insertList.Add(new SqlObject(sb.ToString(), new List<SqlParam>()));
                sb.Clear();
            }

            #endregion 处理多年度的SQL汇总问题

            // Passes the whole list, in the order it was built, to
            // FINDBUtils.ExecuteBatchNoTimeOut with the current context. Until this call no
            // statement has run.
            FINDBUtils.ExecuteBatchNoTimeOut(Context, insertList);
        }
    }
}

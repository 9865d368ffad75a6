/*
 * Collapses each bill entry's rows in a report work table into one extra summary row, then gives
 * those summary rows a running ending quantity and an ending unit price. The steps are queued as
 * SQL and run as one batch in order: insert the summary rows, delete marker rows, merge the
 * running balance, then blank the quantity and price columns on every other row where FISTOTAL is
 * 0. The strSum label, the cardinarySql hint format and tempDataCount come from elsewhere in the
 * class.
 */
using Kingdee.BOS;
using Kingdee.BOS.App.Data;
using Kingdee.BOS.Core.CommonFilter;
using IxbeNo.FIN.App.Core;
using IxbeNo.FIN.App.Core.SplitTable;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;

namespace IxbeNo.FIN.HS.App.Report
{
    public partial class InOutStockDetailService : AbstratCostReport
    {
        /// <summary>
        /// 将筛选过的数据插入到含有账目数据表中
        /// </summary>
        /// <param name="filter">过滤条件对象</param>
        private void InsertBillEntryData(FilterParameter filter, String materTableName)
        {
            // Statements run in list order, so each step sees the rows written by the steps before
            // it.
            List<SqlObject> list = new List<SqlObject>();
            StringBuilder sb = new StringBuilder();
            sb.AppendFormat("insert /*+append*/ into {0} ", materTableName);
            sb.Append(" (FISTOTAL,FNUMBER,FDIMID ,FACCTGSYSTEMID, FACCTGORGID, FACCTPOLICYID,FYEAR,FPERIOD, FMATERIALID,FMATERIALNAME,FMODEL,");
            sb.Append("  FLOTNO, FASSIPROPERTYID,FMATERPROPERTY,FMATERTYPE,FBOMNO,FPLANNO,FSEQUENCENO,FPROJECTNO,FOWNERID,FSTOCKORGID, FSTOCKID, ");
            sb.Append("  FSTOCKPLACEID,FACCTGRANGEID,FACCTGRANGENAME,FUNITID,FVALUATION,FEXPENSEID, FEXPENSENAME,FINOUTKEY,FROWTYPE,");
            sb.Append("  FBILLTYPEID,FBILLFORMID,FBILLID, FBILLENTRYID,FBILLNO ,FORDERSEQ,FBILLSEQ ,FBILLDATE,FRECEIVEQTY,FRECEIVEPRICE,");
            sb.Append("  FSENDQTY , FSENDPRICE, FENDQTY,FENDPRICE, FRECEIVEAMOUNT,FSENDAMOUNT,FENDAMOUNT,FSTOCKSTATUSID,FQTYDIGITS ) ");
            // The select reads the same table with no filter and groups by every dimension and
            // bill column. Each new row takes the smallest FNUMBER in its group, the largest
            // quantities and prices, and the summed amounts. FENDPRICE is written as 0 here and
            // filled in by the merge below.
            sb.Append(" SELECT 0 AS FISTOTAL,MIN(FNUMBER)FNUMBER,FDIMID ,FACCTGSYSTEMID, FACCTGORGID,FACCTPOLICYID, FYEAR,FPERIOD, FMATERIALID, ");
            sb.Append(" FMATERIALNAME,FMODEL, FLOTNO, FASSIPROPERTYID, FMATERPROPERTY,FMATERTYPE,FBOMNO,FPLANNO,FSEQUENCENO,FPROJECTNO,FOWNERID,FSTOCKORGID,  ");
            // A blank FEXPENSEID together with the strSum name is how the later steps pick out the
            // summary rows.
            sb.AppendFormat(" FSTOCKID,FSTOCKPLACEID,FACCTGRANGEID,FACCTGRANGENAME,FUNITID,FVALUATION,N' ' AS FEXPENSEID , N'{0}' AS FEXPENSENAME,", strSum);
            sb.Append(" FINOUTKEY ,FROWTYPE, FBILLTYPEID,FBILLFORMID,FBILLID, FBILLENTRYID,FBILLNO ,FORDERSEQ,FBILLSEQ ,FBILLDATE,MAX(FRECEIVEQTY)FRECEIVEQTY,");
            sb.Append(" MAX(FRECEIVEPRICE)FRECEIVEPRICE, MAX(FSENDQTY)FSENDQTY , MAX(FSENDPRICE)FSENDPRICE, MAX(FENDQTY)FENDQTY,0, ");
            sb.Append(" SUM(FRECEIVEAMOUNT)FRECEIVEAMOUNT,SUM(FSENDAMOUNT)FSENDAMOUNT,SUM(FENDAMOUNT)FSENDAMOUNT,FSTOCKSTATUSID,FQTYDIGITS ");
            sb.AppendFormat(" FROM {0} GROUP BY ", materTableName);
            sb.Append(" FDIMID,FACCTGSYSTEMID, FACCTGORGID,FACCTPOLICYID, FYEAR,FPERIOD, FMATERIALID,FMATERIALNAME,FMODEL, FLOTNO, FASSIPROPERTYID, ");
            sb.Append(" FMATERPROPERTY,FMATERTYPE,FBOMNO,FPLANNO,FSEQUENCENO,FPROJECTNO,FOWNERID,FSTOCKORGID, FSTOCKID,FSTOCKPLACEID,FACCTGRANGEID, ");
            sb.Append(" FACCTGRANGENAME,FUNITID,FVALUATION,FINOUTKEY ,FROWTYPE, FBILLTYPEID,FBILLFORMID,FBILLID, ");
            sb.Append(" FBILLENTRYID,FBILLNO ,FORDERSEQ,FBILLSEQ ,FBILLDATE,FSTOCKSTATUSID,FQTYDIGITS ");
            list.Add(new SqlObject(sb.ToString(), new List<SqlParam>()));

            //删掉期初数据存在汇总数据和无成本项目数据的情况
            sb.Clear();
            // This runs after the insert, so rows with this marker are already counted into the
            // summary rows before they are removed.
            sb.AppendFormat(" delete {0} where FISTOTAL = 0 and FEXPENSEID=N'#HAVESUMANDNOEXPENSE#' ", materTableName);
            list.Add(new SqlObject(sb.ToString(), new List<SqlParam>()));

            sb.Clear();
            // Both branches give each summary row the sum of FENDQTY over all summary rows whose
            // FNUMBER is up to its own. The first branch uses a window function and the second a
            // self-join on a.FNUMBER<=b.FNUMBER.
            if (HSRptCommonfunction.IsUseSumOverOrderBy(this.Context))
            {
                sb.AppendFormat(" merge {1} into {0} T using ( ", materTableName, string.Format(cardinarySql, "T", tempDataCount));
                sb.AppendFormat(" select {0} T1.FNUMBER,Sum(T1.FENDQTY) over(order by T1.FNUMBER) FENDQTY,T1.FENDAMOUNT ", string.Format(cardinarySql, "T1", tempDataCount));
                sb.AppendFormat(" from {0} T1 where T1.FISTOTAL = 0 and FEXPENSEID=N' ' and FEXPENSENAME = N'{1}') M ", materTableName, strSum);
                sb.AppendFormat(" on (T.FNUMBER=M.FNUMBER) ");
                // FENDAMOUNT is the row's own amount, not a running one. Example: summary rows
                // with FENDQTY 5, -2 and 4 in FNUMBER order get 5, 3 and 7. With FENDAMOUNT 70,
                // the third row gets a price of 10. A running quantity of 0 gives a price of 0
                // instead of a division by zero.
                sb.AppendFormat(" when matched then update set T.FENDQTY=M.FENDQTY,T.FENDPRICE=CASE M.FENDQTY WHEN 0 THEN 0 ELSE ROUND(TO_DECIMAL(M.FENDAMOUNT,28,10)/M.FENDQTY,10) END ");
            }
            else
            {
                sb.AppendFormat(" merge {1} into {0} t using ", materTableName, string.Format(cardinarySql, "T", tempDataCount));
                // The amount is taken from the b side, so, as in the first branch, the price uses
                // the row's own amount.
                sb.AppendFormat(" ( select {0} b.FNUMBER,sum(a.FENDQTY) FENDQTY,max(b.FENDAMOUNT) FENDAMOUNT ", string.Format("/*+ cardinality(a {0}) cardinality(b {0}) */", tempDataCount));
                sb.AppendFormat(" from {0} a inner join {1} b on a.FNUMBER<=b.FNUMBER  ", materTableName, materTableName);
                sb.AppendFormat(" where a.FISTOTAL = 0 and a.FEXPENSEID=N' ' and a.FEXPENSENAME = N'{1}' ", materTableName, strSum);
                sb.AppendFormat("   and b.FISTOTAL = 0 and b.FEXPENSEID=N' ' and b.FEXPENSENAME = N'{1}' ", materTableName, strSum);
                sb.AppendFormat(" group by b.FNUMBER ) m ", materTableName, strSum);
                sb.AppendFormat(" on (t.FNUMBER=m.FNUMBER) ");
                sb.AppendFormat(" when matched then update set T.FENDQTY=M.FENDQTY,T.FENDPRICE=CASE M.FENDQTY WHEN 0 THEN 0 ELSE ROUND(TO_DECIMAL(M.FENDAMOUNT,28,10)/M.FENDQTY,10) END ");
            }

            list.Add(new SqlObject(sb.ToString(), new List<SqlParam>()));

            //汇总行数据和空白成本项目非收发值列置空
            sb.Clear();
            // Rows whose FISTOTAL is not 0 are left alone. Among the others, every row except a
            // strSum summary row keeps only its amounts, so quantities and prices appear once per
            // entry.
            sb.AppendFormat(" update {0} set FRECEIVEPRICE=null,FSENDPRICE=null,FRECEIVEQTY=null,FSENDQTY=null,FENDQTY=null,FENDPRICE=null where FISTOTAL = 0 and (FEXPENSEID<>N' ' or FEXPENSENAME <> N'{1}') ", materTableName, strSum);
            list.Add(new SqlObject(sb.ToString(), new List<SqlParam>()));

            // Runs the whole list as one batch with no command timeout.
            FINDBUtils.ExecuteBatchNoTimeOut(this.Context, list);
        }
    }
}

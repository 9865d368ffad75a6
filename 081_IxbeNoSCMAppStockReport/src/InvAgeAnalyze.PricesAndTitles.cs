/*
 * Fills unit prices and amounts in the report's temporary table from either the latest priced
 * stock-out rows or the latest priced stock-in rows, and builds the text and display settings for
 * the inventory age analysis report. Both price paths read the report columns chosen in the filter
 * and turn them into matching conditions, so a row only takes a price from a source row with the
 * same stock dimensions. The stock-in path fills a separate temporary table through a batch of
 * statements that must run in order: collect the latest price per material and dimension set, set
 * currency digits, then merge the prices into the report rows. The remaining helpers format filter
 * ranges, price-source labels, owner-type labels and the decimal-precision bindings.
 */
using Kingdee.BOS;
using Kingdee.BOS.App.Data;
using Kingdee.BOS.Contracts.Report;
using Kingdee.BOS.Core.CommonFilter;
using Kingdee.BOS.Core.DynamicForm;
using Kingdee.BOS.Core.Metadata;
using Kingdee.BOS.Core.Metadata.FieldElement;
using Kingdee.BOS.Core.Report;
using Kingdee.BOS.Core.SqlBuilder;
using Kingdee.BOS.Orm.DataEntity;
using Kingdee.BOS.Resource;
using Kingdee.BOS.ServiceHelper;
using Kingdee.BOS.Util;
using IxbeNo.BD.Contracts;
using IxbeNo.BD.Contracts.FIN;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;

namespace IxbeNo.SCM.App.Stock.Report
{
    /// <summary>
    /// 库存账龄分析报表
    /// </summary>
    public partial class InvAgeAnalyze : SysReportBaseService
    {
        /// <summary>
        /// Updates each report row's price, amount and decimal digits from the stock bill table,
        /// using the first matching row with a non-zero price for the same material, stock org and
        /// owner. When onlyUpZeroPrice is true, rows that already have a price keep it.
        /// </summary>
        private void MergeNewOutPrice(IRptParams filter, DateTime minDate, bool onlyUpZeroPrice)
        {
            #region 处理过滤条件
            // strInWhere collects extra correlation conditions between the bill table (T) and the
            // report row (T3). strinSelect only records which columns were already handled, so
            // each condition is added at most once even if several filter columns map to it.
            var strInWhere = "";
            var strinSelect = ",";
            // Both ends of the list are commas, so any match of a column name is found after index
            // 0, and the check below can test with "> 0".
            var dL0001FN = ",FSTOCKID,FPRODUCEDATE,FEXPIRYDATE,FBOMID,FAUXPROPID,FOWNERTYPEID,FOWNERID,FSTOCKSTATUSID,FKEEPERTYPEID,FKEEPERID,";
            foreach (ColumnField column in filter.FilterParameter.ColumnInfo)
            {
                var strColumn = "";
                // Flex fields such as auxiliary properties or stock locations are keyed by their
                // parent field, so the parent key decides which column is matched.
                if (string.IsNullOrWhiteSpace(column.FlexParentFieldKey))
                {
                    strColumn = column.Key.ToUpperInvariant();
                }
                else
                {
                    strColumn = column.FlexParentFieldKey.ToUpperInvariant();
                }

                // A display-name column is matched through its ID column, so choosing
                // "FSTOCKSTATUSNAME" in the report adds a match on FSTOCKSTATUSID.
                if (strColumn.Equals("FSTOCKSTATUSNAME") && !strinSelect.Contains("FSTOCKSTATUSID"))
                {
                    strInWhere += " AND  T.FSTOCKSTATUSID=T3.FSTOCKSTATUSID ";
                    strinSelect += string.Format(" T.{0}, ", "FSTOCKSTATUSID");
                }
                else if (strColumn.Equals("FLOTNO") && !strinSelect.Contains("FLOT"))
                {
                    // The report table stores the lot in FLOTID while the bill table uses FLOT, so
                    // the condition pairs those two columns.
                    strInWhere += string.Format(" AND  T.FLOTID=T3.FLOTID ");
                    strinSelect += string.Format(" T.{0}, ", "FLOT");
                }
                else if (strColumn.Equals("FSTOCKLOC") || strColumn.Equals("FSTOCKLOCID") || strColumn.Equals("FSTOCKLOCIDR"))
                {
                    if (!strinSelect.Contains("FSTOCKLOCID"))
                    {
                        strInWhere += string.Format(" AND  T.FSTOCKLOC=T3.FSTOCKLOCID ");
                        strinSelect += string.Format(" T.{0}, ", "FSTOCKLOCID");
                    }
                }
                else if (strColumn.Equals("FAUXPROP") || strColumn.Equals("FAUXPROPID") || strColumn.Equals("FAUXPROPIDR"))
                {
                    if (!strinSelect.Contains("FAUXPROPID"))
                    {
                        strInWhere += string.Format(" AND  T.FAUXPROPID=T3.FAUXPROPID ");
                    }
                }
                else if (strColumn.Equals("FSTOCKNAME") && !strinSelect.Contains("FSTOCKID"))
                {
                    strInWhere += string.Format(" AND  T.FSTOCKID=T3.FSTOCKID ");
                    strinSelect += string.Format(" T.{0}, ", "FSTOCKID");
                }
                else if ((dL0001FN.IndexOf(strColumn) > 0) && !strinSelect.Contains(strColumn))
                {
                    // Production and expiry dates may be NULL on both sides, and a plain "=" never
                    // matches NULL, so these conditions also accept rows where both values are
                    // NULL.
                    if (strColumn.Equals("FPRODUCEDATE") || strColumn.Equals("FEXPIRYDATE"))
                    {
                        strInWhere += string.Format(" AND  (T.{0}=T3.{0} OR (T.{0} IS NULL AND T3.{0} IS NULL)) ", strColumn);
                        strinSelect += string.Format(" T.{0}, ", strColumn);
                    }
                    else
                    {
                        strInWhere += string.Format(" AND  T.{0}=T3.{0} ", strColumn);
                        strinSelect += string.Format(" T.{0}, ", strColumn);
                    }
                }
            }
            #endregion

            #region 查询出库表

            // The SQL is sent as a dialect statement, so type names, the null function and the
            // single-row limit are chosen per database: TOP 1 on SQL Server, ROWNUM <= 1 on the
            // other dialect.
            var castType = this._ctx.DatabaseType == DatabaseType.MS_SQL_Server ? "DECIMAL" : "NUMBER";
            var isNullKeyword = this._ctx.DatabaseType == DatabaseType.MS_SQL_Server ? "ISNULL" : "NVL";
            var topKeyword = this._ctx.DatabaseType == DatabaseType.MS_SQL_Server ? " TOP 1 " : " ";
            var and1Keyword = this._ctx.DatabaseType == DatabaseType.MS_SQL_Server ? " " : " AND ROWNUM <=1 ";

            // castIT3 becomes the base unit price. The others spread the base-quantity amount over
            // the report quantities. For FBaseQty 10, price 2.5 and FQTY 5: FAmount = 25 and
            // FPrice = 25 / 5 = 5. A zero quantity gives a price of 0 instead of dividing by zero.
            var castIT3 = string.Format(" CAST(IT2.FPrice AS {0}(23,10)) ", castType);
            var castIT2 = string.Format("CAST((CASE WHEN IT.FQTY=0 THEN 0 ELSE CAST(IT2.FBaseQty * {0}(IT2.FPrice,0) AS {1}(23,10))/IT.FQTY END) AS {1}(23,10))", isNullKeyword, castType);
            var castIT = string.Format("CAST((CASE WHEN IT.FSecQty=0 THEN 0 ELSE CAST(IT2.FBaseQty * {0}(IT2.FPrice,0) AS {1}(23,10))/IT.FSecQty END) AS {1}(23,10))", isNullKeyword, castType);
            var castIT4 = string.Format("CAST(IT2.FBaseQty * {0}(IT2.FPrice,0) AS {1}(23,10))", isNullKeyword, castType);
            // Each expression is wrapped so that a row whose FBasePrice is already positive keeps
            // its old value. FAmount is kept when FBasePrice is non-zero, so a negative base price
            // also keeps its amount.
            if (onlyUpZeroPrice)
            {
                castIT3 = string.Format(" CASE WHEN IT.FBasePrice > 0 THEN IT.FBasePrice ELSE {0} END ", castIT3);
                castIT2 = string.Format(" CASE WHEN IT.FBasePrice > 0 THEN IT.FPrice ELSE {0} END ", castIT2);
                castIT = string.Format(" CASE WHEN IT.FBasePrice > 0 THEN IT.FSecPrice ELSE {0} END ", castIT);
                castIT4 = string.Format(" CASE WHEN IT.FBasePrice <> 0 THEN IT.FAmount ELSE {0} END ", castIT4);
            }
            // The USING subquery yields one row per report row, keyed by FGUID, with the picked
            // price and the currency's price and amount digits. Rows owned by suppliers or
            // customers are skipped by the ON clause.
            var stNewOutPriceSql = string.Format(@"/*dialect*/ 
merge into {0} IT using (SELECT FGuid,FBaseQty,
                            (SELECT {10} FPrice FROM {1} T
                                WHERE T.FMATERIALID=T3.FMATERIALID
                                AND T.FSTOCKORGID=T3.FSTOCKORGID
                                AND T.FOWNERTYPEID=T3.FOWNERTYPEID
                                AND T.FOWNERID=T3.FOWNERID
                                AND T.FQTYADDOPTION={2}
                                {3}
                                AND T.FPrice<>0
                                {11}
                                --ORDER BY T.FCreateDate DESC,T.FPrice DESC        
                            ) AS FPrice,
                            (
                                SELECT {10} {8}(FPRICEDIGITS,2) FROM {1} T
                                LEFT JOIN T_BD_CURRENCY CON ON T.FLOCALCURRID=CON.FCURRENCYID
                                WHERE T.FMATERIALID=T3.FMATERIALID
                                AND T.FSTOCKORGID=T3.FSTOCKORGID
                                AND T.FOWNERTYPEID=T3.FOWNERTYPEID
                                AND T.FOWNERID=T3.FOWNERID
                                AND T.FQTYADDOPTION={2}
                                {3}
                                AND T.FPrice<>0
                                {11}
                                --ORDER BY T.FCreateDate DESC,T.FPrice DESC
                            ) AS FPRICEDIGITS,
                            (
                                SELECT {10} {8}(FAMOUNTDIGITS,2) FROM {1} T
                                LEFT JOIN T_BD_CURRENCY CON ON T.FLOCALCURRID=CON.FCURRENCYID
                                WHERE T.FMATERIALID=T3.FMATERIALID
                                AND T.FSTOCKORGID=T3.FSTOCKORGID
                                AND T.FOWNERTYPEID=T3.FOWNERTYPEID
                                AND T.FOWNERID=T3.FOWNERID
                                AND T.FQTYADDOPTION={2}
                                AND T.FPrice<>0
                                {11}
                                --ORDER BY T.FCreateDate DESC,T.FPrice DESC
                            ) AS FAMOUNTDIGITS
                            FROM {0} T3 
) IT2 ON (IT.FGUID = IT2.FGUID AND  IT.FOWNERTYPEID<>'BD_Supplier'
                                        AND IT.FOWNERTYPEID<>'BD_Customer')
WHEN MATCHED THEN UPDATE SET 
    IT.FBasePrice = {4}, IT.FPrice = {5}, IT.FSecPrice = {6}, IT.FAmount = {7}, 
    IT.FPriceDecimal = {8}(IT2.FPRICEDIGITS,IT.FPriceDecimal), IT.FAmountDecimal = {8}(IT2.FAMOUNTDIGITS,IT.FAmountDecimal) {9} ",
                            this._tmpRptTable, this._tmpStockBillTb, 0,
                            strInWhere, castIT3, castIT2, castIT, castIT4, isNullKeyword,
                            this._ctx.DatabaseType == DatabaseType.MS_SQL_Server ? ";" : "", topKeyword, and1Keyword);

            // Runs at once as a single statement; nothing else is batched with it.
            DBUtils.Execute(this.Context, stNewOutPriceSql);
            #endregion

        }

        /// <summary>
        /// Fills report prices from the latest priced stock-in records. It matches on material plus
        /// the same dimensions the report shows, then writes base price, unit price, second-unit
        /// price, amount and decimal digits in one batch.
        /// </summary>
        private void MergeNewInPrice(IRptParams filter, DateTime minDate, bool onlyUpZeroPrice)
        {

            #region 处理过滤条件
            // Collects, in run order, the insert into the new-price table, the digits merge and
            // the final report merge. They run together at the end.
            var lstSql = new List<SqlObject>();
            // strInWhere becomes the dimension column list with the TSE. alias. It starts with a
            // space so the alias can be put in front of FMATERIALID when no dimension is chosen.
            // strOutWhere holds the conditions between the grouped rows (TCC) and the detail rows
            // (TPC).
            var strInWhere = " ";
            var strOutWhere = "";
            var dL0001FN = ",FSTOCKID,FPRODUCEDATE,FEXPIRYDATE,FBOMID,FAUXPROPID,FOWNERTYPEID,FOWNERID,FSTOCKSTATUSID,FKEEPERTYPEID,FKEEPERID,";
            foreach (ColumnField column in filter.FilterParameter.ColumnInfo)
            {
                var strColumn = "";
                if (string.IsNullOrWhiteSpace(column.FlexParentFieldKey))
                {
                    strColumn = column.Key.ToUpperInvariant();
                }
                else
                {
                    strColumn = column.FlexParentFieldKey.ToUpperInvariant();
                }

                if (strColumn.Equals("FSTOCKSTATUSNAME") && !strInWhere.Contains("FSTOCKSTATUSID"))
                {
                    strOutWhere += " AND  TCC.FSTOCKSTATUSID=TPC.FSTOCKSTATUSID ";
                    strInWhere += string.Format(" TSE.{0}, ", "FSTOCKSTATUSID");
                }
                else if (strColumn.Equals("FLOTNO") && !strInWhere.Contains("FLOT"))
                {
                    strOutWhere += string.Format(" AND  TCC.FLOT=TPC.FLOT ");
                    strInWhere += string.Format(" TSE.{0}, ", "FLOT");
                }
                else if (strColumn.Equals("FSTOCKLOC") || strColumn.Equals("FSTOCKLOCID") || strColumn.Equals("FSTOCKLOCIDR"))
                {
                    if (!strInWhere.Contains("FSTOCKLOCID"))
                    {
                        strOutWhere += string.Format(" AND  TCC.FSTOCKLOCID=TPC.FSTOCKLOCID ");
                        strInWhere += string.Format(" TSE.{0}, ", "FSTOCKLOCID");
                    }
                }
                else if (strColumn.Equals("FAUXPROP") || strColumn.Equals("FAUXPROPID") || strColumn.Equals("FAUXPROPIDR"))
                {
                    if (!strInWhere.Contains("FAUXPROPID"))
                    {
                        strOutWhere += string.Format(" AND  TCC.FAUXPROPID=TPC.FAUXPROPID ");
                        strInWhere += string.Format(" TSE.{0}, ", "FAUXPROPID");
                    }
                }
                else if (strColumn.Equals("FSTOCKNAME") && !strInWhere.Contains("FSTOCKID"))
                {
                    strOutWhere += string.Format(" AND  TCC.FSTOCKID=TPC.FSTOCKID ");
                    strInWhere += string.Format(" TSE.{0}, ", "FSTOCKID");
                }
                else if ((dL0001FN.IndexOf(strColumn) > 0) && !strInWhere.Contains(strColumn))
                {
                    if (strColumn.Equals("FPRODUCEDATE") || strColumn.Equals("FEXPIRYDATE"))
                    {
                        strOutWhere += string.Format(" AND  (TCC.{0}=TPC.{0} OR (TCC.{0} IS NULL AND TPC.{0} IS NULL)) ", strColumn);
                        strInWhere += string.Format(" TSE.{0}, ", strColumn);
                    }
                    else
                    {
                        strOutWhere += string.Format(" AND  TCC.{0}=TPC.{0} ", strColumn);
                        strInWhere += string.Format(" TSE.{0}, ", strColumn);
                    }
                }
            }


            #endregion

            // The new-price table has to exist before its insert is built. Its index is created
            // after the insert SQL is prepared, but the insert only runs in the batch at the end.
            CreateNewpTbl();


            GetNewInPriceSql(lstSql, filter, minDate, strInWhere, strOutWhere);

            CreateNewpTableIndex();

            var fin = this._stkOrgIdCollect;
            // Asks for the default rate type and currency data of the stock orgs in
            // _stkOrgIdCollect. Its string form is used as the source table in the digits merge.
            var defaultRateTypeAndCurrDataBySubOrgIds = IxbeNo.BD.Contracts.ServiceFactory.GetService<IFINServiceForCommon>(this.Context).GetDefaultRateTypeAndCurrDataBySubOrgIds(this.Context, fin, 0L);
            // ON (1 = 1) with a single source row sets the same price and amount digits on every
            // row of the new-price table. This overwrites the fixed 2,2 written by the insert.
            var digiSql2 = string.Format(@"MERGE INTO {0} IT 
                USING (SELECT TOP 1 T1.FSETTLEORGID,T2.FPRICEDIGITS,T2.FAMOUNTDIGITS 
                            FROM {1} T1 INNER JOIN T_BD_CURRENCY T2 ON T1.FLOCALCURRENCYID= T2.FCURRENCYID ) IT2 
                ON (1 = 1)
                WHEN MATCHED THEN 
                UPDATE SET IT.FPRICEDIGITS = IT2.FPRICEDIGITS,IT.FAMOUNTDIGITS=IT2.FAMOUNTDIGITS",
                _tmpNewpTable, defaultRateTypeAndCurrDataBySubOrgIds);
            lstSql.Add(new SqlObject(digiSql2, new List<SqlParam>()));

            // Reuses the dimension conditions for the final merge by renaming the aliases. The lot
            // column is renamed because the report table stores it as FLOTID, while the new-price
            // table keeps FLOT.
            var sql1 = strOutWhere.Replace("TCC.", "IT.");
            sql1 = sql1.Replace("TPC.", "IT2.");
            sql1 = sql1.Replace("IT.FLOT", "IT.FLOTID");

            var castType = this._ctx.DatabaseType == DatabaseType.MS_SQL_Server ? "DECIMAL" : "NUMBER";
            var isNullKeyword = this._ctx.DatabaseType == DatabaseType.MS_SQL_Server ? "ISNULL" : "NVL";
            // These are the same price and amount formulas as the stock-out path, but the base
            // quantity comes from the report row itself and the price from FIOPRICE.
            var castIT3 = string.Format(" CAST(IT2.FIOPRICE AS {0}(23,10)) ", castType);
            var castIT2 = string.Format("CAST((CASE WHEN IT.FQTY=0 THEN 0 ELSE CAST(IT.FBaseQty * {0}(IT2.FIOPRICE,0) AS {1}(23,10))/IT.FQTY END) AS {1}(23,10))", isNullKeyword, castType);
            var castIT = string.Format("CAST((CASE WHEN IT.FSecQty=0 THEN 0 ELSE CAST(IT.FBaseQty * {0}(IT2.FIOPRICE,0) AS {1}(23,10))/IT.FSecQty END) AS {1}(23,10))", isNullKeyword, castType);
            var castIT4 = string.Format("CAST(IT.FBaseQty * {0}(IT2.FIOPRICE,0) AS {1}(23,10))", isNullKeyword, castType);
            if (onlyUpZeroPrice)
            {
                castIT3 = string.Format(" CASE WHEN IT.FBasePrice > 0 THEN IT.FBasePrice ELSE {0} END ", castIT3);
                castIT2 = string.Format(" CASE WHEN IT.FBasePrice > 0 THEN IT.FPrice ELSE {0} END ", castIT2);
                castIT = string.Format(" CASE WHEN IT.FBasePrice > 0 THEN IT.FSecPrice ELSE {0} END ", castIT);
                // Unlike the stock-out path, the amount is kept only when FBasePrice is positive.
                castIT4 = string.Format(" CASE WHEN IT.FBasePrice > 0 THEN IT.FAmount ELSE {0} END ", castIT4);
            }
            // Matches report rows to new-price rows by material and the chosen dimensions. Rows
            // with a NULL FGUID are left out of the source. SQL Server needs the trailing ";" to
            // end a MERGE.
            var updateNewInPriceSql = string.Format(@"/*dialect*/ 
                MERGE INTO {0} IT USING (SELECT * FROM {1} WHERE FGUID IS NOT NULL ) IT2 
                    ON (IT.FMATERIALID=IT2.FMATERIALID {2} )
                    WHEN MATCHED THEN UPDATE 
                    SET     IT.FBasePrice = {3}, IT.FPrice = {4}, IT.FSecPrice = {5}, 
                            IT.FAmount = {6}, 
                            IT.FPriceDecimal = {7}(IT2.FPRICEDIGITS,IT.FPriceDecimal), 
                            IT.FAmountDecimal = {7}(IT2.FAMOUNTDIGITS,IT.FAmountDecimal) {8} ", this._tmpRptTable, this._tmpNewpTable, sql1, castIT3,
                castIT2, castIT, castIT4, isNullKeyword, this._ctx.DatabaseType == DatabaseType.MS_SQL_Server ? ";" : "");
            lstSql.Add(new SqlObject(updateNewInPriceSql, new List<SqlParam>()));

            // The three statements run in list order, so the prices and digits are in place before
            // the report table reads them.
            DBUtils.ExecuteBatch(this.Context, lstSql);
        }

        /// <summary>
        /// Adds to lstSql one statement that fills the new-price table with the latest non-zero
        /// stock-in price per material and dimension set. strSelect is the "TSE.column, " list and
        /// inwhereStr holds the TCC/TPC conditions built by the caller.
        /// </summary>
        private void GetNewInPriceSql(List<SqlObject> lstSql, IRptParams filter, DateTime minDate, string strSelect,
            string inwhereStr)
        {

            #region 记录最新的入库成本价

            var sb = new StringBuilder();
            // The defaults are for the non-SQL Server dialect. The SQL Server branch swaps in
            // ISNULL, CONVERT style 20, NEWID and DATEADD.
            var isNullKeyword = "NVL";
            var convertDateKeyword = "TO_CHAR(";
            var convertDateSQlserver = " 'YYYY-MM-DD HH24:MI:SS')";
            var sysGUID = "LOWER(SYS_GUID())";
            var minDateParam = ":BegDate";
            var subtractDate = "(TO_DATE(T0.FVALUE, 'YYYY-MM-DD HH24:MI:SS') -1)";
            if (this.Context.DatabaseType == DatabaseType.MS_SQL_Server)
            {
                isNullKeyword = "ISNULL";
                convertDateKeyword = "CONVERT(VARCHAR(20),";
                convertDateSQlserver = "20)";
                sysGUID = "LOWER(NEWID())";
                minDateParam = "@MinDate";
                subtractDate = "DATEADD(DD, -1, CONVERT(DATETIME, T0.FVALUE))";
            }
            sb.Clear();
            // The target columns are the dimension list without its alias. On SQL Server the hint
            // is read as a plain comment.
            sb.AppendLine(string.Format(" INSERT /*+ APPEND */ INTO {0} (FGUID,FIOPRICE,FDATE,{1} FMATERIALID,FPRICEDIGITS,FAMOUNTDIGITS) ", this._tmpNewpTable,
                strSelect.Replace("TSE.", "")));
            var strUnion = sb.ToString();
            sb.Clear();
            sb.AppendLine("/*dialect*/ ");
            // Placement depends on the database. SQL Server needs the WITH clause before INSERT,
            // while the other dialect puts INSERT before WITH, so strUnion is added here or after
            // the CTE.
            if (this.Context.DatabaseType != DatabaseType.MS_SQL_Server)
            {
                sb.AppendLine(strUnion);
            }
            // TPC merges four sources into one shape: price, creation time as sortable text, the
            // dimension columns and the material.
            sb.AppendLine("WITH TPC AS (SELECT T0.* FROM (");
            // From stock-in entries, the cost price is converted by the bill's exchange rate,
            // where a missing rate counts as 1.
            sb.AppendLine(string.Format(" SELECT CAST({0}(TSEF.FCOSTPRICE,0)*{0}(TSF.FEXCHANGERATE,1) AS DECIMAL(23,10)) AS FIOPRICE,{1}TS.FCREATEDATE,{2} AS FBIZDATE, ", isNullKeyword,
                convertDateKeyword, convertDateSQlserver));
            sb.AppendLine(string.Format(" {0}TSE.FMATERIALID AS FMATERIALID ", strSelect));
            sb.AppendLine(" FROM T_STK_INSTOCKENTRY TSE ");
            sb.AppendLine(" INNER JOIN T_STK_INSTOCKENTRY_F TSEF ON TSE.FID=TSEF.FID AND TSE.FENTRYID=TSEF.FENTRYID ");
            // Every source keeps only bills whose status is not 'Z', whose cancel flag is 'A'
            // (where the table has one), owned by BD_OwnerOrg, in the report's stock orgs, and
            // with a non-zero price.
            sb.AppendLine(" INNER JOIN T_STK_INSTOCK TS ON TSE.FID=TS.FID AND TS.FDOCUMENTSTATUS<>'Z' AND TS.FCANCELSTATUS='A' ");
            sb.AppendLine(" INNER JOIN T_STK_INSTOCKFIN TSF ON TSE.FID=TSF.FID ");
            sb.AppendLine(string.Format(" WHERE TS.FCREATEDATE >= {0} AND TSE.FOWNERTYPEID = 'BD_OwnerOrg' AND TS.FSTOCKORGID IN ({1}) AND {2}(TSEF.FCOSTPRICE,0)<>0 ",
                minDateParam, this._stkOrgIdCollect, isNullKeyword));
            sb.AppendLine(" UNION ALL ");
            sb.AppendLine(string.Format(" SELECT {0}(TSE.FPRICE,0) AS FIOPRICE,{1}TS.FCREATEDATE,{2} AS FBIZDATE, ", isNullKeyword,
    convertDateKeyword, convertDateSQlserver));
            sb.AppendLine(string.Format(" {0}TSE.FMATERIALID AS FMATERIALID ", strSelect));
            sb.AppendLine(" FROM T_STK_MISCELLANEOUSENTRY TSE ");
            sb.AppendLine(" INNER JOIN T_STK_MISCELLANEOUS TS ON TSE.FID=TS.FID AND TS.FDOCUMENTSTATUS<>'Z' AND TS.FCANCELSTATUS='A' ");
            sb.AppendLine(string.Format(" WHERE TS.FCREATEDATE >= {0} AND TSE.FOWNERTYPEID = 'BD_OwnerOrg' AND TS.FSTOCKORGID IN ({1}) AND {2}(TSE.FPRICE,0)<>0 ",
    minDateParam, this._stkOrgIdCollect, isNullKeyword));
            sb.AppendLine(" UNION ALL ");
            sb.AppendLine(string.Format(" SELECT {0}(TSE.FPRICE,0) AS FIOPRICE,{1}TS.FCREATEDATE,{2} AS FBIZDATE, ", isNullKeyword,
    convertDateKeyword, convertDateSQlserver));
                sb.AppendLine(string.Format(" {0}TSE.FMATERIALID AS FMATERIALID ", strSelect));
                sb.AppendLine(" FROM T_PRD_INSTOCKENTRY TSE ");
                sb.AppendLine(" INNER JOIN T_PRD_INSTOCK TS ON TSE.FID=TS.FID AND TS.FDOCUMENTSTATUS<>'Z' AND TS.FCANCELSTATUS='A' ");
                sb.AppendLine(string.Format(" WHERE TS.FCREATEDATE >= {0} AND TSE.FOWNERTYPEID = 'BD_OwnerOrg' AND TS.FSTOCKORGID IN ({1}) AND {2}(TSE.FPRICE,0)<>0 ",
    minDateParam, this._stkOrgIdCollect, isNullKeyword));
            sb.AppendLine(" UNION ALL ");
            // For initial inventory the price is amount divided by base quantity, for example 120
            // / 40 = 3. Rows with zero base quantity are filtered out below. The date used is one
            // day before the org's stock start date.
            sb.AppendLine(string.Format(" SELECT CAST({0}(TSE.FAMOUNT/TSE.FBASEQTY, 0) AS DECIMAL(23,10)) AS FIOPRICE, {1}TT.FSARTDATE,{2} AS FBIZDATE, ", isNullKeyword,
               convertDateKeyword, convertDateSQlserver));
            // On the initial inventory table the keeper columns sit on the header, so the alias is
            // switched to TS for them.
            sb.AppendLine(string.Format(" {0}TSE.FMATERIALID AS FMATERIALID ", strSelect.Replace("TSE.FKEEPERTYPEID", "TS.FKEEPERTYPEID").Replace("TSE.FKEEPERID", "TS.FKEEPERID")));
            sb.AppendLine(" FROM T_STK_INVINITDETAIL TSE ");
            sb.AppendLine(" INNER JOIN T_STK_INVINIT TS ON TSE.FID=TS.FID AND TS.FDOCUMENTSTATUS<>'Z' ");
            // Reads each org's stock start date from the system profile, ignoring blank or NULL
            // values, and subtracts one day.
            sb.AppendLine(
                string.Format(
                    " INNER JOIN (SELECT {0} FSARTDATE,T0.FORGID FROM (SELECT FORGID,FVALUE FROM T_BAS_SYSTEMPROFILE ",
                    subtractDate));
            sb.AppendLine(
                string.Format(
                    @"        WHERE FORGID IN ({0}) AND FCATEGORY = 'STK' AND FKEY = 'STARTSTOCKDATE' AND FVALUE <> ' ' AND FVALUE IS NOT NULL) T0) TT ",
                    this._stkOrgIdCollect));
            sb.AppendLine("                 ON TS.FSTOCKORGID = TT.FORGID");
            sb.AppendLine(string.Format(" WHERE TSE.FBASEQTY <> 0 AND TT.FSARTDATE >= {0} AND TS.FDOCUMENTSTATUS ='C' AND TSE.FOWNERTYPEID = 'BD_OwnerOrg' AND TS.FSTOCKORGID IN ({1}) AND {2}(TSE.FAMOUNT,0)<>0 ",
    minDateParam, this._stkOrgIdCollect, isNullKeyword));
            // Only materials already in the report table are kept, which limits how much is
            // written to the new-price table.
            sb.AppendLine(string.Format(" ) T0 WHERE EXISTS (SELECT 1 FROM {0} T1 WHERE T0.FMATERIALID=T1.FMATERIALID) ) ", this._tmpRptTable));
            if (this.Context.DatabaseType == DatabaseType.MS_SQL_Server)
            {
                sb.AppendLine(strUnion);
            }
            // TCC finds the latest FBIZDATE per material and dimension set. Joining back to TPC
            // picks the rows at that time, and MAX(FIOPRICE) chooses one price when several rows
            // share that timestamp. Each result gets a new lower-case GUID and digits of 2.
            sb.AppendLine(string.Format(@" SELECT {0}, MAX(TPC.FIOPRICE) FIOPRICE, MAX(TCC.FBIZDATE) FBIZDATE, {1} TCC.FMATERIALID,2,2 FROM (", sysGUID, strSelect.Replace("TSE.", "TCC.")));
            sb.AppendLine(string.Format(@"SELECT MAX(FBIZDATE) FBIZDATE,{0} FMATERIALID FROM TPC GROUP BY {0} FMATERIALID ) TCC", strSelect.Replace("TSE.", "")));
            sb.AppendLine(string.Format(" INNER JOIN TPC ON TCC.FBIZDATE = TPC.FBIZDATE AND TCC.FMATERIALID = TPC.FMATERIALID {0} ",
                inwhereStr));
            sb.AppendLine(string.Format(" GROUP BY {0} TCC.FMATERIALID ", strSelect.Replace("TSE.", "TCC.")));

            // The parameter name matches the placeholder used above. Its value is midnight of
            // minDate's day, moved back one year.
            lstSql.Add(new SqlObject(sb.ToString(), new SqlParam(minDateParam, KDDbType.DateTime, minDate.Date.AddYears(-1))));
            #endregion

        }

        /// <summary>
        /// Returns the object's "Number" value as text, or an empty string when the object or its
        /// "Number" is null.
        /// </summary>
        private string GetBaseDateNumber(DynamicObject obj)
        {
            if (obj == null)
            {
                return "";
            }
            if (obj["Number"] != null)
            {
                return obj["Number"].ToString();
            }
            return "";
        }



        /// <summary>
        /// Formats a from–to filter range as "Number(Name)--Number(Name)". If one end is missing,
        /// that side is left empty, for example "A01(Steel)--". If both are missing, the localized
        /// "all" text is returned. Blank numbers count as missing.
        /// </summary>
        protected string GetTitleScrope(DynamicObject from, DynamicObject to)
        {
            string str = string.Empty;
            if (GetDataByKey(from, "Number").Length > 0 && GetDataByKey(to, "Number").Length > 0)
            {
                str = string.Format("{0}({1})", GetDataByKey(from, "Number"), GetDataByKey(from, "Name"));
                str += "--";
                str += string.Format("{0}({1})", GetDataByKey(to, "Number"), GetDataByKey(to, "Name"));
            }
            else if (GetDataByKey(from, "Number").Length > 0)
            {
                str = string.Format("{0}({1})", GetDataByKey(from, "Number"), GetDataByKey(from, "Name"));
                str += "--";
            }
            else if (GetDataByKey(to, "Number").Length > 0)
            {
                str = "--";
                str += string.Format("{0}({1})", GetDataByKey(to, "Number"), GetDataByKey(to, "Name"));
            }
            else {
                str = ResManager.LoadKDString("全部", "004021030004576", SubSystemType.SCM);
            }

            return str;
        }


        /// <summary>
        /// Works like GetTitleScrope but shows only the numbers, for example "A01--B09".
        /// </summary>
        protected string GetTitleNumScrope(DynamicObject from, DynamicObject to)
        {
            string str = string.Empty;
            if (GetDataByKey(from, "Number").Length > 0 && GetDataByKey(to, "Number").Length > 0)
            {
                str = string.Format("{0}", GetDataByKey(from, "Number"));
                str += "--";
                str += string.Format("{0}", GetDataByKey(to, "Number"));
            }
            else if (GetDataByKey(from, "Number").Length > 0)
            {
                str = string.Format("{0}", GetDataByKey(from, "Number"));
                str += "--";
            }
            else if (GetDataByKey(to, "Number").Length > 0)
            {
                str = "--";
                str += string.Format("{0}", GetDataByKey(to, "Number"));
            }
            else
            {
                str = ResManager.LoadKDString("全部", "004021030004576", SubSystemType.SCM);
            }

            return str;
        }


        /// <summary>
        /// Treats a null object, a null value and a whitespace-only value alike and returns an
        /// empty string, so callers can test Length.
        /// </summary>
        protected string GetDataByKey(DynamicObject dy, string key)
        {
            if (dy != null && dy[key] != null && !string.IsNullOrWhiteSpace(dy[key].ToString()))
            {
                return dy[key].ToString();
            }
            return string.Empty;
        }

        /// <summary>
        /// Maps the stored price-source code to its localized label. A value outside the five
        /// listed cases returns an empty string.
        /// </summary>
        protected string GetPriceSource(int value)
        {
            string str = string.Empty;
            switch ((StockRptEnums.Enu_QcSrcPrice)value)
            {
                case StockRptEnums.Enu_QcSrcPrice.KdNewInPrice:
                    str = ResManager.LoadKDString("最新入库成本价", "004021030004579", SubSystemType.SCM);
                    break;
                case StockRptEnums.Enu_QcSrcPrice.KdNewOutPrice:
                    str = ResManager.LoadKDString("最新出库成本价", "004021030004582", SubSystemType.SCM);
                    break;
                case StockRptEnums.Enu_QcSrcPrice.KdQcAvgPrice:
                    str = ResManager.LoadKDString("期初加权平均价", "004021030004585", SubSystemType.SCM);
                    break;
                case StockRptEnums.Enu_QcSrcPrice.KdQmAvgPrice:
                    str = ResManager.LoadKDString("期末加权平均价", "004021000013839", SubSystemType.SCM);
                    break;
                case StockRptEnums.Enu_QcSrcPrice.KdNextAvgPrice:
                    str = ResManager.LoadKDString("下期期初加权平均价", "004021030009057", SubSystemType.SCM);
                    break;
            }
            return str;
        }


        /// <summary>
        /// Matches without regard to case. Any owner type other than supplier or customer gets the
        /// business organization label. A null type throws when ToUpperInvariant is called.
        /// </summary>
        private string ReturnOwnerType(string type)
        {
            switch (type.ToUpperInvariant())
            {
                case "BD_SUPPLIER":
                    return ResManager.LoadKDString("供应商", "004021030004588", SubSystemType.SCM);
                case "BD_CUSTOMER":
                    return ResManager.LoadKDString("客户", "004021030004591", SubSystemType.SCM);
            }
            return ResManager.LoadKDString("业务组织", "004021030004594", SubSystemType.SCM);
        }

        /// <summary>
        /// Replaces the report's precision bindings so each quantity, price and amount column is
        /// shown with the number of decimals stored in its paired column. The price merges above
        /// fill FPriceDecimal and FAmountDecimal.
        /// </summary>
        private void SetDecimalControlField()
        {
            base.ReportProperty.DecimalControlFieldList = new List<DecimalControlField>();
            base.ReportProperty.DecimalControlFieldList.Add(new DecimalControlField { ByDecimalControlFieldName = "FBaseQty", DecimalControlFieldName = "FBASEPRECISION" });
            base.ReportProperty.DecimalControlFieldList.Add(new DecimalControlField { ByDecimalControlFieldName = "FQTY", DecimalControlFieldName = "FPRECISION" });
            base.ReportProperty.DecimalControlFieldList.Add(new DecimalControlField { ByDecimalControlFieldName = "FSecQty", DecimalControlFieldName = "FSECPRECISION" });
            base.ReportProperty.DecimalControlFieldList.Add(new DecimalControlField { ByDecimalControlFieldName = "FBasePrice", DecimalControlFieldName = "FPriceDecimal" });
            base.ReportProperty.DecimalControlFieldList.Add(new DecimalControlField { ByDecimalControlFieldName = "FPrice", DecimalControlFieldName = "FPriceDecimal" });
            base.ReportProperty.DecimalControlFieldList.Add(new DecimalControlField { ByDecimalControlFieldName = "FSecPrice", DecimalControlFieldName = "FPriceDecimal" });
            base.ReportProperty.DecimalControlFieldList.Add(new DecimalControlField { ByDecimalControlFieldName = "FAmount", DecimalControlFieldName = "FAmountDecimal" });

        }
    }
}

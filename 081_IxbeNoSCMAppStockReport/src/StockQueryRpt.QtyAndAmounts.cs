/*
 * Builds the stock query report's result table from the session's current-data table and then
 * corrects its quantities, available quantities, batch dates and cost figures in place with SQL.
 * SetRptDate groups the detail rows into tableName and numbers them through the class field
 * KSQL_SEQ. The other methods each run MERGE or UPDATE statements against a table name passed in
 * by the caller. CalculateStockQty derives the stock-unit available quantity from FBASEAVQTY, so
 * it only reflects UpdateAvQty's result if it runs after it. UpdatePriceAmount calls
 * GetNewOutInPriceSql before it merges prices out of _tmpIONewPriceDataTbl.
 */
using Kingdee.BOS;
using Kingdee.BOS.App.Data;
using Kingdee.BOS.Contracts.Report;
using Kingdee.BOS.Core.Report;
using Kingdee.BOS.Resource;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;

namespace IxbeNo.SCM.App.Stock.Report
{
    public partial class StockQueryRpt : SysReportBaseService
    {
        /// <summary>
        /// 设置报表数据源
        /// </summary>
        /// <param name="tableName">表名</param>
        /// <param name="strGroupby">分组字段</param>
        /// <param name="filter">过滤对象</param>
        private void SetRptDate(string tableName, string strGroupby, IRptParams filter)
        {
            // strGroupby is a comma-separated list of T0-qualified columns, and every later step
            // edits it as text.
            var sbSql = new StringBuilder();
            string strSortBy = string.Empty;
            // groupFields holds the same columns as a list, so a sort column can be tested against
            // the grouped columns one by one.
            var groupFields = strGroupby.Split(new char[] { ',' }, StringSplitOptions.RemoveEmptyEntries).ToList();
            var sortedFields = new List<string>();//排序的字段
            // A user sort column that is also grouped goes into strSortBy. Any other sort column
            // is kept in sortedFields, so a blank column can be added for it further down.
            if (filter.FilterParameter.SortRows.Count > 0)
            {
                foreach (var item in filter.FilterParameter.SortRows)
                {
                    string curSortFieldName = item.SortField.FieldName.ToUpperInvariant();
                    var strSortType = item.SortType == Kingdee.BOS.Core.CommonFilter.Enu_SortType.ASC ? "ASC" : "DESC";
                    // Sort field names are upper-cased and compared with the grouped columns'
                    // "T0." form after trimming. For example, sorting on fstockname matches a
                    // group entry " T0.FSTOCKNAME".
                    if (groupFields.Exists(m => m.Trim() == string.Format("T0.{0}", curSortFieldName)))
                    {
                        // The name is added without its T0 prefix, for example "FSTOCKNAME DESC,".
                        // The trailing comma is removed once the loop ends.
                        strSortBy += string.Format("{0} {1},", curSortFieldName, strSortType);
                    }
                    else
                    {
                        sortedFields.Add(curSortFieldName);
                    }
                }
                strSortBy = strSortBy.TrimEnd(',');
            }

            //修复因汇总方式按物料核算界面没有勾选物料导致仍然按物料汇总的问题
            if (!strGroupby.Contains("T0.FMATERIALID") && !strGroupby.Contains("T0.FMATERIALNUMBER") && !strGroupby.Contains("T0.FMATERIALNAME") && !strGroupby.Contains("T0.FMASTERID"))
            {
                // When no material column is grouped, the unit columns are dropped so the report
                // does not still split per unit. Each pattern starts with a comma, so a unit
                // column in first position is not matched.
                strGroupby = strGroupby.Replace(",T0.FBASEUNITID", "").Replace(",T0.FSTOCKUNITID", "").Replace(",T0.FSECUNITID", "");
            }
            if (string.IsNullOrEmpty(strSortBy))
            {
                // With no usable user sort, the default order is stock organisation, then material
                // number, then warehouse name, using only those that are grouped.
                if (strGroupby.Contains("T0.FSTOCKORGNAME"))
                {
                    strSortBy += "T0.FSTOCKORGNAME ASC,";
                }
                
                if (strGroupby.Contains("T0.FMATERIALNUMBER"))
                {
                    strSortBy += "T0.FMATERIALNUMBER ASC,";
                }
                if (strGroupby.Contains("T0.FSTOCKNAME"))
                {
                    strSortBy += "T0.FSTOCKNAME ASC,";
                }
                strSortBy = strSortBy.TrimEnd(',');
            }
            if (string.IsNullOrEmpty(strSortBy))
            {
                // KSQL_SEQ is a class field that becomes the FIDENTITYID row number in the SELECT
                // INTO. With no sort columns at all, rows are numbered in group-by order.
                KSQL_SEQ = string.Format("ROW_NUMBER() OVER(ORDER BY {0} ) FIDENTITYID", strGroupby);
            }
            else
            {
                KSQL_SEQ = string.Format("ROW_NUMBER() OVER(ORDER BY {0} ) FIDENTITYID", strSortBy);
            }

            //是否需要关联物料表，如果包含FMASTERID、FCMATERIALNAME、FCMATERIALNUMBER直接获取物料表
            var isConMatTable = _disPlayFields.Exists(m => m == "FMASTERID") || _disPlayFields.Exists(m => m == "FCMATERIALNAME") || strSortBy.ToUpperInvariant().Contains("FCMATERIALNUMBER");

            // isConMatTable is true when FMASTERID or FCMATERIALNAME is displayed, or when the
            // sort mentions FCMATERIALNUMBER. strSql is the SELECT column list. It starts as the
            // group list and gets display expressions that strGroupby does not carry.
            var strSql = strGroupby;
            {
                if (strSql.Contains("T0.FOWNERTYPENAME") || strSql.Contains("T0.FKEEPERTYPENAME"))
                {
                    // The owner and keeper type names are turned into CASE expressions on the type
                    // id. The {0} {1} {2} placeholders are then filled with localised supplier,
                    // customer and business-organisation captions. Any other type id gets the
                    // third caption.
                    strSql = strGroupby.Replace("T0.FOWNERTYPENAME", "CASE T0.FOWNERTYPEID WHEN 'BD_Supplier' THEN N'{0}' WHEN 'BD_Customer' THEN N'{1}' ELSE N'{2}' END AS FOWNERTYPENAME")
                        .Replace("T0.FKEEPERTYPENAME", "CASE T0.FKEEPERTYPEID WHEN 'BD_Supplier' THEN N'{0}' WHEN 'BD_Customer' THEN N'{1}' ELSE N'{2}' END AS FKEEPERTYPENAME");
                    strSql = string.Format(strSql, ResManager.LoadKDString("供应商", "004021030004588", Kingdee.BOS.Resource.SubSystemType.SCM),
                        ResManager.LoadKDString("客户", "004021030004591", Kingdee.BOS.Resource.SubSystemType.SCM),
                        ResManager.LoadKDString("业务组织", "004021030004594", Kingdee.BOS.Resource.SubSystemType.SCM));
                }
                // Each unit id in the list brings in that unit's localised name from the matching
                // T1_L/T2_L/T3_L join. The same expression goes into GROUP BY because it is
                // selected without aggregation.
                if (strSql.Contains("FBASEUNITID"))
                {
                    strSql += ",ISNULL(T1_L.FNAME,' ') FBASEUNITNAME";
                    strGroupby += ",ISNULL(T1_L.FNAME,' ')";
                    // Registering the added columns in groupFields keeps the sort-column step
                    // below from also adding a blank column with the same name.
                    groupFields.Add("T0.FBASEUNITNAME");
                }
                if (strSql.Contains("FSTOCKUNITID"))
                {
                    strSql += ",ISNULL(T2_L.FNAME,' ') FSTOCKUNITNAME";
                    strGroupby += ",ISNULL(T2_L.FNAME,' ')";
                    groupFields.Add("T0.FSTOCKUNITNAME");
                }
                if (strSql.Contains("FSECUNITID"))
                {
                    strSql += ",ISNULL(T3_L.FNAME,' ') FSECUNITNAME";
                    strGroupby += ",ISNULL(T3_L.FNAME,' ')";
                    groupFields.Add("T0.FSECUNITNAME");
                }

                if (isConMatTable)
                {
                    // These columns come from the TM_C/TM_CL joins, which are added only under the
                    // same flag. The flag must match in both places, or the SQL names missing
                    // aliases.
                    strSql += ",TM_C.FNUMBER AS FCMaterialNumber,ISNULL(TM_CL.FNAME,' ') AS FCMaterialName";
                    strGroupby += ",TM_C.FNUMBER,ISNULL(TM_CL.FNAME,' ')";
                    groupFields.Add("T0.FCMATERIALNUMBER");
                    groupFields.Add("T0.FCMATERIALNAME");
                }

                //补充排序字段，不然汇总查询后可能报错
                if (sortedFields.Count > 0)
                {
                    // A sort column that is still not grouped is selected as a constant blank
                    // under its own name, so the created table has every column the sort refers
                    // to.
                    foreach (var item in sortedFields)
                    {
                        if (!groupFields.Exists(m => m.Trim() == string.Format("T0.{0}", item)))
                        {
                            strSql += string.Format(",' ' AS {0}", item);
                        }
                    }
                }

                // The prices are derived per row, from each row's amount and quantity, and the
                // largest one wins. A zero quantity gives 0 instead of dividing by zero. FAmount
                // is the sum of the row amounts, rounded to the amount digits.
                sbSql.AppendLine(string.Format(@" SELECT {0},
                         SUM(T0.FSTOCKQTY) FSTOCKQTY,
                         SUM(T0.FSTOCKQYLQTY) FSTOCKQYLQTY,
                         SUM(T0.FSTOCKRYLQTY) FSTOCKRYLQTY,
                         SUM(T0.FSTOCKAVQTY) FSTOCKAVQTY,
                         SUM(T0.FBASEQTY) FBASEQTY,
                         SUM(T0.FBASEQYLQTY) FBASEQYLQTY,
                         SUM(T0.FBASERYLQTY) FBASERYLQTY,
                         SUM(T0.FBASEAVQTY) FBASEAVQTY,
                         SUM(T0.FSECQTY) FSECQTY,
                         MAX(CASE T0.FSTOCKQTY WHEN 0 THEN 0 ELSE ROUND(T0.FAmount/T0.FSTOCKQTY, T0.FPRICEDIGITS) END) FSTOCKPRICE,
                         MAX(T0.FBASEPRICE) FBASEPRICE,
                         MAX(CASE T0.FSECQTY WHEN 0 THEN 0 ELSE ROUND(T0.FAmount/T0.FSECQTY, T0.FPRICEDIGITS) END) FSECPRICE,
                         ROUND(SUM(T0.FAmount),MAX(T0.FAMOUNTDIGITS)) FAmount,
                         MAX(ISNULL(T1.FPRECISION,0)) FBASEUNITPRE,
                         MAX(ISNULL(T2.FPRECISION,0)) FSTOCKUNITPRE,
                         MAX(ISNULL(T3.FPRECISION,0)) FSECUNITPRE,
                         MAX(T0.FPRICEDIGITS) FPRICEPRE,
                         MAX(T0.FAMOUNTDIGITS) FAMOUNTPRE", strSql));
                // SELECT ... INTO creates tableName from the grouped rows, so tableName must not
                // already exist. KSQL_SEQ adds FIDENTITYID as a row number.
                sbSql.AppendFormat(",{0} INTO {1} FROM {2} T0 ", KSQL_SEQ, tableName, _tmpCurDataTbl);
                sbSql.AppendLine("LEFT JOIN T_BD_UNIT T1 ON T1.FUNITID=T0.FBASEUNITID");
                // The {0} in each localised join is the user's locale id, substituted into the
                // whole statement just before it runs.
                sbSql.AppendLine("LEFT JOIN T_BD_UNIT_L T1_L ON T1_L.FUNITID=T0.FBASEUNITID AND T1_L.FLOCALEID={0}");
                sbSql.AppendLine("LEFT JOIN T_BD_UNIT T2 ON T2.FUNITID=T0.FSTOCKUNITID");
                sbSql.AppendLine("LEFT JOIN T_BD_UNIT_L T2_L ON T2_L.FUNITID=T0.FSTOCKUNITID AND T2_L.FLOCALEID={0}");
                sbSql.AppendLine("LEFT JOIN T_BD_UNIT T3 ON T3.FUNITID=T0.FSECUNITID");
                sbSql.AppendLine("LEFT JOIN T_BD_UNIT_L T3_L ON T3_L.FUNITID=T0.FSECUNITID AND T3_L.FLOCALEID={0}");
                if (isConMatTable)
                {
                    // The material is joined on its master id, and only the row whose material id
                    // equals the master id is taken. This gives one number and name per master
                    // material.
                    sbSql.AppendLine(@"LEFT JOIN T_BD_MATERIAL TM_C ON TM_C.FMASTERID=T0.FMASTERID AND TM_C.FMATERIALID=TM_C.FMASTERID
                                   LEFT JOIN T_BD_MATERIAL_L TM_CL ON TM_CL.FMATERIALID=TM_C.FMATERIALID AND TM_CL.FLOCALEID={0} ");
                }

                {
                    string tempStr;
                    tempStr = strGroupby;

                    // tempStr is strGroupby after every appended unit-name and material
                    // expression, so each non-aggregated SELECT column has its GROUP BY
                    // counterpart.
                    sbSql.AppendFormat(" GROUP BY {0}", tempStr);

                    if (!this._isShowZeroInv)
                    {
                        // Unless zero stock is shown, a group is kept when either its base or its
                        // secondary total is non-zero. A group with base 0 and secondary 5 stays.
                        sbSql.AppendLine(" HAVING (SUM(T0.FBASEQTY)!=0 OR SUM(T0.FSECQTY)!=0) ");
                    }
                    // The finished text goes through string.Format one more time, replacing every
                    // {0} with Context.UserLocale.LCID.
                    DBUtils.Execute(Context, string.Format(sbSql.ToString(), Context.UserLocale.LCID));
                }
            }
        }

        /// <summary>
        /// 更新生产日期
        /// </summary>
        /// <param name="tableName">表名</param>
        private void UpdateProduceDate(string tableName, string PrimaryKey)
        {

            // The index name is the upper-cased table name with TMP replaced by IL. For example,
            // TMP1A2B becomes IL1A2B. CalculateStockQty builds the same name, so on one table only
            // the first of the two creates its index.
            string strSql = string.Format(@" IF NOT EXISTS (SELECT 1 FROM KSQL_INDEXES WHERE KSQL_INDNAME = '{0}') CREATE INDEX {0} ON {1} (FLOT)", tableName.ToUpper().Replace("TMP", "IL"), tableName);
            DBUtils.Execute(Context, strSql);

            // Rows missing either date are joined to the lot master through FLOT. Both dates are
            // overwritten with the lot master's values, as long as the lot master has at least one
            // of them. The match uses the caller's key column, so that key should be unique per
            // row.
            strSql = string.Format(@"MERGE INTO {0} IT
                                USING(SELECT T2.{1},TL.FPRODUCEDATE,TL.FEXPIRYDATE
                                      FROM T_BD_LOTMASTER TL INNER JOIN {0} T2 ON TL.FLOTID = T2.FLOT 
                                      WHERE (T2.FPRODUCEDATE IS NULL OR T2.FEXPIRYDATE IS NULL) AND (TL.FPRODUCEDATE IS NOT NULL OR TL.FEXPIRYDATE IS NOT NULL)) IT2
                                ON (IT.{1} = IT2.{1})
                                WHEN MATCHED THEN 
                                UPDATE SET IT.FPRODUCEDATE = IT2.FPRODUCEDATE,IT.FEXPIRYDATE = IT2.FEXPIRYDATE ", tableName, PrimaryKey);
            DBUtils.Execute(Context, strSql);
        }

        /// <summary>
        /// 更新可用量
        /// </summary>
        /// <param name="tableName">表名</param>
        private void UpdateAvQty(string tableName, string type)
        {
            string strSql = "";
            // Type "1" subtracts both locked quantities. Any other value, including null,
            // subtracts only FBASEQYLQTY. With base 100, FBASEQYLQTY 20 and FBASERYLQTY 10, the
            // result is 70 for "1" and 80 otherwise.
            if (type == "1")
            {
                strSql = "FBASEQTY-FBASEQYLQTY-FBASERYLQTY";
            }
            else
            {
                strSql = "FBASEQTY-FBASEQYLQTY";
            }
            // There is no WHERE clause, so every row of the table is recalculated. A NULL operand
            // makes that row's FBASEAVQTY NULL.
            strSql = string.Format(@"UPDATE {0} SET FBASEAVQTY=({1})", tableName, strSql);
            DBUtils.Execute(Context, strSql);
        }

        /// <summary>
        /// 计算库存单位数量
        /// </summary>
        /// <param name="tableName">表名</param>
        /// <param name="primaryKey">关联列</param>
        private void CalculateStockQty(string tableName, string primaryKey)
        {
            // The index on the key column supports the MERGE below, which matches on that column.
            string strSql = string.Format(@" IF NOT EXISTS (SELECT 1 FROM KSQL_INDEXES WHERE KSQL_INDNAME = '{0}') CREATE INDEX {0} ON {1} ({2})", tableName.ToUpper().Replace("TMP", "IL"), tableName, primaryKey);
            DBUtils.Execute(Context, strSql);
            // Base and secondary quantities are rounded to their unit's precision, and a missing
            // precision counts as 0 decimals. Stock-unit quantities are computed as base ×
            // FSTOREURNOM / FSTOREURNUM, with the intermediate values held at decimal(23,10). For
            // example, base 24 with FSTOREURNOM 1 and FSTOREURNUM 12 gives 2. If either factor is
            // 0 or NULL, the base quantity is copied unchanged. Because of the inner joins, rows
            // with no material stock record or no base unit are not updated.
            strSql = string.Format(@"MERGE INTO {0} IT
                                            USING
                                                ( SELECT    a.{1} ,
                                                            ROUND(a.FBASEQTY, ISNULL(u_base.FPRECISION, 0)) FBASEQTY ,
                                                            ROUND(a.FBASEQYLQTY, ISNULL(u_base.FPRECISION, 0)) FBASEQYLQTY ,
                                                            ROUND(a.FBASERYLQTY, ISNULL(u_base.FPRECISION, 0)) FBASERYLQTY ,
                                                            ROUND(a.FBASEAVQTY, ISNULL(u_base.FPRECISION, 0)) FBASEAVQTY ,
                                                            ROUND(CASE WHEN ISNULL(TMS.FSTOREURNUM, 0) = 0
                                                                            OR ISNULL(TMS.FSTOREURNOM, 0) = 0
                                                                       THEN a.FBASEQTY
                                                                       ELSE TO_DECIMAL(TO_DECIMAL(a.FBASEQTY
                                                                                                  * TMS.FSTOREURNOM, 23,
                                                                                                  10) / TMS.FSTOREURNUM,
                                                                                       23, 10)
                                                                  END, ISNULL(u_stock.FPRECISION, 0)) AS FSTOCKQTY ,
                                                            ROUND(CASE WHEN ISNULL(TMS.FSTOREURNUM, 0) = 0
                                                                            OR ISNULL(TMS.FSTOREURNOM, 0) = 0
                                                                       THEN a.FBASEQYLQTY
                                                                       ELSE TO_DECIMAL(TO_DECIMAL(a.FBASEQYLQTY
                                                                                                  * TMS.FSTOREURNOM, 23,
                                                                                                  10) / TMS.FSTOREURNUM,
                                                                                       23, 10)
                                                                  END, ISNULL(u_stock.FPRECISION, 0)) AS FSTOCKQYLQTY ,
                                                            ROUND(CASE WHEN ISNULL(TMS.FSTOREURNUM, 0) = 0
                                                                            OR ISNULL(TMS.FSTOREURNOM, 0) = 0
                                                                       THEN a.FBASERYLQTY
                                                                       ELSE TO_DECIMAL(TO_DECIMAL(a.FBASERYLQTY
                                                                                                  * TMS.FSTOREURNOM, 23,
                                                                                                  10) / TMS.FSTOREURNUM,
                                                                                       23, 10)
                                                                  END, ISNULL(u_stock.FPRECISION, 0)) AS FSTOCKRYLQTY ,
                                                            ROUND(CASE WHEN ISNULL(TMS.FSTOREURNUM, 0) = 0
                                                                            OR ISNULL(TMS.FSTOREURNOM, 0) = 0
                                                                       THEN a.FBASEAVQTY
                                                                       ELSE TO_DECIMAL(TO_DECIMAL(a.FBASEAVQTY
                                                                                                  * TMS.FSTOREURNOM, 23,
                                                                                                  10) / TMS.FSTOREURNUM,
                                                                                       23, 10)
                                                                  END, ISNULL(u_stock.FPRECISION, 0)) AS FSTOCKAVQTY ,
                                                            ROUND(a.FSECQTY, ISNULL(u_sec.FPRECISION, 0)) FSECQTY
                                                  FROM      {0} a
                                                            INNER JOIN T_BD_MATERIALSTOCK TMS ON TMS.FMATERIALID = a.FMATERIALID
                                                            INNER JOIN T_BD_UNIT u_base ON u_base.FUNITID = a.FBASEUNITID
                                                            LEFT JOIN T_BD_UNIT u_stock ON u_stock.FUNITID = a.FSTOCKUNITID
                                                            LEFT JOIN T_BD_UNIT u_sec ON u_sec.FUNITID = a.FSECUNITID
                                                ) IT2
                                            ON ( IT.{1} = IT2.{1} )
                                            WHEN MATCHED THEN
                                                UPDATE SET IT.FBASEQTY = IT2.FBASEQTY ,
                                                           IT.FBASEQYLQTY = IT2.FBASEQYLQTY ,
                                                           IT.FBASERYLQTY = IT2.FBASERYLQTY ,
                                                           IT.FBASEAVQTY = IT2.FBASEAVQTY ,
                                                           IT.FSTOCKQTY = IT2.FSTOCKQTY ,
                                                           IT.FSTOCKQYLQTY = IT2.FSTOCKQYLQTY ,
                                                           IT.FSTOCKRYLQTY = IT2.FSTOCKRYLQTY ,
                                                           IT.FSTOCKAVQTY = IT2.FSTOCKAVQTY ,
                                                           IT.FSECQTY = IT2.FSECQTY;"
                                                               , tableName, primaryKey);
            DBUtils.Execute(Context, strSql);
        }

        /// <summary>
        /// 更新成本金额
        /// </summary>
        private void UpdatePriceAmount(IRptParams filter, string tableName, DateTime beginDate, DateTime endDate)
        {
            string sourceGroupFields = string.Empty; //分组字段（当前会话数据及参考会话数据 都需要分组获取）
            string tagGroupFields = string.Empty; //分组字段（主表数据可以过滤库存组织部分字段

            // GetInvGroupField returns the grouping fields for the source data and fills
            // tagGroupFields through the ref argument. tagGroupFields becomes the extra match
            // condition in the MERGE below.
            sourceGroupFields = GetInvGroupField(filter, ref tagGroupFields);

            #region 计算不同计价成本
            // This must run before the MERGE, which reads prices, digits and FGUID from
            // _tmpIONewPriceDataTbl.
            GetNewOutInPriceSql(tableName, sourceGroupFields, tagGroupFields, beginDate, endDate);

            //更新加权平均金额
            string strSql = string.Format(" IF NOT EXISTS (SELECT 1 FROM KSQL_INDEXES WHERE KSQL_INDNAME = 'IDX_TM_STK_RPTCOMMONQCPM') CREATE INDEX IDX_TM_STK_RPTCOMMONQCPM ON {0} (FMATERIALID)", _tmpIONewPriceDataTbl);
            // The index covers FMATERIALID, which is the fixed part of the MERGE match condition.
            DBUtils.CreateSessionTemplateTableIndex(Context, strSql);

            string strEndCommon = ";";
            if (Context.DatabaseType == Kingdee.BOS.DatabaseType.MS_SQL_Server)
            {
                // NULL never equals NULL in a join condition. Lot numbers and dates are therefore
                // replaced by a fixed date or a blank before matching, so rows where both sides
                // lack them still pair up.
                tagGroupFields = tagGroupFields.Replace("T1.FPRODUCEDATE", "ISNULL(T1.FPRODUCEDATE,'2000-01-01')").
                    Replace("T1.FEXPIRYDATE", "ISNULL(T1.FEXPIRYDATE,'2000-01-01')").
                    Replace("T0.FPRODUCEDATE", "ISNULL(T0.FPRODUCEDATE,'2000-01-01')").
                     Replace("T0.FEXPIRYDATE", "ISNULL(T0.FEXPIRYDATE,'2000-01-01')").
                    Replace("T1.FLOTNO", "ISNULL(T1.FLOTNO,'')").
                     Replace("T0.FLOTNO", "ISNULL(T0.FLOTNO,'')");
            }
            else
            {
                // Oracle treats an empty string as NULL, so a single space stands in for a missing
                // lot number. The MERGE terminator is left off here. SQL Server needs MERGE to end
                // with a semicolon.
                strEndCommon = "";
                tagGroupFields = tagGroupFields.Replace("T1.FPRODUCEDATE", "NVL(T1.FPRODUCEDATE,TO_DATE('2000-01-01', 'YYYY-MM-DD HH24:MI:SS'))").
                    Replace("T1.FEXPIRYDATE", "NVL(T1.FEXPIRYDATE,TO_DATE('2000-01-01', 'YYYY-MM-DD HH24:MI:SS'))").
                    Replace("T0.FPRODUCEDATE", "NVL(T0.FPRODUCEDATE,TO_DATE('2000-01-01', 'YYYY-MM-DD HH24:MI:SS'))").
                     Replace("T0.FEXPIRYDATE", "NVL(T0.FEXPIRYDATE,TO_DATE('2000-01-01', 'YYYY-MM-DD HH24:MI:SS'))").
                    Replace("T1.FLOTNO", "NVL(T1.FLOTNO,' ')").
                     Replace("T0.FLOTNO", "NVL(T0.FLOTNO,' ')");
            }

            // Only price rows with a non-null FGUID take part. The amount uses the unrounded
            // price. For example, base quantity 3 at price 3.3333 with 2 amount digits gives
            // FAMOUNT 10.00 and, with 2 price digits, FBASEPRICE 3.33. The digit counts are also
            // copied, so SetRptDate's later rounding uses them.
            strSql = string.Format(@"/*dialect*/ MERGE INTO {0} T0 USING (SELECT * FROM {1} WHERE FGUID IS NOT NULL ) T1 
                                                ON (T0.FMATERIALID=T1.FMATERIALID {2} )
                                                WHEN MATCHED THEN UPDATE 
                                                SET T0.FBASEPRICE = ROUND(T1.FPRICE,T1.FPRICEDIGITS), 
                                                    T0.FAMOUNT = ROUND((T0.FBASEQTY*T1.FPRICE),T1.FAMOUNTDIGITS),
                                                    T0.FPRICEDIGITS=T1.FPRICEDIGITS,
                                                    T0.FAMOUNTDIGITS=T1.FAMOUNTDIGITS{3}"
                                        , tableName, _tmpIONewPriceDataTbl, tagGroupFields, strEndCommon);

            DBUtils.Execute(Context, strSql);
            #endregion
        }
    }
}

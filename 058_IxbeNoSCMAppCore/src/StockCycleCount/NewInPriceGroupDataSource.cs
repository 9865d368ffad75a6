/*
 * Groups materials for a stock cycle count by the unit price of their most recent inbound
 * document. FillValue and GetABCGroupDataForReport run the same sequence of steps. Each step
 * appends SQL to the shared listSqlObj: create the temp tables, insert each material's latest
 * converted price into tbName, filter, clear the target table, group by the ABC rows, fill the
 * target table and renumber it. Nothing reaches the database until DBUtils.ExecuteBatch, so
 * statements run in the order they were queued. After the batch, tbName and tbName2 are dropped.
 */
using Kingdee.BOS;
using Kingdee.BOS.App;
using Kingdee.BOS.App.Data;
using Kingdee.BOS.Contracts;
using Kingdee.BOS.Core.CommonFilter;
using Kingdee.BOS.Core.Report;
using Kingdee.BOS.Orm;
using Kingdee.BOS.Orm.DataEntity;
using Kingdee.BOS.Util;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;

namespace IxbeNo.SCM.App.Core.StockCycleCount
{
    /// <summary>
    /// 按最近入库单价分组计算类
    /// </summary>
    public class NewInPriceGroupDataSource : AbsGroupDataSource
    {
        /// <summary>
        /// Collects the SQL statements queued by every step of a run. They execute together, in
        /// insertion order, in one ExecuteBatch call.
        /// </summary>
        private List<SqlObject> listSqlObj = new List<SqlObject>();
        /// <summary>
        /// 填充数据
        /// </summary>
        /// <param name="ctx">当前上下文</param>
        /// <param name="filterObject">过滤器</param>
        /// <param name="tableName">表名</param>
        /// <returns>更新状态:成功true 失败false</returns>
        public override bool FillValue(Context ctx, FilterParameter filterObject, string tableName)
        {
            // The temp tables must be queued first, because the insert that NewInPrice queues
            // writes into tbName.
            this.CreateTmpTable(ctx, listSqlObj);
            CreateTmpTableFilter(ctx, listSqlObj);
            this.CreateTmpTable2(ctx, listSqlObj);
            // Queues the single insert that fills tbName with one latest-price row per material,
            // as traced in NewInPrice.
            this.NewInPrice(ctx, filterObject);
            this.Filtering(listSqlObj, filterObject);
            this.ClearABCTmp(listSqlObj, tableName);
            DynamicObjectCollection abcEntity = filterObject.CustomFilter["ABCEntityFilter"] as DynamicObjectCollection;
            // Only ABC entity rows that carry a GroupNumber take part in grouping. Rows without
            // one are dropped here.
            var abcEntities = abcEntity.Where(p => (p["GroupNumber"] != null)).ToList();
            this.GroupingFunction(listSqlObj, abcEntities, tableName);
            this.InputTmpTable2(listSqlObj, filterObject, tableName);
            this.UpdateTmpTableFseq(listSqlObj, tableName);
            // Runs every statement queued above as one batch. Until this point, none of the
            // earlier calls has touched the database.
            DBUtils.ExecuteBatch(ctx, listSqlObj);
            string[] tbNames = new string[] { this.tbName, this.tbName2 };
            // The temp tables are dropped only after the batch, because the queued statements read
            // from them.
            this.DeleteTmpTable(ctx, tbNames);

            // Returns true whenever the batch and the cleanup complete. Any exception from them
            // propagates instead of producing false.
            return true;
        }

        /// <summary>
        /// 获取最新入库单的单价
        /// </summary>
        /// <param name="ctx">当前上下文</param>
        /// <param name="Object">过滤器或参数</param>
        private void NewInPrice(Context ctx, object Object)
        {
            StringBuilder strSql = new StringBuilder();
            long forgId = 0;
            long currencyId = 0;
            // With no usable BeginDate, the window is anchored to today's server date with the
            // time part cut off.
            var currentDateTime = ServiceHelper.GetService<ITimeService>().GetSystemDateTime(ctx);
            DateTime beginDate = currentDateTime.Date;
            // Takes either a FilterParameter or IRptParams and reads the same three custom filter
            // keys from it. For any other argument, the org and currency ids stay 0.
            if (Object is FilterParameter)
            {
                var intRow = Object as FilterParameter;
                forgId = Convert.ToInt64(intRow.CustomFilter["FOrgId_Id"]);
                currencyId = Convert.ToInt64(intRow.CustomFilter["CurrencyId_Id"]);
                // A null or blank BeginDate keeps the default server date.
                if (intRow.CustomFilter["BeginDate"] != null && !string.IsNullOrWhiteSpace(intRow.CustomFilter["BeginDate"].ToString()))
                {
                    beginDate = Convert.ToDateTime(intRow.CustomFilter["BeginDate"]);
                }
            }
            if (Object is IRptParams)
            {
                var intRow = Object as IRptParams;
                forgId = Convert.ToInt64(intRow.FilterParameter.CustomFilter["FOrgId_Id"]);
                currencyId = Convert.ToInt64(intRow.FilterParameter.CustomFilter["CurrencyId_Id"]);
                if (intRow.FilterParameter.CustomFilter["BeginDate"] != null && !string.IsNullOrWhiteSpace(intRow.FilterParameter.CustomFilter["BeginDate"].ToString()))
                {
                    beginDate = Convert.ToDateTime(intRow.FilterParameter.CustomFilter["BeginDate"]);
                }
            }

            // These are the Oracle spellings: NVL, TO_CHAR with an explicit format, and a
            // colon-prefixed bind parameter.
            string STR_IsNull = "NVL";
            string STR_ToChar = "TO_CHAR(";
            string STR_SData = " 'YYYY-MM-DD HH24:MI:SS')";
            string STR_BeginDate = ":BegDate";
            //判断是否SQL数据库
            if (ctx.DatabaseType == DatabaseType.MsSql)
            {
                // SQL Server equivalents. CONVERT style 20 produces the same yyyy-mm-dd hh:mi:ss
                // text as the Oracle format, so FDATE has one layout on both databases.
                STR_IsNull = "ISNULL";
                STR_ToChar = "CONVERT(VARCHAR(20),";
                STR_SData = "20)";
                STR_BeginDate = "@BegDate";
            }
            // On SQL Server, the APPEND hint inside the comment markers is just a comment.
            string strSqlInsert = string.Format("INSERT /*+ APPEND */ INTO {0} (FPRICE, FDATE, FMATERIALID, FNUMBER, FMUSTSELECT, FISCYCLECOUNT)", this.tbName);
            strSql.AppendLine("/*dialect*/");
            //判断是否SQLServer
            if (ctx.DatabaseType!=DatabaseType.MsSql)
            {
                // Oracle places INSERT before the WITH clause, while SQL Server requires WITH
                // first and the INSERT after it. The same text is therefore appended at different
                // points.
                strSql.AppendLine(strSqlInsert);
            }
            // The TPC CTE unions five inbound document sources. Each row's price is multiplied by
            // the rate from the document currency to the chosen currency for the org, and a
            // missing rate counts as 1. Example: a price of 10 with a rate of 7 gives 70; with no
            // rate it stays 10. The rate subquery must return at most one row per currency pair.
            strSql.AppendLine("WITH TPC AS (");
            // This source reads FCOSTPRICE from the _F entry table and the settlement currency
            // from the finance table. Rows with a null or zero price are excluded here, as in
            // every branch.
            strSql.AppendLine(
                string.Format(@"SELECT {0}(TSEF.FCOSTPRICE,0)*{0}(
                (SELECT FEXCHANGERATE FROM V_CRE_NEWRATE t0 JOIN V_ORG_ORGRATETYPE t1 ON t0.FRATETYPEID = t1.FRATETYPEID 
                WHERE FORGID = {1} AND FCYFORID = TSF.FSETTLECURRID AND FCYTOID = {2}),1) AS FPRICE,
                {3}TS.FCREATEDATE,{4} AS FDATE,TSE.FMATERIALID AS FMATERIALID,
                TM.FNUMBER AS FNUMBER,TMS.FISMUSTCOUNTING AS FMUSTSELECT,TMS.FISCYCLECOUNTING AS FISCYCLECOUNT
                FROM T_STK_INSTOCKENTRY TSE
                INNER JOIN T_STK_INSTOCKENTRY_F TSEF ON TSE.FID=TSEF.FID AND TSE.FENTRYID=TSEF.FENTRYID
                INNER JOIN T_STK_INSTOCK TS ON TSE.FID=TS.FID
                INNER JOIN T_STK_INSTOCKFIN TSF ON TSE.FID=TSF.FID AND {0}(TSEF.FCOSTPRICE,0)<>0 
                INNER JOIN T_BD_MATERIAL TM ON TM.FMATERIALID=TSE.FMATERIALID
                INNER JOIN T_BD_MATERIALSTOCK TMS ON TMS.FMATERIALID=TSE.FMATERIALID
                WHERE TS.FCREATEDATE >= {5} AND TS.FSTOCKORGID = {1} AND TS.FDOCUMENTSTATUS<>'Z' 
                    AND TS.FCANCELSTATUS='A' AND {0}(TSEF.FCOSTPRICE,0)<>0
                UNION ALL", STR_IsNull, forgId, currencyId, STR_ToChar, STR_SData, STR_BeginDate));
            // This source converts from TS.FCURRENCYID, while the remaining three use TS.FCURRID.
            strSql.AppendLine(
                string.Format(@"SELECT {0}(TSE.FPRICE,0)*{0}(
                (SELECT FEXCHANGERATE FROM V_CRE_NEWRATE t0 JOIN V_ORG_ORGRATETYPE t1 ON t0.FRATETYPEID = t1.FRATETYPEID 
                WHERE FORGID = {1} AND FCYFORID = TS.FCURRENCYID AND FCYTOID = {2}),1) AS FPRICE,
                {3}TS.FCREATEDATE,{4} AS FDATE,TSE.FMATERIALID AS FMATERIALID,
                TM.FNUMBER AS FNUMBER,TMS.FISMUSTCOUNTING AS FMUSTSELECT,TMS.FISCYCLECOUNTING AS FISCYCLECOUNT
                FROM T_STK_MISCELLANEOUSENTRY TSE
                INNER JOIN T_STK_MISCELLANEOUS TS ON TSE.FID=TS.FID
                INNER JOIN T_BD_MATERIAL TM ON TM.FMATERIALID=TSE.FMATERIALID
                INNER JOIN T_BD_MATERIALSTOCK TMS ON TMS.FMATERIALID=TSE.FMATERIALID
                WHERE TS.FCREATEDATE >= {5} AND TS.FSTOCKORGID = {1}  AND TS.FDOCUMENTSTATUS<>'Z' 
                    AND TS.FCANCELSTATUS='A' AND {0}(TSE.FPRICE,0)<>0
                UNION ALL", STR_IsNull, forgId, currencyId, STR_ToChar, STR_SData, STR_BeginDate));
            strSql.AppendLine(
                string.Format(@"SELECT {0}(TSE.FPRICE,0)*{0}(
                (SELECT FEXCHANGERATE FROM V_CRE_NEWRATE t0 JOIN V_ORG_ORGRATETYPE t1 ON t0.FRATETYPEID = t1.FRATETYPEID 
                WHERE FORGID = {1} AND FCYFORID = TS.FCURRID AND FCYTOID = {2}),1)AS FPRICE,
                {3}TS.FCREATEDATE,{4} AS FDATE,TSE.FMATERIALID AS FMATERIALID,
                TM.FNUMBER AS FNUMBER,TMS.FISMUSTCOUNTING AS FMUSTSELECT,TMS.FISCYCLECOUNTING AS FISCYCLECOUNT
                FROM T_PRD_INSTOCKENTRY TSE
                INNER JOIN T_PRD_INSTOCK TS ON TSE.FID=TS.FID 
                INNER JOIN T_BD_MATERIAL TM ON TM.FMATERIALID=TSE.FMATERIALID 
                INNER JOIN T_BD_MATERIALSTOCK TMS ON TMS.FMATERIALID=TSE.FMATERIALID
                WHERE TS.FCREATEDATE >= {5} AND TS.FSTOCKORGID = {1} AND TS.FDOCUMENTSTATUS<>'Z' 
                    AND TS.FCANCELSTATUS='A' AND {0}(TSE.FPRICE,0)<>0
                UNION ALL", STR_IsNull, forgId, currencyId, STR_ToChar, STR_SData, STR_BeginDate));
            strSql.AppendLine(
                string.Format(@"SELECT {0}(TSE.FPRICE,0)*{0}(
                (SELECT FEXCHANGERATE FROM V_CRE_NEWRATE t0 JOIN V_ORG_ORGRATETYPE t1 ON t0.FRATETYPEID = t1.FRATETYPEID 
                WHERE FORGID = {1} AND FCYFORID = TS.FCURRID AND FCYTOID = {2}),1) AS FPRICE,
                {3}TS.FCREATEDATE,{4} AS FDATE,TSE.FMATERIALID AS FMATERIALID,
                TM.FNUMBER AS FNUMBER,TMS.FISMUSTCOUNTING AS FMUSTSELECT,TMS.FISCYCLECOUNTING AS FISCYCLECOUNT
                FROM T_SP_INSTOCKENTRY TSE 
                INNER JOIN T_SP_INSTOCK TS ON TSE.FID = TS.FID 
                INNER JOIN T_BD_MATERIAL TM ON TM.FMATERIALID=TSE.FMATERIALID
                INNER JOIN T_BD_MATERIALSTOCK TMS ON TMS.FMATERIALID=TSE.FMATERIALID
                WHERE TS.FCREATEDATE >= {5} AND TS.FSTOCKORGID = {1} AND TS.FDOCUMENTSTATUS<>'Z' 
                    AND TS.FCANCELSTATUS='A'  AND {0}(TSE.FPRICE,0)<>0 
                UNION ALL ", STR_IsNull, forgId, currencyId, STR_ToChar, STR_SData, STR_BeginDate));
            // This last source closes the CTE with the parenthesis at the end of its text.
            strSql.AppendLine(
                string.Format(@"SELECT {0}(TSE.FPRICE,0)*{0}(
                (SELECT FEXCHANGERATE FROM V_CRE_NEWRATE t0 JOIN V_ORG_ORGRATETYPE t1 ON t0.FRATETYPEID = t1.FRATETYPEID 
                WHERE FORGID = {1} AND FCYFORID = TS.FCURRID AND FCYTOID = {2}),1)AS FPRICE,
                {3}TS.FCREATEDATE,{4} AS FDATE,TSE.FMATERIALID AS FMATERIALID,
                TM.FNUMBER AS FNUMBER,TMS.FISMUSTCOUNTING AS FMUSTSELECT,TMS.FISCYCLECOUNTING AS FISCYCLECOUNT
                FROM T_REM_INSTOCKENTRY TSE
                INNER JOIN T_REM_INSTOCK TS ON TSE.FID=TS.FID 
                INNER JOIN T_BD_MATERIAL TM ON TM.FMATERIALID=TSE.FMATERIALID
                INNER JOIN T_BD_MATERIALSTOCK TMS ON TMS.FMATERIALID=TSE.FMATERIALID
                WHERE TS.FCREATEDATE >= {5} AND TS.FSTOCKORGID = {1} AND TS.FDOCUMENTSTATUS<>'Z' 
                    AND TS.FCANCELSTATUS='A'  AND {0}(TSE.FPRICE,0)<>0 
                ) ", STR_IsNull, forgId, currencyId, STR_ToChar, STR_SData, STR_BeginDate));
            //判断是否SQLServer
            if (ctx.DatabaseType == DatabaseType.MsSql)
            {
                strSql.AppendLine(strSqlInsert);
            }
            // TCC keeps the latest FDATE per material and flag combination. Joining back to TPC
            // then recovers the price at that time. If two documents share the same latest second,
            // both of their rows are inserted.
            strSql.AppendLine(@" SELECT TPC.FPRICE, TCC.FDATE, TCC.FMATERIALID,TCC.FNUMBER,
TCC.FMUSTSELECT,TCC.FISCYCLECOUNT FROM (SELECT MAX(FDATE) FDATE, FMATERIALID,FNUMBER,FMUSTSELECT,FISCYCLECOUNT 
    FROM TPC GROUP BY FMATERIALID,FNUMBER,FMUSTSELECT,FISCYCLECOUNT ) TCC INNER JOIN TPC ON 
         TCC.FDATE = TPC.FDATE AND TCC.FMATERIALID = TPC.FMATERIALID AND TCC.FNUMBER = TPC.FNUMBER 
     AND TCC.FMUSTSELECT = TPC.FMUSTSELECT AND TCC.FISCYCLECOUNT = TPC.FISCYCLECOUNT  ");
            // The bind value is BeginDate minus one year, so only documents created in the year
            // before the begin date are considered. The parameter name carries the prefix that
            // matches the database dialect.
            listSqlObj.Add(new SqlObject(strSql.ToString(), new SqlParam(STR_BeginDate, KDDbType.DateTime, beginDate.AddYears(-1))));
        }

        /// <summary>
        /// 获取按最近入单价分组报表数据
        /// </summary>
        /// <param name="ctx"></param>
        /// <param name="filterObject"></param>
        /// <param name="tableName"></param>
        public override void GetABCGroupDataForReport(Context ctx, IRptParams filterObject, string tableName)
        {
            // Repeats the FillValue sequence for the report path, with two differences. The ABC
            // rows come from filterObject.FilterParameter, and GroupingFunctionForReport does the
            // grouping.
            this.CreateTmpTable(ctx, listSqlObj);
            CreateTmpTableFilter(ctx, listSqlObj);
            this.CreateTmpTable2(ctx, listSqlObj);
            this.NewInPrice(ctx, filterObject);
            this.Filtering(listSqlObj, filterObject);
            this.ClearABCTmp(listSqlObj, tableName);
            DynamicObjectCollection abcEntity = filterObject.FilterParameter.CustomFilter["ABCEntityFilter"] as DynamicObjectCollection;
            var abcEntities = abcEntity.Where(p => (p["GroupNumber"] != null)).ToList();
            this.GroupingFunctionForReport(listSqlObj, abcEntities, tableName);
            this.InputTmpTable2(listSqlObj, filterObject, tableName);
            this.UpdateTmpTableFseq(listSqlObj, tableName);
            // Executes the whole queued batch. The temp tables are dropped after it, as in
            // FillValue.
            DBUtils.ExecuteBatch(ctx, listSqlObj);
            string[] tbNames = new string[] { this.tbName, this.tbName2 };
            this.DeleteTmpTable(ctx, tbNames);
        }
    }
}

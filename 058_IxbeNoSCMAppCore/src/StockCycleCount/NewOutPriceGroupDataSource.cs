/*
 * Builds ABC grouping data for materials, ranked by their most recent outbound price, for both a
 * filter-form caller and a report caller. Each entry point passes a shared statement list through
 * a fixed sequence of base-class steps, with its own price-insert step in the middle. It then runs
 * the list as one batch and drops the two temporary tables named by tbName and tbName2. The price
 * step gathers priced lines from six kinds of issue documents created in the year before the begin
 * date. It converts each price into the chosen currency and keeps the rows from each material's
 * latest document.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using Kingdee.BOS;
using Kingdee.BOS.App.Data;
using Kingdee.BOS.Contracts;
using Kingdee.BOS.Core.CommonFilter;
using Kingdee.BOS.Core.Report;
using Kingdee.BOS.Orm.DataEntity;

namespace IxbeNo.SCM.App.Core.StockCycleCount
{
    /// <summary>
    /// Supplies only the price-filling step itself; the other steps and the temporary table names
    /// tbName and tbName2 come from AbsGroupDataSource.
    /// </summary>
    public class NewOutPriceGroupDataSource : AbsGroupDataSource
    {
        /// <summary>
        /// Statement queue shared by every step of one run; statements execute in the order they
        /// were added, at the single ExecuteBatch call.
        /// </summary>
        private List<SqlObject> listSqlObj = new List<SqlObject>();

        #region 填充单价
        /// <summary>
        /// Entry point for a filter form. Every step receives listSqlObj, so the order of the calls
        /// below fixes the order in which the queued SQL runs. The price insert is queued after the
        /// temporary-table steps and before Filtering.
        /// </summary>
        public override bool FillValue(Context ctx, FilterParameter filterObject, string tableName)
        {
            // 1.生成临时表
            this.CreateTmpTable(ctx, listSqlObj);
            // 1.1 生成临时表（过滤比例体使用）
            this.CreateTmpTableFilter(ctx, listSqlObj);
            // 1.2 生成临时表（分组体使用）
            this.CreateTmpTable2(ctx, this.listSqlObj);
            // 2.填充金额
            this.NewOutPrice(ctx, filterObject);
            // 3.过滤
            this.Filtering(listSqlObj, filterObject);
            // 4.清空表(第三步操作的临时表)
            this.ClearABCTmp(listSqlObj, tableName);
            // 5. 分组
            DynamicObjectCollection dynamicObjectCollection = filterObject.CustomFilter["ABCEntityFilter"] as DynamicObjectCollection;
            // Only entries with a non-null GroupNumber take part in grouping. If ABCEntityFilter
            // is not a DynamicObjectCollection, the as-cast yields null and Where throws
            // ArgumentNullException.
            List<DynamicObject> dynamicObjects = dynamicObjectCollection
                .Where(p => p["GroupNumber"] != null)
                .ToList();
            // 分组写入
            this.GroupingFunction(listSqlObj, dynamicObjects, tableName);
            // 组织写入
            this.InputTmpTable2(listSqlObj, filterObject, tableName);
            // 排序，更新为1开始
            this.UpdateTmpTableFseq(listSqlObj, tableName);
            // Everything queued above runs here in one batch, so the temporary tables still exist
            // while it runs.
            DBUtils.ExecuteBatch(ctx, this.listSqlObj);

            // 6.删除临时表
            string[] param = { tbName, tbName2 };
            // The temporary tables are dropped only after the batch, because the queued statements
            // read and write them.
            this.DeleteTmpTable(ctx, param);

            // Every path that gets this far returns true.
            return true;
        }

        /// <summary>
        /// Queues one INSERT that writes price rows into tbName. Object may be a FilterParameter or
        /// an IRptParams; any other type leaves organisation and currency at 0 and the begin date
        /// at today.
        /// </summary>
        private void NewOutPrice(Context ctx, object Object)
        {
            StringBuilder strSql = new StringBuilder();
            long iOrgId = 0;
            long iCurrencyId = 0;
            DateTime dtBeginDate;

            #region 取值
            // Default begin date is the server's current date with the time cut off; it is used
            // when BeginDate is missing or blank.
            DateTime dateTime = Kingdee.BOS.App.ServiceHelper.GetService<ITimeService>().GetSystemDateTime(ctx);
            dtBeginDate = dateTime.Date;
            // 库存组织
            if (Object is FilterParameter)
            {
                var iData = Object as FilterParameter;
                // Convert.ToInt64 turns a null entry into 0. With organisation 0, the query only
                // matches documents whose stock organisation is 0.
                iOrgId = Convert.ToInt64(iData.CustomFilter["FOrgId_Id"]);
                iCurrencyId = Convert.ToInt64(iData.CustomFilter["CurrencyId_Id"]);
                if (iData.CustomFilter["BeginDate"] != null
                    && !string.IsNullOrWhiteSpace(iData.CustomFilter["BeginDate"].ToString()))
                {
                    dtBeginDate = Convert.ToDateTime(iData.CustomFilter["BeginDate"]);
                }
            }
            // Same reads as above, but taken from the report's FilterParameter.
            if (Object is IRptParams)
            {
                var iData = Object as IRptParams;
                iOrgId = Convert.ToInt64(iData.FilterParameter.CustomFilter["FOrgId_Id"]);
                iCurrencyId = Convert.ToInt64(iData.FilterParameter.CustomFilter["CurrencyId_Id"]);
                if (iData.FilterParameter.CustomFilter["BeginDate"] != null
                    && !string.IsNullOrWhiteSpace(iData.FilterParameter.CustomFilter["BeginDate"].ToString()))
                {
                    dtBeginDate = Convert.ToDateTime(iData.FilterParameter.CustomFilter["BeginDate"]);
                }
            }

            #endregion
            // Oracle spellings by default; SQL Server gets ISNULL, CONVERT style 20 and an
            // @-prefixed parameter. Both date formats give fixed-width text like yyyy-mm-dd
            // hh:mi:ss, so comparing FDATE as text still orders it by time.
            string NVL = "NVL";
            string TO_CHAR = "TO_CHAR(";
            string CHAR20 = " 'YYYY-MM-DD HH24:MI:SS')";
            string paramOfsTime = ":BegDate";
            if (ctx.DatabaseType == DatabaseType.MS_SQL_Server)
            {
                NVL = "ISNULL";
                TO_CHAR = "CONVERT(VARCHAR(20),";
                CHAR20 = "20)";
                paramOfsTime = "@BegDate";
            }

            // The APPEND hint only has meaning on Oracle; SQL Server reads it as a comment.
            string sql1 = $@"INSERT /*+ APPEND */ INTO {tbName} (FPRICE, FDATE, FMATERIALID, FNUMBER, FMUSTSELECT, FISCYCLECOUNT)";

            // The text is written in each database's own dialect, so it carries the platform's
            // dialect marker.
            strSql.AppendLine("/*dialect*/");
            // Oracle expects INSERT INTO ... WITH ... SELECT, so on Oracle the INSERT comes before
            // the CTE.
            if (ctx.DatabaseType != DatabaseType.MS_SQL_Server)
            {
                strSql.AppendLine(sql1);
            }

            strSql.AppendLine("WITH TPC AS (");
            // Sales outbound lines: cost price from the finance entry, converted from the
            // settlement currency. The rate subquery looks up the rate for this organisation from
            // the document currency to iCurrencyId; NVL/ISNULL makes it 1 when no rate exists. For
            // example, a price of 10 at rate 7 gives 70, and with no rate row it stays 10. Every
            // branch keeps only documents created on or after the parameter date, in the stock
            // organisation, with status not 'Z', cancel status 'A' and a non-zero price.
            strSql.AppendLine(String.Format($@"SELECT {NVL}(TSEF.FCOSTPRICE,0)*{NVL}(
                (SELECT FEXCHANGERATE FROM V_CRE_NEWRATE t0 JOIN V_ORG_ORGRATETYPE t1 ON t0.FRATETYPEID = t1.FRATETYPEID
                WHERE FORGID = {iOrgId} AND FCYFORID = TSF.FSETTLECURRID AND FCYTOID = {iCurrencyId}),1) AS FPRICE,
                {TO_CHAR}TS.FCREATEDATE,{CHAR20} AS FDATE,TSE.FMATERIALID AS FMATERIALID,
                TM.FNUMBER AS FNUMBER,TMS.FISMUSTCOUNTING AS FMUSTSELECT,TMS.FISCYCLECOUNTING AS FISCYCLECOUNT
                FROM T_SAL_OUTSTOCKENTRY TSE
                INNER JOIN T_SAL_OUTSTOCKENTRY_F TSEF ON TSE.FID=TSEF.FID AND TSE.FENTRYID=TSEF.FENTRYID
                INNER JOIN T_SAL_OUTSTOCKFIN TSF ON TSF.FID=TSE.FID
                INNER JOIN T_SAL_OUTSTOCK TS ON TSE.FID=TS.FID
                INNER JOIN T_BD_MATERIAL TM ON TM.FMATERIALID=TSE.FMATERIALID
                INNER JOIN T_BD_MATERIALSTOCK TMS ON TMS.FMATERIALID=TSE.FMATERIALID
                WHERE TS.FCREATEDATE >= {paramOfsTime} AND TS.FSTOCKORGID = {iOrgId} AND TS.FDOCUMENTSTATUS<>'Z' 
                    AND TS.FCANCELSTATUS='A' AND {NVL}(TSEF.FCOSTPRICE,0)<>0
                UNION ALL"));
            // Lines from T_PRD_PICKMTRL documents, priced in the document currency FCURRID.
            strSql.AppendLine(String.Format($@"SELECT {NVL}(TSE.FPRICE,0)*{NVL}(
                (SELECT FEXCHANGERATE FROM V_CRE_NEWRATE t0 JOIN V_ORG_ORGRATETYPE t1 ON t0.FRATETYPEID = t1.FRATETYPEID
                WHERE FORGID = {iOrgId} AND FCYFORID = TS.FCURRID AND FCYTOID = {iCurrencyId}),1) AS FPRICE,
                {TO_CHAR}TS.FCREATEDATE,{CHAR20} AS FDATE,TSE.FMATERIALID AS FMATERIALID,
                TM.FNUMBER AS FNUMBER,TMS.FISMUSTCOUNTING AS FMUSTSELECT,TMS.FISCYCLECOUNTING AS FISCYCLECOUNT
                FROM T_PRD_PICKMTRLDATA TSE
                INNER JOIN T_PRD_PICKMTRL TS ON TS.FID=TSE.FID
                INNER JOIN T_BD_MATERIAL TM ON TM.FMATERIALID=TSE.FMATERIALID
                INNER JOIN T_BD_MATERIALSTOCK TMS ON TMS.FMATERIALID=TSE.FMATERIALID
                WHERE TS.FCREATEDATE >= {paramOfsTime} AND TS.FSTOCKORGID = {iOrgId} AND TS.FDOCUMENTSTATUS<>'Z' 
                    AND TS.FCANCELSTATUS='A' AND {NVL}(TSE.FPRICE,0)<>0
                UNION ALL"));
            // Lines from T_SUB_PICKMTRL documents; the price comes from the _A entry table,
            // matched on both FID and FENTRYID.
            strSql.AppendLine(String.Format($@"SELECT {NVL}(TSEF.FPRICE,0)*{NVL}(
                (SELECT FEXCHANGERATE FROM V_CRE_NEWRATE t0 JOIN V_ORG_ORGRATETYPE t1 ON t0.FRATETYPEID = t1.FRATETYPEID
                WHERE FORGID = {iOrgId} AND FCYFORID = TS.FCURRID AND FCYTOID = {iCurrencyId}),1) AS FPRICE,
                {TO_CHAR}TS.FCREATEDATE,{CHAR20} AS FDATE,TSE.FMATERIALID AS FMATERIALID,
                TM.FNUMBER AS FNUMBER,TMS.FISMUSTCOUNTING AS FMUSTSELECT,TMS.FISCYCLECOUNTING AS FISCYCLECOUNT
                FROM T_SUB_PICKMTRLDATA TSE
                INNER JOIN T_SUB_PICKMTRLDATA_A TSEF ON TSE.FID=TSEF.FID AND TSE.FENTRYID=TSEF.FENTRYID
                INNER JOIN T_SUB_PICKMTRL TS ON TS.FID=TSE.FID
                INNER JOIN T_BD_MATERIAL TM ON TM.FMATERIALID=TSE.FMATERIALID
                INNER JOIN T_BD_MATERIALSTOCK TMS ON TMS.FMATERIALID=TSE.FMATERIALID
                WHERE TS.FCREATEDATE >= {paramOfsTime} AND TS.FSTOCKORGID = {iOrgId} AND TS.FDOCUMENTSTATUS<>'Z' 
                    AND TS.FCANCELSTATUS='A' AND {NVL}(TSEF.FPRICE,0)<>0
                UNION ALL"));
            // Lines from T_SP_PICKMTRL documents, same pattern as the branch above.
            strSql.AppendLine(String.Format($@"SELECT {NVL}(TSE.FPRICE,0)*{NVL}(
                (SELECT FEXCHANGERATE FROM V_CRE_NEWRATE t0 JOIN V_ORG_ORGRATETYPE t1 ON t0.FRATETYPEID = t1.FRATETYPEID
                WHERE FORGID = {iOrgId} AND FCYFORID = TS.FCURRID AND FCYTOID = {iCurrencyId}),1) AS FPRICE,
                {TO_CHAR}TS.FCREATEDATE,{CHAR20} AS FDATE,TSE.FMATERIALID AS FMATERIALID,
                TM.FNUMBER AS FNUMBER,TMS.FISMUSTCOUNTING AS FMUSTSELECT,TMS.FISCYCLECOUNTING AS FISCYCLECOUNT
                FROM T_SP_PICKMTRLDATA TSE
                INNER JOIN T_SP_PICKMTRL TS ON TS.FID=TSE.FID 
                INNER JOIN T_BD_MATERIAL TM ON TM.FMATERIALID=TSE.FMATERIALID
                INNER JOIN T_BD_MATERIALSTOCK TMS ON TMS.FMATERIALID=TSE.FMATERIALID
                WHERE TS.FCREATEDATE >= {paramOfsTime} AND TS.FSTOCKORGID = {iOrgId} AND TS.FDOCUMENTSTATUS<>'Z' 
                    AND TS.FCANCELSTATUS='A' AND {NVL}(TSE.FPRICE,0)<>0
                UNION ALL"));
            // Lines from T_REM_PICKMTRL documents, same pattern.
            strSql.AppendLine(String.Format($@"SELECT {NVL}(TSE.FPRICE,0)*{NVL}(
                (SELECT FEXCHANGERATE FROM V_CRE_NEWRATE t0 JOIN V_ORG_ORGRATETYPE t1 ON t0.FRATETYPEID = t1.FRATETYPEID
                WHERE FORGID = {iOrgId} AND FCYFORID = TS.FCURRID AND FCYTOID = {iCurrencyId}),1) AS FPRICE,
                {TO_CHAR}TS.FCREATEDATE,{CHAR20} AS FDATE,TSE.FMATERIALID AS FMATERIALID,
                TM.FNUMBER AS FNUMBER,TMS.FISMUSTCOUNTING AS FMUSTSELECT,TMS.FISCYCLECOUNTING AS FISCYCLECOUNT
                FROM T_REM_PICKMTRLDATA TSE
                INNER JOIN T_REM_PICKMTRL TS ON TS.FID=TSE.FID 
                INNER JOIN T_BD_MATERIAL TM ON TM.FMATERIALID=TSE.FMATERIALID
                INNER JOIN T_BD_MATERIALSTOCK TMS ON TMS.FMATERIALID=TSE.FMATERIALID
                WHERE TS.FCREATEDATE >= {paramOfsTime} AND TS.FSTOCKORGID = {iOrgId} AND TS.FDOCUMENTSTATUS<>'Z' 
                    AND TS.FCANCELSTATUS='A' AND {NVL}(TSE.FPRICE,0)<>0
                AND {NVL}(TSE.FPRICE,0) <> 0
                UNION ALL"));
            // Miscellaneous delivery lines, converted from the document's base currency
            // FBASECURRID; this branch closes the CTE.
            strSql.AppendLine(String.Format($@"SELECT {NVL}(TSE.FPRICE,0)*{NVL}(
                (SELECT FEXCHANGERATE FROM V_CRE_NEWRATE t0 JOIN V_ORG_ORGRATETYPE t1 ON t0.FRATETYPEID = t1.FRATETYPEID
                WHERE FORGID = {iOrgId} AND FCYFORID = TS.FBASECURRID AND FCYTOID = {iCurrencyId}),1) AS FPRICE,
                {TO_CHAR}TS.FCREATEDATE,{CHAR20} AS FDATE,TSE.FMATERIALID AS FMATERIALID,
                TM.FNUMBER AS FNUMBER,TMS.FISMUSTCOUNTING AS FMUSTSELECT,TMS.FISCYCLECOUNTING AS FISCYCLECOUNT
                FROM T_STK_MISDELIVERYENTRY TSE
                INNER JOIN T_STK_MISDELIVERY TS ON TS.FID=TSE.FID 
                INNER JOIN T_BD_MATERIAL TM ON TM.FMATERIALID=TSE.FMATERIALID
                INNER JOIN T_BD_MATERIALSTOCK TMS ON TMS.FMATERIALID=TSE.FMATERIALID
                WHERE TS.FCREATEDATE >= {paramOfsTime} AND TS.FSTOCKORGID = {iOrgId} AND TS.FDOCUMENTSTATUS<>'Z' 
                    AND TS.FCANCELSTATUS='A' AND {NVL}(TSE.FPRICE,0)<>0
                ) "));

            // SQL Server expects WITH ... INSERT INTO ... SELECT, so here the INSERT follows the
            // CTE.
            if (ctx.DatabaseType == DatabaseType.MS_SQL_Server)
            {
                strSql.AppendLine(sql1);
            }

            // Finds the latest FDATE for each material and flag combination, then joins back to
            // TPC to pick up the prices on that date. If two priced lines share the same latest
            // second, both rows are inserted, so a material can get more than one price row.
            strSql.AppendLine(@" SELECT TPC.FPRICE, TCC.FDATE, TCC.FMATERIALID,TCC.FNUMBER,
TCC.FMUSTSELECT,TCC.FISCYCLECOUNT FROM (SELECT MAX(FDATE) FDATE, FMATERIALID,FNUMBER,FMUSTSELECT,FISCYCLECOUNT 
    FROM TPC GROUP BY FMATERIALID,FNUMBER,FMUSTSELECT,FISCYCLECOUNT ) TCC INNER JOIN TPC ON 
         TCC.FDATE = TPC.FDATE AND TCC.FMATERIALID = TPC.FMATERIALID AND TCC.FNUMBER = TPC.FNUMBER 
     AND TCC.FMUSTSELECT = TPC.FMUSTSELECT AND TCC.FISCYCLECOUNT = TPC.FISCYCLECOUNT ");

            // The lower date bound is one year before the begin date. For example, with today's
            // date as the begin date, documents from the past twelve months qualify.
            listSqlObj.Add(new SqlObject(strSql.ToString(), 
                new SqlParam(paramOfsTime,KDDbType.DateTime, dtBeginDate.AddYears(-1))));
        }
        #endregion

        /// <summary>
        /// Report entry point, using the same step order as FillValue. It differs in reading
        /// filters from filterObject.FilterParameter, in grouping through
        /// GroupingFunctionForReport, and in returning nothing.
        /// </summary>
        public override void GetABCGroupDataForReport(Context ctx, IRptParams filterObject, string tableName)
        {
            // 1.生成临时表
            this.CreateTmpTable(ctx, this.listSqlObj);
            // 1.1 生成临时表（过滤比例体使用）
            this.CreateTmpTableFilter(ctx, this.listSqlObj);
            // 1.2 生成临时表（分组体使用）
            this.CreateTmpTable2(ctx, this.listSqlObj);
            // 2.填充金额
            this.NewOutPrice(ctx, filterObject);
            // 3.过滤
            this.Filtering(listSqlObj, filterObject);
            // 4.清空表(第三步操作的临时表)
            this.ClearABCTmp(listSqlObj, tableName);
            // 5. 分组
            DynamicObjectCollection dynamicObjectCollection = filterObject.FilterParameter.CustomFilter["ABCEntityFilter"] as DynamicObjectCollection;
            // Same GroupNumber filter and null-cast behaviour as in FillValue.
            List<DynamicObject> dynamicObjects = dynamicObjectCollection
                .Where(p => p["GroupNumber"] != null)
                .ToList();

            // 分组写入
            this.GroupingFunctionForReport(listSqlObj, dynamicObjects, tableName);
            // 组织写入
            this.InputTmpTable2(listSqlObj, filterObject, tableName);
            // 排序，更新为1开始
            this.UpdateTmpTableFseq(listSqlObj, tableName);
            // Runs the whole queued batch, including the price insert added by NewOutPrice.
            DBUtils.ExecuteBatch(ctx, this.listSqlObj);

            // 6.删除临时表
            string[] param = { tbName, tbName2 };
            // Drops both temporary tables after the batch has used them.
            this.DeleteTmpTable(ctx, param);
        }
    }
}

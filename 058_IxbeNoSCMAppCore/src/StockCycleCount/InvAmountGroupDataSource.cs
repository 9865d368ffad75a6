/*
 * Computes, per material, the stock-movement amounts converted into a chosen currency, then fills
 * the grouping table named by the caller. The two entry points, FillValue for a list
 * FilterParameter and GetABCGroupDataForReport for report IRptParams, run the same sequence. They
 * set up the work tables and queue the amount query built by InvAmount. They then queue the
 * filtering, aggregation, clearing and grouping steps, run the whole queue with one
 * DBUtils.ExecuteBatch call, and drop the work tables. Every step shares the listSqlObj field, so
 * the order of the calls is the order in which the queued SQL runs. The only database-specific
 * branch is the choice between the Oracle and SQL Server tab3 insert steps.
 */
using System;
using System.Collections.Generic;
using System.Data;
using Kingdee.BOS;
using Kingdee.BOS.App.Data;
using Kingdee.BOS.Orm.DataEntity;
using Kingdee.BOS.Orm;
using Kingdee.BOS.Core.CommonFilter;
using Kingdee.BOS.Util;
using Kingdee.BOS.Core.DynamicForm;
using System.Linq;
using Kingdee.BOS.Orm.Metadata.DataEntity;
using System.Text;
using Kingdee.BOS.JSON;
using Kingdee.BOS.Core.BusinessFlow;
using Kingdee.BOS.Contracts;
using Kingdee.BOS.Core;
using Kingdee.BOS.Core.Report;

namespace IxbeNo.SCM.App.Core.StockCycleCount
{
    /// <summary>
    /// Group data source built on AbsGroupDataSource that overrides FillValue and
    /// GetABCGroupDataForReport. Both overrides write their results into the table whose name the
    /// caller passes as tableName. The work tables tbNameRatio, tbNameRatio2, tbNameRatio3 and
    /// tbName2 hold the intermediate rows and are dropped at the end of each run.
    /// </summary>
    public class InvAmountGroupDataSource : AbsGroupDataSource
    {
        /// <summary>
        /// Queue of SqlObject statements that every step of a run appends to. List order is
        /// execution order in DBUtils.ExecuteBatch, so a step queued later can read rows that an
        /// earlier queued statement wrote.
        /// </summary>
        private List<SqlObject> listSqlObj = new List<SqlObject>();
        /// <summary>
        /// 填充期初值
        /// </summary>
        public override bool FillValue(Context ctx, FilterParameter filterObject, string tableName)
        {   
            // The four work tables are set up first because statements queued later write into
            // them. InvAmount's INSERT targets tbNameRatio, and all four tables are dropped by
            // name after the batch.
            CreateTmpTableRatio(ctx, listSqlObj);
            CreateTmpTableRatio2(ctx, listSqlObj);
            CreateTmpTableRatio3(ctx, listSqlObj);
            CreateTmpTable2(ctx, listSqlObj);
            
            // InvAmount only appends one INSERT ... SELECT to listSqlObj and does not touch the
            // database here. It takes the org id and target currency id from the CustomFilter keys
            // FOrgId_Id and CurrencyId_Id of this FilterParameter.
            InvAmount(filterObject);
            // The filtering, insert and two update steps are queued after the raw amount insert so
            // that, when the batch runs, they operate on the rows it produced. Reordering these
            // calls reorders the SQL.
            InvAmountFiltering(listSqlObj, filterObject);
            InputInvAmountTmpTable2(listSqlObj);
            UpdateInvAmountTmpTable2S(listSqlObj);
            UpdateInvAmountTmpTable2R(listSqlObj);
            // A tab3 insert step is queued only for Oracle and SQL Server. For any other
            // DatabaseType neither step is queued, and the remaining steps run without it.
            if (ctx.DatabaseType == DatabaseType.Oracle)
            {
                InputInvAmountTmpTab3Oralce(listSqlObj);
            }
            else if (ctx.DatabaseType == DatabaseType.MS_SQL_Server)
            {
                InputInvAmountTmpTab3Sql(listSqlObj);
            }
            // ClearABCTmp receives tableName and is queued after the amount steps but before the
            // grouping steps that also take tableName, so it runs ahead of them in the batch.
            ClearABCTmp(listSqlObj, tableName);

            // CustomFilter must hold a DynamicObjectCollection under ABCEntityFilter. Otherwise
            // the as-cast yields null and the Where call below throws before ExecuteBatch is
            // reached.
            DynamicObjectCollection objCol = filterObject.CustomFilter["ABCEntityFilter"] as DynamicObjectCollection;
            // Only filter rows that carry a GroupNumber take part in grouping. For example, three
            // rows of which one has a null GroupNumber leave a list of two.
            List<DynamicObject> listABCFilter = objCol.Where(p => p["GroupNumber"] != null).ToList();
            // The same filtered list drives both the grouping step and UpdateTableName, so both
            // steps see the same set of groups.
            InvAmountGroupingFunction(listSqlObj, listABCFilter, tableName);
            UpdateTableName(listSqlObj, listABCFilter, tableName);//修改分组表的表名

            // InputTmpTable2 gets the whole FilterParameter as well as tableName and is queued
            // after the grouping and renaming steps.
            InputTmpTable2(listSqlObj, filterObject, tableName);

            // UpdateTmpTableFseq is the last statement queued before execution, so it runs after
            // every other step has written to tableName.
            UpdateTmpTableFseq(listSqlObj, tableName);
            // The whole queue runs here in one batch, and this is the first point at which
            // InvAmount's SQL reaches the database. An exception from any statement propagates out
            // of FillValue, and DeleteTmpTable below is then not reached.
            DBUtils.ExecuteBatch(ctx, listSqlObj);

            //删除临时表
            string[] strNumber = new string[] { tbNameRatio, tbNameRatio2, tbNameRatio3, tbName2 };
            // Drops the four work tables by name only after the batch has finished with them.
            // Dropping them earlier would leave queued statements without their source tables.
            DeleteTmpTable(ctx, strNumber);
            // Returns true whenever the batch and the cleanup complete; failures surface as
            // exceptions, never as false.
            return true;
        }

        /// <summary>
        ///期初值
        /// </summary>
        private void InvAmount( object Object)
        {
            // Builds one INSERT INTO tbNameRatio ... SELECT made of UNION ALL branches, one per
            // stock document table. Each branch yields a material id, material number, converted
            // amount and document date. The parameter may be a list FilterParameter or a report
            // IRptParams, and both supply the same two CustomFilter keys. The SQL is only appended
            // to listSqlObj and runs later in ExecuteBatch.
            StringBuilder sbSql = new StringBuilder();
            // Both ids stay 0 when the argument is neither FilterParameter nor IRptParams. The
            // value 0 is then formatted into every org and currency condition of the query.
            long forgId = 0;
            long cur = 0;
            if (Object is FilterParameter)  //列表参数对象
            { 
                FilterParameter _object = Object as FilterParameter;
                // Convert.ToInt64 turns a null value into 0 and throws on text that is not a
                // number.
                forgId = Convert.ToInt64(_object.CustomFilter["FOrgId_Id"]);
                cur = Convert.ToInt64(_object.CustomFilter["CurrencyId_Id"]);
            }
            // This test is separate from the first one rather than an else. An object matching
            // both types would take its ids from this branch, because it runs second.
            if (Object is IRptParams)  //报表参数对象
            {
                IRptParams _object = Object as IRptParams;
                forgId = Convert.ToInt64(_object.FilterParameter.CustomFilter["FOrgId_Id"]);
                cur = Convert.ToInt64(_object.FilterParameter.CustomFilter["CurrencyId_Id"]);
            }
            // Column order here must match every SELECT below: material id, material number,
            // amount, date. Each UNION ALL branch aliases its columns in that same order.
            sbSql.AppendLine(string.Format("INSERT INTO {0} (FMATERIALID, FNUMBER, FIOAMOUNT, FDATE)", tbNameRatio));
            // 采购退料单
            sbSql.AppendLine("SELECT TPME.FMATERIALID AS FMATERIALID,TM.FNUMBER AS FNUMBER,");
            sbSql.AppendLine("ISNULL(TPMEF.FCOSTAMOUNT_LC,0)*ISNULL((SELECT FEXCHANGERATE FROM V_CRE_NEWRATE t0 JOIN V_ORG_ORGRATETYPE t1 ON t0.FRATETYPEID = t1.FRATETYPEID");
            sbSql.AppendLine(string.Format("WHERE FORGID = {0} AND FCYFORID = TPMF.FLOCALCURRID AND FCYTOID = {1}),1) AS FIOAMOUNT,TPM.FDATE AS FDATE", forgId, cur));
            sbSql.AppendLine("FROM T_PUR_MRBENTRY TPME");
            // Every branch keeps only document headers whose cancel status is 'A' and whose
            // document status is not 'Z'.
            sbSql.AppendLine("INNER JOIN T_PUR_MRB TPM ON TPM.FID=TPME.FID AND TPM.FCANCELSTATUS='A' AND TPM.FDOCUMENTSTATUS<>'Z'");
            sbSql.AppendLine("INNER JOIN T_PUR_MRBFIN TPMF ON TPM.FID=TPMF.FID");
            // In this branch the amount comes from FCOSTAMOUNT_LC, while the positive check is on
            // FAMOUNT of the same _F row. A line with FAMOUNT 0 is therefore dropped even if its
            // cost amount is not zero.
            sbSql.AppendLine("INNER JOIN T_PUR_MRBENTRY_F TPMEF ON TPMEF.FID=TPME.FID AND TPMEF.FENTRYID=TPME.FENTRYID AND TPMEF.FAMOUNT > 0");
            // The join to T_BD_MATERIAL supplies FNUMBER and, in every branch, limits rows to
            // materials whose use org is forgId.
            sbSql.AppendLine(string.Format("INNER JOIN T_BD_MATERIAL TM ON TM.FMATERIALID=TPME.FMATERIALID AND TM.FUSEORGID={0}", forgId));
            // Only purchase-return entries with FSTOCKFLAG '1' are taken; the other branches have
            // no such flag test.
            sbSql.AppendLine("WHERE TPME.FSTOCKFLAG = '1' ");
            // UNION ALL keeps duplicate rows, so two identical entry lines from different
            // documents both contribute to the total.
            sbSql.AppendLine("UNION ALL");
            //采购入库
            sbSql.AppendLine("SELECT TSIE.FMATERIALID AS FMATERIALID,TM.FNUMBER AS FNUMBER,");
            // Purchase receipt lines also use the local-currency cost amount from the _F table,
            // with the rate looked up from FLOCALCURRID of the finance header.
            sbSql.AppendLine("ISNULL(TSIEF.FCOSTAMOUNT_LC,0)*ISNULL((SELECT FEXCHANGERATE FROM V_CRE_NEWRATE t0 JOIN V_ORG_ORGRATETYPE t1 ON t0.FRATETYPEID = t1.FRATETYPEID");
            sbSql.AppendLine(string.Format("WHERE FORGID = {0} AND FCYFORID = TSIF.FLOCALCURRID AND FCYTOID = {1}),1) AS FIOAMOUNT,TSI.FDATE AS FDATE", forgId, cur));
            sbSql.AppendLine("FROM T_STK_INSTOCKENTRY TSIE");
            sbSql.AppendLine("INNER JOIN T_STK_INSTOCK TSI ON TSI.FID=TSIE.FID AND TSI.FCANCELSTATUS='A' AND TSI.FDOCUMENTSTATUS<>'Z'");
            sbSql.AppendLine("INNER JOIN T_STK_INSTOCKFIN TSIF ON TSI.FID=TSIF.FID");
            sbSql.AppendLine("INNER JOIN T_STK_INSTOCKENTRY_F TSIEF ON TSIEF.FID=TSIE.FID AND TSIEF.FENTRYID=TSIE.FENTRYID AND TSIEF.FAMOUNT > 0");
            sbSql.AppendLine(string.Format("INNER JOIN T_BD_MATERIAL TM ON TM.FMATERIALID=TSIE.FMATERIALID AND TM.FUSEORGID={0}", forgId));
            sbSql.AppendLine("UNION ALL");
            // 产品入库
            sbSql.AppendLine("SELECT TPIE.FMATERIALID AS FMATERIALID,TM.FNUMBER AS FNUMBER,");
            // From this branch on, most branches convert the entry's own FAMOUNT, using the
            // header's currency field as the source currency.
            sbSql.AppendLine("ISNULL(TPIE.FAMOUNT,0)*ISNULL((SELECT FEXCHANGERATE FROM V_CRE_NEWRATE t0 JOIN V_ORG_ORGRATETYPE t1 ON t0.FRATETYPEID = t1.FRATETYPEID");
            sbSql.AppendLine(string.Format("WHERE FORGID = {0} AND FCYFORID = TPI.FCURRID AND FCYTOID = {1}),1) AS FIOAMOUNT,TPI.FDATE AS FDATE", forgId, cur));
            sbSql.AppendLine("FROM T_PRD_INSTOCKENTRY TPIE");
            sbSql.AppendLine("INNER JOIN T_PRD_INSTOCK TPI ON TPI.FID=TPIE.FID AND TPI.FCANCELSTATUS='A' AND TPI.FDOCUMENTSTATUS<>'Z'");
            sbSql.AppendLine(string.Format("INNER JOIN T_BD_MATERIAL TM ON TM.FMATERIALID=TPIE.FMATERIALID AND TM.FUSEORGID={0}", forgId));
            // Only lines with a positive amount pass, so a line of -50 or 0 adds nothing.
            sbSql.AppendLine("WHERE TPIE.FAMOUNT > 0");
            sbSql.AppendLine("UNION ALL");
            // 其他入库
            sbSql.AppendLine("SELECT TSME.FMATERIALID AS FMATERIALID,TM.FNUMBER AS FNUMBER,");
            sbSql.AppendLine("CASE WHEN TSM.FSTOCKDIRECT='GENERAL' THEN");
            sbSql.AppendLine("ISNULL(TSME.FAMOUNT,0)*ISNULL((SELECT FEXCHANGERATE FROM V_CRE_NEWRATE t0 JOIN V_ORG_ORGRATETYPE t1 ON t0.FRATETYPEID = t1.FRATETYPEID");
            sbSql.AppendLine(string.Format("WHERE FORGID = {0} AND FCYFORID = TSM.FCURRENCYID AND FCYTOID = {1}),1) ELSE", forgId, cur));
            sbSql.AppendLine("ISNULL(TSME.FAMOUNT,0)*ISNULL((SELECT FEXCHANGERATE FROM V_CRE_NEWRATE t0 JOIN V_ORG_ORGRATETYPE t1 ON t0.FRATETYPEID = t1.FRATETYPEID");
            sbSql.AppendLine(string.Format("WHERE FORGID = {0} AND FCYFORID = TSM.FCURRENCYID AND FCYTOID = {1}),1) END AS FIOAMOUNT,TSM.FDATE AS FDATE", forgId, cur));
            sbSql.AppendLine("FROM T_STK_MISCELLANEOUSENTRY TSME");
            sbSql.AppendLine("INNER JOIN T_STK_MISCELLANEOUS TSM ON TSM.FID=TSME.FID AND TSM.FCANCELSTATUS='A' AND TSM.FDOCUMENTSTATUS<>'Z'");
            sbSql.AppendLine(string.Format("INNER JOIN T_BD_MATERIAL TM ON TM.FMATERIALID=TSME.FMATERIALID AND TM.FUSEORGID={0}", forgId));
            sbSql.AppendLine("WHERE TSME.FAMOUNT > 0");
            sbSql.AppendLine("UNION ALL");
            //盘盈单
            sbSql.AppendLine("SELECT TSSE.FMATERIALID AS FMATERIALID,TM.FNUMBER AS FNUMBER,");
            sbSql.AppendLine("ISNULL(TSSE.FAMOUNT,0)*ISNULL((SELECT FEXCHANGERATE FROM V_CRE_NEWRATE t0 JOIN V_ORG_ORGRATETYPE t1 ON t0.FRATETYPEID = t1.FRATETYPEID");
            // Stock-count gain documents take the source currency from FBASECURRID rather than a
            // document currency field.
            sbSql.AppendLine(string.Format("WHERE FORGID = {0} AND FCYFORID = TSS.FBASECURRID AND FCYTOID = {1}),1) AS FIOAMOUNT,TSS.FDATE AS FDATE", forgId, cur));
            sbSql.AppendLine("FROM T_STK_STKCOUNTGAINENTRY TSSE");
            sbSql.AppendLine("INNER JOIN T_STK_STKCOUNTGAIN TSS ON TSS.FID=TSSE.FID AND TSS.FDOCUMENTSTATUS<>'Z' AND TSS.FCANCELSTATUS='A'");
            sbSql.AppendLine(string.Format("INNER JOIN T_BD_MATERIAL TM ON TM.FMATERIALID=TSSE.FMATERIALID AND TM.FUSEORGID={0}", forgId));
            sbSql.AppendLine("WHERE TSSE.FAMOUNT > 0");
            sbSql.AppendLine("UNION ALL");
            //销售出库单
            sbSql.AppendLine("SELECT TSOE.FMATERIALID AS FMATERIALID,TM.FNUMBER AS FNUMBER,");
            // Sales outbound lines use FCOSTAMOUNT_LC from the _F table and FLOCALCURRID from the
            // finance header, the same shape as the purchase branches.
            sbSql.AppendLine("ISNULL(TSOEF.FCOSTAMOUNT_LC,0)*ISNULL((SELECT FEXCHANGERATE FROM V_CRE_NEWRATE t0 JOIN V_ORG_ORGRATETYPE t1 ON t0.FRATETYPEID = t1.FRATETYPEID");
            sbSql.AppendLine(string.Format("WHERE FORGID = {0} AND FCYFORID = TSOF.FLOCALCURRID AND FCYTOID = {1}),1) AS FIOAMOUNT,TSO.FDATE AS FDATE", forgId, cur));
            sbSql.AppendLine("FROM T_SAL_OUTSTOCKENTRY TSOE");
            sbSql.AppendLine("INNER JOIN T_SAL_OUTSTOCK TSO ON TSO.FID=TSOE.FID AND TSO.FCANCELSTATUS='A' AND TSO.FDOCUMENTSTATUS<>'Z'");
            sbSql.AppendLine("INNER JOIN T_SAL_OUTSTOCKFIN TSOF ON TSOF.FID=TSO.FID");
            sbSql.AppendLine("INNER JOIN T_SAL_OUTSTOCKENTRY_F TSOEF ON TSOEF.FID=TSOE.FID AND TSOEF.FENTRYID=TSOE.FENTRYID AND TSOEF.FAMOUNT > 0");
            sbSql.AppendLine(string.Format("INNER JOIN T_BD_MATERIAL TM ON TM.FMATERIALID=TSOE.FMATERIALID AND TM.FUSEORGID={0}", forgId));
            sbSql.AppendLine("UNION ALL");
            //销售退货单
            sbSql.AppendLine("SELECT TSRE.FMATERIALID AS FMATERIALID,TM.FNUMBER AS FNUMBER,");
            // Sales return lines follow the same cost-amount and finance-header pattern as sales
            // outbound.
            sbSql.AppendLine("ISNULL(TSREF.FCOSTAMOUNT_LC,0)*ISNULL((SELECT FEXCHANGERATE FROM V_CRE_NEWRATE t0 JOIN V_ORG_ORGRATETYPE t1 ON t0.FRATETYPEID = t1.FRATETYPEID");
            sbSql.AppendLine(string.Format("WHERE FORGID = {0} AND FCYFORID = TSRF.FLOCALCURRID AND FCYTOID = {1}),1) AS FIOAMOUNT,TSR.FDATE AS FDATE", forgId, cur));
            sbSql.AppendLine("FROM T_SAL_RETURNSTOCKENTRY TSRE");
            sbSql.AppendLine("INNER JOIN T_SAL_RETURNSTOCK TSR ON TSR.FID=TSRE.FID AND TSR.FCANCELSTATUS='A' AND TSR.FDOCUMENTSTATUS<>'Z'");
            sbSql.AppendLine("INNER JOIN T_SAL_RETURNSTOCKFIN TSRF ON TSRF.FID=TSR.FID");
            sbSql.AppendLine("INNER JOIN T_SAL_RETURNSTOCKENTRY_F TSREF ON TSREF.FID=TSRE.FID AND TSREF.FENTRYID=TSRE.FENTRYID AND TSREF.FAMOUNT > 0");
            sbSql.AppendLine(string.Format("INNER JOIN T_BD_MATERIAL TM ON TM.FMATERIALID=TSRE.FMATERIALID AND TM.FUSEORGID={0}", forgId));
            sbSql.AppendLine("UNION ALL");
            //其他出库单
            sbSql.AppendLine("SELECT TSME.FMATERIALID AS FMATERIALID,TM.FNUMBER AS FNUMBER,");
            sbSql.AppendLine("CASE WHEN TSM.FSTOCKDIRECT='GENERAL' THEN");
            sbSql.AppendLine("ISNULL(TSME.FAMOUNT,0)*ISNULL((SELECT FEXCHANGERATE FROM V_CRE_NEWRATE t0 JOIN V_ORG_ORGRATETYPE t1 ON t0.FRATETYPEID = t1.FRATETYPEID");
            // This branch reads the source currency from FBASECURRID, whereas the miscellaneous
            // receipt branch above reads FCURRENCYID.
            sbSql.AppendLine(string.Format("WHERE FORGID = {0} AND FCYFORID = TSM.FBASECURRID AND FCYTOID = {1}),1) ELSE", forgId, cur));
            sbSql.AppendLine("ISNULL(TSME.FAMOUNT,0)*ISNULL((SELECT FEXCHANGERATE FROM V_CRE_NEWRATE t0 JOIN V_ORG_ORGRATETYPE t1 ON t0.FRATETYPEID = t1.FRATETYPEID");
            sbSql.AppendLine(string.Format("WHERE FORGID = {0} AND FCYFORID = TSM.FBASECURRID AND FCYTOID = {1}),1) END AS FIOAMOUNT,TSM.FDATE AS FDATE", forgId, cur));
            sbSql.AppendLine("FROM T_STK_MISDELIVERYENTRY TSME");
            sbSql.AppendLine("INNER JOIN T_STK_MISDELIVERY TSM ON TSM.FID=TSME.FID AND TSM.FCANCELSTATUS='A' AND TSM.FDOCUMENTSTATUS<>'Z'");
            sbSql.AppendLine(string.Format("INNER JOIN T_BD_MATERIAL TM ON TM.FMATERIALID=TSME.FMATERIALID AND TM.FUSEORGID={0}", forgId));
            sbSql.AppendLine("WHERE TSME.FAMOUNT > 0");
            sbSql.AppendLine("UNION ALL");
            //领料单
            sbSql.AppendLine("SELECT TPPE.FMATERIALID AS FMATERIALID,TM.FNUMBER AS FNUMBER,");
            sbSql.AppendLine("ISNULL(TPPE.FAMOUNT,0)*ISNULL((SELECT FEXCHANGERATE FROM V_CRE_NEWRATE t0 JOIN V_ORG_ORGRATETYPE t1 ON t0.FRATETYPEID = t1.FRATETYPEID");
            sbSql.AppendLine(string.Format("WHERE FORGID = {0} AND FCYFORID = TPP.FCURRID AND FCYTOID = {1}),1) AS FIOAMOUNT,TPP.FDATE AS FDATE", forgId, cur));
            // Material pick lines come from the T_PRD_PICKMTRLDATA entry table joined to its
            // header by FID.
            sbSql.AppendLine("FROM T_PRD_PICKMTRLDATA TPPE");
            sbSql.AppendLine("INNER JOIN T_PRD_PICKMTRL TPP ON TPP.FID=TPPE.FID AND TPP.FCANCELSTATUS='A' AND TPP.FDOCUMENTSTATUS<>'Z'");
            sbSql.AppendLine(string.Format("INNER JOIN T_BD_MATERIAL TM ON TM.FMATERIALID=TPPE.FMATERIALID AND TM.FUSEORGID={0}", forgId));
            sbSql.AppendLine("WHERE TPPE.FAMOUNT > 0");
            sbSql.AppendLine("UNION ALL");
            //退料单
            sbSql.AppendLine("SELECT TPRE.FMATERIALID AS FMATERIALID,TM.FNUMBER AS FNUMBER,");
            sbSql.AppendLine("ISNULL(TPRE.FAMOUNT,0)*ISNULL((SELECT FEXCHANGERATE FROM V_CRE_NEWRATE t0 JOIN V_ORG_ORGRATETYPE t1 ON t0.FRATETYPEID = t1.FRATETYPEID ");
            sbSql.AppendLine(string.Format("WHERE FORGID = {0} AND FCYFORID = TPR.FCURRID AND FCYTOID = {1}),1) AS FIOAMOUNT,TPR.FDATE AS FDATE", forgId, cur));
            sbSql.AppendLine("FROM T_PRD_RETURNMTRLENTRY TPRE");
            sbSql.AppendLine("INNER JOIN T_PRD_RETURNMTRL TPR ON TPR.FID=TPRE.FID AND TPR.FCANCELSTATUS='A' AND TPR.FDOCUMENTSTATUS<>'Z'");
            sbSql.AppendLine(string.Format("INNER JOIN T_BD_MATERIAL TM ON TM.FMATERIALID=TPRE.FMATERIALID AND TM.FUSEORGID={0}", forgId));
            sbSql.AppendLine("WHERE TPRE.FAMOUNT > 0");
            sbSql.AppendLine("UNION ALL");
            //限额领料
            sbSql.AppendLine("SELECT TPFE.FMATERIALID AS FMATERIALID,TM.FNUMBER AS FNUMBER,");
            sbSql.AppendLine("ISNULL(TPFE.FAMOUNT,0)*ISNULL((SELECT FEXCHANGERATE FROM V_CRE_NEWRATE t0 JOIN V_ORG_ORGRATETYPE t1 ON t0.FRATETYPEID = t1.FRATETYPEID");
            sbSql.AppendLine(string.Format("WHERE FORGID = {0} AND FCYFORID = TPF.FCURRID AND FCYTOID = {1}),1) AS FIOAMOUNT,TPF.FDATE AS FDATE", forgId, cur));
            sbSql.AppendLine("FROM T_PRD_FEEDMTRLDATA TPFE");
            sbSql.AppendLine("INNER JOIN T_PRD_FEEDMTRL TPF ON TPF.FID=TPFE.FID AND TPF.FCANCELSTATUS='A' AND TPF.FDOCUMENTSTATUS<>'Z'");
            sbSql.AppendLine(string.Format("INNER JOIN T_BD_MATERIAL TM ON TM.FMATERIALID=TPFE.FMATERIALID AND TM.FUSEORGID={0}", forgId));
            sbSql.AppendLine("WHERE TPFE.FAMOUNT > 0");
            sbSql.AppendLine("UNION ALL");
            //委外领料单
            sbSql.AppendLine("SELECT TSPE.FMATERIALID AS FMATERIALID,TM.FNUMBER AS FNUMBER,");
            // Outsourced pick lines take the amount from the _A table row matched on FID and
            // FENTRYID. The positive check applies to that same row.
            sbSql.AppendLine("ISNULL(TSPEA.FAMOUNT,0)*ISNULL((SELECT FEXCHANGERATE FROM V_CRE_NEWRATE t0 JOIN V_ORG_ORGRATETYPE t1 ON t0.FRATETYPEID = t1.FRATETYPEID");
            sbSql.AppendLine(string.Format("WHERE FORGID = {0} AND FCYFORID = TSP.FCURRID AND FCYTOID = {1}),1) AS FIOAMOUNT,TSP.FDATE AS FDATE", forgId, cur));
            sbSql.AppendLine("FROM T_SUB_PICKMTRLDATA TSPE");
            sbSql.AppendLine("INNER JOIN T_SUB_PICKMTRL TSP ON TSP.FID=TSPE.FID AND TSP.FCANCELSTATUS='A' AND TSP.FDOCUMENTSTATUS<>'Z'");
            sbSql.AppendLine("INNER JOIN T_SUB_PICKMTRLDATA_A TSPEA ON TSPEA.FID=TSPE.FID AND TSPEA.FENTRYID=TSPE.FENTRYID AND TSPEA.FAMOUNT > 0");
            sbSql.AppendLine(string.Format("INNER JOIN T_BD_MATERIAL TM ON TM.FMATERIALID=TSPE.FMATERIALID AND TM.FUSEORGID={0}", forgId));
            sbSql.AppendLine("UNION ALL");
            //委外退料单
            sbSql.AppendLine("SELECT TSRE.FMATERIALID AS FMATERIALID,TM.FNUMBER AS FNUMBER,");
            sbSql.AppendLine("ISNULL(TSRE.FAMOUNT,0)*ISNULL((SELECT FEXCHANGERATE FROM V_CRE_NEWRATE t0 JOIN V_ORG_ORGRATETYPE t1 ON t0.FRATETYPEID = t1.FRATETYPEID");
            sbSql.AppendLine(string.Format("WHERE FORGID = {0} AND FCYFORID = TSR.FCURRID AND FCYTOID = {1}),1) AS FIOAMOUNT,TSR.FDATE AS FDATE", forgId, cur));
            sbSql.AppendLine("FROM T_SUB_RETURNMTRLENTRY TSRE");
            sbSql.AppendLine("INNER JOIN T_SUB_RETURNMTRL TSR ON TSR.FID=TSRE.FID AND TSR.FCANCELSTATUS='A' AND TSR.FDOCUMENTSTATUS<>'Z'");
            sbSql.AppendLine(string.Format("INNER JOIN T_BD_MATERIAL TM ON TM.FMATERIALID=TSRE.FMATERIALID AND TM.FUSEORGID={0}", forgId));
            sbSql.AppendLine("WHERE TSRE.FAMOUNT > 0");
            sbSql.AppendLine("UNION ALL");
            //委外限额领料单
            sbSql.AppendLine("SELECT TSFE.FMATERIALID AS FMATERIALID,TM.FNUMBER AS FNUMBER,");
            sbSql.AppendLine("ISNULL(TSFE.FAMOUNT,0)*ISNULL((SELECT FEXCHANGERATE FROM V_CRE_NEWRATE t0 JOIN V_ORG_ORGRATETYPE t1 ON t0.FRATETYPEID = t1.FRATETYPEID");
            sbSql.AppendLine(string.Format("WHERE FORGID = {0} AND FCYFORID = TSF.FCURRID AND FCYTOID = {1}),1) AS FIOAMOUNT,TSF.FDATE AS FDATE", forgId, cur));
            sbSql.AppendLine("FROM T_SUB_FEEDMTRLENTRY TSFE");
            sbSql.AppendLine("INNER JOIN T_SUB_FEEDMTRL TSF ON TSF.FID=TSFE.FID AND TSF.FCANCELSTATUS='A' AND TSF.FDOCUMENTSTATUS<>'Z'");
            sbSql.AppendLine(string.Format("INNER JOIN T_BD_MATERIAL TM ON TM.FMATERIALID=TSFE.FMATERIALID AND TM.FUSEORGID={0}", forgId));
            sbSql.AppendLine("WHERE TSFE.FAMOUNT > 0");
            sbSql.AppendLine("UNION ALL");
            //盘亏
            sbSql.AppendLine("SELECT TSSE.FMATERIALID AS FMATERIALID,TM.FNUMBER AS FNUMBER,");
            // Stock-count loss lines mirror the gain branch, including the use of FBASECURRID as
            // the source currency.
            sbSql.AppendLine("ISNULL(TSSE.FAMOUNT,0)*ISNULL((SELECT FEXCHANGERATE FROM V_CRE_NEWRATE t0 JOIN V_ORG_ORGRATETYPE t1 ON t0.FRATETYPEID = t1.FRATETYPEID");
            sbSql.AppendLine(string.Format("WHERE FORGID = {0} AND FCYFORID = TSS.FBASECURRID AND FCYTOID = {1}),1) AS FIOAMOUNT,TSS.FDATE AS FDATE", forgId, cur));
            sbSql.AppendLine("FROM T_STK_STKCOUNTLOSSENTRY TSSE");
            sbSql.AppendLine("INNER JOIN T_STK_STKCOUNTLOSS TSS ON TSS.FID=TSSE.FID AND TSS.FDOCUMENTSTATUS<>'Z' AND TSS.FCANCELSTATUS='A'");
            sbSql.AppendLine(string.Format("INNER JOIN T_BD_MATERIAL TM ON TM.FMATERIALID=TSSE.FMATERIALID AND TM.FUSEORGID={0}", forgId));
            sbSql.AppendLine("WHERE TSSE.FAMOUNT > 0");
            sbSql.AppendLine("UNION ALL");
            //组装/拆卸
            sbSql.AppendLine("SELECT TSAE.FMATERIALID AS FMATERIALID,TM.FNUMBER AS FNUMBER,");
            sbSql.AppendLine("CASE WHEN TSA.FAFFAIRTYPE='Assembly' THEN");
            sbSql.AppendLine("ISNULL(TSAE.FAMOUNT,0)*ISNULL((SELECT FEXCHANGERATE FROM V_CRE_NEWRATE t0 JOIN V_ORG_ORGRATETYPE t1 ON t0.FRATETYPEID = t1.FRATETYPEID");
            sbSql.AppendLine(string.Format("WHERE FORGID = {0} AND FCYFORID = TSA.FBASECURRID AND FCYTOID = {1}),1) ELSE", forgId, cur));
            sbSql.AppendLine("ISNULL(TSAE.FAMOUNT,0)*ISNULL((SELECT FEXCHANGERATE FROM V_CRE_NEWRATE t0 JOIN V_ORG_ORGRATETYPE t1 ON t0.FRATETYPEID = t1.FRATETYPEID");
            sbSql.AppendLine(string.Format("WHERE FORGID = {0} AND FCYFORID = TSA.FBASECURRID AND FCYTOID = {1}),1) END AS FIOAMOUNT,TSA.FDATE AS FDATE", forgId, cur));
            sbSql.AppendLine("FROM T_STK_ASSEMBLYPRODUCT TSAE");
            sbSql.AppendLine("INNER JOIN T_STK_ASSEMBLY TSA ON TSA.FID=TSAE.FID AND TSA.FCANCELSTATUS='A' AND TSA.FDOCUMENTSTATUS<>'Z'");
            sbSql.AppendLine(string.Format("INNER JOIN T_BD_MATERIAL TM ON TM.FMATERIALID=TSAE.FMATERIALID AND TM.FUSEORGID={0}", forgId));
            sbSql.AppendLine("WHERE TSAE.FAMOUNT > 0");
            sbSql.AppendLine("UNION ALL");
            // Assembly sub-item lines form a second assembly branch. They reach the header through
            // the product entry (matched on FENTRYID) and then the header's FID, so they share the
            // product's document status and currency.
            sbSql.AppendLine("SELECT TSAESUB.FMATERIALID AS FMATERIALID,TM.FNUMBER AS FNUMBER,");
            sbSql.AppendLine("CASE WHEN TSA.FAFFAIRTYPE='Assembly' THEN");
            sbSql.AppendLine("ISNULL(TSAESUB.FAMOUNT,0)*ISNULL((SELECT FEXCHANGERATE FROM V_CRE_NEWRATE t0 JOIN V_ORG_ORGRATETYPE t1 ON t0.FRATETYPEID = t1.FRATETYPEID");
            sbSql.AppendLine(string.Format("WHERE FORGID = {0} AND FCYFORID = TSA.FBASECURRID AND FCYTOID = {1}),1) ELSE", forgId, cur));
            sbSql.AppendLine("ISNULL(TSAESUB.FAMOUNT,0)*ISNULL((SELECT FEXCHANGERATE FROM V_CRE_NEWRATE t0 JOIN V_ORG_ORGRATETYPE t1 ON t0.FRATETYPEID = t1.FRATETYPEID");
            sbSql.AppendLine(string.Format("WHERE FORGID = {0} AND FCYFORID = TSA.FBASECURRID AND FCYTOID = {1}),1) END AS FIOAMOUNT,TSA.FDATE AS FDATE", forgId, cur));
            sbSql.AppendLine("FROM T_STK_ASSEMBLYSUBITEM TSAESUB");
            sbSql.AppendLine("INNER JOIN T_STK_ASSEMBLYPRODUCT TSAE ON TSAE.FENTRYID=TSAESUB.FENTRYID");
            sbSql.AppendLine("INNER JOIN T_STK_ASSEMBLY TSA ON TSA.FID=TSAE.FID AND TSA.FCANCELSTATUS='A' AND TSA.FDOCUMENTSTATUS<>'Z'");
            sbSql.AppendLine(string.Format("INNER JOIN T_BD_MATERIAL TM ON TM.FMATERIALID=TSAESUB.FMATERIALID AND TM.FUSEORGID={0}", forgId));
            sbSql.AppendLine("WHERE TSAESUB.FAMOUNT > 0");
            sbSql.AppendLine("UNION ALL");
            //状态转换
            sbSql.AppendLine("SELECT TSSE.FMATERIALID AS FMATERIALID,TM.FNUMBER AS FNUMBER,");
            sbSql.AppendLine("CASE WHEN TSSE.FCONVERTTYPE='A' THEN");
            sbSql.AppendLine("ISNULL(TSSE.FAMOUNT,0)*ISNULL((SELECT FEXCHANGERATE FROM V_CRE_NEWRATE t0 JOIN V_ORG_ORGRATETYPE t1 ON t0.FRATETYPEID = t1.FRATETYPEID");
            sbSql.AppendLine(string.Format("WHERE FORGID = {0} AND FCYFORID = TSS.FBASECURRID AND FCYTOID = {1}),1) ELSE", forgId, cur));
            sbSql.AppendLine("ISNULL(TSSE.FAMOUNT,0)*ISNULL((SELECT FEXCHANGERATE FROM V_CRE_NEWRATE t0 JOIN V_ORG_ORGRATETYPE t1 ON t0.FRATETYPEID = t1.FRATETYPEID");
            sbSql.AppendLine(string.Format("WHERE FORGID = {0} AND FCYFORID = TSS.FBASECURRID AND FCYTOID = {1}),1) END AS FIOAMOUNT,TSS.FDATE AS FDATE", forgId, cur));
            sbSql.AppendLine("FROM T_STK_STATUSCONVERTENTRY TSSE");
            sbSql.AppendLine("INNER JOIN T_STK_STATUSCONVERT TSS ON TSS.FID=TSSE.FID AND TSS.FCANCELSTATUS='A' AND TSS.FDOCUMENTSTATUS<>'Z'");
            sbSql.AppendLine(string.Format("INNER JOIN T_BD_MATERIAL TM ON TM.FMATERIALID=TSSE.FMATERIALID AND TM.FUSEORGID={0}", forgId));
            sbSql.AppendLine("WHERE TSSE.FAMOUNT > 0");
            sbSql.AppendLine("UNION ALL");
            //形态转换
            sbSql.AppendLine("SELECT TSSE.FMATERIALID AS FMATERIALID,TM.FNUMBER AS FNUMBER,");
            sbSql.AppendLine("CASE WHEN TSSE.FCONVERTTYPE='A' THEN");
            sbSql.AppendLine("ISNULL(TSSE.FAMOUNT,0)*ISNULL((SELECT FEXCHANGERATE FROM V_CRE_NEWRATE t0 JOIN V_ORG_ORGRATETYPE t1 ON t0.FRATETYPEID = t1.FRATETYPEID");
            sbSql.AppendLine(string.Format("WHERE FORGID = {0} AND FCYFORID = TSS.FBASECURRID AND FCYTOID = {1}),1) ELSE", forgId, cur));
            sbSql.AppendLine("ISNULL(TSSE.FAMOUNT,0)*ISNULL((SELECT FEXCHANGERATE FROM V_CRE_NEWRATE t0 JOIN V_ORG_ORGRATETYPE t1 ON t0.FRATETYPEID = t1.FRATETYPEID");
            sbSql.AppendLine(string.Format("WHERE FORGID = {0} AND FCYFORID = TSS.FBASECURRID AND FCYTOID = {1}),1) END AS FIOAMOUNT,TSS.FDATE AS FDATE", forgId, cur));
            sbSql.AppendLine("FROM T_STK_STOCKCONVERTENTRY TSSE");
            sbSql.AppendLine("INNER JOIN T_STK_STOCKCONVERT TSS ON TSS.FID=TSSE.FID AND TSS.FCANCELSTATUS='A' AND TSS.FDOCUMENTSTATUS<>'Z'");
            sbSql.AppendLine(string.Format("INNER JOIN T_BD_MATERIAL TM ON TM.FMATERIALID=TSSE.FMATERIALID AND TM.FUSEORGID={0}", forgId));
            sbSql.AppendLine("WHERE TSSE.FAMOUNT > 0");
            sbSql.AppendLine("UNION ALL");
            //批号调整
            sbSql.AppendLine("SELECT TSSE.FMATERIALID AS FMATERIALID,TM.FNUMBER AS FNUMBER,");
            sbSql.AppendLine("CASE WHEN TSSE.FCONVERTTYPE='A' THEN");
            sbSql.AppendLine("ISNULL(TSSE.FAMOUNT,0)*ISNULL((SELECT FEXCHANGERATE FROM V_CRE_NEWRATE t0 JOIN V_ORG_ORGRATETYPE t1 ON t0.FRATETYPEID = t1.FRATETYPEID");
            sbSql.AppendLine(string.Format("WHERE FORGID = {0} AND FCYFORID = TSS.FBASECURRID AND FCYTOID = {1}),1) ELSE", forgId, cur));
            sbSql.AppendLine("ISNULL(TSSE.FAMOUNT,0)*ISNULL((SELECT FEXCHANGERATE FROM V_CRE_NEWRATE t0 JOIN V_ORG_ORGRATETYPE t1 ON t0.FRATETYPEID = t1.FRATETYPEID");
            sbSql.AppendLine(string.Format("WHERE FORGID = {0} AND FCYFORID = TSS.FBASECURRID AND FCYTOID = {1}),1) END AS FIOAMOUNT,TSS.FDATE AS FDATE", forgId, cur));
            sbSql.AppendLine("FROM T_STK_LOTADJUSTENTRY TSSE");
            sbSql.AppendLine("INNER JOIN T_STK_LOTADJUST TSS ON TSS.FID=TSSE.FID AND TSS.FCANCELSTATUS='A' AND TSS.FDOCUMENTSTATUS<>'Z'");
            sbSql.AppendLine(string.Format("INNER JOIN T_BD_MATERIAL TM ON TM.FMATERIALID=TSSE.FMATERIALID AND TM.FUSEORGID={0}", forgId));
            sbSql.AppendLine("WHERE TSSE.FAMOUNT > 0");
            sbSql.AppendLine("UNION ALL");
            sbSql.AppendLine("SELECT TSSE.FMATERIALID AS FMATERIALID,TM.FNUMBER AS FNUMBER,");
            // For transfer-out lines the amount is 0 when FVESTONWAY is 'A' and converted when it
            // is 'B', in either the GENERAL or the RETURN direction. Any other combination matches
            // no WHEN, so the CASE yields NULL for that row.
            sbSql.AppendLine("CASE WHEN TSS.FTRANSFERDIRECT='GENERAL' AND FVESTONWAY='A' THEN 0");
            sbSql.AppendLine("WHEN TSS.FTRANSFERDIRECT='RETURN' AND FVESTONWAY='A' THEN 0");
            sbSql.AppendLine("WHEN TSS.FTRANSFERDIRECT='GENERAL' AND FVESTONWAY='B' THEN");
            sbSql.AppendLine("ISNULL(TSSE.FAMOUNT,0)*ISNULL((SELECT FEXCHANGERATE FROM V_CRE_NEWRATE t0 JOIN V_ORG_ORGRATETYPE t1 ON t0.FRATETYPEID = t1.FRATETYPEID");
            sbSql.AppendLine(string.Format("WHERE FORGID = {0} AND FCYFORID = TSS.FBASECURRID AND FCYTOID = {1}),1)", forgId, cur));
            sbSql.AppendLine("WHEN TSS.FTRANSFERDIRECT='RETURN' AND FVESTONWAY='B' THEN");
            sbSql.AppendLine("ISNULL(TSSE.FAMOUNT,0)*ISNULL((SELECT FEXCHANGERATE FROM V_CRE_NEWRATE t0 JOIN V_ORG_ORGRATETYPE t1 ON t0.FRATETYPEID = t1.FRATETYPEID");
            sbSql.AppendLine(string.Format("WHERE FORGID = {0} AND FCYFORID = TSS.FBASECURRID AND FCYTOID = {1}),1) END AS FIOAMOUNT,TSS.FDATE AS FDATE", forgId, cur));
            sbSql.AppendLine("FROM T_STK_STKTRANSFEROUTENTRY TSSE");
            sbSql.AppendLine("INNER JOIN T_STK_STKTRANSFEROUT TSS ON TSS.FID=TSSE.FID AND TSS.FCANCELSTATUS='A' AND TSS.FDOCUMENTSTATUS<>'Z'");
            sbSql.AppendLine(string.Format("INNER JOIN T_BD_MATERIAL TM ON TM.FMATERIALID=TSSE.FMATERIALID AND TM.FUSEORGID={0}", forgId));
            sbSql.AppendLine("WHERE TSSE.FAMOUNT > 0");
            sbSql.AppendLine("UNION ALL");
            sbSql.AppendLine("SELECT TSSE.FMATERIALID AS FMATERIALID,TM.FNUMBER AS FNUMBER,");
            // Transfer-in lines reverse that rule: 'B' gives 0 and 'A' gives the converted amount.
            // A transfer with FVESTONWAY 'A' therefore contributes 0 on its out line and its
            // converted amount on its in line.
            sbSql.AppendLine("CASE WHEN TSS.FTRANSFERDIRECT='GENERAL' AND FVESTONWAY='B' THEN 0");
            sbSql.AppendLine("WHEN TSS.FTRANSFERDIRECT='RETURN' AND FVESTONWAY='B' THEN 0");
            sbSql.AppendLine("WHEN TSS.FTRANSFERDIRECT='GENERAL' AND FVESTONWAY='A' THEN");
            sbSql.AppendLine("ISNULL(TSSE.FAMOUNT,0)*ISNULL((SELECT FEXCHANGERATE FROM V_CRE_NEWRATE t0 JOIN V_ORG_ORGRATETYPE t1 ON t0.FRATETYPEID = t1.FRATETYPEID");
            sbSql.AppendLine(string.Format("WHERE FORGID = {0} AND FCYFORID = TSS.FBASECURRID AND FCYTOID = {1}),1)", forgId, cur));
            sbSql.AppendLine("WHEN TSS.FTRANSFERDIRECT='RETURN' AND FVESTONWAY='A' THEN");
            sbSql.AppendLine("ISNULL(TSSE.FAMOUNT,0)*ISNULL((SELECT FEXCHANGERATE FROM V_CRE_NEWRATE t0 JOIN V_ORG_ORGRATETYPE t1 ON t0.FRATETYPEID = t1.FRATETYPEID");
            sbSql.AppendLine(string.Format("WHERE FORGID = {0} AND FCYFORID = TSS.FBASECURRID AND FCYTOID = {1}),1) END AS FIOAMOUNT,TSS.FDATE AS FDATE", forgId, cur));
            sbSql.AppendLine("FROM T_STK_STKTRANSFERINENTRY TSSE");
            sbSql.AppendLine("INNER JOIN T_STK_STKTRANSFERIN TSS ON TSS.FID=TSSE.FID AND TSS.FCANCELSTATUS='A' AND TSS.FDOCUMENTSTATUS<>'Z'");
            sbSql.AppendLine(string.Format("INNER JOIN T_BD_MATERIAL TM ON TM.FMATERIALID=TSSE.FMATERIALID AND TM.FUSEORGID={0}", forgId));
            sbSql.AppendLine("WHERE TSSE.FAMOUNT > 0");
            sbSql.AppendLine("UNION ALL");
            // The T_SP_ receipt, pick and return branches below all use the entry FAMOUNT with the
            // header FCURRID as the source currency.
            sbSql.AppendLine("SELECT TSIE.FMATERIALID AS FMATERIALID,TM.FNUMBER AS FNUMBER,");
            sbSql.AppendLine("ISNULL(TSIE.FAMOUNT,0)*ISNULL((SELECT FEXCHANGERATE FROM V_CRE_NEWRATE t0 JOIN V_ORG_ORGRATETYPE t1 ON t0.FRATETYPEID = t1.FRATETYPEID");
            sbSql.AppendLine(string.Format("WHERE FORGID = {0} AND FCYFORID = TSI.FCURRID AND FCYTOID = {1}),1) AS FIOAMOUNT,TSI.FDATE AS FDATE", forgId, cur));
            sbSql.AppendLine("FROM T_SP_INSTOCKENTRY TSIE");
            sbSql.AppendLine("INNER JOIN T_SP_INSTOCK TSI ON TSI.FID=TSIE.FID AND TSI.FCANCELSTATUS='A' AND TSI.FDOCUMENTSTATUS<>'Z'");
            sbSql.AppendLine(string.Format("INNER JOIN T_BD_MATERIAL TM ON TM.FMATERIALID=TSIE.FMATERIALID AND TM.FUSEORGID={0}", forgId));
            sbSql.AppendLine("WHERE TSIE.FAMOUNT > 0");
            sbSql.AppendLine("UNION ALL");
            sbSql.AppendLine("SELECT TSIE.FMATERIALID AS FMATERIALID,TM.FNUMBER AS FNUMBER,");
            sbSql.AppendLine("ISNULL(TSIE.FAMOUNT,0)*ISNULL((SELECT FEXCHANGERATE FROM V_CRE_NEWRATE t0 JOIN V_ORG_ORGRATETYPE t1 ON t0.FRATETYPEID = t1.FRATETYPEID");
            sbSql.AppendLine(string.Format("WHERE FORGID = {0} AND FCYFORID = TSI.FCURRID AND FCYTOID = {1}),1) AS FIOAMOUNT,TSI.FDATE AS FDATE", forgId, cur));
            sbSql.AppendLine("FROM T_SP_PICKMTRLDATA TSIE");
            sbSql.AppendLine("INNER JOIN T_SP_PICKMTRL TSI ON TSI.FID=TSIE.FID AND TSI.FCANCELSTATUS='A' AND TSI.FDOCUMENTSTATUS<>'Z'");
            sbSql.AppendLine(string.Format("INNER JOIN T_BD_MATERIAL TM ON TM.FMATERIALID=TSIE.FMATERIALID AND TM.FUSEORGID={0}", forgId));
            sbSql.AppendLine("WHERE TSIE.FAMOUNT > 0");
            sbSql.AppendLine("UNION ALL");
            sbSql.AppendLine("SELECT TSIE.FMATERIALID AS FMATERIALID,TM.FNUMBER AS FNUMBER,");
            sbSql.AppendLine("ISNULL(TSIE.FAMOUNT,0)*ISNULL((SELECT FEXCHANGERATE FROM V_CRE_NEWRATE t0 JOIN V_ORG_ORGRATETYPE t1 ON t0.FRATETYPEID = t1.FRATETYPEID");
            sbSql.AppendLine(string.Format("WHERE FORGID = {0} AND FCYFORID = TSI.FCURRID AND FCYTOID = {1}),1) AS FIOAMOUNT,TSI.FDATE AS FDATE", forgId, cur));
            sbSql.AppendLine("FROM T_SP_RETURNMTRLENTRY TSIE");
            sbSql.AppendLine("INNER JOIN T_SP_RETURNMTRL TSI ON TSI.FID=TSIE.FID AND TSI.FCANCELSTATUS='A' AND TSI.FDOCUMENTSTATUS<>'Z'");
            sbSql.AppendLine(string.Format("INNER JOIN T_BD_MATERIAL TM ON TM.FMATERIALID=TSIE.FMATERIALID AND TM.FUSEORGID={0}", forgId));
            sbSql.AppendLine("WHERE TSIE.FAMOUNT > 0");
            sbSql.AppendLine("UNION ALL");
            // The T_REM_ receipt, pick, return and outbound branches follow the same FAMOUNT and
            // FCURRID pattern as the T_SP_ ones.
            sbSql.AppendLine("SELECT TPIE.FMATERIALID AS FMATERIALID,TM.FNUMBER AS FNUMBER,");
            sbSql.AppendLine("ISNULL(TPIE.FAMOUNT,0)*ISNULL((SELECT FEXCHANGERATE FROM V_CRE_NEWRATE t0 JOIN V_ORG_ORGRATETYPE t1 ON t0.FRATETYPEID = t1.FRATETYPEID");
            sbSql.AppendLine(string.Format("WHERE FORGID = {0} AND FCYFORID = TPI.FCURRID AND FCYTOID = {1}),1) AS FIOAMOUNT,TPI.FDATE AS FDATE", forgId, cur));
            sbSql.AppendLine("FROM T_REM_INSTOCKENTRY TPIE");
            sbSql.AppendLine("INNER JOIN T_REM_INSTOCK TPI ON TPI.FID=TPIE.FID AND TPI.FCANCELSTATUS='A' AND TPI.FDOCUMENTSTATUS<>'Z'");
            sbSql.AppendLine(string.Format("INNER JOIN T_BD_MATERIAL TM ON TM.FMATERIALID=TPIE.FMATERIALID AND TM.FUSEORGID={0}", forgId));
            sbSql.AppendLine("WHERE TPIE.FAMOUNT > 0");
            sbSql.AppendLine("UNION ALL");
            sbSql.AppendLine("SELECT TPPE.FMATERIALID AS FMATERIALID,TM.FNUMBER AS FNUMBER,");
            sbSql.AppendLine("ISNULL(TPPE.FAMOUNT,0)*ISNULL((SELECT FEXCHANGERATE FROM V_CRE_NEWRATE t0 JOIN V_ORG_ORGRATETYPE t1 ON t0.FRATETYPEID = t1.FRATETYPEID");
            sbSql.AppendLine(string.Format("WHERE FORGID = {0} AND FCYFORID = TPP.FCURRID AND FCYTOID = {1}),1) AS FIOAMOUNT,TPP.FDATE AS FDATE", forgId, cur));
            sbSql.AppendLine("FROM T_REM_PICKMTRLDATA TPPE");
            sbSql.AppendLine("INNER JOIN T_REM_PICKMTRL TPP ON TPP.FID=TPPE.FID AND TPP.FCANCELSTATUS='A' AND TPP.FDOCUMENTSTATUS<>'Z'");
            sbSql.AppendLine(string.Format("INNER JOIN T_BD_MATERIAL TM ON TM.FMATERIALID=TPPE.FMATERIALID AND TM.FUSEORGID={0}", forgId));
            sbSql.AppendLine("WHERE TPPE.FAMOUNT > 0");
            sbSql.AppendLine("UNION ALL");
            sbSql.AppendLine("SELECT TPRE.FMATERIALID AS FMATERIALID,TM.FNUMBER AS FNUMBER,");
            sbSql.AppendLine("ISNULL(TPRE.FAMOUNT,0)*ISNULL((SELECT FEXCHANGERATE FROM V_CRE_NEWRATE t0 JOIN V_ORG_ORGRATETYPE t1 ON t0.FRATETYPEID = t1.FRATETYPEID ");
            sbSql.AppendLine(string.Format("WHERE FORGID = {0} AND FCYFORID = TPR.FCURRID AND FCYTOID = {1}),1) AS FIOAMOUNT,TPR.FDATE AS FDATE", forgId, cur));
            sbSql.AppendLine("FROM T_REM_RETURNMTRLENTRY TPRE");
            sbSql.AppendLine("INNER JOIN T_REM_RETURNMTRL TPR ON TPR.FID=TPRE.FID AND TPR.FCANCELSTATUS='A' AND TPR.FDOCUMENTSTATUS<>'Z'");
            sbSql.AppendLine(string.Format("INNER JOIN T_BD_MATERIAL TM ON TM.FMATERIALID=TPRE.FMATERIALID AND TM.FUSEORGID={0}", forgId));
            sbSql.AppendLine("WHERE TPRE.FAMOUNT > 0");
            sbSql.AppendLine("UNION ALL");
            sbSql.AppendLine("SELECT TPIE.FMATERIALID AS FMATERIALID,TM.FNUMBER AS FNUMBER,");
            sbSql.AppendLine("ISNULL(TPIE.FAMOUNT,0)*ISNULL((SELECT FEXCHANGERATE FROM V_CRE_NEWRATE t0 JOIN V_ORG_ORGRATETYPE t1 ON t0.FRATETYPEID = t1.FRATETYPEID");
            sbSql.AppendLine(string.Format("WHERE FORGID = {0} AND FCYFORID = TPI.FCURRID AND FCYTOID = {1}),1) AS FIOAMOUNT,TPI.FDATE AS FDATE", forgId, cur));
            sbSql.AppendLine("FROM T_REM_OUTSTOCKENTRY TPIE");
            sbSql.AppendLine("INNER JOIN T_REM_OUTSTOCK TPI ON TPI.FID=TPIE.FID AND TPI.FCANCELSTATUS='A' AND TPI.FDOCUMENTSTATUS<>'Z'");
            sbSql.AppendLine(string.Format("INNER JOIN T_BD_MATERIAL TM ON TM.FMATERIALID=TPIE.FMATERIALID AND TM.FUSEORGID={0}", forgId));
            sbSql.AppendLine("WHERE TPIE.FAMOUNT > 0");
            sbSql.AppendLine("UNION ALL");
            sbSql.AppendLine("SELECT TSSE.FMATERIALID AS FMATERIALID,TM.FNUMBER AS FNUMBER,");
            // For T_REM_ transfer-in lines, both the GENERAL and RETURN directions are converted.
            // A row with any other direction matches no WHEN and yields NULL.
            sbSql.AppendLine("CASE WHEN TSS.FTRANSFERDIRECT='GENERAL' THEN");
            sbSql.AppendLine("ISNULL(TSSE.FAMOUNT,0)*ISNULL((SELECT FEXCHANGERATE FROM V_CRE_NEWRATE t0 JOIN V_ORG_ORGRATETYPE t1 ON t0.FRATETYPEID = t1.FRATETYPEID");
            sbSql.AppendLine(string.Format("WHERE FORGID = {0} AND FCYFORID = TSS.FBASECURRID AND FCYTOID = {1}),1)", forgId, cur));
            sbSql.AppendLine("WHEN TSS.FTRANSFERDIRECT='RETURN' THEN");
            sbSql.AppendLine("ISNULL(TSSE.FAMOUNT,0)*ISNULL((SELECT FEXCHANGERATE FROM V_CRE_NEWRATE t0 JOIN V_ORG_ORGRATETYPE t1 ON t0.FRATETYPEID = t1.FRATETYPEID");
            sbSql.AppendLine(string.Format("WHERE FORGID = {0} AND FCYFORID = TSS.FBASECURRID AND FCYTOID = {1}),1) END AS FIOAMOUNT,TSS.FDATE AS FDATE", forgId, cur));
            sbSql.AppendLine("FROM T_REM_STKTRANSFERINENTRY TSSE");
            sbSql.AppendLine("INNER JOIN T_REM_STKTRANSFERIN TSS ON TSS.FID=TSSE.FID AND TSS.FCANCELSTATUS='A' AND TSS.FDOCUMENTSTATUS<>'Z'");
            sbSql.AppendLine(string.Format("INNER JOIN T_BD_MATERIAL TM ON TM.FMATERIALID=TSSE.FMATERIALID AND TM.FUSEORGID={0}", forgId));
            sbSql.AppendLine("WHERE TSSE.FAMOUNT > 0");
            // The whole union is queued as a single SqlObject with an empty parameter list,
            // because the org and currency ids are already formatted into the text.
            listSqlObj.Add(new SqlObject(sbSql.ToString(), new List<SqlParam>()));
        }

        /// <summary>
        /// Report-side counterpart of FillValue with the same step order. It reads ABCEntityFilter
        /// through IRptParams.FilterParameter and calls InvAmountGroupingFunctionForReport in place
        /// of InvAmountGroupingFunction. It hands the IRptParams itself to InvAmount,
        /// InvAmountFiltering and InputTmpTable2, and returns nothing, so failures show only as
        /// exceptions.
        /// </summary>
        public override void GetABCGroupDataForReport(Context ctx, IRptParams filterObject, string tableName)
        {
            
            // The work tables are set up first, exactly as in FillValue, because the queued amount
            // steps write into them.
            CreateTmpTableRatio(ctx, listSqlObj);
            CreateTmpTableRatio2(ctx, listSqlObj);
            CreateTmpTableRatio3(ctx, listSqlObj);
            CreateTmpTable2(ctx, listSqlObj);

            // InvAmount takes its IRptParams branch here and reads org and currency from
            // filterObject.FilterParameter.CustomFilter.
            InvAmount(filterObject);
            InvAmountFiltering(listSqlObj, filterObject);
            InputInvAmountTmpTable2(listSqlObj);
            UpdateInvAmountTmpTable2S(listSqlObj);
            UpdateInvAmountTmpTable2R(listSqlObj);
            // As in FillValue, only Oracle and SQL Server get a tab3 step queued.
            if (ctx.DatabaseType == DatabaseType.Oracle)
            {
                InputInvAmountTmpTab3Oralce(listSqlObj);
            }
            else if (ctx.DatabaseType == DatabaseType.MS_SQL_Server)
            {
                InputInvAmountTmpTab3Sql(listSqlObj);
            }
            ClearABCTmp(listSqlObj, tableName);

            // The same precondition holds here: ABCEntityFilter must be a DynamicObjectCollection,
            // or the Where call below throws.
            DynamicObjectCollection objCol = filterObject.FilterParameter.CustomFilter["ABCEntityFilter"] as DynamicObjectCollection;
            List<DynamicObject> listABCFilter = objCol.Where(p => p["GroupNumber"] != null).ToList();
            // This is the report grouping variant; it is given the same filtered group list that
            // UpdateTableName receives next.
            InvAmountGroupingFunctionForReport(listSqlObj, listABCFilter, tableName);
            UpdateTableName(listSqlObj, listABCFilter, tableName);//修改分组表的表名

            InputTmpTable2(listSqlObj, filterObject, tableName);

            UpdateTmpTableFseq(listSqlObj, tableName);
            // All steps queued since the start of this call execute here together. An exception
            // skips the DeleteTmpTable call below.
            DBUtils.ExecuteBatch(ctx, listSqlObj);

            //删除临时表
            string[] strNumber = new string[] { tbNameRatio, tbNameRatio2, tbNameRatio3, tbName2 };
            // The work tables are dropped only after the batch has used them, mirroring FillValue.
            DeleteTmpTable(ctx, strNumber);
        }
    }
}

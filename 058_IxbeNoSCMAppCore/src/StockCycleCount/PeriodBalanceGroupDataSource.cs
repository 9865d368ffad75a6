/*
 * Builds ABC classification data for cycle counting from each material's share of opening-balance
 * amount. The opening amount is taken from the stock organization's accounting period that
 * contains the count date, converted to the cycle-count currency. Both entry points prepare three
 * ratio tables and tbName2, then queue one opening-amount INSERT into tbNameRatio. They then queue
 * the amount-share steps, with a database-specific step for Oracle or SQL Server, and clear the
 * target table. Finally they build and rename the grouping SQL, copy and sequence the results, run
 * the whole queue as one batch, and drop the four temporary tables. The report path also calls
 * PeriodBalanceFiltering before the amount-share steps.
 */
using Kingdee.BOS;
using Kingdee.BOS.App.Data;
using Kingdee.BOS.Core.CommonFilter;
using Kingdee.BOS.Core.Report;
using Kingdee.BOS.Orm.DataEntity;
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;

namespace IxbeNo.SCM.App.Core.StockCycleCount
{
    /// <summary>
    /// Balance-share variant of the ABC group data source; table names and helper steps come from
    /// the base class and share listSqlObj.
    /// </summary>
    class PeriodBalanceGroupDataSource : AbsGroupDataSource
    {
        /// <summary>
        /// Ordered queue of SqlObject statements for one fill; DBUtils.ExecuteBatch runs them in
        /// the order the steps added them.
        /// </summary>
        private List<SqlObject> listSqlObj = new List<SqlObject>();

        /// <summary>
        /// Runs the balance-share classification for a filter parameter and writes the result into
        /// tableName. The steps are queued in dependency order: ratio tables first, then the
        /// opening amounts, then the shares, then the grouping.
        /// </summary>
        public override bool FillValue(Context ctx, FilterParameter filterObject, string tableName)
        {
            #region 创建临时表

            //分组汇总临时1#表
            CreateTmpTableRatio(ctx, listSqlObj);
            // All three ratio tables are prepared up front because the amount-share steps below
            // refer to them.
            CreateTmpTableRatio2(ctx, listSqlObj);
            CreateTmpTableRatio3(ctx, listSqlObj);
            //分组汇总临时2#(表)
            CreateTmpTable2(ctx, listSqlObj);
            //填充临时表
            PeriodBalance(ctx, filterObject);

            #endregion 创建临时表

            #region 过滤掉不满足规则的物料

            // These steps consume the rows that PeriodBalance queued into tbNameRatio, so they
            // must come after it in the queue.
            InputInvAmountTmpTable2(listSqlObj);
            UpdateInvAmountTmpTable2S(listSqlObj);
            UpdateInvAmountTmpTable2R(listSqlObj);
            // Only Oracle and SQL Server get the third-table step. With any other database type,
            // neither branch runs and that step is skipped.
            if (ctx.DatabaseType == DatabaseType.Oracle)
            {
                InputInvAmountTmpTab3Oralce(listSqlObj);
            }
            else if (ctx.DatabaseType == DatabaseType.MS_SQL_Server)
            {
                InputInvAmountTmpTab3Sql(listSqlObj);
            }

            #endregion 过滤掉不满足规则的物料

            #region 读取分组规则， 并创建动态SQL语句
            //清空ABC分组表数据
            ClearABCTmp(listSqlObj, tableName);

            //得到ABC的分组
            DynamicObjectCollection abcGroup = filterObject.CustomFilter["ABCEntityFilter"] as DynamicObjectCollection;
            // Group rows with a null GroupNumber are left out of the grouping.
            List<DynamicObject> lstABCGroup = abcGroup.Where(p => p["GroupNumber"] != null).ToList();

            //分组拼接SQL
            InvAmountGroupingFunction(listSqlObj, lstABCGroup, tableName);

            // Called after the grouping SQL has been queued and given the same group list and
            // target table.
            UpdateTableName(listSqlObj, lstABCGroup, tableName);

            #endregion 读取分组规则， 并创建动态SQL语句

            //将数据插入两个tabble里，两个table合并后再按资金大小进行排序
            InputTmpTable2(listSqlObj, filterObject, tableName);

            //更新流水号                     
            UpdateTmpTableFseq(listSqlObj, tableName);

            //执行批量事务SQL语句
            DBUtils.ExecuteBatch(ctx, listSqlObj);

            //删除临时表
            string[] strTmpTableName = new string[] { tbNameRatio, tbNameRatio2, tbNameRatio3, tbName2 };
            // The four temporary tables used by this variant are dropped only after the batch has
            // executed.
            DeleteTmpTable(ctx, strTmpTableName);

            // Always returns true; database errors propagate as exceptions.
            return true;
        }



        /// <summary>
        /// 按库存组织在盘点日期所属会计期间的期初余额，
        /// 将物料的期初金额折算为智能盘点币别后写入余额占比临时表
        /// </summary>
        /// <param name="ctx"></param>
        private void PeriodBalance(Context ctx, Object Object)
        {
            #region 过程参数

            // Defaults used when the argument is neither a FilterParameter nor an IRptParams, or
            // when keys are absent.
            long orgId = 0;//库存组织
            long currencyId = 0;//智能盘点币别
            DateTime beginDate = DateTime.MinValue;//盘点日期
            List<SqlParam> dynObjParameters = new List<SqlParam>() { };
            string strSql = "";

            //获得库存组织及智能盘点币别
            if (Object is FilterParameter)
            {
                // Each argument shape supplies organization, currency and date from the same
                // CustomFilter keys.
                FilterParameter filterParam = Object as FilterParameter;
                orgId = Convert.ToInt64(filterParam.CustomFilter["FOrgId_Id"]);
                currencyId = Convert.ToInt64(filterParam.CustomFilter["CurrencyId_Id"]);
                if (filterParam.CustomFilter["BeginDate"] != null
                    && !string.IsNullOrEmpty(filterParam.CustomFilter["BeginDate"].ToString()))
                {
                    DateTime.TryParse(filterParam.CustomFilter["BeginDate"].ToString(), out beginDate);
                }
            }
            // Both checks run. An IRptParams is read through its FilterParameter, so both entry
            // points reach the same values.
            if (Object is IRptParams)
            {
                IRptParams filterParam = Object as IRptParams;
                orgId = Convert.ToInt64(filterParam.FilterParameter.CustomFilter["FOrgId_Id"]);
                currencyId = Convert.ToInt64(filterParam.FilterParameter.CustomFilter["CurrencyId_Id"]);
                if (filterParam.FilterParameter.CustomFilter["BeginDate"] != null
                    && !string.IsNullOrEmpty(filterParam.FilterParameter.CustomFilter["BeginDate"].ToString()))
                {
                    // A failed parse leaves DateTime.MinValue, which makes GetStkOrgAcctPeriod
                    // return null.
                    DateTime.TryParse(filterParam.FilterParameter.CustomFilter["BeginDate"].ToString(), out beginDate);
                }
            }

            //库存组织账套期相关信息，账套方案id，账套系统id，会计年，会计期，账套本位币id
            DynamicObject stkOrgAcctPeriod = GetStkOrgAcctPeriod(ctx, orgId, beginDate);
            // Zero values remain when no period is found and are then used as filter values in the
            // INSERT.
            long acctSysId = 0;
            long acctPolyId = 0;
            int year = 0;
            int period = 0;
            long acctCurrId = 0;
            if (stkOrgAcctPeriod != null)
            {
                acctSysId = Convert.ToInt64(stkOrgAcctPeriod["FACCTSYSTEMID"]);
                long mainOrgId = Convert.ToInt64(stkOrgAcctPeriod["FMAINORGID"]);
                acctPolyId = Convert.ToInt64(stkOrgAcctPeriod["FACCTPOLICYID"]);
                year = Convert.ToInt32(stkOrgAcctPeriod["FYEAR"]);
                period = Convert.ToInt32(stkOrgAcctPeriod["FPERIOD"]);
                acctCurrId = Convert.ToInt64(stkOrgAcctPeriod["FCURRENCYID"]);
            }

            //汇率表
            decimal dRate = 1M;
            // The rate applies only when both currency ids are set and differ; otherwise amounts
            // stay in the accounting currency with rate 1.
            if (acctCurrId > 0 && currencyId > 0 && acctCurrId != currencyId)
            {
                strSql = @"SELECT FEXCHANGERATE FROM V_CRE_NEWRATE t0 JOIN V_ORG_ORGRATETYPE t1 ON t0.FRATETYPEID = t1.FRATETYPEID 
WHERE FORGID = @OrgId AND FCYFORID = @BaseCurryId AND FCYTOID = @CurryId";
                dynObjParameters = new List<SqlParam>();
                dynObjParameters.Add(new SqlParam("@OrgId", KDDbType.Int64, orgId));
                dynObjParameters.Add(new SqlParam("@BaseCurryId", KDDbType.Int64, acctCurrId));
                dynObjParameters.Add(new SqlParam("@CurryId", KDDbType.Int64, currencyId));
                // 1M is passed as the default result, so no matching rate row means no conversion.
                dRate = DBUtils.ExecuteScalar(ctx, strSql, 1M, dynObjParameters.ToArray());//沿用汇率表的规则
            }
            #endregion 过程参数

            #region 期初余额记录保存到2#表

            // Inserts one row per matching opening-balance record, without grouping, so a material
            // can appear several times in tbNameRatio. Each amount is multiplied by the rate. For
            // example, an amount of 400 at rate 0.5 becomes 200, and a null amount becomes 0. The
            // rate is written into the SQL text.
            strSql = $@"INSERT INTO {tbNameRatio} (FMATERIALID, FNUMBER, FIOAMOUNT)
SELECT THSISD.FMATERIALID AS FMATERIALID,TM.FNUMBER AS FNUMBER, ISNULL(THSI.FAMOUNT,0) * {dRate} AS FIOAMOUNT
  FROM T_HS_INIVSTOCKDIMENSION THSISD 
 INNER JOIN T_HS_INIVBALANCE THSI ON THSISD.FENTRYID = THSI.FDIMEENTRYID AND THSI.FENDINITKEY= @BegKey 
 INNER JOIN T_HS_OUTACCTG THSO ON THSI.FID=THSO.FID 
 INNER JOIN T_HS_CALDIMENSIONS TCH ON TCH.FDIMENSIONID=THSO.FDIMENSIONID 
 INNER JOIN T_BD_MATERIAL TM ON TM.FMATERIALID = THSISD.FMATERIALID 
 WHERE TCH.FACCTSYSTEMID= @AcctSysId 
   AND TCH.FACCTPOLICYID = @AcctPolyId AND THSO.FYEAR= @Year AND THSO.FPERIOD= @Period 
   AND THSISD.FSTOCKORGID = @StockOrgId2 ";
            dynObjParameters = new List<SqlParam>();
            // Only balance rows whose end/init key equals the string "0" are read.
            dynObjParameters.Add(new SqlParam("@BegKey", KDDbType.String, "0"));
            dynObjParameters.Add(new SqlParam("@AcctSysId", KDDbType.Int64, acctSysId));
            dynObjParameters.Add(new SqlParam("@AcctPolyId", KDDbType.Int64, acctPolyId));
            dynObjParameters.Add(new SqlParam("@Year", KDDbType.Int32, year));
            dynObjParameters.Add(new SqlParam("@Period", KDDbType.Int32, period));
            dynObjParameters.Add(new SqlParam("@StockOrgId2", KDDbType.Int64, orgId));

            // The optional material-number range is read again from whichever argument shape was
            // passed.
            DynamicObject beginMaterial = null;
            DynamicObject endMaterial = null;
            if (Object is FilterParameter)
            {
                FilterParameter filterParam = Object as FilterParameter;
                beginMaterial = filterParam.CustomFilter["BeginMaterial"] as DynamicObject;
                endMaterial = filterParam.CustomFilter["EndMaterial"] as DynamicObject;
            }
            if (Object is IRptParams)
            {
                IRptParams filterParam = Object as IRptParams;
                beginMaterial = filterParam.FilterParameter.CustomFilter["BeginMaterial"] as DynamicObject;
                endMaterial = filterParam.FilterParameter.CustomFilter["EndMaterial"] as DynamicObject;
            }
            // Inclusive lower bound on material number; when absent, numbers are not limited from
            // below.
            if (beginMaterial != null)
            {
                strSql = strSql + " AND TM.FNUMBER >= @BegNumber";
                dynObjParameters.Add(new SqlParam("@BegNumber", KDDbType.String, Convert.ToString(beginMaterial["Number"])));
            }
            if (endMaterial != null)
            {
                strSql = strSql + " AND TM.FNUMBER <= @EndNumber";
                dynObjParameters.Add(new SqlParam("@EndNumber", KDDbType.String, Convert.ToString(endMaterial["Number"])));
            }
            // Queued only; it runs inside the later batch, after the ratio-table steps already in
            // the list.
            listSqlObj.Add(new SqlObject(strSql, dynObjParameters));
            #endregion
        }

        /// <summary>
        /// 获取库存组织对应的账套系统，账套方案及所属会计年，会计期
        /// </summary>
        /// <param name="ctx"></param>
        /// <param name="stockOrgId"></param>
        /// <param name="beginDate"></param>
        /// <returns></returns>
        private DynamicObject GetStkOrgAcctPeriod(Context ctx, long stockOrgId, DateTime beginDate)
        {
            // Without a stock organization or a parsed date, no query is issued and null is
            // returned.
            if (stockOrgId == 0 || beginDate == DateTime.MinValue || beginDate == DateTime.MaxValue)
            {
                return null;
            }
            // Selects the period of the default, non-forbidden accounting system's default policy
            // for the calendar that covers this organization. The chosen period is the one whose
            // start and end dates enclose beginDate, and the policy currency becomes the
            // accounting currency.
            string strSql = $@"SELECT TBK.FACCTSYSTEMID,TBK.FMAINORGID, TBK.FACCTPOLICYID, 
AP.FYEAR,AP.FPERIOD, {stockOrgId} AS FSTOCKORGID,'{beginDate.ToShortDateString()}' AS FBEGINDATE, PL.FCURRENCYID
 FROM T_BD_ACCOUNTCALENDAR AC 
 INNER JOIN T_BD_ACCOUNTPERIOD AP ON AC.FID=AP.FID 
 INNER JOIN T_FA_ACCTPOLICY PL ON PL.FACCTCALENDARID = AC.FID
 INNER JOIN 
 ( 
     SELECT TOAE.FACCTSYSTEMID,TOAE.FMAINORGID,TOAE.FDEFACCTPOLICY AS FACCTPOLICYID
     FROM T_ORG_ACCTSYSENTRY TOAE 
     INNER JOIN T_ORG_ACCOUNTSYSTEM TOA ON TOAE.FACCTSYSTEMID=TOA.FACCTSYSTEMID 
     LEFT JOIN T_ORG_ACCTSYSDETAIL TOAD ON TOAE.FENTRYID=TOAD.FENTRYID 
     WHERE TOA.FISDEFAULT = '1' AND TOAD.FSUBORGID= {stockOrgId} AND TOA.FFORBIDORID = 0
 )  TBK ON TBK.FACCTPOLICYID=PL.FACCTPOLICYID
 AND AP.FPERIODSTARTDATE<={"{ts '" + beginDate.ToString("yyyy-MM-dd HH:mm:ss") + "'}"} AND AP.FPERIODENDDATE>={"{ts '" + beginDate.ToString("yyyy-MM-dd HH:mm:ss") + "'}"} ";

            // The first matching row wins; no match returns null.
            return DBUtils.ExecuteDynamicObject(ctx, strSql).FirstOrDefault();
        }

        /// <summary>
        /// 动态SQL
        /// </summary>
        /// <param name="ctx"></param>
        /// <param name="filterObject"></param>
        /// <param name="tableName"></param>
        public override void GetABCGroupDataForReport(Context ctx, IRptParams filterObject, string tableName)
        {
            #region 创建临时表

            //分组汇总临时1#表
            CreateTmpTableRatio(ctx, listSqlObj);
            // The same table setup as FillValue; the ratio tables must exist before the queued
            // INSERT and the amount-share steps use them.
            CreateTmpTableRatio2(ctx, listSqlObj);
            CreateTmpTableRatio3(ctx, listSqlObj);
            //分组汇总临时2#(表)
            CreateTmpTable2(ctx, listSqlObj);
            //填充临时表
            PeriodBalance(ctx, filterObject);

            #endregion 创建临时表

            #region 过滤物料

            //过滤掉不满足条件的物料
            PeriodBalanceFiltering(listSqlObj, filterObject);

            // Runs after PeriodBalanceFiltering, so it works on whatever that step leaves queued
            // for tbNameRatio.
            InputInvAmountTmpTable2(listSqlObj);
            UpdateInvAmountTmpTable2S(listSqlObj);
            UpdateInvAmountTmpTable2R(listSqlObj);
            // As in FillValue, only Oracle and SQL Server receive the third-table step.
            if (ctx.DatabaseType == DatabaseType.Oracle)
            {
                InputInvAmountTmpTab3Oralce(listSqlObj);
            }
            else if (ctx.DatabaseType == DatabaseType.MS_SQL_Server)
            {
                InputInvAmountTmpTab3Sql(listSqlObj);
            }

            #endregion 物料组过滤

            #region 读取分组规则， 并创建动态SQL语句

            //清空ABC分组表数据
            ClearABCTmp(listSqlObj, tableName);

            //得到ABC的分组
            DynamicObjectCollection abcGroup = filterObject.FilterParameter.CustomFilter["ABCEntityFilter"] as DynamicObjectCollection;
            // Blank group rows without a GroupNumber are excluded before the report grouping SQL
            // is built.
            List<DynamicObject> lstABCGroup = abcGroup.Where(p => p["GroupNumber"] != null).ToList();

            //分组拼接SQL
            InvAmountGroupingFunctionForReport(listSqlObj, lstABCGroup, tableName);

            //动态修改表名称
            UpdateTableName(listSqlObj, lstABCGroup, tableName);

            #endregion 读取分组规则， 并创建动态SQL语句

            //将数据插入两个tabble里，两个table合并后再按资金大小进行排序
            InputTmpTable2(listSqlObj, filterObject, tableName);

            //更新流水号                     
            UpdateTmpTableFseq(listSqlObj, tableName);

            //执行批量事务SQL语句
            DBUtils.ExecuteBatch(ctx, listSqlObj);

            //删除临时表
            string[] strTmpTableName = new string[] { tbNameRatio, tbNameRatio2, tbNameRatio3, tbName2 };
            // The same four temporary tables are dropped after the batch completes.
            DeleteTmpTable(ctx, strTmpTableName);
        }
    }
}

/*
 * Builds ABC classification data for cycle counting from opening balances: each material's average
 * unit price is computed from the opening quantity and amount of the stock organization's
 * accounting period that contains the count date. FillValue and GetABCGroupDataForReport follow
 * the same sequence. They prepare the temporary tables, queue the opening-balance INSERT, filter
 * materials and clear the target table. They then build grouping SQL from the ABC group rows, copy
 * and sequence the results, run the queued list as one batch, and delete the two temporary tables.
 * The two paths differ only in where the filter values are read from and in which grouping builder
 * they call. The period and exchange-rate lookups run immediately, while the balance INSERT is
 * only queued, so it runs inside the later batch.
 */
using Kingdee.BOS;
using Kingdee.BOS.App.Data;
using Kingdee.BOS.Core.CommonFilter;
using Kingdee.BOS.Core.Report;
using Kingdee.BOS.Orm.DataEntity;
using Kingdee.BOS.Util;
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;

namespace IxbeNo.SCM.App.Core.StockCycleCount
{
    /// <summary>
    /// Average-price variant of the ABC group data source; it relies on the base class for the
    /// temporary table names and for the helper steps that share listSqlObj.
    /// </summary>
    public class PeriodAvgBalGroupDataSource : AbsGroupDataSource
    {
        /// <summary>
        /// Statement queue shared by every step of one fill. Steps add SqlObject entries in order,
        /// and DBUtils.ExecuteBatch later runs them in that same order, so the order of calls in
        /// FillValue fixes the order of the SQL.
        /// </summary>
        private List<SqlObject> listSqlObj = new List<SqlObject>();

        /// <summary>
        /// Runs the whole classification for a filter parameter and writes the grouped result into
        /// tableName. The queued steps depend on each other: the INSERT into tbName must follow the
        /// table setup, and the grouping must follow the filtering.
        /// </summary>
        public override bool FillValue(Context ctx, FilterParameter filterObject, string tableName)
        {
            #region 创建临时表

            //分组汇总临时1#表
            CreateTmpTable(ctx, listSqlObj);
            //分组汇总临时2#(表)
            CreateTmpTable2(ctx, listSqlObj);
            //填充临时表
            PeriodAvgBalance(ctx, filterObject);

            #endregion 创建临时表

            #region 过滤掉不满足条件的物料

            //过滤存货
            PeriodAvgFiltering(listSqlObj, filterObject);

            #endregion 过滤掉不满足条件的物料

            #region 读取分组规则， 并创建动态SQL语句 

            //清空ABC分组表数据
            ClearABCTmp(listSqlObj, tableName);

            //得到ABC的分组
            DynamicObjectCollection abcGroup = filterObject.CustomFilter["ABCEntityFilter"] as DynamicObjectCollection;
            // Group rows whose GroupNumber is null are dropped before the SQL is built, so blank
            // entries in the ABC entity grid produce no group.
            List<DynamicObject> lstABCGroup = abcGroup.Where(p => p["GroupNumber"] != null).ToList();

            //分组拼接SQL
            GroupingFunction(listSqlObj, lstABCGroup, tableName);

            #endregion 读取分组规则， 并创建动态SQL语句

            //将数据插入两个tabble里，两个table合并后再按资金大小进行排序
            InputTmpTable2(listSqlObj, filterObject, tableName);

            //更新流水号                     
            UpdateTmpTableFseq(listSqlObj, tableName);

            //执行批量事务SQL语句
            DBUtils.ExecuteBatch(ctx, listSqlObj);

            //删除临时表
            string[] strTmpTableName = new string[] { tbName, tbName2 };
            // Temporary tables are removed only after the batch has run, because every queued
            // statement reads or writes them.
            DeleteTmpTable(ctx, strTmpTableName);

            // The result is always true; failures surface as exceptions from the database calls
            // rather than as a false return.
            return true;
        }

        /// <summary>
        /// 按库存组织在盘点日期所属会计期间的期初余额，计算物料平均单价（数量为0时取0），
        /// 折算为智能盘点币别后，连同必盘、循环盘点标识写入临时表
        /// </summary>
        /// <param name="ctx"></param>
        private void PeriodAvgBalance(Context ctx, Object Object)
        {
            #region 过程参数

            // These defaults remain in place when the argument is neither a FilterParameter nor an
            // IRptParams, or when a key is missing.
            long orgId = 0;//库存组织
            long currencyId = 0;//智能盘点币别
            DateTime beginDate = DateTime.MinValue;//盘点日期
            List<SqlParam> dynObjParameters = new List<SqlParam>() { };
            string strSql = "";

            //获得库存组织及智能盘点币别
            if (Object is FilterParameter)
            {
                // The two type checks are independent, so an argument that matches either shape
                // fills the same three values from the same CustomFilter keys.
                FilterParameter filterParam = Object as FilterParameter;
                orgId = Convert.ToInt64(filterParam.CustomFilter["FOrgId_Id"]);
                currencyId = Convert.ToInt64(filterParam.CustomFilter["CurrencyId_Id"]);
                if (filterParam.CustomFilter["BeginDate"] != null
                    && !string.IsNullOrEmpty(filterParam.CustomFilter["BeginDate"].ToString()))
                {
                    // If parsing fails, TryParse sets beginDate to DateTime.MinValue, which makes
                    // GetStkOrgAcctPeriod return null.
                    DateTime.TryParse(filterParam.CustomFilter["BeginDate"].ToString(), out beginDate);
                }
            }
            if (Object is IRptParams)
            {
                IRptParams filterParam = Object as IRptParams;
                orgId = Convert.ToInt64(filterParam.FilterParameter.CustomFilter["FOrgId_Id"]);
                currencyId = Convert.ToInt64(filterParam.FilterParameter.CustomFilter["CurrencyId_Id"]);
                if (filterParam.FilterParameter.CustomFilter["BeginDate"] != null
                    && !string.IsNullOrEmpty(filterParam.FilterParameter.CustomFilter["BeginDate"].ToString()))
                {
                    DateTime.TryParse(filterParam.FilterParameter.CustomFilter["BeginDate"].ToString(), out beginDate);
                }
            }

            //库存组织账套期相关信息，账套方案id，账套系统id，会计年，会计期，账套本位币id
            DynamicObject stkOrgAcctPeriod = GetStkOrgAcctPeriod(ctx, orgId, beginDate);
            // When no accounting period is found, these stay zero, and the INSERT below then
            // filters on zero system, policy, year and period values.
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
            // Conversion happens only when both currencies are known and differ. Otherwise the
            // rate stays 1, so prices remain in the accounting currency.
            if (acctCurrId > 0 && currencyId > 0 && acctCurrId != currencyId)
            {
                strSql = @"SELECT FEXCHANGERATE FROM V_CRE_NEWRATE t0 JOIN V_ORG_ORGRATETYPE t1 ON t0.FRATETYPEID = t1.FRATETYPEID 
WHERE FORGID = @OrgId AND FCYFORID = @BaseCurryId AND FCYTOID = @CurryId";
                dynObjParameters = new List<SqlParam>();
                dynObjParameters.Add(new SqlParam("@OrgId", KDDbType.Int64, orgId));
                dynObjParameters.Add(new SqlParam("@BaseCurryId", KDDbType.Int64, acctCurrId));
                dynObjParameters.Add(new SqlParam("@CurryId", KDDbType.Int64, currencyId));
                // 1M is passed as the default result, so a missing rate row leaves prices
                // unconverted.
                dRate = DBUtils.ExecuteScalar(ctx, strSql, 1M, dynObjParameters.ToArray());//沿用汇率表的规则
            }
            #endregion 过程参数

            #region 期初余额记录保存到2#表

            // Average unit price per material is total opening amount divided by total opening
            // quantity, times the rate. For example, quantity 10 and amount 250 at rate 0.5 give
            // 250 / 10 × 0.5 = 12.5. A summed quantity of 0 yields 0 instead of a division error.
            // The rate is written into the SQL text, while the other values are passed as
            // parameters.
            strSql = $@"INSERT INTO {tbName} (FPRICE,FMATERIALID,FNUMBER,FMUSTSELECT,FISCYCLECOUNT)
SELECT (CASE WHEN SUM(ISNULL(THSI.FQTY,0)) = 0 THEN 0 ELSE (SUM(ISNULL(THSI.FAMOUNT,0)) / SUM(THSI.FQTY)) END) * {dRate}  AS FPRICE
, THSISD.FMATERIALID AS FMATERIALID,TM.FNUMBER AS FNUMBER, TMS.FISMUSTCOUNTING AS FMUSTSELECT,TMS.FISCYCLECOUNTING AS FISCYCLECOUNT
  FROM T_HS_INIVSTOCKDIMENSION THSISD 
 INNER JOIN T_HS_INIVBALANCE THSI ON THSISD.FENTRYID = THSI.FDIMEENTRYID AND THSI.FENDINITKEY= @BegKey 
 INNER JOIN T_HS_OUTACCTG THSO ON THSI.FID=THSO.FID 
 INNER JOIN T_HS_CALDIMENSIONS TCH ON TCH.FDIMENSIONID=THSO.FDIMENSIONID 
 INNER JOIN T_BD_MATERIAL TM ON TM.FMATERIALID = THSISD.FMATERIALID  
 INNER JOIN T_BD_MATERIALSTOCK TMS ON TM.FMATERIALID = TMS.FMATERIALID
 WHERE TCH.FACCTSYSTEMID= @AcctSysId 
   AND TCH.FACCTPOLICYID = @AcctPolyId AND THSO.FYEAR= @Year AND THSO.FPERIOD= @Period 
   AND THSISD.FSTOCKORGID = @StockOrgId2 
 ";
            dynObjParameters = new List<SqlParam>();
            // Only balance rows whose end/init key equals the string "0" join in.
            dynObjParameters.Add(new SqlParam("@BegKey", KDDbType.String, "0"));
            dynObjParameters.Add(new SqlParam("@AcctSysId", KDDbType.Int64, acctSysId));
            dynObjParameters.Add(new SqlParam("@AcctPolyId", KDDbType.Int64, acctPolyId));
            dynObjParameters.Add(new SqlParam("@Year", KDDbType.Int32, year));
            dynObjParameters.Add(new SqlParam("@Period", KDDbType.Int32, period));
            dynObjParameters.Add(new SqlParam("@StockOrgId2", KDDbType.Int64, orgId));
            
            // The material range is read separately from the parameters above, again from either
            // argument shape. Each bound is optional.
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
            // Both bounds are inclusive string comparisons on the material number. A missing bound
            // leaves that side of the range open.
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
            // GROUP BY is appended last so that the optional range conditions stay inside the
            // WHERE clause. It yields one row per material and flag combination.
            strSql = strSql + " GROUP BY THSISD.FMATERIALID,TM.FNUMBER,TMS.FISMUSTCOUNTING,TMS.FISCYCLECOUNTING";
            // The INSERT is only queued here. It runs later in DBUtils.ExecuteBatch, after
            // whatever the earlier steps queued.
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
            // No lookup is made without an organization and a usable date; callers then keep their
            // zero defaults.
            if (stockOrgId == 0 || beginDate == DateTime.MinValue || beginDate == DateTime.MaxValue)
            {
                return null;
            }
            // Finds the period of the default, non-forbidden accounting system whose detail
            // includes this stock organization. It goes through that entry's default policy and
            // the policy's calendar, picking the period whose start and end dates enclose
            // beginDate. The organization id and date are written into the SQL text.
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

            // If several periods match, only the first row returned is used; no match gives null.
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
            CreateTmpTable(ctx, listSqlObj);
            //分组汇总临时2#(表)
            CreateTmpTable2(ctx, listSqlObj);
            //填充临时表
            PeriodAvgBalance(ctx, filterObject);

            #endregion 创建临时表

            #region 过滤存货

            //过滤存货
            PeriodAvgFiltering(listSqlObj, filterObject);

            #endregion 过滤存货

            #region 读取分组规则， 并创建动态SQL语句

            //清空ABC分组表数据
            ClearABCTmp(listSqlObj, tableName);

            //得到ABC的分组
            DynamicObjectCollection abcGroup = filterObject.FilterParameter.CustomFilter["ABCEntityFilter"] as DynamicObjectCollection;
            // Same as in FillValue, rows without a GroupNumber are excluded before the report
            // grouping SQL is built.
            List<DynamicObject> lstABCGroup = abcGroup.Where(p => p["GroupNumber"] != null).ToList();

            //分组拼接SQL
            GroupingFunctionForReport(listSqlObj, lstABCGroup, tableName);

            #endregion 读取分组规则， 并创建动态SQL语句

            //将数据插入两个tabble里，两个table合并后再按资金大小进行排序
            InputTmpTable2(listSqlObj, filterObject, tableName);

            //更新流水号                     
            UpdateTmpTableFseq(listSqlObj, tableName);

            //执行批量事务SQL语句
            DBUtils.ExecuteBatch(ctx, listSqlObj);

            //删除临时表
            string[] strTmpTableName = new string[] { tbName, tbName2 };
            // The same two temporary tables are dropped after the batch; this method returns
            // nothing.
            DeleteTmpTable(ctx, strTmpTableName);
        }
    }
}

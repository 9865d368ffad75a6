/*
 * Trims independent demand rows in the MRP compute data table by time fence. When the first schema
 * sub-entity enables the time fence, BeforeExecuteDataPolicy queries per-material sums of forecast
 * and sales order base quantities into IndDemandData. OnExecuteDataPolicy reads that shared
 * collection, so it relies on the before step having filled it. It sorts each material into one of
 * two lists by comparing its two sums, then builds one DELETE per non-empty list. Those deletes
 * remove forecast-linked or sales-order-linked rows dated after the material's FDTFDATE and on or
 * before its FPTFDATE.
 */
using Kingdee.BOS.Orm.DataEntity;
using Kingdee.BOS.Orm;
using Kingdee.BOS.Util;
using IxbeNo.MFG.Common.BusinessEntity.PLN.MrpModel;
using System;
using System.Collections.Generic;
using System.Linq;
using Kingdee.BOS;
using IxbeNo.MFG.App;
using IxbeNo.Core.MFG;

namespace IxbeNo.MFG.PLN.App.MrpModel.PolicyImpl.DemandInd
{
    /// <summary>
    /// 根据时界策略处理需求时区
    /// </summary>
    [MrpProgressItemAttribute("P0030", "20")]
    public class ProcIndDataByFencePolicy : AbstractMrpDataPolicy
    {
        /// <summary>
        /// 需求时区策略数据
        /// </summary>
        public DynamicObjectCollection IndDemandData { get; set; }

        /// <summary>
        /// 重载AbstractMrpDataPolicy的BeforeExecuteDataPolicy方法,做是否启用时区检查
        /// </summary>
        /// <returns></returns>
        protected override bool BeforeExecuteDataPolicy()
        {
            // Only the first sub-entity's CsdTimeFence flag is read; any other entries in
            // DSSubEntityList are not consulted.
            var isFence = this.MrpGlobalDataContext.SchemaDataView.DSSubEntityList.FirstOrDefault().CsdTimeFence;
            if (!isFence)
            {
                // With the fence off no query runs and IndDemandData keeps whatever value it
                // already had.
                return true;
            }
            // Per related material of this compute, sums forecast entry FBASEQTY where FSTARTDATE
            // is on or before the material's FPTFDATE, and sales order FBASEUNITQTY where
            // FDELIVERYDATE is after its FDTFDATE. The form-id condition inside each LEFT JOIN
            // stops a forecast row from matching a sales entry and the reverse. ISNULL turns a
            // material with no match into 0. Placeholders 3 and 4 are table names taken from the
            // global context.
            string sql = string.Format(@"SELECT T0.FRelationMaterialId AS FMATERIALID,ISNULL(SUM(FORE.FBASEQTY),0) AS FFOREBASEDEMANDQTY,ISNULL(SUM(SALE.FBASEUNITQTY),0) AS FSALEBASEDEMANDQTY 
                                            FROM {4} T0 INNER JOIN {3} TM ON T0.FRELATIONMATERIALID = TM.FMATERIALID AND T0.FCOMPUTEID = TM.FCOMPUTEID
                                            LEFT JOIN  T_PLN_FORECASTENTRY  FORE 
                                            ON T0.FRELATIONFORMID = '{0}' AND T0.FRELATIONENTRYID = FORE.FENTRYID AND FORE.FSTARTDATE<=TM.FPTFDATE
                                            LEFT JOIN (SELECT T4.FENTRYID,T4.FBASEUNITQTY,T5.FDELIVERYDATE FROM T_SAL_ORDERENTRY T4 INNER JOIN T_SAL_ORDERENTRY_D T5 ON T4.FENTRYID = T5.FENTRYID) SALE
                                            ON T0.FRELATIONFORMID = '{1}' AND T0.FRELATIONENTRYID = SALE.FENTRYID AND SALE.FDELIVERYDATE>TM.FDTFDATE
                                            WHERE T0.FRELATIONFORMID IN ('{0}','{1}') AND T0.FCOMPUTEID = '{2}' GROUP BY T0.FRelationMaterialId",
                                            "PLN_FORECAST",
                                            "SAL_SaleOrder",
                                            this.MrpGlobalDataContext.ComputeId,
                                            this.MrpGlobalDataContext.T_MRP_MATERIALDATA,
                                            this.MrpGlobalDataContext.T_MRP_COMPUTEDATA);
            this.IndDemandData = AppServiceContext.DBService.ExecuteDynamicObject(this.Context, sql);
            // Returns true when the query yields no rows and false when there is demand to
            // process.
            return ListUtils.IsEmpty(IndDemandData);
        }

        /// <summary>
        /// 执行数据策略
        /// </summary>
        protected override void OnExecuteDataPolicy()
        {
            // Material ids whose sales-order-linked rows inside the fence window will be deleted.
            List<long> forecastlist = new List<long>();
            // Material ids whose forecast-linked rows inside the fence window will be deleted.
            List<long> salelist = new List<long>();
            decimal forecastQty_base, saleQty_base;
            long materialId;
            foreach (DynamicObject item in this.IndDemandData)
            {
                forecastQty_base = 0;
                saleQty_base = 0;
                materialId = Convert.ToInt64(item["FMATERIALID"]);
                // forecastQty_base is filled from the FSALEBASEDEMANDQTY column and saleQty_base
                // from FFOREBASEDEMANDQTY; the comparison below uses these values as read.
                forecastQty_base = Convert.ToDecimal(item["FSALEBASEDEMANDQTY"]);
                saleQty_base = Convert.ToDecimal(item["FFOREBASEDEMANDQTY"]);
                // Example: 50 and 30 puts the material in salelist. 20 and 20 also goes to
                // salelist because of >=. 0 and 15 goes to forecastlist. 0 and 0 goes to neither
                // list, so that material's rows stay untouched.
                if (forecastQty_base >= saleQty_base && forecastQty_base > 0)
                {
                    salelist.Add(materialId);
                }
                else if (saleQty_base > 0)
                {
                    forecastlist.Add(materialId);
                }
            }
            List<string> sqlList = new List<string>();

            // The guard keeps an empty IN() list out of the SQL text, which would otherwise not
            // parse.
            if (!ListUtils.IsEmpty(forecastlist))
            { 
                #region 删除相关物料在需求时界与计划时界之间的销售订单需求
                // Deletes rows of this compute id for the listed materials that are linked to
                // sales order entries, matched by header id, entry id and object type. Only rows
                // whose delivery plan date lies after FDTFDATE and on or before FPTFDATE are
                // removed.
                string sql = string.Format(@"DELETE FROM {4} WHERE EXISTS
                                        ( SELECT 1 FROM {3} TM, 
                                          (SELECT T4.FID,T4.FENTRYID,T3.FOBJECTTYPEID,T4.FBASEUNITQTY,T5.FDELIVERYDATE FROM T_SAL_ORDER T3 INNER JOIN T_SAL_ORDERENTRY T4 ON T3.FID = T4.FID INNER JOIN T_SAL_ORDERENTRYDELIPLAN T5 ON T4.FENTRYID = T5.FENTRYID) SALE 
                                            WHERE {4}.FRELATIONINTERID = SALE.FID AND {4}.FRELATIONENTRYID = SALE.FENTRYID AND {4}.FRELATIONFORMID = SALE.FOBJECTTYPEID
                                            AND {4}.FCOMPUTEID = TM.FCOMPUTEID AND {4}.FRELATIONMATERIALID = TM.FMATERIALID
                                            AND SALE.FDELIVERYDATE > TM.FDTFDATE AND SALE.FDELIVERYDATE <= TM.FPTFDATE  
                                            AND {4}.FCOMPUTEID = '{0}' AND {4}.FRELATIONMATERIALID IN({1}) AND {4}.FRELATIONFORMID = '{2}')",
                                            this.MrpGlobalDataContext.ComputeId,
                                            string.Join(",", forecastlist),
                                            "SAL_SaleOrder",
                                            this.MrpGlobalDataContext.T_MRP_MATERIALDATA,
                                            this.MrpGlobalDataContext.T_MRP_COMPUTEDATA);
                sqlList.Add(sql);
                #endregion
            }

            if(!ListUtils.IsEmpty(salelist))
            {
                #region 删除相关物料在需求时界与计划时界之间的预测需求
                // Counterpart of the sales delete for forecast rows: matched by forecast id, entry
                // id and form id, and limited to FSTARTDATE after FDTFDATE and on or before
                // FPTFDATE.
                string sql = string.Format(@"DELETE FROM {4} WHERE EXISTS 
                                        (SELECT 1 FROM {3} TM,
                                         (SELECT T1.FID,T2.FENTRYID,T1.FFORMID,T2.FBASEQTY,T2.FSTARTDATE FROM T_PLN_FORECAST T1 INNER JOIN T_PLN_FORECASTENTRY T2 ON T1.FID = T2.FID) FORE 
                                         WHERE {4}.FCOMPUTEID = TM.FCOMPUTEID AND {4}.FRELATIONMATERIALID = TM.FMATERIALID  
                                         AND {4}.FRELATIONINTERID = FORE.FID AND {4}.FRELATIONENTRYID = FORE.FENTRYID AND {4}.FRELATIONFORMID = FORE.FFORMID    
                                         AND FORE.FSTARTDATE > TM.FDTFDATE AND FORE.FSTARTDATE <= TM.FPTFDATE
                                            AND {4}.FCOMPUTEID = '{0}' AND {4}.FRELATIONMATERIALID IN({1}) AND {4}.FRELATIONFORMID = '{2}'
                                        );",
                                        this.MrpGlobalDataContext.ComputeId,
                                        string.Join(",", salelist),
                                        "PLN_FORECAST",
                                        this.MrpGlobalDataContext.T_MRP_MATERIALDATA,
                                        this.MrpGlobalDataContext.T_MRP_COMPUTEDATA);
                sqlList.Add(sql);
                #endregion
            }

            // The list is empty when every material had zero in both sums, so no database call is
            // made.
            if (ListUtils.IsEmpty(sqlList))
            {
                return;
            }
            // Both deletes, when present, are sent to the database in a single ExecuteBatch call.
            AppServiceContext.DbUtils.ExecuteBatch(this.Context, sqlList, 10);
        }
    }
}

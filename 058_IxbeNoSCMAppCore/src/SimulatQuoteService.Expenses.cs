/*
 * Works out the standard labor, manufacturing and per-piece expenses for a simulated quote. It
 * works on two temporary tables whose names are passed in: a result table and a product table.
 * GetNewExpenseInfo first fills result rows from the newest standard expense record per supply org
 * and material. It then fills rows that still have zero labor time from material-group rules,
 * searching up the group's parent path, computes amounts, converts the rates, and finally calls
 * GetProductExpenseInfo, which repeats the same lookups for the product table. Every currency
 * figure is multiplied by a rate to the quote currency, taken as 1 when no rate row joins.
 * GetCustomExpenseInfo separately spreads per-unit custom fees over each product row's quantity.
 */
using System;
using System.Linq;
using Kingdee.BOS;
using Kingdee.BOS.App.Data;
using Kingdee.BOS.Orm.DataEntity;
using Kingdee.BOS.Orm.Metadata.DataEntity;
using Kingdee.BOS.Util;
using Kingdee.BOS.Orm;
using Kingdee.BOS.Core.SqlBuilder;
using Kingdee.BOS.ServiceHelper;
using Kingdee.BOS.JSON;


using IxbeNo.SCM.Core;

using Kingdee.BOS.Core.Metadata.FieldElement;
using Kingdee.BOS.Orm.DataEntity;
using Kingdee.BOS.Core.SystemParameter;
using Kingdee.BOS.Orm.Metadata.DataEntity;
using IxbeNo.SCM.Core.SAL;
using IxbeNo.SCM.Contracts;

namespace IxbeNo.SCM.App.Core
{
    public partial class SimulatQuoteService : ISimulateQuoteService
    {
        /// <summary>
        /// 更新标准制造费用
        /// </summary>
        /// <param name="tmpSimulateResultTableName"></param>
        private void GetNewExpenseInfo(Context ctx, string tmpSimulateProductTableName, string tmpSimulateResultTableName, long quoteCurrencyId,
            long quoteOrgId)
        {
            //取数精度
            int resultScalar = 10;
            // ROW_NUMBER partitioned by supply org and material master, ordered by creation date
            // descending, with FROW = 1 keeps only the newest record in status 'A' for the quote
            // org. If two records exist for the same org and material, only the later one is used.
            // The rate joins local currency to quote currency, and ISNULL turns a missing rate
            // into 1. Only result rows with FISSKIP = '0' are matched, and unmatched rows keep
            // their current values.
            string sql = string.Format(@"MERGE INTO {0} LT USING (
SELECT * FROM(
    SELECT T1.FSUPPLYORGID,T1.FPRODUCTID,TM.FMASTERID AS FMATERIALMASTERID,T1.FCHOUR,T1.FCPAYRATE,T1.FCHANGERATE,T1.FCPERPRICE,T1.FLOCALCURRID,T1.FAUDITORG,
        T1.FCREATEDATE,ISNULL(TR.FEXCHANGERATE,1) AS FEXCHANGERATE,  ROW_NUMBER() OVER(PARTITION BY T1.FSUPPLYORGID,TM.FMASTERID ORDER BY T1.FCREATEDATE DESC) AS FROW
    FROM T_SAL_STDEXCPROP T1
    JOIN T_BD_MATERIAL TM ON T1.FPRODUCTID = TM.FMATERIALID
    LEFT JOIN V_CRE_NEWRATE TR ON FRATETYPEID = 1 AND FCYFORID=T1.FLOCALCURRID AND FCYTOID={1}
    WHERE T1.FOFFERORGID = {2} AND T1.FBILLSTATUS = 'A' 
    ) T WHERE FROW = 1  
) TT ON (LT.FMATERIALMASTERID = TT.FMATERIALMASTERID AND LT.FSUPPLYORGID = TT.FSUPPLYORGID AND LT.FISSKIP='0' ) 
WHEN MATCHED THEN UPDATE SET LT.FSTDLABORTIME = TT.FCHOUR,LT.FSTDWAGE=TT.FCPAYRATE,LT.FVFO=TT.FCHANGERATE,
        LT.FPCSPRICE=TT.FCPERPRICE,LT.FEXPCURRENCYID = TT.FLOCALCURRID ,LT.FEXPEXCHANGERATE = TT.FEXCHANGERATE  ", tmpSimulateResultTableName, quoteCurrencyId, quoteOrgId);
            SQPUtil.ExecuteMergeSQL(ctx, sql);
            // Copies the labor time into FREFPRICEOLD before the fallback below can overwrite
            // FSTDLABORTIME, so this column keeps the figure from the standard record.
            sql = string.Format("UPDATE {0} SET FREFPRICEOLD= FSTDLABORTIME", tmpSimulateResultTableName);
            DBUtils.Execute(ctx, sql);
            //耗时为0的从物料标准、上级物料组标准取
            sql = string.Format(@"SELECT  T1.FGID,T1.FENTRYID, TMP.FPERUNITSTANDHOUR,TMP.FSTANDHOURUNITID,T1.FSUPPLYORGID,
         TM.FMATERIALGROUP,TMG.FFULLPARENTID
FROM {0} T1
JOIN T_BD_MATERIAL TM ON T1.FMATERIALMASTERID=TM.FMASTERID AND T1.FSUPPLYORGID = TM.FUSEORGID
JOIN T_BD_MATERIALPRODUCE TMP ON TM.FMATERIALID = TMP.FMATERIALID
JOIN T_BD_MATERIALGROUP TMG ON TM.FMATERIALGROUP = TMG.FID
WHERE ISNULL(T1.FSTDLABORTIME,0) = 0
", tmpSimulateResultTableName);
            // Selects result rows whose labor time is null or 0, joined to the material with the
            // same master in the row's own supply org. It also pulls that material's per-unit
            // standard hour and unit, and its group's full parent path. The joins are inner joins,
            // so a row lacking production data or a group is not returned and keeps zero labor
            // time.
            DynamicObjectCollection result = DBUtils.ExecuteDynamicObject(ctx, sql);
            // Each row costs one rule query, plus up to one more query per path segment when its
            // own group has no rule.
            foreach (DynamicObject item in result)
            {
                string entryKey = Convert.ToString(item["FENTRYID"]);
                long FSUPPLYORGID = Convert.ToInt64(item["FSUPPLYORGID"]);
                long FMATERIALGROUPID = Convert.ToInt64(item["FMATERIALGROUP"]);
                decimal FPERUNITSTANDHOUR = Convert.ToDecimal(item["FPERUNITSTANDHOUR"]);
                string FSTANDHOURUNITID = Convert.ToString(item["FSTANDHOURUNITID"]);
                decimal newLaborTime = FPERUNITSTANDHOUR;//单位耗时(小时)
                // The per-unit hour is divided by 60 or 3600 when the unit id is "60" or "3600";
                // any other unit id leaves it unchanged. For example, 90 with unit "60" gives 1.5.
                if (FSTANDHOURUNITID == "60")
                {
                    newLaborTime = FPERUNITSTANDHOUR / 60;
                }
                else if (FSTANDHOURUNITID == "3600")
                {
                    newLaborTime = FPERUNITSTANDHOUR / 3600;
                }
                // ORDER BY FSUPPLYORGID DESC with FirstOrDefault prefers a rule for the row's own
                // supply org over the generic rule with supply org 0, as long as that id is
                // greater than 0. Only rules for the quote org in status 'A' are considered.
                sql = string.Format(@"SELECT T1.FSUPPLYORGID,T1.FMATERIALGROUPID,T1.FOFFERORGID,T1.FCHANGERATE,T1.FCPAYRATE,T1.FLOCALCURRID,ISNULL(TR.FEXCHANGERATE,1) AS FEXCHANGERATE 
FROM T_SAL_STDMGROUPEXRATE T1
LEFT JOIN V_CRE_NEWRATE TR ON FRATETYPEID = 1 AND FCYFORID=T1.FLOCALCURRID AND FCYTOID={0}
WHERE  T1.FOFFERORGID = {1} AND (T1.FSUPPLYORGID={2} OR T1.FSUPPLYORGID=0) AND T1.FMATERIALGROUPID={3}  AND T1.FFORBIDSTATUS = 'A' 
ORDER BY T1.FSUPPLYORGID DESC", quoteCurrencyId, quoteOrgId, FSUPPLYORGID, FMATERIALGROUPID);
                DynamicObject matRuleRow = DBUtils.ExecuteDynamicObject(ctx, sql).FirstOrDefault();
                // The material's own group has no rule, so the groups named in its parent path are
                // tried instead.
                if (ObjectUtils.IsNullOrEmpty(matRuleRow))
                {
                    //物料没有配置标准，往上递归获取物料组配置
                    string FFULLPARENTID = Convert.ToString(item["FFULLPARENTID"]);
                    if (!ObjectUtils.IsNullOrEmptyOrWhiteSpace(FFULLPARENTID))
                    {
                        // Segments are tried from last to first, and the loop stops at the first
                        // one that has a rule. With the path "3.17.42" the order is 42, then 17,
                        // then 3. Segments that StringUtils.IsInt rejects are skipped.
                        string[] arrtmp = FFULLPARENTID.Split('.');
                        int Count = arrtmp.Count();
                        for (int i = Count - 1; i >= 0; i--)
                        {
                            string parentid = Convert.ToString(arrtmp[i]);
                            if (StringUtils.IsInt(parentid))
                            {
                                long fparentid = Convert.ToInt64(parentid);
                                sql = string.Format(@"SELECT T1.FSUPPLYORGID,T1.FMATERIALGROUPID,T1.FOFFERORGID,T1.FCHANGERATE,T1.FCPAYRATE,T1.FLOCALCURRID,ISNULL(TR.FEXCHANGERATE,1) AS FEXCHANGERATE 
FROM T_SAL_STDMGROUPEXRATE T1
LEFT JOIN V_CRE_NEWRATE TR ON FRATETYPEID = 1 AND FCYFORID=T1.FLOCALCURRID AND FCYTOID={0}
WHERE  T1.FOFFERORGID = {1} AND (T1.FSUPPLYORGID={2} OR T1.FSUPPLYORGID=0)AND T1.FMATERIALGROUPID={3}  AND T1.FFORBIDSTATUS = 'A' 
ORDER BY T1.FSUPPLYORGID DESC", quoteCurrencyId, quoteOrgId, FSUPPLYORGID, fparentid);
                                
                                DynamicObject parentMatRule = DBUtils.ExecuteDynamicObject(ctx, sql).FirstOrDefault();
                                if (!ObjectUtils.IsNullOrEmpty(parentMatRule))
                                {
                                    //找到物料组规则
                                    decimal FChanceRate = Convert.ToDecimal(parentMatRule["FCHANGERATE"]);
                                    decimal FCPayRate = Convert.ToDecimal(parentMatRule["FCPAYRATE"]);
                                    long FLOCALCURRID = Convert.ToInt64(parentMatRule["FLOCALCURRID"]);
                                    decimal newExchangeRate = Convert.ToDecimal(parentMatRule["FEXCHANGERATE"]);
                                    //更新标准制造费用
                                    sql = string.Format(@"UPDATE {0} SET FSTDLABORTIME = {1},FSTDWAGE={2},FVFO={3},
        FEXPCURRENCYID = {4} ,FEXPEXCHANGERATE ={5} WHERE FENTRYID = '{6}' ", tmpSimulateResultTableName, newLaborTime, FCPayRate, FChanceRate
                   , FLOCALCURRID, newExchangeRate,entryKey);
                                    // Labor time comes from the material's own production data,
                                    // while wage, rate, currency and exchange rate come from the
                                    // group rule. FPCSPRICE is not set here, so FPCSAMOUNT stays
                                    // as the merge left it.
                                    DBUtils.Execute(ctx, sql);
                                    // Without this break a higher group would overwrite the nearer
                                    // match. If no segment has a rule, the row keeps zero labor
                                    // time.
                                    break;//找到后跳出
                                }
                            }
                        }
                    }
                }
                else
                {
                    //物料找到规则，更新标准制造费用
                    decimal FChanceRate = Convert.ToDecimal(matRuleRow["FCHANGERATE"]);
                    decimal FCPayRate = Convert.ToDecimal(matRuleRow["FCPAYRATE"]);
                    long FLOCALCURRID = Convert.ToInt64(matRuleRow["FLOCALCURRID"]);
                    decimal newExchangeRate = Convert.ToDecimal(matRuleRow["FEXCHANGERATE"]);
                    //更新标准制造费用
                    sql = string.Format(@"UPDATE {0} SET FSTDLABORTIME = {1},FSTDWAGE={2},FVFO={3},
        FEXPCURRENCYID = {4} ,FEXPEXCHANGERATE ={5} WHERE FENTRYID = '{6}' ", tmpSimulateResultTableName, newLaborTime, FCPayRate, FChanceRate
                   , FLOCALCURRID, newExchangeRate,entryKey);
                    // Same update as the parent-group branch, using the rule for the material's
                    // own group; rows are keyed by FENTRYID.
                    DBUtils.Execute(ctx, sql);
                }
            }
            //标准工费=耗时*单价
            sql = string.Format(@"UPDATE {0} SET FLABOREXPENSE=ROUND(FPRICEUNITQTY*FSTDLABORTIME*FSTDWAGE*ISNULL(FEXPEXCHANGERATE,1),{1}),
                    FMANUFACTUREEXPENSE=ROUND(FPRICEUNITQTY*FSTDLABORTIME*FVFO*ISNULL(FEXPEXCHANGERATE,1),{1}),
                    FPCSAMOUNT=ROUND(FPRICEUNITQTY*FPCSPRICE*ISNULL(FEXPEXCHANGERATE,1),{1}) ", tmpSimulateResultTableName, resultScalar);
            // Amount = quantity × time × rate × exchange rate, rounded to 10 places. For example,
            // quantity 2, time 1.5, wage 20 and exchange rate 1 give a labor expense of 60. This
            // must run before the conversion below, so the exchange rate enters each amount only
            // once.
            DBUtils.Execute(ctx, sql);
            sql =string.Format("UPDATE {0} SET FSTDLABORTIME=0,FSTDWAGE = 0,FVFO=0,FPCSPRICE=0,FLABOREXPENSE=0,FMANUFACTUREEXPENSE=0,FPCSAMOUNT=0 WHERE FERPCLSID = '3' AND ISNULL(FMATBOMID,0)=0 ", tmpSimulateResultTableName);
            // Runs after the amounts are computed, so it overrides them: rows with FERPCLSID '3'
            // and no BOM id end with every expense field at 0.
            DBUtils.Execute(ctx, sql);
            sql = string.Format("UPDATE {0} SET FSTDWAGE = FSTDWAGE*ISNULL(FEXPEXCHANGERATE,1),FVFO=FVFO*ISNULL(FEXPEXCHANGERATE,1),FPCSPRICE=FPCSPRICE*ISNULL(FEXPEXCHANGERATE,1) ", tmpSimulateResultTableName);
            // Converts wage, rate and per-piece price to the quote currency in place. The
            // statement is not repeatable, because a second run would multiply by the exchange
            // rate again.
            DBUtils.Execute(ctx, sql);
            // The product table is filled last, with the same rounding precision.
            GetProductExpenseInfo(ctx, tmpSimulateProductTableName, quoteCurrencyId, quoteOrgId,resultScalar);
        }

        /// <summary>
        /// 更新产品成本组成
        /// </summary>
        /// <param name="ctx"></param>
        /// <param name="tmpSimulateProductTableName"></param>
        private void GetProductExpenseInfo(Context ctx, string tmpSimulateProductTableName, long quoteCurrencyId, long quoteOrgId,int amountScalar)
        {
             //更新表头标准工费
            string sql = string.Format(@"MERGE INTO {0} LT USING (
SELECT * FROM(
    SELECT T1.FSUPPLYORGID,T1.FPRODUCTID,TM.FMASTERID AS FMATERIALMASTERID,T1.FCHOUR,T1.FCPAYRATE,T1.FCHANGERATE,T1.FCPERPRICE,T1.FLOCALCURRID,T1.FAUDITORG,
        T1.FCREATEDATE,ISNULL(TR.FEXCHANGERATE,1) AS FEXCHANGERATE,  ROW_NUMBER() OVER(PARTITION BY T1.FSUPPLYORGID,TM.FMASTERID ORDER BY T1.FCREATEDATE DESC) AS FROW
    FROM T_SAL_STDEXCPROP T1
    JOIN T_BD_MATERIAL TM ON T1.FPRODUCTID = TM.FMATERIALID
    LEFT JOIN V_CRE_NEWRATE TR ON FRATETYPEID = 1 AND FCYFORID=T1.FLOCALCURRID AND FCYTOID={1}
    WHERE T1.FOFFERORGID = {2} AND T1.FBILLSTATUS = 'A' 
    ) T WHERE FROW = 1  
) TT ON (LT.FPRODUCTMASTERID = TT.FMATERIALMASTERID AND LT.FSUPPLYORGID = TT.FSUPPLYORGID ) 
WHEN MATCHED THEN UPDATE SET LT.FLABOREXPENSE=ROUND(LT.FPRICEUNITQTY*TT.FCHOUR*TT.FCPAYRATE*ISNULL(TT.FEXCHANGERATE,1),{3}),
                    LT.FMANUFACTUREEXPENSE=ROUND(LT.FPRICEUNITQTY*TT.FCHOUR*TT.FCHANGERATE*ISNULL(TT.FEXCHANGERATE,1),{3}),
                    LT.FPRICEAMOUNT=ROUND(LT.FPRICEUNITQTY*TT.FCPERPRICE*ISNULL(TT.FEXCHANGERATE,1),{3}) ", tmpSimulateProductTableName, quoteCurrencyId,quoteOrgId,amountScalar);
            // Matches on product master and supply org, without the FISSKIP condition used for
            // result rows. Amounts are computed directly from the record's hours, rates and price
            // rather than from stored rates.
            SQPUtil.ExecuteMergeSQL(ctx, sql);
            //不计成本，取表头的标准工费
            sql = string.Format("UPDATE {0} SET FNOCOSTEXPENSE= FLABOREXPENSE", tmpSimulateProductTableName);
            DBUtils.Execute(ctx, sql);
            // Leaves FNOCOSTEXPENSE at 0 on every product row. GetCustomExpenseInfo writes this
            // column from type B custom fees.
            sql = string.Format("UPDATE {0} SET FNOCOSTEXPENSE= 0", tmpSimulateProductTableName);
            DBUtils.Execute(ctx, sql);
            //耗时为0的从物料标准、上级物料组标准取
            sql = string.Format(@"SELECT  T1.FGID, TMP.FPERUNITSTANDHOUR,TMP.FSTANDHOURUNITID,T1.FSUPPLYORGID,
         TM.FMATERIALGROUP,TMG.FFULLPARENTID
FROM {0} T1
JOIN T_BD_MATERIAL TM ON T1.FPRODUCTMASTERID=TM.FMASTERID AND T1.FSUPPLYORGID = TM.FUSEORGID
JOIN T_BD_MATERIALPRODUCE TMP ON TM.FMATERIALID = TMP.FMATERIALID
JOIN T_BD_MATERIALGROUP TMG ON TM.FMATERIALGROUP = TMG.FID
WHERE ISNULL(T1.FLABOREXPENSE,0) = 0
", tmpSimulateProductTableName);
            // There is no labor-time column here, so rows are chosen by a null or zero labor
            // expense. They are keyed by FGID, and the same inner-join rule as above drops rows
            // without production data or a group.
            DynamicObjectCollection result = DBUtils.ExecuteDynamicObject(ctx, sql);

            foreach (DynamicObject item in result)
            {
                string entryKey = Convert.ToString(item["FGID"]);
                long FSUPPLYORGID = Convert.ToInt64(item["FSUPPLYORGID"]);
                long FMATERIALGROUPID = Convert.ToInt64(item["FMATERIALGROUP"]);
                decimal FPERUNITSTANDHOUR = Convert.ToDecimal(item["FPERUNITSTANDHOUR"]);
                string FSTANDHOURUNITID = Convert.ToString(item["FSTANDHOURUNITID"]);
                decimal newLaborTime = FPERUNITSTANDHOUR;//单位耗时(小时)
                // Same unit conversion as for result rows; for example, 7200 with unit "3600"
                // gives 2.
                if (FSTANDHOURUNITID == "60")
                {
                    newLaborTime = FPERUNITSTANDHOUR / 60;
                }
                else if (FSTANDHOURUNITID == "3600")
                {
                    newLaborTime = FPERUNITSTANDHOUR / 3600;
                }
                // Same rule lookup as for result rows: the rule for the row's own supply org wins
                // over the supply-org-0 rule.
                sql = string.Format(@"SELECT T1.FSUPPLYORGID,T1.FMATERIALGROUPID,T1.FOFFERORGID,T1.FCHANGERATE,T1.FCPAYRATE,T1.FLOCALCURRID,ISNULL(TR.FEXCHANGERATE,1) AS FEXCHANGERATE 
FROM T_SAL_STDMGROUPEXRATE T1
LEFT JOIN V_CRE_NEWRATE TR ON FRATETYPEID = 1 AND FCYFORID=T1.FLOCALCURRID AND FCYTOID={0}
WHERE  T1.FOFFERORGID = {1} AND (T1.FSUPPLYORGID={2} OR T1.FSUPPLYORGID=0) AND T1.FMATERIALGROUPID={3}  AND T1.FFORBIDSTATUS = 'A' 
ORDER BY T1.FSUPPLYORGID DESC", quoteCurrencyId, quoteOrgId, FSUPPLYORGID, FMATERIALGROUPID);
                DynamicObject matRuleRow = DBUtils.ExecuteDynamicObject(ctx, sql).FirstOrDefault();
                if (ObjectUtils.IsNullOrEmpty(matRuleRow))
                {
                    //物料没有配置标准，往上递归获取物料组配置
                    string FFULLPARENTID = Convert.ToString(item["FFULLPARENTID"]);
                    if (!ObjectUtils.IsNullOrEmptyOrWhiteSpace(FFULLPARENTID))
                    {
                        // Walks the parent path from its last segment to its first, stopping at
                        // the first group that has a rule.
                        string[] arrtmp = FFULLPARENTID.Split('.');
                        int Count = arrtmp.Count();
                        for (int i = Count - 1; i >= 0; i--)
                        {
                            string parentid = Convert.ToString(arrtmp[i]);
                            if (StringUtils.IsInt(parentid))
                            {
                                long fparentid = Convert.ToInt64(parentid);
                                sql = string.Format(@"SELECT T1.FSUPPLYORGID,T1.FMATERIALGROUPID,T1.FOFFERORGID,T1.FCHANGERATE,T1.FCPAYRATE,T1.FLOCALCURRID,ISNULL(TR.FEXCHANGERATE,1) AS FEXCHANGERATE 
FROM T_SAL_STDMGROUPEXRATE T1
LEFT JOIN V_CRE_NEWRATE TR ON FRATETYPEID = 1 AND FCYFORID=T1.FLOCALCURRID AND FCYTOID={0}
WHERE  T1.FOFFERORGID = {1} AND (T1.FSUPPLYORGID={2} OR T1.FSUPPLYORGID=0)AND T1.FMATERIALGROUPID={3}  AND T1.FFORBIDSTATUS = 'A' 
ORDER BY T1.FSUPPLYORGID DESC", quoteCurrencyId, quoteOrgId, FSUPPLYORGID, fparentid);

                                DynamicObject parentMatRule = DBUtils.ExecuteDynamicObject(ctx, sql).FirstOrDefault();
                                if (!ObjectUtils.IsNullOrEmpty(parentMatRule))
                                {
                                    //找到物料组规则
                                    decimal FChanceRate = Convert.ToDecimal(parentMatRule["FCHANGERATE"]);
                                    decimal FCPayRate = Convert.ToDecimal(parentMatRule["FCPAYRATE"]);
                                    long FLOCALCURRID = Convert.ToInt64(parentMatRule["FLOCALCURRID"]);
                                    decimal newExchangeRate = Convert.ToDecimal(parentMatRule["FEXCHANGERATE"]);
                                    //更新标准制造费用
                                    sql = string.Format(@"UPDATE {0} SET FLABOREXPENSE=ROUND(FPRICEUNITQTY*{1}*{2}*{3},{4}),
FMANUFACTUREEXPENSE=ROUND(FPRICEUNITQTY*{1}*{5}*{3},{4})  WHERE FGID = '{6}'"
                                    , tmpSimulateProductTableName, newLaborTime, FCPayRate, newExchangeRate , amountScalar, FChanceRate,entryKey);
                                    // Writes the amounts straight into the row instead of storing
                                    // the rates. For example, quantity 4, time 0.5, wage 30 and
                                    // exchange rate 1 give 60. FPRICEAMOUNT is not changed by this
                                    // fallback.
                                    DBUtils.Execute(ctx, sql);
                                    // Stops at the nearest group found. If none has a rule, the
                                    // row keeps a zero labor expense.
                                    break;//找到后跳出
                                }
                            }
                        }
                    }
                }
                else
                {
                    //物料找到规则，更新标准制造费用
                    decimal FChanceRate = Convert.ToDecimal(matRuleRow["FCHANGERATE"]);
                    decimal FCPayRate = Convert.ToDecimal(matRuleRow["FCPAYRATE"]);
                    long FLOCALCURRID = Convert.ToInt64(matRuleRow["FLOCALCURRID"]);
                    decimal newExchangeRate = Convert.ToDecimal(matRuleRow["FEXCHANGERATE"]);
                    //更新标准制造费用
                    sql = string.Format(@"UPDATE {0} SET FLABOREXPENSE=ROUND(FPRICEUNITQTY*{1}*{2}*{3},{4}),
FMANUFACTUREEXPENSE=ROUND(FPRICEUNITQTY*{1}*{5}*{3},{4})  WHERE FGID = '{6}' ", tmpSimulateProductTableName, newLaborTime, FCPayRate, newExchangeRate, amountScalar, FChanceRate, entryKey);
                    // Same amount formula as the parent-group branch, using the rule for the
                    // material's own group.
                    DBUtils.Execute(ctx, sql);
                }
            }
        }

        /// <summary>
        /// 更新自定义主件价格
        /// </summary>
        /// <param name="ctx"></param>
        /// <param name="args"></param>
        private void GetCustomExpenseInfo(Context ctx,SimulateParameter args)
        {
            // Running total of per-unit fees of type A, which end up in FCUSTOMEXPENSE.
            decimal customFee = 0;
            // Running total of per-unit fees of type B, which end up in FNOCOSTEXPENSE.
            decimal customNoCostFee = 0;
            //自定义费用换算由前端转换后传过来
            foreach (CustomFeeSet info in args.CustomFeeInfo)
            {
                // Price types are compared case-insensitively; a fee of any type other than A or B
                // is ignored.
                if(StringUtils.EqualsIgnoreCase(info.PriceType, "A"))
                {
                    // A positive quantity turns the fee into a per-unit amount; otherwise the
                    // whole amount counts as per-unit. For example, 100 over quantity 4 adds 25,
                    // while 100 with quantity 0 adds 100.
                    if (info.FeeQty > 0)
                        customFee += info.FeeAmount / info.FeeQty;
                    else
                        customFee += info.FeeAmount;
                }
                else if(StringUtils.EqualsIgnoreCase(info.PriceType, "B"))
                {
                    if (info.FeeQty > 0)
                        customNoCostFee += info.FeeAmount / info.FeeQty;
                    else
                        customNoCostFee += info.FeeAmount;
                }
            }
            //更新单价费用
            string sql = string.Format(@"UPDATE {0} SET FCUSTOMEXPENSE = {1}*FQTY ", args.TmpSimulateProductTableName, customFee);
            // Every product row gets the summed per-unit fee times its FQTY. With an empty fee
            // list the total is 0, so the column becomes 0.
            DBUtils.Execute(ctx, sql);
            // This overwrites the zero set in GetProductExpenseInfo, using the same
            // per-unit-times-FQTY rule for type B fees.
            sql = string.Format(@"UPDATE {0} SET FNOCOSTEXPENSE = {1}*FQTY ", args.TmpSimulateProductTableName, customNoCostFee);
            DBUtils.Execute(ctx, sql);
        }
    }
}

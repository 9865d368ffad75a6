/*
 * Computes and rolls up costs for a simulated quotation, and maintains the rows of
 * T_SAL_STDEXCPROP. CalcSubItemAmount and ReCalCalcSubItemAmount fill each sub-item row's amount
 * columns as quantity times price. SumPriceToProduct reads those amount columns, so they must be
 * filled first for the roll-up to see them. It then sums the sub-item rows level by level, from
 * the deepest level up into their parent rows, and finally into the product table by FGID. The
 * remaining methods check and change the priority and enabled state of T_SAL_STDEXCPROP rows, and
 * cache unit precisions in a dictionary the caller passes in.
 */
using Kingdee.BOS;
using Kingdee.BOS.App;
using Kingdee.BOS.App.Data;
using Kingdee.BOS.Contracts;
using Kingdee.BOS.Core.Metadata;
using Kingdee.BOS.Core.Metadata.FieldElement;
using Kingdee.BOS.Util;
using IxbeNo.SCM.Contracts;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using ServiceFactory = Kingdee.BOS.Contracts.ServiceFactory; // the one of the three ServiceFactory classes this file calls

namespace IxbeNo.SCM.App.Core
{
    /// <summary>
    /// 测算相关服务
    /// </summary>
    public partial class SimulatQuoteService : ISimulateQuoteService
    {
        #region SimulateQuotation

        /// <summary>
        /// 计算金额比价
        /// </summary>
        /// <param name="ctx"></param>
        /// <param name="subItemTableName"></param>
        private void CalcSubItemAmount(Context ctx, string subItemTableName)
        {
            // Fills all four amount columns on every row of the given table, with no filter. For
            // example, FQTY 3 and FRAWPRICE 2.5 give FRAWAMOUNT 7.5. The reference and sub-expense
            // columns follow the same rule.
            string sql = string.Format(@"UPDATE {0} SET FRAWAMOUNT = FQTY*FRAWPRICE,FSUBAMOUNT=FQTY*FSUBEXPENSE,FRAWREFAMOUNT = FQTY*FREFPRICE,FSUBREFAMOUNT=FQTY*FSUBREFEXPENSE ",
subItemTableName);
            DBUtils.Execute(ctx, sql);
        }
        /// <summary>
        /// 重算成本-重算子项需要按照有没有手工调过单价处理
        /// 未手工调价，跟换前价格
        /// </summary>
        /// <param name="ctx"></param>
        /// <param name="subItemTableName"></param>
        private void ReCalCalcSubItemAmount(Context ctx, string subItemTableName)
        {
            /*
             * 重算价格根据原价格类型是否等于手工录入判断是否重新计算价格
             * 
             * */
            string sql = string.Format(@"UPDATE {0} SET FRAWAMOUNT = FQTY*FRAWPRICE WHERE FRAWPRICESOURCE<>'{1}'", subItemTableName, "5a1e233157fc32");
            // Each amount is recomputed on its own, each guarded by its own source column. A row
            // whose FRAWPRICESOURCE holds the given code keeps its FRAWAMOUNT even if its
            // FREFPRICESOURCE does not, and the other way round. Nothing is recomputed where the
            // source column matches that code.
            DBUtils.Execute(ctx, sql);

            sql = string.Format(@"UPDATE {0} SET FRAWREFAMOUNT = FQTY*FREFPRICE WHERE FREFPRICESOURCE<>'{1}' ", subItemTableName, "5a1e233157fc32");
            DBUtils.Execute(ctx, sql);

            sql = string.Format(@"UPDATE {0} SET FSUBAMOUNT=FQTY*FSUBEXPENSE WHERE FSUBEXPSOURCE<>'{1}' ", subItemTableName, "5a1e233157fc32");
            DBUtils.Execute(ctx, sql);

            sql = string.Format(@"UPDATE {0} SET FSUBREFAMOUNT=FQTY*FSUBREFEXPENSE WHERE FSUBREFEXPSOURCE<>'{1}' ", subItemTableName, "5a1e233157fc32");
            DBUtils.Execute(ctx, sql);
        }
        /// <summary>
        /// 由子投料计算原材料、附加费、费用
        /// </summary>
        /// <param name="ctx"></param>
        /// <param name="prodTableName"></param>
        /// <param name="subItemTableName">子投料</param>
        /// <param name="amountscale">金额精度</param>
        private void SumPriceToProduct(Context ctx, string prodTableName, string subItemTableName, int amountscale, bool IsReCal = false)
        {
            IMetaDataService svc = ServiceFactory.GetMetaDataService(ctx);
            // The form metadata is loaded only to read the control field key of FCMatAmount.
            // Whether that key is set decides if any rounding happens before the roll-up.
            var form = svc.Load(ctx, "Sal_SimulateQuotation", true) as FormMetadata;

            var ctrlfield = form.BusinessInfo.GetField("FCMatAmount") as AmountField;
            // CtrlFieldKey为字段FCMatAmount的控制字段 如果控制字段为空，可以不用处理
            string sql = "";
            // With no control field key, neither table is rounded, and the sums below use the
            // amounts at full precision.
            if (!ObjectUtils.IsNullOrEmptyOrWhiteSpace(ctrlfield.ControlFieldKey))
            {
                // Rounding the sub-item amounts before they are summed makes each parent total a
                // sum of rounded values. For example, with amountscale 2, the amounts 1.004 and
                // 1.004 become 1.00 and 1.00, which sum to 2.00 rather than to 2.008 rounded.
                sql = string.Format(@"UPDATE {0} SET FRAWAMOUNT=ROUND(FRAWAMOUNT,{1}), FRAWREFAMOUNT=ROUND(FRAWREFAMOUNT,{1}),FSUBAMOUNT=ROUND(FSUBAMOUNT,{1}), FSUBREFAMOUNT=ROUND(FSUBREFAMOUNT,{1})
    ,FLABOREXPENSE=ROUND(FLABOREXPENSE,{1}), FMANUFACTUREEXPENSE=ROUND(FMANUFACTUREEXPENSE,{1}), FPCSAMOUNT=ROUND(FPCSAMOUNT,{1})", subItemTableName, amountscale);
                DBUtils.Execute(ctx, sql);
                // The product table is rounded here, before the level-1 merge adds into
                // FMANUFACTUREEXPENSE, FLABOREXPENSE and FPRICEAMOUNT. The values already held
                // there are therefore rounded before the child sums are added to them.
                sql = string.Format(@"UPDATE {0} SET FRAWCOST=ROUND(FRAWCOST,{1}), FTHISSUBAMOUNT=ROUND(FTHISSUBAMOUNT,{1}),FMANUFACTUREEXPENSE=ROUND(FMANUFACTUREEXPENSE,{1}), FLABOREXPENSE=ROUND(FLABOREXPENSE,{1})
    ,FPRICEAMOUNT=ROUND(FPRICEAMOUNT,{1}), FSUBEXPENSE=ROUND(FSUBEXPENSE,{1})", prodTableName, amountscale);
                DBUtils.Execute(ctx, sql);
            }

            //最大层码
            sql = string.Format(@"SELECT MAX(FLEVEL) FROM {0}", subItemTableName);
            // The third argument is the value used when the query yields nothing. An empty
            // sub-item table therefore still runs one pass, at level 1.
            int maxlv = DBUtils.ExecuteScalar<int>(ctx, sql, 1);

            // The loop goes from the deepest level up. When level i is summed into its parents at
            // level i-1, those parents already hold their own children's totals. For example, with
            // three levels: level 3 feeds level 2, then level 2 feeds level 1, then level 1 feeds
            // the product table.
            for (int i = maxlv; i >= 1; i--)
            {
                // Only level-1 rows with FISCALC '1' reach the product table. They are matched by
                // FGID, not by parent entry, so every such row with the same FGID adds to one
                // product row.
                if (i == 1)
                {
                    //处理制造成本
                    sql = string.Format(@"MERGE INTO {0} LT USING (
SELECT FGID,SUM(FRAWAMOUNT) AS FRAWPRICE,SUM(FRAWREFAMOUNT) AS FREFPRICE,SUM(FSUBAMOUNT) AS FSUBEXPENSE,SUM(FSUBREFAMOUNT) AS FSUBREFEXPENSE,
    SUM(FLABOREXPENSE) AS FLABOREXPENSE,SUM(FMANUFACTUREEXPENSE) AS FMANUFACTUREEXPENSE,SUM(FPCSAMOUNT) AS FPCSAMOUNT
FROM {1}
WHERE FLEVEL = 1 AND FISCALC = '1'
GROUP BY FGID
) TT ON (LT.FGID = TT.FGID) 
WHEN MATCHED THEN UPDATE SET LT.FRAWCOST = ISNULL(TT.FRAWPRICE,0),
    LT.FMANUFACTUREEXPENSE = ISNULL(TT.FMANUFACTUREEXPENSE,0) + ISNULL(LT.FMANUFACTUREEXPENSE,0),
    LT.FLABOREXPENSE = ISNULL(TT.FLABOREXPENSE,0) + ISNULL(LT.FLABOREXPENSE,0),
    LT.FPRICEAMOUNT = ISNULL(TT.FPCSAMOUNT,0) + ISNULL(LT.FPRICEAMOUNT,0)",
prodTableName, subItemTableName);
                    // FRAWCOST is overwritten with the children's raw sum. The manufacture, labor
                    // and piece amounts are added to what the product row already holds. For
                    // example, an existing FLABOREXPENSE of 5 plus children totalling 12 gives 17.
                    DBUtils.Execute(ctx, sql);

                    //处理子项费用
                    sql = string.Format(@"MERGE INTO {0} LT USING (
SELECT FGID,SUM(FSUBAMOUNT) AS FSUBEXPENSE,SUM(FSUBREFAMOUNT) AS FSUBREFEXPENSE
FROM {1}
WHERE  FISCALC = '1'
GROUP BY FGID
) TT ON (LT.FGID = TT.FGID) 
WHEN MATCHED THEN UPDATE SET LT.FSUBEXPENSE=ISNULL(LT.FTHISSUBAMOUNT,0) + ISNULL(TT.FSUBEXPENSE,0)  ",
 prodTableName, subItemTableName);
                    // This merge has no FLEVEL filter, so FSUBAMOUNT from rows at every level with
                    // FISCALC '1' is summed. The result is assigned as the product's
                    // FTHISSUBAMOUNT plus that sum, so FSUBEXPENSE is replaced rather than added
                    // to.
                    DBUtils.Execute(ctx, sql);
                }
                else
                {
                    //第二层汇总，要按照是否重算区分
                    if (IsReCal)
                    {
                        // In a recalculation, only class '2' parents whose FRAWPRICESOURCE is
                        // already 'Q' take new totals, such as rows that the non-recalc branch has
                        // marked. Example: FQTY 2, FPRICEUNITQTY 4 and children raw amounts 30 and
                        // 10 give FRAWAMOUNT 40, FRAWPRICE 20 and FPRICEUNITRAWPRICE 10. With
                        // FISSKIP '1', the parent's own expenses are dropped and only the
                        // children's sums remain.
                        sql = string.Format(@"MERGE INTO {0} LT USING (
SELECT FPARENTENTRYID,SUM(FRAWAMOUNT) AS FRAWPRICE,SUM(FRAWREFAMOUNT) AS FREFPRICE,SUM(FSUBAMOUNT) AS FSUBEXPENSE,SUM(FSUBREFAMOUNT) AS FSUBREFEXPENSE,
    SUM(FLABOREXPENSE) AS FLABOREXPENSE,SUM(FMANUFACTUREEXPENSE) AS FMANUFACTUREEXPENSE,SUM(FPCSAMOUNT) AS FPCSAMOUNT
FROM {0}
WHERE FLEVEL = {1} AND FISCALC = '1'
GROUP BY FPARENTENTRYID
) TT ON (LT.FENTRYID = TT.FPARENTENTRYID AND LT.FERPCLSID = '2' AND LT.FRAWPRICESOURCE='{2}'  AND LT.FQTY > 0 AND LT.FPRICEUNITQTY > 0 ) 
WHEN MATCHED THEN UPDATE SET LT.FRAWAMOUNT = TT.FRAWPRICE,
LT.FRAWREFAMOUNT=TT.FREFPRICE,
LT.FPRICEUNITRAWPRICE = TT.FRAWPRICE/LT.FPRICEUNITQTY,
LT.FRAWPRICE = TT.FRAWPRICE/LT.FQTY,
LT.FREFPRICE=TT.FREFPRICE/LT.FQTY,
LT.FPRICEUNITREFPRICE=TT.FREFPRICE/LT.FPRICEUNITQTY,
LT.FMANUFACTUREEXPENSE = ISNULL(TT.FMANUFACTUREEXPENSE,0) + CASE WHEN LT.FISSKIP='1' THEN 0 ELSE ISNULL(LT.FMANUFACTUREEXPENSE,0) END,
LT.FLABOREXPENSE = ISNULL(TT.FLABOREXPENSE,0) + CASE WHEN LT.FISSKIP='1' THEN 0 ELSE ISNULL(LT.FLABOREXPENSE,0) END,
LT.FPCSAMOUNT = ISNULL(TT.FPCSAMOUNT,0) + CASE WHEN LT.FISSKIP='1' THEN 0 ELSE ISNULL(LT.FPCSAMOUNT,0) END",
                        subItemTableName, i, "Q");
                        // FPRICEUNITQTY is also checked in this match, so a row with a zero
                        // pricing-unit quantity never reaches the FPRICEUNITRAWPRICE division.
                        DBUtils.Execute(ctx, sql);

                        //处理半成品---半成品的成本要加上子项的费用，所以这里是累加，而不是赋值
                        sql = string.Format(@"MERGE INTO {0} LT USING (
SELECT FPARENTENTRYID,SUM(FRAWAMOUNT) AS FRAWPRICE,SUM(FRAWREFAMOUNT) AS FREFPRICE,
    SUM(FLABOREXPENSE) AS FLABOREXPENSE,SUM(FMANUFACTUREEXPENSE) AS FMANUFACTUREEXPENSE,SUM(FPCSAMOUNT) AS FPCSAMOUNT
FROM {0}
WHERE FLEVEL = {1} AND FISCALC = '1'
GROUP BY FPARENTENTRYID 
) TT ON (LT.FENTRYID = TT.FPARENTENTRYID AND LT.FERPCLSID NOT IN ('1','2') AND LT.FQTY > 0 AND LT.FRAWPRICESOURCE='{2}') 
WHEN MATCHED THEN UPDATE SET LT.FRAWAMOUNT = TT.FRAWPRICE,
LT.FRAWREFAMOUNT=TT.FREFPRICE,
LT.FRAWPRICE = TT.FRAWPRICE/LT.FQTY,
LT.FREFPRICE=TT.FREFPRICE/LT.FQTY,
LT.FPRICEUNITRAWPRICE = TT.FRAWPRICE/LT.FPRICEUNITQTY,
LT.FPRICEUNITREFPRICE=TT.FREFPRICE/LT.FPRICEUNITQTY,
LT.FMANUFACTUREEXPENSE = ISNULL(TT.FMANUFACTUREEXPENSE,0) + CASE WHEN LT.FISSKIP='1' THEN 0 ELSE ISNULL(LT.FMANUFACTUREEXPENSE,0) END,
LT.FLABOREXPENSE = ISNULL(TT.FLABOREXPENSE,0) + CASE WHEN LT.FISSKIP='1' THEN 0 ELSE ISNULL(LT.FLABOREXPENSE,0) END,
LT.FPCSAMOUNT = ISNULL(TT.FPCSAMOUNT,0) + CASE WHEN LT.FISSKIP='1' THEN 0 ELSE ISNULL(LT.FPCSAMOUNT,0) END",
subItemTableName, i, "Q");
                        // This merge covers every class except '1' and '2', including '3'. It
                        // still requires FRAWPRICESOURCE 'Q' and FQTY > 0. It takes no sub-expense
                        // sums, so FSUBAMOUNT on these parents keeps its own value.
                        DBUtils.Execute(ctx, sql);
                    }
                    else
                    {
                        //处理半成品---半成品
                        sql = string.Format(@"MERGE INTO {0} LT USING (
SELECT FPARENTENTRYID,SUM(FRAWAMOUNT) AS FRAWPRICE,SUM(FRAWREFAMOUNT) AS FREFPRICE,SUM(FSUBAMOUNT) AS FSUBEXPENSE,SUM(FSUBREFAMOUNT) AS FSUBREFEXPENSE,
SUM(FLABOREXPENSE) AS FLABOREXPENSE,SUM(FMANUFACTUREEXPENSE) AS FMANUFACTUREEXPENSE,SUM(FPCSAMOUNT) AS FPCSAMOUNT
FROM {0}
WHERE FLEVEL = {1} AND FISCALC = '1'
GROUP BY FPARENTENTRYID
) TT ON (LT.FENTRYID = TT.FPARENTENTRYID AND LT.FERPCLSID = '2' AND LT.FRAWPRICESOURCE='{2}'  AND LT.FQTY > 0 AND LT.FPRICEUNITQTY > 0 ) 
WHEN MATCHED THEN UPDATE SET LT.FRAWAMOUNT = TT.FRAWPRICE,
LT.FRAWREFAMOUNT=TT.FREFPRICE,
LT.FRAWPRICE = TT.FRAWPRICE/LT.FQTY,
LT.FREFPRICE=TT.FREFPRICE/LT.FQTY,
LT.FREFPRICESOURCE = '{2}',
LT.FPRICEUNITRAWPRICE = TT.FRAWPRICE/LT.FPRICEUNITQTY,
LT.FPRICEUNITREFPRICE=TT.FREFPRICE/LT.FPRICEUNITQTY,
LT.FMANUFACTUREEXPENSE = ISNULL(TT.FMANUFACTUREEXPENSE,0) + CASE WHEN LT.FISSKIP='1' THEN 0 ELSE ISNULL(LT.FMANUFACTUREEXPENSE,0) END,
LT.FLABOREXPENSE = ISNULL(TT.FLABOREXPENSE,0) + CASE WHEN LT.FISSKIP='1' THEN 0 ELSE ISNULL(LT.FLABOREXPENSE,0) END,
LT.FPCSAMOUNT = ISNULL(TT.FPCSAMOUNT,0) + CASE WHEN LT.FISSKIP='1' THEN 0 ELSE ISNULL(LT.FPCSAMOUNT,0) END
",
subItemTableName, i, "Q", "Q");
                        // Outside a recalculation, class '2' parents are matched only if already
                        // marked 'Q', and FREFPRICESOURCE is then set to 'Q' as well. The format
                        // call passes one more argument than the text uses, and the extra one is
                        // ignored.
                        DBUtils.Execute(ctx, sql);

                        //处理原材料
                        sql = string.Format(@"MERGE INTO {0} LT USING (
SELECT FPARENTENTRYID,SUM(FRAWAMOUNT) AS FRAWPRICE,SUM(FRAWREFAMOUNT) AS FREFPRICE,SUM(FSUBAMOUNT) AS FSUBEXPENSE,SUM(FSUBREFAMOUNT) AS FSUBREFEXPENSE,
    SUM(FLABOREXPENSE) AS FLABOREXPENSE,SUM(FMANUFACTUREEXPENSE) AS FMANUFACTUREEXPENSE,SUM(FPCSAMOUNT) AS FPCSAMOUNT
FROM {0}
WHERE FLEVEL = {1} AND FISCALC = '1'
GROUP BY FPARENTENTRYID 
) TT ON (LT.FENTRYID = TT.FPARENTENTRYID AND LT.FERPCLSID NOT IN ('1','2','3')  AND LT.FQTY > 0 ) 
WHEN MATCHED THEN UPDATE SET LT.FRAWPRICESOURCE='{2}',
    LT.FRAWAMOUNT = TT.FRAWPRICE,
    LT.FRAWREFAMOUNT=TT.FREFPRICE,
    LT.FRAWPRICE = TT.FRAWPRICE/LT.FQTY,LT.FREFPRICE=TT.FREFPRICE/LT.FQTY,
    LT.FPRICEUNITRAWPRICE = TT.FRAWPRICE/LT.FPRICEUNITQTY,LT.FPRICEUNITREFPRICE=TT.FREFPRICE/LT.FPRICEUNITQTY,
    LT.FMANUFACTUREEXPENSE = ISNULL(TT.FMANUFACTUREEXPENSE,0) + CASE WHEN LT.FISSKIP='1' THEN 0 ELSE ISNULL(LT.FMANUFACTUREEXPENSE,0) END,
    LT.FLABOREXPENSE = ISNULL(TT.FLABOREXPENSE,0) + CASE WHEN LT.FISSKIP='1' THEN 0 ELSE ISNULL(LT.FLABOREXPENSE,0) END,
    LT.FPCSAMOUNT = ISNULL(TT.FPCSAMOUNT,0) + CASE WHEN LT.FISSKIP='1' THEN 0 ELSE ISNULL(LT.FPCSAMOUNT,0) END ",
subItemTableName, i, "Q");
                        // Parents whose class is not '1', '2' or '3' are matched whatever their
                        // current source. Each is marked with FRAWPRICESOURCE 'Q' as it takes the
                        // children's totals. This is the mark that later recalculations filter on.
                        DBUtils.Execute(ctx, sql);

                        //处理制造费用
                        sql = string.Format(@"MERGE INTO {0} LT USING (
SELECT FPARENTENTRYID,SUM(FRAWAMOUNT) AS FRAWPRICE,SUM(FRAWREFAMOUNT) AS FREFPRICE,SUM(FSUBAMOUNT) AS FSUBEXPENSE,SUM(FSUBREFAMOUNT) AS FSUBREFEXPENSE,
    SUM(FLABOREXPENSE) AS FLABOREXPENSE,SUM(FMANUFACTUREEXPENSE) AS FMANUFACTUREEXPENSE,SUM(FPCSAMOUNT) AS FPCSAMOUNT
FROM {0}
WHERE FLEVEL = {1} AND FISCALC = '1'
GROUP BY FPARENTENTRYID 
) TT ON (LT.FENTRYID = TT.FPARENTENTRYID AND LT.FERPCLSID = '3'  AND LT.FQTY > 0 ) 
WHEN MATCHED THEN UPDATE SET LT.FRAWAMOUNT = TT.FRAWPRICE,
    LT.FRAWREFAMOUNT=TT.FREFPRICE,
    LT.FRAWPRICE = TT.FRAWPRICE/LT.FQTY,
    LT.FREFPRICE=TT.FREFPRICE/LT.FQTY,
    LT.FPRICEUNITRAWPRICE = TT.FRAWPRICE/LT.FPRICEUNITQTY,
    LT.FPRICEUNITREFPRICE=TT.FREFPRICE/LT.FPRICEUNITQTY,
    LT.FMANUFACTUREEXPENSE = ISNULL(TT.FMANUFACTUREEXPENSE,0) + CASE WHEN LT.FISSKIP='1' THEN 0 ELSE ISNULL(LT.FMANUFACTUREEXPENSE,0) END,
    LT.FLABOREXPENSE = ISNULL(TT.FLABOREXPENSE,0) + CASE WHEN LT.FISSKIP='1' THEN 0 ELSE ISNULL(LT.FLABOREXPENSE,0) END,
    LT.FPCSAMOUNT = ISNULL(TT.FPCSAMOUNT,0) + CASE WHEN LT.FISSKIP='1' THEN 0 ELSE ISNULL(LT.FPCSAMOUNT,0) END,
    LT.FRAWPRICESOURCE='{2}',
    LT.FREFPRICESOURCE='{2}' "
    , subItemTableName, i, "Q");
                        // Class '3' parents are matched regardless of source and get both
                        // FRAWPRICESOURCE and FREFPRICESOURCE set to 'Q'. Only FQTY is checked
                        // here before the divisions.
                        DBUtils.Execute(ctx, sql);
                    }

                }
            }

        }
        #endregion

        #region SimulateSqlundPriority

        /// <summary>
        /// 获取同一物料下已生效优先级最大值
        /// </summary>  
        public int GetFPriorityNumberMax(Context ctx, long matId)
        {
            // Only rows with FBILLSTATUS 'A' count toward the maximum.
            string sql = string.Format(@"select MAX(FPRIORITYNUMBER) from T_SAL_STDEXCPROP where FPRODUCTID={0} AND FBILLSTATUS='A' ", matId);
            // When no row matches, the fallback 0 is returned, so a caller adding one gets 1 for
            // the first priority of a product.
            return DBUtils.ExecuteScalar<int>(ctx, sql, 0);
        }

        /// <summary>
        /// 同一物料下不允许有相同优先级优先  
        /// </summary>  
        public bool IsSameFPriorityNumber(Context ctx, long matId, int priorityNum, string billNo)
        {
            string sql = "";
            List<SqlParam> paramList = new List<SqlParam>();
            // A bill being saved for the first time has no number, so every row with status 'A'
            // for the product and priority is counted.
            if (ObjectUtils.IsNullOrEmpty(billNo))//新增保存时传入从界面获取的billno
            {
                sql = string.Format(@"select count(*) from T_SAL_STDEXCPROP where FPRODUCTID={0}  AND FPRIORITYNUMBER={1} AND FBILLSTATUS = 'A' ", matId, priorityNum);
            }
            else
            {
                // For an existing bill, its own FNUMBER is excluded, so saving it unchanged does
                // not collide with itself. The number is passed as a parameter, while the product
                // id and priority are formatted in as numbers.
                sql = string.Format(@"select count(*) from T_SAL_STDEXCPROP where FPRODUCTID={0}  AND FPRIORITYNUMBER={1} AND FBILLSTATUS = 'A'  AND FNUMBER not in (@FNUMBER)", matId, priorityNum);
                paramList.Add(new SqlParam("@FNUMBER", KDDbType.String, billNo));
            }
            // Any positive count means another row with status 'A' already uses this priority for
            // the product, and the method returns true.
            int billCout = DBUtils.ExecuteScalar<int>(ctx, sql, 0, paramList.ToArray());
            if (billCout == 0)
            {
                return false;
            }
            return true;
        }
        /// <summary>
        /// 批量禁用标准汇率
        /// </summary>
        /// <param name="ctx"></param>
        /// <param name="args"></param>
        /// <returns></returns>
        public bool ForbidSimSalStandardExchangeRate(Context ctx, List<long> args)
        {
            //T_SAL_STDEXCPROP 更改单据状态 ，并更改关闭人和关闭日期
            string sql = string.Format(@"update T_SAL_STDEXCPROP set FBILLSTATUS='B'  where FID IN {0} ", this.getsqlarray(args));
            // The disable date is the server system time, formatted in the pattern TO_DATE
            // parses.
            string sql1 = string.Format(@"update T_SAL_STDEXCPROP set FDISABLEUSERID={0} ,FDISABLEDATE=TO_DATE('{1}', 'YYYY-MM-DD HH24:MI:SS') where FID IN {2} ", ctx.UserId, ServiceHelper.GetService<ITimeService>().GetSystemDateTime(ctx).ToString("yyyy-MM-dd HH:mm:ss", System.Globalization.CultureInfo.InvariantCulture), this.getsqlarray(args));
            int iRowsAffectedCount = 0;
            int iRowsAffectedCount2 = 0;
            // Status is set to 'B' first, then the disable user and date are stamped. Both use the
            // same id list. getsqlarray gives an empty string for a null or empty list, so the
            // list must hold at least one id.
            iRowsAffectedCount = DBUtils.Execute(ctx, sql);
            iRowsAffectedCount2 = DBUtils.Execute(ctx, sql1);
            // True only when both updates touched at least one row. If none of the ids exist, the
            // result is false.
            if (iRowsAffectedCount > 0 && iRowsAffectedCount2 > 0)
            {
                return true;
            }
            return false;
        }
        /// <summary>
        ///批量取消禁用标准汇率
        /// </summary>
        /// <param name="ctx"></param>
        /// <param name="args"></param>
        /// <returns></returns>
        public bool UnForbidSimSalStandardExchangeRate(Context ctx, List<long> args)
        {
            //T_SAL_STDEXCPROP 更改单据状态 ，并清空关闭人和关闭日期
            string sql = string.Format(@"update T_SAL_STDEXCPROP set FBILLSTATUS='A' where FID IN {0} ", this.getsqlarray(args));
            // Re-enabling resets FDISABLEUSERID to 0 and writes an empty string to FDISABLEDATE,
            // in a second statement after the status change.
            string sql1 = string.Format(@"update T_SAL_STDEXCPROP set FDISABLEUSERID=0 ,FDISABLEDATE='' where FID IN {0} ", this.getsqlarray(args));
            int iRowsAffectedCount = 0;
            int iRowsAffectedCount2 = 0;
            iRowsAffectedCount = DBUtils.Execute(ctx, sql);
            iRowsAffectedCount2 = DBUtils.Execute(ctx, sql1);
            // As with disabling, the result is true only if both statements changed at least one
            // row.
            if (iRowsAffectedCount > 0 && iRowsAffectedCount2 > 0)
            {
                return true;
            }
            return false;
        }
        /// <summary>
        /// 获取页面传入的参数列表
        /// </summary>
        /// <param name="args"></param>
        /// <returns></returns>
        private string getsqlarray(List<long> args)
        {
            string sqlarrystr = string.Empty;
            StringBuilder sbSqlArrary = new StringBuilder();
            // A null or empty list leaves the result as an empty string. Callers that build an IN
            // clause from it then have no parenthesised list.
            if (!ObjectUtils.IsNullOrEmpty(args) && args.Count() > 0)
            {
                foreach (long s in args)
                {
                    sbSqlArrary.Append(s.ToString()).Append(",");
                }
                if (sbSqlArrary.Length > 0)
                {
                    // The trailing comma is cut and the ids are wrapped in parentheses. For
                    // example, the list 3, 7 builds "3,7," and returns "(3,7)".
                    sqlarrystr = sbSqlArrary.ToString().Substring(0, sbSqlArrary.ToString().Length - 1);
                    sqlarrystr = string.Format("({0})", sqlarrystr);
                }

            }
            return sqlarrystr;

        }
        #endregion


        #region 其它函数
        /// <summary>
        /// 依据计量单位内码取小数精度
        /// </summary>
        /// <param name="ctx"></param>
        /// <param name="unitId"></param>
        /// <param name="dctUnitScalar"></param>
        /// <returns></returns>
        public int GetUnitScalar(Context ctx, long unitId, Dictionary<long, int> dctUnitScalar)
        {
            // The caller owns the dictionary and must pass a non-null one. Reusing it across calls
            // means each unit is queried at most once.
            if (dctUnitScalar.ContainsKey(unitId))
            {
                return dctUnitScalar[unitId];
            }
            //精度
            string sql = string.Format(@"SELECT FPRECISION FROM T_BD_UNIT WHERE FUNITID = {0}", unitId);
            // A unit with no row in T_BD_UNIT gives the fallback 0.
            int unitScalar = DBUtils.ExecuteScalar<int>(ctx, sql, 0);
            // The fetched precision is cached even when it is the fallback 0, so later calls for
            // that unit return 0 without querying again.
            dctUnitScalar.Add(unitId, unitScalar);
            return unitScalar;
        }

        #endregion
    }
}

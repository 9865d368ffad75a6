/*
 * Works out which accounting periods a product restore cost comparison covers, for both the main
 * range and the comparison range. It collects product dimensions whose products appear as their
 * own cost material into a temporary table, and narrows a report temporary table by cost item and
 * expense item number ranges. It also assigns levels to products that need cost restoration. The
 * period helpers turn filter year/period values into year*100+period keys or accounting IDs,
 * clamped to the supplied acctgs array, whose first and last entries are treated as the earliest
 * and latest periods. GetCalcLevelInfo reads product/material pairs, clears nested pairs, then
 * calls CalcLevel, and retries after clearing the rows CalcLevel rejects.
 */
using Kingdee.BOS;
using Kingdee.BOS.App.Data;
using Kingdee.BOS.Orm.DataEntity;
using Kingdee.BOS.Util;
using IxbeNo.FIN.App.Core;
using IxbeNo.FIN.CB.App.Core;
using IxbeNo.FIN.CB.Common.BusinessEntity;
using IxbeNo.FIN.CB.Common.Core;
using IxbeNo.FIN.Core;
using IxbeNo.FIN.Core.Object.Acctg;
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Text;

namespace IxbeNo.FIN.CB.App.Report
{
    /// <summary>
    /// 产品成本还原对比分析表
    /// </summary>
    public partial class ProductRestoreCostDiffRpt : AbstractCBReportService
    {
        /// <summary>
        /// 结束年期
        /// </summary>
        private long GetEndYearPeriod(Hs_OutAcctgTable[] acctgs, bool isDiff)
        {
            // isDiff selects the comparison range instead of the main range. An exact match
            // returns its key, for example year 2023 and period 5 give 202305. An empty array
            // gives 0.
            var endYear = isDiff ? this.FilterCondition.DiffEndYear : this.FilterCondition.EndYear;
            var endPeriod = isDiff ? this.FilterCondition.DiffEndPeriod : this.FilterCondition.EndPeriod;
            long endYearPeriod = 0;
            if (acctgs.Any(r => r.Year == endYear && r.Period == endPeriod))
            {
                var result = acctgs.Where(r => r.Year == endYear && r.Period == endPeriod).FirstOrDefault();
                endYearPeriod = result.Year * 100 + result.Period;
            }
            else
            {
                // LastOrDefault is taken as the latest period, so the array is expected in
                // ascending order.
                var maxResult = acctgs.LastOrDefault();
                if (maxResult == null)
                {
                    return 0;
                }
                // Only a requested end after the last entry is clamped. For example, an end of
                // 2024/3 with a last entry of 2023/12 gives 202312. An unmatched end that is not
                // later than the last entry, such as a gap or a date before the data, leaves the
                // result at 0.
                if (endYear > maxResult.Year || (endYear == maxResult.Year && endPeriod > maxResult.Period))
                {
                    endYearPeriod = maxResult.Year * 100 + maxResult.Period;
                }
            }

            return endYearPeriod;
        }

        /// <summary>
        /// 获取起始期间对应的会计期间Id
        /// </summary>
        /// <returns>起始期间对应的会计期间Id</returns>
        private long GetStartAcctgId(Hs_OutAcctgTable[] acctgs, bool isDiff)
        {
            // Uses the same matching as GetEndYearPeriod, but returns the matching entry's AcctgId
            // rather than a year-period key. 0 means either no data or an unmatched start that is
            // not before the first entry.
            var startYear = isDiff ? this.FilterCondition.DiffYear : this.FilterCondition.Year;
            var startPeriod = isDiff ? this.FilterCondition.DiffPeriod : this.FilterCondition.Period;
            long acctgId = 0;
            if (acctgs.Any(r => r.Year == startYear && r.Period == startPeriod))
            {
                acctgId = acctgs.Where(r => r.Year == startYear && r.Period == startPeriod).FirstOrDefault().AcctgId;
            }
            else
            {
                var minResult = acctgs.FirstOrDefault();
                if (minResult == null)
                {
                    return 0;
                }
                // A start earlier than the first entry is clamped to it. For example, a start of
                // 2022/1 with a first entry of 2023/2 yields that entry's AcctgId.
                if (startYear < minResult.Year || (startYear == minResult.Year && startPeriod < minResult.Period))
                {
                    acctgId = minResult.AcctgId;
                }
            }

            return acctgId;
        }

        /// <summary>
        /// Gives the start-side counterpart of GetEndYearPeriod, with the same rules as
        /// GetStartAcctgId, but it returns a year*100+period key.
        /// </summary>
        private long GetStartYearPeriod(Hs_OutAcctgTable[] acctgs, bool isDiff)
        {
            var startYear = isDiff ? this.FilterCondition.DiffYear : this.FilterCondition.Year;
            var startPeriod = isDiff ? this.FilterCondition.DiffPeriod : this.FilterCondition.Period;
            long startYearPeriod = 0;
            if (acctgs.Any(r => r.Year == startYear && r.Period == startPeriod))
            {
                var result = acctgs.Where(r => r.Year == startYear && r.Period == startPeriod).FirstOrDefault();
                startYearPeriod = result.Year * 100 + result.Period;
            }
            else
            {
                var firstResult = acctgs.FirstOrDefault();
                if (firstResult == null)
                {
                    return 0;
                }
                // Clamp example: a start of 2022/1 with a first entry of 2023/1 gives 202301. An
                // unmatched start inside the data range gives 0.
                if (startYear < firstResult.Year || (startYear == firstResult.Year && startPeriod < firstResult.Period))
                {
                    startYearPeriod = firstResult.Year * 100 + firstResult.Period;
                }
            }

            return startYearPeriod;
        }

        /// <summary>
        /// Returns the name of a new temporary table holding the collected product dimension IDs.
        /// It returns an empty string, and creates no table, when removeBackOrder is off or the
        /// query finds nothing, so callers must check for empty before joining on the result.
        /// </summary>
        public virtual string getBackOrderInfoId(Context ctx)
        {
            List<long> backOrder = new List<long>();
            if (FilterCondition.removeBackOrder)
            {
                //返补工单ID 临时表
                var backSqlParam = new List<SqlParam>();
                backSqlParam.Add(new SqlParam("@FDIMEID", DbType.Int64, FilterCondition.DimeId));
                var StartAcctgPeriod = FilterCondition.Year * 100 + FilterCondition.Period;
                var StartDiffAcctgPeriod = FilterCondition.DiffYear * 100 + FilterCondition.DiffPeriod;
                var EndAcctgPeriod = FilterCondition.EndYear * 100 + FilterCondition.EndPeriod;
                var EndDifftAcctgPeriod = FilterCondition.DiffEndYear * 100 + FilterCondition.DiffEndPeriod;
                // The query range covers both the main and the comparison periods, from the
                // earlier start to the later end. For example, main 2023/01–2023/06 with
                // comparison 2022/07–2022/12 gives 202207 to 202306. The ACCTGID parameters carry
                // year*100+period keys, not accounting IDs.
                backSqlParam.Add(new SqlParam("@FSTARTACCTGID", DbType.Int64, StartAcctgPeriod < StartDiffAcctgPeriod ? StartAcctgPeriod : StartDiffAcctgPeriod));
                backSqlParam.Add(new SqlParam("@FENDACCTGID", DbType.Int64, EndAcctgPeriod > EndDifftAcctgPeriod ? EndAcctgPeriod : EndDifftAcctgPeriod));

                // GetUseTable chooses the source: 0 selects the current tables, 1 the _H tables
                // and 2 the views. Other values leave both names empty unless split tables replace
                // them below.
                var useTable = GetUseTable();
                var costTable = string.Empty;
                var matTable = string.Empty;
                if (useTable == 0)
                {
                    costTable = "T_CB_PROORDERINFO";
                    matTable = "T_CB_COSTMATTERIAL";
                }
                else if (useTable == 1)
                {
                    costTable = "T_CB_PROORDERINFO_H";
                    matTable = "T_CB_COSTMATTERIAL_H";
                }
                else if (useTable == 2)
                {
                    costTable = "V_CB_PROORDERINFO";
                    matTable = "V_CB_CostMatterial";
                }

                #region 分表传会计期间
                if (EnableSplitTable)
                {
                    // The year/period pairs are chosen with the same comparisons as the keys
                    // above, so the split-table lookup covers exactly the parameter range.
                    var startYear = StartAcctgPeriod  < StartDiffAcctgPeriod  ? this.FilterCondition.Year : this.FilterCondition.DiffYear;
                    var startPeriod = StartAcctgPeriod < StartDiffAcctgPeriod ? this.FilterCondition.Period : this.FilterCondition.DiffPeriod;
                    var endYear = EndAcctgPeriod > EndDifftAcctgPeriod ? this.FilterCondition.EndYear : this.FilterCondition.DiffEndYear;
                    var endPeriod = EndAcctgPeriod > EndDifftAcctgPeriod ? this.FilterCondition.EndPeriod : this.FilterCondition.DiffEndPeriod;

                    // With split tables enabled, CostTableUtil picks the tables for the combined
                    // range and replaces whatever GetUseTable selected.
                    costTable = CostTableUtil.GetOnlyTargetTable(
                        this.Context,
                        "T_CB_PROORDERINFO",
                        this.AcctgSystemId,
                        this.AcctgOrgId,
                        this.AcctPolicyId,
                        startYear,
                        startPeriod,
                        endYear,
                        endPeriod,
                        isUseHistoryTable: true
                        );

                    matTable = CostTableUtil.GetOnlyTargetTable(
                            this.Context,
                            "T_CB_CostMatterial",
                            this.AcctgSystemId,
                            this.AcctgOrgId,
                            this.AcctPolicyId,
                            startYear,
                            startPeriod,
                            endYear,
                            endPeriod,
                            isUseHistoryTable: true
                        );
                }
                #endregion

                // Keeps product dimensions whose production cost rows carry FENDINITKEY '1', lie
                // in the chosen dimension and period range, and have a cost material row whose
                // material is the dimension's own product. GROUP BY yields each dimension ID once.
                var backOrderSql = new StringBuilder();
                backOrderSql.AppendFormat(@"    ");
                backOrderSql.AppendFormat(@"  select  productDime.FPRODUCTDIMEID  ");
                backOrderSql.AppendFormat(@"  from T_CB_PROORDERDIME productDime  ");
                backOrderSql.AppendFormat(@"  inner join {0} product on productDime.FPRODUCTDIMEID=product.FPRODUCTDIMEID  ", costTable);
                backOrderSql.AppendFormat(@"  inner join {0}  costmat on costmat.FID=product.FID ", matTable);
                backOrderSql.AppendFormat(@"  inner join  T_HS_OUTACCTG  acctg on acctg.FID=product.FACCTGID ");
                // The filter string opens with an INNER JOIN and then WHERE, so it must come after
                // the joins and before the extra "and" condition.
                backOrderSql.AppendFormat(GetBackOrderFilterString());
                backOrderSql.AppendFormat(@"   and  productDime.FPRODUCTID=costmat.FMATERIALID ");
                backOrderSql.AppendFormat(@"  group by productDime.FPRODUCTDIMEID ");
                var res = DBUtils.ExecuteDynamicObject(ctx, backOrderSql.ToString(), null, null, CommandType.Text, backSqlParam.ToArray());
                if (res != null && res.Count > 0)
                {
                    foreach (var item in res)
                    {
                        backOrder.Add(Convert.ToInt64(item["FPRODUCTDIMEID"]));
                    }
                }
            }
            if (backOrder.Count == 0)
            {
                return string.Empty;
            }

            // 生产工单ID临时表
            string strTmpTableName = string.Empty;
            // One temporary table name is requested. Its FMATERIALID column receives the product
            // dimension IDs collected above.
            string[] tableNames = AppServiceContext.DBService.CreateTemporaryTableName(base.Context, 1);
            strTmpTableName = tableNames[0];
            DBUtils.Execute(
                    this.Context,
                    string.Format(@"CREATE TABLE {0}( FMATERIALID       INT         NOT NULL    DEFAULT 0  )", strTmpTableName)
            );
            var dict = new Dictionary<string, DbType>{{ "FMATERIALID", DbType.Int32}};
            // Every collected ID becomes one row, and Finish is called before the table name is
            // returned.
            var bulkAdapter = new BulkInsertAdapter(this.Context, dict, strTmpTableName, 50000);
            foreach (var o in backOrder)
            {
                var dr = bulkAdapter.NewRow;
                dr["FMATERIALID"] = o;
                bulkAdapter.Insert(dr);
            }
            bulkAdapter.Finish();
            return strTmpTableName;
        }

        private string GetBackOrderFilterString()
        {
            var filterStr = new StringBuilder();
            filterStr.AppendFormat(" INNER JOIN T_BD_MATERIAL MAT ON MAT.FMATERIALID = productDime.FPRODUCTID  \n");
            filterStr.AppendFormat(" where product.FENDINITKEY='1' and acctg.FDIMENSIONID=@FDIMEID  ");
            filterStr.AppendFormat(" and acctg.FYEAR*100+acctg.FPERIOD>=@FSTARTACCTGID and acctg.FYEAR*100+acctg.FPERIOD<=@FENDACCTGID");
            return filterStr.ToString();
        }

        /// <summary>
        /// Doubles single quotes so a value can sit inside a '...' SQL literal, for example O'Neil
        /// becomes O''Neil. Null is returned unchanged.
        /// </summary>
        private static string EscapeSqlLiteral(string value)
        {
            return value == null ? null : value.Replace("'", "''");
        }

        /// <summary>
        /// Returns without touching the table when all four bounds are blank. Otherwise a batch
        /// marks matching rows, deletes unmarked rows, drops rows left alone in their group, and
        /// resets the mark. The batch relies on FNEEDSHOWDATA being 0 on entry, which the final
        /// reset restores.
        /// </summary>
        private void GetCostItemOrExpenseItemFilter(Context ctx, string tmpTable)
        {
            if (ObjectUtils.IsNullOrEmptyOrWhiteSpace(FilterCondition.StartCostItemNumber) &&
                ObjectUtils.IsNullOrEmptyOrWhiteSpace(FilterCondition.EndCostItemNumber) &&
                ObjectUtils.IsNullOrEmptyOrWhiteSpace(FilterCondition.StartExpenseItemNumber) &&
                ObjectUtils.IsNullOrEmptyOrWhiteSpace(FilterCondition.EndExpenseItemNumber))
            {
                return;
            }
            List<string> sqlList = new List<string>();
            StringBuilder sb = new StringBuilder();
            sb.AppendFormat(" merge into {0} T0 using (", tmpTable);
            sb.AppendFormat(" select distinct t0.FPRODUCTID,t0.fproductid_fnumber,t0.fproductid_fname,t0.fcostitemid_fname,t0.FMATERIALID,t0.fmaterialfield_fnumber,t0.FEXPENSEITEMID,t0.fexpenseitemfield_fnumber,t0.FIDENTITYID");
            sb.AppendFormat(" from {0} t0", tmpTable);
            if (!ObjectUtils.IsNullOrEmptyOrWhiteSpace(FilterCondition.StartExpenseItemNumber) ||
                    !ObjectUtils.IsNullOrEmptyOrWhiteSpace(FilterCondition.EndExpenseItemNumber))
            {
                // A row passes the expense filter when a row with the same product and FIDENTITYID
                // has the same material and an expense number within the bounds, or has no expense
                // number.
                sb.AppendFormat(" inner join {0} t1 on t1.FPRODUCTID=t0.FPRODUCTID and t0.FIDENTITYID=t1.FIDENTITYID ", tmpTable);
                sb.AppendFormat(" and ((t1.FMATERIALID=t0.FMATERIALID and t1.fexpenseitemfield_fnumber>='{0}' and t1.fexpenseitemfield_fnumber<='{1}') or (t1.fexpenseitemfield_fnumber is null))", EscapeSqlLiteral(FilterCondition.StartExpenseItemNumber), EscapeSqlLiteral(FilterCondition.EndExpenseItemNumber));
            }
            if (!ObjectUtils.IsNullOrEmptyOrWhiteSpace(FilterCondition.StartCostItemNumber) ||
                !ObjectUtils.IsNullOrEmptyOrWhiteSpace(FilterCondition.EndCostItemNumber))
            {
                // Cost item rows with FCOSTITEMID 0 always pass. Others pass when their
                // T_HS_COSTITEM number lies within the bounds. With only expense bounds set, no
                // WHERE clause is added and every joined row is marked.
                sb.AppendFormat(" left join {0} t2 on t2.FCOSTITEMID=t0.FCOSTITEMID", "T_HS_COSTITEM");
                sb.AppendFormat(" where t0.FCOSTITEMID=0 or (t2.FNUMBER>='{0}' and t2.FNUMBER<='{1}')", EscapeSqlLiteral(FilterCondition.StartCostItemNumber), EscapeSqlLiteral(FilterCondition.EndCostItemNumber));
            }
            // Matching on FIDENTITYID marks the surviving rows, so the delete that follows removes
            // everything else.
            sb.AppendFormat(" ) T1 on T1.FIDENTITYID=T0.FIDENTITYID");
            sb.AppendFormat(" when matched then update set T0.FNEEDSHOWDATA=1");
            sqlList.Add(sb.ToString());

            sb.Clear();
            sb.AppendFormat(" delete from {0} where FNEEDSHOWDATA=0", tmpTable);
            sqlList.Add(sb.ToString());
            if (!ObjectUtils.IsNullOrEmptyOrWhiteSpace(FilterCondition.StartExpenseItemNumber) || !ObjectUtils.IsNullOrEmptyOrWhiteSpace(FilterCondition.EndExpenseItemNumber))
            {
                if (FilterCondition.IsShowMaterial)
                {
                    sb.Clear();
                    // Applies only with an expense filter and IsShowMaterial. It removes rows that
                    // stand alone in their product/material/expense-type group, ignoring line type
                    // 40 rows when grouping.
                    sb.AppendFormat(" DELETE FROM {0} WHERE FIDENTITYID IN(SELECT MAX(FIDENTITYID) AS FIDENTITYID FROM {0} ", tmpTable);
                    sb.AppendFormat(" WHERE FLINEDATATYPE <> {0} GROUP BY FPRODUCTID,FMATERIALID,FEXPTYPE HAVING COUNT(1)=1)", 40);
                    sqlList.Add(sb.ToString());
                }
            }
            sb.Clear();
            // Runs after the deletes above, so a product reduced to a single row is removed
            // completely.
            sb.AppendFormat(" DELETE FROM {0} WHERE FIDENTITYID IN(SELECT MAX(FIDENTITYID) AS FIDENTITYID FROM {0} GROUP BY FPRODUCTID HAVING COUNT(1)=1)", tmpTable);
            sqlList.Add(sb.ToString());

            sb.Clear();
            sb.AppendFormat(" update {0} set FNEEDSHOWDATA=0  ", tmpTable);//重置展示标记
            sqlList.Add(sb.ToString());
            // The statements run in the order they were added. Marking must precede the delete,
            // and the reset must come last.
            FINDBUtils.ExecuteBatchNoTimeOut(ctx, sqlList, 1);
        }

        /// <summary>
        /// 通过树状结构自顶向下查找产品对应的父项.找不到父项
        /// 那么它自身就是层次结构中的节点，分配一个层级数字
        /// 接下来再次向下自顶向下查询其子项，以此迭代这个过程重复若干次，
        /// 直到每个都有被分配层级数字，表示所有层级结构都已经构建
        /// </summary>
        /// <param name="prodData"></param>
        /// <param name="relaData"></param>
        /// <param name="errorProdData"></param>
        /// <returns>有错误数据返回false，否则返回true</returns>
        private bool CalcLevel(List<ProdInfo> prodData, List<RelaInfo> relaData, out List<ProdInfo> errorProdData)
        {
            // Every product arrives at level 1 from GetCalcLevelInfo. s is replaced on each pass,
            // and the deferred join captures it, so each re-evaluation of rows compares against
            // the new iLevel.
            errorProdData = new List<ProdInfo>();
            var s = new { iLevel = 1 };
            var join = from r in relaData
                       join p in prodData
                       on r.Mat equals p.Prod
                       where r.Prod != r.Mat && p.Level == s.iLevel
                       select new { r, p };
            var predicate = (from f in @join
                             select f.r.Prod);

            var iLevelCalc = from p in prodData
                             join m in predicate
                             on p.Prod equals m
                             select p;
            // Distinct collapses repeats, so a product that uses several materials at the current
            // level is raised once per pass.
            var rows = iLevelCalc.Distinct();
            // rows is a deferred query that is evaluated again on each pass. Each pass raises by
            // one the Level of every product that uses a listed product at the current pass level
            // as a material.
            while (rows.Count() > 0)
            {
                foreach (ProdInfo r in rows)
                {
                    r.Level += 1;
                }
                s = new { iLevel = s.iLevel + 1 };
                // A cycle, such as A using B and B using A, keeps raising the same products. The
                // cap stops the loop and records the products still being raised as error data.
                if (s.iLevel > 100)
                {//层级不能超过100，否则存在异常数据
                    errorProdData = rows.ToList();
                    break;
                }
            }
            // The result is false whenever the pass counter has reached 100, including the capped
            // case, where errorProdData holds the products that were still being raised.
            return s.iLevel < 100;
        }

        /// <summary>
        /// 获取需还原产品的层级信息，排除嵌套的产品和材料关系
        /// </summary>
        /// <param name="strTempTable"></param>
        private List<ProdInfo> GetCalcLevelInfo(string strTempTable)
        {
            // 	从临时表中拿出产品的关联信息
            DynamicObjectCollection queryResult = DBUtils.ExecuteDynamicObject(this.Context, string.Format("SELECT Distinct FPRODUCTID,FMATERIALID FROM {0} WHERE FNeedRestore = 1", strTempTable));
            // Pairs are handed to PublicFunction.GetNesting. The IDs it returns are used as
            // material IDs whose restore flag is cleared.
            List<Tuple<int, int>> listProductIdAndMaterialIdCollection = new List<Tuple<int, int>>();
            foreach (DynamicObject prose in queryResult)
            {
                listProductIdAndMaterialIdCollection.Add(
                    new Tuple<int, int>(Convert.ToInt32(prose["FPRODUCTID"]),
                   Convert.ToInt32(prose["FMATERIALID"])));
            }
            HashSet<int> fProductIdAndMaterialIdHash = PublicFunction.GetNesting(listProductIdAndMaterialIdCollection);
            StringBuilder sbSql = new StringBuilder();
            {
                if (fProductIdAndMaterialIdHash.Count() > 0)
                {
                    // GetSqlWithCardinality builds the IN-list fragment for @FMATERIALID, which
                    // passes the whole ID set as a single udt_inttable parameter.
                    string strSql = Kingdee.BOS.Util.StringUtils.GetSqlWithCardinality(fProductIdAndMaterialIdHash.Count(),
                                    "@FMATERIALID", 1
                                    , true);
                    List<SqlParam> paramList1 = new List<SqlParam>();
                    paramList1.Add(new SqlParam("@FMATERIALID", KDDbType.udt_inttable, fProductIdAndMaterialIdHash.ToArray()));
                    sbSql.AppendFormat(" update {0} set FNeedRestore=0 where FMATERIALID in({1}) and FNeedRestore=1 ", strTempTable, strSql);
                    DBUtils.Execute(this.Context, sbSql.ToString(), paramList1);
                }
                //重新从临时表中拿出产品的关联信息
                queryResult = DBUtils.ExecuteDynamicObject(this.Context, string.Format("SELECT Distinct FPRODUCTID,FMATERIALID FROM {0} WHERE FNeedRestore = 1", strTempTable));

                //从返回的数据集中对行进行排序
                var sortRows = queryResult.OrderBy(m => m["FPRODUCTID"]).ThenBy(m => m["FMATERIALID"]).Select(m => new RelaInfo(int.Parse(m["FPRODUCTID"].ToString()), int.Parse(m["FMATERIALID"].ToString()))).ToList();

                // mat actually holds product IDs and prod holds material IDs. Their union gives
                // every ID on either side once, each starting at level 1 in ascending order.
                var mat = from r in sortRows
                          select r.Prod;
                var prod = from r in sortRows
                           select r.Mat;
                var all = mat.Union(prod).Distinct();
                var production = (from p in all
                                  orderby p
                                  select new ProdInfo(p, 1)).ToList();
                List<ProdInfo> errorProdData = null;
                // On failure, rows whose material is an error product lose FNeedRestore, and the
                // method calls itself on the reduced table. This repeats until CalcLevel succeeds.
                // The integer IDs are joined directly into the IN list.
                if (!CalcLevel(production, sortRows, out errorProdData))
                {
                    //把异常的产品还原成本标记为否
                    sbSql.Clear();//拼接SQL
                    var strErrorProductIDs = errorProdData.Select(p => p.Prod).ToList();
                    sbSql.AppendFormat(" update {0} set FNeedRestore=0 where FMATERIALID in({1}) and FNeedRestore=1 ", strTempTable, string.Join(",", strErrorProductIDs));
                    DBUtils.Execute(this.Context, sbSql.ToString());
                    //重新计算数据
                    production = GetCalcLevelInfo(strTempTable);
                }
                // Returns a fresh list of the ProdInfo objects whose Level values CalcLevel has
                // raised.
                return production.ToList();
            }
        }
    }
}

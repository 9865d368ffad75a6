/*
 * Builds the temporary tables that the product restore cost difference report reads, all from the
 * cost calculation data table T_CB_PRORESTORECALDATA. InsertCostCenterProductData expands the
 * selected materials into every product they reach and records each product's cost center and
 * material pairs. GetCalDataProductRangeByRecursive widens the range table with products reached
 * from materials flagged for restore, then drops products already present in the main temp table.
 * InsertCalDataToTempTable then queues the work-hour, material-usage, product total, cost item and
 * material summary inserts into one list and runs them as a single batch.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Text;
using Kingdee.BOS;
using Kingdee.BOS.App.Data;
using Kingdee.BOS.Orm.DataEntity;
using IxbeNo.FIN.App.Core;
using IxbeNo.FIN.Core;
using IxbeNo.FIN.CB.App.Core;
using IxbeNo.FIN.CB.Common.BusinessEntity;

namespace IxbeNo.FIN.CB.App.Report
{
    public partial class ProductRestoreCostDiffRpt:AbstractCBReportService
    {
        /// <summary>
        /// 插入成本中心下的所有对应产品信息
        /// </summary>
        /// <param name="strTempTable"></param>
        /// <param name="strCostCenterProductTable"></param>
        private void InsertCostCenterProductData(string strTempTable, string strCCProductRecurTable, string strCostCenterProductTable,string fromRestorMaterialTable)
        {
            //先找出产品和选择的材料ID，选择材料不能和产品ID相同
            DynamicObjectCollection productMatCol = DBUtils.ExecuteDynamicObject(this.Context, string.Format(@"SELECT  FPRODUCTID, FMATERIALID  FROM {0}   ", strTempTable));
            // Distinct product ids and material ids from the report's temp table; the hash sets
            // collapse repeated rows to one entry each.
            HashSet<long> productIds = new HashSet<long>();
            HashSet<long> materialIds = new HashSet<long>();
            foreach (DynamicObject each in productMatCol)
            {
                var productId = Convert.ToInt64(each["FPRODUCTID"]);
                var materialId = Convert.ToInt64(each["FMATERIALID"]);
                if (!productIds.Contains(productId))
                {
                    productIds.Add(productId);
                }
                if (!materialIds.Contains(materialId))
                {
                    materialIds.Add(materialId);
                }
            }
            // A material that is also listed as a product is dropped. Example: rows
            // (P1,M1),(P1,P2),(P2,M3) give products {P1,P2} and materials {M1,P2,M3}, which
            // becomes {M1,M3}.
            materialIds.RemoveWhere(p => productIds.Contains(p));//材料不能包含产品ID，即自己作为自己的组成部分

            //找出所有对应关系
            StringBuilder sbSql = new StringBuilder();
           
            sbSql.AppendFormat("  ");
            // Reads every distinct product/material pair in the selected dimension, leaving out
            // rows without a material and rows where a product lists itself.
            sbSql.AppendFormat(" SELECT  t0.FPRODUCTID,t0.FMATERIALID ");
            sbSql.AppendFormat(" FROM    T_CB_PRORESTORECALDATA t0 ");
            sbSql.AppendFormat(" INNER JOIN T_HS_OUTACCTG ACCTG ON ACCTG.FID=t0.FACCTGID ");
            sbSql.AppendFormat(" WHERE   t0.FMATERIALID>0  AND t0.FPRODUCTID<>t0.FMATERIALID  ");//材料不能包含产品ID
            sbSql.AppendFormat("        AND  ACCTG.FDIMENSIONID={0} ", FilterCondition.DimeId);
            sbSql.AppendFormat(" GROUP BY  t0.FPRODUCTID,t0.FMATERIALID ");

            DynamicObjectCollection detailProCol = DBUtils.ExecuteDynamicObject(this.Context, sbSql.ToString());
            // Maps each product id to the set of materials it uses, forming the lookup that the
            // recursive walk below follows.
            Dictionary<long, HashSet<long>> productValues = new Dictionary<long, HashSet<long>>();
            foreach (var each in detailProCol)
            {
                var productId = Convert.ToInt64(each["FPRODUCTID"]);
                var materialId = Convert.ToInt64(each["FMATERIALID"]);
                if (!productValues.ContainsKey(productId))
                {
                    var detailMaterialIds = new HashSet<long>();
                    //如果不存在，新建该产品的材料集合并添加当前材料
                    detailMaterialIds.Add(materialId);
                    productValues.Add(productId, detailMaterialIds);
                }
                else
                {
                    if (!productValues[productId].Contains(materialId))
                    {
                        productValues[productId].Add(materialId);
                    }
                }
            }
            //需求：产品包含的所有材料及材料组合
            HashSet<long> allLeafProductIds = new HashSet<long>();
            // Each remaining selected material is handed to GetAllChildMaterialIds, starting at
            // level 1, together with the product map; the ids it collects end up in
            // allLeafProductIds.
            foreach (var productId in materialIds)
            {
                GetAllChildMaterialIds(productValues, allLeafProductIds, productId, 1);
            }

            // The DataTable is named after fromRestorMaterialTable, which is the temp table that
            // BulkInserts fills with the collected product ids.
            DataTable dtProLevel = new DataTable(string.Format("{0}", fromRestorMaterialTable));
            dtProLevel.Columns.Add(new DataColumn("FPRODUCTID", typeof(long)));

            foreach (var each in allLeafProductIds)
            {
                var row = dtProLevel.NewRow();
                row["FPRODUCTID"] = each;
                dtProLevel.Rows.Add(row);
            }
            DBUtils.BulkInserts(this.Context, dtProLevel);

            //讲产品正常成本中心数据与包含在选择的材料中的数据全部插入临时表中
            List<SqlObject> needExecuteSql = new List<SqlObject>();
            StringBuilder sbSql1 = new StringBuilder();
            List<SqlParam> pars = new List<SqlParam>();

            sbSql1.Clear();
            // 获取生产成本中心中产品的所有组成材料
            sbSql1.AppendFormat(" insert /*+append*/  into {0}(FCOSTCENTERID,FPRODUCTID,FMATERIALID)", strCCProductRecurTable);
            sbSql1.AppendFormat(" select t1.FCOSTCENTERID,t1.FPRODUCTID,t1.FMATERIALID from {0} t0 inner join ", fromRestorMaterialTable);
            sbSql1.AppendLine(" (");
            // 在外面目标的成本中心内,查找材料计算表中产品对应的材料组合
            sbSql1.AppendFormat(" 	select MAX(data.FCOSTCENTERID) as FCOSTCENTERID, data.FPRODUCTID,data.FMATERIALID from {0} data", "T_CB_PRORESTORECALDATA");
            sbSql1.AppendFormat(" 	inner join {0} acctg on acctg.FID=data.FACCTGID and data.FMATERIALID>0", "T_HS_OUTACCTG");
            sbSql1.AppendFormat(" 	where acctg.FDIMENSIONID = {0}  ", FilterCondition.DimeId);

            // With no cost centers selected, no cost center filter is applied. Several ids are
            // passed as a distinct integer table parameter @FID; a single id is written straight
            // into the SQL.
            if (FilterCondition.IncludedCostCenterIds != null && FilterCondition.IncludedCostCenterIds.Length > 0)
            {
                if (FilterCondition.IncludedCostCenterIds.Length > 1)
                {
                    var sql = Kingdee.BOS.Util.StringUtils.GetSqlWithCardinality(FilterCondition.IncludedCostCenterIds.Distinct().ToList().Count, "@FID", 1, true);
                    sbSql1.AppendFormat(" AND data.FCOSTCENTERID in {0} ", sql);
                    pars.Add(new SqlParam("@FID", Kingdee.BOS.KDDbType.udt_inttable, FilterCondition.IncludedCostCenterIds.Distinct().ToArray()));
                }
                else
                {
                    sbSql1.AppendFormat(" AND data.FCOSTCENTERID={0} \n", FilterCondition.IncludedCostCenterIds.FirstOrDefault());
                }
            }
            sbSql1.AppendLine(" ");
            sbSql1.AppendLine(" 	group by data.FPRODUCTID,data.FMATERIALID");
            sbSql1.AppendLine(" )t1 on t1.FPRODUCTID=t0.FPRODUCTID ");

            needExecuteSql.Add(new SqlObject(sbSql1.ToString(), pars));

            sbSql1.Clear();
            // Reduces the rows just written to distinct cost center and product pairs for the cost
            // center product table.
            sbSql1.AppendFormat(" insert /*+append*/  into {0}(FCOSTCENTERID,FPRODUCTID)", strCostCenterProductTable);
            sbSql1.AppendFormat(" select FCOSTCENTERID,FPRODUCTID from {0} group by FCOSTCENTERID,FPRODUCTID ", strCCProductRecurTable);
            needExecuteSql.Add(new SqlObject(sbSql1.ToString(), pars));

            FINDBUtils.ExecuteBatchNoTimeOut(this.Context, needExecuteSql);
        }

        /// <summary>
        /// 如果一个产品的材料用到了另一个产品时，那么也应该把这个产品的材料计算出来
        /// </summary>
        private void GetCalDataProductRangeByRecursive(string strTempTable, string strCalDataProductRangeTable, string strCostCenterProductTable)
        {
            //为每个成本中心产品计算出他们的材料范围
            Dictionary<long, List<long>> cProMaterial = new Dictionary<long, List<long>>();
            // Loads every distinct product/material pair from the given cost center product table
            // into a product-to-material list map, which GetMaterialIdByProductId uses to follow
            // materials into the products that make them.
            StringBuilder sbSql = new StringBuilder();
            sbSql.AppendFormat(" select distinct FPRODUCTID,FMATERIALID from {0} ", strCostCenterProductTable);

            using (IDataReader reader = DBUtils.ExecuteReader(this.Context, sbSql.ToString()))
            {
                while (reader.Read())
                {
                    long productId = Convert.ToInt64(reader["FPRODUCTID"]);
                    long materialId = Convert.ToInt64(reader["FMATERIALID"]);

                    if (cProMaterial.ContainsKey(productId))
                    {
                        cProMaterial[productId].Add(materialId);
                    }
                    else
                    {
                        cProMaterial.Add(productId, new List<long>() { materialId });
                    }
                }
            }

            sbSql.Clear();
            // Starting points are the non-zero materials flagged FNeedRestoreFromCalData=1 in the
            // temp table; with none, the range table is not extended and only the final delete
            // runs.
            sbSql.AppendFormat(" select distinct FMATERIALID from {0} where FNeedRestoreFromCalData=1 and FMATERIALID>0 ", strTempTable);
            DynamicObjectCollection rangeCol = DBUtils.ExecuteDynamicObject(this.Context, sbSql.ToString());
            if (rangeCol != null && rangeCol.Count > 0)
            {
                List<long> mIds;

                #region 获取计算数据需要获取的产品
                mIds = rangeCol.Select(i => Convert.ToInt64(i["fmaterialid"])).ToList();
                // SELECT DISTINCT keeps the ids unique, which ToDictionary needs, since it throws
                // on a repeated key.
                Dictionary<long, string> allMaterialDic = mIds.ToDictionary(i => i, k => k.ToString());
                // The dictionary is passed by ref; whatever keys it holds after this call are the
                // product ids inserted into the range table below.
                GetMaterialIdByProductId(cProMaterial, mIds, ref allMaterialDic);

                //移除产品计算表中已经包含产品的材料，插入产品计算表剩余的材料组合
                sbSql.Clear();
                // Products already in the range table are read first so that the bulk insert only
                // adds ids not yet present; DISTINCT again keeps the dictionary keys unique.
                sbSql.AppendFormat(" select distinct FPRODUCTID from {0} ", strCalDataProductRangeTable);
                Dictionary<long, string> calProMaterial = new Dictionary<long, string>();
                rangeCol = DBUtils.ExecuteDynamicObject(this.Context, sbSql.ToString());
                if (rangeCol != null && rangeCol.Count > 0)
                {
                    calProMaterial = rangeCol.ToDictionary(k => Convert.ToInt64(k["FPRODUCTID"]), v => v["FPRODUCTID"].ToString());
                }
                DataTable dtPro = new DataTable(strCalDataProductRangeTable);
                dtPro.Columns.Add(new DataColumn("FPRODUCTID", typeof(long)));
                foreach (var matId in allMaterialDic.Keys)
                {
                    if (!calProMaterial.ContainsKey(matId))
                    {
                        DataRow dr = dtPro.NewRow();
                        dr["FPRODUCTID"] = matId;
                        dtPro.Rows.Add(dr);
                    }
                }
                DBUtils.BulkInserts(this.Context, dtPro);
                #endregion 获取计算数据需要获取的产品
            }

            //最后再把原始计算数据表中的对比数据移除
            sbSql.Clear();
            // Runs whether or not anything was inserted: products already in the main temp table
            // are removed from the range table, so their data is not fetched again from the
            // calculation data.
            sbSql.AppendFormat(@" DELETE FROM {0} WHERE FPRODUCTID IN(SELECT FPRODUCTID FROM {1}) ", strCalDataProductRangeTable, strTempTable);
            DBUtils.Execute(this.Context, sbSql.ToString());
        }

        #region 插入临时表数据
        /// <summary>
        /// 插入计算数据到临时表中
        /// </summary>
        /// <param name="strTempTable"></param>
        /// <param name="strCalProductRangeTable"></param>
        /// <param name="strCostCenterProductTable"></param>
        private void InsertCalDataToTempTable(string strTempTable, string strCurrDiffWorkHour, string strMaterialUsed, string strProductRangeTable, string strCalProductRangeTable, string strCostCenterProductTable)
        {
            // Every helper only appends its SQL to this list; nothing touches the database until
            // the batch call at the end. The product total statement skips a product that has any
            // row in the temp table, so it sits ahead of the cost item and material summary
            // statements in the list.
            List<SqlObject> sqlobjs = new List<SqlObject>();
            //插入完成工时和数量数据
            InsertCalCompleteWorkHourAndQtyToTable(sqlobjs, strCurrDiffWorkHour, strCalProductRangeTable, strCostCenterProductTable);

            //插入材料使用到临时表
            InsertCalMaterialUsedToTable(sqlobjs, strMaterialUsed, strCalProductRangeTable, strCostCenterProductTable);

            //插入产品合计数据
            InsertCalSumProductToTable(sqlobjs, strTempTable, strCalProductRangeTable, strCostCenterProductTable);

            //插入成本项目数据
            InsertCalCostItemToTable(sqlobjs, strTempTable, strCalProductRangeTable, strCostCenterProductTable);

            //插入产品汇总材料数据
            InsertCalSumForMaterialToTable(sqlobjs, strTempTable, strCalProductRangeTable, strCostCenterProductTable);

            //插入材料数据
            InsertCalMaterialToTable(sqlobjs, strTempTable, strCalProductRangeTable, strCostCenterProductTable);

            //插入材料明细数据
            InsertCalMaterialDetailToTable(sqlobjs, strTempTable, strProductRangeTable, strCalProductRangeTable, strCostCenterProductTable);

            FINDBUtils.ExecuteBatchWithTime(this.Context, sqlobjs); //批量执行插入sql
        }


        /// <summary>
        /// 插入完成工时，数量
        /// </summary>
        /// <param name="strCurrDiffWorkHour">完成工时数量表</param>
        /// <param name="strCalProductRangeTable">根据成本中心过滤后可计算表</param>
        /// <param name="strCostCenterProductTable">成本中心产品表</param>
        private void InsertCalCompleteWorkHourAndQtyToTable(List<SqlObject> sqlobjs, string strCurrDiffWorkHour, string strCalProductRangeTable, string strCostCenterProductTable)
        {
            StringBuilder sbSql = new StringBuilder();
            // The text is a template: {0} and {1} are left for the string.Format calls below. The
            // table names in the following lines are filled in right away by their own
            // AppendFormat calls, but the '{1}' added by AppendLine survives as a placeholder.
            sbSql.AppendLine(" INSERT /*+append*/ INTO {0} (FPRODUCTID,FCOMPLETEHOUR,FCOMPLETEQTY,FISCURPERIOD) \n");
            sbSql.AppendLine(" select T0.FPRODUCTID,SUM(T0.FCOMPLETEHOUR) AS FCOMPLETEHOUR,SUM(T0.FCOMPLETEQTY) AS FCOMPLETEQTY,{1} AS FISCURPERIOD \n");

            sbSql.AppendFormat(@" FROM {0} T0 ", "T_CB_RESTORECURRDIFFWORKHOUR");
            sbSql.AppendFormat(@" INNER JOIN {0} T1 ON T1.FCOSTCENTERID=T0.FCOSTCENTERID AND T1.FPRODUCTID=T0.FPRODUCTID ", strCostCenterProductTable);
            sbSql.AppendFormat(@" INNER JOIN {0} T2 ON T2.FPRODUCTID=T1.FPRODUCTID ", strCalProductRangeTable);

            // A product already holding a row for the same FISCURPERIOD value in the work-hour
            // table is not inserted again.
            sbSql.AppendFormat(@" where NOT EXISTS(SELECT 1 FROM {0} where FPRODUCTID=t0.FPRODUCTID  ", strCurrDiffWorkHour);
            sbSql.AppendLine(@" and FISCURPERIOD='{1}')");
            sbSql.AppendFormat(@" GROUP BY T0.FPRODUCTID ");

            List<SqlParam> pars1 = new List<SqlParam>();
            List<SqlParam> pars2 = new List<SqlParam>();

            // The template runs twice, first with FISCURPERIOD 1 and then with 0. Each run sums
            // completed hours and quantities per product over the cost center pairs in the product
            // range.
            sqlobjs.Add(new SqlObject(string.Format(sbSql.ToString(), strCurrDiffWorkHour, 1), pars1));
            sqlobjs.Add(new SqlObject(string.Format(sbSql.ToString(), strCurrDiffWorkHour, 0), pars2));
        }

        /// <summary>
        /// 插入材料使用数据到SQL
        /// </summary>
        /// <param name="sqlobjs"></param>
        private void InsertCalMaterialUsedToTable(List<SqlObject> sqlobjs, string strMaterialUsed, string strCalProductRangeTable, string strCostCenterProductTable)
        {
            StringBuilder sbSql = new StringBuilder();
            string costItem = string.Empty;

            // In cost item mode, FCOSTITEMID is added in the same way to the insert column list,
            // the select list and the GROUP BY, so the three parts stay aligned; in any other mode
            // all three leave it out.
            if (FilterCondition.ShowWay == CBCA_RptCostShowType_Restore.ByCostItem)
            {
                costItem = ",calData.FCOSTITEMID";
            }

            sbSql.AppendFormat(" INSERT INTO {0} (FPRODUCTID,FMATERIALID,FEXPTYPE {1},FCURRCOMPLETEQTY,FDIFFCOMPLETEQTY) ", strMaterialUsed
                , string.IsNullOrEmpty(costItem) ? string.Empty : ",FCOSTITEMID");
            sbSql.AppendFormat(" select T0.FPRODUCTID,T0.FMATERIALID,T0.FEXPTYPE {0}", costItem);
            sbSql.AppendFormat(" ,sum(T0.FCURRCOMPLETEQTY) as FCURRCOMPLETEQTY"); //将差异修正前材料消耗数量插入完成数量
            sbSql.AppendFormat(" ,sum(T0.FCURRCOMPLETEQTY) as FDIFFCOMPLETEQTY"); //将新算法数量（这里第一步先将正常成本里的材料使用数据到底部进去）
            sbSql.AppendFormat(" from {0} calData", "T_CB_PRORESTORECALDATA");
            sbSql.AppendFormat(" inner join {0} Th on Th.FPRODUCTID=calData.FPRODUCTID and Th.FCOSTCENTERID=calData.FCOSTCENTERID ", "T_CB_RESTORECURRDIFFWORKHOUR");
            sbSql.AppendFormat(" inner join {0} T0 on T0.FPRODUCTID=calData.FPRODUCTID and T0.FCOSTCENTERID=calData.FCOSTCENTERID and T0.FMATERIALID=calData.FMATERIALID and T0.FEXPTYPE=calData.FEXPTYPE", "T_CB_RESTOREMATERIALUSED");
            sbSql.AppendFormat(" INNER JOIN {0} T1 ON T1.FCOSTCENTERID=T0.FCOSTCENTERID AND T1.FPRODUCTID=T0.FPRODUCTID ", strCostCenterProductTable);
            sbSql.AppendFormat(" INNER JOIN {0} T2 ON T2.FPRODUCTID=T1.FPRODUCTID ", strCalProductRangeTable);
            // Restricts the data to dimensions of the account system, finance org and accounting
            // policy chosen in the filter.
            sbSql.AppendFormat(" inner join T_HS_OUTACCTG u0 on u0.FID=calData.FACCTGID ");
            //不是正常成本维度，就是还原成本分析中的维度
            sbSql.AppendFormat(" INNER JOIN {0} u1 ON u1.FDIMENSIONID=u0.FDIMENSIONID and u1.FACCTSYSTEMID= {1} and u1.FFINORGID={2} and u1.FACCTPOLICYID={3}"
                , "T_HS_CALDIMENSIONS"
                , this.FilterCondition.AcntSystemId
                , this.FilterCondition.AcntOrgId
                , this.FilterCondition.AcntPolicyId);
            // 此处可能会出现，完工数量为0的材料
            sbSql.AppendFormat(" left join {0} T3 ON T3.FPRODUCTID=T0.FPRODUCTID and T3.FMATERIALID=T0.FMATERIALID", strMaterialUsed);
            // Only LineType10 rows are used. Because of the left join to strMaterialUsed, a
            // product/material pair already there has T3 ids equal to T0 ids and fails the
            // inequality, so only pairs not yet in that table are inserted.
            sbSql.AppendFormat(" where calData.FLINEDATATYPE ={0} and isnull(T3.FPRODUCTID,0)!=isnull(T0.FPRODUCTID,0) and isnull(T3.FMATERIALID,0)!=isnull(T0.FMATERIALID,0)", (int)CBCA_CalLineType.LineType10);
            // Only the material, PHS and prepare expense types are kept; the enum values are
            // written as quoted strings to match the column.
            sbSql.AppendFormat(" and calData.FEXPTYPE in ('{0}','{1}','{2}')", (int)CBCA_CostExpTypeType.MaterialType, (int)CBCA_CostExpTypeType.PHSType, (int)CBCA_CostExpTypeType.PerpareType);
            sbSql.AppendFormat(" GROUP BY T0.FPRODUCTID,T0.FMATERIALID,T0.FEXPTYPE {0} ", costItem);

            sqlobjs.Add(new SqlObject(sbSql.ToString(), new List<SqlParam>()));
        }
        #endregion 插入临时表数据


        #region 插入材料合计行和产品合计行和成本科目行到临时表中
        /// <summary>
        /// 插入产品的合计行数据到临时表中
        /// </summary>
        /// <param name="sqlobjs"></param>
        private void InsertCalSumProductToTable(List<SqlObject> sqlobjs, string strTempTable, string strCalProductRangeTable, string strCostCenterProductTable)
        {
            StringBuilder sbSql = new StringBuilder();
            // The insert column list for strTempTable comes from GetInsertSqlByAmount, and the
            // select columns below follow the same order. This statement writes one LineType40
            // total row per product, with cost item, material and expense item set to 0.
            sbSql.AppendFormat(GetInsertSqlByAmount(strTempTable));
            sbSql.AppendFormat(" SELECT T0.FPRODUCTID,MAX(T0.FBASICUNITID) AS FBASICUNITID,0 AS FCOSTITEMID,' ' AS FCOSTITEMID_FNUMBER,0 AS FMATERIALID,0 AS FEXPENSEITEMID, \n");
            sbSql.AppendFormat(" 0 AS FCURRUSEDHOUR,0 AS FCURRPRICE,SUM(T0.FCURRCOSTAMOUNT) AS FCURRCOSTAMOUNT, SUM(T0.FCURRCOSTAMOUNT) as  FAMOUNT , \n");
            sbSql.AppendFormat(" 0 AS FDIFFUSEDHOUR,0 AS FDIFFPRICE,SUM(T0.FCURRCOSTAMOUNT) AS FCURRCOSTAMOUNT, SUM(T0.FCURRCOSTAMOUNT) as  FAMOUNT , \n");
            sbSql.AppendFormat(" 0 AS FQUANTITYDIFF,0 AS FPRICEDIFF,0 AS FTOTALDIFFAMOUNT, \n");
            sbSql.AppendFormat(" MAX(T0.FQTYDIGITS) AS FQTYDIGITS,MAX(T0.FPRICEDIGITS) AS FPRICEDIGITS,MAX(T0.FAMOUNTDIGITS) AS FAMOUNTDIGITS,'0' AS FEXPTYPE,{0} AS FLINEDATATYPE \n", (int)CBCA_CalLineType.LineType40);
            // ROW_NUMBER numbers the rows of each statement separately, from 1 in product order,
            // so FIDENTITYID values can repeat between the total, cost item and material summary
            // inserts.
            sbSql.AppendFormat(" ,(ROW_NUMBER() OVER(ORDER BY T0.FPRODUCTID)) AS FIDENTITYID,0 as FSELECTTYPE \n");
            sbSql.AppendFormat(" FROM {0} T0 \n", "T_CB_PRORESTORECALDATA");
            sbSql.AppendFormat(" INNER JOIN {0} T1 ON T1.FPRODUCTID=T0.FPRODUCTID ", strCalProductRangeTable);
            sbSql.AppendFormat(" INNER JOIN {0} T2 ON T2.FCOSTCENTERID=T0.FCOSTCENTERID AND T2.FPRODUCTID=T1.FPRODUCTID ", strCostCenterProductTable);
            sbSql.AppendFormat(" WHERE T0.FLINEDATATYPE={0}  ", (int)CBCA_CalLineType.LineType40);
            // The check matches any row of the product already in the temp table, not only total
            // rows.
            sbSql.AppendFormat(" AND NOT EXISTS(SELECT 1 FROM {0} where FPRODUCTID=t0.FPRODUCTID) ", strTempTable); //已经包含产品行的成本策略不在重复插入
            sbSql.AppendFormat(" GROUP BY T0.FPRODUCTID ");

            sqlobjs.Add(new SqlObject(sbSql.ToString(), new List<SqlParam>()));
        }

        /// <summary>
        /// 插入成本项目行数据到临时表中
        /// </summary>
        /// <param name="sqlobjs"></param>
        private void InsertCalCostItemToTable(List<SqlObject> sqlobjs, string strTempTable, string strCalProductRangeTable, string strCostCenterProductTable)
        {
            // Runs only when the report is shown by cost item.
            if (FilterCondition.ShowWay != CBCA_RptCostShowType_Restore.ByCostItem)
            {
                return;
            }

            StringBuilder sbSql = new StringBuilder();
            sbSql.AppendFormat(GetInsertSqlByAmount(strTempTable));
            // Writes one LineType30 row per product and cost item, built from source rows with
            // FSELECTTYPE LineType10 and marked with FSELECTTYPE LineType10. The inner join to
            // T_HS_COSTITEM supplies the cost item number and drops rows whose cost item is not
            // found there.
            sbSql.AppendFormat(" SELECT T0.FPRODUCTID,MAX(T0.FBASICUNITID) AS FBASICUNITID,T0.FCOSTITEMID,COSTITEM.FNUMBER AS FCOSTITEMID_FNUMBER,0 AS FMATERIALID,0 AS FEXPENSEITEMID, \n");
            sbSql.AppendFormat(" 0 AS FCURRUSEDHOUR,0 AS FCURRPRICE,SUM(T0.FCURRCOSTAMOUNT) AS FCURRCOSTAMOUNT,SUM(T0.FCURRCOSTAMOUNT) AS FAMOUNT, \n");
            sbSql.AppendFormat(" 0 AS FDIFFUSEDHOUR,0 AS FDIFFPRICE,SUM(T0.FCURRCOSTAMOUNT) AS FCURRCOSTAMOUNT,SUM(T0.FCURRCOSTAMOUNT) AS FAMOUNT, \n");
            sbSql.AppendFormat(" 0 AS FQUANTITYDIFF,0 AS FPRICEDIFF,0 AS FTOTALDIFFAMOUNT, \n");
            sbSql.AppendFormat(" MAX(T0.FQTYDIGITS) AS FQTYDIGITS,MAX(T0.FPRICEDIGITS) AS FPRICEDIGITS,MAX(T0.FAMOUNTDIGITS) AS FAMOUNTDIGITS,'2' AS FEXPTYPE,{0} AS FLINEDATATYPE \n", (int)CBCA_CalLineType.LineType30);
            sbSql.AppendFormat(" ,(ROW_NUMBER() OVER(ORDER BY T0.FPRODUCTID)) AS FIDENTITYID,{0} as FSELECTTYPE \n", (int)CBCA_CalLineType.LineType10);
            sbSql.AppendFormat(" FROM {0} T0 \n", "T_CB_PRORESTORECALDATA");
            sbSql.AppendFormat(" INNER JOIN {0} T1 ON T1.FPRODUCTID=T0.FPRODUCTID ", strCalProductRangeTable);
            sbSql.AppendFormat(" INNER JOIN {0} T2 ON T2.FCOSTCENTERID=T0.FCOSTCENTERID AND T2.FPRODUCTID=T1.FPRODUCTID ", strCostCenterProductTable);
            sbSql.AppendFormat(" INNER JOIN {0} COSTITEM ON COSTITEM.FCOSTITEMID=T0.FCOSTITEMID", "T_HS_COSTITEM");
            sbSql.AppendFormat(" WHERE T0.FSELECTTYPE={0} ", (int)CBCA_CalLineType.LineType10);
            // A product is skipped if it already has a LineType30 row marked LineType10 in the
            // temp table.
            sbSql.AppendFormat(" AND NOT EXISTS(SELECT 1 FROM {0} where FPRODUCTID=t0.FPRODUCTID and FLINEDATATYPE={1} and FSELECTTYPE={2}) "
                , strTempTable, (int)CBCA_CalLineType.LineType30, (int)CBCA_CalLineType.LineType10); //已经包含产品科目行的成本策略不在重复插入
            sbSql.AppendFormat(" GROUP BY T0.FPRODUCTID,T0.FCOSTITEMID,COSTITEM.FNUMBER ");

            sqlobjs.Add(new SqlObject(sbSql.ToString(), new List<SqlParam>()));
        }


        /// <summary>
        /// 插入表头直接材料等汇总到产品行到临时表中
        /// </summary>
        /// <param name="sqlobjs"></param>
        private void InsertCalSumForMaterialToTable(List<SqlObject> sqlobjs, string strTempTable, string strCalProductRangeTable, string strCostCenterProductTable)
        {
            // Runs only in Normal show mode and only when materials are to be shown.
            if (FilterCondition.ShowWay != CBCA_RptCostShowType_Restore.Normal || !FilterCondition.IsShowMaterial)
            {
                return;
            }

            StringBuilder sbSql = new StringBuilder();

            sbSql.AppendFormat(GetInsertSqlByAmount(strTempTable));
            // Writes one LineType30 row per product and expense type, taken from source rows with
            // FSELECTTYPE LineType20 and marked LineType20, with cost item and material left at 0.
            sbSql.AppendFormat(" SELECT T0.FPRODUCTID,MAX(T0.FBASICUNITID) AS FBASICUNITID,0 AS FCOSTITEMID,' ' AS FCOSTITEMID_FNUMBER,0 AS FMATERIALID,0 AS FEXPENSEITEMID, \n");
            sbSql.AppendFormat(" 0 AS FCURRUSEDHOUR,0 AS FCURRPRICE,SUM(T0.FCURRCOSTAMOUNT) AS FCURRCOSTAMOUNT,SUM(T0.FCURRCOSTAMOUNT) AS FCAMOUNT ,\n");
            sbSql.AppendFormat(" 0 AS FDIFFUSEDHOUR,0 AS FDIFFPRICE,SUM(T0.FCURRCOSTAMOUNT) AS FCURRCOSTAMOUNT,SUM(T0.FCURRCOSTAMOUNT) AS FCAMOUNT , \n");
            sbSql.AppendFormat(" 0 AS FQUANTITYDIFF,0 AS FPRICEDIFF,0 AS FTOTALDIFFAMOUNT, \n");
            sbSql.AppendFormat(" MAX(T0.FQTYDIGITS) AS FQTYDIGITS,MAX(T0.FPRICEDIGITS) AS FPRICEDIGITS,MAX(T0.FAMOUNTDIGITS) AS FAMOUNTDIGITS,T0.FEXPTYPE,{0} AS FLINEDATATYPE \n", (int)CBCA_CalLineType.LineType30);
            sbSql.AppendFormat(" ,(ROW_NUMBER() OVER(ORDER BY T0.FPRODUCTID)) AS FIDENTITYID,{0} as FSELECTTYPE \n", (int)CBCA_CalLineType.LineType20);
            sbSql.AppendFormat(" FROM {0} T0 \n", "T_CB_PRORESTORECALDATA");
            sbSql.AppendFormat(" INNER JOIN {0} T1 ON T1.FPRODUCTID=T0.FPRODUCTID ", strCalProductRangeTable);
            sbSql.AppendFormat(" INNER JOIN {0} T2 ON T2.FCOSTCENTERID=T0.FCOSTCENTERID AND T2.FPRODUCTID=T1.FPRODUCTID ", strCostCenterProductTable);
            sbSql.AppendFormat(" WHERE T0.FSELECTTYPE={0} ", (int)CBCA_CalLineType.LineType20);
            // A product is skipped if it already has a LineType30 row marked LineType20 in the
            // temp table. Together with the FSELECTTYPE value, this keeps these rows apart from
            // the cost item rows written in cost item mode.
            sbSql.AppendFormat(" AND NOT EXISTS(SELECT 1 FROM {0} where FPRODUCTID=t0.FPRODUCTID and FLINEDATATYPE={1} and FSELECTTYPE={2}) "
                , strTempTable, (int)CBCA_CalLineType.LineType30, (int)CBCA_CalLineType.LineType20); //已经包含产品科目行的成本策略不在重复插入
            sbSql.AppendFormat(" GROUP BY T0.FPRODUCTID,T0.FEXPTYPE");

            sqlobjs.Add(new SqlObject(sbSql.ToString(), new List<SqlParam>()));
        }
        #endregion 插入材料合计行和产品合计行和成本科目行到临时表中
    }
}

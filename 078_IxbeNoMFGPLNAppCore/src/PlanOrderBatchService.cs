/*
 * Finds and loads plan orders (PLN_PLANORDER) for batch handling. GetPoByFilter turns the filter's
 * sort rows into ORDER BY terms and uses BuildFilterStr to get WHERE fragments, extra joins and
 * SQL parameters. It runs the id query, keeps only ids the user may see, loads the full objects
 * and returns them in query order. SortPoOrder reorders a given id set by a comma-separated sort
 * string, and NormalizeSortTerm keeps only plain column names with an optional ASC/DESC.
 * GetApprovePoId picks the ids whose status is B. No state is kept between calls, and each method
 * loads the form metadata itself.
 */
using Kingdee.BOS;
using Kingdee.BOS.Core;
using Kingdee.BOS.Core.CommonFilter;
using Kingdee.BOS.Core.Metadata;
using Kingdee.BOS.Core.Metadata.FieldElement;
using Kingdee.BOS.Orm;
using Kingdee.BOS.Orm.DataEntity;
using Kingdee.BOS.Util;
using IxbeNo.Core.MFG.EntityHelper;
using IxbeNo.MFG.App;
using IxbeNo.MFG.Contracts.PLN;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Text.RegularExpressions;

namespace IxbeNo.MFG.PLN.App.Core
{
    /// <summary>
    /// Stateless implementation of IPlanOrderBatchService, so one instance can serve every call.
    /// </summary>
    public class PlanOrderBatchService : IPlanOrderBatchService
    {
        /// <summary>
        /// Builds one SQL statement that selects t0.fid: fixed joins, optional material sort joins,
        /// then the filter joins, the WHERE fragments and ORDER BY. It runs the statement, applies
        /// data permission, loads the permitted orders and returns them in the order the SQL
        /// produced. An empty list comes back when nothing passes permission or nothing loads.
        /// </summary>
        public IEnumerable<DynamicObject> GetPoByFilter(Context ctx, FilterParameter filterParam)
        {
            List<DynamicObject> result = new List<DynamicObject>();
            var headMetadata = AppServiceContext.MetadataService.Load(ctx, "PLN_PLANORDER", true) as FormMetadata;
            // Only header fields with a non-empty Suffix are kept. A sort key found among them is
            // qualified with the tb alias, and any other key gets t0.
            List<Field> poHeadFields = headMetadata.BusinessInfo.GetFieldList()
                .Where(w => w.EntityKey.EqualsIgnoreCase("FBillHead") && !w.Suffix.IsNullOrEmpty()).ToList();

            // Grouping by Key first stops ToDictionary from throwing when two fields share a key.
            // Only the presence of a key is used later, not the table name stored with it.
            Dictionary<string, string> fieldDictionary = poHeadFields.GroupBy(g => g.Key)
                .ToDictionary(x => x.Key, y => y.FirstOrDefault().TableName);

            //排序字段
            List<string> orderbyArray = new List<string>();
            if(!filterParam.SortRows.IsEmpty())
            {
                var linkTableName = string.Empty;
                foreach (var sortItem in filterParam.SortRows)
                {
                    string sortKey = sortItem.SortField.Key;
                    // The SortType enum name is appended as it is, as the sort direction.
                    string sortStyle = sortItem.SortType.ToString();
                    if (fieldDictionary.TryGetValue(sortKey, out linkTableName))
                    {
                        // For example, a key found in the dictionary gives "tb.<key> <SortType
                        // name>".
                        orderbyArray.Add($"tb.{sortKey} {sortStyle}");
                    }
                    else
                    {
                        orderbyArray.Add($"t0.{sortKey} {sortStyle}");
                    }
                }
            }

            StringBuilder sbSql = new StringBuilder();
            List<SqlParam> sqlParams = new List<SqlParam>();
            // The inner joins drop any order that has no material row, no tb row or no material
            // plan row. t1 is needed for the number range and master id filters, and t2 for the
            // plan area filter.
            sbSql.AppendLine(@"select t0.fid from T_PLN_PLANORDER t0 inner join t_bd_material t1 on t0.fmaterialid = t1.fmaterialid");
            sbSql.AppendLine(@" inner join t_pln_planorder_b tb on t0.fid=tb.fid ");
            sbSql.AppendLine(@" inner join t_bd_materialplan t2 on t1.fmaterialid = t2.fmaterialid "); //for:物料计划组织
            // Matching with > 0 works because every term starts with "tb." or "t0.", so the text
            // can never sit at index 0. "t0.FMaterialId.FNumber Asc" splits into
            // ["t0.FMaterialId.FNumber", "Asc"] and becomes "TM.FNumber Asc". A term with no space
            // keeps the database's default direction.
            var materialColumn = orderbyArray.Where(w => w.IndexOf("FMaterialId.FNumber", StringComparison.OrdinalIgnoreCase) > 0).FirstOrDefault();
            if (!materialColumn.IsNullOrEmptyOrWhiteSpace())
            {
                int index = orderbyArray.IndexOf(materialColumn);
                string[] arrSortParam = materialColumn.Split(' ');
                if (arrSortParam.Length >= 2)
                    orderbyArray[index] = string.Format("TM.FNumber {0}", arrSortParam[1]);
                else orderbyArray[index] = "TM.FNumber";
                // The TM join is added only when a material-number sort is requested, so normal
                // queries skip it.
                sbSql.AppendLine(" INNER JOIN T_BD_MATERIAL TM ON TM.FMATERIALID = T0.FMATERIALID ");
            }
            var materialNameColumn = orderbyArray.Where(w => w.IndexOf("FMaterialId.FName", StringComparison.OrdinalIgnoreCase) > 0).FirstOrDefault();
            if (!materialNameColumn.IsNullOrEmptyOrWhiteSpace())
            {
                int index = orderbyArray.IndexOf(materialNameColumn);
                string[] arrSortParam = materialNameColumn.Split(' ');
                if (arrSortParam.Length >= 2)
                    orderbyArray[index] = string.Format("TML.FName {0}", arrSortParam[1]);
                else orderbyArray[index] = "TML.FName";
                // A LEFT JOIN on the user's locale LCID keeps orders whose material has no name
                // row in that language, with TML.FName as null.
                sbSql.AppendFormat(" LEFT JOIN T_BD_MATERIAL_L TML ON TML.FMATERIALID = T0.FMATERIALID AND TML.FLOCALEID={0} ", ctx.UserLocale.LCID).AppendLine();
            }
            
            //获取过滤条件语句
            string linkSql = string.Empty;
            // Returns fragments that each start with "and", plus linkSql with extra inner joins
            // for large id lists. Those joins must come before WHERE because they refer to t0 and
            // t1.
            string filterStr = BuildFilterStr(ctx, filterParam, out sqlParams, out linkSql);
            if (!linkSql.IsNullOrEmptyOrWhiteSpace())
            {
                sbSql.AppendLine(linkSql);
            }
            // "1=1" lets every filter fragment begin with "and", even when it is the first
            // condition.
            sbSql.AppendLine(" where 1=1 ");
            sbSql.AppendLine(filterStr);

            if (!orderbyArray.IsEmpty())
            {
                var orderbyString = string.Join(",", orderbyArray);
                sbSql.AppendFormat(" order by {0} ", orderbyString).AppendLine();
            }
            //显示权限过滤
            var poOrderInstances = AppServiceContext.DbUtils.ExecuteDynamicObject(ctx, sbSql.ToString(), sqlParams.ToArray()).Select(o => o.DynamicObjectType.Properties[0].GetValue(o)).ToArray();
            // Removes the ids the current user may not see in PLN_PLANORDER.
            var permitedpoOrderKeys = MFGLicenseVerifier.GetFilterDataByPermisson(ctx, "PLN_PLANORDER", poOrderInstances);
            if (permitedpoOrderKeys.IsEmpty()) return result;

            // Load gets only the permitted ids. The dictionary built below puts the results back
            // into SQL order instead of keeping Load's order.
            DynamicObject[] pesSrc = AppServiceContext.ViewService.Load(ctx, permitedpoOrderKeys.ToArray(),
                headMetadata.BusinessInfo.GetDynamicObjectType());

            if (pesSrc.IsEmpty()) return result;

            // Grouping by Id, with 0 when it is missing, keeps ToDictionary from failing on
            // repeated ids.
            var dict = pesSrc.GroupBy(g => g.GetDynamicValue("Id", 0L)).ToDictionary(d => d.Key, v => v.First());

            //按输入参数要求查询结果集顺序返回
            foreach (var id in poOrderInstances)
            {
                // Ids that were filtered out by permission or did not load are simply skipped, so
                // the result is the SQL order limited to what loaded.
                var longId = Convert.ToInt64(id);
                if (dict.TryGetValue(longId, out var poOrder))
                {
                    result.Add(poOrder);
                }
            }           
            return result;
        }

        /// <summary>
        /// 排序计划订单
        /// </summary>
        /// <param name="ctx"></param>
        /// <param name="strSort"></param>
        /// <param name="poOrderPkId"></param>
        /// <returns></returns>
        public IEnumerable<DynamicObject> SortPoOrder(Context ctx, string strSort, List<object> poOrderPkId)
        {
            // The public entry point just passes the call to ExtSortPoOrder.
            return this.ExtSortPoOrder(ctx, strSort, poOrderPkId);
        }

        /// <summary>
        /// 排序计划订单
        /// </summary>
        /// <param name="ctx"></param>
        /// <param name="strSort"></param>
        /// <param name="lstPkId"></param>
        /// <returns></returns>
        private List<DynamicObject> ExtSortPoOrder(Context ctx, string strSort, List<object> lstPkId)
        {
            List<DynamicObject> objCols = new List<DynamicObject>();
            var headMetadata = AppServiceContext.MetadataService.Load(ctx, "PLN_PLANORDER", true) as FormMetadata;
            // The string is split on commas and each term is normalized; terms that fail are
            // dropped. "FBillNo desc, FDate" gives "ORDER BY A.FBillNo desc, A.FDate". If every
            // term fails, sortTerms is empty and the else branch runs.
            var sortTerms = string.IsNullOrWhiteSpace(strSort)
                ? new string[0]
                : strSort.Split(new string[] { "," }, StringSplitOptions.RemoveEmptyEntries)
                    .Select(NormalizeSortTerm).Where(t => t != null).ToArray();
            if (sortTerms.Length > 0)
            {
                List<SqlParam> sqlParams = new List<SqlParam>();

                // The count of distinct ids goes to GetSqlWithCardinality, which gives the table
                // expression read as B from the @FID table parameter. The inner join drops ids
                // that have no T_PLN_PLANORDER row.
                string sqlstr = $@"SELECT A.FID FROM T_PLN_PLANORDER A INNER JOIN {
                    lstPkId.Distinct().Count().GetSqlWithCardinality("@FID ", 1, true) } B ON A.FID = B.FID ORDER BY A.{string.Join(", A.", sortTerms)}";

                // The same distinct id set is passed as an integer table parameter, so it matches
                // the count used above.
                sqlParams.Add(new SqlParam("@FID", KDDbType.udt_inttable, lstPkId.Distinct().ToArray()));
                var pkIds = AppServiceContext.DbUtils.ExecuteDynamicObject(ctx, sqlstr, sqlParams.ToArray()).Select(o => o.DynamicObjectType.Properties[0].GetValue(o)).ToArray();                                
                // The ids come back in ORDER BY order and are loaded through the cache-backed
                // loader.
                objCols = MFGDataManagerUtil.LoadDataWithCache(ctx, pkIds, headMetadata.BusinessInfo.GetDynamicObjectType(), true, (OperateOption)null).ToList();
            }
            else
            {
                // With no usable sort term, the ids are loaded exactly as given, with no duplicate
                // removal and no existence check in SQL.
                objCols = MFGDataManagerUtil.LoadDataWithCache(ctx, lstPkId.ToArray(), headMetadata.BusinessInfo.GetDynamicObjectType(), true, (OperateOption)null).ToList();                
            }

            return objCols;
        }

        /// <summary>
        /// Accepts one or two whitespace-separated words: an identifier made of letters, digits or
        /// underscores that does not start with a digit, and then ASC or DESC in any case. It
        /// returns them joined by one space, otherwise null. "  FDate   DESC " gives "FDate DESC".
        /// "A.FDate", "FDate DESC X" and "FDate DOWN" each give null.
        /// </summary>
        private static string NormalizeSortTerm(string term)
        {
            var parts = term.Split(new[] { ' ', '\t', '\r', '\n' }, StringSplitOptions.RemoveEmptyEntries);
            if (parts.Length == 0 || parts.Length > 2 || !Regex.IsMatch(parts[0], @"^[A-Za-z_][A-Za-z0-9_]*$"))
            {
                return null;
            }
            if (parts.Length == 2
                && !string.Equals(parts[1], "ASC", StringComparison.OrdinalIgnoreCase)
                && !string.Equals(parts[1], "DESC", StringComparison.OrdinalIgnoreCase))
            {
                return null;
            }
            return string.Join(" ", parts);
        }

        /// <summary>
        /// Reads the keys of filterParam.CustomFilter and adds one "and ..." fragment for each
        /// condition that is set. sqlParams is always a new list, and tmpTblSql gets the inner
        /// joins used for large id sets; it is an empty string when none are needed.
        /// </summary>
        private string BuildFilterStr(Context ctx, FilterParameter filterParam, out List<SqlParam> sqlParams, out string tmpTblSql)
        {
            StringBuilder sbSql = new StringBuilder();
            var filter = filterParam.CustomFilter;                      
            sqlParams = new List<SqlParam>();
            StringBuilder tmpTblHelper = new StringBuilder();
            tmpTblSql = string.Empty;
            //工作中心
            var workshopIds = filter["WorkShopId"] as DynamicObjectCollection;
            if (!workshopIds.IsEmpty())
            {
                // Workshop ids are made distinct first. One id uses a scalar parameter, 2–49 ids
                // become a literal IN list, and 50 or more join an integer table parameter aliased
                // tt1.
                var uniqueIds = workshopIds.Select(s => s.GetDynamicValue("WorkShopId_Id", 0L)).Distinct().ToList();
                if (uniqueIds.Count == 1)
                {
                    sbSql.AppendLine(@" and t0.FPrdDeptId = @WorkShopId ");
                    sqlParams.Add(new SqlParam("@WorkShopId", KDDbType.Int64, uniqueIds[0]));
                }
                else if (uniqueIds.Count < 50)
                {
                    sbSql.AppendFormat(@" and t0.FPrdDeptId in ({0}) ", string.Join(",", uniqueIds));
                }
                else if (uniqueIds.Count >= 50)
                {
                    tmpTblHelper.AppendFormat(" inner join {0} tt1 on tt1.fid = t0.FPrdDeptId ", uniqueIds.Count.GetSqlWithCardinality("@WorkShopId", 1, true));
                    sqlParams.Add(new SqlParam("@WorkShopId", KDDbType.udt_inttable, uniqueIds.ToArray()));
                }
            }

            //供应组织索引加速管控                                
            var supplyOrgIds = filter["SupplyOrgId"] as DynamicObjectCollection;
            // The default " and 1=0 " makes the query return nothing unless supply orgs are chosen
            // or the permission lookup returns orgs.
            string sqlSupplayOrgId = " and 1=0 ";
            if (!supplyOrgIds.IsEmpty())
            {
                sqlSupplayOrgId = string.Format(" and t0.FSupplyOrgId in ({0}) ", string.Join(",", supplyOrgIds.Select(o => o["SupplyOrgId_Id"])));
            }
            else
            {
                //给出管控组织权限（分布式）
                var permissionOrgIds = AppServiceContext.PermissionService.GetPermissionOrg(ctx, new Kingdee.BOS.Core.Permission.BusinessObject
                { Id = "PLN_PLANORDER" }, "f323992d896745fbaab4a2717c79ce2e");
                if (!ListUtils.IsEmpty(permissionOrgIds))
                {
                    sqlSupplayOrgId = $" and t0.FSupplyOrgId in ({string.Join(",", permissionOrgIds)}) ";
                }
            }
            // Always appended, so there is always a supply org condition on t0.FSupplyOrgId.
            sbSql.AppendLine(sqlSupplayOrgId);   //供应组织索引加速管控

            //需求组织
            var demandOrgIds = filter["DemandOrgId"] as DynamicObjectCollection;
            if (!demandOrgIds.IsEmpty())
            {
                sbSql.AppendFormat(" and t0.FDemandOrgId in ({0}) ", string.Join(",", demandOrgIds.Select(o => o["DemandOrgId_Id"])));
            }

            //完工日期           
            var startTime = filter["StartDate"] as DateTime?;
            if (startTime.HasValue)
            {
                sqlParams.Add(new SqlParam("@StartTime", KDDbType.DateTime, startTime));
                sbSql.AppendLine(" and t0.FFirmFinishDate>=@StartTime ");
            }
            var endTime = filter["EndDate"] as DateTime?;
            if (endTime.HasValue)
            {
                sqlParams.Add(new SqlParam("@EndTime", KDDbType.DateTime, endTime));
                sbSql.AppendLine(" and t0.FFirmFinishDate<=@EndTime ");
            }
            //开工日期
            var startPurDate = filter["StartPurDate"] as DateTime?;
            if(startPurDate.HasValue)
            {
                sqlParams.Add(new SqlParam("@StartTime2", KDDbType.DateTime, startPurDate));
                sbSql.AppendLine(" and t0.FFirmStartDate>=@StartTime2 ");
            }
            var endPurDate = filter["EndPurDate"] as DateTime?;
            if (endPurDate.HasValue)
            {
                sqlParams.Add(new SqlParam("@EndTime2", KDDbType.DateTime, endPurDate));
                sbSql.AppendLine(" and t0.FFirmStartDate<=@EndTime2 ");
            }

            //物料代码范围           
            var startMaterialNumber = filter["MaterialNumberStart"] as DynamicObject;
            // The material number range compares t1.FNumber as strings, with both ends inclusive;
            // either end can be given alone.
            if (!startMaterialNumber.IsNullOrEmpty())
            {
                sqlParams.Add(new SqlParam("@StartNumber", KDDbType.String, startMaterialNumber["Number"]));
                sbSql.AppendLine(" and t1.FNumber>=@StartNumber ");
            }
            var endMaterialNumber = filter["MaterialNumberEnd"] as DynamicObject;
            if ((!endMaterialNumber.IsNullOrEmpty()))
            {
                sqlParams.Add(new SqlParam("@EndNumber", KDDbType.String, endMaterialNumber["Number"]));
                sbSql.AppendLine(" and t1.FNumber<=@EndNumber ");
            }

            //计划区域            
            var planAreaIds = filter["PlanArea"] as DynamicObjectCollection;
            if (!planAreaIds.IsEmpty())
            {
                // Filters on t2, the material plan row joined in the base query.
                sbSql.AppendFormat(" and t2.fplanworkshop in ({0}) ", string.Join(",", planAreaIds.Select(o => o["PlanArea_Id"])));
            }

            //MTO号
            if (!filter["MTONO"].IsNullOrEmptyOrWhiteSpace())
            {
                // Comma-separated values each become their own string parameter. "A,B" gives
                // "@MtoNo0,@MtoNo1".
                var mtono = filter["MTONO"].ToString().Split(new string[] { "," }, StringSplitOptions.RemoveEmptyEntries);
                sbSql.AppendFormat(" and t0.FMtoNo in ({0})", BuildStringInParams("MtoNo", mtono, sqlParams));
            }

            // Bill status and release status work like the MTO number. Each one uses its own
            // prefix, so the parameter names never clash.
            var billStatus = filter["BillStatus"];
            if (!billStatus.IsNullOrEmptyOrWhiteSpace())
            {
                var arrBillStatus = billStatus.ToString().Split(new string[] { "," }, StringSplitOptions.RemoveEmptyEntries);
                sbSql.AppendFormat(" and t0.FDocumentStatus in ({0})", BuildStringInParams("BillStatus", arrBillStatus, sqlParams));
            }

            var releaseStatus = filter["ReleaseStatus"];
            if (!releaseStatus.IsNullOrEmptyOrWhiteSpace())
            {
                var arrReleaseStatus = releaseStatus.ToString().Split(new string[] { "," }, StringSplitOptions.RemoveEmptyEntries);
                sbSql.AppendFormat(" and t0.freleasestatus in ({0})", BuildStringInParams("ReleaseStatus", arrReleaseStatus, sqlParams));
            }

            //MRP计算单号
            if (!filter["MrpBillNo"].IsNullOrEmptyOrWhiteSpace())
            {
                var mrpBillNo = Convert.ToString(filter["MrpBillNo"]).Split(new string[] { "," }, StringSplitOptions.RemoveEmptyEntries);
                sbSql.AppendFormat(" And (t0.FCOMPUTERNO in ({0}))", BuildStringInParams("MrpBillNo", mrpBillNo, sqlParams));
            }

            var materialMulitySelect = filter["MaterialIds"] as DynamicObjectCollection;
            var materials = new List<long>();
            if(!materialMulitySelect.IsEmpty())
            {
                // Takes the MsterId of each selected material, with duplicates removed.
                materials = materialMulitySelect.Select(s => s.GetDynamicValue("MaterialIds", (DynamicObject)null).GetDynamicValue("MsterId", 0L)).Distinct().ToList();
            }
            if (!materials.IsEmpty())
            {
                long[] materialMasterIds = materials.Distinct().ToArray();
                // One master id uses equality, 2–10 ids a literal IN list, and more than 10 a join
                // to an integer table parameter aliased TTMM, added to tmpTblSql.
                if (materialMasterIds.Length == 1)
                {
                    sbSql.AppendFormat(" AND t1.FMASTERID={0} ", materialMasterIds.First()).AppendLine();
                }
                else if (materialMasterIds.Length <= 10)
                {
                    sbSql.AppendFormat(" AND t1.FMASTERID IN ({0}) ", string.Join(",",materialMasterIds)).AppendLine();
                }
                else
                {
                    string materialInSql = materialMasterIds.Length.GetSqlWithCardinality("@MaterialMasterId", 1, true);
                    tmpTblHelper.AppendFormat(" inner join {0} TTMM ON TTMM.FID=t1.FMASTERID ", materialInSql).AppendLine();
                    sqlParams.Add(new SqlParam("@MaterialMasterId", KDDbType.udt_inttable, materialMasterIds));
                }
            }
            tmpTblSql = tmpTblHelper.ToString();
            return sbSql.ToString();
        }

        /// <summary>
        /// Adds one string parameter per value, named @&lt;prefix&gt;&lt;index&gt;, and returns
        /// their names joined by commas for an IN list. An empty or null array returns "''", so "IN
        /// ('')" is still valid SQL and matches only empty strings.
        /// </summary>
        private static string BuildStringInParams(string prefix, string[] values, List<SqlParam> sqlParams)
        {
            if (values == null || values.Length == 0)
            {
                return "''";
            }
            List<string> paramNames = new List<string>();
            for (int idx = 0; idx < values.Length; idx++)
            {
                string paramName = string.Format("@{0}{1}", prefix, idx);
                paramNames.Add(paramName);
                sqlParams.Add(new SqlParam(paramName, KDDbType.String, values[idx]));
            }
            return string.Join(",", paramNames);
        }
    
        /// <summary>
        /// The ids (as strings) of the given plan orders that wait for approval (FDOCUMENTSTATUS 'B').
        /// </summary>
        public List<string> GetApprovePoId(Context ctx, List<long> lstPoId)
        {
            // Empty or null input returns an empty list without querying.
            List<string> result = new List<string>();
            if (ListUtils.IsEmpty(lstPoId))
            {
                return result;
            }
            List<SqlParam> sqlParams = new List<SqlParam>();
            List<string> names = new List<string>();
            // Each id gets its own Int64 parameter @FID0, @FID1, …, so the IN list length follows
            // the input size. Duplicate ids still match each row only once.
            for (int i = 0; i < lstPoId.Count; i++)
            {
                names.Add("@FID" + i);
                sqlParams.Add(new SqlParam("@FID" + i, KDDbType.Int64, lstPoId[i]));
            }
            // The status value is bound as a parameter rather than written into the SQL text.
            sqlParams.Add(new SqlParam("@FDOCSTATUS", KDDbType.String, "B"));
            string sql = string.Format("SELECT FID FROM T_PLN_PLANORDER WHERE FDOCUMENTSTATUS = @FDOCSTATUS AND FID IN ({0})", string.Join(",", names));
            foreach (DynamicObject row in AppServiceContext.DBService.ExecuteDynamicObject(ctx, sql, null, null, System.Data.CommandType.Text, sqlParams.ToArray()))
            {
                // FID is returned as a string for each matching row.
                result.Add(Convert.ToString(row["FID"]));
            }
            return result;
        }
}
}

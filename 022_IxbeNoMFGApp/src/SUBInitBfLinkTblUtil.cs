/*
 * Builds session temp tables that link subcontract request entries (T_SUB_REQORDERENTRY) to
 * receipt entries in T_PUR_MRBENTRY or T_STK_INSTOCKENTRY, and returns lists of the linked request
 * entry ids. The public entry points first find receipt entry ids, either through a filtered query
 * built by GetMrbFilter or from ids the caller passes in. They then read the system profile
 * PurDataRelate to choose how the links are found. When the value is 1, they use business-flow
 * link records from TraceInstanceUtil, walked back by FindSIdByTId. Otherwise they join
 * T_SUB_REQORDERENTRY_A to the target on the purchase order entry id. Each table is created by
 * CreateTmpTbl, filled through a DataTable with the same four columns (FSTABLENAME, FSID,
 * FTTABLENAME, FTID) and written with DBUtils.BulkInserts, and its name goes back to the caller
 * through a ref parameter or the return value.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Text;
using Kingdee.BOS;
using Kingdee.BOS.App.Data;
using Kingdee.BOS.Contracts;
using Kingdee.BOS.Core.BusinessFlow.ServiceArgs;
using Kingdee.BOS.Orm.DataEntity;
using Kingdee.BOS.Util;
using IxbeNo.Core.MFG.EntityHelper;
using IxbeNo.MFG.App.Util;
using IxbeNo.Core.MFG.SUB;
using Kingdee.BOS.App;
using IxbeNo.MFG.Contracts;

namespace IxbeNo.MFG.App
{
    /// <summary>
    /// Stateless static helpers; every link table they produce stores a source table and id
    /// (FSTABLENAME, FSID) against a target table and id (FTTABLENAME, FTID).
    /// </summary>
    public static class SUBInitBfLinkTblUtil
    {
        /// <summary>
        /// 创建倒冲中间表并插入相关数据
        /// </summary>
        /// <param name="ctx">上下文实例</param>
        /// <param name="tmpBfLinkTbl">倒冲中间表表名</param>
        /// <param name="filterParam">过滤参数</param>
        /// <param name="targetTable">目标表名</param>
        public static void CreateBfLinkTbl(Context ctx, ref string tmpBfLinkTbl, SUBBackFlushSearchParam filterParam, string targetTable)
        {
            #region 获取待倒冲的入库单明细
            StringBuilder sbFilter = new StringBuilder();
            List<SqlParam> sqlParams = new List<SqlParam>();
            // getUnAuditBill is false here, so only bills with FDOCUMENTSTATUS 'C' are kept. The
            // fragments GetMrbFilter appends all begin with AND and have no WHERE before them, so
            // they extend the INNER JOIN's ON condition, which for an inner join narrows the rows
            // just as a WHERE would.
            GetMrbFilter(filterParam, sbFilter, sqlParams, targetTable, false);
            string strSql = string.Format(@" SELECT T1.FENTRYID FROM T_PUR_MRBENTRY T1 INNER JOIN T_PUR_MRB T0 ON T1.FID=T0.FID {0} ", sbFilter.ToString());
            // Any targetTable other than exactly T_STK_INSTOCKENTRY keeps the T_PUR_MRB query, but
            // GetMrbFilter adds the FMRTYPE='B' condition only when the name is exactly
            // T_PUR_MRBENTRY.
            if (targetTable == "T_STK_INSTOCKENTRY")
            {
                strSql = string.Format(@" SELECT T1.FENTRYID FROM T_STK_INSTOCKENTRY T1 INNER JOIN T_STK_INSTOCK T0 ON T1.FID=T0.FID {0} ", sbFilter.ToString());
            }
            DynamicObjectCollection billObjs;
            // sqlParams is filled only by the date-range branch of GetMrbFilter; the explicit-id
            // branch embeds the numbers in the SQL text, and a null or empty filterParam adds no
            // parameters.
            if (!ListUtils.IsEmpty(sqlParams))
            {
                billObjs = AppServiceContext.DBService.ExecuteDynamicObject(ctx, strSql, null, null, CommandType.Text, sqlParams.ToArray());
            }
            else
            {
                billObjs = AppServiceContext.DBService.ExecuteDynamicObject(ctx, strSql, null, null, CommandType.Text);
            }
            // Entry ids are read as strings here; the private CreateBfLinkTbl overload converts
            // them back with Convert.ToInt64.
            List<string> formBillEntryIds = billObjs.Select(s => s.GetDynamicObjectItemValue("FENTRYID", (string)(null))).ToList();
            #endregion

            // 采购及分包单据独立
            int purDataRelate = AppServiceContext.GetMFGService<ICommonService>().GetSystemProfile<int>(
                ctx,
                ctx.CurrentOrganizationInfo.ID,
                "MFG_SubContractParameter",
                "PurDataRelate",
                1);
            // A value of 1 resolves links through recorded business-flow instances; any other
            // value matches request entries to receipt entries through the purchase order entry
            // they share.
            if (purDataRelate == 1)
            {
                // formBillEntryIds is a List<string>, so this call binds to the private overload,
                // not to this method.
                CreateBfLinkTbl(ctx, ref tmpBfLinkTbl, formBillEntryIds, targetTable);
            }
            else
            {
                CreateSubIdsTbl(ctx, ref tmpBfLinkTbl, formBillEntryIds, targetTable);
            }
        }

        /// <summary>
        /// 从后台获取待倒冲明细创建倒冲中间表并插入相关数据
        /// </summary>
        /// <param name="ctx">上下文实例</param>
        /// <param name="tmpBfLinkTbl">倒冲中间表表名</param>
        /// <param name="mrbIds">采购入库单Id文本</param>
        /// <param name="mrbEntryIds">采购入库单明细主子集Id文本</param>
        public static void CreateBfLinkTblFromBackstage(Context ctx, ref string tmpBfLinkTbl, List<string> mrbIds, List<string> mrbEntryIds)
        {
            #region 获取待倒冲的入库单明细

            // Explicit entry ids take precedence; mrbIds is read only when mrbEntryIds is null or
            // empty. Unlike CreateBfLinkTbl, no audit-status or FMRTYPE filter is applied on this
            // path.
            if (ListUtils.IsEmpty(mrbEntryIds))
            {
                string strSql = @" SELECT T1.FENTRYID FROM T_PUR_MRBENTRY T1 INNER JOIN T_PUR_MRB T0 ON T1.FID=T0.FID INNER JOIN {0} TS ON T0.FID = TS.FID";
                DynamicObjectCollection dy = null;

                using (var scope = new SessionScope())
                {
                    // mrbIds are parsed with Convert.ToInt64, so a non-numeric id throws
                    // FormatException; Distinct removes duplicates before the ids are loaded into
                    // the temp table that the query joins on FID.
                    string TM_IdsTempName =
                        AppServiceContext.DbUtils.CreateScopeTempTableForIndex(ctx, mrbIds.Select(s => Convert.ToInt64(s)).Distinct().ToArray(), null);
                    // The {0} placeholder in the query becomes the temp table name, aliased TS.
                    strSql = string.Format(strSql, TM_IdsTempName);
                    dy = AppServiceContext.DBService.ExecuteDynamicObject(ctx, strSql, null, null, CommandType.Text);
                    // The id table is dropped inside the scope once the query has run; the query
                    // results are already held in dy.
                    DBUtils.DropDynamicSessionTemplateTable(ctx, TM_IdsTempName);
                }
                // The receipt entry ids found for the given bills replace the empty entry list,
                // and both branches below use that list.
                mrbEntryIds = dy.Select(s => s.GetDynamicObjectItemValue("FENTRYID", (string)null)).ToList();
            }
            #endregion

            // 采购及分包单据独立
            int purDataRelate = AppServiceContext.GetMFGService<ICommonService>().
                                GetSystemProfile<int>(ctx,ctx.CurrentOrganizationInfo.ID, "MFG_SubContractParameter", "PurDataRelate",1);
            if (purDataRelate == 1)
            {
                // This path always targets the T_PUR_MRBENTRY table, whatever document the ids
                // came from.
                CreateBfLinkTbl(ctx, ref tmpBfLinkTbl, mrbEntryIds, "T_PUR_MRBENTRY");
            }
            else
            {
                CreateSubIdsTbl(ctx, ref tmpBfLinkTbl, mrbEntryIds, "T_PUR_MRBENTRY");
            }
        }

        /// <summary>
        /// 获取过滤参数
        /// </summary>
        /// <param name="sbFilter">数据库过滤条件Sql</param>
        /// <param name="sqlParams">数据库过滤参数</param>
        /// <param name="targetTable">目标是单据实体的数据过滤条件sql</param>
        private static void GetMrbFilter(SUBBackFlushSearchParam filterParam, StringBuilder sbFilter, List<SqlParam> sqlParams,
                          string targetTable, bool getUnAuditBill)
        {
            // Passing true drops the audited-status condition, so draft and submitted bills are
            // included.
            if (!getUnAuditBill)
                sbFilter.AppendLine(" AND T0.FDOCUMENTSTATUS = 'C' ");
            // The FMRTYPE='B' condition is added only for the T_PUR_MRBENTRY target.
            if (targetTable == "T_PUR_MRBENTRY")
                sbFilter.AppendLine(" AND T0.FMRTYPE='B' ");

            // With no filter object, only the status and type conditions apply, so every matching
            // bill is returned.
            if (ObjectUtils.IsNullOrEmptyOrWhiteSpace(filterParam))
                return;

            string ids = string.Empty;
            // The "ids" option takes precedence over every other filter field. Its first
            // comma-separated token chooses the column: "b" filters bill ids (T0.FID) and "e"
            // filters entry ids (T1.FENTRYID). If the first token is anything else, no id
            // condition is added, and the date, bill number, organization and supplier filters are
            // skipped as well.
            if (filterParam.Option != null && filterParam.Option.TryGetVariableValue<string>("ids", out ids))
            {
                var idarray = ids.Split(new string[] { ",", }, StringSplitOptions.RemoveEmptyEntries);
                if (idarray[0].Equals("b"))
                {
                    List<string> billIds = idarray.ToList();
                    billIds.RemoveAt(0);
                    // The ids are embedded as numbers; any token that does not parse becomes 0.
                    // Example: "b,101,x,102" gives " AND T0.FID IN (101,0,102) ".
                    sbFilter.AppendFormat("  AND T0.FID IN ({0}) ", string.Join(",", billIds.Select(s => { long id; return long.TryParse(s, out id) ? id : 0L; })));
                }
                else if (idarray[0].Equals("e"))
                {
                    List<string> billEntryIds = idarray.ToList();
                    billEntryIds.RemoveAt(0);
                    sbFilter.AppendFormat("  AND T1.FENTRYID IN ({0}) ", string.Join(",", billEntryIds.Select(s => { long id; return long.TryParse(s, out id) ? id : 0L; })));
                }
            }

            else
            {
                // mrb日期
                DateTime? startTime = filterParam.StartTime;
                // Both date bounds are always added as parameters on this branch, whether or not
                // StartTime and EndTime have values.
                sbFilter.AppendFormat(" AND T0.FDATE >= @StartTime ");
                sqlParams.Add(new SqlParam("@StartTime", KDDbType.DateTime, startTime));

                DateTime? endTime = filterParam.EndTime;
                sbFilter.AppendFormat(" AND T0.FDATE <= @EndTime ");
                sqlParams.Add(new SqlParam("@EndTime", KDDbType.DateTime, endTime));

                string billNo = string.Empty;
                if (!ObjectUtils.IsNullOrEmptyOrWhiteSpace(filterParam.BillNo))
                {
                    // BillNo is split on ';' with empty tokens removed. A single value is a
                    // contains match: "A01" becomes LIKE '%A01%'. Several values are exact
                    // matches: "A01;A02" becomes IN (@BillNo0,@BillNo1).
                    var billNos = filterParam.BillNo.Split(new string[] { ";" }, StringSplitOptions.RemoveEmptyEntries);
                    if (billNos.Count() == 1)
                    {
                        billNo = " AND T0.FBILLNO LIKE @BillNo ";
                        sqlParams.Add(new SqlParam("@BillNo", KDDbType.String, "%" + billNos[0] + "%"));
                    }
                    else if (billNos.Count() > 1)
                    {
                        List<string> billNoParams = new List<string>();
                        for (int i = 0; i < billNos.Length; i++)
                        {
                            string paramName = "@BillNo" + i;
                            billNoParams.Add(paramName);
                            sqlParams.Add(new SqlParam(paramName, KDDbType.String, billNos[i]));
                        }
                        billNo = string.Format(" AND T0.FBILLNO IN ({0}) ", string.Join(",", billNoParams));
                    }
                        
                    // If BillNo holds only separators such as ";;", no tokens remain, billNo stays
                    // empty, and only a blank line is appended.
                    sbFilter.AppendLine(billNo);
                }

                // 采购组织
                string purOrgId = string.Empty;
                if (filterParam.PurOrgId > 0)
                {
                    // The organization id is written into the SQL as a number, and only positive
                    // ids add the condition.
                    purOrgId = string.Format(" AND T0.FPURCHASEORGID = {0} ", filterParam.PurOrgId);
                    sbFilter.AppendLine(purOrgId);
                }
                // 供应商
                string supplierId = string.Empty;
                if (filterParam.SUBSupplierId > 0)
                {
                    // As with the organization, the supplier condition is added only for a
                    // positive id and is embedded in the SQL text.
                    supplierId = string.Format(" AND T0.FSUPPLIERID = {0} ", filterParam.SUBSupplierId);
                    sbFilter.AppendLine(supplierId);
                }
            }
        }

        /// <summary>
        /// 创建倒冲中间表并插入相关数据
        /// </summary>
        /// <param name="ctx">上下文实例</param>
        /// <param name="tmpBfLinkTbl">倒冲中间表表名</param>
        /// <param name="mrbEntryIds">待倒冲的入库单明细内码</param>
        /// <param name="targetTable">目标表名</param>
        private static void CreateBfLinkTbl(Context ctx, ref string tmpBfLinkTbl, List<string> mrbEntryIds, string targetTable)
        {
            #region 检查传入参数是否合法，并初始化一些变量
            //检查传入参数是否合法
            if (ListUtils.IsEmpty<string>(mrbEntryIds))
            {
                //创建中间表
                tmpBfLinkTbl = CreateTmpTbl(ctx);
                // An empty input still yields an empty link table, so the caller receives a usable
                // table name.
                return;
            }
            List<long> formBillEntryIds = new List<long>();
            // 采购入库字符串转为长整型
            mrbEntryIds.ForEach(f => { formBillEntryIds.Add(Convert.ToInt64(f)); });

            // 获取入库明细关联到委外申请单的关系实例列表
            IEnumerable<DynamicObject> sourceBillObjs = IxbeNo.MFG.App.Util.TraceInstanceUtil.GetInstanceEntryByTgt(ctx, formBillEntryIds, targetTable, "T_SUB_REQORDERENTRY");
            if (ListUtils.IsEmpty(sourceBillObjs))
            {
                // No table is created on this return, so tmpBfLinkTbl keeps whatever value the
                // caller passed in.
                return;
            }

            // 按目标单据明细分组
            Dictionary<string, IGrouping<string, DynamicObject>> sourceBillObjGroups = sourceBillObjs
                .GroupBy(g => Convert.ToInt64(g["FTID"]) + "," + Convert.ToString(g["FTTABLENAME"]))
                .ToDictionary(d => d.Key);

            //创建倒冲关联中间表
            tmpBfLinkTbl = CreateTmpTbl(ctx);

            // The DataTable takes the temp table's name, and its four columns match the layout
            // CreateTmpTbl creates.
            DataTable dtBLT = new DataTable(tmpBfLinkTbl);
            DataColumn column = new DataColumn("FSTABLENAME", typeof(string));
            dtBLT.Columns.Add(column);
            column = new DataColumn("FSID", typeof(int));
            dtBLT.Columns.Add(column);
            column = new DataColumn("FTTABLENAME", typeof(string));
            dtBLT.Columns.Add(column);
            column = new DataColumn("FTID", typeof(int));
            dtBLT.Columns.Add(column);

            // 目标单据的关系实例
            List<DynamicObject> targetRows = sourceBillObjs.Where(w => w["FTTABLENAME"].ToString() == targetTable)
                .GroupBy(g => Convert.ToInt64(g["FTID"])).Select(g => g.First()).ToList();

            #endregion
            #region 执行关联查询并将关联数据插入临时表
            long targetId;
            // targetRows holds one row for each distinct target entry id of targetTable, so each
            // receipt entry is resolved once.
            foreach (DynamicObject targetRow in targetRows)
            {
                targetId = targetRow.GetDynamicObjectItemValue<long>("FTID", 0);
                // Walks back through any intermediate documents until it reaches request entries.
                List<long> sourceIds = FindSIdByTId(sourceBillObjGroups, "T_SUB_REQORDERENTRY", targetTable, targetId);
                // addedIds removes duplicates only within one target, so the same request entry
                // can still appear once under each of several receipt entries.
                List<long> addedIds = new List<long>();
                if (!ListUtils.IsEmpty(sourceIds))
                {
                    foreach (long sourceId in sourceIds)
                    {
                        if (!addedIds.Contains(sourceId))
                        {
                            addedIds.Add(sourceId);
                            DataRow dr = dtBLT.NewRow();
                            dr.BeginEdit();
                            dr["FSTABLENAME"] = "T_SUB_REQORDERENTRY";
                            dr["FSID"] = sourceId;
                            dr["FTTABLENAME"] = targetTable;
                            dr["FTID"] = targetId;
                            dr.EndEdit();
                            dtBLT.Rows.Add(dr);
                        }
                    }
                }
            }
            // All the collected rows are written in one bulk operation after the loop.
            DBUtils.BulkInserts(ctx, dtBLT);
            #endregion
        }

        /// <summary>
        /// 创建倒冲中间表并插入相关数据
        /// </summary>
        /// <param name="ctx">上下文实例</param>
        /// <param name="tmpBfLinkTbl">倒冲中间表表名</param>
        /// <param name="mrbEntryIds">待倒冲的入库单明细内码</param>
        /// <param name="targetTable">目标表名</param>
        private static void CreateSubIdsTbl(Context ctx, ref string tmpBfLinkTbl, List<string> mrbEntryIds, string targetTable)
        {
            #region 检查传入参数是否合法，并初始化一些变量
            //检查传入参数是否合法
            if (ListUtils.IsEmpty<string>(mrbEntryIds))
            {
                //创建中间表
                tmpBfLinkTbl = CreateTmpTbl(ctx);
                return;
            }
            List<long> formBillEntryIds = new List<long>();
            // 采购入库字符串转为长整型
            mrbEntryIds.ForEach(f => { formBillEntryIds.Add(Convert.ToInt64(f)); });

            // 采购，委外分开的情况要特别处理 --- 采购订单分配后的委外订单行
            StringBuilder strSql = new StringBuilder();
            // Each selected row pairs a request entry with a target entry whose FPOORDERENTRYID
            // equals the request's FPURORDERENTRYID, that is, the two rows point at the same
            // purchase order line.
            strSql.AppendFormat(@"SELECT 'T_SUB_REQORDERENTRY' AS FSTABLENAME,TSREA.FENTRYID AS FSID,'{0}' AS FTTABLENAME, TB.FENTRYID AS FTID ", targetTable);
            strSql.AppendLine(" FROM T_SUB_REQORDERENTRY_A TSREA");
            strSql.AppendFormat(" INNER JOIN {0} TB ON TSREA.FPURORDERENTRYID=TB.FPOORDERENTRYID", targetTable);
            // The platform function fn_StrSplit turns the integer-table parameter into rows, and
            // joining on TB.FENTRYID keeps only the requested receipt entries.
            strSql.AppendLine(" INNER JOIN TABLE(fn_StrSplit(@TBFENTRYID,',',1)) T ON T.FID=TB.FENTRYID ");
            List<SqlParam> sqlParams = new List<SqlParam>();
            // Duplicate ids are removed before they are passed as the integer-table parameter.
            sqlParams.Add(new SqlParam("@TBFENTRYID", KDDbType.udt_inttable, formBillEntryIds.Distinct().ToArray()));
            DynamicObjectCollection billObjs = AppServiceContext.DbUtils.ExecuteDynamicObject(ctx, strSql.ToString(), sqlParams.ToArray());

            //创建倒冲关联中间表
            tmpBfLinkTbl = CreateTmpTbl(ctx);

            DataTable dtBLT = new DataTable(tmpBfLinkTbl);
            DataColumn column = new DataColumn("FSTABLENAME", typeof(string));
            dtBLT.Columns.Add(column);
            column = new DataColumn("FSID", typeof(int));
            dtBLT.Columns.Add(column);
            column = new DataColumn("FTTABLENAME", typeof(string));
            dtBLT.Columns.Add(column);
            column = new DataColumn("FTID", typeof(int));
            dtBLT.Columns.Add(column);

            #endregion
            #region 执行关联查询并将关联数据插入临时表
            
            // Rows are copied as returned, with no removal of duplicates, unlike the
            // instance-based path.
            foreach (DynamicObject obj in billObjs)
            {
                DataRow dr = dtBLT.NewRow();
                dr.BeginEdit();
                dr["FSTABLENAME"] = obj["FSTABLENAME"];
                dr["FSID"] = obj["FSID"];
                dr["FTTABLENAME"] = obj["FTTABLENAME"];
                dr["FTID"] = obj["FTID"];
                dr.EndEdit();
                dtBLT.Rows.Add(dr);
            }
          
            DBUtils.BulkInserts(ctx, dtBLT);
            #endregion

        }

        /// <summary>
        /// Recursively follows link rows from a target entry back toward sourceTable. For each row
        /// grouped under "targetId,targetTable", a row whose source is sourceTable contributes its
        /// FSID. Any other row restarts the search, using that row's source table and id as the new
        /// target. Example: target 7 links to source X/3, and group "3,X" holds a row with source
        /// T_SUB_REQORDERENTRY/12, so the result is [12].
        /// </summary>
        private static List<long> FindSIdByTId(Dictionary<string, IGrouping<string, DynamicObject>> sourceBillObjGroups,
            string sourceTable, string targetTable, long targetId)
        {
            List<long> sourceIds = new List<long>();
            IGrouping<string, DynamicObject> sourceBillObjs = null;
            string key = targetId + "," + targetTable;
            // A key with no group ends that branch and contributes nothing to the result.
            if (!sourceBillObjGroups.TryGetValue(key, out sourceBillObjs))
            {
                return sourceIds;
            }

            foreach (DynamicObject row in sourceBillObjs)
            {
                if (row.GetDynamicObjectItemValue<string>("FSTABLENAME", null) == sourceTable)
                {
                    sourceIds.Add(row.GetDynamicObjectItemValue<long>("FSID", 0));
                }
                else
                {
                    // The results of intermediate hops are appended, so one target can gather ids
                    // from several chains.
                    sourceIds.AddRange(FindSIdByTId(sourceBillObjGroups, sourceTable, row.GetDynamicObjectItemValue<string>("FSTABLENAME", null),
                        row.GetDynamicObjectItemValue<long>("FSID", 0)));
                }
            }
            return sourceIds;
        }

        /// <summary>
        /// 获取SUB单据ID集合
        /// </summary>
        /// <param name="ctx">上下文实例</param>
        /// <param name="filterParam">过滤参数</param>
        public static List<long> GetSubEntryIds(Context ctx, SUBBackFlushSearchParam filterParam)
        {
            // Always queries T_STK_INSTOCKENTRY and keeps only audited bills, because GetMrbFilter
            // is called with false.
            List<long> subEntryIds = new List<long>();
            //待倒冲的入库单
            StringBuilder sbFilter = new StringBuilder();
            List<SqlParam> sqlParams = new List<SqlParam>();
            GetMrbFilter(filterParam, sbFilter, sqlParams, "T_STK_INSTOCKENTRY", false);
            string strSql = string.Format(@" SELECT T1.FENTRYID FROM T_STK_INSTOCKENTRY T1 INNER JOIN T_STK_INSTOCK T0 ON T1.FID=T0.FID {0} ", sbFilter.ToString());
            DynamicObjectCollection billObjs;
            if (!ListUtils.IsEmpty(sqlParams))
            {
                billObjs = AppServiceContext.DBService.ExecuteDynamicObject(ctx, strSql, null, null, CommandType.Text, sqlParams.ToArray());
            }
            else
            {
                billObjs = AppServiceContext.DBService.ExecuteDynamicObject(ctx, strSql, null, null, CommandType.Text);
            }
            // Unlike CreateBfLinkTbl, the ids are read directly as long values here.
            List<long> formBillEntryIds = billObjs.Select(s => s.GetDynamicObjectItemValue("FENTRYID", (long)0)).ToList();
            if (ListUtils.IsEmpty(formBillEntryIds))
            {
                return subEntryIds;
            }
            var relListEnum = IxbeNo.MFG.App.Util.TraceInstanceUtil.GetInstanceEntryByTgt(ctx, formBillEntryIds, "T_STK_INSTOCKENTRY", "T_SUB_REQORDERENTRY");
            if (ListUtils.IsEmpty(relListEnum))
            {
                return subEntryIds;
            }

            // Only links whose source is T_SUB_REQORDERENTRY are kept. Duplicates are not removed,
            // so a request entry linked to several receipt entries appears once per link.
            subEntryIds = relListEnum.Where(w => w.GetDynamicValue<string>("FSTABLENAME", null) == "T_SUB_REQORDERENTRY")
                .Select(s => s.GetDynamicValue<long>("FSID", 0)).ToList();
            return subEntryIds;
        }

        /// <summary>
        /// 获取SUB单据ID集合
        /// </summary>
        /// <param name="ctx">上下文实例</param>
        /// <param name="filterParam">过滤参数</param>
        public static List<long> GetSubEntryIds(Context ctx, SUBBackFlushSearchParam filterParam, bool getUnAuditBill)
        {
            List<long> subEntryIds = new List<long>();
            //待倒冲的入库单
            StringBuilder sbFilter = new StringBuilder();
            List<SqlParam> sqlParams = new List<SqlParam>();
            // Same flow as the two-argument overload, except that getUnAuditBill is passed
            // through; true also returns bills that are not yet audited.
            GetMrbFilter(filterParam, sbFilter, sqlParams, "T_STK_INSTOCKENTRY", getUnAuditBill);
            string strSql = string.Format(@" SELECT T1.FENTRYID FROM T_STK_INSTOCKENTRY T1 INNER JOIN T_STK_INSTOCK T0 ON T1.FID=T0.FID {0} ", sbFilter.ToString());
            DynamicObjectCollection billObjs;
            if (!ListUtils.IsEmpty(sqlParams))
            {
                billObjs = AppServiceContext.DBService.ExecuteDynamicObject(ctx, strSql, null, null, CommandType.Text, sqlParams.ToArray());
            }
            else
            {
                billObjs = AppServiceContext.DBService.ExecuteDynamicObject(ctx, strSql, null, null, CommandType.Text);
            }
            List<long> formBillEntryIds = billObjs.Select(s => s.GetDynamicObjectItemValue("FENTRYID", (long)0)).ToList();
            if (ListUtils.IsEmpty(formBillEntryIds))
            {
                return subEntryIds;
            }
            var relListEnum = IxbeNo.MFG.App.Util.TraceInstanceUtil.GetInstanceEntryByTgt(ctx, formBillEntryIds, "T_STK_INSTOCKENTRY", "T_SUB_REQORDERENTRY");
            if (ListUtils.IsEmpty(relListEnum))
            {
                return subEntryIds;
            }

            subEntryIds = relListEnum.Where(w => w.GetDynamicValue<string>("FSTABLENAME", null) == "T_SUB_REQORDERENTRY")
                .Select(s => s.GetDynamicValue<long>("FSID", 0)).ToList();
            return subEntryIds;
        }

        /// <summary>
        /// 获取SUB单据ID集合
        /// </summary>
        /// <param name="ctx">上下文实例</param>
        /// <param name="filterParam">过滤参数</param>
        public static List<long> GetSubEntryIdsForMrb(Context ctx, SUBBackFlushSearchParam filterParam, bool getUnAuditBill)
        {
            List<long> subEntryIds = new List<long>();
            //待倒冲的入库单
            StringBuilder sbFilter = new StringBuilder();
            List<SqlParam> sqlParams = new List<SqlParam>();
            // Same flow against T_PUR_MRBENTRY and T_PUR_MRB, so GetMrbFilter also adds the
            // FMRTYPE='B' condition.
            GetMrbFilter(filterParam, sbFilter, sqlParams, "T_PUR_MRBENTRY", getUnAuditBill);
            string strSql = string.Format(@" SELECT T1.FENTRYID FROM T_PUR_MRBENTRY T1 INNER JOIN T_PUR_MRB T0 ON T1.FID=T0.FID {0} ", sbFilter.ToString());
            DynamicObjectCollection billObjs;
            if (!ListUtils.IsEmpty(sqlParams))
            {
                billObjs = AppServiceContext.DBService.ExecuteDynamicObject(ctx, strSql, null, null, CommandType.Text, sqlParams.ToArray());
            }
            else
            {
                billObjs = AppServiceContext.DBService.ExecuteDynamicObject(ctx, strSql, null, null, CommandType.Text);
            }
            List<long> formBillEntryIds = billObjs.Select(s => s.GetDynamicObjectItemValue("FENTRYID", (long)0)).ToList();
            if (ListUtils.IsEmpty(formBillEntryIds))
            {
                return subEntryIds;
            }
            var relListEnum = IxbeNo.MFG.App.Util.TraceInstanceUtil.GetInstanceEntryByTgt(ctx, formBillEntryIds, "T_PUR_MRBENTRY", "T_SUB_REQORDERENTRY");
            if (ListUtils.IsEmpty(relListEnum))
            {
                return subEntryIds;
            }

            subEntryIds = relListEnum.Where(w => w.GetDynamicValue<string>("FSTABLENAME", null) == "T_SUB_REQORDERENTRY")
                .Select(s => s.GetDynamicValue<long>("FSID", 0)).ToList();
            return subEntryIds;
        }

        /// <summary>
        /// 获取关联数据
        /// </summary>
        /// <param name="ctx">上下文实例</param>
        /// <param name="formId">单据标识</param>
        /// <param name="formentryId">单据体标识</param>
        /// <param name="formBillEntryIds">单据体明细行ID集合</param>
        /// <param name="targetTable">目标表名</param>
        /// <returns></returns>
        [Obsolete("本方法作废，因存在性能隐患。请用TraceInstanceUtil.GetInstanceEntryByTgt和TraceInstanceUtil.GetInstanceEntryBySrc替代")]
        public static DynamicObjectCollection GetLinkData(Context ctx,
            string formId, string formentryId, List<long> formBillEntryIds, string targetTable)
        {
            DynamicObjectCollection links = null;
            using (var scope = new SessionScope())
            {
                // LoadInstDatasWithHis fills session temp tables with the link data for the given
                // entries. Only TmpTableEntry is queried, but all four are dropped before the
                // scope ends.
                ReadInstDatasWithHisArgs args = new ReadInstDatasWithHisArgs(formId, formentryId, formBillEntryIds.ToArray());
                var blService = ServiceHelper.GetService<IBusinessFlowDataService>();
                var result = blService.LoadInstDatasWithHis(ctx, args);
                string instanceTable = result.TmpTableEntry;
                string strSql = @"/*dialect*/";
                // The entry ids are written straight into the filter text, with duplicates
                // removed.
                string strFilter = string.Format(" AND FTID IN ({0}) ", string.Join(",", formBillEntryIds.Distinct()));
                // Both dialect branches do the same walk. They start from link rows whose target
                // is targetTable and one of the given ids, then repeatedly add rows whose target
                // equals a previous row's source. SQL Server uses a recursive CTE and other
                // databases use CONNECT BY.
                if (ctx.DatabaseType == Kingdee.BOS.DatabaseType.MS_SQL_Server)
                {
                    strSql += @"
                            ;WITH TB AS
                            (
	                            SELECT FSTABLENAME,FSID,FTTABLENAME,FTID
	                            FROM {0} 
	                            WHERE FTTABLENAME='{1}' {2}
	                            UNION ALL
	                            SELECT P.FSTABLENAME,P.FSID,P.FTTABLENAME,P.FTID
	                            FROM TB C
	                            INNER JOIN {0} P ON P.FTTABLENAME=C.FSTABLENAME AND P.FTID=C.FSID
                            )
                            SELECT DISTINCT * FROM TB WHERE FSID>0
                            ";
                }
                else
                {
                    strSql += @"
                            SELECT DISTINCT FSTABLENAME,FSID,FTTABLENAME,FTID 
                            FROM {0} T
                            START WITH FTTABLENAME='{1}' {2}
                            CONNECT BY PRIOR T.FSID=FTID AND PRIOR T.FSTABLENAME=FTTABLENAME AND FSID>0
                            ";
                }
                // The placeholders are {0}, the instance entry table; {1}, targetTable, quoted in
                // the SQL; and {2}, the FTID filter.
                strSql = string.Format(strSql, instanceTable, targetTable, strFilter);
                links = AppServiceContext.DBService.ExecuteDynamicObject(ctx, strSql);

                //删除分配相关的session的临时表
                DBUtils.DropSessionTemplateTable(ctx, result.TmpTableAmount);
                DBUtils.DropSessionTemplateTable(ctx, result.TmpTableEntry);
                DBUtils.DropSessionTemplateTable(ctx, result.TmpTableInst);
                DBUtils.DropSessionTemplateTable(ctx, result.TmpTableMasterIds);
            }
            return links;
        }

        /// <summary>
        /// 根据来源单据ID获取目标单据ID
        /// </summary>
        /// <param name="ctx">上下文实例</param>
        /// <param name="sIds">来源单据ID的集合</param>
        /// <param name="targetTable">目标单据表名</param>
        /// <returns>目标单据ID临时表名</returns>
        public static string GetTargetIdBySrc(Context ctx, List<long> sIds, string targetTable)
        {
            // Works in the reverse direction from CreateBfLinkTbl: it starts from request entry
            // ids and finds their target entries, returning the name of a new link table.
            string tmpTargetIds = string.Empty;
            DataTable dtRT = new DataTable();
            DataRow target;
            int purDataRelate = AppServiceContext.GetMFGService<ICommonService>().GetSystemProfile<int>(
                ctx,
                ctx.CurrentOrganizationInfo.ID,
                "MFG_SubContractParameter",
                "PurDataRelate",
                1);

            // 采购，委外分开的情况要特别处理
            if (purDataRelate == 1)
            {
                // 获取订单子集关联的关系实例列表
                var targetRows = IxbeNo.MFG.App.Util.TraceInstanceUtil.GetInstanceEntryBySrc(ctx, sIds, "T_SUB_REQORDERENTRY", targetTable);
                // Removes rows whose target is T_SUB_REQORDERENTRY and whose FSID is one of sIds,
                // so that rows pointing into request entries are not treated as links to the
                // target.
                targetRows = GetSourceBillObjsFilter(targetRows, sIds, "T_SUB_REQORDERENTRY");

                // 过滤得到申请单子集查询目标单据子集的列表对照集（一对多）
                Dictionary<long, List<long>> sTIds = IxbeNo.MFG.App.Util.TraceInstanceUtil.GetTIdBySId(sIds, "T_SUB_REQORDERENTRY", targetTable, targetRows);
                tmpTargetIds = CreateTmpTbl(ctx);

                dtRT = GetDataTable(tmpTargetIds);

                // Source ids with no mapping add no rows; the rows appear in sIds order, with
                // duplicate targets per source removed.
                foreach (var sid in sIds)
                {
                    List<long> TargetIds = new List<long>();
                    // 尝试获取目标单据ID
                    if (sTIds.TryGetValue(sid, out TargetIds))
                    {
                        TargetIds = TargetIds.Distinct().ToList();
                        foreach (var tid in TargetIds)
                        {
                            target = dtRT.NewRow();
                            target.BeginEdit();
                            target["FSTABLENAME"] = "T_SUB_REQORDERENTRY";
                            target["FSID"] = sid;
                            target["FTTABLENAME"] = targetTable;
                            target["FTID"] = tid;
                            target.EndEdit();
                            dtRT.Rows.Add(target);
                        }
                    }
                }
            }
            // 采购、委外统一的情况
            else
            {
                // 获取申请单子集关联的采购订单子集ID列表
                StringBuilder strSql = new StringBuilder();
                strSql.AppendFormat(@"SELECT 'T_SUB_REQORDERENTRY' AS FSTABLENAME,TSREA.FENTRYID AS FSID,'{0}' AS FTTABLENAME, TB.FENTRYID AS FTID ", targetTable);
                strSql.AppendLine(" FROM T_SUB_REQORDERENTRY_A TSREA");
                // Here the id list restricts the request entries (TSREA.FENTRYID), whereas in
                // CreateSubIdsTbl it restricts the target entries.
                strSql.AppendLine(" INNER JOIN TABLE(fn_StrSplit(@TBFENTRYID,',',1)) T ON T.FID=TSREA.FENTRYID ");
                strSql.AppendFormat(" INNER JOIN {0} TB ON TSREA.FPURORDERENTRYID=TB.FPOORDERENTRYID ", targetTable);
                List<SqlParam> sqlParams = new List<SqlParam>();
                sqlParams.Add(new SqlParam("@TBFENTRYID", KDDbType.udt_inttable, sIds.Distinct().ToArray()));
                DynamicObjectCollection billObjs = AppServiceContext.DbUtils.ExecuteDynamicObject(ctx, strSql.ToString(), sqlParams.ToArray());

                tmpTargetIds = CreateTmpTbl(ctx);

                dtRT = GetDataTable(tmpTargetIds);

                foreach (DynamicObject obj in billObjs)
                {
                    target = dtRT.NewRow();
                    target.BeginEdit();
                    target["FSTABLENAME"] = obj["FSTABLENAME"];
                    target["FSID"] = obj["FSID"];
                    target["FTTABLENAME"] = obj["FTTABLENAME"];
                    target["FTID"] = obj["FTID"];
                    target.EndEdit();
                    dtRT.Rows.Add(target);
                }
            }
            //保存数据到目标临时表
            DBUtils.BulkInserts(ctx, dtRT);

            // The caller receives the temp table name and is responsible for its later use.
            return tmpTargetIds;
        }

        /// <summary>
        /// 校正数据来源-过滤掉来自不是指定单据的源单ID集合和记录集合
        /// </summary>
        /// <param name="instanceRows">实例记录集合</param>
        /// <param name="sIds">源单ID集合</param>
        /// <param name="targetTable">目标表名</param>
        /// <returns></returns>
        public static IEnumerable<DynamicObject> GetSourceBillObjsFilter(IEnumerable<DynamicObject> instanceRows, List<long> sIds, string targetTable)
        {
            //获取目标单据需要排除来源不是订单的instanceRows
            List<DynamicObject> removeRows = instanceRows.Where(w => w.GetDynamicValue<string>("FTTABLENAME", null) == targetTable &&
                  sIds.Contains(w.GetDynamicValue<long>("FSID", 0))).ToList();
            // Rows are removed with Except, so every row of removeRows is dropped from the
            // sequence.
            instanceRows = instanceRows.Except(removeRows);

            return instanceRows;
        }

        /// <summary>
        /// 创建中间表
        /// </summary>
        /// <param name="ctx">上下文实例</param>
        /// <returns></returns>
        private static string CreateTmpTbl(Context ctx)
        {
            string tmpBfLinkTbl = string.Empty;
            //创建中间表
            string tmpTerm = @"(
            FSTABLENAME NVARCHAR(30),
            FSID NUMERIC(10),
            FTTABLENAME NVARCHAR(30),
            FTID NUMERIC(10)
            )";
            // TM_SUB_SIDTID is passed as the name for the session temp table; the returned name is
            // the one every later insert and query uses.
            tmpBfLinkTbl = DBUtils.CreateSessionTemplateTable(ctx, "TM_SUB_SIDTID", tmpTerm);
            AppServiceContext.DbUtils.BuildTemplateTableIndexSql(ctx, tmpBfLinkTbl, "FTID", "");
            return tmpBfLinkTbl;
        }

        /// <summary>
        /// 获取datatable结构
        /// </summary>
        /// <param name="tmpBfLinkTbl">表名</param>
        /// <returns></returns>
        private static DataTable GetDataTable(string tmpBfLinkTbl)
        {
            // Same four-column layout that CreateTmpTbl creates; GetTargetIdBySrc uses this
            // helper, while the two link-table builders declare the same columns inline.
            DataTable dtBLT = new DataTable(tmpBfLinkTbl);
            DataColumn column = new DataColumn("FSTABLENAME", typeof(string));
            dtBLT.Columns.Add(column);
            column = new DataColumn("FSID", typeof(int));
            dtBLT.Columns.Add(column);
            column = new DataColumn("FTTABLENAME", typeof(string));
            dtBLT.Columns.Add(column);
            column = new DataColumn("FTID", typeof(int));
            dtBLT.Columns.Add(column);
            return dtBLT;
        }
    }
}

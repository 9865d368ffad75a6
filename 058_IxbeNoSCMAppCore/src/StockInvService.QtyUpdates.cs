/*
 * Refreshes the stored quantities of inventory rows in T_STK_INVENTORY, picked either by an
 * explicit ID list or by filter clauses over the STK_Inventory form. Filter-based callers first
 * turn their filters into an ID set. That set is either a session temp table from
 * GetQueryIdTableByFilter, optionally limited to IDs with rows in T_STK_INVQUERYUPQTYDATA (older
 * such rows are then deleted), or a subquery string from GetQueryStringByFilter. The set then goes
 * to UpdateInvLockQtyInfoByIdSql, which recomputes locked and available quantities from reserve
 * links. UpdateInvQueryQtyInfo also passes it to UpdateInvStockUnitQtyInfoByIdSql and then drops
 * the temp table. UpdateInvStockUnitQtyInfoByIds instead converts base-unit quantities to
 * stock-unit quantities for the IDs it is given, with separate SQL for SQL Server and for
 * databases using NVL and table-collection parameters.
 */
using Kingdee.BOS;
using Kingdee.BOS.App.Data;
using Kingdee.BOS.Contracts;
using Kingdee.BOS.Core.Metadata;
using Kingdee.BOS.Core.Metadata.QueryElement;
using Kingdee.BOS.Core.SqlBuilder;
using Kingdee.BOS.Orm.DataEntity;
using IxbeNo.Core.MFG.EntityHelper;
using IxbeNo.SCM.App;
using IxbeNo.SCM.App.Utils;
using IxbeNo.SCM.Contracts;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using ServiceFactory = Kingdee.BOS.Contracts.ServiceFactory; // the one of the three ServiceFactory classes this file calls

namespace IxbeNo.SCM.App.Core
{
    /// <summary>
    /// 库存查询核心服务
    /// </summary>
    public partial class StockInvService : IStockInvService
    {

        #region 合箱点数需求更新即时库存、锁库、超领量信息核心服务方法
        /// <summary>
        /// 根据即时库存内码更新库存基本单位数量、锁库数量、可用数量及库存量
        /// </summary>
        /// <param name="ctx">上下文</param>
        /// <param name="invIds">即时库存内码</param>
        public void UpdateInvStockUnitQtyInfoByIds(Context ctx, IEnumerable<string> invIds)
        {
            // Null or empty input returns without touching the database.
            if (invIds == null || invIds.Count() < 1) return;
            // Duplicates are removed and blank IDs dropped, so the parameter array holds each
            // usable ID once; if nothing is left, the next line returns.
            string[] invDetailIds = invIds.Distinct().Where(p => !string.IsNullOrWhiteSpace(p)).ToArray();
            if (invDetailIds == null || invDetailIds.Length < 1) return;
            string sql = "";
            SqlParam sqlParm = null;
            // Each database branch runs two merges in order: the first writes unrounded stock-unit
            // quantities, and the second rounds those stored values by unit. The rounding reads
            // FQTY, FLOCKQTY and FAVBQTY as written by the first pass, so the order cannot be
            // swapped.
            if (ctx.DatabaseType == DatabaseType.SqlServer)
            {
                // Each quantity is the base quantity times FSTOREURNUM divided by FSTOREURNOM from
                // the material's stock data. For example, FBASEQTY 24 with FSTOREURNUM 1 and
                // FSTOREURNOM 12 gives FQTY 2.0000000000 as DECIMAL(23,10). Rows whose material
                // has no T_BD_MATERIALSTOCK row are left unchanged by the inner join.
                sql = @"/*dialect*/ 
merge into T_STK_INVENTORY IT 
USING (SELECT CAST(T1.FBASEQTY * T2.FSTOREURNUM / T2.FSTOREURNOM AS DECIMAL(23, 10)) FQTY,
            CAST(T1.FBASELOCKQTY * T2.FSTOREURNUM / T2.FSTOREURNOM AS DECIMAL(23, 10)) FLOCKQTY,
            CAST(T1.FBASEAVBQTY * T2.FSTOREURNUM / T2.FSTOREURNOM AS DECIMAL(23, 10)) FAVBQTY,
            T1.FID FROM T_STK_INVENTORY T1 INNER JOIN T_BD_MATERIALSTOCK T2 ON T1.FMATERIALID = T2.FMATERIALID 
        WHERE T1.FID IN (SELECT TID.FID FROM @FID_udt2 TID)) IT2
ON (IT.FID = IT2.FID)
WHEN MATCHED THEN UPDATE SET 
IT.FQTY = IT2.FQTY,IT.FLOCKQTY = IT2.FLOCKQTY,IT.FAVBQTY = IT2.FAVBQTY ;";
                // The same ID array parameter is reused by the rounding merge below.
                sqlParm = new SqlParam("@FID", KDDbType.udt_varchartable, invDetailIds);
                DBUtils.Execute(ctx, sql, sqlParm);
                // The rounding expression is built once for T1.FQTY against the unit alias TMU and
                // its FROUNDTYPE, then copied for the lock and available columns by text
                // replacement.
                string roundSql = SqlMetaUtil.GetRoundSqlString("T1.FQTY", "TMU", "TMU.FROUNDTYPE");
                var lockRoundSql = roundSql.Replace("T1.FQTY", "T1.FLOCKQTY");
                var availRoundSql = roundSql.Replace("T1.FQTY", "T1.FAVBQTY");
                // Rounds in place: each inventory row joins its own stock unit through
                // FSTOCKUNITID, and rows with no matching unit are not updated.
                sql = string.Format(@"/*dialect*/ 
merge into T_STK_INVENTORY IT 
USING (SELECT {0} AS FQTY,{1} AS FLOCKQTY,{2} AS FAVBQTY,T1.FID
 FROM T_STK_INVENTORY T1 INNER JOIN (SELECT TID.FID FROM @FID_udt2 TID) T2 ON T1.FID = T2.FID
INNER JOIN T_BD_UNIT TMU 
   ON T1.FSTOCKUNITID = TMU.FUNITID ) IT2 
ON (IT.FID = IT2.FID)
WHEN MATCHED THEN UPDATE SET 
IT.FQTY = IT2.FQTY,IT.FLOCKQTY = IT2.FLOCKQTY,IT.FAVBQTY = IT2.FAVBQTY ;", roundSql, lockRoundSql, availRoundSql);
                DBUtils.Execute(ctx, sql, sqlParm);
            }
            else
            {
                // The ID count is written into a cardinality hint so the optimizer knows how many
                // rows the collection parameter holds.
                sql = string.Format(@"/*dialect*/ 
merge into T_STK_INVENTORY IT 
USING (SELECT CAST(T1.FBASEQTY * T2.FSTOREURNUM / T2.FSTOREURNOM AS NUMBER(23, 10)) FQTY,
            CAST(T1.FBASELOCKQTY * T2.FSTOREURNUM / T2.FSTOREURNOM AS NUMBER(23, 10)) FLOCKQTY,
            CAST(T1.FBASEAVBQTY * T2.FSTOREURNUM / T2.FSTOREURNOM AS NUMBER(23, 10)) FAVBQTY,
            T1.FID FROM T_STK_INVENTORY T1 INNER JOIN T_BD_MATERIALSTOCK T2 ON T1.FMATERIALID = T2.FMATERIALID 
        WHERE T1.FID IN (SELECT  /*+ cardinality(b {0})*/ COLUMN_VALUE FID FROM table(udt_varchartable(:FID_udt)) b)) IT2
ON (IT.FID = IT2.FID)
WHEN MATCHED THEN UPDATE SET 
IT.FQTY = IT2.FQTY,IT.FLOCKQTY = IT2.FLOCKQTY,IT.FAVBQTY = IT2.FAVBQTY ", invDetailIds.Length);
                // The parameter name uses the colon prefix that matches this branch's statement
                // text.
                sqlParm = new SqlParam(":FID", KDDbType.udt_varchartable, invDetailIds);
                DBUtils.Execute(ctx, sql, sqlParm);
                // The generated rounding SQL contains ISNULL, which is swapped for NVL on these
                // databases.
                string roundSql = SqlMetaUtil.GetRoundSqlString("T1.FQTY", "TMU", "TMU.FROUNDTYPE").Replace("ISNULL", "NVL");
                var lockRoundSql = roundSql.Replace("T1.FQTY", "T1.FLOCKQTY");
                var availRoundSql = roundSql.Replace("T1.FQTY", "T1.FAVBQTY");
                // Same rounding merge as the SQL Server branch; the ID count for the hint is the
                // fourth format argument.
                sql = string.Format(@"/*dialect*/ 
merge into T_STK_INVENTORY IT 
USING (SELECT {0} AS FQTY,{1} AS FLOCKQTY,{2} AS FAVBQTY,T1.FID
 FROM T_STK_INVENTORY T1 INNER JOIN (SELECT  /*+ cardinality(b {3})*/  COLUMN_VALUE FID FROM table(udt_varchartable(:FID_udt)) b) T2 ON T1.FID = T2.FID
INNER JOIN T_BD_UNIT TMU 
   ON T1.FSTOCKUNITID = TMU.FUNITID ) IT2 
ON (IT.FID = IT2.FID)
WHEN MATCHED THEN UPDATE SET 
IT.FQTY = IT2.FQTY,IT.FLOCKQTY = IT2.FLOCKQTY,IT.FAVBQTY = IT2.FAVBQTY ", roundSql, lockRoundSql, availRoundSql, invDetailIds.Length);
                DBUtils.Execute(ctx, sql, sqlParm);
            }
        }
        /// <summary>
        /// 根据过滤条件获取即时库存内码集合
        /// </summary>
        /// <param name="ctx">上下文</param>
        /// <param name="filters">过滤条件</param>
        /// <returns></returns>
        public IEnumerable<string> GetInventoryDetailIdsByFilter(Context ctx, IEnumerable<string> filters)
        {
            // Returns null, not an empty list, when no filters are given; if every filter is
            // blank, the result is an empty list instead.
            if (filters == null || filters.Count() < 1) return null;
            IQueryService qSrv = ServiceFactory.GetService<IQueryService>(ctx);
            QueryBuilderParemeter para = null;
            List<string> result = new List<string>();
            // Each filter runs its own query and results are appended, so an ID matched by several
            // filters appears several times in the returned list.
            foreach (var filter in filters)
            {
                if (!string.IsNullOrWhiteSpace(filter))
                {
                    // A fresh parameter object per filter selects only FID from STK_Inventory,
                    // with the filter text as a key-based filter clause.
                    para = new QueryBuilderParemeter();
                    para.FormId = "STK_Inventory";
                    para.SelectItems.Add(new SelectorItemInfo("FID"));
                    para.FilterClauseWihtKey = filter;
                    var dynamics = qSrv.GetDynamicObjectCollection(ctx, para, null);
                    foreach (DynamicObject d in dynamics)
                        result.Add(d["FID"].ToString());
                }
            }
            return result;
        }
        /// <summary>
        /// 查询时实时刷新即时库存锁库量信息
        /// </summary>
        /// <param name="ctx">上下文</param>
        /// <param name="filters">过滤条件</param>
        public void UpdateInvLockQtyInfo(Context ctx, IEnumerable<string> filters)
        {
            // The ID source here is a subquery string rather than a temp table, so nothing needs
            // dropping afterwards.
            using (new SessionScope())
            {
                // An empty string comes back when filters are null, empty or all blank, and then
                // no update runs.
                string idTable = GetQueryStringByFilter(ctx, filters);
                if (string.IsNullOrWhiteSpace(idTable))
                    return;
                // Only lock and available quantities are refreshed here; stock-unit quantities are
                // left as they are.
                UpdateInvLockQtyInfoByIdSql(ctx, idTable);
            }
        }
        /// <summary>
        /// 查询时实时刷新即时库存信息（锁库量、库存基本单位数量信息）
        /// </summary>
        /// <param name="ctx">上下文</param>
        /// <param name="filters">过滤条件</param>
        public void UpdateInvQueryQtyInfo(Context ctx, IEnumerable<string> filters)
        {
            using (new SessionScope())
            {
                // Passing true for isCallByUpQty means that with no filters every pending ID from
                // T_STK_INVQUERYUPQTYDATA is still refreshed instead of returning early.
                string idTable = GetQueryIdTableByFilter(ctx, filters, true); ;
                if (string.IsNullOrWhiteSpace(idTable))
                    return;
                
                // Lock and available quantities are recomputed before the stock-unit quantities,
                // and both read the same ID table.
                UpdateInvLockQtyInfoByIdSql(ctx, idTable);             
                UpdateInvStockUnitQtyInfoByIdSql(ctx, idTable);

                // The session temp table is dropped only after both updates; when no table was
                // created, the method has already returned.
                DBUtils.DropSessionTemplateTable(ctx, idTable);
            }
        }
        /// <summary>
        /// 查询时实时刷新即时库存信息（锁库量、库存基本单位数量信息）
        /// </summary>
        /// <param name="ctx">上下文</param>
        /// <param name="filter">过滤条件号</param>
        /// <param name="filteParas">过滤参数</param>
        public void UpdateInvQueryQtyInfo(Context ctx, string filter, IEnumerable<SqlParam> filteParas, bool useQueryUpDatas)
        {
            using (new SessionScope())
            {
                // useQueryUpDatas decides whether filter results are limited to IDs with pending
                // changes; the overload it calls shows both paths.
                string idTable = GetQueryIdTableByFilter(ctx, filter, filteParas, true, useQueryUpDatas); ;                
                if (string.IsNullOrWhiteSpace(idTable))
                    return;
                
                UpdateInvLockQtyInfoByIdSql(ctx, idTable);              
                UpdateInvStockUnitQtyInfoByIdSql(ctx, idTable);

                DBUtils.DropSessionTemplateTable(ctx, idTable);
            }
        }
        /// <summary>
        /// 获取指定服务方法执行时库存查询更新需要的ID集合
        /// </summary>
        /// <param name="ctx">上下文</param>
        /// <param name="filters">数据权限过滤条件集合</param>
        /// <param name="isCallByUpQty">是否查询时的更新服务</param>
        /// <returns></returns>
        public string GetQueryIdTableByFilter(Context ctx, IEnumerable<string> filters, bool isCallByUpQty)
        {
            // An empty string is returned whenever there is nothing to refresh, which callers
            // treat as the signal to skip updates.
            string tblQueryIds = "";
            //没有数据权限过滤（联合UNION ALL必须存在）
            if (filters == null || filters.Count() < 1) 
            {
                // With no filters, only a query-time refresh (isCallByUpQty true) continues; it
                // then reaches the branch that takes every pending ID.
                if (!isCallByUpQty)
                    return tblQueryIds;
            }
            //需要刷新即时库存信息的ID查询语句
            StringBuilder strSqlInit = new StringBuilder();
            //构造即时库存列表原生查询
            List<string> selFieldKeys = new List<string>() { "FID" };
            // The form metadata lets DynamicSqlBuilder turn each filter into native SQL that
            // selects only FID from the main entity table.
            FormMetadata meta = ServiceFactory.GetMetaDataService(ctx).Load(ctx, "STK_Inventory", true) as FormMetadata;
            List<EntityTable> queryEntitys = new List<EntityTable>();
            QueryInfo qry = new QueryInfo(meta.BusinessInfo);

            queryEntitys.Add(qry.EntityTables[0]); //查询主实体字段
            bool selAllSql = true;
            // Filters are joined with UNION, which also removes IDs repeated across filters. Blank
            // filters are skipped, and selAllSql keeps the first query from getting a UNION
            // prefix.
            foreach (var filter in filters ?? Enumerable.Empty<string>())
            {
                if (!string.IsNullOrWhiteSpace(filter))
                {
                    SqlBuilderParameter para = new SqlBuilderParameter()
                    {
                        SelectedFieldKeys = selFieldKeys,
                        SelectEntityTables = queryEntitys,
                        FilterClauseWihtKey = filter
                    };
                    DynamicSqlBuilder dyQuery = new DynamicSqlBuilder(ctx, qry, para);
                    // Each built query is placed on its own line so the UNION keyword separates
                    // complete statements.
                    strSqlInit.AppendLine().AppendFormat(" {0} {1} ", selAllSql ? "" : " UNION ", dyQuery.BuildSqlForQuery());
                    //第一条SQL构造完成
                    selAllSql = false;
                }
            }
            var prefixTableStr = "(FID VARCHAR(36))";
            List<SqlObject> lstDyPs = new List<SqlObject>();
            List<SqlParam> thisPs = new List<SqlParam>();
            //五秒超时处理
            SqlParam parPara = new SqlParam("@UpdateTime", KDDbType.DateTime,
                Kingdee.BOS.App.ServiceHelper.GetService<ITimeService>().GetSystemDateTime(ctx).AddSeconds(-5));
            // When at least one filter produced SQL, the temp table receives the filtered IDs that
            // also have a row in T_STK_INVQUERYUPQTYDATA, so only inventory rows with pending
            // changes are refreshed.
            if (strSqlInit.Length > 0)
            {
                //获取查询即时库存信息更新的ID临时表（原始ID取交集）
                tblQueryIds = DBUtils.CreateSessionTemplateTable(ctx, "TM_STK_INVQUERYUPIDS", prefixTableStr);
                prefixTableStr = string.Format(@" INSERT INTO {0} SELECT DISTINCT T_F_A_U.FID FROM ({1}) T_F_A_U 
INNER JOIN T_STK_INVQUERYUPQTYDATA TD ON T_F_A_U.FID = TD.FINVENTORYID ", tblQueryIds, strSqlInit.ToString());
                // Insert and delete run in one batch in this order; the delete reads the temp
                // table, so it must follow the insert.
                lstDyPs.Add(new SqlObject(prefixTableStr, thisPs));
                //获取完成后清空一次记录
                prefixTableStr = string.Format(
@"DELETE FROM T_STK_INVQUERYUPQTYDATA 
WHERE FINVENTORYID IN (SELECT FID FROM {0})  AND FUPDATETIME < @UpdateTime ", tblQueryIds);
                // The cutoff is system time minus five seconds, and only older pending rows are
                // deleted. A row written two seconds before the call keeps its pending entry for a
                // later refresh even though its ID is refreshed now.
                lstDyPs.Add(new SqlObject(prefixTableStr, parPara));
                DBUtils.ExecuteBatch(ctx, lstDyPs);
            }
            else
            {
                if (isCallByUpQty)
                {
                    // Uses the same temp table name and column layout as the filtered branch.
                    tblQueryIds = DBUtils.CreateSessionTemplateTable(ctx, "TM_STK_INVQUERYUPIDS", prefixTableStr);
                    // With no filter, every pending ID is copied once, even when it has several
                    // pending rows.
                    prefixTableStr = string.Format(@" INSERT INTO {0} SELECT DISTINCT FINVENTORYID FROM T_STK_INVQUERYUPQTYDATA ", tblQueryIds, strSqlInit.ToString());
                    lstDyPs.Add(new SqlObject(prefixTableStr, thisPs));
                    //获取完成后清空一次记录
                    prefixTableStr = string.Format(
@"DELETE FROM T_STK_INVQUERYUPQTYDATA  
WHERE FINVENTORYID IN (SELECT FID FROM {0}) AND FUPDATETIME < @UpdateTime  ", tblQueryIds);
                    // Applies the same five-second cutoff as the filtered branch.
                    lstDyPs.Add(new SqlObject(prefixTableStr, parPara));
                    DBUtils.ExecuteBatch(ctx, lstDyPs);
                }
                else
                    return "";
            }
            //创建索引
            prefixTableStr = string.Format("CREATE INDEX IDX_TM_STK_INVQUERYUPID ON {0}(FID)", tblQueryIds);
            // The index on FID serves the merges that later join inventory rows to this table.
            DBUtils.CreateSessionTemplateTableIndex(ctx, prefixTableStr);
            if (ctx.DatabaseType != DatabaseType.SqlServer)
            { // SqlServer不支持analyze语法，其他数据库要执行统计分析，提高查询速度
                // On databases other than SQL Server, statistics are gathered on the new table
                // before it is used.
                prefixTableStr = CommonFunction.GetAnalizeTableStat(tblQueryIds);
                CommonFunction.ExecuteSimpleDDLSql(ctx, prefixTableStr);
            }
            // The name refers to a session temp table that the caller drops when done, as
            // UpdateInvQueryQtyInfo does.
            return tblQueryIds;
        }
        /// <summary>
        /// 获取指定服务方法执行时库存查询更新需要的ID集合
        /// </summary>
        /// <param name="ctx">上下文</param>
        /// <param name="filter">数据权限过滤条件号</param>
        /// <param name="filteParas">数据权限过滤参数</param>
        /// <param name="isCallByUpQty">是否查询时的更新服务</param>
        /// <returns></returns>
        public string GetQueryIdTableByFilter(Context ctx, string filter, IEnumerable<SqlParam> filteParas, bool isCallByUpQty, bool useQueryUpDatas)
        {
            // This single-filter variant writes into TM_STK_INVQUERYSINUPIDS with its own index
            // name. A blank filter returns early only when isCallByUpQty is false.
            string tblQueryIds = "";
            //没有数据权限过滤（联合UNION ALL必须存在）
            if (string.IsNullOrWhiteSpace(filter) && !isCallByUpQty) return tblQueryIds;
            //需要刷新即时库存信息的ID查询语句
            StringBuilder strSqlInit = new StringBuilder();
            //构造即时库存列表原生查询
            List<string> selFieldKeys = new List<string>() { "FID" };
            FormMetadata meta = ServiceFactory.GetMetaDataService(ctx).Load(ctx, "STK_Inventory", true) as FormMetadata;
            List<EntityTable> queryEntitys = new List<EntityTable>();
            QueryInfo qry = new QueryInfo(meta.BusinessInfo);
            queryEntitys.Add(qry.EntityTables[0]); //查询主实体字段;
            SqlBuilderParameter para = new SqlBuilderParameter()
            {
                SelectedFieldKeys = selFieldKeys,
                SelectEntityTables = queryEntitys,
                FilterClauseWihtKey = filter
            };
            List<SqlParam> thisPs = new List<SqlParam>();
            if (filteParas != null)
            {
                thisPs.AddRange(filteParas);
            }
            DynamicSqlBuilder dyQuery = new DynamicSqlBuilder(ctx, qry, para);
            // Only one filter is handled, so no UNION is needed.
            strSqlInit.AppendLine(dyQuery.BuildSqlForQuery());
            //第一条SQL构造完成
            var prefixTableStr = "(FID VARCHAR(36))";
            List<SqlObject> lstDyPs = new List<SqlObject>();
            List<SqlParam> ps = new List<SqlParam>();
            // The caller's filter parameters travel with the insert, whose SQL embeds the filter;
            // they are not needed by the delete.
            if (filteParas != null)
            {
                ps.AddRange(filteParas);
            }
            SqlParam parPara;
            // With useQueryUpDatas, IDs are limited to those with pending changes, and pending
            // rows older than five seconds are deleted. Without it, every ID matching the filter
            // is copied and the pending table is left unchanged.
            if (useQueryUpDatas)
            {
                //五秒超时处理               
                parPara = new SqlParam("@UpdateTime", KDDbType.DateTime,
                Kingdee.BOS.App.ServiceHelper.GetService<ITimeService>().GetSystemDateTime(ctx).AddSeconds(-5));

                if (strSqlInit.Length > 0)
                {
                    //获取查询即时库存信息更新的ID临时表（原始ID取交集）
                    tblQueryIds = DBUtils.CreateSessionTemplateTable(ctx, "TM_STK_INVQUERYSINUPIDS", prefixTableStr);
                    prefixTableStr = string.Format(
@" INSERT INTO {0} SELECT DISTINCT T_F_A_U.FID FROM ({1}) T_F_A_U 
INNER JOIN T_STK_INVQUERYUPQTYDATA TD ON T_F_A_U.FID = TD.FINVENTORYID ", tblQueryIds, strSqlInit.ToString());
                    // Distinct keeps one temp row per ID even when an ID has several pending rows.
                    lstDyPs.Add(new SqlObject(prefixTableStr, ps));
                    //获取完成后清空一次记录
                    prefixTableStr = string.Format(
@"DELETE FROM T_STK_INVQUERYUPQTYDATA 
WHERE FINVENTORYID IN (SELECT FID FROM {0})  AND FUPDATETIME < @UpdateTime ", tblQueryIds);
                    // The delete carries only the cutoff parameter, because its SQL does not
                    // contain the filter.
                    lstDyPs.Add(new SqlObject(prefixTableStr, parPara));
                    DBUtils.ExecuteBatch(ctx, lstDyPs);
                }
                else
                {
                    if (isCallByUpQty)
                    {
                        tblQueryIds = DBUtils.CreateSessionTemplateTable(ctx, "TM_STK_INVQUERYSINUPIDS", prefixTableStr);
                        // Every distinct pending ID is copied, regardless of the filter query.
                        prefixTableStr = string.Format(@" INSERT INTO {0} SELECT DISTINCT FINVENTORYID FROM T_STK_INVQUERYUPQTYDATA ", tblQueryIds, strSqlInit.ToString());
                        lstDyPs.Add(new SqlObject(prefixTableStr, ps));
                        //获取完成后清空一次记录
                        prefixTableStr = string.Format(
@"DELETE FROM T_STK_INVQUERYUPQTYDATA  
WHERE FINVENTORYID IN (SELECT FID FROM {0}) AND FUPDATETIME < @UpdateTime  ", tblQueryIds);
                        lstDyPs.Add(new SqlObject(prefixTableStr, parPara));
                        DBUtils.ExecuteBatch(ctx, lstDyPs);
                    }
                    else
                        return "";
                }

            }
            else
            {
                // Here the temp table simply holds each distinct ID matched by the filter.
                if (strSqlInit.Length > 0)
                {
                    //获取查询即时库存信息更新的ID临时表（原始ID取交集）
                    tblQueryIds = DBUtils.CreateSessionTemplateTable(ctx, "TM_STK_INVQUERYSINUPIDS", prefixTableStr);
                    prefixTableStr = string.Format(@" INSERT INTO {0} SELECT DISTINCT T_F_A_U.FID FROM ({1}) T_F_A_U ", tblQueryIds, strSqlInit.ToString());
                    lstDyPs.Add(new SqlObject(prefixTableStr, ps));
                    DBUtils.ExecuteBatch(ctx, lstDyPs);
                }
                else
                    return "";
            }

            //创建索引
            prefixTableStr = string.Format("CREATE INDEX IDX_TM_STK_INVQUERYSINUPID ON {0}(FID)", tblQueryIds);
            // The index and statistics steps match the other overload, under this overload's own
            // index name.
            DBUtils.CreateSessionTemplateTableIndex(ctx, prefixTableStr);
            if (ctx.DatabaseType != DatabaseType.SqlServer)
            {
                // SqlServer不支持analyze语法，其他数据库要执行统计分析，提高查询速度
                prefixTableStr = CommonFunction.GetAnalizeTableStat(tblQueryIds);
                CommonFunction.ExecuteSimpleDDLSql(ctx, prefixTableStr);
            }
            return tblQueryIds;
        }
        /// <summary>
        /// 根据查询过滤条件获取获取指定服务方法执行时库存查询更新需要的ID原生SQL语句（可以直接关联）
        /// </summary>
        /// <param name="ctx">上下文</param>
        /// <param name="filters">数据权限过滤条件集合</param>
        /// <returns></returns>
        public string GetQueryStringByFilter(Context ctx, IEnumerable<string> filters)
        {
            string sqlFormatStr = "";
            // Returns an empty string for null or empty filters, and also when every filter is
            // blank.
            if (filters == null || filters.Count() < 1)
            {
                return sqlFormatStr;
            }
            //需要刷新即时库存信息的ID查询语句
            StringBuilder strSqlInit = new StringBuilder();
            //构造即时库存列表原生查询
            List<string> selFieldKeys = new List<string>() { "FID" };
            FormMetadata meta = ServiceFactory.GetMetaDataService(ctx).Load(ctx, "STK_Inventory", true) as FormMetadata;
            List<EntityTable> queryEntitys = new List<EntityTable>();
            QueryInfo qry = new QueryInfo(meta.BusinessInfo);

            queryEntitys.Add(qry.EntityTables[0]); //查询主实体字段
            bool selAllSql = true;
            foreach (var filter in filters)
            {
                if (!string.IsNullOrWhiteSpace(filter))
                {
                    SqlBuilderParameter para = new SqlBuilderParameter()
                    {
                        SelectedFieldKeys = selFieldKeys,
                        SelectEntityTables = queryEntitys,
                        FilterClauseWihtKey = filter
                    };
                    // Each filter is built against the same metadata and selected fields, so every
                    // UNION member returns a single FID column.
                    DynamicSqlBuilder dyQuery = new DynamicSqlBuilder(ctx, qry, para);
                    // UNION removes IDs repeated across filters, so each ID appears once in the
                    // resulting statement.
                    strSqlInit.AppendLine().AppendFormat(" {0} {1} ", selAllSql ? "" : " UNION ", dyQuery.BuildSqlForQuery());
                    //第一条SQL构造完成
                    selAllSql = false;
                }
            }
            if (strSqlInit.Length > 0)
            {
                //获取查询即时库存信息更新的ID查询语句               
                sqlFormatStr = string.Format(@" (SELECT T_F_A_U.FID FROM ({0}) T_F_A_U) ", strSqlInit.ToString());
            }
            return sqlFormatStr;
        }
        /// <summary>
        /// 获取即时库存实体中指定静态语句和批量参数，完成锁库量和可用量的计算和更新（除库存基本单位以外的数量）
        /// </summary>
        /// <param name="ctx">上下文</param>
        /// <param name="idTableName">ID集合</param>
        public void UpdateInvLockQtyInfoByIdSql(Context ctx, string idTableName)
        {
            // Accepts either a temp table name or a subquery string, since the value is only
            // placed in a USING clause; blank input does nothing.
            if (string.IsNullOrWhiteSpace(idTableName)) return;
            CommonService comServ = new CommonService();
            // When IsUsePLNReserve returns false, only reserve links with FLINKTYPE '4' count
            // toward the locked quantity.
            bool isUsPLNReserve = comServ.IsUsePLNReserve(ctx);
            string sql = "";
            if (ctx.DatabaseType == DatabaseType.SqlServer)
            {
                // First resets available quantity to stock quantity for every ID in the set, in
                // both base and secondary units.
                sql = string.Format(@"/*dialect*/ 
MERGE INTO {0} IT
USING {1} IT2
ON (IT.FID = IT2.FID)
WHEN MATCHED THEN 
UPDATE SET IT.FBASEAVBQTY = IT.FBASEQTY, IT.FSECAVBQTY = IT.FSECQTY ;", "T_STK_INVENTORY", idTableName);
                DBUtils.Execute(ctx, sql);

                // The right join keeps IDs that have no qualifying reserve link: their sums come
                // to 0, so lock becomes 0 and available equals quantity. For example, FBASEQTY 100
                // with links of 30 and 20 gives FBASELOCKQTY 50 and FBASEAVBQTY 50. Links with
                // zero or negative FBASEQTY are ignored.
                sql = string.Format(@"/*dialect*/ 
MERGE INTO {0} IT
USING(SELECT T2.FID,SUM(ISNULL(TKE.FBASEQTY,0)) AS FBASELOCKQTY,SUM(ISNULL(TKE.FSECQTY,0)) AS FSECLOCKQTY 
      FROM T_PLN_RESERVELINKENTRY TKE RIGHT JOIN {1} T2 
        ON TKE.FSUPPLYINTERID = T2.FID AND TKE.FSUPPLYFORMID = 'STK_Inventory' AND TKE.FBASEQTY > 0 {2} 
     GROUP BY T2.FID) IT2
ON (IT.FID = IT2.FID)
WHEN MATCHED THEN 
UPDATE SET 
IT.FBASELOCKQTY = IT2.FBASELOCKQTY,IT.FSECLOCKQTY = IT2.FSECLOCKQTY,
IT.FBASEAVBQTY = IT.FBASEQTY - IT2.FBASELOCKQTY,IT.FSECAVBQTY = IT.FSECQTY - IT2.FSECLOCKQTY;", "T_STK_INVENTORY", idTableName, !isUsPLNReserve ? " AND TKE.FLINKTYPE = '4' " : "");
                DBUtils.Execute(ctx, sql);

            }
            else
            {
                //先将可用量重置为库存量
                sql = string.Format(@"/*dialect*/ 
MERGE INTO {0} IT
USING {1} IT2
ON (IT.FID = IT2.FID)
WHEN MATCHED THEN 
UPDATE SET IT.FBASEAVBQTY = IT.FBASEQTY, IT.FSECAVBQTY = IT.FSECQTY ", "T_STK_INVENTORY", idTableName);
                // This reset runs before the lock merge, which then subtracts locked quantity from
                // the stored quantity rather than from the earlier available value.
                DBUtils.Execute(ctx, sql);

                // Same computation as the SQL Server branch, using NVL for missing link
                // quantities.
                sql = string.Format(@"/*dialect*/ 
MERGE INTO {0} IT
USING(SELECT T2.FID,SUM(NVL(TKE.FBASEQTY,0)) FBASELOCKQTY,SUM(NVL(TKE.FSECQTY,0)) FSECLOCKQTY 
      FROM T_PLN_RESERVELINKENTRY TKE RIGHT JOIN {1} T2 
        ON TKE.FSUPPLYINTERID = T2.FID AND TKE.FSUPPLYFORMID = 'STK_Inventory' AND TKE.FBASEQTY > 0 {2} 
     GROUP BY T2.FID) IT2
ON (IT.FID = IT2.FID)
WHEN MATCHED THEN UPDATE SET 
IT.FBASELOCKQTY = IT2.FBASELOCKQTY,IT.FSECLOCKQTY = IT2.FSECLOCKQTY,
IT.FBASEAVBQTY = IT.FBASEQTY - IT2.FBASELOCKQTY,IT.FSECAVBQTY = IT.FSECQTY - IT2.FSECLOCKQTY", "T_STK_INVENTORY", idTableName, !isUsPLNReserve ? " AND TKE.FLINKTYPE = '4' " : "");
                DBUtils.Execute(ctx, sql);
            }
        }

        #endregion
    }
}

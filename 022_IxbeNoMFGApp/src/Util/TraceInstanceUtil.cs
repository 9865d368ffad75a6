/*
 * Follows business-flow links between documents in either direction: up from target ids until a
 * given source table is reached, or down from source ids until a given target table is reached.
 * Then it maps each starting id to the ids found at the far end. The two Get…Entry methods read
 * flow instance history into a temporary table through IBusinessFlowDataService. They then join
 * that table repeatedly against a per-round session table of frontier ids, collecting each row
 * they read, for at most ten rounds. GetSIdByTId and GetTIdBySId take those collected rows, group
 * them by one end of the link, and walk the groups recursively until the wanted table name
 * appears. The mapping methods only give full answers when fed the rows from the matching
 * Get…Entry call with the same table names.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using Kingdee.BOS;
using Kingdee.BOS.App;
using Kingdee.BOS.App.Data;
using Kingdee.BOS.Contracts;
using Kingdee.BOS.Core.BusinessFlow.ServiceArgs;
using Kingdee.BOS.Orm.DataEntity;
using Kingdee.BOS.Util;
using IxbeNo.Core.MFG.EntityHelper;

namespace IxbeNo.MFG.App.Util
{
    /// <summary>
    /// 通过单据内码获取流程实例表
    /// </summary>
    public static class TraceInstanceUtil
    {
        /// <summary>
        /// 从特定单据（目标单）向上追溯到源单据
        /// </summary>
        /// <param name="ctx">上下文信息</param>
        /// <param name="tIds">特定单据的内码</param>
        /// <param name="tTable">要追溯的单据的表名</param>
        /// <param name="sTable">源单据的表名</param>
        /// <returns>返回追溯经过的所有流程实例行</returns>
        public static IEnumerable<DynamicObject> GetInstanceEntryByTgt(Context ctx, IEnumerable<long> tIds, string tTable, string sTable)
        {
            // With no ids, this empty list is returned before any session scope, service call or
            // temporary table is created.
            List<DynamicObject> instanceRows = new List<DynamicObject>();
            if (ListUtils.IsEmpty(tIds))
            {
                return instanceRows;
            }

            using (new SessionScope())
            {
                // Duplicate ids are removed. The array length also sets the cardinality hint for
                // the @TID table parameter.
                long[] ids = tIds.Distinct().ToArray();

                ReadInstDatasWithHisArgs readArgs = new ReadInstDatasWithHisArgs(tTable, ids);
                readArgs.IsGetAmount = false;
                readArgs.IsGetInst = false;
                IBusinessFlowDataService svc = ServiceHelper.GetService<IBusinessFlowDataService>();
                // The service fills result.TmpTableEntry with the flow rows tied to these
                // documents. That table, and TmpTableMasterIds, are dropped after the loop.
                ReadInstDatasWithHisResult result = svc.LoadInstDatasWithHis(ctx, readArgs);

                // DISTINCT returns each source/target pair at most once per query, even if the
                // entry table repeats it.
                string selectStr = " DISTINCT T0.FSTABLENAME,T0.FSID,T0.FTTABLENAME,T0.FTID ";
                string paramForeach = StringUtils.GetSqlWithCardinality(ids.Length, "@TID", 1, true);
                // First round: this selects rows whose target is one of the given ids in tTable.
                // The {3} slot joins the @TID id table on FID.
                string targetSql = string.Format(" \r\nSELECT {2}  \r\nFROM {0} T0 \r\nINNER JOIN {3} TT ON TT.FID=T0.FTID \r\nAND FTTABLENAME=@TTABLENAME ", result.TmpTableEntry, tTable, selectStr, paramForeach);
                SqlParam[] targetParams = new SqlParam[] { 
                    new SqlParam("@TID", KDDbType.udt_inttable, ids),
                    new SqlParam("@TTABLENAME", KDDbType.String, tTable)
                };
                DynamicObjectCollection targetData = DBUtils.ExecuteDynamicObject(ctx, targetSql, null, null, CommandType.Text, targetParams);

                string columnsDef = "(FSID BIGINT, FSTABLENAME VARCHAR(30), FTID BIGINT, FTTABLENAME VARCHAR(30))";

                // This caps the walk at ten rounds. A longer chain is cut off, and the rows
                // gathered so far are still returned.
                int innerSqlLoop = 10;
                do
                {
                    --innerSqlLoop;
                    // A new session table holds this round's frontier. Each exit path drops it:
                    // the break at 234, or the drop at 242.
                    string tmpTableName = DBUtils.CreateSessionTemplateTable(ctx, "TM_SUB_SIDTID", columnsDef);

                    DataTable dt = new DataTable(tmpTableName);
                    dt.Columns.Add("FSID", typeof(long));
                    dt.Columns.Add("FTID", typeof(long));
                    dt.Columns.Add("FSTABLENAME", typeof(string));
                    dt.Columns.Add("FTTABLENAME", typeof(string));

                    DataRow dr = null;

                    // The loop runs backwards so that RemoveAt(i) does not shift rows that are
                    // still to be visited.
                    for (int i = targetData.Count - 1; i >= 0; i--)
                    {
                        // Every row read is kept, including rows that already end at sTable,
                        // because GetSIdByTId needs the whole chain.
                        instanceRows.Add(targetData[i]);

                        string sourceTableName = targetData[i].GetDynamicValue<string>("FSTABLENAME", null);
                        long sourceId = targetData[i].GetDynamicValue<long>("FSID");
                        
                        // A row whose source is already sTable is an end point. It is removed and
                        // not followed further.
                        if (StringUtils.EqualsIgnoreCase(sourceTableName, sTable))
                        {
                            targetData.RemoveAt(i);
                        }
                        else
                        {
                            // Otherwise the row's source is stored as the next frontier's target,
                            // because the next query matches rows on FTID/FTTABLENAME. FSID 0 and
                            // a blank FSTABLENAME only fill the unused columns. Example: row (A:7
                            // → T:5), where A is not sTable, adds frontier (A, 7). The next round
                            // then finds row (B:9 → A:7).
                            dr = dt.NewRow();
                            dr["FSID"] = 0;
                            dr["FSTABLENAME"] = " ";
                            dr["FTID"] = sourceId;
                            dr["FTTABLENAME"] = sourceTableName;
                            dt.Rows.Add(dr);
                        }
                    }

                    // If every row in this round reached sTable, nothing is left to follow. The
                    // round table is dropped here because the break skips the drop at 242.
                    if (ListUtils.IsEmpty(targetData))
                    {
                        DBUtils.DropSessionTemplateTable(ctx, tmpTableName);
                        break;
                    }

                    DBUtils.BulkInserts(ctx, dt);
                    // The next round reads rows whose target equals a frontier source, one step
                    // further upstream.
                    targetSql = string.Format(" SELECT {2} FROM {0} T0 INNER JOIN {1} TT ON TT.FTID=T0.FTID AND TT.FTTABLENAME=T0.FTTABLENAME", result.TmpTableEntry, tmpTableName, selectStr);
                    targetData = DBUtils.ExecuteDynamicObject(ctx, targetSql);

                    DBUtils.DropSessionTemplateTable(ctx, tmpTableName);
                }
                while (!ListUtils.IsEmpty(targetData) && innerSqlLoop > 0);

                DBUtils.DropSessionTemplateTable(ctx, result.TmpTableEntry);
                DBUtils.DropSessionTemplateTable(ctx, result.TmpTableMasterIds);
            }

            return instanceRows;
        }

        /// <summary>
        /// 根据给的特定单据内码（目标单）返回源单据的内码
        /// </summary>
        /// <param name="tIds">目标单据内码</param>
        /// <param name="sTable">源单类型</param>
        /// <param name="tTable">目标单据类型</param>
        /// <param name="instanceRows">溯源记录行</param>
        /// <returns>返回Key:目标单据内码 Value:源单内码</returns>
        public static Dictionary<long, List<long>> GetSIdByTId(IEnumerable<long> tIds, string sTable, string tTable, IEnumerable<DynamicObject> instanceRows)
        {
            // Every tId gets a key. A duplicate tId makes Dictionary.Add throw.
            Dictionary<long, List<long>> dict = new Dictionary<long, List<long>>();

            //整理出溯源的记录行

            Dictionary<string, List<DynamicObject>> instanceRowGroups = new Dictionary<string, List<DynamicObject>>();

            foreach (DynamicObject instanceRow in instanceRows)
            {
                // The group key is "id|table", such as "5|T". The table name is used exactly as
                // read, so lookups match only when the case matches.
                string targetClassKey = string.Format("{0}|{1}", instanceRow.GetDynamicValue<long>("FTID"), instanceRow.GetDynamicValue<string>("FTTABLENAME"));
                if (!instanceRowGroups.Keys.Contains(targetClassKey))
                {
                    instanceRowGroups.Add(targetClassKey, new List<DynamicObject>() { instanceRow });
                }
                else
                {
                    instanceRowGroups[targetClassKey].Add(instanceRow);
                }
            }

            // A tId with no instance rows maps to an empty list.
            foreach (long tId in tIds)
            {
                List<long> sourceIds = FindSIdByTId(instanceRowGroups, sTable, tTable, tId);
                dict.Add(tId, sourceIds);
            }

            return dict;
        }

        /// <summary>
        /// Depth-first search over the grouped rows. Rows whose target is (tId, tTable) either end
        /// at sTable and give their FSID, or recurse with their source as the new target. Example:
        /// "5|T" holds (A:7). "7|A" holds (S:3) and (S:4), where S is sTable. The result for 5 is
        /// [3, 4]. A source reached by two paths appears twice.
        /// </summary>
        private static List<long> FindSIdByTId(Dictionary<string, List<DynamicObject>> instanceRowGroups, string sTable, string tTable, long tId)
        {
            List<long> sourceIds = new List<long>();

            List<DynamicObject> drs = null;
            string tidClassKey = string.Format("{0}|{1}", tId, tTable);
            // No rows for this target yields an empty list. This also ends any branch that never
            // reaches sTable.
            if (!instanceRowGroups.TryGetValue(tidClassKey, out drs))
            {
                return sourceIds;
            }

            foreach (DynamicObject dr in drs)
            {
                string className = dr.GetDynamicValue<string>("FSTABLENAME");

                if (StringUtils.EqualsIgnoreCase(sTable, className))
                {
                    //说明结果找到了 把这些源的ID装起来
                    sourceIds.Add(dr.GetDynamicValue<long>("FSID"));
                }
                else
                {
                    //否则继续
                    sourceIds.AddRange(FindSIdByTId(instanceRowGroups, sTable, dr.GetDynamicValue<string>("FSTABLENAME"), dr.GetDynamicValue<long>("FSID")));
                }
            }

            return sourceIds;
        }

        /// <summary>
        /// 从特定单据（源单）向下追溯到目标单据
        /// </summary>
        /// <param name="ctx">上下文信息</param>
        /// <param name="sIds">特定单据的内码</param>
        /// <param name="sTable">源单据的表名</param>
        /// <param name="tTable">要追溯的单据的表名</param>
        /// <returns>返回追溯经过的所有流程实例行</returns>
        public static IEnumerable<DynamicObject> GetInstanceEntryBySrc(Context ctx, IEnumerable<long> sIds, string sTable, string tTable)
        {
            List<DynamicObject> instanceRows = new List<DynamicObject>();
            if (ListUtils.IsEmpty(sIds))
            {
                return instanceRows;
            }

            using (new SessionScope())
            {
                // Duplicate source ids are removed. The array length sets the cardinality hint for
                // the @SID table parameter.
                long[] ids = sIds.Distinct().ToArray();

                ReadInstDatasWithHisArgs readArgs = new ReadInstDatasWithHisArgs(sTable, ids);
                readArgs.IsGetAmount = false;
                readArgs.IsGetInst = false;
                IBusinessFlowDataService svc = ServiceHelper.GetService<IBusinessFlowDataService>();
                // The service fills result.TmpTableEntry with flow rows for the sTable documents.
                // It is dropped after the loop, along with TmpTableMasterIds.
                ReadInstDatasWithHisResult result = svc.LoadInstDatasWithHis(ctx, readArgs);

                string selectStr = " DISTINCT T0.FSTABLENAME,T0.FSID,T0.FTTABLENAME,T0.FTID ";
                string paramForeach = StringUtils.GetSqlWithCardinality(ids.Length, "@SID", 1, true);
                // First round: this selects rows whose source is one of the given ids in sTable,
                // joining the @SID id table on FID.
                string targetSql = string.Format(" \r\nSELECT {2}  \r\nFROM {0} T0 \r\nINNER JOIN {3} TT ON TT.FID=T0.FSID \r\nAND FSTABLENAME=@STABLENAME ", result.TmpTableEntry, sTable, selectStr, paramForeach);
                SqlParam[] targetParams = new SqlParam[] { 
                    new SqlParam("@SID", KDDbType.udt_inttable, ids),
                    new SqlParam("@STABLENAME", KDDbType.String, sTable)
                };
                DynamicObjectCollection targetData = DBUtils.ExecuteDynamicObject(ctx, targetSql, null, null, CommandType.Text, targetParams);

                string columnsDef = "(FSID BIGINT, FSTABLENAME VARCHAR(30), FTID BIGINT, FTTABLENAME VARCHAR(30))";

                // The walk downstream is also capped at ten rounds. A longer chain is cut off, but
                // the rows read so far are still returned.
                int innerSqlLoop = 10;
                do
                {
                    --innerSqlLoop;
                    string tmpTableName = DBUtils.CreateSessionTemplateTable(ctx, "TM_SUB_SIDTID", columnsDef);

                    DataTable dt = new DataTable(tmpTableName);
                    dt.Columns.Add("FSID", typeof(long));
                    dt.Columns.Add("FTID", typeof(long));
                    dt.Columns.Add("FSTABLENAME", typeof(string));
                    dt.Columns.Add("FTTABLENAME", typeof(string));

                    DataRow dr = null;

                    // The loop runs backwards so that RemoveAt(i) keeps unvisited indexes valid.
                    // Every row is kept for GetTIdBySId.
                    for (int i = targetData.Count - 1; i >= 0; i--)
                    {
                        instanceRows.Add(targetData[i]);

                        string targetTableName = targetData[i].GetDynamicValue<string>("FTTABLENAME", null);
                        long targetId = targetData[i].GetDynamicValue<long>("FTID");

                        // A row whose target is already tTable is an end point. It is removed and
                        // not followed further.
                        if (StringUtils.EqualsIgnoreCase(targetTableName, tTable))
                        {
                            targetData.RemoveAt(i);
                        }
                        else
                        {
                            // The row's target becomes the next frontier's source, because the
                            // next query matches on FSID/FSTABLENAME. FTID 0 and a blank
                            // FTTABLENAME only fill the unused columns. Example: row (S:3 → A:7)
                            // adds frontier (A, 7), and the next round finds (A:7 → T:5).
                            dr = dt.NewRow();
                            dr["FSID"] = targetId;
                            dr["FSTABLENAME"] = targetTableName;
                            dr["FTID"] = 0;
                            dr["FTTABLENAME"] = " ";
                            dt.Rows.Add(dr);
                        }
                    }

                    // When every row reached tTable, the round table is dropped here, because the
                    // break skips the drop after the next query.
                    if (ListUtils.IsEmpty(targetData))
                    {
                        DBUtils.DropSessionTemplateTable(ctx, tmpTableName);
                        break;
                    }

                    DBUtils.BulkInserts(ctx, dt);
                    // The next round reads rows whose source equals a frontier target, one step
                    // further downstream.
                    targetSql = string.Format(" SELECT {2} FROM {0} T0 INNER JOIN {1} TT ON TT.FSID=T0.FSID AND TT.FSTABLENAME=T0.FSTABLENAME", result.TmpTableEntry, tmpTableName, selectStr);
                    targetData = DBUtils.ExecuteDynamicObject(ctx, targetSql);

                    DBUtils.DropSessionTemplateTable(ctx, tmpTableName);
                }
                while (!ListUtils.IsEmpty(targetData) && innerSqlLoop > 0);

                DBUtils.DropSessionTemplateTable(ctx, result.TmpTableEntry);
                DBUtils.DropSessionTemplateTable(ctx, result.TmpTableMasterIds);
            }

            return instanceRows;
        }

        /// <summary>
        /// 根据给的特定单据内码（源单）返回目标单据的内码
        /// </summary>
        /// <param name="sIds">源单据内码</param>
        /// <param name="sTable">源单类型</param>
        /// <param name="tTable">目标单据类型</param>
        /// <param name="instanceRows">溯源记录行</param>
        /// <returns>返回Key:源单内码 Value:目标单据内码</returns>
        public static Dictionary<long, List<long>> GetTIdBySId(IEnumerable<long> sIds, string sTable, string tTable, IEnumerable<DynamicObject> instanceRows)
        {
            // Every sId gets a key, with an empty list when nothing is found. A duplicate sId
            // makes Dictionary.Add throw.
            Dictionary<long, List<long>> dict = new Dictionary<long, List<long>>();

            //整理出溯源的记录行

            Dictionary<string, List<DynamicObject>> instanceRowGroups = new Dictionary<string, List<DynamicObject>>();

            foreach (DynamicObject instanceRow in instanceRows)
            {
                // Rows are grouped by "sourceId|sourceTable", so each group lists the links
                // leaving one document.
                string sourceClassKey = string.Format("{0}|{1}", instanceRow.GetDynamicValue<long>("FSID"), instanceRow.GetDynamicValue<string>("FSTABLENAME"));
                if (!instanceRowGroups.Keys.Contains(sourceClassKey))
                {
                    instanceRowGroups.Add(sourceClassKey, new List<DynamicObject>() { instanceRow });
                }
                else
                {
                    instanceRowGroups[sourceClassKey].Add(instanceRow);
                }
            }

            foreach (long sId in sIds)
            {
                List<long> targetIds = FindTIdBySId(instanceRowGroups, sTable, tTable, sId);
                dict.Add(sId, targetIds);
            }

            return dict;
        }

        /// <summary>
        /// Depth-first search going downstream. Rows leaving (sId, sTable) either end at tTable and
        /// give their FTID, or recurse with their target as the new source. Example: "3|S" holds
        /// (A:7) and "7|A" holds (T:5), so the result for 3 is [5]. A target reached by two paths
        /// appears twice.
        /// </summary>
        private static List<long> FindTIdBySId(Dictionary<string, List<DynamicObject>> instanceRowGroups, string sTable, string tTable, long sId)
        {
            List<long> targetIds = new List<long>();

            List<DynamicObject> drs = null;
            string sidClassKey = string.Format("{0}|{1}", sId, sTable);
            // No rows leaving this source yields an empty list. This also ends any branch that
            // never reaches tTable.
            if (!instanceRowGroups.TryGetValue(sidClassKey, out drs))
            {
                return targetIds;
            }

            foreach (DynamicObject dr in drs)
            {
                string className = dr.GetDynamicValue<string>("FTTABLENAME");

                if (StringUtils.EqualsIgnoreCase(tTable, className))
                {
                    //说明结果找到了 把这些目标的ID装起来
                    targetIds.Add(dr.GetDynamicValue<long>("FTID"));
                }
                else
                {
                    //否则继续
                    targetIds.AddRange(FindTIdBySId(instanceRowGroups, dr.GetDynamicValue<string>("FTTABLENAME"), tTable, dr.GetDynamicValue<long>("FTID")));
                }
            }

            return targetIds;
        }
    }
}

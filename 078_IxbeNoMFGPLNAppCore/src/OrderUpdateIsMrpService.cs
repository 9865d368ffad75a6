/*
 * Resets and sets the FISMRP flag on demand rows for six kinds of documents: sales orders,
 * forecasts, requirement orders, plan orders, production order rows and subcontract requirement
 * rows. With no ids, each public method first sets FISMRP to '0' on the rows in its reset scope.
 * It then sets '1' on every row whose id appears as a demand id in T_PLN_RESERVELINK for that
 * form. With explicit ids, only those rows are set to '1', and FISMRPCAL is set to '1' as well.
 * Sales orders and forecasts then pass their parent/child rows to UpdateParSonIsMrp, which brings
 * each parent's flag in line with its children.
 */
using Kingdee.BOS;
using Kingdee.BOS.App.Data;
using Kingdee.BOS.Core.Metadata;
using Kingdee.BOS.Orm.DataEntity;
using Kingdee.BOS.Util;
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using Kingdee.BOS.Contracts;
using IxbeNo.Core.MFG.EntityHelper;
using IxbeNo.MFG.Contracts.PLN;

namespace IxbeNo.MFG.PLN.App.Core
{
    /// <summary>
    /// 更新需求是否参与MRP标记 服务类
    /// </summary>
    public class OrderUpdateIsMrpService : IOrderUpdateIsMrpService
    {
        /// <summary>
        /// 更新销售订单是否参与MRP标记
        /// </summary>
        /// <param name="ctx"></param>
        /// <param name="eIds">订单单据体内码，传递此参数，更新指定单据体；不传则更新所有</param>
        public void UpdateSalOrderIsMrp(Context ctx, List<long> eIds = null)
        {
            // formId only filters T_PLN_RESERVELINK.FDEMANDFORMID; entityTable and pkIdKey name
            // the table and key column that get updated, and demandIdKey is the reserve-link
            // column read as the id.
            string formId = "SAL_SaleOrder";
            string entityTable = "T_SAL_ORDERENTRY_D";
            string demandIdKey = "FDEMANDENTRYID";
            string pkIdKey = "FENTRYID";

            List<long> dEntryIds = new List<long>();
            // A null or empty list means a full rebuild of the flag, not a no-op.
            if (ListUtils.IsEmpty(eIds))
            {
                // 订单/需求来源表体 执行计划 默认是：参与
                string sql = @"
MERGE INTO T_SAL_ORDERENTRY_D U1 USING ( 
	SELECT T1.FENTRYID 
	FROM T_SAL_ORDERENTRY T1 
	INNER JOIN T_SAL_ORDERENTRY_D T1D ON T1D.FENTRYID=T1.FENTRYID 
	INNER JOIN T_SAL_ORDER T0 ON T0.FID=T1.FID 
	WHERE T0.FCLOSESTATUS='A' AND T1.FMRPTERMINATESTATUS='A' AND T1.FMRPCLOSESTATUS='A' AND T1.FMRPFREEZESTATUS='A' AND T1D.FISMRP='1' 
) U2 ON U2.FENTRYID=U1.FENTRYID 
WHEN MATCHED THEN UPDATE SET FISMRP='0' ";

                // The reset must run before the reserve-link pass; if the order were swapped, rows
                // just set back to '1' would be cleared again.
                DBUtils.Execute(ctx, sql);
                // Returns the positive entry ids found in the reserve links after setting them to
                // '1', so the parent/child step below only touches orders with reserved demand.
                dEntryIds = GetUpdateIsMrpTrueIds(ctx, formId, entityTable, demandIdKey, pkIdKey);
            }
            else
            {
                // The explicit-id path skips the reset, so rows not in eIds keep their current
                // flag.
                UpdateIsMrpTrueById(ctx, entityTable, demandIdKey, pkIdKey, eIds);
                // The caller's list is used as is; duplicates are removed only when the id array
                // is built below.
                dEntryIds = eIds;
            }

            // 更新主子行
            if (!ListUtils.IsEmpty(dEntryIds))
            {
                // Distinct keeps the table parameter and the cardinality hint the same size.
                long[] dIds = dEntryIds.Distinct().ToArray();
                // Builds a table source from the @EntryIds parameter; the query reads its id
                // column as TT.FID.
                string idsInfo = StringUtils.GetSqlWithCardinality(dIds.Length, "@EntryIds", 1);
                var idsParam = new SqlParam("@EntryIds", KDDbType.udt_inttable, dIds);
                // Finds every given entry whose row type is Parent or Son, then returns all rows
                // of that entry's order (matched by FID) with their current FISMRP. If two given
                // entries share an order, that order's rows come back once per entry; the
                // all-children check below still holds, because the count and the list size grow
                // together.
                string qry = string.Format(@" 
SELECT T1E.FID, T1E.FENTRYID, T1E.FROWTYPE, T1E.FROWID, T1E.FPARENTROWID, T1D.FISMRP 
FROM T_SAL_ORDERENTRY_E T1E 
INNER JOIN T_SAL_ORDERENTRY_E T1E2 ON T1E2.FID=T1E.FID 
INNER JOIN {0} TT ON TT.FID=T1E2.FENTRYID AND T1E2.FROWTYPE IN ('Parent','Son') 
INNER JOIN T_SAL_ORDERENTRY_D T1D ON T1D.FENTRYID=T1E.FENTRYID 
", idsInfo);
                var infos = DBUtils.ExecuteDynamicObject(ctx, qry, null, null, CommandType.Text, new SqlParam[] { idsParam });
                // This runs after the flag updates above, so the FISMRP values it reads already
                // reflect them.
                UpdateParSonIsMrp(ctx, infos, entityTable);
            }
        }

        /// <summary>
        /// 更新预测单是否参与MRP标记
        /// </summary>
        /// <param name="ctx"></param>
        /// <param name="eIds">预测单单据体内码，传递此参数，更新指定单据体；不传则更新所有</param>
        public void UpdateForeOrderIsMrp(Context ctx, List<long> eIds = null)
        {
            string formId = "PLN_FORECAST";
            string entityTable = "T_PLN_FORECASTENTRY";
            string demandIdKey = "FDEMANDENTRYID";
            string pkIdKey = "FENTRYID";
            // Appended verbatim to the reset UPDATE, so it must start with AND; only forecast rows
            // with FCLOSESTATUS 'A' are reset.
            string filter = " AND FCLOSESTATUS='A' ";
            List<long> dEntryIds = new List<long>();
            if (ListUtils.IsEmpty(eIds))
            {
                UpdateIsMrpFalse(ctx, entityTable, filter);
                // Works the same way as the sales-order path, but the forecast entry table itself
                // holds FISMRP, so no separate detail table is joined.
                dEntryIds = GetUpdateIsMrpTrueIds(ctx, formId, entityTable, demandIdKey, pkIdKey);
            }
            else
            {
                UpdateIsMrpTrueById(ctx, entityTable, demandIdKey, pkIdKey, eIds);
                dEntryIds = eIds;
            }
            // 更新主子行
            if (!ListUtils.IsEmpty(dEntryIds))
            {
                long[] dIds = dEntryIds.Distinct().ToArray();
                string idsInfo = StringUtils.GetSqlWithCardinality(dIds.Length, "@EntryIds", 1);
                var idsParam = new SqlParam("@EntryIds", KDDbType.udt_inttable, dIds);
                // Forecast rows have no row-type column, so FPRODUCTTYPE '1' maps to 'Parent' and
                // '2' to 'Son' to produce the same column shape the sales-order query returns.
                string qry = string.Format(@" 
SELECT T1.FID, T1.FENTRYID, CASE WHEN T1.FPRODUCTTYPE='1' THEN 'Parent' WHEN T1.FPRODUCTTYPE='2' THEN 'Son' ELSE ' ' END AS FROWTYPE, T1.FROWID, T1.FPARENTROWID, T1.FISMRP 
FROM T_PLN_FORECASTENTRY T1 
INNER JOIN T_PLN_FORECASTENTRY T12 ON T12.FID=T1.FID 
INNER JOIN {0} TT ON TT.FID=T12.FENTRYID AND T12.FPRODUCTTYPE IN ('1','2') 
", idsInfo);
                var infos = DBUtils.ExecuteDynamicObject(ctx, qry, null, null, CommandType.Text, new SqlParam[] { idsParam });
                UpdateParSonIsMrp(ctx, infos, entityTable);
            }
        }

        /// <summary>
        /// 更新需求单是否参与MRP标记
        /// </summary>
        /// <param name="ctx"></param>
        /// <param name="ids">需求单内码，传递此参数，更新指定单据；不传则更新所有</param>
        public void UpdateReqOrderIsMrp(Context ctx, List<long> ids = null)
        {
            string formId = "PLN_REQUIREMENTORDER";
            string entityTable = "T_PLN_REQUIREMENTORDER";
            // The reserve-link demand column for this form is FDEMANDINTERID, and rows are keyed
            // by the header FID rather than an entry id.
            string demandIdKey = "FDEMANDINTERID";
            string pkIdKey = "FID";
            string filter = " AND FISCLOSED='A' ";
            // Requirement orders have no parent/child rows, so neither branch runs the
            // parent/child step.
            if (ListUtils.IsEmpty(ids))
            {
                UpdateIsMrpFalse(ctx, entityTable, filter);
                UpdateIsMrpTrue(ctx, formId, entityTable, demandIdKey, pkIdKey);
            }
            else
            {
                UpdateIsMrpTrueById(ctx, entityTable, demandIdKey, pkIdKey, ids);
            }
        }

        /// <summary>
        /// 更新计划订单是否参与MRP标记 
        /// 保存计划订单时主动调用。审核计划订单，同时审核子项计划订单时主动调用。修改计划订单择MRP事件调用
        /// </summary>
        /// <param name="ctx"></param>
        /// <param name="eIds">计划订单内码，传递此参数，更新指定单据；不传则更新所有</param>
        public void UpdatePlanOrderIsMrp(Context ctx, List<long> eIds = null)
        {
            string formId = "PLN_PLANORDER";
            string entityTable = "T_PLN_PLANORDER_B";
            // Reserve-link demand ids for plan orders are read from FPARENTINTERID and matched
            // against T_PLN_PLANORDER_B.FID.
            string demandIdKey = "FPARENTINTERID";
            string pkIdKey = "FID";
            if (ListUtils.IsEmpty(eIds))
            {
                // Resets only plan orders with release status '0', '1' or '2' that have at least
                // one BOM entry of material type '1' or '3' with FISMRPRUN '1'. DISTINCT is there
                // because an order with several such entries would otherwise appear once per entry
                // in the source.
                string sql = @"
MERGE INTO T_PLN_PLANORDER_B U1 USING ( 
	SELECT DISTINCT T1.FID 
	FROM T_PLN_PLANORDER T0 
	INNER JOIN T_PLN_PLANORDER_B T0B ON T0B.FID=T0.FID 
	INNER JOIN T_PLN_PLBOMENTRY T1 ON T1.FID=T0.FID 
	WHERE (T1.FMATERIALTYPE='1' OR T1.FMATERIALTYPE='3') 
	AND (T0.FRELEASESTATUS='0' OR T0.FRELEASESTATUS='1' OR T0.FRELEASESTATUS='2') 
	AND T1.FISMRPRUN='1' AND T0B.FISMRP='1' 
) U2 ON U2.FID=U1.FID 
WHEN MATCHED THEN UPDATE SET U1.FISMRP='0' ";
                DBUtils.Execute(ctx, sql);
                UpdateIsMrpTrue(ctx, formId, entityTable, demandIdKey, pkIdKey);
            }
            else
            {
                UpdateIsMrpTrueById(ctx, entityTable, demandIdKey, pkIdKey, eIds);
            }
        }

        /// <summary>
        ///  更新生产订单是否参与MRP标记
        /// </summary>
        /// <param name="ctx"></param>
        /// <param name="eIds">生产订单行内码，传递此参数，更新指定单据体；不传则更新所有</param>
        public void UpdateMOIsMrp(Context ctx, List<long> eIds = null)
        {
            // The reserve links are filtered by the PRD_PPBOM form id, but the flag is written to
            // production order entry rows through FPARENTENTRYID.
            string formId = "PRD_PPBOM";
            string entityTable = "T_PRD_MOENTRY_C";
            string demandIdKey = "FPARENTENTRYID";
            string pkIdKey = "FENTRYID";

            if (ListUtils.IsEmpty(eIds))
            {
                // FSTATUS is compared as text, so it must sort above '1' and below '5'. A row is
                // reset only if one of its MRP-run PPBOM entries of material type '1' or '3' still
                // has a positive open quantity, which is must minus picked, plus good and
                // incoming-defect returns, minus returns. Example: 10 − 6 + 1 + 0 − 0 = 5 > 0, so
                // the row qualifies.
                string sql = @"
MERGE INTO T_PRD_MOENTRY_C U1 USING ( 
	SELECT T1.FENTRYID 
	FROM T_PRD_MOENTRY T1 
	INNER JOIN T_PRD_MOENTRY_A T1A ON T1A.FENTRYID=T1.FENTRYID 
	INNER JOIN T_PRD_MOENTRY_C T1C ON T1C.FENTRYID=T1.FENTRYID 
	WHERE T1A.FSTATUS>'1' AND T1A.FSTATUS<'5' AND T1A.FREQTYPE='1' AND T1C.FISMRP='1' 
    AND EXISTS ( 
        SELECT 1 FROM T_PRD_PPBOMENTRY TPPE 
        INNER JOIN T_PRD_PPBOMENTRY_C TPPEC ON TPPEC.FENTRYID=TPPE.FENTRYID 
        INNER JOIN T_PRD_PPBOMENTRY_Q TPPEQ ON TPPEQ.FENTRYID=TPPE.FENTRYID 
        WHERE (TPPE.FMATERIALTYPE='1' OR TPPE.FMATERIALTYPE='3') AND TPPEC.FISMRPRUN='1' 
        AND (TPPE.FBASEMUSTQTY - TPPEQ.FBASEPICKEDQTY + TPPEQ.FBASEGOODRETURNQTY + TPPEQ.FBASEINCDEFECTRETURNQTY - TPPEQ.FBASERETURNQTY) >0
        AND TPPE.FMOENTRYID=T1.FENTRYID ) 
) U2 ON U2.FENTRYID=U1.FENTRYID 
WHEN MATCHED THEN UPDATE SET U1.FISMRP='0' ";

                DBUtils.Execute(ctx, sql);
                // Only rows reset above can drop to '0'; the reserve-link pass can only raise
                // flags.
                UpdateIsMrpTrue(ctx, formId, entityTable, demandIdKey, pkIdKey);
            }
            else
            {
                UpdateIsMrpTrueById(ctx, entityTable, demandIdKey, pkIdKey, eIds);
            }
        }

        /// <summary>
        /// 更新委外需求单是否参与MRP标记
        /// 委外需求单需求保存时主动调用。委外需求单需求行启用MRP事件调用
        /// </summary>
        /// <param name="ctx"></param>
        /// <param name="eIds">委外需求单行内码，传递此参数，更新指定单据体；不传则更新所有</param>
        public void UpdateROIsMrp
            (Context ctx, List<long> eIds = null)
        {
            // As with production orders, the reserve links are filtered by the SUB_PPBOM form id,
            // and the flag lands on requirement entry rows.
            string formId = "SUB_PPBOM";
            string entityTable = "T_SUB_REQORDERENTRY_A";
            string demandIdKey = "FPARENTENTRYID";
            string pkIdKey = "FENTRYID";

            if (ListUtils.IsEmpty(eIds))
            {
                // Uses the same open-quantity test as production orders, but the status column
                // sits on T_SUB_REQORDERENTRY, and the PPBOM entries are linked by FSUBREQENTRYID.
                string sql = @"
MERGE INTO T_SUB_REQORDERENTRY_A U1 USING ( 
	SELECT T1.FENTRYID 
	FROM T_SUB_REQORDERENTRY T1 
	INNER JOIN T_SUB_REQORDERENTRY_A T1A ON T1A.FENTRYID=T1.FENTRYID 
	WHERE T1.FSTATUS>'1' AND T1.FSTATUS<'5' AND T1A.FISMRP='1' 
    AND EXISTS ( 
        SELECT 1 FROM T_SUB_PPBOMENTRY TPPE 
        INNER JOIN T_SUB_PPBOMENTRY_C TPPEC ON TPPEC.FENTRYID=TPPE.FENTRYID 
        INNER JOIN T_SUB_PPBOMENTRY_Q TPPEQ ON TPPEQ.FENTRYID=TPPE.FENTRYID 
        WHERE ((TPPE.FMATERIALTYPE='1' OR TPPE.FMATERIALTYPE='3') AND TPPEC.FISMRPRUN='1' 
        AND (TPPE.FBASEMUSTQTY - TPPEQ.FBASEPICKEDQTY + TPPEQ.FBASEGOODRETURNQTY + TPPEQ.FBASEINCDEFECTRETURNQTY - TPPEQ.FBASERETURNQTY) >0 ) 
		AND TPPE.FSUBREQENTRYID=T1.FENTRYID ) 
) U2 ON U2.FENTRYID=U1.FENTRYID 
WHEN MATCHED THEN UPDATE SET U1.FISMRP='0' ";

                DBUtils.Execute(ctx, sql);
                UpdateIsMrpTrue(ctx, formId, entityTable, demandIdKey, pkIdKey);
            }
            else
            {
                UpdateIsMrpTrueById(ctx, entityTable, demandIdKey, pkIdKey, eIds);
            }
        }

        /// <summary>
        /// 更新是否参与MRP标记为否
        /// </summary>
        /// <param name="ctx"></param>
        /// <param name="tableName"></param>
        /// <param name="filter"></param>
        private void UpdateIsMrpFalse(Context ctx, string tableName, string filter = "")
        {
            // With the default empty filter, every row with FISMRP '1' in the table is cleared.
            string upSql = string.Format(" UPDATE {0} SET FISMRP='0' WHERE FISMRP='1' {1} ", tableName, filter);
            DBUtils.Execute(ctx, upSql);
        }

        /// <summary>
        /// 更新是否参与MRP标记为是
        /// </summary>
        /// <param name="ctx"></param>
        /// <param name="formId"></param>
        /// <param name="tableName"></param>
        /// <param name="demandIdKey"></param>
        /// <param name="pkIdKey"></param>
        private void UpdateIsMrpTrue(Context ctx, string formId, string tableName, string demandIdKey, string pkIdKey)
        {
            List<long> dids = new List<long>();
            // The demand column is aliased to the key column's name, so the reader can fetch it by
            // pkIdKey whichever table is targeted.
            string sql = string.Format(@" SELECT DISTINCT T0.{0} AS {1} FROM T_PLN_RESERVELINK T0 WHERE T0.FDEMANDFORMID=@FormId ", demandIdKey, pkIdKey);
            List<SqlParam> list = new List<SqlParam>();
            list.Add(new SqlParam("@FormId", KDDbType.AnsiString, formId));
            long lid = 0;
            using (IDataReader reader = DBUtils.ExecuteReader(ctx, sql, list))
            {
                while (reader.Read())
                {
                    string sid = Convert.ToString(reader[pkIdKey]);
                    // Values that are null, non-numeric, zero or negative are dropped, so they
                    // never reach the update.
                    if (long.TryParse(sid, out lid) && lid > 0)
                    {
                        dids.Add(lid);
                    }
                }
            }
            if (!ListUtils.IsEmpty(dids))
            {
                // false leaves FISMRPCAL untouched on the bulk path; only explicit-id calls set
                // it.
                UpdateIsMrpTrueById(ctx, tableName, demandIdKey, pkIdKey, dids, false);
            }
        }

        /// <summary>
        /// 更新是否参与MRP标记为是 -- 按单据主键进行更新
        /// </summary>
        /// <param name="ctx"></param>
        /// <param name="tableName"></param>
        /// <param name="dids"></param>
        private void UpdateIsMrpTrueById(Context ctx, string tableName, string demandIdKey, string pkIdKey, List<long> dids, bool isUpdateMrpCal = true)
        {
            List<SqlParam> list = new List<SqlParam>();
            // The optional SET clause is appended directly after FISMRP='1', which is why it
            // begins with a comma.
            string updateMrpCal = isUpdateMrpCal ? ", FISMRPCAL='1' " : string.Empty;

            // The count of distinct strings equals the count of distinct longs, so the cardinality
            // hint matches the rows passed in @DIds.
            string[] sIds = dids.Select(s => Convert.ToString(s)).Distinct().ToArray();
            string idsInfo = StringUtils.GetSqlWithCardinality(sIds.Length, "@DIds", 1);
            var idsParam = new SqlParam("@DIds", KDDbType.udt_inttable, dids.Distinct().ToArray());
            list.Add(idsParam);

            // Rows are matched on pkIdKey alone. Ids with no row in the table are ignored, and
            // rows already at '1' are written again.
            string sql = string.Format(@" 
MERGE INTO {0} U1 USING( 
	SELECT TT.FID AS {2} FROM {1} TT 
) U2 ON U2.{2}=U1.{2} 
WHEN MATCHED THEN UPDATE SET 
	FISMRP='1'{3} 
", tableName, idsInfo, pkIdKey, updateMrpCal);
            DBUtils.Execute(ctx, sql, list.ToArray());
        }

        /// <summary>
        /// Does the same as UpdateIsMrpTrue, but also returns the collected ids so the caller can
        /// pass them to the parent/child step.
        /// </summary>
        private List<long> GetUpdateIsMrpTrueIds(Context ctx, string formId, string tableName, string demandIdKey, string pkIdKey)
        {
            List<long> dEntryIds = new List<long>();
            string sql = string.Format(" SELECT DISTINCT T0.{0} AS {1} FROM T_PLN_RESERVELINK T0 WHERE T0.FDEMANDFORMID=@FormId ", demandIdKey, pkIdKey);
            List<SqlParam> list = new List<SqlParam>();
            list.Add(new SqlParam("@FormId", KDDbType.AnsiString, formId));
            long lid = 0;
            using (IDataReader reader = DBUtils.ExecuteReader(ctx, sql, list))
            {
                while (reader.Read())
                {
                    string sid = Convert.ToString(reader[pkIdKey]);
                    if (long.TryParse(sid, out lid) && lid > 0)
                    {
                        dEntryIds.Add(lid);
                    }
                }
            }
            if (!ListUtils.IsEmpty(dEntryIds))
            {
                UpdateIsMrpTrueById(ctx, tableName, demandIdKey, pkIdKey, dEntryIds, false);
            }
            // The list may hold duplicates if the reader returns them; callers apply Distinct
            // before use.
            return dEntryIds;
        }

        /// <summary>
        /// 更新是否参与MRP计算 -- 主子件单据体
        /// </summary>
        /// <param name="ctx"></param>
        /// <param name="infos">infos.Count>0时,必须包含FENTRYID,FID,FROWTYPE,FROWID,FPARENTROWID,FISMRP字段,用于获取对应的父子项行信息</param>
        private void UpdateParSonIsMrp(Context ctx, IEnumerable<DynamicObject> infos, string tableName)
        {
            // Guards against a query that found no parent or child rows.
            if (ListUtils.IsEmpty(infos)) { return; }
            // dicOldRows maps "FID|FROWID" to a row, so each row can be found as a parent.
            // dicNewRows maps "FID|FPARENTROWID" to the rows pointing at that parent, so each
            // parent gets the list of its children.
            Dictionary<string, DynamicObject> dicOldRows = new Dictionary<string, DynamicObject>();

            // <单据ID_分录内码，单据体对象>
            Dictionary<string, List<DynamicObject>> dicNewRows = new Dictionary<string, List<DynamicObject>>();
            // <单据ID_分录内码，如果是父项就查找子项是否有更新，如果是子项就查找父项,更新对应的父项主键>
            foreach (DynamicObject info in infos)
            {
                string objid = DataEntityExtend.GetDynamicValue<string>(info, "FID");
                string ownerRowId = DataEntityExtend.GetDynamicValue<string>(info, "FROWID").StringNullTrim();
                string parentRowId = DataEntityExtend.GetDynamicValue<string>(info, "FPARENTROWID").StringNullTrim();
                // Rows with a blank FROWID cannot be referenced as parents. A later row with the
                // same key replaces the earlier one.
                if (!ownerRowId.IsNullOrEmptyOrWhiteSpace())
                {
                    string key = String.Format("{0}|{1}", objid, ownerRowId);
                    dicOldRows[key] = info;
                }
                // Rows with a blank FPARENTROWID are not children of anything and stay out of
                // dicNewRows.
                if (!parentRowId.IsNullOrEmptyOrWhiteSpace())
                {
                    string key = String.Format("{0}|{1}", objid, parentRowId);
                    if (dicNewRows.Keys.Contains(key))
                    {
                        dicNewRows[key].Add(info);
                    }
                    else
                    {
                        dicNewRows.Add(key, new List<DynamicObject>() { info });
                    }
                }
            }

            // Collects pairs of entry id and new flag, written in one batch update at the end.
            using (DataTable dtEntry = new DataTable())
            {
                DataColumn column = new DataColumn("FEID", typeof(long));
                dtEntry.Columns.Add(column);

                column = new DataColumn("FNEWISMRP", typeof(string));
                dtEntry.Columns.Add(column);

                foreach (KeyValuePair<string, List<DynamicObject>> infokv in dicNewRows)
                {
                    DynamicObject row;
                    // A child group whose parent row is not among the query results is skipped.
                    if (dicOldRows.TryGetValue(infokv.Key, out row))
                    {
                        long eid = DataEntityExtend.GetDynamicValue<long>(row, "FENTRYID");
                        string mrpState = DataEntityExtend.GetDynamicValue<string>(row, "FISMRP");
                        int unMrpCount = 0;
                        // The first child with '0' clears a parent that is '1' and stops the scan.
                        // unMrpCount counts children not equal to '0'. Parent '1' with children
                        // '1','0': count 1, then the parent is set to '0'. Parent '0' with
                        // children '1','1': count 2 equals 2, so the parent is set to '1'. Parent
                        // '0' with children '0','1': count 1, so nothing changes.
                        foreach (var parRow in infokv.Value)
                        {
                            string parMrpState = DataEntityExtend.GetDynamicValue<string>(parRow, "FISMRP");
                            if (parMrpState.Equals("0"))
                            {
                                if (!mrpState.Equals("1"))
                                {
                                    continue;
                                }
                                DataRow dataRow = dtEntry.NewRow();
                                dataRow["FEID"] = eid;
                                dataRow["FNEWISMRP"] = parMrpState;
                                dtEntry.Rows.Add(dataRow);
                                break;
                            }
                            unMrpCount++;
                        }
                        //如果下级是否MRP全为是，则当前行的是否MRP改为'是'
                        if( unMrpCount == infokv.Value.Count && mrpState.Equals("0"))
                        {
                            DataRow dataRow = dtEntry.NewRow();
                            dataRow["FEID"] = eid;
                            dataRow["FNEWISMRP"] = "1";
                            dtEntry.Rows.Add(dataRow);
                        }
                    }
                }
                // Nothing changed, so the batch update is skipped.
                if (dtEntry.Rows.Count == 0)
                {
                    return;
                }
                // The empty third argument and the alias T0 are the arguments the set and where
                // expressions below are built on.
                var entrySqlParam = new BatchSqlParam(tableName, dtEntry, "");
                entrySqlParam.TableAliases = "T0";
                entrySqlParam.AddSetExpression("FNEWISMRP", KDDbType.AnsiString, "FISMRP");
                entrySqlParam.AddWhereExpression("FEID", KDDbType.AnsiString, "FENTRYID", "T0");
                // Sets FISMRP from FNEWISMRP on each row whose FENTRYID equals FEID. Only parent
                // rows are written here; children keep their flags.
                DBUtils.BatchUpdate(ctx, entrySqlParam);
            }
        }
    }
}

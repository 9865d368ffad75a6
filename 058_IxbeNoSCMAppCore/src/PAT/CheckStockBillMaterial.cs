/*
 * Lists stock bill entry rows whose material id does not match the material that belongs to the
 * row's stock organization, grouped by that organization. DoStockBillMatCheck builds a begin date
 * per organization with a stock start date. It uses the date from CommonService.GetStkCloseDate,
 * or the start date minus one day when none is returned. StockBillMatChecker takes those dates and
 * yields a temporary table of suspect rows. The table is counted, read with organization names,
 * converted into result heads and entries, and dropped. ExecutePatrolCheckItem wraps the work with
 * begin and end times and marks fault when any head exists.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Kingdee.BOS;
using Kingdee.BOS.App;
using Kingdee.BOS.Resource;
using Kingdee.BOS.Contracts;
using IxbeNo.Core.PAT;
using IxbeNo.Core.PAT.Model;
using Kingdee.BOS.App.Data;
using Kingdee.BOS.Util;
using IxbeNo.Core.SCM.STK;

namespace IxbeNo.SCM.App.Core.PAT
{
    /// <summary>
    /// 单据物料内码与组织物料对应数据错误数据
    /// </summary>
    public class CheckStockBillMaterial : IPatrolMainService
    {
        /// <summary>
        /// Set afresh on every ExecutePatrolCheckItem call to a dashless lowercase GUID and handed
        /// to the checker.
        /// </summary>
        private string tranId = "";

        /// <summary>
        /// 校验项执行入口
        /// </summary>
        /// <param name="ctx"></param>
        /// <param name="paramter"></param>
        /// <param name="model"></param>
        public void ExecutePatrolCheckItem(Context ctx, string paramter, PatCheckResult model)
        {
            // 记录校验开始时间
            model.BeginTime = ServiceHelper.GetService<ITimeService>().GetSystemDateTime(ctx);
            // 生成当前校验任务编号
            tranId = Guid.NewGuid().ToString().ToLower().Replace("-", "");

            // 执行单据物料内码与组织物料对应数据错误数据校验
            DoStockBillMatCheck(ctx, tranId, paramter, model);
            
            // 记录校验结束时间
            model.EndTime = ServiceHelper.GetService<ITimeService>().GetSystemDateTime(ctx);

            // 结果处理
            if (model.CheckResultHeadList != null && model.CheckResultHeadList.Count > 0)
            {
                // Reached only when the temporary table produced rows, which means mismatched
                // material ids were found.
                model.CheckResult = CheckResult.fault;

                // 设置明细数据异常0，无异常1，系统内异常2
                model.CheckResultFlag = "2";
            }
            else
            {
                model.CheckResult = CheckResult.OK;

                // 设置明细数据异常0，无异常1，系统内异常2
                model.CheckResultFlag = "1";
            }
        }

        /// <summary>
        /// 修复校验项执行入口
        /// </summary>
        /// <param name="ctx"></param>
        /// <param name="paramter"></param>
        /// <param name="model"></param>
        public void RepairCheckItem(Context ctx, string paramter, PatCheckResult model)
        {
            // 修复逻辑暂不支持
        }

        /// <summary>
        /// 单据物料内码与组织物料对应数据错误数据
        /// </summary>
        /// <param name="ctx"></param>
        /// <param name="tranId"></param>
        /// <param name="paramter"></param>
        /// <param name="model"></param>
        private void DoStockBillMatCheck(Context ctx, string tranId, string paramter, PatCheckResult model)
        {
            // Parallel collections over the same organizations. The id list feeds the close-date
            // lookup, and the string-keyed map keeps each start date for organizations the lookup
            // does not return.
            List<Int64> orgIdList = new List<long>();
            Dictionary<string, object> rettime = new Dictionary<string, object>();
            // 巡检逻辑执行语句
            string preSql = string.Format(@"SELECT FVALUE,FORGID FROM T_BAS_SYSTEMPROFILE WHERE FCATEGORY='STK' AND  FKEY='STARTSTOCKDATE' ");
            using (var reader = DBUtils.ExecuteReader(ctx, preSql))
            {
                while (reader.Read())
                {
                    // Rows with a NULL or blank start date are skipped. A repeated FORGID would
                    // make Dictionary.Add throw.
                    if (!(reader["FVALUE"] is DBNull) && !string.IsNullOrWhiteSpace(Convert.ToString(reader["FVALUE"])))
                    {
                        rettime.Add(Convert.ToString(reader["FORGID"]), Convert.ToString(reader["FVALUE"]));
                        orgIdList.Add(Convert.ToInt64(reader["FORGID"]));
                    }
                }
                reader.Close();
            }
            // No organization has started stock, so the model stays empty and the run ends as OK.
            if (orgIdList.Count < 1)
            {
                return;
            }
            List<OrgDate> dlOrg = new List<OrgDate>();
            // Organizations present in the returned dictionary take that date as their BeginDate
            // unchanged.
            Dictionary<long, DateTime> dictTime = CommonService.GetStkCloseDate(ctx, orgIdList);
            foreach (KeyValuePair<long, DateTime> kp in dictTime)
            {
                OrgDate org = new OrgDate
                {
                    OrgId = kp.Key,
                    BeginDate = kp.Value
                };
                dlOrg.Add(org);
            }
            foreach (KeyValuePair<string, object> kp in rettime)
            {
                // Fallback for organizations absent from the lookup. A start date D becomes D
                // minus one day, and text DateTime.Parse cannot read throws.
                if (kp.Value != null && !dictTime.ContainsKey(Convert.ToInt64(kp.Key)))
                {
                    // 结账日期为NULL，则结账日期为启用库存当天的前一天。
                    OrgDate org = new OrgDate
                    {
                        OrgId = Convert.ToInt64(kp.Key),
                        BeginDate = DateTime.Parse(kp.Value.ToString()).AddDays(-1)
                    };
                    dlOrg.Add(org);
                }
            }
            if (dlOrg.Count < 1)
            {
                return;
            }
            // 库存异常数据清理
            AbstractStockBillDataChecker sbc = new StockBillMatChecker(ctx, dlOrg);
            // A blank table name means there is no data to read and no table to drop.
            string tableName = sbc.GetStockBillErrorData(tranId);
            if (string.IsNullOrWhiteSpace(tableName))
            {
                return;
            }
            IDBService dbs = ServiceHelper.GetService<IDBService>();
            // 创建业务数据处理对象
            preSql = string.Format("SELECT COUNT(*) FCNT FROM {0}", tableName);
            // ExecuteScalar falls back to 0L. An empty table is dropped before returning.
            long rcnt = DBUtils.ExecuteScalar<long>(ctx, preSql, 0L);
            if (rcnt == 0)
            {
                dbs.DeleteTemporaryTableName(ctx, new[] { tableName });
                return;
            }
            long preOrgId = 0;
            // The row count is placed in a cardinality hint comment for the optimizer. Missing ids
            // become 0 and missing number or name a single space through ISNULL. Sorting by
            // FSTOCKORGID first keeps each organization's rows together for the grouping loop.
            string sql = string.Format(
                @"SELECT /*+ cardinality(TI {0})*/ DISTINCT TI.FMATTABLENAME,TI.FMATFIELDNAME,TI.FENTRYIDNAME, TI.FSTOCKORGID,
TI.FBILLID,TI.FBILLNO,TI.FFORMID,TI.FENTRYID,TI.FENTRYSEQ,ISNULL(TI.FMATERIALID, 0) FMATERIALID,
ISNULL(TI.FORGMATERIALID, 0) FORGMATERIALID,ISNULL(TI.FMATNUMBER, ' ') FMATNUMBER,ISNULL(TI.FMATNAME, ' ') FMATNAME,T2L.FNAME FORGNAME
FROM {1} TI LEFT JOIN T_ORG_ORGANIZATIONS_L T2L ON TI.FSTOCKORGID = T2L.FORGID AND T2L.FLOCALEID = @localeId
ORDER BY TI.FSTOCKORGID,TI.FFORMID,TI.FBILLNO,TI.FENTRYSEQ ", rcnt, tableName);
            List<SqlParam> sps = new List<SqlParam>();
            sps.Add(new SqlParam("@localeId", KDDbType.Int32, ctx.UserLocale.LCID));
            PatCheckResultHead head = null;
            // 执行巡检数据查询
            using (var reader = DBUtils.ExecuteReader(ctx, sql, sps))
            {
                while (reader.Read())
                {
                    // A new stock organization id closes the previous head and starts another;
                    // preOrgId starts at 0, so the first non-zero id opens the first head.
                    long fOrgId = Convert.ToInt64(reader["FSTOCKORGID"]);
                    // 新增巡检单头
                    if (fOrgId != preOrgId)
                    {
                        if (head != null)
                        {
                            model.CheckResultHeadList.Add(head);
                        }
                        head = new PatCheckResultHead(0, fOrgId, 0);
                        preOrgId = fOrgId;
                    }
                    // 处理数据，如不符合规则，则返回对象
                    PatCheckResultEntry entry = new PatCheckResultEntry();
                    entry.SrcBillId = Convert.ToInt64(reader["FBILLID"]);
                    entry.SrcBillNo = Convert.ToString(reader["FBILLNO"]);
                    entry.SrcBillTypeId = Convert.ToString(reader["FFORMID"]);
                    entry.SrcEntryId = Convert.ToInt64(reader["FENTRYID"]);
                    entry.SrcSeq = Convert.ToInt32(reader["FENTRYSEQ"]);
                    // Fills the template with material number, name, the bill's material id, the
                    // organization name (empty when its translation is missing), and the
                    // organization's material id.
                    entry.Detail = string.Format(ResManager.LoadKDString("物料明细行[{0}][{1}]的物料内码[{2}]与[{3}]下的物料内码[{4}]不一致。", "004001000022007", SubSystemType.BASE), reader["FMATNUMBER"], reader["FMATNAME"], reader["FMATERIALID"],Convert.ToString(reader["FORGNAME"]), reader["FORGMATERIALID"]);
                    // The suggestion sets the bill's material column to the organization's
                    // material id. For example, table T_B, field FMATERIALID, organization
                    // material 2002, key FENTRYID and entry 7 give "UPDATE T_B SET FMATERIALID =
                    // 2002 WHERE FENTRYID = 7 ; ". A missing organization material shows as 0.
                    entry.OperSuggest = string.Format("UPDATE {0} SET {1} = {2} WHERE {3} = {4} ; ", reader["FMATTABLENAME"], reader["FMATFIELDNAME"], reader["FORGMATERIALID"], reader["FENTRYIDNAME"], reader["FENTRYID"]);
                    entry.CreateTime = ServiceHelper.GetService<ITimeService>().GetSystemDateTime(ctx);
                    head.CheckResultEntryList.Add(entry);
                }
                reader.Close();
                // 如果表头行不为空，则收集表头数据
                if (head != null)
                {
                    // Adds the last organization's group, which the loop does not add because no
                    // further organization change follows it.
                    model.CheckResultHeadList.Add(head);
                }
            }
            // Drops the temporary table after its rows have been read into the model.
            dbs.DeleteTemporaryTableName(ctx, new[] { tableName });
        }
    }
}

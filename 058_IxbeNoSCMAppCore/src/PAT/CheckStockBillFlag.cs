/*
 * Lists stock bill entry rows whose stock-update flag is off, grouped by stock organization.
 * DoStockBillFlagCheck reads each organization's stock start date from the system profile. It
 * pairs each such organization with a begin date: the date returned by
 * CommonService.GetStkCloseDate, or the start date minus one day when none comes back. It then
 * passes that list to StockBillFlagChecker, which returns the name of a temporary table of suspect
 * rows. That table is counted, read with material names, turned into heads and entries, and
 * dropped. ExecutePatrolCheckItem adds timestamps and sets fault when any head was produced.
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
    /// 单据库存更新标识错误数据
    /// </summary>
    public class CheckStockBillFlag : IPatrolMainService
    {
        /// <summary>
        /// Set again by each ExecutePatrolCheckItem call to a GUID as 32 lowercase hex characters.
        /// DoStockBillFlagCheck passes it on to the checker.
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

            // 执行单据库存更新标识错误数据校验
            DoStockBillFlagCheck(ctx, tranId, paramter, model);
            
            // 记录校验结束时间
            model.EndTime = ServiceHelper.GetService<ITimeService>().GetSystemDateTime(ctx);

            // 结果处理
            if (model.CheckResultHeadList != null && model.CheckResultHeadList.Count > 0)
            {
                // Heads exist only when the temporary table yielded rows, so fault here means at
                // least one entry with the flag off.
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
        /// 单据库存更新标识错误数据
        /// </summary>
        /// <param name="ctx"></param>
        /// <param name="tranId"></param>
        /// <param name="paramter"></param>
        /// <param name="model"></param>
        private void DoStockBillFlagCheck(Context ctx, string tranId, string paramter, PatCheckResult model)
        {
            // Both hold the same organizations. orgIdList feeds the close-date lookup, and rettime
            // maps the id, as a string, to its start date for the fallback below.
            List<Int64> orgIdList = new List<long>();
            Dictionary<string, object> rettime = new Dictionary<string, object>();
            // 巡检逻辑执行语句
            string preSql = string.Format(@"SELECT FVALUE,FORGID FROM T_BAS_SYSTEMPROFILE WHERE FCATEGORY='STK' AND  FKEY='STARTSTOCKDATE' ");
            using (var reader = DBUtils.ExecuteReader(ctx, preSql))
            {
                while (reader.Read())
                {
                    // NULL or blank start dates are skipped, so only organizations with a stock
                    // start date take part. A second profile row for the same FORGID would make
                    // Dictionary.Add throw.
                    if (!(reader["FVALUE"] is DBNull) && !string.IsNullOrWhiteSpace(Convert.ToString(reader["FVALUE"])))
                    {
                        rettime.Add(Convert.ToString(reader["FORGID"]), Convert.ToString(reader["FVALUE"]));
                        orgIdList.Add(Convert.ToInt64(reader["FORGID"]));
                    }
                }
                reader.Close();
            }
            // With no started organization, the model is left untouched and ExecutePatrolCheckItem
            // reports OK.
            if (orgIdList.Count < 1)
            {
                return;
            }
            List<OrgDate> dlOrg = new List<OrgDate>();
            // Each organization returned here uses the returned date as its BeginDate.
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
                // Used only for organizations the lookup did not return. A start date D gives a
                // BeginDate of D minus one day, and text that DateTime.Parse cannot read throws.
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
            AbstractStockBillDataChecker sbc = new StockBillFlagChecker(ctx, dlOrg);
            // An empty or whitespace name means the checker produced no table, so there is nothing
            // to read or drop.
            string tableName = sbc.GetStockBillErrorData(tranId);
            if (string.IsNullOrWhiteSpace(tableName))
            {
                return;
            }
            IDBService dbs = ServiceHelper.GetService<IDBService>();
            // 创建业务数据处理对象
            preSql = string.Format("SELECT COUNT(*) FCNT FROM {0}", tableName);
            // If the table is empty, it is dropped before returning, so no temporary table remains
            // after the check.
            long rcnt = DBUtils.ExecuteScalar<long>(ctx, preSql, 0L);
            if (rcnt == 0)
            {
                dbs.DeleteTemporaryTableName(ctx, new[] { tableName });
                return;
            }
            long preOrgId = 0;
            // The row count goes into a cardinality hint inside a SQL comment for the optimizer.
            // DISTINCT removes repeated rows, and sorting by FSTOCKORGID first keeps each
            // organization contiguous for the grouping below.
            string sql = string.Format(
                @"SELECT /*+ cardinality(TB {0})*/ DISTINCT TM.FNUMBER,TML.FNAME, TB.FFLAGTABLENAME,TB.FFLAGFIELDNAME,TB.FENTRYIDNAME,TB.FSTOCKORGID,
TB.FBILLID,TB.FBILLNO,TB.FFORMID,TB.FENTRYID,TB.FENTRYSEQ FROM {1} TB
INNER JOIN T_BD_MATERIAL TM ON TB.FMATERIALID = TM.FMATERIALID
LEFT JOIN T_BD_MATERIAL_L TML  ON TB.FMATERIALID = TML.FMATERIALID AND TML.FLOCALEID = @LocaleId
ORDER BY TB.FSTOCKORGID,TB.FFORMID,TB.FBILLNO,TB.FENTRYSEQ ", rcnt, tableName);
            List<SqlParam> sps = new List<SqlParam>();
            sps.Add(new SqlParam("@LocaleId", KDDbType.Int32, ctx.UserLocale.LCID));
            PatCheckResultHead head = null;
            // 执行巡检数据查询
            using (var reader = DBUtils.ExecuteReader(ctx, sql, sps))
            {
                while (reader.Read())
                {
                    // A change of stock organization closes the current head and opens a new one;
                    // preOrgId starting at 0 lets the first non-zero id open the first head.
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
                    // The name comes from a LEFT JOIN and may be NULL; Convert.ToString turns that
                    // into an empty string.
                    entry.Detail = string.Format(ResManager.LoadKDString("物料明细行[{0}][{1}]的库存更新标志为否。", "004001000021633", SubSystemType.BASE), Convert.ToString(reader["FNUMBER"]), Convert.ToString(reader["FNAME"]));
                    // Table, column and key names come from the temporary table row. For example,
                    // table T_A, field FFLAG, key FENTRYID and entry 55 give "UPDATE T_A SET FFLAG
                    // = '1' WHERE FENTRYID = 55 ; ". This is text only.
                    entry.OperSuggest = string.Format("UPDATE {0} SET {1} = '1' WHERE {2} = {3} ; ", reader["FFLAGTABLENAME"], reader["FFLAGFIELDNAME"], reader["FENTRYIDNAME"], reader["FENTRYID"]);
                    entry.CreateTime = ServiceHelper.GetService<ITimeService>().GetSystemDateTime(ctx);
                    head.CheckResultEntryList.Add(entry);
                }
                reader.Close();
                // 如果表头行不为空，则收集表头数据
                if (head != null)
                {
                    // Heads are added only on an organization change, so the final group is added
                    // here.
                    model.CheckResultHeadList.Add(head);
                }
            }
            // The temporary table is dropped once its rows have been turned into entries.
            dbs.DeleteTemporaryTableName(ctx, new[] { tableName });
        }
    }
}

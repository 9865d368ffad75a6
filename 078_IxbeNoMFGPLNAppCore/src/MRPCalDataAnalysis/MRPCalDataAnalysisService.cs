/*
 * Runs MRP calculation log analysis and clears MRP calculation data from the database. Each public
 * method takes a Context that is passed on to every database or service call. The two
 * OperateOption methods read a background task ID and other values from the option and write their
 * outcome onto that task's progress item. The other methods empty groups of MRP, BOM-expansion and
 * report tables, either with TRUNCATE or with DELETE statements. Most of the single-area methods
 * route their table names through ExecuteTrunTbls, which runs one TRUNCATE per table.
 */
using Kingdee.BOS;
using Kingdee.BOS.App.Data;
using Kingdee.BOS.Core.DynamicForm;
using Kingdee.BOS.Orm;
using Kingdee.BOS.Orm.DataEntity;
using Kingdee.BOS.Resource;
using Kingdee.BOS.Util;
using IxbeNo.Core.MFG.Common;
using IxbeNo.MFG.App;
using IxbeNo.MFG.Contracts;
using IxbeNo.MFG.Contracts.PLN;
using System;
using System.Collections.Generic;
using System.Data;

namespace IxbeNo.MFG.PLN.App.Core.MRPCalDataAnalysis
{
    /// <summary>
    /// MRP运算数据清理
    /// </summary>
    public class MRPCalDataAnalysisService : IMRPCalDataAnalysisService
    {
        /// <summary>
        /// MRP运算日志解析
        /// </summary>
        /// <param name="ctx"></param>
        /// <param name="option"></param>
        public IOperationResult MrpLogDataAnalysis(Context ctx, OperateOption option)
        {
            // Starts as an empty result and is replaced by whatever the engine returns, so the
            // value that is returned and attached to the task is the engine's result.
            IOperationResult mrpCalDataAnalysisResult = new OperationResult();
            // 获取后台任务ID
            var taskId = option.GetVariableValue<string>("TaskId");
            // 获取后台任务数据
            var srtCalDataAnalysisData = option.GetVariableValue<DynamicObject>("MrpCalDataAnalysisData");
            // The engine gets the context, the task data DynamicObject and the task ID, so the
            // analysis can be tied to the background task that started it.
            MRPCalDataAnalysisEngine engine = new MRPCalDataAnalysisEngine(ctx, srtCalDataAnalysisData, taskId);
            mrpCalDataAnalysisResult = engine.Run();

            // The progress item is looked up after the engine finishes, so a caller polling the
            // task only sees the result once the whole run has ended.
            TaskProgressItem item = AppServiceContext.GetService<ITaskProgressService>().GetTaskProgress(ctx, taskId);
            // When no progress item exists for the task ID, the result is only returned and not
            // stored anywhere.
            if (!ObjectUtils.IsNullOrEmpty(item))
                item.Result = mrpCalDataAnalysisResult;

            return mrpCalDataAnalysisResult;
        }

        /// <summary>
        /// 根据参数 清理MRP相关日志数据
        /// </summary>
        /// <param name="ctx"></param>
        /// <param name="option"></param>
        /// <returns></returns>
        public IOperationResult ClearMrpLogDataByReserve(Context ctx, OperateOption option)
        {
            // Nothing adds messages to this result, so it reports an empty outcome even when rows
            // were cleared.
            IOperationResult mrpCalDataAnalysisResult = new OperationResult();
            // 获取后台任务ID
            var taskId = option.GetVariableValue<string>("TaskId");
            int reserveCount = option.GetVariableValue<int>("ReserveCount");
            // Any value of zero or below becomes 1, so at least one log is kept; for example, a
            // missing or 0 ReserveCount keeps exactly one computation.
            reserveCount = reserveCount <= 0 ? 1 : reserveCount;
            TaskProgressItem item = AppServiceContext.GetService<ITaskProgressService>().GetTaskProgress(ctx, taskId);
            // A stand-alone item is used when the task has no progress entry, so the
            // ProgressValue, Message and Result writes below work without null checks.
            if (ObjectUtils.IsNullOrEmpty(item))
                item = new TaskProgressItem();

            // 查询结果集 按 FCREATEDATE 保留N条，倒序，获取 FCOMPUTEID 不保留的
            string sql = $@" 
SELECT T.FCOMPUTEID FROM( 
    SELECT ROW_NUMBER() OVER(ORDER BY FISSIMUMRP ASC, FCREATEDATE DESC) AS FROWNUMBER, FCREATEDATE, FCOMPUTEID FROM T_PLN_MRPLOG 
) T 
--WHERE T.FROWNUMBER>{reserveCount} 
ORDER BY T.FROWNUMBER ASC ";

            // The query returns every log row, and the split by reserveCount happens in the loop
            // below rather than in SQL. Rows come ordered by FISSIMUMRP ascending, then by
            // FCREATEDATE newest first, so rows with the lower FISSIMUMRP value take the kept
            // slots before any others.
            List<string> reserveFids = new List<string>();
            List<string> notReserveFids = new List<string>();
            int count = 0;

            using (IDataReader reader = DBUtils.ExecuteReader(ctx, sql))
            {
                while (reader.Read())
                {
                    // Rows arrive in rank order, so the first reserveCount compute IDs are kept
                    // and every later one is marked for cleanup. For example, with 5 log rows and
                    // reserveCount 2, rows 1–2 go to reserveFids and rows 3–5 go to
                    // notReserveFids.
                    if (count < reserveCount)
                    {
                        reserveFids.Add(Convert.ToString(reader["FCOMPUTEID"]));
                    }
                    else
                    {
                        notReserveFids.Add(Convert.ToString(reader["FCOMPUTEID"]));
                    }

                    count++;
                }
            }

            // 清理不保留的运算日志数据
            if (!ListUtils.IsEmpty(notReserveFids))
            {
                item.ProgressValue = 60;
                item.Message = ResManager.LoadKDString("正在清理不保留的MRP运算数据", "015094000021703", SubSystemType.MFG);
                // The snapshot service receives every compute ID outside the kept set and does the
                // actual data removal for them.
                AppServiceContext.GetService<IMrpComputeService>().CleareBigDataMrpSnapshot(ctx, notReserveFids, true);
            }

            // Progress stops at 99 rather than 100, whether or not anything was cleared.
            item.ProgressValue = 99;
            item.Result = mrpCalDataAnalysisResult;

            return mrpCalDataAnalysisResult;
        }

        /// <summary>
        /// 全部清理MRP运算日志相关
        /// </summary>
        /// <param name="ctx"></param>
        public void CleanAllMrpLogData(Context ctx)
        {
            // Empties every MRP, BOM-expansion, log and report table listed here, then deletes
            // compute bills and MRP option rows that no remaining log references.
            List<string> trunTbls = new List<string>();
            trunTbls.Add(" TRUNCATE TABLE T_ENG_BOMEXPANDHEAD ");
            trunTbls.Add(" TRUNCATE TABLE T_ENG_BOMEXPANDOPTION ");
            trunTbls.Add(" TRUNCATE TABLE T_ENG_BOMEXPANDSOURCE ");
            trunTbls.Add(" TRUNCATE TABLE T_ENG_BOMEXPANDSOURCE_D ");
            trunTbls.Add(" TRUNCATE TABLE T_ENG_BOMEXPANDRESULT ");
            trunTbls.Add(" TRUNCATE TABLE T_ENG_BOMEXPANDRESULT_A ");
            trunTbls.Add(" TRUNCATE TABLE T_ENG_BOMEXPANDRESULT_D ");
            trunTbls.Add(" TRUNCATE TABLE T_PLN_BOMINTEGRITYCHECK ");
            trunTbls.Add(" TRUNCATE TABLE T_PLN_MTRLDSDETAILDATA ");
            trunTbls.Add(" TRUNCATE TABLE T_PLN_MTRLDSSUMMARYDATA ");
            trunTbls.Add(" TRUNCATE TABLE T_PLN_MTRLDSAUXPROPDATA ");
            trunTbls.Add(" TRUNCATE TABLE T_MRP_COMPUTEDATA ");
            trunTbls.Add(" TRUNCATE TABLE T_MRP_DEMANDDATA ");
            trunTbls.Add(" TRUNCATE TABLE T_MRP_DEMANDDATA_F ");
            trunTbls.Add(" TRUNCATE TABLE T_MRP_DEMANDDATA_W ");
            trunTbls.Add(" TRUNCATE TABLE T_MRP_DEMANDDATA_SRC ");
            trunTbls.Add(" TRUNCATE TABLE T_MRP_EXCEPTIONDATA ");
            trunTbls.Add(" TRUNCATE TABLE T_PLN_EXPMSGADJUSTRECORD ");
            trunTbls.Add(" TRUNCATE TABLE T_PLN_MRPDELPLORECORD ");
            trunTbls.Add(" TRUNCATE TABLE T_MRP_MATERIALDATA ");
            trunTbls.Add(" TRUNCATE TABLE T_MRP_MATERIALDATA_C ");
            trunTbls.Add(" TRUNCATE TABLE T_MRP_RESERVELINK ");
            trunTbls.Add(" TRUNCATE TABLE T_MRP_RESERVELINKENTRY ");
            trunTbls.Add(" TRUNCATE TABLE T_SIM_RESERVELINK ");
            trunTbls.Add(" TRUNCATE TABLE T_SIM_RESERVELINKENTRY ");
            trunTbls.Add(" TRUNCATE TABLE T_MRP_SUPPLYDATA ");
            trunTbls.Add(" TRUNCATE TABLE T_MRP_WRITEOFFRELATION ");
            trunTbls.Add(" TRUNCATE TABLE T_MRP_NETADJUSTDATA ");
            trunTbls.Add(" TRUNCATE TABLE T_PLN_MTRLSUBSUGRPT ");
            // The MRP log table is truncated ahead of the DELETE statements below. If the batch
            // runs in list order, their NOT EXISTS checks then match every compute bill with
            // status 2 or 3 and every option row with a non-null FCOMPUTEID.
            trunTbls.Add(" TRUNCATE TABLE T_PLN_MRPLOG ");
            trunTbls.Add(" TRUNCATE TABLE T_PLN_MRPLOG_L ");
            trunTbls.Add(" TRUNCATE TABLE T_PLN_MRPLOGENTRY ");
            trunTbls.Add(" TRUNCATE TABLE T_PLN_MRPLOGENTRY_L ");
            // 删除运算引擎 自动创建的 计算单
            trunTbls.Add(" DELETE FROM T_MRP_COMPUTEBILL WHERE FSTATUS IN('2','3') AND NOT EXISTS(SELECT 1 FROM T_PLN_MRPLOG B WHERE B.FCOMPUTEID=T_MRP_COMPUTEBILL.FID)  ");
            // 删除MRP运算参数
            trunTbls.Add(" DELETE FROM T_PLN_MRPPLANAREAOPTION WHERE FID IN ( " +
                " SELECT A.FID FROM T_PLN_MRPOPTION A WHERE ( A.FCOMPUTEID IS NOT NULL ) AND NOT EXISTS(SELECT 1 FROM T_PLN_MRPLOG B WHERE A.FCOMPUTEID=B.FCOMPUTEID) " +
                " ) ");
            // Each child option delete selects its FIDs from T_PLN_MRPOPTION, so all of these must
            // run before the parent delete at the end of the list, or their subqueries would find
            // no rows.
            trunTbls.Add(" DELETE FROM T_PLN_MRPDSOPTION WHERE FID IN (" +
                " SELECT A.FID FROM T_PLN_MRPOPTION A WHERE ( A.FCOMPUTEID IS NOT NULL ) AND NOT EXISTS(SELECT 1 FROM T_PLN_MRPLOG B WHERE A.FCOMPUTEID=B.FCOMPUTEID) " +
                " ) ");
            trunTbls.Add(" DELETE FROM T_PLN_MRPDSOPTIONENTRY WHERE FID IN ( " +
                " SELECT A.FID FROM T_PLN_MRPOPTION A WHERE ( A.FCOMPUTEID IS NOT NULL ) AND NOT EXISTS(SELECT 1 FROM T_PLN_MRPLOG B WHERE A.FCOMPUTEID=B.FCOMPUTEID) " +
                " ) ");
            trunTbls.Add(" DELETE FROM T_PLN_MRPDEMANDOPTION WHERE FID IN ( " +
                " SELECT A.FID FROM T_PLN_MRPOPTION A WHERE ( A.FCOMPUTEID IS NOT NULL ) AND NOT EXISTS(SELECT 1 FROM T_PLN_MRPLOG B WHERE A.FCOMPUTEID=B.FCOMPUTEID) " +
                " ) ");
            trunTbls.Add(" DELETE FROM T_PLN_MRPSUPPLYOPTION WHERE FID IN ( " +
                " SELECT A.FID FROM T_PLN_MRPOPTION A WHERE ( A.FCOMPUTEID IS NOT NULL ) AND NOT EXISTS(SELECT 1 FROM T_PLN_MRPLOG B WHERE A.FCOMPUTEID=B.FCOMPUTEID) " +
                " ) ");
            trunTbls.Add(" DELETE FROM T_PLN_MRPCALCOPTION WHERE FID IN ( " +
                " SELECT A.FID FROM T_PLN_MRPOPTION A WHERE ( A.FCOMPUTEID IS NOT NULL ) AND NOT EXISTS(SELECT 1 FROM T_PLN_MRPLOG B WHERE A.FCOMPUTEID=B.FCOMPUTEID) " +
                " ) ");
            trunTbls.Add(" DELETE FROM T_PLN_MRPMERGEOPTION WHERE FID IN ( " +
                " SELECT A.FID FROM T_PLN_MRPOPTION A WHERE ( A.FCOMPUTEID IS NOT NULL ) AND NOT EXISTS(SELECT 1 FROM T_PLN_MRPLOG B WHERE A.FCOMPUTEID=B.FCOMPUTEID) " +
                " ) ");
            trunTbls.Add(" DELETE FROM T_PLN_MRPRELEASEOPTION WHERE FID IN ( " +
                " SELECT A.FID FROM T_PLN_MRPOPTION A WHERE ( A.FCOMPUTEID IS NOT NULL ) AND NOT EXISTS(SELECT 1 FROM T_PLN_MRPLOG B WHERE A.FCOMPUTEID=B.FCOMPUTEID) " +
                " ) ");
            trunTbls.Add(" DELETE FROM T_PLN_MRPSTOCKOPTION WHERE FID IN ( " +
                " SELECT A.FID FROM T_PLN_MRPOPTION A WHERE ( A.FCOMPUTEID IS NOT NULL ) AND NOT EXISTS(SELECT 1 FROM T_PLN_MRPLOG B WHERE A.FCOMPUTEID=B.FCOMPUTEID) " +
                " ) ");
            trunTbls.Add(" DELETE FROM T_PLN_MRPOTHEROPTION WHERE FID IN ( " +
                " SELECT A.FID FROM T_PLN_MRPOPTION A WHERE ( A.FCOMPUTEID IS NOT NULL ) AND NOT EXISTS(SELECT 1 FROM T_PLN_MRPLOG B WHERE A.FCOMPUTEID=B.FCOMPUTEID) " +
                " ) ");
            // SQL Server needs the alias named between DELETE and FROM when the target table is
            // aliased, while other databases take DELETE FROM with the alias only after the table
            // name.
            string updalia = ctx.DatabaseType == DatabaseType.MS_SQL_Server ? "A" : string.Empty;
            // The parent option rows are removed last, after every child table has used them to
            // find its own FIDs.
            trunTbls.Add($" DELETE {updalia} FROM T_PLN_MRPOPTION A WHERE A.FCOMPUTEID IS NOT NULL AND NOT EXISTS(SELECT 1 FROM T_PLN_MRPLOG B WHERE A.FCOMPUTEID=B.FCOMPUTEID) ");
            // The batch size equals the number of statements, so every statement in the list is
            // handed over in a single batch.
            DBUtils.ExecuteBatch(ctx, trunTbls, trunTbls.Count);
        }

        /// <summary>
        /// 清理BOM展开历史数据
        /// </summary>
        /// <param name="ctx"></param>
        public void ClearBomExpandHisData(Context ctx)
        {
            // Covers only the seven BOM-expansion tables, which are also among those emptied by
            // CleanAllMrpLogData.
            List<string> trunTbls = new List<string>();
            trunTbls.Add("T_ENG_BOMEXPANDHEAD");
            trunTbls.Add("T_ENG_BOMEXPANDOPTION");
            trunTbls.Add("T_ENG_BOMEXPANDSOURCE");
            trunTbls.Add("T_ENG_BOMEXPANDSOURCE_D");
            trunTbls.Add("T_ENG_BOMEXPANDRESULT"); 
            trunTbls.Add("T_ENG_BOMEXPANDRESULT_A"); 
            trunTbls.Add("T_ENG_BOMEXPANDRESULT_D");
            ExecuteTrunTbls(ctx, trunTbls);
        }

        /// <summary>
        /// 执行表清空
        /// </summary>
        /// <param name="ctx"></param>
        /// <param name="trunTbls"></param>
        void ExecuteTrunTbls(Context ctx, List<string> trunTbls)
        {
            // An empty list returns at once, so callers need not check before calling.
            if (ListUtils.IsEmpty(trunTbls))
                return;

            // Each table name is placed straight into this template and run as its own statement,
            // so one failing TRUNCATE stops the loop and leaves the later tables untouched.
            string sqlTmp = " TRUNCATE TABLE {0} ";
            string sql = string.Empty;
            foreach (var item in trunTbls)
            {
                sql = string.Format(sqlTmp, item);
                DBUtils.Execute(ctx, sql);
            }
        }

        /// <summary>
        /// 清理例外信息
        /// </summary>
        /// <param name="ctx"></param>
        public void ClearExceptionInfo(Context ctx)
        {
            // Empties the exception data, net adjustment data and exception message adjustment
            // record tables together.
            List<string> trunTbls = new List<string>();
            trunTbls.Add("T_MRP_EXCEPTIONDATA");
            trunTbls.Add("T_MRP_NETADJUSTDATA");
            trunTbls.Add("T_PLN_EXPMSGADJUSTRECORD");
            ExecuteTrunTbls(ctx, trunTbls);
        }

        /// <summary>
        /// 清理BOM完整性检查信息
        /// </summary>
        /// <param name="ctx"></param>
        public void ClearBomIntChkInfo(Context ctx)
        {
            List<string> trunTbls = new List<string>();
            trunTbls.Add("T_PLN_BOMINTEGRITYCHECK");
            ExecuteTrunTbls(ctx, trunTbls);
        }

        /// <summary>
        /// 清理物料建议补货报告
        /// </summary>
        /// <param name="ctx"></param>
        public void ClearMtrlSubSugInfo(Context ctx)
        {
            List<string> trunTbls = new List<string>();
            trunTbls.Add("T_PLN_MTRLSUBSUGRPT");
            ExecuteTrunTbls(ctx, trunTbls);
        }

        /// <summary>
        /// Empties the three material demand-supply data tables, then resets the log flag that
        /// marks this data as collected.
        /// </summary>
        public void ClearMtrlDSInfo(Context ctx)
        {
            List<string> trunTbls = new List<string>();
            trunTbls.Add("T_PLN_MTRLDSSUMMARYDATA");
            trunTbls.Add("T_PLN_MTRLDSDETAILDATA");
            trunTbls.Add("T_PLN_MTRLDSAUXPROPDATA");
            ExecuteTrunTbls(ctx, trunTbls);

            // 清理物料跨需求计划收集明细信息 对应了MRP运算日志的是否已做物料需求供给明细
            string sql = " UPDATE T_PLN_MRPLOG SET FISCOLLECTEDDSDATA='0' WHERE FISCOLLECTEDDSDATA='1' ";
            // Without this reset, MRP logs would still claim their demand-supply data was
            // collected after the tables holding it were emptied; only rows flagged '1' are
            // rewritten.
            DBUtils.Execute(ctx, sql);
        }

        /// <summary>
        /// 清理交货计划调整信息
        /// </summary>
        /// <param name="ctx"></param>
        public void ClearDelPloRecord(Context ctx)
        {
            List<string> trunTbls = new List<string>();
            trunTbls.Add("T_PLN_MRPDELPLORECORD");
            ExecuteTrunTbls(ctx, trunTbls);
        }

        /// <summary>
        /// 清理生产投料调整信息
        /// </summary>
        /// <param name="ctx"></param>
        public void ClearDelRORecord(Context ctx)
        {
            List<string> trunTbls = new List<string>();
            // This production feeding adjustment table is not among those emptied by
            // CleanAllMrpLogData, so it is cleared only here.
            trunTbls.Add("T_PLN_MRPDELRORECORD");
            ExecuteTrunTbls(ctx, trunTbls);
        }
    }
}

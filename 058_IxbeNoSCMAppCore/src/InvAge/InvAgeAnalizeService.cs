/*
 * Runs the scheduled inventory-age analysis. Run finds the task row in T_STK_INVAGETASK for the
 * schedule's type id and builds a SchemeInfo for its scheme. If the scheme may run, Run loads it
 * and applies a fixed end date for time rule "11". DoAnalize marks the scheme as started, then
 * reads stock bill data through StockBillDataReader, records counts and progress on the scheme,
 * and passes every material summary to one DataAnalizer that does the matching. If the scheme is
 * refused, or reading fails, the task is marked failed so the front end does not keep showing it
 * as running. Two private helpers size per-thread batches from configuration and material count.
 */
namespace IxbeNo.SCM.App.Core.InvAge
{
    using System;
    using System.Collections.Generic;
    using System.Data;
    using System.Linq;

    using Kingdee.BOS;
    using Kingdee.BOS.App.Data;
    using Kingdee.BOS.Contracts;
    using Kingdee.BOS.Core;
    using Kingdee.BOS.Log;
    using Kingdee.BOS.Resource;
    using Kingdee.BOS.Util;

    public class InvAgeAnalizeService : IScheduleService
    {
        private static readonly object ExecuteObject = new object();

        #region IScheduleService 成员
        /// <summary>
        /// 接口运行
        /// </summary>
        /// <param name="ctx"></param>
        /// <param name="schedule"></param>
        public void Run(Context ctx, Schedule schedule)
        {
            // The query is parameterized, and only the first row it returns is read.
            var sql = string.Format("SELECT FID,FSCHEMEID,FBEGINTIMERULE,FSPECIFYDATE FROM T_STK_INVAGETASK WHERE FSCHEDULEID = @ScheduleId");
            // The schedule's type id, not its own id, is matched against FSCHEDULEID.
            var sqlParam = new SqlParam("@ScheduleId", KDDbType.String, schedule.ScheduleTypeId);
            // A value of zero means no task row was found, and Run then returns at the check
            // below.
            long fSchemeId = 0; // 库龄方案id
            long fTaskId = 0;


            // MinValue marks a null FSPECIFYDATE, so the check before SetSpecifyEndDate can skip
            // it.
            DateTime fSpecifyDate = DateTime.MinValue;
            string fTimeRule = "";

            // 获取方案id
            using (IDataReader dr = DBUtils.ExecuteReader(ctx, sql, sqlParam))
            {
                // If several tasks share the schedule id, only the first row is used and the
                // others are ignored.
                if (dr.Read())
                {
                    fTaskId = Convert.ToInt64(dr["FID"]);
                    fSchemeId = Convert.ToInt64(dr["FSCHEMEID"]);
                    fTimeRule = Convert.ToString(dr["FBEGINTIMERULE"]);

                    // Convert.ToDateTime throws on DBNull, so a null column leaves the MinValue
                    // marker in place.
                    if (!(dr["FSPECIFYDATE"] is DBNull))
                    {
                        fSpecifyDate = Convert.ToDateTime(dr["FSPECIFYDATE"]);
                    }
                }

                dr.Close();
            }

            // 获取方案信息
            if (fSchemeId == 0)
            {
                // With no task or scheme found, Run returns without updating any progress or
                // status.
                return;
            }
            var info = new SchemeInfo(ctx, fSchemeId, fTaskId);
            info.ScheduleTypeId = schedule.ScheduleTypeId;

            // A refused scheme is closed as failed through FinishThread and logged, and no data is
            // read.
            if (!info.CanDoAnalize())
            {
                // 设置为失败，这样前台页面不至于一直显示正在进行中
                info.FinishThread(false, ResManager.LoadKDString("定时计算正在运行中或库龄分析方案未审核", "004001000022936", SubSystemType.SCM));
                Logger.Info("STK", string.Format("STK_InvAgeScheme [{0}][{1}]can't StartToProcess ", info.Number, info.Name));
                return;
            }

            info.LoadData();
            info.TimeRule = fTimeRule;

            // The date overrides the loaded end date only for rule "11" and only when the column
            // was not null.
            if ("11".Equals(fTimeRule) && fSpecifyDate != DateTime.MinValue)
            {
                info.SetSpecifyEndDate(fSpecifyDate);
            }

            DoAnalize(ctx, info);
        }
        #endregion

        /// <summary>
        /// 计算库龄
        /// </summary>
        /// <param name="ctx"></param>
        /// <param name="info"></param>
        public void DoAnalize(Context ctx, SchemeInfo info)
        {
            // 获取是否需要打印调试信息
            string debugFilter = CommonService.GetDebugLogConfig(ctx, info.TaskId, "STK", "InvAgeDebugFilter");

            // Any non-blank debug filter turns on logging of intermediate data.
            info.LogMidData = !string.IsNullOrWhiteSpace(debugFilter);

            // This second gate also runs when DoAnalize is called directly without Run.
            if (!info.StartToProcess())
            {
                // 设置为失败，这样前台页面不至于一直显示正在进行中
                info.FinishThread(false, ResManager.LoadKDString("库龄计算方案未审核或定时计算任务正在运行中，请先将库龄计算方案审核或将任务状态设置为准备状态。", "004001000022641", SubSystemType.SCM));
                Logger.Info("STK", string.Format("STK_InvAgeScheme [{0}][{1}]can't StartToProcess ", info.Number, info.Name));
                return;
            }

            StockBillDataReader reader = null;

            // Fixed at one, so only slot 0 of the analyzer array is ever filled.
            int threadCount = 1;
            var dataAnalizer = new DataAnalizer[threadCount];
            
            // 第3步源数据准备

            // 读数
            try
            {
                reader = new StockBillDataReader();
                reader.DebugFilter = debugFilter;
                // ReadBillData fills the reader's BillDataTable, and the next line shares that
                // table with the scheme.
                reader.ReadBillData(ctx, info);
                info.BillDataTable = reader.BillDataTable;

                // 更新汇总表的库龄计算行次
                info.UpdateProgress("FBILLDATACOUNT", reader.BillDataCount, true);

                // Progress is set to 1 once the bill data has been read, before balances are
                // built.
                info.UpdateProgress("FPROCPERCENT", 1, true);
                info.CreateInvBalData();

                // 统计
                var matSumInfo = reader.GetMatSummaryInfo();

                // 更新总数
                Logger.Info("STK", string.Format("InvAgeAnalize  InvAgeAnalizeService  TaskId:{0}  AllMaterialCount:{1}  AllBillDataCount:{2}  ", info.TaskId, matSumInfo.Count, reader.BillDataCount));

                info.UpdateProgress("FMATCOUNT", matSumInfo.Count, true);


                // 第4步：调用算法进行匹配
                dataAnalizer = new DataAnalizer[threadCount];
                dataAnalizer[0] = new DataAnalizer(ctx, info, reader, 0);

                foreach (var item in matSumInfo)
                {
                    // Every material summary goes to the single analyzer; the matching itself runs
                    // after the try block.
                    dataAnalizer[0].AddMaterial(item);
                }

            }
            catch (Exception ex)
            {
                // The exception message is stored as the failure text before the exception is
                // rethrown to the scheduler.
                info.FinishThread(false,  ex.Message);
                throw ex;
            }

            // Exceptions raised here are outside the try block, so FinishThread is not called for
            // them in this method.
            dataAnalizer[0].DoAnalize();
        }

        /// <summary>
        /// 分配每个线程的物料数量
        /// </summary>
        /// <param name="ctx"></param>
        /// <param name="reader"></param>
        /// <param name="sumInfo"></param>
        /// <param name="batchDataCount"></param>
        /// <returns></returns>
        private int GetBatchInfo(Context ctx, StockBillDataReader reader, List<KeyValuePair<long, int>> sumInfo, ref int batchDataCount)
        {
            // This default is kept when the configuration value is blank.
            int threadCount = 1;

            batchDataCount = 0;

            // 取线程数
            string cntStr = CommonService.GetDebugLogConfig(ctx, 0, "STK", "InvAgeMaxThreadCnt");

            if (!string.IsNullOrWhiteSpace(cntStr))
            {
                // An unparsable configuration value falls back to one thread.
                if (!int.TryParse(cntStr, out threadCount))
                {
                    threadCount = 1;
                }
            }

            // The configured count is clamped to the range 1 to 5.
            if (threadCount > 5)
            {
                threadCount = 5;
            }
            else if (threadCount < 1)
            {
                threadCount = 1;
            }

            // 批次数据量
            int matCount = sumInfo.Count;

            // The material count caps the thread count; for example, 80,000 materials with 4
            // configured gives 2 threads.
            if (matCount < 50000)
            {
                threadCount = 1;
            }
            else if (matCount < 100000)
            {
                threadCount = threadCount > 2 ? 2 : threadCount;
            }
            else if (matCount < 500000)
            {
                threadCount = threadCount > 3 ? 3 : threadCount;
            }
            else if (matCount < 1000000)
            {
                threadCount = threadCount > 4 ? 4 : threadCount;
            }

            // The batch size is the material count divided by the thread count, rounded half away
            // from zero; for example, 80,001 over 2 threads is 40,000.5, which gives 40,001. Zero
            // materials gives 0.
            batchDataCount = Convert.ToInt32(MathUtil.Round(matCount / (threadCount * 1.0), 0, RoundMode.MIDPOINT_AWAY_FROM_ZERO));

            return threadCount;
        }

        /// <summary>
        /// 获取可用的线程号
        /// </summary>
        /// <param name="threadDataCounts">各子线程已分配数量</param>
        /// <param name="index">当前可用下标</param>
        /// <param name="threadCount"></param>
        /// <param name="batchDataCount"></param>
        /// <returns></returns>
        private int GetCanuseThreadIndex(int[] threadDataCounts, int index, int threadCount, int batchDataCount)
        {
            var newIndex = index;

            // The method returns the first index from the given index whose count is still below
            // the batch size, or threadCount-1 if all are full. For example, counts [40001, 39000]
            // with a batch of 40001 and index 0 give 1. An index at or beyond threadCount is
            // returned unchanged.
            for (int i = index; i < threadCount; i++)
            {
                //如果前面有子线程数据较少，则从较少下标相加，否则从最后一个开始加
                newIndex = i;
                if (threadDataCounts[i] < batchDataCount)
                {
                    break;
                }
            }

            return newIndex;
        }


    }
}

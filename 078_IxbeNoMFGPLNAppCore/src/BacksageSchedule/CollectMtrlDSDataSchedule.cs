/*
 * A scheduled job that builds material supply-demand summary data for the most recent MRP run. It
 * takes the newest compute id from the MRP log and runs the calculation engine only when no data
 * exists yet for that id.
 */
using Kingdee.BOS;
using Kingdee.BOS.Core.List.PlugIn;
using Kingdee.BOS.Contracts;
using Kingdee.BOS.Core;
using IxbeNo.MFG.App;
using Kingdee.BOS.Util;
using IxbeNo.MFG.PLN.App.Core.MtrlDSDataSumCalc;
using IxbeNo.MFG.Contracts.PLN;

namespace IxbeNo.MFG.PLN.App.Core.BacksageSchedule
{
    public class CollectMtrlDSDataSchedule : IScheduleService
    {
        public void Run(Context ctx, Schedule schedule)
        {
            // The newest log row by creation date decides which run gets summarized.
            string lastComputeIdSql = "SELECT TOP 1 FCOMPUTEID FROM T_PLN_MRPLOG ORDER BY FCREATEDATE DESC";
            var computeId = AppServiceContext.DBService.ExecuteScalar<string>(ctx, lastComputeIdSql, string.Empty);
            // A null, empty or whitespace result means no run has been logged, so there is nothing
            // to summarize.
            if (ObjectUtils.IsNullOrEmptyOrWhiteSpace(computeId))
            {
                return;
            }
            IMtrlDSDataSumCalcService mtrlDSDataSumCalcService = AppServiceContext.GetService<IMtrlDSDataSumCalcService>();
            bool existMtrlDSDataByComputeId = mtrlDSDataSumCalcService.CheckMtrlDSDataByComputeId(ctx, computeId);
            // Skipping existing data keeps repeated runs of this job from recalculating the same
            // compute id.
            if (!existMtrlDSDataByComputeId) {
                CalcEngine calcEngine = new CalcEngine(ctx, computeId);//计算单指定计算版本
                calcEngine.RunBS();//计算物料供需表    
            }
        }
    }
}

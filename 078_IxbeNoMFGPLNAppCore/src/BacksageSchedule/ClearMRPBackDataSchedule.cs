/*
 * A scheduled job that clears all MRP log data. If a planning run is in progress, it adds a
 * localized message to the schedule's notes and exits without clearing anything.
 */
using Kingdee.BOS;
using Kingdee.BOS.Core.List.PlugIn;
using Kingdee.BOS.Contracts;
using Kingdee.BOS.Core;
using IxbeNo.MFG.App;
using IxbeNo.MFG.Contracts.PLN;
using Kingdee.BOS.Resource;

namespace IxbeNo.MFG.PLN.App.Core.BacksageSchedule
{        
	public class ClearMRPBackDataSchedule : IScheduleService
	{
		public void Run(Context ctx, Schedule schedule)
		{
            IPLNCommonService srv = AppServiceContext.GetService<IPLNCommonService>();
            bool isMrpRunning = srv.IsMrpRunning(ctx);
            if (isMrpRunning)
            {
                string errorClearData = ResManager.LoadKDString("正在计划运算，不允许执行本操作！", "015098000020955", SubSystemType.MFG);
                errorClearData += ResManager.LoadKDString("若是历史残留运算冲突，请到运算日志查询点击“清除冲突”菜单以排除运算冲突。", "015099000029293", SubSystemType.MFG);
                // The message is appended, so earlier notes on the schedule are kept.
                schedule.Notes += errorClearData;
                return;
            }
            IMRPCalDataAnalysisService srvCalAnalysis = AppServiceContext.GetService<IMRPCalDataAnalysisService>();
            // Runs only once the running check has passed.
            srvCalAnalysis.CleanAllMrpLogData(ctx);

		}
	}
}

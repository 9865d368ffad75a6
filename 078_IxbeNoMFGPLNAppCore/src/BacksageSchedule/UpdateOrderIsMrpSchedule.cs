/*
 * Refreshes order flags as a scheduled job. After the licence check and the running-plan check,
 * which stops with a note in schedule.Notes, it calls the six update methods of
 * IOrderUpdateIsMrpService in a fixed order.
 */
using Kingdee.BOS;
using Kingdee.BOS.Contracts;
using Kingdee.BOS.Core;
using Kingdee.BOS.Core.DynamicForm;
using Kingdee.BOS.Resource;
using IxbeNo.MFG.App;
using IxbeNo.MFG.Contracts.PLN;

namespace IxbeNo.MFG.PLN.App.Core.BacksageSchedule
{
	public class UpdateOrderIsMrpSchedule : IScheduleService
	{
		public void Run(Context ctx, Schedule schedule)
		{
			if (!MFGLicenseVerifier.HavePLNLicense(ctx))
			{
				return;
			}
			IPLNCommonService plnCommonService = AppServiceContext.GetService<IPLNCommonService>();
			if (plnCommonService.IsMrpRunning(ctx))
			{
				string text = ResManager.LoadKDString("正在计划运算，不允许执行本操作！", "015098000020955", SubSystemType.MFG);
				text += ResManager.LoadKDString("若是历史残留运算冲突，请到运算日志查询点击“清除冲突”菜单以排除运算冲突。", "015099000029293", SubSystemType.MFG);
				schedule.Notes += text;
				return;
			}
			IOrderUpdateIsMrpService isMrpUpdateService = AppServiceContext.GetService<IOrderUpdateIsMrpService>();
			// Each update gets null as its second argument. An exception from one propagates and
			// skips the updates after it.
			isMrpUpdateService.UpdateSalOrderIsMrp(ctx, null);
			isMrpUpdateService.UpdateForeOrderIsMrp(ctx, null);
			isMrpUpdateService.UpdateReqOrderIsMrp(ctx, null);
			isMrpUpdateService.UpdatePlanOrderIsMrp(ctx, null);
			isMrpUpdateService.UpdateMOIsMrp(ctx, null);
			isMrpUpdateService.UpdateROIsMrp(ctx, null);
		}
	}
}

/*
 * Recomputes low-level BOM codes as a scheduled job, using the PLN_MAINTAINLLC form metadata with
 * substitutes included, no detail display, and not marked as coming from a planning run. A failed
 * result appends a message about nested BOMs to schedule.Notes. There is no licence or
 * running-plan check.
 */
using Kingdee.BOS;
using Kingdee.BOS.Contracts;
using Kingdee.BOS.Core;
using Kingdee.BOS.Core.DynamicForm;
using Kingdee.BOS.Core.Metadata;
using Kingdee.BOS.Resource;
using IxbeNo.Core.MFG.PLN.ParamOption;
using IxbeNo.MFG.App;
using IxbeNo.MFG.Contracts.PLN;

namespace IxbeNo.MFG.PLN.App.Core.BacksageSchedule
{
	public class LowestBomCodeSchedule : IScheduleService
	{
		public void Run(Context ctx, Schedule schedule)
		{
			FormMetadata form = AppServiceContext.MetadataService.Load(ctx, "PLN_MAINTAINLLC") as FormMetadata;
			LowestBomCodeOption option = new LowestBomCodeOption(form)
			{
				IsFromMrpCalc = false,
				IncludeSubstitute = true,
				IsShowDetail = false
			};
			IOperationResult operationResult = AppServiceContext.GetService<IBomCheckService>().GenerateLowestBomCode(ctx, option);
			if (!operationResult.IsSuccess)
			{
				string text = ResManager.LoadKDString("BOM存在嵌套，请进行BOM嵌套检查。", "015095000003006", SubSystemType.MFG);
				schedule.Notes += text;
			}
		}
	}
}

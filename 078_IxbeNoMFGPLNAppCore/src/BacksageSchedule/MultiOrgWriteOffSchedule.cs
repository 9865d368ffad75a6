/*
 * Runs automatic write-off for a saved write-off scheme as a scheduled job. After the licence and
 * running-plan checks, it requires the scheme ID, start day, end day and unshipped-only date in
 * the JSON parameters; AutoSplit is optional and stays false when absent. It loads the scheme
 * record from REQ_WRITEOFFSCHEME and hands it, with the dates and the split flag, to the write-off
 * service.
 */
using Kingdee.BOS;
using Kingdee.BOS.Contracts;
using Kingdee.BOS.Core;
using Kingdee.BOS.Core.Metadata;
using Kingdee.BOS.JSON;
using Kingdee.BOS.Log;
using Kingdee.BOS.Orm.DataEntity;
using Kingdee.BOS.Resource;
using Kingdee.BOS.Util;
using IxbeNo.MFG.App;
using IxbeNo.MFG.Contracts.PLN;
using IxbeNo.MFG.Contracts.PLN.WriteOff;
using System;

namespace IxbeNo.MFG.PLN.App.Core.BacksageSchedule
{
	public class MultiOrgWriteOffSchedule : IScheduleService
	{
		public void Run(Context ctx, Schedule schedule)
		{
			if (!MFGLicenseVerifier.HavePLNLicense(ctx))
			{
				return;
			}
			IPLNCommonService service = AppServiceContext.GetService<IPLNCommonService>();
			if (service.IsMrpRunning(ctx))
			{
				string text = ResManager.LoadKDString("正在计划运算，不允许执行本操作！", "015098000020955", SubSystemType.MFG);
				text += ResManager.LoadKDString("若是历史残留运算冲突，请到运算日志查询点击“清除冲突”菜单以排除运算冲突。", "015099000029293", SubSystemType.MFG);
				schedule.Notes += text;
				return;
			}
			JSONObject jsonObject = KDObjectConverter.DeserializeObject<JSONObject>(schedule.Parameters);
			if (ObjectUtils.IsNullOrEmpty(jsonObject))
			{
				return;
			}
			string schemeId = string.Empty;
			DateTime startDay = KDTimeZone.MinSystemDateTime.Date;
			DateTime endDay = KDTimeZone.MinSystemDateTime.Date;
			bool autoSplit = false;
			DateTime dateUnshippedOnly = KDTimeZone.MinSystemDateTime.Date;
			// Any required parameter that cannot be read ends the run silently, with no note or
			// log.
			if (!jsonObject.TryGetValue<string>("WriteOffSchemeId", string.Empty, out schemeId) || ObjectUtils.IsNullOrEmptyOrWhiteSpace(schemeId))
			{
				return;
			}
			if (!jsonObject.TryGetValue<DateTime>("StartDay", KDTimeZone.MinSystemDateTime.Date, out startDay))
			{
				return;
			}
			if (!jsonObject.TryGetValue<DateTime>("EndDay", KDTimeZone.MinSystemDateTime.Date, out endDay))
			{
				return;
			}
			if (!jsonObject.TryGetValue<DateTime>("DateUnshippedOnly", KDTimeZone.MinSystemDateTime.Date, out dateUnshippedOnly))
			{
				return;
			}
			jsonObject.TryGetValue<bool>("AutoSplit", false, out autoSplit);
			FormMetadata formMetadata = AppServiceContext.MetadataService.Load(ctx, "REQ_WRITEOFFSCHEME") as FormMetadata;
			DynamicObject option = AppServiceContext.ViewService.LoadSingle(ctx, schemeId, formMetadata.BusinessInfo.GetDynamicObjectType());
			// A scheme ID that loads no record also ends the run silently.
			if (ObjectUtils.IsNullOrEmpty(option))
			{
				return;
			}
			INewWriteOffService writeOffService = AppServiceContext.GetService<INewWriteOffService>();
			try
			{
				writeOffService.AutoWriteOff(ctx, option, startDay, endDay, autoSplit, dateUnshippedOnly);
			}
			catch (Exception ex)
			{
				string errorMessage = ResManager.LoadKDString("计算出现错误,请查看日志...", "015098000002952", SubSystemType.MFG);
				if (ex.InnerException != null && ex.InnerException.InnerException != null)
				{
					errorMessage = $"{errorMessage}\t\n{ex.InnerException.InnerException.Message}";
				}
				errorMessage = "MultiOrgWriteOffSchedule:\t\n" + errorMessage + "\t\n" + ex.Message;
				LoggerWithContext.Error(ctx, "PLN", errorMessage, ex);
			}
		}
	}
}

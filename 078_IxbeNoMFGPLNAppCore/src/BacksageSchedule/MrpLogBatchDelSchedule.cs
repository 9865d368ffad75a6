/*
 * Trims old planning run logs as a scheduled job. After the licence and running-plan checks, it
 * clears invalid reserve data and reads from the JSON parameters how many logs to keep and how
 * many to delete per run. It deletes the selected runs' snapshots and logs through the compute
 * service, then truncates T_PLN_LINKCONVERTLOG when the IsEnableReserve setting is not 1.
 */
using Kingdee.BOS;
using Kingdee.BOS.App.Data;
using Kingdee.BOS.Contracts;
using Kingdee.BOS.Core;
using Kingdee.BOS.Core.DynamicForm;
using Kingdee.BOS.JSON;
using Kingdee.BOS.Log;
using Kingdee.BOS.Orm;
using Kingdee.BOS.Resource;
using Kingdee.BOS.Util;
using IxbeNo.MFG.App;
using IxbeNo.MFG.Contracts.PLN;
using System;
using System.Collections.Generic;
using System.Data;

namespace IxbeNo.MFG.PLN.App.Core.BacksageSchedule
{
	public class MrpLogBatchDelSchedule : IScheduleService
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
			}
			else
			{
				// Reserve cleanup runs before the parameters are read, so it happens even when the
				// parameters are missing or invalid.
				AppServiceContext.GetService<IReserveDataAnalysisService>().ClearReserveInvalidData(ctx, OperateOption.Create());
				JSONObject jsonObject = KDObjectConverter.DeserializeObject<JSONObject>(schedule.Parameters);
				if (jsonObject != null)
				{
					int reserveCount = 100;
					int delCount = 100;
					if (jsonObject != null)
					{
						string reserveCountText = string.Empty;
						string delCountText = string.Empty;
						if (jsonObject.TryGetValue<string>("ReserveCount", "100", out reserveCountText))
						{
							int.TryParse(reserveCountText, out reserveCount);
						}
						if (jsonObject.TryGetValue<string>("EveryTimeDelCount", "100", out delCountText))
						{
							int.TryParse(delCountText, out delCount);
						}
					}
					// A value that fails to parse becomes 0 through int.TryParse, so this check
					// logs and skips the deletion.
					if (reserveCount < 1 || delCount <= 0)
					{
						LoggerWithContext.Info(ctx, "PLN", $"MrpLogBatchDelSchedule param Exception! ReserveCount({reserveCount}) can not less than 1, and EveryTimeDelCount({delCount}) can not less than 0.");
					}
					else
					{
						// Logs are ranked by FISSIMUMRP ascending, then newest first. Ranks past
						// reserveCount are candidates, and the highest ranks are taken first. With
						// 250 logs, 100 kept and 100 deleted per run, ranks 250 down to 151 are
						// returned.
						string sql = $" \r\nSELECT TOP {delCount} T.FCOMPUTEID FROM( \r\n    SELECT ROW_NUMBER() OVER(ORDER BY FISSIMUMRP ASC, FCREATEDATE DESC) AS FROWNUMBER, FCREATEDATE, FCOMPUTEID FROM T_PLN_MRPLOG \r\n) T \r\nWHERE T.FROWNUMBER>{reserveCount} \r\nORDER BY T.FROWNUMBER DESC ";
						List<string> list = new List<string>();
						using (IDataReader dataReader = DBUtils.ExecuteReader(ctx, sql))
						{
							while (dataReader.Read())
							{
								list.Add(Convert.ToString(dataReader["FCOMPUTEID"]));
							}
						}
						if (!ListUtils.IsEmpty(list))
						{
							AppServiceContext.GetService<IMrpComputeService>().CleareBigDataMrpSnapshot(ctx, list, isNeedDeleteMrpLog: true);
						}
						// This truncation runs on every valid pass, even when no log was selected.
						if (Convert.ToInt32(AppServiceContext.CommonService.GetSystemProfile<int>(ctx, 0L, "MFG_PLNParam", "IsEnableReserve", 0)) != 1)
						{
							string sql2 = " TRUNCATE TABLE T_PLN_LINKCONVERTLOG ";
							AppServiceContext.DbUtils.Execute(ctx, sql2);
						}
					}
				}
			}
		}
	}
}

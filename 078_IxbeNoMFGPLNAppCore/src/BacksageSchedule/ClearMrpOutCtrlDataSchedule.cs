/*
 * A scheduled job that clears out-of-control MRP data in batches. It exits silently without a
 * planning license, and adds a note and stops while a planning run is in progress. The batch size
 * can come from the schedule's parameters.
 */
using System;
using Kingdee.BOS;
using Kingdee.BOS.Core.List.PlugIn;
using Kingdee.BOS.Contracts;
using Kingdee.BOS.Core;
using IxbeNo.MFG.Contracts.PLN;
using IxbeNo.MFG.App;
using Kingdee.BOS.Resource;
using Kingdee.BOS.JSON;
using Kingdee.BOS.Orm;

namespace IxbeNo.MFG.PLN.App.Core.BacksageSchedule
{        
	public class ClearMrpOutCtrlDataSchedule : IScheduleService
	{
		public void Run(Context ctx, Schedule schedule)
		{
            // Without the license it returns before the running check and writes no note.
            if (!MFGLicenseVerifier.HavePLNLicense(ctx))
                return;
            IPLNCommonService srv = AppServiceContext.GetService<IPLNCommonService>();
            bool isMrpRunning = srv.IsMrpRunning(ctx);
            if (isMrpRunning)
            {
                string errorClearData = ResManager.LoadKDString("正在计划运算，不允许执行本操作！", "015098000020955", SubSystemType.MFG);
                errorClearData += ResManager.LoadKDString("若是历史残留运算冲突，请到运算日志查询点击“清除冲突”菜单以排除运算冲突。", "015099000029293", SubSystemType.MFG);
                schedule.Notes += errorClearData;
                return;
            }
            IMrpLogService mrpLogService = AppServiceContext.GetService<IMrpLogService>();
            // Schedule parameters are read as a JSON object. A null result keeps the default batch
            // size.
            JSONObject paraModel = KDObjectConverter.DeserializeObject<JSONObject>(schedule.Parameters);
            long everyTime = 100000;
            string para = string.Empty;
            // The key's value comes back as a string. For example, "EveryTimeDelCount":"5000"
            // gives 5000.
            if(paraModel != null && paraModel.TryGetValue("EveryTimeDelCount", "100000",out para))
            {
                // Int64.TryParse sets everyTime to 0 when the text does not parse, so an invalid
                // value does not keep the 100000 default.
                Int64.TryParse(para, out everyTime);
            }
            OperateOption opts = OperateOption.Create();
            // Both options go to ClearOutCtrlData: the batch delete count and a "True" flag under
            // NoClearBomExpandResult.
            opts.SetVariableValue("EveryTimeDelCount", everyTime);
            opts.SetVariableValue("NoClearBomExpandResult", "True");
            mrpLogService.ClearOutCtrlData(ctx, opts);
		}
	}
}

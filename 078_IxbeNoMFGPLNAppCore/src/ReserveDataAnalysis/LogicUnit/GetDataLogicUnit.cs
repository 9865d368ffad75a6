/*
 * Runs two data policies in turn against the shared analysis option and reports progress on a task
 * item. The item is fetched from the progress service by the option's TaskId variable, or created
 * fresh when that variable is absent. Each policy is initialized, announced, executed and finished
 * before the next one starts.
 */
using System.Collections.Generic;
using Kingdee.BOS;
using Kingdee.BOS.Resource;
using Kingdee.BOS.Orm;
using Kingdee.BOS.Orm.DataEntity;

using IxbeNo.MFG.App;
using IxbeNo.MFG.PLN.App.Core.ReserveDataAnalysis.DataPolicy;
using IxbeNo.Core.MFG.PLN.ParamOption;
using IxbeNo.MFG.Contracts;
using IxbeNo.Core.MFG.Common;

namespace IxbeNo.MFG.PLN.App.Core.ReserveDataAnalysis.LogicUnit
{
    // 取数
    public class GetDataLogicUnit
    {
        public void OnExecute(Context ctx, ReserveDataAnalysisOption rdaOption, OperateOption option)
        {
            string taskId = string.Empty;
            // A freshly created item is not passed to the progress service here, so its updates
            // stay on the local object.
            TaskProgressItem taskItem = option.TryGetVariableValue<string>("TaskId", out taskId) ? AppServiceContext.GetService<ITaskProgressService>().GetTaskProgress(ctx, taskId) : new TaskProgressItem();
            List<AbstractDataPolicy> lstDataPolicy = new List<AbstractDataPolicy>();
            lstDataPolicy.Add(new RLDataPolicy());
            lstDataPolicy.Add(new FFMapDataPolicy());
            // Twenty progress points are split evenly. With two policies each step is 10, so
            // progress goes 10, 20, 30. Integer division drops any remainder for counts that do
            // not divide 20.
            int interval = 20 / lstDataPolicy.Count;
            taskItem.ProgressValue = 10;

            foreach (AbstractDataPolicy policy in lstDataPolicy)
            {
                // Initialize receives the context and both options before the policy's own execute
                // calls run.
                policy.Initialize(ctx, rdaOption, option);
                taskItem.Message = string.Format(ResManager.LoadKDString("正在分析{0}相关预留数据。。。", "0151515153517000020900", SubSystemType.MFG), policy.PolicyDesc);
                //执行
                policy.OnExecute();
                policy.AfterExecute();
                taskItem.ProgressValue += interval;
            }
        }
    }
}

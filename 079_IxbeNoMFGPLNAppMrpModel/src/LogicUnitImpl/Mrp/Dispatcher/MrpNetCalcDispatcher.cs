/*
 * Turns demand entities at one low-level code into an array of tasks, with the service provider
 * supplying the cancellation source used for the run.
 */
using Kingdee.BOS.Orm.DataEntity;
using Kingdee.BOS.ServiceHelper;
using IxbeNo.Core.MFG;
using IxbeNo.MFG.ServiceHelper;
using IxbeNo.MFG.ServiceHelper.PLN;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;

namespace IxbeNo.MFG.PLN.App.MrpModel.LogicUnitImpl.Mrp.Dispatcher
{
    /// <summary>
    /// 调度器
    /// </summary>
    public static class MrpNetCalcDispatcher
    {
        /// <summary>
        /// 构建并发任务
        /// </summary>
        /// <param name="demandDataEntites"></param>
        /// <param name="llc"></param>
        /// <param name="serviceProvider"></param>
        /// <returns></returns>
        public static Task[] CreateMrpNetCalcSubTask(IEnumerable<DynamicObject> demandDataEntites, long llc, IExtendServiceProvider serviceProvider)
        {
            // Holds the tasks before they are copied into the returned array.
            var demandIdTaskList = new List<Task>();
            // Reading Token from the resolved source ties these tasks to its cancellation state; a
            // null service result throws here.
            CancellationToken token = serviceProvider.GetService<CancellationTokenSource>().Token;

            // ToArray copies the list, so the caller gets a fixed-size array that later list
            // changes do not affect.
            return demandIdTaskList.ToArray();
        }
    }
}

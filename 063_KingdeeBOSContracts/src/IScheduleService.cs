using Kingdee.BOS.Core;

namespace Kingdee.BOS.Contracts
{
    /// <summary>
    /// 计划任务服务
    /// </summary>
    public interface IScheduleService
    {
        /// <summary>
        /// 运行计划任务
        /// </summary>
        /// <param name="ctx">上下文</param>
        /// <param name="schedule">计划任务对象</param>
        void Run(Context ctx, Schedule schedule);
    }
}

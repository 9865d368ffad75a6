using System.Collections.Generic;
using Kingdee.BOS.Core;

namespace Kingdee.BOS.Contracts
{
    /// <summary>
    /// 计划任务业务服务
    /// </summary>
    public interface IScheduleBusinessService
    {
        /// <summary>
        /// 初始化
        /// </summary>
        /// <param name="ctx">上下文环境</param>
        void Initialize(Context ctx);

        /// <summary>
        /// 获取计划任务
        /// </summary>
        /// <param name="ctx">上下文环境</param>
        /// <param name="scheduleId">计划任务ID</param>
        /// <returns>任务对象</returns>
        Schedule GetSchedule(Context ctx, string scheduleId);

        /// <summary>
        /// 根据执行类型获取计划任务
        /// </summary>
        /// <param name="ctx">上下文环境</param>
        /// <param name="scheduleTypeId">执行类型ID</param>
        /// <returns>任务对象</returns>
        Schedule GetScheduleByTypeId(Context ctx, string scheduleTypeId);

        /// <summary>
        /// 获取所有计划任务
        /// </summary>
        /// <param name="ctx">上下文环境</param>
        /// <returns>计划任务集合</returns>
        IList<Schedule> GetAllScheduleList(Context ctx);

        /// <summary>
        /// 执行计划任务
        /// </summary>
        /// <param name="ctx">上下文环境</param>
        /// <param name="schedule">计划任务对象</param>
        void RunSchedule(Context ctx, Schedule schedule);

        /// <summary>
        /// 删除计划任务
        /// </summary>
        /// <param name="ctx">上下文环境</param>
        /// <param name="scheduleId">计划任务ID</param>
        void DeleteSchedule(Context ctx, string scheduleId);

        /// <summary>
        /// 更新计划任务状态
        /// </summary>
        /// <param name="ctx">上下文环境</param>
        /// <param name="scheduleId">计划任务ID</param>
        /// <param name="status">状态枚举值</param>
        void UpdateScheduleStatus(Context ctx, string scheduleId, ScheduleStatus status);

        /// <summary>
        /// 更新计划任务
        /// </summary>
        /// <param name="ctx">上下文环境</param>
        /// <param name="schedule">计划任务对象</param>
        void UpdateSchedule(Context ctx, Schedule schedule);

        /// <summary>
        /// 新增计划任务
        /// </summary>
        /// <param name="ctx">上下文环境</param>
        /// <param name="schedule">计划任务对象</param>
        void InsertSchedule(Context ctx, Schedule schedule);

        /// <summary>
        /// 获取计划任务的进度值
        /// </summary>
        /// <param name="ctx">上下文环境</param>
        /// <param name="scheduleId">计划任务ID</param>
        /// <returns>进度值</returns>
        int GetSchedulProgress(Context ctx, string scheduleId);

        /// <summary>
        /// 更新计划任务进度
        /// </summary>
        /// <param name="ctx">上下文环境</param>
        /// <param name="schedule">计划任务对象</param>
        void UpdateProgress(Context ctx, Schedule schedule);

        /// <summary>
        /// 获取计划任务的特殊处理配置及运行进度
        /// </summary>
        /// <param name="ctx">上下文环境</param>
        /// <param name="scheduleIds">计划任务ID集合</param>
        /// <returns>特殊处理配置字典</returns>
        Dictionary<string, int> GetSchedulePreInfo(Context ctx, string[] scheduleIds);
    }
}

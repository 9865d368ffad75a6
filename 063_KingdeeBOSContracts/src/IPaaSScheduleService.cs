using System.Collections.Generic;
using Kingdee.BOS;
using Kingdee.BOS.Core;

namespace Kingdee.BOS.Contracts
{
  /// <summary>
  /// 软件包添加的计划任务的WCF服务接口定义
  ///
  ///完成:
  ///1、实现计划任务的在终止产品前删除的功能
  /// </summary>
  public interface IPaaSScheduleService
  {
    /// <summary>
    /// 计划任务-根据计费标准内码从指定软件包中取出JobClass定义的计划任务，存储到T_BAS_SCHEDULE表
    /// </summary>
    /// <param name="lstProvider"></param>
    /// <returns></returns>
    IList<Schedule> GetAllScheduleList(Context ctx, List<string> lstProvider);

    /// <summary>
    /// 直接运行计划任务线程
    /// </summary>
    /// <param name="schedule"></param>
    void RunSchedule(Context ctx, Schedule schedule);

        /// <summary>
        /// Registers scheduled jobs for the given service class names within the session in ctx.
        /// </summary>
        void InitSchedule(Context ctx, List<string> serviceClasses);
        /// <summary>
        /// Refreshes the schedules that are marked for automatic recovery.
        /// </summary>
        void UpdateAutoRecoverSchedules(Context ctx);
    }
}

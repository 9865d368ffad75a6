/*
 * Scheduled job that deletes rows of t_STK_InvMinusCheck whose FUpdateTime is more than one hour
 * before the system time from ITimeService. Run only takes a lock and calls the delete helper,
 * which issues a single parameterized DELETE.
 */
using System;
using System.Collections.Generic;
using Kingdee.BOS.App.Data;
using Kingdee.BOS.Contracts;
using Kingdee.BOS.Core;
using System.Data;
using Kingdee.BOS;
using Kingdee.BOS.App;

namespace IxbeNo.SCM.App.Core
{
    /// <summary>
    /// 废过账的增量检查后台服务
    /// </summary>
    public class InventoryMinusCheckBGService : IScheduleService
    {
        /// <summary>
        /// Static, so every instance in the process shares this one lock object, and overlapping
        /// runs of this job execute one after another.
        /// </summary>
        private static readonly Object ExecuteObject = new Object();

        public void Run(Context ctx, Schedule schedule)
        {
            lock (ExecuteObject)
            {
                DeleteMinucCheckTempData(ctx, schedule);
            }
        }

        /// <summary>
        /// 删除超过一个小时的废过账临时数据
        /// </summary>
        /// <param name="ctx"></param>
        /// <param name="schedule"></param>
        private void DeleteMinucCheckTempData(Context ctx, Schedule schedule)
        {
            var l_sqlParams = new List<SqlParam>();
            ITimeService l_TimeService = Kingdee.BOS.App.ServiceHelper.GetService<Kingdee.BOS.Contracts.ITimeService>();
            //删除超过1小时的数据
            l_sqlParams.Add(new SqlParam("@LastTime", DbType.DateTime, l_TimeService.GetSystemDateTime(ctx).AddHours(-1)));
            var l_Sql = string.Format(@"DELETE t_STK_InvMinusCheck WHERE FUpdateTime < @LastTime");
            DBUtils.Execute(ctx, l_Sql, l_sqlParams);
        }
    }
}

using Kingdee.BOS;
using Kingdee.BOS.Core.Warn;
using Kingdee.BOS.Core.Warn.Enums;
using System.Collections.Generic;

namespace IxbeNo.MFG.Contracts.SFC
{
    /// <summary>
    /// 预警解析服务
    /// </summary>
    public interface IWarnParseService
    {
        #region 解析

        /// <param name="ctx"></param>
        /// <param name="schedule"></param>
        /// <param name="exeCuteType"></param>
        /// <param name="parameters"></param>
        /// <returns></returns>
        WarnRunResult RunSchedule(Context ctx, Kingdee.BOS.Core.Schedule schedule, WarnEnums.ExecuteType exeCuteType, Dictionary<string, string> parameters);

        /// <summary>
        /// 通过定时计划获取预警对象
        /// </summary>
        /// <param name="fid"></param>
        /// <returns></returns>
        WarnSchedule GetWarnScheduleById(Context ctx, string fid);

        #endregion

    }
}

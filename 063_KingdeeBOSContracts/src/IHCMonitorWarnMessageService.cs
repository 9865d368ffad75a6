/*
 * Declares warning-message calls that mark one message read by Id, or count and list messages by
 * host, read status, warning type and level, or by time range.
 */
using Kingdee.BOS.JSON;
using System;

namespace Kingdee.BOS.Contracts
{
    /// <summary>
    /// 告警信息服务接口
    /// </summary>
    public interface IHCMonitorWarnMessageService
    {

        void UpdateMessagsReadedStatus(Context ctx, int Id);

        JSONObject GetMessagsCount(Context ctx, string hostId, int readStatus, int warnType, int warnLevle);

        JSONArray GetTopCountMessags(Context ctx, int topCount, string hostId, int readStatus, int warnType, int warnLevle);

        JSONArray GetWarnMessagsLevleCount(Context ctx, string hostId, DateTime sTime, DateTime eTime);

        /// <summary>
        /// Unlike GetWarnMessagsLevleCount, the time bounds here are nullable.
        /// </summary>
        JSONArray GetWarnMessagsCount(Context ctx, string hostId, DateTime? sTime, DateTime? eTime);

    }
}

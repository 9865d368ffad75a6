/*
 * Declares message and login queries that each take a Context. TodayLoginTimes also takes an
 * explicit user id beside the time.
 */
using System;

namespace Kingdee.BOS.Contracts
{
    public interface ISHRMessageService
    {
        bool IsExistUnreadMsg(Context ctx);
        int UpdateReadedMsg(Context ctx, string filter);
        bool IsCYLALIOForbidden(Context ctx);
        long GetMsgAcceptor(Context ctx);
        bool IsTodayFirstTimeLogin(Context ctx, DateTime time);
        int TodayLoginTimes(Context ctx, long userid, DateTime time);
    }
}

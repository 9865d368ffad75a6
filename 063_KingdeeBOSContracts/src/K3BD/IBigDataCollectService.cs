/*
 * Declares operations that record usage data: client type, finance users, UI patterns and online
 * actions. It also reads the finance role and user lists and deletes the user list.
 */
using System.Collections.Generic;
using Kingdee.BOS.BusinessEntity.K3BD;
using Kingdee.BOS.Orm.DataEntity;

namespace Kingdee.BOS.Contracts.K3BD
{
    public interface IBigDataCollectService
    {
        void RecordClientType(Context ctx, int authenticationType);

        List<int> QueryFinRoleList(Context ctx);

        /// <summary>
        /// Takes the user id as int, and the Obsolete message directs callers to the long overload
        /// below.
        /// </summary>
        [System.Obsolete("userId格式不对使用新接口：RecordFinUserByLongId")]
        void RecordFinUser(Context ctx, int userId);

        void RecordFinUserByLongId(Context ctx, long userId);

        DynamicObjectCollection QueryFinUserList(Context ctx);

        void DeleteFinUserList(Context ctx);

        void RecordUIPatterns(Context ctx, UIPatterns p);

        void RecordOnlineActions(Context ctx, OnlineActions action);

    }
}

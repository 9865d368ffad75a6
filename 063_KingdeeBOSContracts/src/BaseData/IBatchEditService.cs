/*
 * Declares saving a batch edit with its detail list, fetching a user's unread log, and flagging a
 * batch id as read.
 */
using System.Collections.Generic;
using Kingdee.BOS.BusinessEntity.BaseData;

namespace Kingdee.BOS.Contracts.BaseData
{
    public interface IBatchEditService
    {
        string SaveBatchEditLog(Context context, BatchEdit batch, List<BatchEditDetail> details);

        string GetUnreadBactchEditLog(Context context,long userID);

        bool SetBactchEditLogHasRead(Context context,string batchID);
    }
}

using Kingdee.BOS.BusinessEntity;
using Kingdee.BOS.Contracts;
using Kingdee.BOS.Core.BaseData;
using System.Collections.Generic;

namespace Kingdee.BOS.Contracts.BaseService
{
    /// <summary>
    /// Log of allocation runs. AddMainAllocationLogInfo returns the saved header, and its id is
    /// what AddAllocationLogDetialsInfos expects as allocationLogId, so the header must be added
    /// before its details.
    /// </summary>
    public interface IAllocateLogService
    {
        /// <summary>
        ///  增加分配订阅单据主日志信息
        /// </summary>
        /// <param name="ctx"></param>
        /// <param name="allocationLogInfo"></param>
        /// <returns></returns>
        AllocationLogInfo AddMainAllocationLogInfo(Context ctx, AllocationLogInfo allocationLogInfo);

        /// <summary>
        /// 更新分配订阅单据主日志信息
        /// </summary>
        /// <param name="ctx"></param>
        /// <param name="allocationLogInfo"></param>
        /// <returns></returns>
        ResultInfo UpdateAllocationLogInfo(Context ctx, AllocationLogInfo allocationLogInfo);

        /// <summary>
        /// 增加分配订阅单据日志明细信息
        /// </summary>
        /// <param name="ctx"></param>
        /// <param name="allocationLogId"></param>
        /// <param name="detials"></param>
        /// <returns></returns>
        ResultInfo AddAllocationLogDetialsInfos(Context ctx, long allocationLogId, List<AllocationLogDetialInfo> detials);
    }
}

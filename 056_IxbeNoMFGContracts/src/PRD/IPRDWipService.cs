using System.Collections.Generic;
using Kingdee.BOS;
using static IxbeNo.Core.MFG.EnumConst.Enums;

namespace IxbeNo.MFG.Contracts.PRD
{
    /// <summary>
    /// 生产在制品服务: updates the consumption held in memory for production order entries at the
    /// given deduction time (022 CommonService.Workflow.cs, AbstractWIPConsumeService). No part holds
    /// its implementation, so MFGServiceFactory has no row for it.
    /// </summary>
    public interface IPRDWipService
    {
        void UpdateConsumeMem(Context ctx, List<long> moEntryIds, Enu_SysParaDecuctionTime decuctionTime);
    }
}

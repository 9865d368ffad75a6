// Assembly IxbeNo.BD.Contracts: the services the supply-chain application (058 IxbeNo.SCM.App.Core,
// classes SCGaldeRoForBBC/BD/FIN/MFG) offers to the other applications; members as their callers use them.
using System;
using System.Collections.Generic;
using Kingdee.BOS;

namespace IxbeNo.BD.Contracts.SCM
{
    public interface ISCGaldeRoForMFG
    {
        /// <summary>The last closing date of each organisation for the category ("STK": stock).</summary>
        Dictionary<long, DateTime> GetMaxCloseDateByOrgId(Context ctx, IEnumerable<long> orgIds, string category = "STK");

        /// <summary>The stock start date of each organisation.</summary>
        Dictionary<long, DateTime> GetStockStartDates(Context ctx, List<long> orgIds);

        bool IsUpdateStockPointApprove(Context ctx, long orgId, long updatePoint = 2);

        // Called by 078 (ReserveLinkQueryService.cs:1444, ReserveLinkService.Maintenance.cs:143); 058 SCGaldeRoForMFG implements them.
        void BatchUpdateLockQtyAndLockFlag(Context ctx, List<long> entryIds);
        void ClearAllLockInfoToOrder(Context ctx);
    }

    public interface ISCGaldeRoForBBC
    {
    }

    public partial interface ISCGaldeRoForBD
    {
        /// <summary>The message when the date is outside the organisation's open stock period; empty when it is inside (058 SCGaldeRoForBD).</summary>
        string CheckFDateRange(Context ctx, long orgId, DateTime fDate, DateTime fCreateDate, bool isSave = false);

        /// <summary>The material and auxiliary property that the customer material (or goods code) maps to (058 SCGaldeRoForBD).</summary>
        IxbeNo.Core.SCM.SAL.CustomerMaterialResult GetCustomMaterialInfo(Context ctx, IxbeNo.Core.SCM.Args.CustomerMaterialMappingArgs args);

        /// <summary>The customer's codes (customer materials) of the material in the sales organisation (058 SCGaldeRoForBD).</summary>
        List<IxbeNo.Core.SCM.SAL.CustomerMaterialResult> GetRelativeCodeByMaterial(Context ctx, long materialId, long customerId, long saleOrgId);
    }

    public interface ISCGaldeRoForFIN
    {
    }
}

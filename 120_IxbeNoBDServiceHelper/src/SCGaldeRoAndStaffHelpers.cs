// Static client helpers of 120 over the contracts (open the service, call, close); classes are partial, from 080's calls (types from 080's call sites).
using IxbeNo.BD.Contracts;
using IxbeNo.BD.Contracts.SCM;
using Kingdee.BOS;
using Kingdee.BOS.Orm.DataEntity;
using Kingdee.BOS.ServiceHelper;
using System;
using System.Collections.Generic;

namespace IxbeNo.BD.ServiceHelper
{
    public static partial class SCGaldeRoHelperForBD
    {
        /// <summary>080 Bill/MoSNEdit.RowAndBarClicks.cs:196</summary>
        public static Dictionary<string, object> SaveSerialMain(Context ctx, long materialMasterId, List<long> orgIds, List<string> serialNos)
        {
            ISCGaldeRoForBD service = ServiceFactory.GetService<ISCGaldeRoForBD>(ctx);
            try
            {
                return service.SaveSerialMain(ctx, materialMasterId, orgIds, serialNos);
            }
            finally
            {
                ServiceFactory.CloseService(service);
            }
        }
    }

    public static partial class StaffServiceHelper
    {
}
}


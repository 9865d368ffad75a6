// IxbeNo.MFG.ServiceHelper.PRD / .SUB / .SFS: picking-list and shop-floor offline helpers over 056's contracts.
using System.Collections.Generic;
using Kingdee.BOS;
using IxbeNo.MFG.Contracts;
using IxbeNo.MFG.Contracts.PRD;
using IxbeNo.MFG.Contracts.SFS;
using IxbeNo.MFG.Contracts.SUB;

namespace IxbeNo.MFG.ServiceHelper.PRD
{
    /// <summary>生产用料清单</summary>
    public static partial class PPBOGaldeRoHelper
    {
        /// <summary>生产订单分录 → 其生产用料清单分录</summary>
        public static List<long> GetPPBOMEntryIdesByMOEntryID(Context ctx, List<long> moEntryIds, bool isEntry)
        {
            // The service is resolved before the try, so a failure in GetService skips the
            // finally. From the try onward, CloseService runs whether the call returns or throws.
            IPPBOGaldeRo service = MFGServiceFactory.GetService<IPPBOGaldeRo>(ctx);
            try
            {
                // moEntryIds and isEntry reach the contract unchanged, and its list comes back as
                // is. This wrapper adds no handling of null, empty or duplicate ids.
                return service.GetPPBOMEntryIdesByMOEntryID(ctx, moEntryIds, isEntry);
            }
            finally
            {
                MFGServiceFactory.CloseService(service);
            }
        }
    }
}

namespace IxbeNo.MFG.ServiceHelper.SUB
{
    /// <summary>委外用料清单</summary>
    public static partial class SUBPPBOGaldeRoHelper
    {
        /// <summary>委外订单分录 → 其委外用料清单分录</summary>
        public static List<long> GetPPBOMEntryIdesBySUBEntryID(Context ctx, List<long> subEntryIds, bool isEntry)
        {
            ISUBPPBOGaldeRo service = MFGServiceFactory.GetService<ISUBPPBOGaldeRo>(ctx);
            try
            {
                return service.GetPPBOMEntryIdesBySUBEntryID(ctx, subEntryIds, isEntry);
            }
            finally
            {
                MFGServiceFactory.CloseService(service);
            }
        }
    }
}

namespace IxbeNo.MFG.ServiceHelper.SFS
{
    /// <summary>车间离线</summary>
    public static class SFSOfflineServiceHelper
    {
        /// <summary>离线模式下受控的表单（空：非离线）</summary>
        public static string ValidateOffline(Context ctx)
        {
            ISFSOfflineService service = MFGServiceFactory.GetService<ISFSOfflineService>(ctx);
            try
            {
                // The string is passed back without any inspection here.
                return service.ValidateOffline(ctx);
            }
            finally
            {
                MFGServiceFactory.CloseService(service);
            }
        }

        /// <summary>离线模式下该子系统的许可校验</summary>
        public static bool OfflineCheckLicense(Context ctx, string offlineForms, string subSystem, out bool isOffline, out string message)
        {
            ISFSOfflineService service = MFGServiceFactory.GetService<ISFSOfflineService>(ctx);
            try
            {
                // isOffline and message are assigned by the contract call itself. If it throws,
                // the exception leaves through the finally and the caller receives neither out
                // value.
                return service.OfflineCheckLicense(ctx, offlineForms, subSystem, out isOffline, out message);
            }
            finally
            {
                MFGServiceFactory.CloseService(service);
            }
        }
    }
}

// Assembly IxbeNo.FIN.CB.Contracts: the cost (CB) contracts 051's reports ask for through this
// assembly's service table (ProductRestoreCostDiffRpt.TempData.cs:200, PutInOutPutRpt.cs:532), like 122's IxbeNo.FIN.Contracts:
// each contract maps to the CB application class (IxbeNo.FIN.CB.App.Core) that implements it.
using System;
using Kingdee.BOS;

namespace IxbeNo.FIN.CB.Contracts
{
    /// <summary>Common cost services.</summary>
    public interface ICBCommonService
    {
        /// <summary>The cost centres whose number lies in the range (an empty end: no bound), with all their child cost centres.</summary>
        long[] GetCostCenterIdsIncludeChilds(Context ctx, string startCostCenterNumber, string endCostCenterNumber);
    }

    /// <summary>The cost system's start/enable settings.</summary>
    public interface IStartEnableCB
    {
        /// <summary>Whether activity-based costing is enabled for the accounting system, org and policy.</summary>
        bool CheckEnableActivityCost(Context ctx, long acctSystemId, long acctOrgId, long acctPolicyId);
    }

    public static class ServiceFactory
    {
        public static ServicesContainer _mapServer;

        static ServiceFactory()
        {
            _mapServer = new ServicesContainer();
            Register<ICBCommonService>("IxbeNo.FIN.CB.App.Core.CBCommonService,IxbeNo.FIN.CB.App.Core");
            Register<IStartEnableCB>("IxbeNo.FIN.CB.App.Core.StartEnableCBService,IxbeNo.FIN.CB.App.Core");
        }

        private static void Register<T>(string implementation)
        {
            _mapServer.Add(typeof(T).AssemblyQualifiedName, implementation);
        }

        public static T GetService<T>(Context ctx)
        {
            if (ctx == null)
            {
                throw new Exception("{ctx == null}");
            }
            T service = _mapServer.GetService<T>(typeof(T).AssemblyQualifiedName, ctx.ServerUrl);
            if ((object)service == null)
            {
                throw new KDException("???", "instance==null");
            }
            return service;
        }

        /// <summary>Releases a service taken from GetService (disposes it when it is disposable).</summary>
        public static void CloseService(object service)
        {
            IDisposable disposable = service as IDisposable;
            if (disposable != null)
            {
                disposable.Dispose();
            }
        }
    }
}

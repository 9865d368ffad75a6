// Assembly IxbeNo.FIN.Contracts — the finance contracts' service table, like 063's
// Kingdee.BOS.Contracts.ServiceFactory and 102's: each contract maps to the finance application class that implements
// it, made through the platform's ServicesContainer. Only the contracts 049, 051 and 052 call are here.
using System;
using System.Collections.Generic;
using Kingdee.BOS;

namespace IxbeNo.FIN.Contracts
{
    /// <summary>Finance common services (the members 049's TimelyGetCostService and 051/052's reports call).</summary>
    public interface ICommonService
    {
        /// <summary>For each bill id of the form: whether a voucher was generated from it.</summary>
        Dictionary<long, bool> JudgeIsGenerateVoucher(Context ctx, string formId, List<long> billIds);

        /// <summary>The costing dimension (T_HS_CALDIMENSIONS) of an accounting system, accounting org and policy; 0 when none.</summary>
        long GetDimensionIDByAcctPolicy(Context ctx, long acctSystemId, long acctOrgId, long acctPolicyId);

        /// <summary>The business orgs that the accounting org accounts for in the accounting system.</summary>
        List<long> GetOrgIdsdByAccountOrgId(Context ctx, long acctSystemId, long acctOrgId);

        /// <summary>The sub-system's current year and period of the dimension: {CurYear, CurPeriod}; null when not set.</summary>
        Kingdee.BOS.JSON.JSONObject GetSystemCurYearPeriod(Context ctx, long acctSystemId, long acctOrgId, long acctPolicyId, string category);

        /// <summary>The period's first day and the day after its last day in the policy's calendar: {startDate, endDate}.</summary>
        Kingdee.BOS.JSON.JSONObject GetPeriodDateNext(Context ctx, long acctPolicyId, int year, int period);
    }

    /// <summary>The cached table of auxiliary property display values that reports may join instead of building their own.</summary>
    public interface IAuxPropCacheService
    {
        /// <summary>Item1: whether a cache table is in use; Item2: its name.</summary>
        Tuple<bool, string> GetAuxPropCacheTable(Context ctx);
    }

    /// <summary>The cost (CB) services that inventory-costing screens and the cost reports ask for (051 CostCalBillHorizontalRpt.cs:430).</summary>
    public interface ICBServiceForHS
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
            Register<ICommonService>("IxbeNo.FIN.App.Core.CommonService,IxbeNo.FIN.App.Core");
            Register<IAuxPropCacheService>("IxbeNo.FIN.App.Core.AuxPropCacheService,IxbeNo.FIN.App.Core");
            Register<ICBServiceForHS>("IxbeNo.FIN.CB.App.Core.CBServiceForHS,IxbeNo.FIN.CB.App.Core");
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
    }
}

// Draft (049 helper): assembly IxbeNo.FIN.Contracts — the finance contracts' service table, like 063's
// Kingdee.BOS.Contracts.ServiceFactory and 102's: each contract maps to the finance application class that implements
// it, made through the platform's ServicesContainer. Only the contract 049 calls is here.
using System;
using System.Collections.Generic;
using Kingdee.BOS;

namespace IxbeNo.FIN.Contracts
{
    /// <summary>Finance common services (only the member 049's TimelyGetCostService calls).</summary>
    public interface ICommonService
    {
        /// <summary>For each bill id of the form: whether a voucher was generated from it.</summary>
        Dictionary<long, bool> JudgeIsGenerateVoucher(Context ctx, string formId, List<long> billIds);
    }

    public static class ServiceFactory
    {
        public static ServicesContainer _mapServer;

        static ServiceFactory()
        {
            _mapServer = new ServicesContainer();
            Register<ICommonService>("IxbeNo.FIN.App.Core.CommonService,IxbeNo.FIN.App.Core");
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

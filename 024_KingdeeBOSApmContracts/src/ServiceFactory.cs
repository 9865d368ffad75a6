/*
 * Resolves APM service contracts to instances through one shared static ServicesContainer, filled
 * once with each contract's assembly-qualified name mapped to an implementation type name. Lookups
 * key on typeof(T) and a URL; the Context overload rejects a null context and uses its ServerUrl,
 * and a null result raises a KDException.
 */
using Kingdee.BOS;
using System;
using Kingdee.BOS.Apm.Contracts.DataLog;

namespace Kingdee.BOS.Apm.Contracts
{
    public class ServiceFactory
    {
        public static ServicesContainer _mapServer = new ServicesContainer();
        /// <summary>
        /// Guards RegisterService so the two mappings are added only once; GetService checks it
        /// again before every lookup.
        /// </summary>
        static bool notRegistered = true;

        static ServiceFactory()
        {
            RegisterService();
        }
        public static T GetService<T>(Context ctx)
        {
            if (ctx == null)
            {
                throw new Exception("APGaldeRoFactory{ctx == null}");
            }
            return GetService<T>(ctx, ctx.ServerUrl);
        }

        private static T GetService<T>(Context ctx, string url)
        {
            if (ctx == null)
            {
                throw new Exception("APGaldeRoFactory{ctx == null}");
            }

            return GetService<T>(url);
        }

        private static T GetService<T>(string url)
        {
            if (notRegistered)
            {
                RegisterService();
            }
            // The key is built the same way as the keys added in RegisterService, from the
            // contract type's assembly-qualified name.
            T instance = _mapServer.GetService<T>(typeof(T).AssemblyQualifiedName, url);
            if (instance == null)
            {
                throw new KDException("APGaldeRoFactory", "instance==null");
            }

            return instance;
        }

        /// <summary>
        /// RegisterService
        /// </summary>
        public static void RegisterService()
        {

            if (notRegistered)
            {
                _mapServer.Add(typeof(IMonitorRequestService).AssemblyQualifiedName, "Kingdee.BOS.Apm.App.Core.MonitorRequestService,Kingdee.BOS.Apm.App.Core");
                _mapServer.Add(typeof(Kingdee.BOS.Apm.Contracts.DataLog.IDataLogService).AssemblyQualifiedName, "Kingdee.BOS.Apm.App.Core.DataLog.DataLogService,Kingdee.BOS.Apm.App.Core");
                notRegistered = false;
            }

        }

        /// <summary>
        /// The ctx argument is neither used nor null-checked here, unlike
        /// GetService&lt;T&gt;(Context); an empty URL is passed instead of ctx.ServerUrl.
        /// </summary>
        public static IMonitorRequestService GetMonitorRequestService(Context ctx)
        {
            return GetService<IMonitorRequestService>("");
        }

        public static IDataLogService GetDataLogService(Context ctx)
        {
            return GetService<IDataLogService>("");
        }
    }
}

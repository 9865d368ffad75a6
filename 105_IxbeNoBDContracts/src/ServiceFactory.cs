// Assembly IxbeNo.BD.Contracts: resolves this assembly's service contracts to the classes that
// implement them (by "Type, Assembly" name, through 028's ServicesContainer as 063's ServiceFactory
// does).
using System;
using Kingdee.BOS;
using IxbeNo.BD.Contracts.MFG;
using IxbeNo.BD.Contracts.SCM;

namespace IxbeNo.BD.Contracts
{
    /// <summary>
    /// Resolves the service contracts used across application areas to their implementing classes.
    /// The static constructor fills one shared ServicesContainer with pairs of a contract's
    /// assembly-qualified name and a "Type, Assembly" string. GetService&lt;T&gt; looks T up by the
    /// same assembly-qualified name together with the context's server URL. The typed helpers only
    /// fix T, and CloseService releases whatever instance a caller got once the caller is done with
    /// it.
    /// </summary>
    public static class ServiceFactory
    {
        /// <summary>
        /// Shared by every call and filled once, before first use, by the static constructor.
        /// </summary>
        private static readonly ServicesContainer _mapServer = new ServicesContainer();

        static ServiceFactory()
        {
            // Keys come from typeof(...).AssemblyQualifiedName on both sides, so a lookup matches
            // a registration only for exactly the same type. The value names the implementing
            // class and its assembly.
            _mapServer.Add(typeof(IMFGServiceForBD).AssemblyQualifiedName, "IxbeNo.MFG.App.MFGServiceImplForBD,IxbeNo.MFG.App");
            _mapServer.Add(typeof(IMFGServiceForFIN).AssemblyQualifiedName, "IxbeNo.MFG.App.MFGServiceImplForFIN,IxbeNo.MFG.App");
            _mapServer.Add(typeof(IMFGServiceForSCM).AssemblyQualifiedName, "IxbeNo.MFG.App.MFGServiceImplForSCM,IxbeNo.MFG.App");
            _mapServer.Add(typeof(ISCGaldeRoForBBC).AssemblyQualifiedName, "IxbeNo.SCM.App.Core.SCGaldeRoForBBC,IxbeNo.SCM.App.Core");
            _mapServer.Add(typeof(ISCGaldeRoForBD).AssemblyQualifiedName, "IxbeNo.SCM.App.Core.SCGaldeRoForBD,IxbeNo.SCM.App.Core");
            _mapServer.Add(typeof(ISCGaldeRoForFIN).AssemblyQualifiedName, "IxbeNo.SCM.App.Core.SCGaldeRoForFIN,IxbeNo.SCM.App.Core");
            _mapServer.Add(typeof(ISCGaldeRoForMFG).AssemblyQualifiedName, "IxbeNo.SCM.App.Core.SCGaldeRoForMFG,IxbeNo.SCM.App.Core");
            _mapServer.Add(typeof(ISCMCREServiceForBD).AssemblyQualifiedName, "IxbeNo.SCM.App.Credit.Core.SCMCREServiceForBD,IxbeNo.SCM.App.Credit.Core");
            _mapServer.Add(typeof(IBDCommonService).AssemblyQualifiedName, "IxbeNo.BD.App.Core.BDCommonService,IxbeNo.BD.App.Core");
            _mapServer.Add(typeof(IBDFlexService).AssemblyQualifiedName, "IxbeNo.BD.App.Core.BDFlexService,IxbeNo.BD.App.Core");
            _mapServer.Add(typeof(IxbeNo.BD.Contracts.FIN.IFINServiceForCommon).AssemblyQualifiedName, "IxbeNo.BD.App.Core.FIN.FINServiceForCommon,IxbeNo.BD.App.Core");
            _mapServer.Add(typeof(IFINSplitTableService).AssemblyQualifiedName, "IxbeNo.BD.App.Core.FIN.FINSplitTableService,IxbeNo.BD.App.Core");
            _mapServer.Add(typeof(IUnitConvertService).AssemblyQualifiedName, "IxbeNo.BD.App.Core.UnitConvertService,IxbeNo.BD.App.Core");
            _mapServer.Add(typeof(ISupplierCustomerService).AssemblyQualifiedName, "IxbeNo.BD.App.Core.SupplierCustomerService,IxbeNo.BD.App.Core");
            _mapServer.Add(typeof(IxbeNo.BD.Contracts.FIN.IFINServiceForMFG).AssemblyQualifiedName, "IxbeNo.BD.App.Core.FIN.FINServiceForMFG,IxbeNo.BD.App.Core");
            _mapServer.Add(typeof(IxbeNo.BD.Contracts.FIN.IFINServiceForSCM).AssemblyQualifiedName, "IxbeNo.BD.App.Core.FIN.FINServiceForSCM,IxbeNo.BD.App.Core");
        }

        public static T GetService<T>(Context ctx)
        {
            // A null context is refused up front because the lookup needs ctx.ServerUrl.
            if (ctx == null)
            {
                throw new Exception("{ctx == null}");
            }
            return _mapServer.GetService<T>(typeof(T).AssemblyQualifiedName, ctx.ServerUrl);
        }

        public static IUnitConvertService GetUnitConvertService(Context ctx)
        {
            return GetService<IUnitConvertService>(ctx);
        }

        public static IMFGServiceForSCM GetMFGServiceForSCM(Context ctx)
        {
            return GetService<IMFGServiceForSCM>(ctx);
        }

        /// <summary>Releases a service that is IDisposable; any other is left alone.</summary>
        public static void CloseService(object service)
        {
            // A null service also fails the as-cast, so nothing is done for it either.
            IDisposable disposable = service as IDisposable;
            if (disposable != null)
            {
                disposable.Dispose();
            }
        }
    }
}

using System;
using System.Runtime.CompilerServices;

namespace Kingdee.BOS.App
{
    /// <summary>
    /// The application server's services without a context: the implementation that the service table
    /// (Kingdee.BOS.Contracts.ServiceFactory, or the contract assembly's own ServiceFactory, which fill the ServicesContainer)
    /// names for the contract, made in process.
    /// </summary>
    public static class ServiceHelper
    {
        private const string ServiceFactoryTypeName = "Kingdee.BOS.Contracts.ServiceFactory, Kingdee.BOS.Contracts";

        public static T GetService<T>()
        {
            // The table is filled when the contracts' ServiceFactory is first used.
            Type factory = Type.GetType(ServiceFactoryTypeName, false);
            if (factory != null)
            {
                RuntimeHelpers.RunClassConstructor(factory.TypeHandle);
            }
            // A contract assembly with its own table (e.g. IxbeNo.BD.Contracts.ServiceFactory) fills it the same way.
            Type own = typeof(T).Assembly.GetType(typeof(T).Assembly.GetName().Name + ".ServiceFactory", false);
            if (own != null)
            {
                RuntimeHelpers.RunClassConstructor(own.TypeHandle);
            }
            return new ServicesContainer().GetService<T>(typeof(T), null);
        }
    }
}

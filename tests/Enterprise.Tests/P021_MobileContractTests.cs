using System;
using Kingdee.BOS;
using Kingdee.BOS.Mobile.Contract;
using Kingdee.BOS.Orm.DataEntity;
using Xunit;

namespace Enterprise.Tests
{
    public class P021_MobileContractTests
    {
        [Fact]
        public void ServiceFactoryCreatesTheImplementationItsTableNamesForAContract()
        {
            FreshDomain.Run(GetToolsService);
        }

        private static void GetToolsService()
        {
            // Kingdee.BOS.Mobile.App.Core (the mobile server implementations) is not in this build: the test
            // assembly answers for it, holding the one implementation the factory's table names below.
            AppDomain.CurrentDomain.AssemblyResolve += (s, e) => e.Name.StartsWith("Kingdee.BOS.Mobile.App.Core") ? typeof(P021_MobileContractTests).Assembly : null;
            var ctx = new Context { ServerUrl = "http://127.0.0.1/" };

            IToolsService service = ServiceFactory.GetService<IToolsService>(ctx);
            if (service.GetType().FullName != "Kingdee.BOS.Mobile.App.Core.ToolsService")
                throw new Exception("factory created " + service.GetType().FullName);
            if (!ReferenceEquals(service, ServiceFactory.GetService<IToolsService>(ctx)))
                throw new Exception("the factory did not reuse the created service");
        }
    }
}

namespace Kingdee.BOS.Mobile.App.Core
{
    /// <summary>Test implementation under the name ServiceFactory registers for IToolsService.</summary>
    public class ToolsService : IToolsService
    {
        public DynamicObject ConfigCheck(Context ctx, DynamicObject dataObject)
        {
            return dataObject;
        }
    }
}

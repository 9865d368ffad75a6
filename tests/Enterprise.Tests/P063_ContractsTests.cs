using Kingdee.BOS;
using Kingdee.BOS.Contracts;
using Kingdee.BOS.Contracts.MessageCenter;
using Xunit;

namespace Enterprise.Tests
{
    /// <summary>
    /// Needs 063 and 061 (Kingdee.BOS.App.MessageCenter, which holds the implementation the table names) built and
    /// referenced by the test project, so that the loader finds that assembly by name beside the tests.
    /// </summary>
    public class P063_ContractsTests
    {
        [Fact]
        public void ServiceFactoryCreatesTheImplementationItsTableNames()
        {
            FreshDomain.Run(CreateFromTable);
        }

        private static void CreateFromTable()
        {
            Context ctx = new Context();
            // Table: IMessageParameterService -> "Kingdee.BOS.App.MessageCenter.MessageParameterService,Kingdee.BOS.App.MessageCenter".
            IMessageParameterService service = ServiceFactory.GetService<IMessageParameterService>(ctx);
            Assert.Equal("Kingdee.BOS.App.MessageCenter.MessageParameterService", service.GetType().FullName);
            Assert.Equal("Kingdee.BOS.App.MessageCenter", service.GetType().Assembly.GetName().Name);
            Assert.Same(service, ServiceFactory.GetService<IMessageParameterService>(ctx));

            // Table: IHealthCenterService -> Kingdee.BOS.App.CloudHealthService, an assembly no part holds: the request fails naming it.
            KDException e = Assert.Throws<KDException>(() => ServiceFactory.GetService<IHealthCenterService>(ctx));
            Assert.Contains("Kingdee.BOS.App.CloudHealthService.Service.HealthCenterService", e.Message);
        }
    }
}

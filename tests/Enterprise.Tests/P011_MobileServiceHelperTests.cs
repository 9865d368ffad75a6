/*
 * Checks that CustomizeMobRouteProvServiceFactory builds a mobile route provider from an
 * assembly-qualified class name and gives back the same instance when asked again. It also checks
 * that the provider it builds rewrites the route it is handed.
 */
using Kingdee.BOS;
using Kingdee.BOS.BusinessEntity.Mobile;
using Kingdee.BOS.Mobile.PlugIn;
using Kingdee.BOS.Mobile.ServiceHelper;
using Xunit;

namespace Enterprise.Tests
{
    // A customer's mobile route provider, named by class in a route row (MOB_RouteInfo.FSERVICECLASS).
    public class P011_RouteToWarehouseForm : ICustomizeMobRouteProvider
    {
        public TranferInfo CustomizeRouteInfo(Context ctx, TranferInfo info)
        {
            // The prefix keeps the form id it was given, so STK_Inventory becomes
            // MOB_STK_Inventory; the form type is replaced outright, and the same object is
            // returned.
            info.FormId = "MOB_" + info.FormId;
            info.FormType = "mobileform";
            return info;
        }
    }

    public class P011_MobileServiceHelperTests
    {
        [Fact]
        public void ARouteProviderIsCreatedByClassNameOnceAndRewritesTheRoute()
        {
            Context ctx = new Context();
            const string className = "Enterprise.Tests.P011_RouteToWarehouseForm, Enterprise.Tests";

            ICustomizeMobRouteProvider provider = CustomizeMobRouteProvServiceFactory.GetService(ctx, className);
            Assert.IsType<P011_RouteToWarehouseForm>(provider);
            Assert.Same(provider, CustomizeMobRouteProvServiceFactory.GetService(ctx, className));

            TranferInfo info = provider.CustomizeRouteInfo(ctx, new TranferInfo { FormId = "STK_Inventory", FormType = "bill" });
            Assert.Equal("MOB_STK_Inventory", info.FormId);
            Assert.Equal("mobileform", info.FormType);
        }
    }
}

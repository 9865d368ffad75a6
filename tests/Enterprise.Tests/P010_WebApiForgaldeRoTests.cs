using System;
using System.Collections.Generic;
using System.Configuration;
using Castle.DynamicProxy;
using Kingdee.BOS;
using Kingdee.BOS.App.Data;
using Kingdee.BOS.Core.Bill;
using Kingdee.BOS.Core.DynamicForm;
using Kingdee.BOS.Core.DynamicForm.OperationWebService;
using Kingdee.BOS.Core.DynamicService;
using Kingdee.BOS.Core.Metadata;
using Kingdee.BOS.Core.Metadata.EntityElement;
using Kingdee.BOS.Core.Metadata.FieldElement;
using Kingdee.BOS.Core.Metadata.FormElement;
using Kingdee.BOS.Orm.DataEntity;
using Xunit;

// Needs ProjectReferences to 010_KingdeeBOSWebApiForgaldeRo and 098_KingdeeBOSAppCore (its Query.QueryService answers the query).
namespace Enterprise.Tests
{
    public class P010_WebApiForgaldeRoTests
    {
        // The headless bill view the Web API operation runs in: its metadata, and the bill model that is told which bill to load.
        private sealed class BillViewRecorder : IInterceptor
        {
            public Context Ctx;
            public BusinessInfo Info;
            public object Model;
            public readonly List<object> Loaded = new List<object>();
            public DynamicObject Bill;

            public void Intercept(IInvocation invocation)
            {
                switch (invocation.Method.Name)
                {
                    case "get_BusinessInfo":
                    case "get_BillBusinessInfo": invocation.ReturnValue = this.Info; break;
                    case "get_Model": invocation.ReturnValue = this.Model; break;
                    case "get_Context": invocation.ReturnValue = this.Ctx; break;
                    case "Load":
                        this.Loaded.Add(invocation.Arguments[0]);
                        this.Bill = new DynamicObject(this.Info.GetDynamicObjectType());
                        this.Bill["Id"] = invocation.Arguments[0];
                        break;
                    case "get_DataObject": invocation.ReturnValue = this.Bill; break;
                    default:
                        Type t = invocation.Method.ReturnType;
                        invocation.ReturnValue = t.IsValueType && t != typeof(void) ? Activator.CreateInstance(t) : null;
                        break;
                }
            }
        }

        [Fact]
        public void TheViewOperationFindsTheBillByItsNumberInTheDatabaseAndLoadsIt()
        {
            // KDDBConnectionString (App.config) names the local PostgreSQL database kdtest.
            FreshDomain.Run(ViewByNumber);
        }

        static void ViewByNumber()
        {
            // Under Mono the first touch of System.Web (the service registry asks HostingEnvironment.IsHosted) swaps this
            // domain's configuration system and drops appSettings: swap it up front and put the connection string back.
            string connection = ConfigurationManager.AppSettings["KDDBConnectionString"];
            if (!System.Web.Hosting.HostingEnvironment.IsHosted)
            {
                ConfigurationManager.AppSettings.Set("KDDBConnectionString", connection);
            }
            var ctx = new Context();
            BusinessInfo info = new BusinessInfo();
            info.Add(new Form(Appearance.FORM_KEY) { Id = "TEST_P010", ElementType = 100, PkFieldName = "FID" });
            info.Add(new HeadEntity("FBillHead") { TableName = "T_TEST_P010" });
            info.Add(new BillNoField { Key = "FBillNo", FieldName = "FBILLNO", PropertyName = "BillNo", EntityKey = "FBillHead" });
            DBUtils.Execute(ctx, "DROP TABLE IF EXISTS T_TEST_P010");
            DBUtils.Execute(ctx, "CREATE TABLE T_TEST_P010 (FID BIGINT, FBILLNO VARCHAR(30))");
            try
            {
                DBUtils.Execute(ctx, "INSERT INTO T_TEST_P010 VALUES (1001, 'P010-A'), (1002, 'P010-B'), (1003, 'P010-C')");
                BillViewRecorder recorder = new BillViewRecorder { Ctx = ctx, Info = info };
                ProxyGenerator generator = new ProxyGenerator();
                recorder.Model = generator.CreateInterfaceProxyWithoutTarget<IBillModel>(recorder);
                IBillView view = generator.CreateInterfaceProxyWithoutTarget<IBillView>(recorder);

                // The Web API's View operation (operation id 10), asked for a bill by number as a client sends it.
                IOperationWebService operation = new Kingdee.BOS.WebApi.ForgaldeRo.View();
                var context = new WebServiceContext(view, new DynamicServiceModel(), "{\"Number\":\"P010-B\"}", new FormOperation());
                operation.Initialize(context);
                operation.Execute();

                // The number is looked up in the bill table: the bill with that number, and only it, is loaded.
                Assert.Equal(new object[] { 1002L }, recorder.Loaded.ToArray());
                var result = (Dictionary<string, object>)((Dictionary<string, object>)context.ResponseDTO)["Result"];
                Assert.Same(recorder.Bill, result["Result"]);

                // A number no bill has is reported, not loaded.
                var missing = new WebServiceContext(view, new DynamicServiceModel(), "{\"Number\":\"P010-X\"}", new FormOperation());
                IOperationWebService again = new Kingdee.BOS.WebApi.ForgaldeRo.View();
                again.Initialize(missing);
                Assert.Throws<KDException>(() => again.Execute());
                Assert.Single(recorder.Loaded);
            }
            finally
            {
                DBUtils.Execute(ctx, "DROP TABLE IF EXISTS T_TEST_P010");
            }
        }
    }
}

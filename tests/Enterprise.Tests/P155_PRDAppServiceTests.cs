using System;
using System.Collections.Generic;
using System.Configuration;
using System.Linq;
using Castle.DynamicProxy;
using Kingdee.BOS;
using Kingdee.BOS.App.Data;
using Kingdee.BOS.BusinessEntity.BillTrack;
using Kingdee.BOS.Core.DynamicForm;
using Kingdee.BOS.Core.DynamicForm.PlugIn;
using Kingdee.BOS.Core.List;
using Kingdee.BOS.Core.List.PlugIn;
using Kingdee.BOS.Core.List.PlugIn.Args;
using Kingdee.BOS.Core.Metadata.FormElement;
using IxbeNo.MFG.Contracts;
using IxbeNo.MFG.Contracts.PRD;
using IxbeNo.MFG.PRD.App.Core;
using Xunit;

namespace Enterprise.Tests
{
    public class P155_PRDAppServiceTests
    {
        // The return-material list as the plug-in sees it: only its context answers.
        [Serializable]
        private sealed class ListAnswers : IInterceptor
        {
            public Context Context;

            public void Intercept(IInvocation invocation)
            {
                if (invocation.Method.Name == "get_Context")
                {
                    invocation.ReturnValue = this.Context;
                    return;
                }
                Type t = invocation.Method.ReturnType;
                invocation.ReturnValue = t.IsValueType && t != typeof(void) ? Activator.CreateInstance(t) : null;
            }
        }

        [Fact]
        public void TheReturnListTracesAMaterialListOnToItsOrderRowsThroughThePrdService()
        {
            // Own domain: the service container touches System.Web, after which Mono's configuration no longer reads App.config.
            // KDDBConnectionString (App.config) names the local PostgreSQL database kdtest.
            FreshDomain.Run(TraceToTheOrderRows);
        }

        static void TraceToTheOrderRows()
        {
            // Under Mono the first touch of System.Web (the service registry asks HostingEnvironment.IsHosted) swaps this
            // domain's configuration system and drops appSettings: swap it up front and put the connection string back.
            string connection = ConfigurationManager.AppSettings["KDDBConnectionString"];
            if (!System.Web.Hosting.HostingEnvironment.IsHosted)
            {
                ConfigurationManager.AppSettings.Set("KDDBConnectionString", connection);
            }
            var ctx = new Context();
            DBUtils.Execute(ctx, "DROP TABLE IF EXISTS T_PRD_PPBOMENTRY");
            DBUtils.Execute(ctx, "CREATE TABLE T_PRD_PPBOMENTRY (FENTRYID BIGINT NOT NULL, FID BIGINT, FMOID BIGINT, FMOENTRYID BIGINT)");
            try
            {
                // Material-list rows 11 and 12 belong to order row 501, row 13 to order row 502, row 14 to order row 503.
                DBUtils.Execute(ctx, "INSERT INTO T_PRD_PPBOMENTRY VALUES (11, 1, 50, 501), (12, 1, 50, 501), (13, 2, 50, 502), (14, 3, 51, 503)");

                // The MFG service table maps IMOService to IxbeNo.MFG.PRD.App.Core.MOService.
                Assert.IsType<MOService>(MFGServiceFactory.GetService<IMOService>(ctx));

                ListAnswers answers = new ListAnswers { Context = ctx };
                IListView view = new ProxyGenerator().CreateInterfaceProxyWithoutTarget<IListView>(answers);
                AbstractDynamicFormPlugIn plugIn = TypesContainer.CreateInstance<AbstractDynamicFormPlugIn>(
                    "IxbeNo.MFG.PRD.Business.PlugIn.Bill.ReturnMtrlList, IxbeNo.MFG.PRD.Business.PlugIn");
                plugIn.SetContext(ctx, view);
                ListViewPlugInProxy proxy = new ListViewPlugInProxy();
                proxy.RegisterPlugIns(new List<AbstractDynamicFormPlugIn> { plugIn });

                // Tracking on from the selected material-list rows 11, 12 and 13 to the production order.
                BillNode ppbomNode = BillNode.Create("PRD_PPBOM", "", null);
                ppbomNode.AddLinkCopyData(new List<string> { "11", "12", "13" });
                ShowTrackResultEventArgs e = new ShowTrackResultEventArgs(FormOperationEnum.Push, ppbomNode) { TargetFormKey = "PRD_MO" };
                proxy.FireOnShowTrackResult(e);

                // The list replaced the node by the order rows that the service read (each once).
                BillNode moNode = Assert.IsType<BillNode>(e.TrackResult);
                Assert.Equal("PRD_MO", moNode.FormKey);
                Assert.Equal(new[] { "501", "502" }, moNode.LinkIds.OrderBy(x => x).ToArray());
            }
            finally
            {
                DBUtils.Execute(ctx, "DROP TABLE IF EXISTS T_PRD_PPBOMENTRY");
            }
        }
    }
}

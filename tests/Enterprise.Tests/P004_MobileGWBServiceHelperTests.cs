/*
 * Checks that LightForgaldeRoHelper hands back what the GWB service answers and closes that
 * service after each call. The body runs through FreshDomain.Run. Inside it, an AssemblyResolve
 * handler maps any request for IxbeNo.Mobile.GWB.App.Core to the test assembly, so the service
 * type is found there. The static LightForgaldeRo.Closed count then shows how many closes
 * happened.
 */
using System;
using System.Collections.Generic;
using IxbeNo.Mobile.GWB.ServiceHelper;
using Kingdee.BOS;
using Xunit;

namespace Enterprise.Tests
{
    public class P004_MobileGWBServiceHelperTests
    {
        [Fact]
        public void LightFormHelperHandsBackTheServicesAnswerAndClosesItAfterEachCall()
        {
            FreshDomain.Run(AskLightWorkbench);
        }

        private static void AskLightWorkbench()
        {
            // The server assembly IxbeNo.Mobile.GWB.App.Core is not in this build: the test assembly answers for it with
            // IxbeNo.Mobile.GWB.App.Core.LightForgaldeRo (written in P025_MobileGWBContractsTests.cs).
            AppDomain.CurrentDomain.AssemblyResolve += (s, e) => e.Name.StartsWith("IxbeNo.Mobile.GWB.App.Core") ? typeof(P004_MobileGWBServiceHelperTests).Assembly : null;
            var ctx = new Context { ServerUrl = "http://127.0.0.1/" };

            var configs = LightForgaldeRoHelper.GetGWBConfig(ctx, new[] { "E1", "E2" });
            if (configs.Count != 2 || configs["E2"].Eid != "E2" || configs["E2"].AllowFormIds[0] != "F_E2")
                throw new Exception("the helper did not hand back the service's configs for the entries asked about");
            List<string> used = LightForgaldeRoHelper.CheckWorkBenchLightForm(ctx, new List<long> { 1, 2, 3, 4 });
            if (string.Join(",", used) != "2,4")
                throw new Exception("the helper did not pass the form ids on: " + string.Join(",", used));
            // Two helper calls were made above, so 2 means exactly one close per call.
            if (IxbeNo.Mobile.GWB.App.Core.LightForgaldeRo.Closed != 2)
                throw new Exception("the helper did not close the service after each call: " + IxbeNo.Mobile.GWB.App.Core.LightForgaldeRo.Closed);
        }
    }
}

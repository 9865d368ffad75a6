/*
 * Checks that the GWB ServiceFactory creates, and finds locally, the ILightForgaldeRo
 * implementation it registers by name. The work runs in a fresh domain that adds an
 * AssemblyResolve handler. The handler answers the server assembly's name with the test assembly,
 * which defines LightForgaldeRo under that namespace, so the factory's lookup by name lands on the
 * class below. Each check throws a plain Exception naming what it found.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using IxbeNo.Core.Mobile.GWB.Objects;
using IxbeNo.Mobile.GWB.Contracts;
using Kingdee.BOS;
using Kingdee.BOS.Orm.DataEntity;
using Xunit;

namespace Enterprise.Tests
{
    public class P025_MobileGWBContractsTests
    {
        [Fact]
        public void ServiceFactoryCreatesTheLightFormServiceItNamesForTheContract()
        {
            FreshDomain.Run(GetLightFormService);
        }

        private static void GetLightFormService()
        {
            // The light-workbench server assembly (IxbeNo.Mobile.GWB.App.Core) is not in this build: the test assembly
            // answers for it with an implementation under the class name the ServiceFactory registers.
            AppDomain.CurrentDomain.AssemblyResolve += (s, e) => e.Name.StartsWith("IxbeNo.Mobile.GWB.App.Core") ? typeof(P025_MobileGWBContractsTests).Assembly : null;
            var ctx = new Context { ServerUrl = "http://127.0.0.1/" };

            ILightForgaldeRo service = ServiceFactory.GetLiveService(ctx);
            if (!(service is IxbeNo.Mobile.GWB.App.Core.LightForgaldeRo))
                throw new Exception("the factory did not create the implementation it names: " + (service == null ? "null" : service.GetType().FullName));
            // CheckLightFormReference echoes the id as text, so "42" shows the call reached this
            // class.
            if (service.CheckLightFormReference(ctx, 42) != "42")
                throw new Exception("the created service did not answer the call");
            if (!(ServiceFactory.GetLocalService<ILightForgaldeRo>() is IxbeNo.Mobile.GWB.App.Core.LightForgaldeRo))
                throw new Exception("the local lookup did not reach the registered implementation");
        }
    }
}

namespace IxbeNo.Mobile.GWB.App.Core
{
    /// <summary>Test implementation under the name the GWB ServiceFactory registers for ILightForgaldeRo (also used by P004).</summary>
    public class LightForgaldeRo : ILightForgaldeRo, IDisposable
    {
        /// <summary>
        /// Static, so it counts Dispose calls across all instances.
        /// </summary>
        public static int Closed;
        public DynamicObjectCollection GetAllElementTypeName(Context ctx) { return null; }
        /// <summary>
        /// Keeps only even ids as text, so {1, 2, 4} gives ["2", "4"].
        /// </summary>
        public List<string> CheckWorkBenchLightForm(Context ctx, List<long> fIds) { return fIds.Where(i => i % 2 == 0).Select(i => i.ToString()).ToList(); }
        public string CheckLightFormReference(Context ctx, long fId) { return fId.ToString(); }
        public Dictionary<string, GWBConfig> GetGWBConfig(Context ctx, string[] eids)
        {
            // Gives one config per eid, allowing form "F_" + eid. Repeated eids make ToDictionary
            // throw ArgumentException.
            return eids.ToDictionary(e => e, e => new GWBConfig { Eid = e, AllowFormIds = new List<string> { "F_" + e } });
        }
        public Tuple<bool, string[]> GetGWBAllowFormIds(Context ctx) { return Tuple.Create(true, new[] { "BD_MATERIAL" }); }
        public void Dispose() { Closed++; }
    }
}

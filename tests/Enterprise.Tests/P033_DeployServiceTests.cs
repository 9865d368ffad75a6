using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Reflection;
using System.Runtime.Serialization;
using Kingdee.BOS;
using Kingdee.BOS.App.Data;
using Kingdee.BOS.DataCenterInfo;
using Kingdee.BOS.DeployService;
using Kingdee.BOS.Install.Core;
using Kingdee.BOS.Package.ProductModel;
using Xunit;

namespace Enterprise.Tests
{
    public class P033_DeployServiceTests
    {
        [Fact]
        public void TheDataCentreUpgradeCreatesTheDeployTablesInTheConfiguredDatabase()
        {
            // KDDBConnectionString (App.config) names the local PostgreSQL database kdtest.
            FreshDomain.Run(UpgradeCreatesTables);
        }

        static void UpgradeCreatesTables()
        {
            var ctx = new Context();
            string[] tables = { "T_META_FORMMETASERVICEPLUGIN", "T_APM_DATAMONITORMAP", "T_BAS_SINGLETYPEBASE" };
            List<string> before = Tables(ctx);
            try
            {
                // A data centre being upgraded holds the platform's metadata tables; the upgrade adds a column to this one.
                DBUtils.Execute(ctx, "CREATE TABLE T_META_FORMENUMITEM (FID VARCHAR(36) NOT NULL)");
                // The step InitializeKernalRunTime runs on each data centre: the deploy service's own DDL, run by DBUtils.
                typeof(Kingdee.BOS.DeployService.DeployerService).Assembly
                    .GetType("Kingdee.BOS.DeployService.DataCenterInfoExt")
                    .GetMethod("UpgradeDCToAvaliable", BindingFlags.NonPublic | BindingFlags.Static)
                    .Invoke(null, new object[] { ctx });

                foreach (string table in tables)
                {
                    Assert.True(DBUtils.IsExistTable(ctx, table), table + " was not created");
                }
                Assert.True(DBUtils.IsExistTableField(ctx, "T_APM_DATAMONITORMAP", "FENABLED"));
                Assert.True(DBUtils.IsExistTableField(ctx, "T_META_FORMENUMITEM", "FISSYSPRESET"));
            }
            finally
            {
                // Every table the upgrade created is dropped again.
                foreach (string table in Tables(ctx).Except(before))
                {
                    DBUtils.Execute(ctx, "DROP TABLE IF EXISTS " + table);
                }
            }
        }

        [Fact]
        public void AReplaceablePackageIsStartedOnlyOverAnOlderStartedVersion()
        {
            var dc = (Kingdee.BOS.DeployService.DataCenterInfo)FormatterServices.GetUninitializedObject(typeof(Kingdee.BOS.DeployService.DataCenterInfo));
            dc.DataCenter = new PostgreSQLDataCenterInfo { DataCenterType = DataCenterType.Biz };
            var arg = new StartArg { Result = new StartResult() };
            Func<string, Manifest> pkg = id => new Manifest { PackageId = id, PackageName = id, Version = "2.0.0.0", IsReplace = true, packageType = typeof(AssemblyModel).FullName };
            var started = new Dictionary<string, Version> { { "older", new Version(1, 0, 0, 0) }, { "newer", new Version(3, 0, 0, 0) } };

            typeof(DeployerService).Assembly.GetType("Kingdee.BOS.DeployService.PackageDeployer")
                .GetMethod("GetToBeStartPkg", BindingFlags.NonPublic | BindingFlags.Static)
                .Invoke(null, new object[] { new Context(), arg, new List<Manifest> { pkg("older"), pkg("newer") }, started, false, false, dc, false, null });

            Assert.Equal(new[] { "older" }, arg.NeedStartPkgs.Select(p => p.PkgId));
        }

        static List<string> Tables(Context ctx)
        {
            var names = new List<string>();
            using (IDataReader reader = DBUtils.ExecuteReader(ctx, "SELECT table_name FROM information_schema.tables WHERE table_schema = current_schema()"))
            {
                while (reader.Read()) names.Add(reader.GetString(0));
            }
            return names;
        }
    }
}

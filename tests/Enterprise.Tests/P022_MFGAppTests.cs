/*
 * Checks the MFG application layer: finding a service through AppServiceContext, reading and
 * writing run progress in T_MFG_PROGRESSMSG, copying entities of different types with
 * PLNCommonUtil.CopyData, and finding the forms that reference a base data record. The database
 * tests create their own tables, seed rows, call the service and drop the tables in finally, so a
 * rerun starts from nothing. Work that touches the service container or the database runs through
 * FreshDomain.Run, one fresh domain per step.
 */
using System.Collections.Generic;
using System.Linq;
using Kingdee.BOS;
using Kingdee.BOS.App.Data;
using Kingdee.BOS.Core.Base.Object;
using Kingdee.BOS.Orm.DataEntity;
using Kingdee.BOS.Orm.Metadata.DataEntity;
using IxbeNo.MFG.App;
using IxbeNo.MFG.App.Util;
using IxbeNo.MFG.Contracts;
using Xunit;

namespace Enterprise.Tests
{
    public class P022_MFGAppTests
    {
        [Fact]
        public void TheBackgroundProgressServiceRecordsTheStatusOfOneComputeRun()
        {
            // The MFG service table (IBGProgressService -> IxbeNo.MFG.App.BGProgressService) as 022's AppServiceContext reads it.
            // Own domain: the service container touches System.Web, after which Mono's configuration no longer reads App.config.
            FreshDomain.Run(TheTableNamesTheService);
            // KDDBConnectionString (App.config) names the local PostgreSQL database kdtest.
            FreshDomain.Run(ProgressOfOneRun);
        }

        [Fact]
        public void CopyingAnEntityPassesOverChildPropertiesTheSourceHasNot()
        {
            // The MRP policies copy a plan order onto the MRP plan order this way; the target has more properties.
            var rowType = new DynamicObjectType("P022Row");
            // The target has a single complex property and a collection that the source lacks. The
            // test passes only if CopyData copies BillNo and leaves those two alone without
            // throwing.
            rowType.RegisterSimpleProperty("Qty", typeof(decimal));
            var sourceType = new DynamicObjectType("P022Source");
            sourceType.RegisterSimpleProperty("BillNo", typeof(string));
            var targetType = new DynamicObjectType("P022Target");
            targetType.RegisterSimpleProperty("BillNo", typeof(string));
            targetType.RegisterComplexProperty("Extra", rowType);
            targetType.RegisterCollectionProperty("ExtraRows", rowType);
            var source = new DynamicObject(sourceType);
            source["BillNo"] = "PL0001";
            var target = new DynamicObject(targetType);
            var target2 = new DynamicObject(targetType);

            // Casting null to each delegate type picks each CopyData overload in turn. Each
            // overload gets its own target, so the two results can't mask each other.
            PLNCommonUtil.CopyData(source, target, (System.Func<string, string, bool>)null);
            PLNCommonUtil.CopyData(source, target2, (System.Func<IDataEntityProperty, IDataEntityBase, object>)null);

            Assert.Equal("PL0001", target["BillNo"]);
            Assert.Equal("PL0001", target2["BillNo"]);
        }

        static void TheTableNamesTheService()
        {
            // IsType requires exactly BGProgressService, not a subclass.
            Assert.IsType<BGProgressService>(AppServiceContext.GetMFGService<IBGProgressService>());
        }

        static void ProgressOfOneRun()
        {
            var ctx = new Context();
            // Dropping first lets CREATE succeed even if an earlier failed run left the table
            // behind.
            DBUtils.Execute(ctx, "DROP TABLE IF EXISTS T_MFG_PROGRESSMSG");
            // These are the columns the service reads and writes. The inserts below leave
            // FDATETIME null.
            DBUtils.Execute(ctx, "CREATE TABLE T_MFG_PROGRESSMSG (FID INT NOT NULL, FBILLNO VARCHAR(80), FSTATUS VARCHAR(10), FPROGRESSVALUE INT, FDATETIME TIMESTAMP)");
            try
            {
                // Two runs are seeded at status A with progress 0, so the asserts can show that
                // only MRP0001 changes.
                DBUtils.Execute(ctx, "INSERT INTO T_MFG_PROGRESSMSG (FID, FBILLNO, FSTATUS, FPROGRESSVALUE) VALUES (1, 'MRP0001', 'A', 0)");
                DBUtils.Execute(ctx, "INSERT INTO T_MFG_PROGRESSMSG (FID, FBILLNO, FSTATUS, FPROGRESSVALUE) VALUES (2, 'MRP0002', 'A', 0)");
                IBGProgressService service = new BGProgressService();

                // Sets status B and progress 60 on the MRP0001 row only.
                service.SetProgressStatus(ctx, "MRP0001", "B", 60);

                Assert.Equal(60, service.GetProgressValue(ctx, "MRP0001"));
                Assert.Equal("B", service.GetProgressStatus(ctx, "MRP0001"));
                // The other run is untouched; an unknown run reads as no progress.
                Assert.Equal(0, service.GetProgressValue(ctx, "MRP0002"));
                Assert.Equal("A", service.GetProgressStatus(ctx, "MRP0002"));
                // A bill number with no row reads as 0 and an empty status instead of throwing.
                Assert.Equal(0, service.GetProgressValue(ctx, "NOSUCHRUN"));
                Assert.Equal("", service.GetProgressStatus(ctx, "NOSUCHRUN"));
            }
            finally
            {
                // Runs even when an assertion fails, so no test table is left in the shared
                // database.
                DBUtils.Execute(ctx, "DROP TABLE IF EXISTS T_MFG_PROGRESSMSG");
            }
        }

        [Fact]
        public void TheReferencesOfABaseDataRecordUsedByTwoFormsAreFoundOnPostgreSQL()
        {
            FreshDomain.Run(ReferencesFromTwoForms);
        }

        static void ReferencesFromTwoForms()
        {
            var ctx = new Context { DatabaseType = DatabaseType.PostgreSQL };
            // Each entry is "NAME (columns)": CREATE uses the whole string, and DROP uses the name
            // cut at the first space.
            string[] tables =
            {
                "T_META_OBJECTTYPE_L (FID VARCHAR(36), FLOCALEID INT, FNAME VARCHAR(100))",
                "T022_REFMO (FID INT, FMATERIALID INT)",
                "T022_REFPPBOM (FID INT, FMATERIALID INT)",
            };
            try
            {
                foreach (string table in tables)
                {
                    // For example, "T022_REFMO (FID INT, FMATERIALID INT)" becomes "DROP TABLE IF
                    // EXISTS T022_REFMO".
                    DBUtils.Execute(ctx, "DROP TABLE IF EXISTS " + table.Substring(0, table.IndexOf(' ')));
                    // One Execute call below sends four INSERT statements at once. The two form
                    // names are stored under locale 2052, and each table holds one row with
                    // material 10.
                    DBUtils.Execute(ctx, "CREATE TABLE " + table);
                }
                // Material 10 is used by one production order and one production BOM (locale 2052, the context's).
                DBUtils.Execute(ctx, @"INSERT INTO T_META_OBJECTTYPE_L VALUES ('PRD_MO', 2052, '生产订单');
INSERT INTO T_META_OBJECTTYPE_L VALUES ('PRD_PPBOM', 2052, '生产用料清单');
INSERT INTO T022_REFMO VALUES (1, 10);
INSERT INTO T022_REFPPBOM VALUES (2, 10)");
                // Each item tells the search which table and field hold material ids and which
                // form id that table belongs to.
                var datas = new List<BaseDataRefItem>
                {
                    new BaseDataRefItem { FOBJECTTYPEID = "PRD_MO", FTABLENAME = "T022_REFMO", FFIELDNAME = "FMATERIALID" },
                    new BaseDataRefItem { FOBJECTTYPEID = "PRD_PPBOM", FTABLENAME = "T022_REFPPBOM", FFIELDNAME = "FMATERIALID" },
                };

                // Asks which of the listed forms use record 10 of BD_MATERIAL, with the id given
                // as a long.
                List<BaseDataRefResult> refs = new CommonService().GetAllExitsDataRefResults(ctx, "BD_MATERIAL", datas, 10L, typeof(long));

                // Results are sorted before comparing, so the order the service returns them in
                // does not matter. The names must be the ones seeded for locale 2052.
                Assert.Equal(new[] { "PRD_MO", "PRD_PPBOM" }, refs.Select(r => r.FormId).OrderBy(f => f).ToArray());
                Assert.Equal(new[] { "生产订单", "生产用料清单" }, refs.OrderBy(r => r.FormId).Select(r => r.FormName).ToArray());
            }
            finally
            {
                foreach (string table in tables)
                {
                    DBUtils.Execute(ctx, "DROP TABLE IF EXISTS " + table.Substring(0, table.IndexOf(' ')));
                }
            }
        }
    }
}

using System.Collections.Generic;
using System.Configuration;
using Kingdee.BOS;
using Kingdee.BOS.App.Data;
using Kingdee.BOS.Contracts;
using Kingdee.BOS.Core;
using Kingdee.BOS.Core.Metadata;
using Kingdee.BOS.Core.Metadata.ControlElement;
using Kingdee.BOS.Core.Metadata.ElementMetadata;
using Kingdee.BOS.Core.Metadata.EntityElement;
using Kingdee.BOS.Core.Metadata.FormElement;
using Kingdee.BOS.Serialization;
using Xunit;

// Needs a ProjectReference to 078_IxbeNoMFGPLNAppCore (the schedule job and the PLN services 056's MFGServiceFactory names).
namespace Enterprise.Tests
{
    public class P078_ScheduleTests
    {
        const string ScheduleClass = "IxbeNo.MFG.PLN.App.Core.BacksageSchedule.ClearMRPConflictSchedule,IxbeNo.MFG.PLN.App.Core";
        const string RunningNote = "正在计划运算，不允许执行本操作！若是历史残留运算冲突，请到运算日志查询点击“清除冲突”菜单以排除运算冲突。";

        [Fact]
        public void TheClearConflictJobLeavesARunningComputationAndClearsTheTablesOfAnEndedOne()
        {
            // KDDBConnectionString (App.config) names the local PostgreSQL database kdtest.
            FreshDomain.Run(RunTheJob);
        }

        static void RunTheJob()
        {
            // Under Mono the first touch of System.Web swaps this domain's configuration system and drops appSettings (see P010).
            string connection = ConfigurationManager.AppSettings["KDDBConnectionString"];
            if (!System.Web.Hosting.HostingEnvironment.IsHosted)
            {
                ConfigurationManager.AppSettings.Set("KDDBConnectionString", connection);
            }
            var ctx = new Context();
            DropTables(ctx);
            // The MRP calc bill's and the simulated SMRP forms' metadata: a run's own tables are the entries' tables + its index.
            DBUtils.Execute(ctx, "CREATE TABLE T_META_OBJECTTYPE (FID VARCHAR(36), FKERNELXML TEXT)");
            StoreForm(ctx, "PLN_MRPCALCBILL", "T_P078_MRPCALC", new Dictionary<string, string> { { "FMaterialEntity", "T_P078_MATERIAL" }, { "FDemandEntity", "T_P078_DEMAND" } });
            StoreForm(ctx, "SIM_PLANORDER", "T_P078_SIMPLAN", null);
            StoreForm(ctx, "SIM_REQUIREMENTORDER", "T_P078_SIMREQ", null);
            StoreForm(ctx, "SIM_RESERVELINK", "T_P078_SIMLINK", null);
            DBUtils.Execute(ctx, "CREATE TABLE T_MRP_MRPTABLEMANAGE (FID BIGINT, FISUSED CHAR(1))");
            DBUtils.Execute(ctx, "CREATE TABLE T_MRP_COMPUTEBILL (FID VARCHAR(36), FSTATUS CHAR(1))");
            DBUtils.Execute(ctx, "CREATE TABLE T_PLN_RESERVELINK (FID BIGINT, FFORMID VARCHAR(36))");
            DBUtils.Execute(ctx, "CREATE TABLE T_PLN_PLNTABLEMANAGE (FINDEX BIGINT, FBIZFORMID VARCHAR(36))");
            try
            {
                // Run 78 holds its tables and is in use; its calc bill is computing; a reserve link was written back as MRP's.
                DBUtils.Execute(ctx, "INSERT INTO T_MRP_MRPTABLEMANAGE VALUES (78, '1')");
                DBUtils.Execute(ctx, "INSERT INTO T_MRP_COMPUTEBILL VALUES ('P078-A', '1'), ('P078-B', '2')");
                DBUtils.Execute(ctx, "INSERT INTO T_PLN_RESERVELINK VALUES (1, 'MRP_RESERVELINK'), (2, 'PLN_RESERVELINK')");
                foreach (string table in RunTables)
                {
                    DBUtils.Execute(ctx, "CREATE TABLE " + table + "78 (FID BIGINT)");
                }

                // The job as the scheduler holds it: the class named by the schedule, made by the platform's type loader.
                var schedule = new Schedule { ScheduleId = "P078", ScheduleClass = ScheduleClass, Context = ctx };
                IScheduleService job = TypesContainer.CreateInstance<IScheduleService>(schedule.ScheduleClass);

                // While a run is in use the job only notes why it stopped.
                job.Run(ctx, schedule);
                Assert.Equal(RunningNote, schedule.Notes);
                Assert.Equal("1", Status(ctx, "P078-A"));
                Assert.Equal(1, DBUtils.ExecuteScalar<int>(ctx, "SELECT COUNT(*) FROM T_MRP_MRPTABLEMANAGE", 0));

                // Once the run has ended (its tables left behind), the job clears the conflict.
                DBUtils.Execute(ctx, "UPDATE T_MRP_MRPTABLEMANAGE SET FISUSED = '0'");
                job.Run(ctx, schedule);
                Assert.Equal(RunningNote, schedule.Notes);
                Assert.Equal("3", Status(ctx, "P078-A"));
                Assert.Equal("2", Status(ctx, "P078-B"));
                Assert.Equal(0, DBUtils.ExecuteScalar<int>(ctx, "SELECT COUNT(*) FROM T_MRP_MRPTABLEMANAGE", 0));
                foreach (string table in new[] { "T_P078_MATERIAL78", "T_P078_DEMAND78", "T_P078_SIMPLAN78", "T_P078_SIMREQ78", "T_P078_SIMLINK78" })
                {
                    Assert.False(DBUtils.IsExistTable(ctx, table), table);
                }
                // The calc bill's head is not one of the run's entry tables: it stays.
                Assert.True(DBUtils.IsExistTable(ctx, "T_P078_MRPCALC78"));
                Assert.Equal(0, DBUtils.ExecuteScalar<int>(ctx, "SELECT COUNT(*) FROM T_PLN_RESERVELINK WHERE FFORMID <> 'PLN_RESERVELINK'", 0));
            }
            finally
            {
                DropTables(ctx);
            }
        }

        static readonly string[] RunTables = { "T_P078_MRPCALC", "T_P078_MATERIAL", "T_P078_DEMAND", "T_P078_SIMPLAN", "T_P078_SIMREQ", "T_P078_SIMLINK" };

        static string Status(Context ctx, string id)
        {
            return DBUtils.ExecuteScalar<string>(ctx, "SELECT FSTATUS FROM T_MRP_COMPUTEBILL WHERE FID = @FID", null, new SqlParam("@FID", KDDbType.String, id));
        }

        // A form with a head table and entries (key -> table), stored as the metadata service reads it (see P015).
        static void StoreForm(Context ctx, string formId, string headTable, Dictionary<string, string> entries)
        {
            BusinessInfo info = new BusinessInfo();
            info.Add(new Form(Appearance.FORM_KEY) { Id = formId, ElementType = 100, PkFieldName = "FID" });
            info.Add(new HeadEntity("FBillHead") { TableName = headTable });
            foreach (KeyValuePair<string, string> entry in entries ?? new Dictionary<string, string>())
            {
                info.Add(new EntryEntity(entry.Key) { TableName = entry.Value });
            }
            string xml = new DcxmlSerializer(new DomainModleDcxmlBinder(new DomainModel())).SerializeToString(new FormMetadata(info, new List<LayoutInfo>()));
            DBUtils.Execute(ctx, "INSERT INTO T_META_OBJECTTYPE (FID, FKERNELXML) VALUES (@id, @xml)",
                new List<SqlParam> { new SqlParam("@id", KDDbType.String, formId), new SqlParam("@xml", KDDbType.String, xml) });
        }

        static void DropTables(Context ctx)
        {
            foreach (string table in new[] { "T_META_OBJECTTYPE", "T_MRP_MRPTABLEMANAGE", "T_MRP_COMPUTEBILL", "T_PLN_RESERVELINK", "T_PLN_PLNTABLEMANAGE" })
            {
                DBUtils.Execute(ctx, "DROP TABLE IF EXISTS " + table);
            }
            foreach (string table in RunTables)
            {
                DBUtils.Execute(ctx, "DROP TABLE IF EXISTS " + table + "78");
            }
        }
    }
}

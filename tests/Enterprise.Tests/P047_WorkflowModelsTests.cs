using System;
using System.Linq;
using Kingdee.BOS;
using Kingdee.BOS.App.Data;
using Kingdee.BOS.Orm;
using Kingdee.BOS.Orm.DataEntity;
using Kingdee.BOS.Orm.Drivers;
using Kingdee.BOS.Orm.Metadata.DataEntity;
using Kingdee.BOS.Workflow;
using Kingdee.BOS.Workflow.Assignment;
using Kingdee.BOS.Workflow.Authoring;
using Kingdee.BOS.Workflow.Elements;
using Kingdee.BOS.Workflow.Hosting;
using Kingdee.BOS.Workflow.Kernel;
using Kingdee.BOS.Workflow.Models.Chart;
using Kingdee.BOS.Workflow.Models.Mobile;
using Kingdee.BOS.Workflow.Models.WFTest;
using Kingdee.BOS.Workflow.Msg;
using Xunit;

namespace Enterprise.Tests
{
    public class P047_WorkflowModelsTests
    {
        public P047_WorkflowModelsTests()
        {
            // The designer's start: the serialization binder learns the workflow element types.
            if (!WorkflowLoader.IsInitialized)
            {
                WorkflowLoader.Initialize(DesignerConfig.Load());
            }
        }

        /// <summary>A start node, one approval node and the line between them, as the designer draws them.</summary>
        private static Process Define()
        {
            Process process = new Process();
            Activity start = new StartActivity { ActivityId = 1, DisplayName = new LocaleValue("开始", 2052) };
            process.Activities.Add(start);
            process.EndInit();
            NativeActivity approve = process.InsertActivity("审批", 2052);
            process.InsertLine(start, approve);
            return process;
        }

        private static void AssertSameShape(Process process, string processId)
        {
            Assert.Equal(processId, process.ProcessId);
            Assert.Equal(new[] { 1, 2 }, process.Activities.Select(a => a.ActivityId).OrderBy(i => i).ToArray());
            Line line = process.Lines.Single();
            Assert.Equal(1, line.SourceId);
            Assert.Equal(2, line.TargetId);
        }

        [Fact]
        public void AProcessDefinitionIsStoredOnItsRecordAndReadBack()
        {
            // The definition record (t_wf_procdef): setting the process writes its XML to DefinitionXml.
            WorkflowModel model = new WorkflowModel { Id = "PD001" };
            model.DesignDefinition = Define();
            Assert.False(string.IsNullOrWhiteSpace((string)WorkflowModel.DefinitionXmlProperty.GetValue(model.DataEntity)));

            // A fresh view over the same record parses the XML again and ties the process to the record.
            Process read = new WorkflowModel(model.DataEntity).DesignDefinition;
            AssertSameShape(read, "PD001");
        }

        [Fact]
        public void ATestCaseRunKeepsItsDefinitionAndProcessInstances()
        {
            // The test-case types register their columns when created (t_WF_TestCase / t_WF_TestProcInst).
            TestCaseInstanceType caseType = new TestCaseInstanceType();
            Assert.Equal("FTestCaseId", caseType.PrimaryKey.Alias);
            TestCaseInstance testCase = new TestCaseInstance(new DynamicObject(caseType))
            {
                Id = "TC1",
                ProcDefId = "PD001",
                TestTarget = WorkFlowTestTarget.Define,
                DefinitionXML = new WorkflowSerializer().Serialize(Define()),
            };
            AssertSameShape(testCase.Definition, "TC1");

            DynamicObject row = new DynamicObject(caseType.ProcInstanceType);
            TestProcInstance run = new TestProcInstance(row) { Id = "PI1", ProcDefId = "PD001", Status = MapResult.Completed };
            testCase.ProcInstances.Add(row);

            TestProcInstance readRun = new TestProcInstance(testCase.ProcInstances.Single());
            Assert.Equal("PI1", readRun.Id);
            Assert.Equal(MapResult.Completed, readRun.Status);
            Assert.NotNull(readRun.ActivityInstances);
        }

        [Fact]
        public void AUsersMessageClearingStatusIsSavedAndReadBack()
        {
            // KDDBConnectionString (App.config) names the local PostgreSQL database.
            FreshDomain.Run(SaveAndReadMessageSetting);
        }

        static void SaveAndReadMessageSetting()
        {
            // This domain's copy of the type is pointed at a table of this run alone.
            string table = "t_wf_msgset_" + Guid.NewGuid().ToString("N").Substring(0, 12);
            MessageSetting.MessageSettingType.GetCustomAttributes(typeof(DataEntityTypeAttribute), true).OfType<DataEntityTypeAttribute>().Single().Alias = table;
            var ctx = new Context();
            try
            {
                DBUtils.Execute(ctx, "CREATE TABLE " + table + " (FUSERID BIGINT PRIMARY KEY, FMSGPOLICYSTATUS CHAR(1), FMSGPOLICY INT, FMSGSAVEDAY BIGINT, FWARNMSGPOLICYSTATUS CHAR(1), FWARNMSGSAVEDAY BIGINT, FMSGCLEARPOLICY INT, FMSGCLEARPOLICYSTATUS CHAR(1), FMSGCLEARRANGE BIGINT, FSHOWFINISHEDTASK BOOLEAN, FSHOWWORKFLOWMES BOOLEAN, FSHOWWARNMSG BOOLEAN, FSHOWWORKFLOW BOOLEAN)");
                IDataManager manager = DataManagerUtils.GetDataManager(MessageSetting.MessageSettingType, new OLEDbDriver(ctx));
                manager.Save(new[] { new MessageSetting { UserId = 16394, MsgClearPolicy = 1, MsgClearPolicyStatus = true, MsgClearRange = 30 }.DataEntity });

                MessageSetting read = manager.Read(new[] { 16394L }).Cast<DynamicObject>().Single();
                Assert.True(read.MsgClearPolicyStatus);
                Assert.Equal(30, read.MsgClearRange);
            }
            finally
            {
                DBUtils.Execute(ctx, "DROP TABLE IF EXISTS " + table);
            }
        }

        [Fact]
        public void AHistoryReceiverPostKeepsItsIds()
        {
            ReceiverPostHis post = new ReceiverPostHis { DetailId = "D1", ReceiverPostId = 7 };
            Assert.Equal("D1", post.DetailId);
            Assert.Equal(7, post.ReceiverPostId);
        }

        [Fact]
        public void TheSecondPageOfUsersHoldsRowsElevenToTwenty()
        {
            DynamicObjectType userType = new DynamicObjectType("User");
            foreach (string name in new[] { "Id", "Name", "UserAccount" })
                userType.RegisterSimpleProperty(name, typeof(string));
            DynamicObject[] users = Enumerable.Range(1, 30).Select(i => { DynamicObject u = new DynamicObject(userType); u["Id"] = i.ToString(); return u; }).ToArray();
            UserListModel page = new UserListModel(users.Length, " ", 1, 11, 20, users);
            Assert.Equal(Enumerable.Range(11, 10).Select(i => i.ToString()), page.Data.Select(d => d.UserId));
        }

        [Fact]
        public void UnfinishedActionsSortAfterFinishedOnes()
        {
            ChartActionInfo done = new ChartActionInfo { Title = "done", CompleteTime = new DateTime(2024, 1, 1) };
            ChartActionInfo open = new ChartActionInfo { Title = "open" };
            Assert.True(done.CompareTo(open) < 0);
            Assert.True(open.CompareTo(done) > 0);
        }
    }
}

using System;
using System.Collections.Generic;
using System.Configuration;
using System.Linq;
using Castle.DynamicProxy;
using Kingdee.BOS;
using Kingdee.BOS.App.Data;
using Kingdee.BOS.Core.Bill;
using Kingdee.BOS.Core.DynamicForm;
using Kingdee.BOS.Core.DynamicForm.PlugIn;
using Kingdee.BOS.Core.DynamicForm.PlugIn.Args;
using Kingdee.BOS.Core.List;
using Kingdee.BOS.Core.List.PlugIn;
using Kingdee.BOS.Core.Bill.PlugIn;
using Xunit;

namespace Enterprise.Tests
{
    /// <summary>
    /// Exercises two RalleTix plug-ins through list and bill proxies whose view and model are
    /// Castle proxies over one ViewRecorder. The recorder reports the form id, an empty row
    /// selection and a primary key. It records ShowMessage texts and keeps any answer callback,
    /// which the test calls to play the user's reply. The course list fact needs no database. The
    /// unbind fact runs in a fresh domain against a T_PX_StudentsInfo table that it creates, fills
    /// and drops.
    /// </summary>
    public class P089_RalleTixReportPlugInTests
    {
        // A form as the plug-ins see it: its form id, no selected rows, the messages it shows and the answers they await.
        private sealed class ViewRecorder : IInterceptor
        {
            public readonly DynamicFormOpenParameter OpenParameter;
            public readonly List<string> Messages = new List<string>();
            public readonly List<Action<MessageBoxResult>> Answers = new List<Action<MessageBoxResult>>();
            public object Model;
            public object PKValue;

            public ViewRecorder(string formId)
            {
                // A BillOpenParameter serves both the list and the bill; it carries the form id
                // the plug-ins see.
                this.OpenParameter = new BillOpenParameter(formId, null);
            }

            public void Intercept(IInvocation invocation)
            {
                switch (invocation.Method.Name)
                {
                    case "get_OpenParameter": invocation.ReturnValue = this.OpenParameter; break;
                    case "get_Model": invocation.ReturnValue = this.Model; break;
                    case "GetPKValue": invocation.ReturnValue = this.PKValue; break;
                    // Every read returns a new empty collection, so no row ever counts as
                    // selected.
                    case "get_SelectedRowsInfo": invocation.ReturnValue = new ListSelectedRowCollection(); break;
                    case "ShowMessage":
                        this.Messages.Add((string)invocation.Arguments[0]);
                        // Only a third argument of type Action<MessageBoxResult> is kept. Messages
                        // shown without a callback add nothing to Answers, so Answers grows only
                        // with questions.
                        if (invocation.Arguments.Length > 2 && invocation.Arguments[2] is Action<MessageBoxResult> answer)
                        {
                            this.Answers.Add(answer);
                        }
                        break;
                    default:
                        Type t = invocation.Method.ReturnType;
                        invocation.ReturnValue = t.IsValueType && t != typeof(void) ? Activator.CreateInstance(t) : null;
                        break;
                }
            }
        }

        private static AbstractDynamicFormPlugIn Create(string className, IDynamicFormView view)
        {
            AbstractDynamicFormPlugIn plugIn = TypesContainer.CreateInstance<AbstractDynamicFormPlugIn>(
                "SYNEVO.RalleTix.ReportPlugIN." + className + ", SYNEVO.RalleTix.ReportPlugIN");
            // Each plug-in gets a new Context and the recorder's view before it is registered with
            // a proxy.
            plugIn.SetContext(new Context(), view);
            return plugIn;
        }

        [Fact]
        public void TheCourseListRefusesBatchButtonsWithoutASelectedRow()
        {
            ViewRecorder recorder = new ViewRecorder("SYNEVO_TrainingPro");
            ProxyGenerator generator = new ProxyGenerator();
            recorder.Model = generator.CreateInterfaceProxyWithoutTarget<IListModel>(recorder);
            IListView view = generator.CreateInterfaceProxyWithoutTarget<IListView>(recorder);
            ListViewPlugInProxy proxy = new ListViewPlugInProxy();
            proxy.RegisterPlugIns(new List<AbstractDynamicFormPlugIn> { Create("PXItemListReportPlugIn", view) });

            proxy.FireBarItemClick(new BarItemClickEventArgs("", "", "SYNEVO_ClassIssue"));
            proxy.FireBarItemClick(new BarItemClickEventArgs("", "", "SYNEVO_Relieve"));
            // tbNew is not a batch button, so the three clicks give exactly two messages.
            proxy.FireBarItemClick(new BarItemClickEventArgs("", "", "tbNew"));

            Assert.Equal(new[] { "您没有选择任何数据", "您没有选择任何数据" }, recorder.Messages);
        }

        [Fact]
        public void UnbindingWeChatAsksFirstAndOnlyOKClearsTheStudentsOpenId()
        {
            // KDDBConnectionString (App.config) names the local PostgreSQL database.
            FreshDomain.Run(Unbind);
        }

        static void Unbind()
        {
            // Under Mono the first touch of System.Web swaps this domain's configuration system and drops appSettings (see P010).
            string connection = ConfigurationManager.AppSettings["KDDBConnectionString"];
            // Reading IsHosted is the first touch of System.Web; when not hosted, the connection
            // string read just before is written back.
            if (!System.Web.Hosting.HostingEnvironment.IsHosted)
                ConfigurationManager.AppSettings.Set("KDDBConnectionString", connection);
            var ctx = new Context();
            DBUtils.Execute(ctx, "DROP TABLE IF EXISTS T_PX_StudentsInfo");
            // FSTUDENTID is BIGINT, matching the Int64 key the plug-in binds.
            DBUtils.Execute(ctx, "CREATE TABLE T_PX_StudentsInfo (FSTUDENTID BIGINT, FOPENID VARCHAR(50))");
            try
            {
                DBUtils.Execute(ctx, "INSERT INTO T_PX_StudentsInfo VALUES (42, 'wx-42'), (43, 'wx-43')");
                // Student 42's bill is open (a bill's key is a whole number).
                ViewRecorder recorder = new ViewRecorder("SYNEVO_StudentsInfo") { PKValue = 42L };
                ProxyGenerator generator = new ProxyGenerator();
                recorder.Model = generator.CreateInterfaceProxyWithoutTarget<IBillModel>(recorder);
                IBillView view = generator.CreateInterfaceProxyWithoutTarget<IBillView>(recorder);
                BillViewPlugInProxy proxy = new BillViewPlugInProxy();
                proxy.RegisterPlugIns(new List<AbstractDynamicFormPlugIn> { Create("BiaodanPlugIn", view) });

                // A save click shows nothing.
                proxy.FireBarItemClick(new BarItemClickEventArgs("", "", "tbSave"));
                Assert.Empty(recorder.Messages);
                proxy.FireBarItemClick(new BarItemClickEventArgs("", "", "SYNEVO_Relieve"));
                Assert.Equal(new[] { "是否确认解绑微信？" }, recorder.Messages);
                // Answering Cancel shows no further message and leaves student 42 with wx-42.
                recorder.Answers[0](MessageBoxResult.Cancel);
                Assert.Single(recorder.Messages);
                Assert.Equal("wx-42", DBUtils.ExecuteScalar(ctx, "SELECT FOPENID FROM T_PX_StudentsInfo WHERE FSTUDENTID = 42", null));

                // OK: the key's text, bound as Int64, finds the row and its WeChat id is cleared; the other student keeps his.
                proxy.FireBarItemClick(new BarItemClickEventArgs("", "", "SYNEVO_Relieve"));
                // The second Relieve click added a second callback, at index 1.
                recorder.Answers[1](MessageBoxResult.OK);
                Assert.Equal("解绑成功！", recorder.Messages.Last());
                // The cleared id reads back as an empty string, not null. Ordering by FSTUDENTID
                // puts 42 before 43.
                Assert.Equal(new object[] { "", "wx-43" }, DBUtils.ExecuteDataSet(ctx, "SELECT FOPENID FROM T_PX_StudentsInfo ORDER BY FSTUDENTID").Tables[0]
                    .Rows.Cast<System.Data.DataRow>().Select(r => r[0]).ToArray());
            }
            finally
            {
                DBUtils.Execute(ctx, "DROP TABLE IF EXISTS T_PX_StudentsInfo");
            }
        }
    }
}

using System;
using System.Collections.Generic;
using Castle.DynamicProxy;
using Kingdee.BOS;
using Kingdee.BOS.Core.DynamicForm;
using Kingdee.BOS.Core.DynamicForm.PlugIn;
using Kingdee.BOS.Core.DynamicForm.PlugIn.Args;
using Kingdee.BOS.Core.DynamicForm.PlugIn.ControlModel;
using Kingdee.BOS.Core.List;
using Kingdee.BOS.Core.List.PlugIn;
using Kingdee.BOS.Core.List.PlugIn.Args;
using Kingdee.BOS.Core.Metadata.FieldElement;
using Kingdee.BOS.Core.Permission;
using Kingdee.BOS.Core.Metadata;
using Kingdee.BOS.JSON;
using Kingdee.BOS.Workflow;
using Kingdee.BOS.Workflow.ActionEvents;
using Kingdee.BOS.Workflow.Elements;
using Kingdee.BOS.Workflow.Hosting;
using Kingdee.BOS.Workflow.Models.ApprovalAssignment;
using Xunit;

namespace Enterprise.Tests
{
    public class P005_WorkflowPlugInsTests
    {
        /// <summary>
        /// The workflow role form plug-in, created by class name through the platform's loader: its member pickers
        /// (F_Emp_Emp, F_Post_Dept, ...) look across organisations, every other lookup keeps the organisation isolation.
        /// </summary>
        [Fact]
        public void TheWorkflowRoleFormLetsItsMemberPickersLookAcrossOrganisations()
        {
            AbstractDynamicFormPlugIn plugIn = TypesContainer.CreateInstance<AbstractDynamicFormPlugIn>(
                "Kingdee.BOS.Workflow.PlugIns.Participant.WFRoleEdit, Kingdee.BOS.Workflow.PlugIns");
            DynamicFormViewPlugInProxy proxy = new DynamicFormViewPlugInProxy();
            proxy.RegisterPlugIns(new List<AbstractDynamicFormPlugIn> { plugIn });

            ListShowParameter memberList = new ListShowParameter();
            ListShowParameter otherList = new ListShowParameter();
            proxy.FireBeforeF7Select(new BeforeF7SelectEventArgs("WF_Role", "f_post_dept") { DynamicFormShowParameter = memberList });
            proxy.FireBeforeF7Select(new BeforeF7SelectEventArgs("WF_Role", "FCreatorId") { DynamicFormShowParameter = otherList });

            Assert.False(memberList.IsIsolationOrg);
            Assert.True(otherList.IsIsolationOrg);
        }

        // The efficiency-analysis form as its plug-in sees it: the model keeps the values set and grants the
        // permission items asked; the view hands out its combo editor and records what it is told to show or do.
        private sealed class EffAnalyForm : IInterceptor
        {
            public object Model;
            public object State;
            public object BusinessInfo;
            public object Returned;
            public readonly Dictionary<string, object> Values = new Dictionary<string, object>();
            public readonly List<string> Calls = new List<string>();

            public void Intercept(IInvocation invocation)
            {
                object[] args = invocation.Arguments;
                switch (invocation.Method.Name)
                {
                    case "get_Model": invocation.ReturnValue = this.Model; return;
                    case "get_BusinessInfo": invocation.ReturnValue = this.BusinessInfo; return;
                    case "ReturnToParentWindow": this.Returned = args[0]; return;
                    case "SetValue": this.Values[(string)args[0]] = args[1]; return;
                    case "GetValue": this.Values.TryGetValue((string)args[0], out object value); invocation.ReturnValue = value; return;
                    case "FuncPermissionAuth":
                        this.Calls.Add("permission " + args[1]);
                        invocation.ReturnValue = new List<PermissionAuthResult> { new PermissionAuthResult { Id = "", Passed = true } };
                        return;
                    case "GetControl":
                        Control control = (Control)Activator.CreateInstance(invocation.Method.ReturnType);
                        control.Initializtion((IDynamicFormState)this.State, new FieldAppearance { Key = (string)args[0] }, null);
                        invocation.ReturnValue = control;
                        return;
                    case "SetControlProperty": this.Calls.Add(args[0] + "." + args[1] + " " + ((JSONArray)args[2]).Count); return;
                    case "ShowForm": this.Calls.Add("ShowForm " + ((DynamicFormShowParameter)args[0]).FormId); return;
                    case "ShowMessage":
                    case "ShowErrMessage":
                    case "Refresh": this.Calls.Add(invocation.Method.Name); return;
                }
                Type t = invocation.Method.ReturnType;
                invocation.ReturnValue = t.IsValueType && t != typeof(void) ? Activator.CreateInstance(t) : null;
            }
        }

        /// <summary>
        /// The process-efficiency analysis plug-in, created by class name: the form opens on the last 90 days by
        /// process, and both AI entries stop at the AI privacy consent, which is never given here, after their
        /// permission check passed: no AI form opens, nothing is shown; the form's other buttons still work.
        /// </summary>
        [Fact]
        public void TheEfficiencyAnalysisRunsWithItsAIEntriesClosed()
        {
            EffAnalyForm form = new EffAnalyForm();
            ProxyGenerator generator = new ProxyGenerator();
            form.Model = generator.CreateInterfaceProxyWithoutTarget<IDynamicFormModel>(form);
            form.State = generator.CreateInterfaceProxyWithoutTarget<IDynamicFormState>(form);
            IDynamicFormView view = generator.CreateInterfaceProxyWithoutTarget<IDynamicFormView>(form);
            AbstractDynamicFormPlugIn plugIn = TypesContainer.CreateInstance<AbstractDynamicFormPlugIn>(
                "Kingdee.BOS.Workflow.PlugIns.ProcManage.WFEffAnalyPlugin, Kingdee.BOS.Workflow.PlugIns");
            plugIn.SetContext(new Context(), view);
            DynamicFormModelPlugInProxy modelPlugIns = new DynamicFormModelPlugInProxy();
            modelPlugIns.RegisterPlugIns(new List<AbstractDynamicFormPlugIn> { plugIn });
            DynamicFormViewPlugInProxy viewPlugIns = new DynamicFormViewPlugInProxy();
            viewPlugIns.RegisterPlugIns(new List<AbstractDynamicFormPlugIn> { plugIn });

            modelPlugIns.FireAfterCreateNewData(EventArgs.Empty);
            Assert.Equal(90, ((DateTime)form.Values["FEndDate"] - (DateTime)form.Values["FBeginDate"]).Days);
            Assert.Equal("0", form.Values["FAnalyType"]);
            Assert.Equal(new[] { "FAnalyType.store 3" }, form.Calls);

            form.Calls.Clear();
            viewPlugIns.FireAfterBarItemClick(new AfterBarItemClickEventArgs("", "", "tbAIAnaly"));
            viewPlugIns.FireAfterBarItemClick(new AfterBarItemClickEventArgs("", "", "tbAIDispositionAnalysis"));
            viewPlugIns.FireAfterBarItemClick(new AfterBarItemClickEventArgs("", "", "tbRefresh"));
            Assert.Equal(new[] { "permission 67356f4616bc74", "permission 67356f7016bc76", "Refresh" }, form.Calls);
        }

        /// <summary>
        /// A condition's filter SQL with an ends-with test before a contains test becomes two separate tests, each
        /// on its own field and text.
        /// </summary>
        [Fact]
        public void AFilterWithEndsWithThenContainsBecomesTwoSeparateTests()
        {
            string expression = Kingdee.BOS.Workflow.PlugIns.Expression.ExpressionUtils.FilterSQLToExpression(
                "FName Like N'%a' AND FNumber Like N'%b%'");

            Assert.Equal("(FName <> null And FName[-len('a'):] = 'a') AND (FNumber <> null And FNumber.find('b') >= 0)", expression);
        }

        /// <summary>
        /// The delegation rule list plug-in, created by class name: a user filter with OR stays whole, so the
        /// template restriction holds for every row it lets through.
        /// </summary>
        [Fact]
        public void TheDelegationRuleListKeepsTheTemplateRestrictionOnAnOrFilter()
        {
            AbstractListPlugIn plugIn = TypesContainer.CreateInstance<AbstractListPlugIn>(
                "Kingdee.BOS.Workflow.PlugIns.Entrust.EntrustRuleListPlugIn, Kingdee.BOS.Workflow.PlugIns");
            FilterArgs args = new FilterArgs { FilterString = "FCONSIGNER = 100 OR FCONSIGNEE = 100" };

            plugIn.PrepareFilterParameter(args);

            Assert.StartsWith(" (FCONSIGNER = 100 OR FCONSIGNEE = 100) and FTMPID in (", args.FilterString);
        }

        /// <summary>
        /// The next-person list's IsEmpty extension says true for an absent or empty list and false for one with a
        /// step in it.
        /// </summary>
        [Fact]
        public void ANextPersonListIsEmptyOnlyWithoutSteps()
        {
            System.Reflection.MethodInfo isEmpty = typeof(Kingdee.BOS.Workflow.PlugIns.AssignNextHandlerBase).Assembly
                .GetType("Kingdee.BOS.Workflow.PlugIns.AssignApprovalHelper", true).GetMethod("IsEmpty");
            NextPersonModelList withStep = new NextPersonModelList();
            withStep.ModelList.Add(new NextPersonModel { ActivityId = 2 });

            Assert.True((bool)isEmpty.Invoke(null, new object[] { null }));
            Assert.True((bool)isEmpty.Invoke(null, new object[] { new NextPersonModelList() }));
            Assert.False((bool)isEmpty.Invoke(null, new object[] { withStep }));
        }

        /// <summary>
        /// The mobile batch approval plug-in, created by class name and opened with no batch: an action click
        /// approves nothing and shows nothing.
        /// </summary>
        [Fact]
        public void TheMobileBatchApprovalSendsNothingWithoutACurrentBatch()
        {
            EffAnalyForm form = new EffAnalyForm();
            ProxyGenerator generator = new ProxyGenerator();
            form.Model = generator.CreateInterfaceProxyWithoutTarget<IDynamicFormModel>(form);
            IDynamicFormView view = generator.CreateInterfaceProxyWithoutTarget<IDynamicFormView>(form);
            AbstractDynamicFormPlugIn plugIn = TypesContainer.CreateInstance<AbstractDynamicFormPlugIn>(
                "Kingdee.BOS.Workflow.PlugIns.Mobile.BatchApprovalEdit, Kingdee.BOS.Workflow.PlugIns");
            plugIn.SetContext(new Context(), view);

            plugIn.ButtonClick(new ButtonClickEventArgs("Agree", ""));

            Assert.Empty(form.Calls);
        }

        // The bill-submit action's property page as the designer opens it: the node it edits is the one given.
        private sealed class BillSubmitPage : Kingdee.BOS.Workflow.PlugIns.ProcDesign.ProcDesignBillSubmitInfo
        {
            public BillSubmitPage(ActionEventExtend node) { this._wfElement = node; }
        }

        /// <summary>
        /// The bill-submit action's property page: a station changed in the panel is written back to the action
        /// that Save returns to the designer.
        /// </summary>
        [Fact]
        public void TheBillSubmitPageSavesTheChangedStation()
        {
            // The designer's start: the serialization binder learns the workflow element types.
            if (!WorkflowLoader.IsInitialized)
            {
                WorkflowLoader.Initialize(DesignerConfig.Load());
            }
            EffAnalyForm form = new EffAnalyForm();
            ProxyGenerator generator = new ProxyGenerator();
            form.Model = generator.CreateInterfaceProxyWithoutTarget<IDynamicFormModel>(form);
            form.BusinessInfo = new BusinessInfo();
            AutoSubmitAction action = new AutoSubmitAction { ActionEventId = 1, DisplayName = new LocaleValue("提交", 2052), StationID = new InArgument<string> { Expression = new ConstExpression("S1") } };
            BillSubmitPage page = new BillSubmitPage(new ActionEventExtend { ActionEvent = action });
            page.SetContext(new Context(), generator.CreateInterfaceProxyWithoutTarget<IDynamicFormView>(form));
            page.AfterCreateNewData(EventArgs.Empty);
            Assert.Equal("S1", form.Values["FStation"]);

            form.Values["FStation"] = "S2";
            page.BarItemClick(new BarItemClickEventArgs("", "", "tbSave"));

            Assert.NotNull(form.Returned);
            Assert.Equal("S2", ((ConstExpression)action.StationID.Expression).ConstStorage.GetValue());
        }
    }

    /// <summary>
    /// The workflow HTTP handlers mapped in the site's Web.config, each asked on loopback without a mobile login.
    /// </summary>
    public class P005_WorkflowHandlersTests : IClassFixture<WebSiteFixture>
    {
        readonly WebSiteFixture site;

        public P005_WorkflowHandlersTests(WebSiteFixture site) { this.site = site; }

        [Fact]
        public void EachWorkflowHandlerAsksForASignInWithErrorCode4()
        {
            foreach (string path in new[] { "TODOLIST", "WFMobileService.ashx", "DistributionWF.ashx" })
            {
                var (status, body) = site.Post(path, "{\"MethodName\":\"GetDocument\"}");
                Assert.Equal(200, status);
                Assert.Contains("\"errorCode\":4", body);
            }
        }
    }
}

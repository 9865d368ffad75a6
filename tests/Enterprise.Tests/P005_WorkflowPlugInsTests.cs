using System.Collections.Generic;
using Kingdee.BOS;
using Kingdee.BOS.Core.DynamicForm.PlugIn;
using Kingdee.BOS.Core.DynamicForm.PlugIn.Args;
using Kingdee.BOS.Core.List;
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

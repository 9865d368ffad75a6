/*
 * Checks that the workflow ServiceFactory creates the IWorkflowCalendarService implementation its
 * table names, and then reuses that instance. An AssemblyResolve handler answers the workflow
 * server assembly name with this test assembly. That assembly holds a WorkflowCalendarService
 * class in the expected namespace, whose GetFId returns 1000 plus the node id.
 */
using System;
using System.Collections.Generic;
using Kingdee.BOS;
using Kingdee.BOS.Orm.DataEntity;
using Kingdee.BOS.Workflow.Contracts;
using Xunit;

namespace Enterprise.Tests
{
    public class P075_WorkflowContractsTests
    {
        [Fact]
        public void WorkflowServiceFactoryCreatesTheImplementationItsTableNamesForAContract()
        {
            FreshDomain.Run(GetCalendarService);
        }

        private static void GetCalendarService()
        {
            // Kingdee.BOS.Workflow.App.Core (the workflow server implementations) is not in this build: the test
            // assembly answers for it, holding the one implementation the factory's table names below.
            AppDomain.CurrentDomain.AssemblyResolve += (s, e) => e.Name.StartsWith("Kingdee.BOS.Workflow.App.Core") ? typeof(P075_WorkflowContractsTests).Assembly : null;
            var ctx = new Context { ServerUrl = "http://127.0.0.1/" };

            IWorkflowCalendarService service = ServiceFactory.GetWorkflowCalendarService(ctx);
            if (service.GetType().FullName != "Kingdee.BOS.Workflow.App.Core.WorkflowCalendarService")
                throw new Exception("factory created " + service.GetType().FullName);
            // 12 maps to 1012 only through GetFId below, so this proves the call reached the
            // created instance.
            if (service.GetFId(ctx, 12) != 1012)
                throw new Exception("the created service did not answer the call");
            // A second lookup must return the very same object, showing that the factory caches
            // what it created.
            if (!ReferenceEquals(service, ServiceFactory.GetWorkflowCalendarService(ctx)))
                throw new Exception("the factory did not reuse the created service");
        }
    }
}

namespace Kingdee.BOS.Workflow.App.Core
{
    /// <summary>Test implementation under the name the workflow ServiceFactory registers for IWorkflowCalendarService.</summary>
    public class WorkflowCalendarService : IWorkflowCalendarService
    {
        public List<DynamicObject> GetOrganization(Context ctx) { return new List<DynamicObject>(); }
        public List<DynamicObject> GetDepartment(Context ctx) { return new List<DynamicObject>(); }
        public int GetFId(Context ctx, int nodeId) { return 1000 + nodeId; }
    }
}

/*
 * Gives workflow code static access to its services. Each property resolves its service through
 * ServiceFactoryRuntime.Get on every read, except ExpEvaluator, which calls
 * ExpressionFactory.Create every time. Nothing is cached here, so callers get whatever the factory
 * returns on that call.
 */
using Kingdee.BOS.Scripting;
using Kingdee.BOS.Workflow.WFTest;


namespace Kingdee.BOS.Workflow.Providers
{
    public static class ServiceProvider
    {

        public static IBillService Bill
        {
            get
            {
                return ServiceFactoryRuntime.Get<IBillService>();
            }
        }
        public static IExpressionEvaluator ExpEvaluator
        {
            get
            {
                return ExpressionFactory.Create();
            }
        }
        public static IParticipant Participant
        {
            get
            {
                return ServiceFactoryRuntime.Get<IParticipant>();
            }
        }
        public static IWorkflowDataService WorkflowData
        {
            get
            {
                return ServiceFactoryRuntime.Get<IWorkflowDataService>();
            }
        }
        /// <summary>
        /// ActionEvent writes its execution logs through this service.
        /// </summary>
        public static ILogService LogService
        {
            get
            {
                return ServiceFactoryRuntime.Get<ILogService>();
            }
        }

        public static IWorkflowTestDataService WorkflowTestData
        {
            get
            {
                return ServiceFactoryRuntime.Get<IWorkflowTestDataService>();
            }
        }
    }
}

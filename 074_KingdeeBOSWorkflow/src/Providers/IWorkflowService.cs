/*
 * Base of every workflow service interface here; each implementation receives WorkflowConfig
 * through Initialize.
 */
namespace Kingdee.BOS.Workflow.Providers
{
    using Kingdee.BOS.Workflow;

    public interface IWorkflowService
    {
        void Initialize(WorkflowConfig config);
    }
}

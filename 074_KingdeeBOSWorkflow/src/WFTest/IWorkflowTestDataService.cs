/*
 * Workflow service named WorkflowTestDataService, giving test-run equivalents of the executor
 * queries for an activity instance: name, id or ids, post or posts, post name and number, and
 * action result. It also provides the process name and the post number. Executor ids and posts are
 * long here, whereas the live data service uses int.
 */
namespace Kingdee.BOS.Workflow.WFTest
{
    using Kingdee.BOS.Workflow;
    using Kingdee.BOS.Workflow.Providers;

    [WorkflowService("WorkflowTestDataService")]
    public interface IWorkflowTestDataService : IWorkflowService
    {
        string GetExecutorActionResultForMemberTest(Context ctx, string actInstId);
        string GetExecutorNameForMemberTest(Context ctx, string actInstId);
        long GetExecutorPostForMemberTest(Context ctx, string actInstId);
        long GetExecutorIdForMemberTest(Context ctx, string actInstId);
        long[] GetExecutorIdsForMemberTest(Context ctx, string actInstId);
        long[] GetExecutorPostsForMemberTest(Context ctx, string actInstId);
        string GetExecutorPostNameForMemberTest(Context ctx, string actInstId);
        string GetExecutorPostNumberForMemberTest(Context ctx, string actInstId);
        string GetProcessName(Context ctx, string testProcInstId);
        string GetPostNumber(Context ctx, int postId);
    }
}

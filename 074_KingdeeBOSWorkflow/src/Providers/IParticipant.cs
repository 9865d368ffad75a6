/*
 * Workflow service named Participant that resolves people: posts held by a user, optionally within
 * an organisation, users behind staff, posts or departments, and post names and numbers. Post ids
 * are int while user, staff and organisation ids are long, so callers must match these widths.
 */
namespace Kingdee.BOS.Workflow.Providers
{
    using Kingdee.BOS.Orm.DataEntity;
    using Kingdee.BOS.Workflow;
    using System.Collections.Generic;

    [WorkflowService("Participant")]
    public interface IParticipant : IWorkflowService
    {
        IEnumerable<KeyValuePair<int, string>> GetUserPostList(Context ctx, long userId);
        /// <summary>
        /// This batch overload returns raw DynamicObject rows rather than id and name pairs.
        /// </summary>
        DynamicObjectCollection GetUserPostList(Context ctx, List<long> userIds);
        IEnumerable<KeyValuePair<int, string>> GetUserPostListByOrg(Context ctx, long userId, long orgId);
        IEnumerable<int> GetPostsByUserId(Context ctx, long userId);
        IEnumerable<long> GetUsersByStaffs(Context ctx, IEnumerable<int> staffIds);
        IEnumerable<long> GetUsersByPosts(Context ctx, IEnumerable<int> postIds);
        /// <summary>
        /// getParent is optional and is false when omitted.
        /// </summary>
        IEnumerable<long> GetUsersByDepartment(Context ctx, string departmentId, bool includeSubs, int participantLatitude, bool getParent = false);
        bool IsHRDepartment(Context ctx, string departmentId);
        string GetPostName(Context ctx, int postId);
        string GetPostNumber(Context ctx, int postId);
        IEnumerable<long> GetPostByStaff(Context ctx, IEnumerable<long> staffIds);
    }
}

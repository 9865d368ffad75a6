/*
 * Sets member wrappers on a BOSExpressionContext.
 */
using Kingdee.BOS.Scripting;

namespace Kingdee.BOS.Workflow.Models.Member
{
    /// <summary>
    /// 设置上下文变量
    /// </summary>
    public interface ISetMemberWrapper
    {
        void SetMemberWrapper(BOSExpressionContext expContext);

        /// <summary>
        /// Also takes the previous user, post and activity ids.
        /// </summary>
        void SetPreMemberWrapper(BOSExpressionContext expContext, long previousUserId, long previousPostId, int previousActId);
    }
}

using Kingdee.BOS.Core.DynamicForm;
using Kingdee.BOS.Core.Interaction;

namespace Kingdee.BOS.Core.Objects.Mobile
{
    /// <summary>
    /// 移动端交互操作接口
    /// </summary>
    public interface IMobileInteractiveOperation
    {
        /// <summary>
        /// The second overload also takes the approver's user id and comment.
        /// </summary>
        MobileInteractionFormResult Continue(DynamicFormOpenParameter showParameter);

        MobileInteractionFormResult Continue(DynamicFormOpenParameter showParameter, long approveUserId, string approveWord);

        /// <summary>
        /// Cancel and Confirm return the plain result, not the mobile one.
        /// </summary>
        InteractionFormResult Cancel(DynamicFormOpenParameter showParameter);

        InteractionFormResult Confirm(DynamicFormOpenParameter showParameter);
    }

    /// <summary>
    /// 移动端交互提示级别
    /// </summary>
    public enum MobileInteractionViewLevel
    {
        /// <summary>
        /// Pass is 3, listed after Error.
        /// </summary>
        None = 0,
        Warnning = 1,
        Error = 2,
        Pass = 3,
        /// <summary>交互式视图（需用户确认）. 4 is the next free number, chosen without evidence.</summary>
        Interaction = 4,
        /// <summary>仅消息视图. 5 is the next free number, chosen without evidence.</summary>
        Message = 5
    }
}

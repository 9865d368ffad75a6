using System.Collections.Generic;
using Kingdee.BOS.Core.Msg;
using Kingdee.BOS.WorkflowMember;
using Kingdee.BOS.Workflow.Models.ServiceArgs;

namespace Kingdee.BOS.Workflow.Contracts.Repositories
{
    /// <summary>
    /// Sends workflow system messages and reads the user's reminder switches. The SendMessage
    /// overload with SendMessageArgs lets the caller pass send settings; the other overload takes
    /// none.
    /// </summary>
    public interface IMessageRepository
    {
        /// <summary>
        /// 发送消息。
        /// </summary>
        /// <param name="ctx">上下文。</param>
        /// <param name="message">消息。</param>
        /// <param name="userList">接收者。</param>
        void SendMessage(Context ctx, Message message, IEnumerable<UserMember> userList);

        /// <summary>
        /// 发送消息。
        /// </summary>
        /// <param name="ctx">上下文。</param>
        /// <param name="message">消息。</param>
        /// <param name="userList">接收者。</param>
        /// <param name="config">发送参数。</param>
        void SendMessage(Context ctx, Message message, IEnumerable<UserMember> userList, SendMessageArgs config);

        /// <summary>
        /// Whether new tasks raise a pop-up window reminder.
        /// </summary>
        bool GetIsAssignWindowRemind(Context ctx);

        /// <summary>
        /// Whether new tasks play a sound reminder.
        /// </summary>
        bool GetIsAssignSoundRemind(Context ctx);

        /// <summary>
        /// Whether process messages raise a pop-up window reminder.
        /// </summary>
        bool GetIsProMsgWindowRemind(Context ctx);

        /// <summary>
        /// Broadcasts one title and content to every id in receiverIds. sendType and markId are
        /// passed through unchanged.
        /// </summary>
        void CreateBroadCast(Context ctx, int sendType, string markId, string title, string content, List<long> receiverIds);

        /// <summary>
        /// 判断工作流提醒中是否有新增的任务接收者
        /// </summary>
        /// <param name="ctx"></param>
        /// <param name="newReceiverId"></param>
        /// <returns></returns>
        bool GetIsAssignReceWindowRemind(Context ctx,long newReceiverId);
        /// <summary>
        /// 判断工作流消息中是否有新增任务接收者
        /// </summary>
        /// <param name="ctx"></param>
        /// <param name="newReceiverId"></param>
        /// <returns></returns>
        bool GetIsMessageReceWindowRemind(Context ctx, long newReceiverId);
        /// <summary>
        /// 判断工作流水单、微通知、企业微信等引擎发送稿告消息中是否有新增的任务接收者
        /// </summary>
        /// <param name="ctx"></param>
        /// <param name="receiverId"></param>
        /// <returns></returns>
        bool GetIsCommonMsgWindowRemind(Context ctx, long receiverId);
    }
}

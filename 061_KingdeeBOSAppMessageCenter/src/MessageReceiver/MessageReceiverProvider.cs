/*
 * Resolves a message receiver setting to users by building a MessageSetReader on the supplied
 * context for each call and passing it the setting's Id.
 */
using Kingdee.BOS.App.MessageCenter.MessageSet;
using Kingdee.BOS.BusinessEntity.MessageCenter;
using Kingdee.BOS.WorkflowMember;
using System.Collections.Generic;

namespace Kingdee.BOS.App.MessageCenter.MessageReceiver
{
    /// <summary>
    /// 消息接收人提供者
    /// </summary>
    public class MessageReceiverProvider
    {
        /// <summary>
        /// 根据指定设置获取接收人列表
        /// </summary>
        public List<long> GetUserIds(Context ctx, MessageReceiverSetting messageReceiverSetting)
        {
            List<long> userIds = new List<long>();
            MessageSetReader messageSetReader = new MessageSetReader(ctx);
            // The reader's list is returned as is. A null messageReceiverSetting throws here,
            // because its Id is read before any query runs.
            userIds = messageSetReader.GetReceiverUserIdById(messageReceiverSetting.Id);
            return userIds;
        }

        /// <summary>
        /// 根据指定设置获取接收人成员列表
        /// </summary>
        public List<UserMember> GetUserMembers(Context ctx, MessageReceiverSetting messageReceiverSetting)
        {
            List<UserMember> userMembers = new List<UserMember>();
            MessageSetReader messageSetReader = new MessageSetReader(ctx);
            // Uses the setting's Id the same way GetUserIds does, but asks the reader for
            // UserMember objects instead of plain user IDs.
            userMembers = messageSetReader.GetUserMembersById(messageReceiverSetting.Id);
            return userMembers;
        }


        /// <summary>
        /// 根据传入的成员列表获取成员末级用户列表
        /// </summary>
        public List<UserMember> GetUserMembers(Context ctx, List<IMember> receiverMembers)
        {
            List<UserMember> userMembers = new List<UserMember>();
           
            return userMembers;
        }

        /// <summary>
        /// 根据传入的成员列表获取成员末级用户列表
        /// </summary>
        public List<int> GetUserIds(Context ctx, List<IMember> receiverMembers)
        {
            List<int> userIds = new List<int>();

            return userIds;
        }
    }
}

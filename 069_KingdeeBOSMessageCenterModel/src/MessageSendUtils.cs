/*
 * Merges the plain user ids in a send info's ReceiverIds into its receiver collection as
 * UserMessageReceiver objects. Users that already have a receiver are skipped. The send info is
 * changed in place and the same instance is returned.
 */
using System;
using System.Collections.Generic;
using System.Linq;

using Kingdee.BOS.Util;
using Kingdee.BOS.BusinessEntity.MessageCenter;
using Kingdee.BOS.MessageCenter.Model.Receiver;

namespace Kingdee.BOS.MessageCenter.Model
{
    public class MessageSendUtils
    {
        /// <summary>
        /// 合并接受者
        /// </summary>
        /// <param name="messageSendInfo"></param>
        public static AbstractMessageSendInfo MergeReceiver(AbstractMessageSendInfo messageSendInfo)
        {
            // With no receiver ids there is nothing to merge, so the input comes back unchanged.
            if (ListUtils.IsEmpty(messageSendInfo.ReceiverIds))
            {
                return messageSendInfo;
            }

            List<long> userIdInReceiverList = new List<long>();
            // Only user receivers count here, so mail or mobile receivers never block adding a
            // user id. Example: with receivers for user 5 and a mail address, ReceiverIds [5, 7]
            // adds only user 7.
            foreach (var receiver in messageSendInfo.ReceiverCollection)
            {
                var userMessageReceiver = receiver as UserMessageReceiver;
                if (userMessageReceiver != null)
                {
                    userIdInReceiverList.Add(userMessageReceiver.UserId);
                }
            }

            if (!ListUtils.IsEmpty(userIdInReceiverList))
            {
                foreach (var userId in messageSendInfo.ReceiverIds)
                {
                    if (!userIdInReceiverList.Contains(userId))
                    {
                        messageSendInfo.AddMessageReceiver(new UserMessageReceiver() { UserId = userId });
                    }
                }
            }
            else
            {
                foreach (var receiverId in messageSendInfo.ReceiverIds)
                {
                    messageSendInfo.AddMessageReceiver(new UserMessageReceiver() { UserId = receiverId });
                }
            }

            return messageSendInfo;
        }
    }
}

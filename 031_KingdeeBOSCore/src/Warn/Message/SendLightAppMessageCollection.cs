/*
 * Holds light-app messages both as a flat list and grouped by user ID. The two-argument Add keeps
 * both views in step; messages added through the inherited List methods land only in the flat list
 * and are not seen by the per-user lookups.
 */
using Kingdee.BOS.JSON;
using System.Collections.Generic;
using System.Linq;

namespace Kingdee.BOS.Core.Warn.Message
{
    /// <summary>
    /// 系悉应用消息集合
    /// </summary>
    public class SendLightAppMessageCollection:List<SendLightAppMessage>
    {
        /// <summary>
        /// 用户ID，以key,value形式保存发送轻应用消息集合
        /// </summary>
        private Dictionary<long, List< SendLightAppMessage>> _userAppMsgs;
        public SendLightAppMessageCollection()
        {
            _userAppMsgs = new Dictionary<long, List<SendLightAppMessage>>();
        }
        /// <summary>
        /// 添加用户消息
        /// </summary>
        /// <param name="userId"></param>
        /// <param name="appMsg"></param>
        public void Add(long userId,SendLightAppMessage appMsg)
        {
            List<SendLightAppMessage> appMsgs = null;
            if (!_userAppMsgs.TryGetValue(userId,out appMsgs))
            {
                appMsgs = new List<SendLightAppMessage>();
                _userAppMsgs.Add(userId, appMsgs);
            }
            appMsgs.Add(appMsg);
            // Appending here too keeps the flat list in the overall order the messages were added,
            // across all users.
            base.Add(appMsg);
        }
        /// <summary>
        /// 获取个人Id的第一个消息
        /// </summary>
        /// <param name="userId"></param>
        public SendLightAppMessage GetFirstOrDefaultAppMessage(long userId)
        {
            List<SendLightAppMessage> appMsgs = null;
            if (_userAppMsgs.TryGetValue(userId, out appMsgs))
            {
               // A per-user list exists only after an Add, so FirstOrDefault gives null only if a
               // caller holding that list has emptied it.
               return appMsgs.FirstOrDefault();
            }
            return null;
        }
        /// <summary>
        /// 获取发送消息集合，以user的id为key值
        /// </summary>
        /// <returns></returns>
        public List<SendLightAppMessage> GetUserAppMessages(long userId)
        {
            List<SendLightAppMessage> appMsgs = null;
            if (_userAppMsgs.TryGetValue(userId, out appMsgs))
            {
                // The stored list itself is returned, not a copy; changing it alters the per-user
                // view but not the flat list, and an unknown user gives null.
                return appMsgs;
            }
            return null;
        }
        /// <summary>
        /// 获取当前的用户消息
        /// </summary>
        /// <returns></returns>
        public Dictionary<long, List<SendLightAppMessage>> GetUserAppMessages()
        {
            // A new dictionary is built, so adding or removing users in it does not touch this
            // collection, but its values are the same list objects.
            return _userAppMsgs.ToDictionary( c=> c.Key,c=>c.Value);
        }
    }
}

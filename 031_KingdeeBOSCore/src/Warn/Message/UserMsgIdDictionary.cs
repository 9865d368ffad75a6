/*
 * Maps each user ID to a single message ID of type T; LightAppUserMsgIdDictionary fixes T to long.
 */
using System.Collections.Generic;

namespace Kingdee.BOS.Core.Warn.Message
{
    /// <summary>
    /// 保存用户Id及数据的集合
    /// </summary>
    /// <typeparam name="T"></typeparam>
    public class UserMsgIdDictionary<T>:Dictionary<long,T>
    {
        public void AddUserMsgId(long userId,T msgId)
        {
            // Dictionary.Add throws ArgumentException if the user already has an ID.
            base.Add(userId, msgId);
        }
        public void RemoveUserMsgId(long userId, T msgId)
        {
            // The msgId argument is not consulted; the user's entry goes whatever ID it holds.
            this.Remove(userId);
        }
        public bool TryGetMsgId(long userId,out T msgId)
        {
            msgId = default(T);
            if (base.TryGetValue(userId,out msgId))
            {
                return true;
            }
            return false;
        }
    }
    /// <summary>
    /// 轻应用消息Id字典
    /// </summary>
    public class LightAppUserMsgIdDictionary:UserMsgIdDictionary<long>
    {

    }
}

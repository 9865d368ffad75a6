/*
 * Maps each message ID string to the list of user IDs it was given to, working as a reverse index.
 * A user list is created on the first Add for its ID and is not dropped when it empties; only
 * Remove(id) takes a key out. Readers get copies of the users (GetUserIds) and of the keys
 * (GetIds), so callers may change this map while looping over what they got.
 */
using System.Collections.Generic;
using System.Linq;

namespace Kingdee.BOS.Core.Warn.Message
{
    /// <summary>
    /// 消息ID接收用户字典集合
    /// </summary>
    public class MessageIdUserIdsDictionary
    {
        /// <summary>
        /// Keys follow Dictionary rules: a null ID throws, and lookup uses ordinal string equality.
        /// </summary>
        private Dictionary<string, List<long>> _messageIdUsers;

        public MessageIdUserIdsDictionary()
        {
            _messageIdUsers = new Dictionary<string, List<long>>();
        }
        #region protected
        /// <summary>
        /// 保护方法，线程无安全,尝试获取该Id
        /// </summary>
        /// <param name="id"></param>
        /// <returns></returns>
        protected List<long> TryGet(string id)
        {
            List<long> idusers = null;
            if(_messageIdUsers.TryGetValue(id, out idusers))
            {
                return idusers;
            }
            return null;
        }
        /// <summary>
        /// 保护方法，线程无安全。尝试获取或新增Id
        /// </summary>
        /// <param name="id"></param>
        /// <returns></returns>
        protected List<long> TryGetOrAdd(string id)
        {
            List<long> idusers = null;
            if(!_messageIdUsers.TryGetValue(id,out idusers))
            {
                idusers = new List<long>();
                _messageIdUsers[id] = idusers;
            }
            return idusers;
        }
        #endregion
        /// <summary>
        /// 保存Id，UserID对应关系
        /// </summary>
        /// <param name="id"></param>
        /// <param name="userId"></param>
        public void Add(string id,long userId)
        {
            var idusers = TryGetOrAdd(id);
            // Duplicates are kept: adding the same user twice for one ID lists it twice, and
            // GetUserIds then returns it twice.
            idusers.Add(userId);
        }
        /// <summary>
        /// 移除Id，UserID对应关系
        /// </summary>
        /// <param name="id"></param>
        /// <param name="userId"></param>
        public void Remove(string id,long userId)
        {
            var idusers = TryGet(id);
            if (idusers!=null)
            {
                // List.Remove drops only the first match, and an emptied list stays under its key,
                // so the ID still shows in GetIds and ContainsKey.
                idusers.Remove(userId);
            }
        }
        /// <summary>
        /// 移除id及UserIds对应关系
        /// </summary>
        /// <param name="id"></param>
        public void Remove(string id)
        {
            if (_messageIdUsers.ContainsKey(id))
            {
                _messageIdUsers.Remove(id);
            }
        }
        /// <summary>
        /// 获取id对应的用户Id集
        /// </summary>
        /// <param name="id"></param>
        /// <returns></returns>
        public long[] GetUserIds(string id)
        {
            var idusers = TryGet(id);
            if (idusers != null)
            {
                // A copy is returned, and an unknown ID gives an empty array rather than null, so
                // callers can loop without checks and change this map meanwhile.
                return idusers.ToArray();
            }
            return new long[] { };
        }
        /// <summary>
        /// 判断是否有以id为键的，有则返回true
        /// </summary>
        /// <param name="id"></param>
        /// <returns></returns>
        public bool ContainsKey(string id)
        {
            return _messageIdUsers.ContainsKey(id);
        }
        /// <summary>
        /// 获取消息Id集
        /// </summary>
        /// <returns></returns>
        public List<string> GetIds()
        {
            return _messageIdUsers.Keys.ToList();
        }
    }
}

using System.Collections.Generic;
using Kingdee.BOS.JSON;
namespace Kingdee.BOS.BusinessEntity.XunTong
{
    /// <summary>
    /// 对接平台消息同步类
    /// </summary>
    public static class XunTongSyncHelper
    {
        /// <summary>
        /// Pending actions shared across the whole process; every access goes through locker.
        /// </summary>
        private static List<JSONObject> _actions = new List<JSONObject>();

        private static object locker = new object();

        /// <summary>
        /// 向缓存队列添加数据
        /// </summary>
        /// <param name="action"></param>

        public static void Add(JSONObject action)
        {
            lock (locker)
            {
                // Locking keeps concurrent Add calls from corrupting the list.
                _actions.Add(action);
            }
        }
        /// <summary>
        /// 清除队列
        /// </summary>
        public static void Clear()
        {
            lock (locker)
            {
                // Replaces the list instead of clearing it, so a list already handed out by
                // Actions keeps its items.
                _actions = new List<JSONObject>();
            }
        }
        /// <summary>
        /// 获取队列
        /// </summary>
        public static List<JSONObject> Actions
        {
            get
            {
                lock (locker)
                {
                    // Returns a copy taken under the lock, so callers can enumerate it while Add runs.
                    return new List<JSONObject>(_actions);
                }
            }
        }
    }
}

/*
 * Event data for a change in the client cache: the form key, the cached value and an optional id.
 * Value and id default to null.
 */
using System;

namespace Kingdee.BOS.Mobile.PlugIn
{
    /// <summary>
    /// 客户端缓存变化之后的事件
    /// </summary>
    public class MobileClientCacheEventArgs : EventArgs
    {
        /// <summary>
        /// Only ID stays writable after construction. Key and Value are fixed here.
        /// </summary>
        public MobileClientCacheEventArgs(string key,
            object value = null, string id = null)
        {
            Key = key;
            Value = value;
            ID = id;
        }
        /// <summary>
        /// 表单key
        /// </summary>
        public string Key { get; private set; }
        /// <summary>
        /// id
        /// </summary>
        public string ID { get; set; }
        /// <summary>
        /// 缓存值
        /// </summary>
        public object Value { get; private set; }

    }
}

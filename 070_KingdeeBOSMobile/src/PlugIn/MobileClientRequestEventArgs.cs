/*
 * Event data raised before a client request. It holds the form key and any extra parameter object,
 * both fixed by the constructor and unchecked.
 */
using System;

namespace Kingdee.BOS.Mobile.PlugIn
{
    /// <summary>
    /// 客户端请求之前的事件
    /// </summary>
    public class MobileClientRequestEventArgs : EventArgs
    {
        public MobileClientRequestEventArgs(string key,
            object value)
        {
            Key = key;
            Value = value;
        }
        /// <summary>
        /// 表单key
        /// </summary>
        public string Key { get; private set; }
        /// <summary>
        /// 其他传入参数
        /// </summary>
        public object Value { get; private set; }

    }
}

using System;

namespace Kingdee.BOS.Core.DynamicForm.PlugIn.Args
{
    /// <summary>
    /// 界面层触发StopOperation事件参数
    /// </summary>
    public class MsgInnerControlEventArgs : System.EventArgs
    {
        /// <summary>
        /// 触发消息提示的控件key
        /// </summary>
        public string key { get; set; }

        /// <summary>
        /// 界面层触发StopOperation事件参数构造函数
        /// </summary>
        /// <param name="key">触发消息提示的控件key</param>
        public MsgInnerControlEventArgs(string key)
        {
            // The key is kept exactly as passed, even if it is null or empty.
            this.key = key;
        }
    }
}

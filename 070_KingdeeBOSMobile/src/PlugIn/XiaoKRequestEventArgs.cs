/*
 * Wraps the JSON array passed to a XiaoK robot request.
 */
using Kingdee.BOS.JSON;
using System;

namespace Kingdee.BOS.Mobile.PlugIn
{
    public class XiaoKRequestEventArgs : EventArgs
    {
        /// <summary>
        /// The array is kept privately and exposed only through the read-only, object-typed Data
        /// property.
        /// </summary>
        private JSONArray _data;
        public XiaoKRequestEventArgs(JSONArray data)
        {
            _data = data;
        }
        /// <summary>
        /// 调用小K处理机器人请求方法参数
        /// </summary>
        public object Data
        {
            get
            {
                return _data;
            }
        }
    }
}

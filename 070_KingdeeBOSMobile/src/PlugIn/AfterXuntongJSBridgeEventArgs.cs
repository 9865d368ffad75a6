/*
 * Event data raised after a JS bridge call. It holds the bridge function's name and the data
 * passed to it, and both are set once by the constructor.
 */
using Kingdee.BOS.JSON;
using System;

namespace Kingdee.BOS.Mobile.PlugIn
{
    public class AfterXuntongJSBridgeEventArgs : EventArgs
    {
        /// <summary>
        /// 桥函数名称
        /// </summary>
        public string BridgeName { get; private set; }

        /// <summary>
        /// 调用js桥函数的数据
        /// </summary>
        public object Data { get; private set; }

        public AfterXuntongJSBridgeEventArgs(string bridgeName, object data)
        {
            this.BridgeName = bridgeName;
            this.Data = data;
        }
    }
}

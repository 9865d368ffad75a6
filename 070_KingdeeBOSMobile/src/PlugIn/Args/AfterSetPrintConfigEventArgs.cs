/*
 * Immutable event data reporting the outcome of applying a printer configuration: a success flag,
 * a result message and the parameters sent to the printer, all fixed in the constructor.
 */
using System;

namespace Kingdee.BOS.Mobile.PlugIn.Args
{
    /// <summary>
    /// 打印机配置设置插件事件参数
    /// </summary>
    public class AfterSetPrintConfigEventArgs : EventArgs
    {
        /// <summary>
        /// 是否成功
        /// </summary>
        public bool IsSuccess { get; private set; }

        /// <summary>
        /// 返回结果信息
        /// </summary>
        public string Message { get; private set; }

        /// <summary>
        /// 传递给打印机的信息
        /// </summary>
        public object Para { get; private set; }

        /// <summary>
        /// The arguments are stored unchecked.
        /// </summary>
        public AfterSetPrintConfigEventArgs(bool isSuccess, string message, object para)
        {
            this.IsSuccess = isSuccess;
            this.Message = message;
            this.Para = para;
        }
    }
}

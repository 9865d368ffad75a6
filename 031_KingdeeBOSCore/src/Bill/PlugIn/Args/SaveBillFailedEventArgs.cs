using System;
namespace Kingdee.BOS.Core.Bill.PlugIn.Args
{
    /// <summary>
    /// 保存单据失败事件参数
    /// </summary>
    public class SaveBillFailedEventArgs : EventArgs
    { 
        /// <summary>
        /// 保存单据时发生的错误
        /// </summary>
        public Exception Error { get; set; }

        /// <summary>
        /// 是否取消异常消息
        /// </summary>
        public bool CancelErrorMessage { get; set; }

        /// <summary>
        /// 构造函数
        /// </summary>
        /// <param name="error"></param>
        public SaveBillFailedEventArgs(Exception error)
        {
            // Error is settable, so a handler may replace it. CancelErrorMessage starts false.
            this.Error = error;
        }
    }
}

/*
 * Event data for one finished copy-to-setup step: a success flag and text that holds either the
 * exception message or a completion notice.
 */
using System;

namespace Kingdee.BOS.Package.ProductModel
{
    public class CopyToSetupEventArg : EventArgs
    {
        public CopyToSetupEventArg()
        { }

        /// <summary>
        /// 拷贝完成后是否操作成功
        /// </summary>
        public bool Success { get; set; }

        /// <summary>
        /// 完成一次拷贝操作后，若是抛异常则返回异常错误信息，否则为复制完成信息
        /// </summary>
        public string ActionInfo { get; set; }
    }
}

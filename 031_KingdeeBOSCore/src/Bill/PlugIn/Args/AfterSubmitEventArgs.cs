namespace Kingdee.BOS.Core.Bill.PlugIn.Args
{
    /// <summary>
    /// 提交之后事件参数
    /// </summary>
    public class AfterSubmitEventArgs : OperationEventArgs
    {
        /// <summary>
        /// 构造函数
        /// </summary>
        public AfterSubmitEventArgs()
        {
        }
    }
}

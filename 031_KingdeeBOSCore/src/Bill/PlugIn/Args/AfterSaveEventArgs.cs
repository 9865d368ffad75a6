namespace Kingdee.BOS.Core.Bill.PlugIn.Args
{
    /// <summary>
    /// 保存之后事件参数，重要：开发者实现系统插件时禁止在这个事件中回写单据状态为已审核，因为这样会造成单据保存进入循环调用，也禁止调用 this.View.InvokeFormOperation("Submit") 或this.View.InvokeFormOperation("Audit") 等单据提交事件。
    /// </summary>
    public class AfterSaveEventArgs : OperationEventArgs
    {
        /// <summary>
        /// 是否支持自动创建默认行
        /// </summary>
        public bool IsCreateDefEntryRow { get; set; }

        /// <summary>
        /// 构造函数
        /// </summary>
        public AfterSaveEventArgs()
        {
            // This defaults to true. A plug-in must clear it to stop a default entry row being
            // created after save.
            IsCreateDefEntryRow = true;
        }
    }
}

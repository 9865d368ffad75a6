namespace Kingdee.BOS.Core.Warn.Message
{
    /// <summary>
    /// 预警消息值
    /// </summary>
    public class WarnDisplayFieldValue:WarnDisplayField
    {
        /// <summary>
        /// 预警消息值
        /// </summary>
        public string Value { get; set; }
    }
}

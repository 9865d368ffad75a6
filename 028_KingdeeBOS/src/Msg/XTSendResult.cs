namespace Kingdee.BOS.Msg
{
    /// <summary>
    /// IsSuccess defaults to false, so a result that is never filled in reads as a failure.
    /// </summary>
    public class XTSendResult
    {
        /// <summary>
        /// 是否成功
        /// </summary>
        public bool IsSuccess {get;set;}
        /// <summary>
        /// 提示消息
        /// </summary>
        public string Msg { get; set; }
        /// <summary>
        /// Data中包含了返回的token值
        /// </summary>
        public string Data { get; set; }
        public string MsgId { get; set; }
        public string BodyInfo { get; set; }
    }
}

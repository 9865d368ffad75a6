/*
 * Incoming message holding a nonce, a message id and a data payload, all as strings.
 */
namespace Kingdee.BOS.BusinessEntity.XunTong
{
    /// <summary>
    /// 消息接受体
    /// </summary>
    public class RequestInfo
    {
        public string Nonce { get; set; }
        public string MId { get; set; }
        public string Data { get; set; }
    }
}

namespace Kingdee.BOS.Msg
{
    /// <summary>
    /// 接口对接接收人信息
    /// </summary>
    public class XTReceiverInfo
    {
        /// <summary>
        /// 本地接收人内码
        /// </summary>
        public long UserId { get; set; }

        /// <summary>
        /// 云之家OpenId
        /// </summary>
        public string OpenId { get; set; }
    }
}

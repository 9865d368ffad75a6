namespace IxbeNo.Core.Mobile.Objects
{
    /// <summary>
    /// 轻应用消息发送的配置项
    /// </summary>
    public class LightAppMsgConfig
    {
        /// <summary>
        /// 消息发送配置
        /// </summary>
        public bool IsSendMsg { get; set; }
    }
}

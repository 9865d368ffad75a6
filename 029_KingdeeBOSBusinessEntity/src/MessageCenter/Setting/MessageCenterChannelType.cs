namespace Kingdee.BOS.BusinessEntity.MessageCenter.Setting
{
    /// <summary>
    /// 消息中心提醒设置的渠道键
    /// </summary>
    public static class MessageCenterChannelType
    {
        /// <summary>
        /// PC客户端（托盘提醒）：接在MessageChannelType的1..4之后
        /// </summary>
        public const int Client = 5;
    }
}

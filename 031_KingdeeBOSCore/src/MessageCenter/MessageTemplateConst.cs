namespace Kingdee.BOS.Core.MessageCenter
{
    /// <summary>
    /// 消息模板常量
    /// </summary>
    public static class MessageTemplateConst
    {
        /// <summary>
        /// 消息模板ID
        /// </summary>
        public const string JSON_KEY_Id = "Id";

        /// <summary>
        /// 消息模板编码
        /// </summary>
        public const string JSON_KEY_Number = "Number";

        /// <summary>
        /// 消息类型
        /// </summary>
        public const string JSON_KEY_MsgType = "MsgType";

        /// <summary>
        /// 业务对象Id
        /// </summary>
        public const string JSON_KEY_ObjectTypeId = "ObjectTypeId";

        /// <summary>
        /// 渠道列表
        /// </summary>
        public const string JSON_KEY_ChannelInfos = "ChannelInfos";

        /// <summary>
        /// 消息模板渠道类型
        /// </summary>
        public const string JSON_KEY_ChannelInfo_Type = "ChannelInfo_Type";

    }
}

namespace Kingdee.BOS.Core.RealTimeWarn
{
    /// <summary>
    /// 实时预警消息的类型（发送信息的MsgType）
    /// </summary>
    public enum RealMsgType
    {
        /// <summary>
        /// 普通
        /// </summary>
        RealTime_Normal,
        /// <summary>
        /// 重要
        /// </summary>
        RealTime_Important
    }

    /// <summary>
    /// 实时预警消息的业务类型（发送信息的MessageChannel）
    /// </summary>
    public enum MessageBizType
    {
        /// <summary>
        /// 通知
        /// </summary>
        Notify
    }

    /// <summary>
    /// 预警执行明细的发送状态（以整数文本记录：0已触发，1未触发）
    /// </summary>
    public enum SendStatus
    {
        TRIGGERED = 0,
        UNTRIGGERED = 1
    }
}

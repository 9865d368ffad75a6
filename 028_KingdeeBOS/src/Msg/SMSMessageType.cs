namespace Kingdee.BOS.Msg
{
    /// <summary>
    /// 短信类型
    /// </summary>
    public enum SMSMessageType
    {
        //业务预警
        BusinessWarning,
        //验证码
        VerificationCode,
        //工作流
        Workflow,
        //其他
        Other,
        //未知
        Unknown,
        //宣传广告
        BroadCast,
        //测试短信
        MessageTest,
        CloudMessage,
        BussinessOper,
        /// <summary>
        /// IBPM = 8 equals BussinessOper's implicit value, so the two compare equal and ToString of
        /// 8 may yield either name.
        /// </summary>
        IBPM = 8,
        //邮件
        EMailMessage
    }
}

namespace Kingdee.BOS.BusinessEntity.OSS.Enums
{
    /// <summary>
    /// 日志的业务动作（值即日志的调用标识）
    /// </summary>
    public enum BusinessActionEnum
    {
        /// <summary>
        /// 规则发送消息
        /// </summary>
        RuleSend,
        /// <summary>
        /// 运营消息执行计划
        /// </summary>
        YunYingExecPlan
    }
}

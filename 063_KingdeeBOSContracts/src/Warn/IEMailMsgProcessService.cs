namespace Kingdee.BOS.Contracts.Warn
{
    /// <summary> 邮件消息处理 </summary>
    public interface IEMailMsgProcessService
    {
        /// <summary> 启用邮件消息处理 </summary>
        /// <param name="ctx">上下文</param>
        /// <param name="validityDays">有效期天数</param>
        void EnableMailProcess(Context ctx, double validityDays);

        /// <summary> 停用邮件消息处理 </summary>
        /// <param name="ctx">上下文</param>
        void DisableMailProcess(Context ctx);

        /// <summary> 创建单据审批Url </summary>
        /// <param name="ctx">上下文</param>
        /// <param name="userName">单据审批最后处理人</param>
        /// <param name="assignId">单据工作流任务ID</param>
        /// <param name="formId">单据标识</param>
        /// <param name="serverUrl">ASP.NET服务器根</param>
        /// <param name="pkid">单据最后处理人的用户内码</param>
        /// <returns>单据审批Url</returns>
        string CreateApprovalUrl(Context ctx, string userName, string assignId, string formId, string serverUrl, string pkid);
    }
}

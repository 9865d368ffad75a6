using Kingdee.BOS.BusinessEntity.Warn;

namespace Kingdee.BOS.App.MessageCenter.Channel.Service
{
    /// <summary>
    /// 获取邮件发送人信息
    /// </summary>
    public interface ISendMailInfoService
    {
        /// <summary>
        /// 获取邮件发送人信息
        /// </summary>
        /// <param name="ctx">环境</param>
        /// <param name="receiverId">个人Id</param>
        /// <returns>邮件发送人信息</returns>
        MailInfo GetSendMailInfo(Context ctx, long receiverId);
    }
}

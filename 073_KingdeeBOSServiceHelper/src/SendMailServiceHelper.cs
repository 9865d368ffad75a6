using Kingdee.BOS.Contracts;
using Kingdee.BOS.Msg;

namespace Kingdee.BOS.ServiceHelper
{
    /// <summary>
    /// 邮件发送服务帮助类
    /// </summary>
    public static class SendMailServiceHelper
    {
        /// <summary>
        /// The mail-sending settings of the user (null when none).
        /// </summary>
        public static EmailMessageInfo GetEmailMessageInfoByUserId(Context ctx, long userId)
        {
            ISendMailService service = ServiceFactory.GetService<ISendMailService>(ctx);
            try
            {
                return service.GetEmailMessageInfoByUserId(ctx, userId);
            }
            finally
            {
                ServiceFactory.CloseService(service);
            }
        }
    }
}

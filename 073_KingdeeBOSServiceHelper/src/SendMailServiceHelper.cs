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

        /// <summary>
        /// The mail-sending settings of the workflow's virtual sender for the user (005 WfLogBillPlugin resends with it).
        /// </summary>
        public static EmailMessageInfo GetEmailMessageInfoByWfVirtual(Context ctx, long userId = 0)
        {
            ISendMailService service = ServiceFactory.GetService<ISendMailService>(ctx);
            try
            {
                return service.GetEmailMessageInfoByWfVirtual(ctx, userId);
            }
            finally
            {
                ServiceFactory.CloseService(service);
            }
        }

        /// <summary>
        /// The contact data (name, mail, phone ...) of the users.
        /// </summary>
        public static System.Collections.Generic.List<UserContactInfo> GetUserContacts(Context ctx, System.Collections.Generic.List<long> userIds)
        {
            ISendMailService service = ServiceFactory.GetService<ISendMailService>(ctx);
            try
            {
                return service.GetUserContacts(ctx, userIds);
            }
            finally
            {
                ServiceFactory.CloseService(service);
            }
        }
    }
}

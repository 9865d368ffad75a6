/*
 * Delivers message-center items by email. The list form of SendMessage first turns every item into
 * a MailMessageItem. For each item, it resolves the receiver address, the administrator's sender
 * account and the subject and body. A system parameter then picks one of two paths. SendToMail
 * sends one mail and returns one result per item. BatchSendToMail sends a single mail to every
 * distinct receiver and returns one result. The system parameter row is loaded separately by the
 * conversion step and by the dispatch step.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using Kingdee.BOS.App.MessageCenter.Channel.Entity;
using Kingdee.BOS.BusinessEntity.Warn;
using Kingdee.BOS.Contracts;
using Kingdee.BOS.Core;
using Kingdee.BOS.Core.Metadata;
using Kingdee.BOS.Core.MessageCenter;
using Kingdee.BOS.Core.MessageCenter.MessageTemplate;
using Kingdee.BOS.Core.MessageCenter.Variable;
using Kingdee.BOS.DependencyInjection;
using Kingdee.BOS.MessageCenter.Model;
using Kingdee.BOS.MessageCenter.Model.Receiver;
using Kingdee.BOS.App.MessageCenter.Channel.Service;
using Kingdee.BOS.App.MessageCenter.Log;
using Kingdee.BOS.Util;
using Kingdee.BOS.Orm.DataEntity;
using Kingdee.BOS.BusinessEntity;
using Kingdee.BOS.Resource;
namespace Kingdee.BOS.App.MessageCenter.Channel
{
    /// <summary>
    /// 邮件消息渠道
    /// </summary>
    public class MailMessageChannel : IMessageChannel
    {
        /// <summary>
        /// Single-item form of the list overload; FirstOrDefault returns null if the list form
        /// produced no result.
        /// </summary>
        public MessageSendResult SendMessage(Context ctx, MessageItemInfo messageItem)
        {
            var the_sendResult = this.SendMessage(ctx, new List<MessageItemInfo> { messageItem }).FirstOrDefault();
            return the_sendResult;
        }

        /// <summary>
        /// Gets its result by converting all items first, then handing the whole converted list to
        /// exactly one sender method; the collection created here is replaced by whichever sender
        /// method runs.
        /// </summary>
        public MessageSendResultCollection SendMessage(Context ctx, List<MessageItemInfo> messageItems)
        {
            MessageSendResultCollection the_sendResultCollection = new MessageSendResultCollection();
            
            the_sendResultCollection.IsSuccessed = true;

            //发送内容转换
            var the_emailItemList = this.ConvertToMoblieMessageItemList(ctx, messageItems);
            ISystemParameterService service = ServiceFactory.GetService<ISystemParameterService>(ctx);
            DynamicObject systemParameter = service.Load(ctx, 0, 0, "BAS_MessageSystemParameter", 0L, true);
            // The flag is compared to "True" as text, ignoring case. A missing parameter row or
            // any other value falls through to the per-item path.
            if (systemParameter != null && StringUtils.EqualsIgnoreCase(Convert.ToString(systemParameter["FBatchSendMail"]), "True"))
            {
                the_sendResultCollection = BatchSendToMail(ctx, the_emailItemList);
            }
            else
            {

                the_sendResultCollection = SendToMail(ctx, the_emailItemList);
            }


            return the_sendResultCollection;
        }

        /// <summary>
        /// Produces exactly one result per converted item, in input order. An item without mail
        /// info is never sent and gets a failed result whose message depends on its ErrorCode.
        /// </summary>
        protected virtual MessageSendResultCollection SendToMail(Context ctx, List<MailMessageItem> mailMessageItemList)
        {
            MessageSendResultCollection the_sendResultCollection = new MessageSendResultCollection();

            var the_iMailService = ServiceFactory.GetService<ISendMailService>(ctx);

            // 超高频邮件场景下 发送端需要设置延迟
            var queue = KDConfiguration.Current.GetAppSettingItemValue("_MessageCenterMailQueue");

            // Each item has its own try block, so an exception from one send is recorded on that
            // item and the loop goes on to the next item.
            foreach (var mailMessageItem in mailMessageItemList)
            {
                MailWarnMessageInfo mailMessageInfo = mailMessageItem.MailMessageInfo;

                MessageSendResult the_sendResult = new MessageSendResult
                {
                    IsSuccessed = false,
                    MessageItem = mailMessageItem.MessageItem,
                    Message=""
                };


                if (mailMessageInfo != null)
                {

                    try
                    {

                        LogHelper.Info(
                            string.Format("TRACEINFO: {0} send mail to {1}", mailMessageInfo.SenderMail,
                                mailMessageInfo.ReceiverMail));


                        var result = the_iMailService.SendMailMessage(ctx, mailMessageInfo);


                        if (result.Successful)
                        {
                            the_sendResult.Message = result.Message;
                            the_sendResult.IsSuccessed = true;
                            LogHelper.Info(
                                string.Format("TRACEINFO END:{0} send mail to {1} Successed", mailMessageInfo.SenderMail,
                                    mailMessageInfo.ReceiverMail));
                        }
                        else
                        {
                            LogHelper.Info(
                                string.Format("TRACEINFO END:{0} send mail to {1} failed", mailMessageInfo.SenderMail,
                                    mailMessageInfo.ReceiverMail));

                            the_sendResult.Message = result.Message;
                            the_sendResult.IsSuccessed = false;
                        }

                        // The pause runs only after a send has returned, not after an exception.
                        // int.TryParse assigns its out value even when it fails. A setting of
                        // "200" sleeps 200 ms, while a non-numeric setting such as "abc" leaves
                        // delay at 0.
                        if (!ObjectUtils.IsNullOrEmptyOrWhiteSpace(queue))
                        {
                            var delay = 500;
                            int.TryParse(queue, out delay);
                            System.Threading.Thread.Sleep(delay);
                        }

                        
                    }
                    catch (Exception ex)
                    {
                        LogHelper.Error(ex, "send mail mesage is error.user id:{0},message:{1}", mailMessageInfo.ReceiverId, mailMessageInfo.MailWarnSubject);
                        the_sendResult.IsSuccessed = false;
                        the_sendResult.Message = ex.Message;
                    }

                }
                else
                {
                    // ErrorCode 1 marks a missing administrator sender account. Every other item
                    // that reaches this branch gets the receiver-mailbox message.
                    if (mailMessageItem.ErrorCode == 1)
                    {
                        the_sendResult.Message = ResManager.LoadKDString("发送人Administrator用户邮箱未设置", "00226034030040311", SubSystemType.BOS);
                    }
                    else
                    {
                        the_sendResult.Message = ResManager.LoadKDString("接收人邮箱未设置", "00226034030040146", SubSystemType.BOS);
                    }
                }

                the_sendResultCollection.Add(the_sendResult);


            }

            return the_sendResultCollection;
        }

        /// <summary>
        /// Returns one MailMessageItem per input item, in the same order, whether or not mail info
        /// could be built for it. The receiver lookup, the sender account and the system parameter
        /// are each fetched once for the whole batch rather than per item.
        /// </summary>
        protected virtual List<MailMessageItem> ConvertToMoblieMessageItemList(Context ctx, List<MessageItemInfo> messageItems)
        {
            //转换出邮件消息
            List<MailMessageItem> the_emailItemList = new List<MailMessageItem>();
            // Only positive receiver ids are looked up. Items with a zero or negative ReceiverId
            // can still get an address from an explicit mail receiver below.
            var userIds = messageItems.Where(c => c.ReceiverId > 0).Select(c => c.ReceiverId.ToString()).ToList();
            //筛选邮件地址有效的用户
            var user_mailInfos = this.GetUserValiMails(ctx, userIds);
            var administratorUserId = (long)FormConst.AdministratorID;
            //发件人邮箱配置
            ISendMailInfoService mailInfoService = DependencyInjection.ServiceProvider.Current.GetService<ISendMailInfoService>(new SendMailInfoService());
            // The sender is always the administrator's send-mail account. When it is null, every
            // item in the batch is marked with ErrorCode 1.
            var userSendMailInfo = mailInfoService.GetSendMailInfo(ctx, administratorUserId);
            ISystemParameterService service = ServiceFactory.GetService<ISystemParameterService>(ctx);
            DynamicObject systemParameter = service.Load(ctx, 0, 0, "BAS_MessageSystemParameter", 0L, true);
            foreach (var messageItem in messageItems)
            {
                var the_emailItem = new MailMessageItem
                {
                    MessageItem = messageItem,
                };

              

                var receiverId = messageItem.ReceiverId;

                //发件人的账户信息可能不存在,有可能发送者就是administrator
                MailInfo send_mailInfo = null;
                if (userSendMailInfo != null)
                {
                    // An explicit address on a MailMessageReceiver takes precedence over the user
                    // lookup. That address is used as both the mail and the display name.
                    if (messageItem is SendMessageItemInfo s)
                    {
                        if (s.Receiver is MailMessageReceiver r && !StringUtils.IsEmpty(r.MailAddress))
                        {
                            send_mailInfo = new MailInfo
                            {
                                UserEMail = r.MailAddress,
                                UserName = r.MailAddress
                            };
                        }
                    }

                    // TryGetValue leaves send_mailInfo null when the receiver has no valid mailbox
                    // in the lookup, so the item ends up without mail info.
                    if (send_mailInfo == null && receiverId > 0)
                    {
                        user_mailInfos.TryGetValue(receiverId, out send_mailInfo);
                    }

                    if (send_mailInfo != null)
                    {
                        var mailMessageInfo = ConvertToMailMessageInfo(messageItem, send_mailInfo);
                        // Sender id and mail come from the administrator account. The display name
                        // also depends on the FNotShowOperator parameter through SetSenderName.
                        mailMessageInfo.SenderId = userSendMailInfo.UserID;
                        mailMessageInfo.SenderMail = userSendMailInfo.UserEMail;
                        SetSenderName(ctx, userSendMailInfo, systemParameter, mailMessageInfo);
                        // Mail info is attached only when both subject and content are non-empty.
                        // Otherwise SendToMail treats the item as unsendable.
                        if (!StringUtils.IsEmpty(mailMessageInfo.MailWarnSubject)
                            && !StringUtils.IsEmpty(mailMessageInfo.MailWarnContent))
                        {
                            the_emailItem.MailMessageInfo = mailMessageInfo;
                        }
                    }
                }
                else
                {
                    the_emailItem.ErrorCode = 1;
                }
                the_emailItemList.Add(the_emailItem);
            }
            return the_emailItemList;
        }

        /// <summary>
        /// 转换成邮件消息信息
        /// </summary>
        /// <param name="messageItem"></param>
        /// <param name="mailInfo"></param>
        /// <returns></returns>
        protected virtual MailWarnMessageInfo ConvertToMailMessageInfo(MessageItemInfo messageItem, MailInfo mailInfo)
        {
            var the_messageTitle = messageItem.Title != null ? messageItem.Title.ToString() : string.Empty;
            var the_messageContent = messageItem.Content != null ? messageItem.Content.ToString() : string.Empty;

            //邮件渠道
            var the_emailChannelInfo = messageItem.MessageTemplateChannelInfo as MailMessageTemplateChannelInfo;
            if (the_emailChannelInfo != null)
            {
                var the_emailTitle = the_emailChannelInfo.Title;
                var the_emailContent = the_emailChannelInfo.Content;

                the_emailTitle = MessageVariableHelper.ReplaceByMessageVariableValue(the_emailTitle, messageItem.Data);
                the_emailContent = MessageVariableHelper.ReplaceByMessageVariableValue(the_emailContent, messageItem.Data);

                //邮件卡片消息

                if (the_emailChannelInfo.MailStyle.Equals(2))
                {
                    MailFormBuilder mailFormBuilder = new MailFormBuilder(the_emailChannelInfo, messageItem);

                    the_emailContent += string.Format("\n{0}", mailFormBuilder.CreatMailContent());

                    LogHelper.Info("邮件消息内容：" + the_emailContent);
                }

                the_messageTitle = the_emailTitle.ToString();
                the_messageContent = the_emailContent.ToString();
            }
            //消息列表要显示的样式
            if (!StringUtils.IsEmpty(the_messageTitle))
            {
                // "\r\n" is replaced first so a Windows line break becomes one space, not two. For
                // example, "Order\r\nApproved" becomes "Order Approved", while a lone "\r" or "\n"
                // also becomes a single space.
                the_messageTitle = the_messageTitle.Replace("\r\n", " ");
                the_messageTitle = the_messageTitle.Replace("\r", " ");
                the_messageTitle = the_messageTitle.Replace("\n", " ");
            }
            var the_result = new MailWarnMessageInfo
            {
                MailWarnSubject = the_messageTitle,
                MailWarnContent = the_messageContent,
                ReceiverId = messageItem.ReceiverId,
                ReceiverMail = mailInfo.UserEMail,
                ReceiverName = mailInfo.UserName
            };

            return the_result;
        }

        /// <summary>
        /// 消息接收者的邮绑订信息
        /// </summary>
        /// <param name="ctx"></param>
        /// <param name="userIds"></param>
        /// <returns></returns>
        protected virtual Dictionary<long, MailInfo> GetUserValiMails(Context ctx, List<string> userIds)
        {
            Dictionary<long, MailInfo> result = new Dictionary<long, MailInfo>();

            var the_userService = ServiceFactory.GetUserService(ctx);
            var the_userMailInfos = the_userService.GetUserEmailsById(ctx, userIds);

            foreach (var i in the_userMailInfos)
            {
                long userId = i.UserID;
                if (userId > 0)
                {
                    if (!result.ContainsKey(userId) && !string.IsNullOrWhiteSpace(i.UserEMail))
                    {
                        result.Add(userId, i);
                        Kingdee.BOS.Log.Logger.Info("BAS", string.Format("业务监控邮件接收者userid：{0}, userName:{1}, userEmail:{2}", userId, i.UserName, i.UserEMail), true);
                    }
                }
            }

            return result;
        }

        /// <summary>
        /// Builds an Administrator MailInfo from the administrator's mail account setting. It
        /// returns null when no address is configured.
        /// </summary>
        protected virtual MailInfo GetSendMailInfo(Context ctx)
        {
            var adminUserId = FormConst.AdministratorID;
            var the_useSendMailAddress = this.GetUserSendEmail(ctx, adminUserId);
            if (StringUtils.IsEmpty(the_useSendMailAddress))
            {
                return null;
            }
            MailInfo userSenEmailInfo = new MailInfo
            {
                UserID = adminUserId,
                UserName = "Administrator",
                UserEMail = the_useSendMailAddress
            };
            return userSenEmailInfo;
        }

        /// <summary>
        /// Reads the BAS_MAILACCOUNTSETTING rows for the given user and returns FEmailAddress from
        /// the first row. It returns an empty string when no row exists.
        /// </summary>
        protected virtual string GetUserSendEmail(Context ctx, long userId)
        {
            var the_userMail = string.Empty;
            var the_viewService = ServiceFactory.GetViewService(ctx);
            var the_selectorFields = new List<SelectorItemInfo>
            {
                new SelectorItemInfo("FACCOUNT")
                ,new SelectorItemInfo("FEmailAddress")
                ,new SelectorItemInfo("FSENDMAILSERVER")
                ,new SelectorItemInfo("FUserName")
                ,new SelectorItemInfo("FPassword")
            };

            OQLFilter the_filter = new OQLFilter
            {
                new OQLFilterHeadEntityItem
                {
                    FilterString = $"FUSERID ={userId} "
                }
            };

            var the_datas = the_viewService.Load(ctx, "BAS_MAILACCOUNTSETTING", the_selectorFields, the_filter);
            if (the_datas != null && the_datas.Length > 0)
            {
                var the_item = the_datas[0];
                the_userMail = Convert.ToString(the_item["FEmailAddress"]);
            }
            return the_userMail;
        }

        /// <summary>
        /// Sends a single mail for the whole list and returns a collection holding one result.
        /// </summary>
        protected virtual MessageSendResultCollection BatchSendToMail(Context ctx, List<MailMessageItem> mailMessageItemList)
        {
            MessageSendResultCollection result = new MessageSendResultCollection();
            MailWarnMessageInfo the_mailInfo = null;
            //发送邮件
            var the_iMailService = ServiceFactory.GetService<ISendMailService>(ctx);
            the_iMailService = DependencyInjection.ServiceProvider.Current.GetService<ISendMailService>(the_iMailService);
            MessageSendResult the_result = new MessageSendResult();

            try
            {

                // The first item that has mail info becomes the mail that is sent: its subject,
                // content and sender are used for everyone. Its ReceiverMails list is reset before
                // collecting addresses.
                foreach (var mailMessageItem in mailMessageItemList)
                {
                    if (the_mailInfo == null && mailMessageItem.MailMessageInfo != null)
                    {
                        the_mailInfo = mailMessageItem.MailMessageInfo;
                        the_mailInfo.ReceiverMails = new List<string>();
                    }

                    var itemMailInfo = mailMessageItem.MailMessageInfo;
                    if (itemMailInfo != null)
                    {
                        // Addresses are added once each. Three items for two users, one
                        // duplicated, give two entries in ReceiverMails.
                        if (the_mailInfo.ReceiverMails.Contains(itemMailInfo.ReceiverMail) == false)
                            the_mailInfo.ReceiverMails.Add(itemMailInfo.ReceiverMail);
                    }

                    // Overwritten on every pass, so the single result refers to the last item in
                    // the list.
                    the_result.MessageItem = mailMessageItem.MessageItem;
                }


                // When no item has mail info, nothing is sent and the result is added with its
                // default values.
                if (the_mailInfo != null)
                {
                    var result_send = the_iMailService.SendMailMessage(ctx, the_mailInfo);
                    the_result.IsSuccessed = result_send.Successful;
                    the_result.Message = result_send.Message;
                }
                result.Add(the_result);
            }
            catch (Exception ex)
            {
                // When an exception is thrown, a failed result carrying the exception message is
                // added.
                LogHelper.Error(ex, "send mail mesage is error.send user id:{0}, sendSubject:{1}", the_mailInfo.SenderId, the_mailInfo.MailWarnSubject);
                the_result.IsSuccessed = false;
                the_result.Message = ex.Message;
                result.Add(the_result);
            }

            return result;

        }

        private void SetSenderName(Context ctx, MailInfo sendEmailInfo, DynamicObject paramObj, MailWarnMessageInfo mailMessageInfo)
        {
            // This check uses an exact string comparison with "True". Any other value produces the
            // localized format with the sender name and the current context's user name as
            // operator.
            if (paramObj != null && ObjectUtils.GetString(paramObj["FNotShowOperator"]).Equals("True"))
            {
                mailMessageInfo.SenderName = sendEmailInfo.UserName;

            }
            else
            {
                mailMessageInfo.SenderName = string.Format(ResManager.LoadKDString("{0}（操作人：{1}）", "00226034030043824", SubSystemType.BOS), sendEmailInfo.UserName, ctx.UserName);
            }
        }
    }
}

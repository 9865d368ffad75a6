/*
 * Sends message items as SMS. The batch SendMessage first turns each item into a MoblieMessageItem
 * through ConvertToMoblieMessageItemList, which resolves a phone and builds a CloudSMSInfo.
 * SendToSMS then calls ISMSService once per item and yields exactly one result per input item, in
 * input order. An item with no phone or with empty text gets no CloudSMSInfo. Such items are
 * reported as failed with an empty message, and no send is tried. The single-item overload wraps
 * the batch.
 */
using Kingdee.BOS.App.MessageCenter.Channel.Entity;
using Kingdee.BOS.App.MessageCenter.Log;
using Kingdee.BOS.BusinessEntity;
using Kingdee.BOS.BusinessEntity.CloudPlatform;
using Kingdee.BOS.Contracts;
using Kingdee.BOS.Core.MessageCenter;
using Kingdee.BOS.Core.MessageCenter.MessageTemplate;
using Kingdee.BOS.Core.MessageCenter.Variable;
using Kingdee.BOS.MessageCenter.Model;
using Kingdee.BOS.MessageCenter.Model.Receiver;
using Kingdee.BOS.Msg;
using Kingdee.BOS.Util;
using System;
using System.Collections.Generic;
using System.Linq;

namespace Kingdee.BOS.App.MessageCenter.Channel
{
    /// <summary>
    /// 手机消息通道
    /// </summary>
    public class MobileMessageChannel : IMessageChannel
	{
		public MessageSendResult SendMessage(Kingdee.BOS.Context ctx, MessageItemInfo messageItem)
		{
			// The batch yields one result per item, so the first result is this item's own result.
			MessageSendResult messageSendResult = (from c in this.SendMessage(ctx, new List<MessageItemInfo>
			{
				messageItem
			})
			select c).FirstOrDefault<MessageSendResult>();
			return messageSendResult;
		}

		public MessageSendResultCollection SendMessage(Kingdee.BOS.Context ctx, List<MessageItemInfo> messageItems)
		{
			MessageSendResultCollection messageSendResultCollection = new MessageSendResultCollection();
			messageSendResultCollection.IsSuccessed = true;
			List<MoblieMessageItem> moblieMessageItems = this.ConvertToMoblieMessageItemList(ctx, messageItems);
			// The collection built by SendToSMS replaces the one created above, and it is what the
			// caller receives.
			messageSendResultCollection = this.SendToSMS(ctx, moblieMessageItems);
			return messageSendResultCollection;
		}

		/// <summary>
		/// 发送短信
		/// </summary>
		protected MessageSendResultCollection SendToSMS(Kingdee.BOS.Context ctx, List<MoblieMessageItem> moblieMessageItemList)
		{
			MessageSendResultCollection messageSendResultCollection = new MessageSendResultCollection();
			ISMSService sMSService = ServiceFactory.GetService<ISMSService>(ctx);
			foreach (MoblieMessageItem moblieMessageItem in moblieMessageItemList)
			{
				CloudSMSInfo sMSInfo = moblieMessageItem.CloudSMSInfo;
				// Each result starts as failed with an empty message. It only turns successful
				// when the service reports success.
				MessageSendResult messageSendResult = new MessageSendResult
				{
					IsSuccessed = false,
					MessageItem = moblieMessageItem.MessageItem,
					Message = ""
				};
				// CloudSMSInfo is null when no phone was found or the text was empty. Such an item
				// is added as failed without calling the service.
				if (sMSInfo != null)
				{
					try
					{
						ResultInfo<CloudApiInfo> resultInfo = sMSService.SendMessage(ctx, sMSInfo);
						if (resultInfo.Successful)
						{
							messageSendResult.IsSuccessed = true;
						}
						else
						{
							// On a refused send, the service's message is passed back so the
							// caller can see the reason.
							messageSendResult.Message = resultInfo.Message;
							messageSendResult.IsSuccessed = false;
						}
					}
					catch (Exception e)
					{
						// A thrown send is logged and marked failed, with the message left empty.
						// The loop goes on with the remaining items. PhoneInfos holds the single
						// recipient that ConvertToCloudSMSInfo put there.
						LogHelper.Error(e, "send sms mesage is error.user id:{0},phone:{1},message:{2}", sMSInfo.reciver_id, sMSInfo.PhoneInfos.First<PhoneInfo>().Phone, sMSInfo.SMSMessage);
						messageSendResult.IsSuccessed = false;
					}
				}
				messageSendResultCollection.Add(messageSendResult);
			}
			return messageSendResultCollection;
		}

		/// <summary>
		/// 执行转换
		/// </summary>
		protected List<MoblieMessageItem> ConvertToMoblieMessageItemList(Kingdee.BOS.Context ctx, List<MessageItemInfo> messageItems)
		{
			List<MoblieMessageItem> list = new List<MoblieMessageItem>();
			// Only positive receiver ids go into the lookup, as strings, so all stored phones are
			// fetched in one batched call.
			List<string> userIds = (from c in messageItems
			where c.ReceiverId > 0L
			select c.ReceiverId.ToString()).ToList<string>();
			Dictionary<long, PhoneInfo> userVaildPhones = this.GetUserVaildPhones(ctx, userIds);
			foreach (MessageItemInfo messageItemInfo in messageItems)
			{
				MoblieMessageItem moblieMessageItem = new MoblieMessageItem
				{
					MessageItem = messageItemInfo
				};
				long receiverId = messageItemInfo.ReceiverId;
				PhoneInfo phoneInfo = null;
				SendMessageItemInfo sendMessageItemInfo = messageItemInfo as SendMessageItemInfo;
				if (sendMessageItemInfo != null)
				{
					MobileMessageReceiver mobileMessageReceiver = sendMessageItemInfo.Receiver as MobileMessageReceiver;
					// An explicit phone on a MobileMessageReceiver takes precedence over the
					// user's stored phone. Its ReceiverName is set to the phone number itself.
					if (mobileMessageReceiver != null && !StringUtils.IsEmpty(mobileMessageReceiver.Phone))
					{
						phoneInfo = new PhoneInfo
						{
							Phone = mobileMessageReceiver.Phone,
							ReceiverName = mobileMessageReceiver.Phone,
							ReceiverUser = mobileMessageReceiver.GetUserId()
						};
					}
				}
				// Fallback to the stored phone for the receiver's user id. TryGetValue leaves
				// phoneInfo null when the user has no valid phone.
				if (phoneInfo == null && receiverId > 0L)
				{
					userVaildPhones.TryGetValue(receiverId, out phoneInfo);
				}
				if (phoneInfo != null)
				{
					CloudSMSInfo cloudSMSInfo = this.ConvertToCloudSMSInfo(messageItemInfo, phoneInfo);
					// Empty text leaves CloudSMSInfo unset, so SendToSMS reports the item as
					// failed.
					if (!StringUtils.IsEmpty(cloudSMSInfo.SMSMessage))
					{
						moblieMessageItem.CloudSMSInfo = cloudSMSInfo;
					}
				}
				list.Add(moblieMessageItem);
			}
			return list;
		}

		/// <summary>
		/// 转换处理
		/// </summary>
		protected virtual CloudSMSInfo ConvertToCloudSMSInfo(MessageItemInfo messageItem, PhoneInfo userPhoneInfo)
		{
			// Text precedence is template content (with variables filled from Data), then Content,
			// then Title. For example, Title "Hi", Content null and no template gives "Hi".
			string text = ((messageItem.Title != null) ? messageItem.Title.ToString() :string.Empty);
			if (messageItem.Content != null)
			{
				text = messageItem.Content.ToString();
			}
			MsgMessageTemplateChannelInfo msgMessageTemplateChannelInfo = messageItem.MessageTemplateChannelInfo as MsgMessageTemplateChannelInfo;
			if (msgMessageTemplateChannelInfo != null)
			{
				string input = msgMessageTemplateChannelInfo.Content;
				input = MessageVariableHelper.ReplaceByMessageVariableValue(input, messageItem.Data);
				text = input.ToString();
			}
			// Text is cut to 2000 characters. A 2500-character body keeps its first 2000.
			if (!StringUtils.IsEmpty(text) && text.Length > 2000)
			{
				text = StringUtils.SubStr(text, 0, 2000, string.Empty);
			}
			return new CloudSMSInfo
			{
				MessageType = SMSMessageType.EMailMessage,
				SMSMessage = text,
				MessgeDetail = string.Empty,
				smsType = "0",
				PhoneInfos = new List<PhoneInfo>
				{
					userPhoneInfo
				}
			};
		}

		/// <summary>
		/// 获取具体的手机用户
		/// </summary>
		protected virtual Dictionary<long, PhoneInfo> GetUserVaildPhones(Kingdee.BOS.Context ctx, List<string> userIds)
		{
			IUserService userService = ServiceFactory.GetUserService(ctx);
			List<PhoneInfo> usePhoneById = userService.GetUsePhoneById(ctx, userIds);
			Dictionary<long, PhoneInfo> dictionary = new Dictionary<long, PhoneInfo>();
			foreach (PhoneInfo phoneInfo in usePhoneById)
			{
				long receiverUser = phoneInfo.ReceiverUser;
				// Only the first entry per user id is kept. Entries with a non-positive id or an
				// empty phone are skipped. Two phones returned for user 5 keep the first one.
				if (receiverUser > 0L && !dictionary.ContainsKey(receiverUser) && !StringUtils.IsEmpty(phoneInfo.Phone))
				{
					dictionary.Add(receiverUser, phoneInfo);
				}
			}
			return dictionary;
		}
	}
}

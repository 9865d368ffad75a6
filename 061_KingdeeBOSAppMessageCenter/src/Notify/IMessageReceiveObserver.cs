/*
 * Declares an observer with a key, a user id and a timeout that receives single or batched message
 * items.
 */
using System;
using System.Collections.Generic;
using Kingdee.BOS.Core.MessageCenter;

namespace Kingdee.BOS.App.MessageCenter.Notify
{
	public interface IMessageReceiveObserver
	{
		string GetKey();

		long GetUserId();

		DateTime GetTimeOut();

		void Recevie(MessageItem messageItem);

		void Recevie(List<MessageItem> messageItems);
	}
}

/*
 * Declares a keyed registry of receive observers that can be notified with one message item or a
 * list.
 */
using System.Collections.Generic;
using Kingdee.BOS.Core.MessageCenter;

namespace Kingdee.BOS.App.MessageCenter.Notify
{
	public interface IMessageReceiveImpl
	{
		void Add(IMessageReceiveObserver subscriber);

		IMessageReceiveObserver Get(string key);

		void Remove(IMessageReceiveObserver subscriber);

		void Remove(string key);

		void Notify(MessageItem messageItem);

		void Notify(List<MessageItem> messageItems);
	}
}

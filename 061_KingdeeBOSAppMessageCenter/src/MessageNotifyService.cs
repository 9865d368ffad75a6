/*
 * Registers per-token, per-user message observers with the receive implementation of a context and
 * routes new messages to them. AddContainer and RemoveContainer find the observer by a key built
 * from the data center id, token and user id. When no observer exists, AddContainer creates a
 * container and an observer that wraps it. AddMessage hands each item to the same implementation's
 * Notify.
 */
using Kingdee.BOS.App.MessageCenter.Container;
using Kingdee.BOS.App.MessageCenter.Notify;
using Kingdee.BOS.Contracts.MessageCenter;
using Kingdee.BOS.Core.MessageCenter;
using Kingdee.BOS.Util;
using System.Collections.Generic;
using System.Linq;

namespace Kingdee.BOS.App.MessageCenter
{
    public class MessageNotifyService : IMessageNotifyService
    {

        public IMessageContainer AddContainer(Context ctx, string token, long userId)
        {
            IMessageContainer container = null;

            //从观察者取值
            string key = string.Format("{0}_{1}_{2}", ctx.DBId, token, userId);
            var observerImpl = MessageReceiveProvider.Instance.GetMessageReceiveImpl(ctx);
            // Key example: DBId "D1", token "t" and userId 5 give "D1_t_5", so a second call with
            // the same triple finds the registered observer and returns its existing container.
            var observer = observerImpl.Get(key);
            if (observer == null)
            {
                container = MessageContainerFactory.CreateMessageContainer(ctx, token);
                observer = new MessageReceiveObserverFactory().Create(ctx, token, userId, container as IMessageNotifyContainer);
                observerImpl.Add(observer);
            }
            else
            {
                // Reuse relies on the stored observer being a TokenUserMessageReceiveObserver,
                // whose container is returned instead of a new one.
                container = (observer as TokenUserMessageReceiveObserver).MessageContainer as IMessageContainer;
            }

            return container;
        }

        public void RemoveContainer(Context ctx, string token, long userId)
        {
            // Uses the same key format as AddContainer, so this removes the observer that call
            // registered; an unknown key does nothing.
            string key = string.Format("{0}_{1}_{2}", ctx.DBId, token, userId);
            var observerImpl = MessageReceiveProvider.Instance.GetMessageReceiveImpl(ctx);
            var observer = observerImpl.Get(key);
            if (observer != null)
            {
                observerImpl.Remove(observer);
            }
        }

        /// <summary>
        /// 增加消息，通知观察者，观察者更新结果容器
        /// </summary>
        /// <param name="items"></param>
        public void AddMessage(Context ctx, List<MessageItem> items)
        {
            if (ListUtils.IsEmpty(items))
            {
                return;
            }
            var observerImpl = MessageReceiveProvider.Instance.GetMessageReceiveImpl(ctx);

            // Every item in the list is passed on to the observers.
            foreach (var item in items)
            {
                observerImpl.Notify(item);
            }

        }


    }
}

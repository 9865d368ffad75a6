/*
 * Keeps a registry of message receive observers and hands incoming message items to the observers
 * registered for each receiver user. Notify looks observers up by ReceiverId and passes the items
 * to each of them. A three-minute TimerHandler, whose Handle event runs Refresh, is checked at the
 * end of each Notify call, and Refresh drops observers whose timeout has passed. Add, Get and the
 * two Remove overloads pass straight through to the shared observer collection.
 */
using Kingdee.BOS.App.MessageCenter.Log;
using Kingdee.BOS.Core.MessageCenter;
using System;
using System.Collections.Generic;
using System.Linq;

namespace Kingdee.BOS.App.MessageCenter.Notify
{
    public class MessageReceiveImpl : IMessageReceiveImpl
    {
        /// <summary>
        /// Observer collection used for registration, lookup by key or by user id, and the expiry
        /// sweep.
        /// </summary>
        protected UserMessageReceiveObserverCollection _observers;

        protected TimerHandler _refreshTimerHandler;

        public MessageReceiveImpl()
        {
            _observers = new UserMessageReceiveObserverCollection();
            // The timer is named by this type's full name and set to three minutes; Notify checks
            // it to decide when Refresh runs.
            _refreshTimerHandler = new TimerHandler(typeof(MessageReceiveImpl).FullName, new TimeSpan(0, 3, 0));
            _refreshTimerHandler.Handle += Refresh;
        }

        public void Add(IMessageReceiveObserver observer)
        {
            var key = observer.GetKey();
            _observers.Add(observer);
        }

        public IMessageReceiveObserver Get(string key)
        {
            return _observers.Get(key);
        }

        
        public void Remove(IMessageReceiveObserver observer)
        {
            _observers.Remove(observer);
        }

        public void Remove(string key)
        {
            _observers.Remove(key);
        }

        public void Notify(MessageItem messageItem)
        {
            // Null items and receiver ids of zero or less are dropped before any observer lookup
            // or refresh check.
            if (messageItem == null)
            {
                return;
            }
            var userId = messageItem.ReceiverId;
            if (userId <= 0)
            {
                return;
            }

            LogHelper.Debug("notify single message item");
            var observers = _observers.GetListByUserId(userId);
            foreach (var item in observers)
            {
                var logMsg = string.Format("notify message items: userid-{0}, title-{1}, message source-{2} {3}", item.GetUserId(), messageItem.Title, messageItem.SourceName, messageItem.SourceNumber);
                LogHelper.Debug(logMsg);
                item.Recevie(messageItem);
            }
            // The expiry sweep is driven by message traffic: once the timer reports a timeout,
            // Call(true) triggers its handler, Refresh.
            if (_refreshTimerHandler.IsTimeOut())
            {
                _refreshTimerHandler.Call(true);
            }
        }

        public void Notify(List<MessageItem> messageItems)
        {
            if (messageItems == null || messageItems.Count == 0)
            {
                return;
            }
            // A one-item list takes the single-item path, so that path's null and receiver id
            // checks apply to it.
            if (messageItems.Count == 1)
            {
                Notify(messageItems.FirstOrDefault());
                return;
            }

            LogHelper.Debug("notify message items");
            // Groups items by ReceiverId in input order, so each observer gets one list call per
            // user; items for users 7, 8, 7 give {7: [first, third], 8: [second]}.
            var messageItemsDic = new Dictionary<long, List<MessageItem>>();
            foreach (var item in messageItems)
            {
                var userId = item.ReceiverId;
                List<MessageItem> messageItemsItem = null;
                if (!messageItemsDic.TryGetValue(userId, out messageItemsItem))
                {
                    messageItemsItem = new List<MessageItem>();
                    messageItemsDic.Add(userId, messageItemsItem);
                }
                messageItemsItem.Add(item);
            }

            foreach (var item in messageItemsDic)
            {
                var messageItemsList = item.Value;
                var userId = item.Key;
                var observers = _observers.GetListByUserId(userId);
                foreach (var observerItem in observers)
                {
                    // Every grouped list holds at least one item, so the first item is never null;
                    // only that item appears in the debug log.
                    var ssa = messageItemsList.FirstOrDefault();
                    var logMsg = string.Format("notify message items: userid-{0}, title-{1}, message source-{2} {3}", observerItem.GetUserId(), ssa.Title, ssa.SourceName, ssa.SourceNumber);
                    LogHelper.Debug(logMsg);
                    observerItem.Recevie(messageItemsList);
                }
            }
            if (_refreshTimerHandler.IsTimeOut())
            {
                _refreshTimerHandler.Call(true);
            }
        }

        protected void Refresh()
        {
            var observers = _observers.GetAllList();
            foreach (var item in observers)
            {
                var timeOut = item.GetTimeOut();
                // An observer expires once its timeout is earlier than now; with a last stored
                // time of 10:00 and a 30-minute timeout, a sweep at 10:31 removes it.
                if (timeOut < DateTime.Now)
                {
                    LogHelper.Info("user observer remove is  time out. key:{0},userId:{1},timeOut:{2}", item.GetKey(),item.GetUserId(),timeOut);
                    _observers.Remove(item);
                }
            }
        }
    }
}

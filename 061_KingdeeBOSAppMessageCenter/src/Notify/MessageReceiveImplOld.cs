/*
 * Keeps receive observers in a concurrent dictionary keyed by each observer's GetKey and delivers
 * each message to the observers whose user id equals the message's ReceiverId. Notify also drives
 * housekeeping: once a ten-minute deadline has passed, the next Notify call sweeps out observers
 * whose own timeout has expired and sets a new deadline. Without Notify calls no sweep happens.
 */
using Kingdee.BOS.Core.MessageCenter;
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Linq;

namespace Kingdee.BOS.App.MessageCenter.Notify
{
    public class MessageReceiveImplOld : IMessageReceiveImpl
    {

        protected ConcurrentDictionary<string, IMessageReceiveObserver> _observers;
        protected DateTime _refreshTime = DateTime.Now;
        public MessageReceiveImplOld()
        {
            _observers = new ConcurrentDictionary<string, IMessageReceiveObserver>();
            // The first sweep can run only at a Notify call made at least ten minutes after
            // construction.
            _refreshTime = DateTime.Now.Add(new TimeSpan(0, 10, 0));
        }

        public void Add(IMessageReceiveObserver observer)
        {
            string key = observer.GetKey();
            // A second observer with the same key replaces the first; keys compare with the
            // default case-sensitive string comparer.
            _observers.AddOrUpdate(key, observer, (k, value) => { return observer; });

        }

        public IMessageReceiveObserver Get(string key)
        {
            IMessageReceiveObserver observer;
            if (_observers.TryGetValue(key, out observer))
            {
                return observer;
            }
            return null;
        }

        public void Remove(IMessageReceiveObserver observer)
        {
            string key = observer.GetKey();
            IMessageReceiveObserver obj;
            _observers.TryRemove(key, out obj);
        }
        public void Remove(string key)
        {
            IMessageReceiveObserver obj;
            _observers.TryRemove(key, out obj);
        }
        public void Notify(MessageItem messageItem)
        {
            // Notify works on a copy of the values, so concurrent Add or Remove calls do not
            // disturb the loop; several observers, such as one per token, can share a user id and
            // each of them gets the item.
            var values = _observers.Select(c => c.Value).ToList();
            foreach (var observer in values)
            {
                var userId = observer.GetUserId();
                if (messageItem.ReceiverId == userId)
                {
                    observer.Recevie(messageItem);
                }
            }
            //超时的objserver 清理掉 
            var isRefresh = IsRefresh();
            if (isRefresh)
            {
                Refresh();
            }
        }

        public void Notify(List<MessageItem> messageItems)
        {
            if (messageItems == null || messageItems.Count == 0)
            {
                return;
            }
            foreach (var item in messageItems)
            {
                this.Notify(item);
            }



        }

        protected void Refresh()
        {
            // The deadline is moved before sweeping; the keys are copied and each observer is
            // re-read, which skips ones removed meanwhile.
            _refreshTime = DateTime.Now.Add(new TimeSpan(0, 10, 0));

            var keys = _observers.Keys.ToList();
            foreach (var key in keys)
            {
                IMessageReceiveObserver observer = null;
                if (_observers.TryGetValue(key, out observer) && observer != null)
                {
                    var timeOut = observer.GetTimeOut();
                    if (timeOut < DateTime.Now)
                    {
                        //超时 则丢弃
                        _observers.TryRemove(key, out observer);
                    }
                }
            }

        }

        protected bool IsRefresh()
        {
            if (_refreshTime < DateTime.Now)
            {
                return true;
            }
            return false;
        }
    }
}

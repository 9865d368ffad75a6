/*
 * Indexes receive observers twice: by key in _observers and by user id in _userobservers, whose
 * inner dictionaries hold the same observers under the same keys. Add and both Remove overloads
 * keep the two indexes in step, and GetListByUserId and GetAllList return snapshot lists copied
 * out of them. Keys compare case-insensitively in both indexes, so "A_t_5" and "a_T_5" name one
 * observer.
 */
using Kingdee.BOS.Core.MessageCenter;
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Linq;

namespace Kingdee.BOS.App.MessageCenter.Notify
{
    /// <summary>
    /// 用户监听者集合
    /// </summary>
    public class UserMessageReceiveObserverCollection
    {
        protected ConcurrentDictionary<string, IMessageReceiveObserver> _observers;
        /// <summary>
        /// Maps a user id to that user's observers by key; an inner dictionary stays after its last
        /// observer is removed.
        /// </summary>
        protected ConcurrentDictionary<long, ConcurrentDictionary<string, IMessageReceiveObserver>> _userobservers;

        public UserMessageReceiveObserverCollection()
        {
            _userobservers = new ConcurrentDictionary<long, ConcurrentDictionary<string, IMessageReceiveObserver>>();
            _observers = new ConcurrentDictionary<string, IMessageReceiveObserver>(StringComparer.InvariantCultureIgnoreCase);
        }
        public void Add(IMessageReceiveObserver observer)
        {
            if (observer == null)
            {
                return;
            }
            var key = observer.GetKey();
            //新增一个 监听者
            var data = Get(key);
            // The first observer with a key wins: a later Add with an equal key, in any letter
            // case, is ignored and leaves both indexes untouched.
            if (data != null)
            {
                //已经存在则丢弃
                return;
            }
            _observers.TryAdd(key, observer);

            //增加用户 监听者集合
            var userId = observer.GetUserId();
            ConcurrentDictionary<string, IMessageReceiveObserver> usreObservers = null;
            var db = _userobservers.TryGetValue(userId, out usreObservers);
            // The first observer of a user creates that user's inner dictionary.
            if (!db)
            {
                usreObservers = new ConcurrentDictionary<string, IMessageReceiveObserver>(StringComparer.InvariantCultureIgnoreCase);
                _userobservers.TryAdd(userId, usreObservers);
            }
            usreObservers.TryAdd(key, observer);
        }

        public void Remove(IMessageReceiveObserver observer)
        {
            if (observer == null)
            {
                return;
            }
            // Removes by the passed observer's key and user id, even when the object stored under
            // that key is a different observer.
            var userId = observer.GetUserId();
            var key = observer.GetKey();

            IMessageReceiveObserver obj;
            _observers.TryRemove(key, out obj);


            ConcurrentDictionary<string, IMessageReceiveObserver> usreObservers = null;
            var db = _userobservers.TryGetValue(userId, out usreObservers);
            if (db)
            {
                usreObservers.TryRemove(key, out obj);
            }
        }
        public void Remove(string key)
        {
            // The stored observer is looked up first, since only it supplies the user id needed to
            // find the inner dictionary; an unknown key does nothing.
            var observer = this.Get(key);
            if (observer != null)
            {
                var userId = observer.GetUserId();
                IMessageReceiveObserver obj;
                _observers.TryRemove(key, out obj);

                ConcurrentDictionary<string, IMessageReceiveObserver> usreObservers = null;
                var db = _userobservers.TryGetValue(userId, out usreObservers);
                if (db)
                {
                    usreObservers.TryRemove(key, out obj);
                }

            }

        }

        public IMessageReceiveObserver Get(string key)
        {
            // Null or empty keys return null before the lookup, since a null key would make
            // ConcurrentDictionary throw.
            if (string.IsNullOrEmpty(key))
            {
                return null;
            }
            IMessageReceiveObserver observer;
            var db = _observers.TryGetValue(key, out observer);
            if (db)
            {
                return observer;
            }

            return null;
        }

        public List<IMessageReceiveObserver> GetListByUserId(long userId)
        {
            var observers = new List<IMessageReceiveObserver>();
            ConcurrentDictionary<string, IMessageReceiveObserver> usreObservers = null;
            var db = _userobservers.TryGetValue(userId, out usreObservers);
            if (db)
            {
                // Keys are copied first and each value is re-read, so observers removed during the
                // loop are skipped; an unknown user yields an empty list.
                var keys = usreObservers.Keys.ToList();
                foreach (var key in keys)
                {
                    IMessageReceiveObserver observer = null;
                    if (usreObservers.TryGetValue(key, out observer))
                    {
                        observers.Add(observer);
                    }
                }

            }
            return observers;
        }

        public List<IMessageReceiveObserver> GetAllList()
        {
            var observers = new List<IMessageReceiveObserver>();
            // The same copy-then-read pattern runs over every observer.
            var keys = _observers.Keys.ToList();
            foreach (var key in keys)
            {
                IMessageReceiveObserver observer = null;
                if (_observers.TryGetValue(key, out observer))
                {
                    observers.Add(observer);
                }
            }
            return observers;
        }




    }
}

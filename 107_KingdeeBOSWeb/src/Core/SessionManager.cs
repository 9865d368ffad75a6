// Kingdee.BOS.Web (own logic): the objects of one user's open pages (views, open parameters, models),
// stored under "pageId&key", and the service names registered for the pages.
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Linq;
using Kingdee.BOS.Web.Counter;

namespace Kingdee.BOS.Web.Core
{
    public class SessionManager
    {
        private readonly ConcurrentDictionary<string, object> objects = new ConcurrentDictionary<string, object>();

        private readonly ConcurrentDictionary<string, Type> services = new ConcurrentDictionary<string, Type>();

        /// <summary>The user-experience counter of the session; created on first use by the callers.</summary>
        public UECounter UECounter { get; set; }

        private static string GetKey(string pageId, string key)
        {
            return pageId + "&" + key;
        }

        public void AddService(string serviceName, Type serviceType)
        {
            services[serviceName] = serviceType;
        }

        public Type GetService(string serviceName)
        {
            Type t;
            return serviceName != null && services.TryGetValue(serviceName, out t) ? t : null;
        }

        public void Put(string pageId, string key, object value)
        {
            objects[GetKey(pageId, key)] = value;
        }

        public T GetOrAdd<T>(string pageId, string key, T value)
        {
            return (T)objects.GetOrAdd(GetKey(pageId, key), value);
        }

        public bool TryGet<T>(string pageId, string key, out T value)
        {
            object o;
            if (objects.TryGetValue(GetKey(pageId, key), out o) && o is T)
            {
                value = (T)o;
                return true;
            }
            value = default(T);
            return false;
        }

        public T Get<T>(string pageId, string key)
        {
            T value;
            TryGet<T>(pageId, key, out value);
            return value;
        }

        public void Remove(string pageId, string key)
        {
            object o;
            objects.TryRemove(GetKey(pageId, key), out o);
        }

        /// <summary>Drops every object stored for the page.</summary>
        public void ClearPageSession(string pageId)
        {
            string prefix = pageId + "&";
            foreach (string key in objects.Keys.Where(k => k.StartsWith(prefix, StringComparison.Ordinal)).ToList())
            {
                object o;
                objects.TryRemove(key, out o);
            }
        }

        /// <summary>Drops every stored object and registered service name.</summary>
        public void Clear()
        {
            objects.Clear();
            services.Clear();
        }

        /// <summary>All stored objects with their "pageId&amp;key" keys.</summary>
        public List<KeyValuePair<string, object>> GetAllObjct()
        {
            return objects.ToList();
        }

        /// <summary>Hands every stored object of type T to the release action and drops it.</summary>
        public void ReleaseAllView<T>(Action<T> release) where T : class
        {
            foreach (KeyValuePair<string, object> kv in objects.ToList())
            {
                T view = kv.Value as T;
                if (view == null)
                {
                    continue;
                }
                object o;
                objects.TryRemove(kv.Key, out o);
                release(view);
            }
        }
    }
}

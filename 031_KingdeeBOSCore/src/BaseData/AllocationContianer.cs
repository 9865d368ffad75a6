/*
 * Stores at most one value per type, keyed by the type's full name in a concurrent dictionary.
 * Callers set and read values by generic type argument; cloning copies each stored value into a
 * new container, and disposing releases disposable values and empties the store.
 */
using Kingdee.BOS.DataEntity;
using Kingdee.BOS.Util;
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;

namespace Kingdee.BOS.Core.BaseData
{
    public class AllocationContianer : IDisposable , ICloneable
    {
        private KDDConcurrentDictionaryIgnoreCase<object> _cacheItems;

        public AllocationContianer()
        {
            _cacheItems = new KDDConcurrentDictionaryIgnoreCase<object>();
        }

        public void SetValue<T>(T tValue)
        {
            // The key comes from T, not from the value's runtime type, so a value stored as a base
            // type must be read back with that same type argument.
            Type t = typeof(T);
            string key = t.FullName;
            object obj = null;
            // Any earlier entry for T is removed first so that TryAdd stores the new value instead
            // of returning false on an existing key.
            if (_cacheItems.TryGetValue(key, out obj))
            {
                _cacheItems.TryRemove(key, out obj);
            }
            _cacheItems.TryAdd(key, tValue);
        }

        public T GetValue<T>()
        {
            Type t = typeof(T);
            string key = t.FullName;
            object obj = null;
            if (_cacheItems.TryGetValue(key, out obj))
            {
                return (T)obj;
            }
            // A missing entry gives default(T): null for reference types, zero for numbers.
            return default(T);
        }

        /// <summary>
        /// 克隆
        /// </summary>
        /// <returns></returns>
        public AllocationContianer CloneByReflection()
        {
            AllocationContianer cloneObj = new AllocationContianer();
            var keys = _cacheItems.Keys;
            foreach (var key in keys)
            {
                object obj = null;
                // A key removed after the key snapshot was taken is skipped rather than copied.
                if (_cacheItems.TryGetValue(key, out obj))
                {
                    // Values implementing ICloneable copy themselves; every other value goes
                    // through ObjectUtils.CloneByReflection.
                    if (obj is ICloneable)
                    {
                        obj = (obj as ICloneable).Clone();
                    }
                    else
                    {
                        obj = ObjectUtils.CloneByReflection(obj);
                    }
                    cloneObj._cacheItems.TryAdd(key, obj);
                }
            }
            return cloneObj;
        }

        public void Dispose()
        {
            var keys = _cacheItems.Keys;
            foreach (var key in keys)
            {
                object obj = null;
                if (_cacheItems.TryGetValue(key, out obj))
                {
                    // Only values implementing IDisposable are disposed; other values are just
                    // dropped when the store is cleared.
                    var disposable = obj as IDisposable;
                    if (disposable != null)
                    {
                        disposable.Dispose();
                    }
                }
            }
            // After clearing, every GetValue call returns default(T) until new values are set.
            _cacheItems.Clear();
        }

        /// <summary>
        /// Gives the same copy as CloneByReflection, typed as object for ICloneable.
        /// </summary>
        public object Clone()
        {
            return this.CloneByReflection();
        }
    }
}

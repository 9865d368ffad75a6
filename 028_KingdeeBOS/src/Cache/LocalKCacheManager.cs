/*
 * Keeps entries in one static two-level dictionary shared by every LocalKCacheManager in the
 * process. The first level is keyed by RealRegion, which is the area plus the region, and the
 * second by cache key, so managers with the same RealRegion see the same data. Expiry is lazy:
 * Get, FindByTags and CycleChecking skip or drop entries whose time has passed, and nothing else
 * removes them. Every Put and Set overload ends in PutLocal, which keeps an optimistic version
 * counter for each key under a per-region lock. Switch gates reads and writes, but removals ignore
 * it.
 */
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Linq;

namespace Kingdee.BOS.Cache
{
    /// <summary>
    /// 进程内缓存管理器：数据按实际区域（RealRegion）保存在本进程的内存中，到期后不再返回。
    /// 它自己就是存取的实现（Svr指向自身）。
    /// </summary>
    public class LocalKCacheManager : AbstractKCacheManager
    {
        /// <summary>
        /// 一条缓存
        /// </summary>
        protected class Entry
        {
            /// <summary>
            /// Value may be null, and a stored null reads the same as a miss.
            /// </summary>
            public object Value;
            public DateTime ExpireTime;
            /// <summary>
            /// Tags holds the entry's own copy of the tags, so a caller changing its list
            /// afterwards does not change matching.
            /// </summary>
            public List<string> Tags;
            /// <summary>
            /// Version is 1 on the first write of a key and increases by one on each later write
            /// while the entry is live.
            /// </summary>
            public long Version;

            public bool IsExpired
            {
                // The check uses local time, and an entry counts as expired from the exact moment
                // it reaches ExpireTime.
                get { return DateTime.Now >= this.ExpireTime; }
            }
        }

        /// <summary>
        /// 所有区域的缓存：实际区域名 -> (键 -> 缓存)
        /// </summary>
        private static readonly ConcurrentDictionary<string, ConcurrentDictionary<string, Entry>> Regions =
            new ConcurrentDictionary<string, ConcurrentDictionary<string, Entry>>();

        /// <summary>
        /// Zero means not set. DefTimeSpan then falls back to the item setting.
        /// </summary>
        private TimeSpan defTimeSpan = TimeSpan.Zero;
        private bool logSwitch;

        public override IKCacheManager Svr
        {
            // The setter ignores its value, so Svr always points at this manager.
            get { return this; }
            set { }
        }

        public override bool LogSwitch
        {
            // Logging is on when either this manager's own flag or the factory's switch is on.
            get { return this.logSwitch || KCacheManagerFactory.Instance.LogSwitch; }
            set { this.logSwitch = value; }
        }

        /// <summary>
        /// 缓存时间：设过正值时用它，否则用缓存项设置的秒数，都没有时3600秒
        /// </summary>
        public override TimeSpan DefTimeSpan
        {
            get
            {
                // Example: with nothing set and an item Timespan of 600, entries live 10 minutes.
                // With an item Timespan of 0, they live 3600 seconds.
                if (this.defTimeSpan.TotalSeconds > 0)
                {
                    return this.defTimeSpan;
                }
                if (this.ItemSetting != null && this.ItemSetting.Timespan > 0)
                {
                    return TimeSpan.FromSeconds(this.ItemSetting.Timespan);
                }
                return TimeSpan.FromSeconds(3600d);
            }
            set { this.defTimeSpan = value; }
        }

        public override void SetDefaultRegion(string region, string area = "")
        {
            // A blank region becomes "default". For example, area "MFG" with a null region gives
            // RealRegion "MFG_default", and a blank area gives just "default".
            if (string.IsNullOrWhiteSpace(region))
            {
                region = "default";
            }
            this.DefaultRegion = region;
            this.Area = area;
            // Storage keys on RealRegion only. A manager on which this was never called uses the
            // empty-string region.
            this.RealRegion = (string.IsNullOrWhiteSpace(this.Area) ? "" : this.Area + "_") + this.DefaultRegion;
        }

        public override bool ClearRegion()
        {
            ConcurrentDictionary<string, Entry> removed;
            // Drops the whole region for every manager that shares this RealRegion. Returns false
            // when nothing was ever written there.
            return Regions.TryRemove(this.RealRegion, out removed);
        }

        public override object Clone()
        {
            // MemberwiseClone copies the field values. Stored entries live in the static Regions,
            // so the copy reads and writes the same data.
            LocalKCacheManager copy = (LocalKCacheManager)this.MemberwiseClone();
            if (this.ItemSetting != null)
            {
                // The copy receives ItemSetting.Clone() in place of the original's reference.
                copy.ItemSetting = (KCacheSetItem)this.ItemSetting.Clone();
            }
            return copy;
        }

        public override bool IsSerial
        {
            get { return false; }
        }

        public override List<string> GetObjectInfos()
        {
            if (!this.Switch)
            {
                return null;
            }
            // Returns the names of every region in the process, not the keys of this region.
            return Regions.Keys.ToList();
        }

        /// <summary>
        /// 清掉当前区域中已到期的缓存
        /// </summary>
        public override void CycleChecking()
        {
            // Only the current region is swept, and a region that was never written is left
            // uncreated.
            ConcurrentDictionary<string, Entry> store = this.GetStore(false);
            if (store == null)
            {
                return;
            }
            Entry removed;
            // Iterating a snapshot lets entries be removed during the loop.
            foreach (KeyValuePair<string, Entry> pair in store.ToList())
            {
                if (pair.Value.IsExpired)
                {
                    store.TryRemove(pair.Key, out removed);
                }
            }
        }

        public override string ServerDescription()
        {
            return string.IsNullOrWhiteSpace(this.CacheServerDescription) ? "Local memory cache" : this.CacheServerDescription;
        }

        public override IKCacheManager CreateNewInstance()
        {
            // A new instance is a clone, so it keeps the same region and therefore the same stored
            // data.
            return (IKCacheManager)this.Clone();
        }

        public override bool Put(string key, object value, List<string> tags = null)
        {
            // A null version means an unconditional write.
            object version = null;
            return this.Put(key, value, this.DefTimeSpan, tags, ref version);
        }

        public override bool Put(string key, object value, TimeSpan ts, List<string> tags = null)
        {
            object version = null;
            return this.Put(key, value, ts, tags, ref version);
        }

        public override bool Put(string key, object value, List<string> tags, ref object version)
        {
            return this.Put(key, value, this.DefTimeSpan, tags, ref version);
        }

        /// <summary>
        /// 写入缓存。version不为空时，只在它与已有缓存的版本相同（或还没有缓存）时写入；写入后version为新版本。
        /// 时间不是正数时用默认时间。
        /// </summary>
        public override bool Put(string key, object value, TimeSpan ts, List<string> tags, ref object version)
        {
            return this.PutLocal(key, value, ts, tags, ref version);
        }

        /// <summary>
        /// 写入本进程内的缓存（Put的实现，派生类写本地副本时直接用它）
        /// </summary>
        protected bool PutLocal(string key, object value, TimeSpan ts, List<string> tags, ref object version)
        {
            // A null key or a closed switch writes nothing and reports false. A null value is
            // allowed.
            if (!this.Switch || key == null)
            {
                return false;
            }
            ConcurrentDictionary<string, Entry> store = this.GetStore(true);
            if (ts.TotalSeconds <= 0)
            {
                // A zero or negative time uses DefTimeSpan.
                ts = this.DefTimeSpan;
            }
            // Locking the region's dictionary makes the version comparison and the write one step
            // for concurrent PutLocal calls. Get and Remove do not take this lock.
            lock (store)
            {
                Entry old;
                long oldVersion = 0;
                // An expired entry counts as absent, so its version restarts at 1.
                if (store.TryGetValue(key, out old) && !old.IsExpired)
                {
                    oldVersion = old.Version;
                    // Example: with the live entry at version 3, passing 2 fails and sets version
                    // to 3, while passing 3 writes the entry as version 4. A version passed for an
                    // absent key is ignored, and the write gets version 1.
                    if (version != null && Convert.ToInt64(version) != oldVersion)
                    {
                        version = oldVersion;
                        return false;
                    }
                }
                Entry entry = new Entry
                {
                    Value = value,
                    ExpireTime = DateTime.Now.Add(ts),
                    Tags = tags == null ? new List<string>() : new List<string>(tags),
                    Version = oldVersion + 1
                };
                store[key] = entry;
                version = entry.Version;
            }
            return true;
        }

        public override List<KeyValuePair<string, bool>> Put(List<KeyValuePair<string, KCacheItem>> keys, out List<KeyValuePair<string, object>> vers)
        {
            List<KeyValuePair<string, bool>> results = new List<KeyValuePair<string, bool>>();
            vers = new List<KeyValuePair<string, object>>();
            if (keys == null)
            {
                return results;
            }
            foreach (KeyValuePair<string, KCacheItem> pair in keys)
            {
                KCacheItem item = pair.Value;
                // An item's own non-empty Key wins over the pair's key.
                string key = item == null || string.IsNullOrEmpty(item.Key) ? pair.Key : item.Key;
                object version = item == null ? null : item.Version;
                // A null item still writes a null value with the default time.
                bool ok = this.Put(key, item == null ? null : item.Value, item == null ? TimeSpan.Zero : item.Timespan,
                    item == null ? null : item.Tags, ref version);
                // Results and versions come back in input order, with one element per pair.
                results.Add(new KeyValuePair<string, bool>(key, ok));
                vers.Add(new KeyValuePair<string, object>(key, version));
            }
            return results;
        }

        public override object Get(string key)
        {
            if (!this.Switch || key == null)
            {
                return null;
            }
            ConcurrentDictionary<string, Entry> store = this.GetStore(false);
            Entry entry;
            if (store == null || !store.TryGetValue(key, out entry))
            {
                return null;
            }
            if (entry.IsExpired)
            {
                // An expired entry is removed on read, so it is not found again.
                store.TryRemove(key, out entry);
                return null;
            }
            return entry.Value;
        }

        public override T Get<T>(string key)
        {
            // Because of the "as" conversion, a value of another type reads as null.
            return this.Get(key) as T;
        }

        public override List<KeyValuePair<string, object>> GetByTags(List<string> tags, GetBy by)
        {
            return this.FindByTags(tags, by).Select(p => new KeyValuePair<string, object>(p.Key, p.Value.Value)).ToList();
        }

        public override bool Remove(string key)
        {
            // Removal does not check Switch, so it works while the cache is switched off.
            return this.RemoveLocal(key);
        }

        /// <summary>
        /// 删除本进程内的缓存（Remove的实现）
        /// </summary>
        protected bool RemoveLocal(string key)
        {
            ConcurrentDictionary<string, Entry> store = this.GetStore(false);
            Entry removed;
            return store != null && key != null && store.TryRemove(key, out removed);
        }

        public override List<KeyValuePair<string, bool>> Remove(List<string> keys)
        {
            // A null list gives an empty result.
            return (keys ?? new List<string>()).Select(k => new KeyValuePair<string, bool>(k, this.Remove(k))).ToList();
        }

        public override List<KeyValuePair<string, bool>> RemoveByTags(List<string> tags, GetBy by)
        {
            // Only live entries that match are removed. Expired ones stay until a read or
            // CycleChecking drops them.
            return this.FindByTags(tags, by).Select(p => new KeyValuePair<string, bool>(p.Key, this.RemoveLocal(p.Key))).ToList();
        }

        public override bool Set<T>(string key, T value, List<string> tags = null)
        {
            // Set and Put are the same operation. The generic parameter only fixes the value's
            // static type.
            return this.Put(key, value, tags);
        }

        public override bool Set<T>(string key, T value, TimeSpan ts, List<string> tags = null)
        {
            return this.Put(key, value, ts, tags);
        }

        public override bool Set<T>(string key, T value, List<string> tags, ref object version)
        {
            return this.Put(key, value, tags, ref version);
        }

        public override bool Set<T>(string key, T value, TimeSpan ts, List<string> tags, ref object version)
        {
            return this.Put(key, value, ts, tags, ref version);
        }

        /// <summary>
        /// 当前区域中按标签匹配、未到期的缓存
        /// </summary>
        private List<KeyValuePair<string, Entry>> FindByTags(List<string> tags, GetBy by)
        {
            List<KeyValuePair<string, Entry>> found = new List<KeyValuePair<string, Entry>>();
            ConcurrentDictionary<string, Entry> store = this.GetStore(false);
            // No tags, a closed switch or an unwritten region gives an empty list.
            if (!this.Switch || store == null || tags == null || tags.Count == 0)
            {
                return found;
            }
            // Enumerating a ConcurrentDictionary tolerates concurrent writes, but entries added
            // during the loop may be missed.
            foreach (KeyValuePair<string, Entry> pair in store)
            {
                if (pair.Value.IsExpired)
                {
                    continue;
                }
                // GetBy.All needs every requested tag, and any other value needs one. For example,
                // requesting "a" and "b" on an entry tagged only "a" fails under All and matches
                // otherwise.
                bool match = by == GetBy.All
                    ? tags.All(t => pair.Value.Tags.Contains(t))
                    : tags.Any(t => pair.Value.Tags.Contains(t));
                if (match)
                {
                    found.Add(pair);
                }
            }
            return found;
        }

        private ConcurrentDictionary<string, Entry> GetStore(bool create)
        {
            string region = this.RealRegion ?? string.Empty;
            // Writes create the region. Reads return null for an unseen region so that they never
            // allocate one.
            if (create)
            {
                return Regions.GetOrAdd(region, r => new ConcurrentDictionary<string, Entry>());
            }
            ConcurrentDictionary<string, Entry> store;
            return Regions.TryGetValue(region, out store) ? store : null;
        }
    }
}

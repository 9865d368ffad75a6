/*
 * Caches objects in Redis and can also keep a copy in this process through LocalKCacheManager.
 * Every Redis call goes through Execute. Execute asks RCacheManagerFactory which node owns the
 * region and returns a fallback value when there is no node or the call throws; in that case Put
 * and the tag methods use the local cache instead. Each entry is stored as a serialized Stored
 * record with its own per-key version, used for optimistic writes. Every write also increments a
 * region-wide counter, and UpdateVersion compares that counter with SyncedVersions to clear this
 * process's copies once the region has changed.
 */
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Runtime.Serialization.Formatters.Binary;
using System.Text;
using Kingdee.BOS.Log;
using ServiceStack.Redis;

namespace Kingdee.BOS.Cache
{
    /// <summary>
    /// Redis缓存管理器。数据存在区域所在的Redis节点上：键 KC:区域:键，标签集合 KCT:区域:标签，
    /// 区域版本 KCV:区域（每次写入、删除加一）。值用二进制序列化，须可序列化。
    /// 使用本地缓存时，读到的数据在本进程内另存一份，按区域版本定期校验（见AsyncRedisVersionManager），
    /// 版本变化则清掉本地副本。区域没有可用节点时只用本地缓存。
    /// </summary>
    public class RCacheManager : LocalKCacheManager, IRCacheManager
    {
        /// <summary>
        /// This record is what Redis holds for each key. The tags are stored with the value so Get
        /// can rebuild the local entry with the same tags. Version counts writes to this one key
        /// and starts at 1.
        /// </summary>
        [Serializable]
        private class Stored
        {
            public object Value;
            public List<string> Tags;
            public long Version;
        }

        /// <summary>
        /// 各区域最后同步到的Redis版本
        /// </summary>
        private static readonly ConcurrentDictionary<string, string> SyncedVersions = new ConcurrentDictionary<string, string>();

        private readonly bool useLocalCache;
        private readonly bool closeClientFlag;
        /// <summary>
        /// This connection is kept between calls only when closeClientFlag is false. clientPath
        /// records the node it points to, so Execute reconnects when the region maps to a different
        /// node.
        /// </summary>
        private RedisClient client;
        private RCachePath clientPath;

        /// <param name="useLocalCache">是否在本进程内保留副本</param>
        /// <param name="closeClientFlag">是否每次操作后关闭连接（否则连接保留到Dispose）</param>
        public RCacheManager(bool useLocalCache, bool closeClientFlag)
        {
            this.useLocalCache = useLocalCache;
            this.closeClientFlag = closeClientFlag;
        }

        /// <summary>
        /// 跟随Redis缓存总开关
        /// </summary>
        public override bool Switch
        {
            // The setter does nothing, so only the factory-wide switch turns this manager on or
            // off.
            get { return RCacheManagerFactory.Instance.Switch; }
            set { }
        }

        public override bool IsSerial
        {
            get { return true; }
        }

        public override string ServerDescription()
        {
            // GetPath returns null both when no node is alive and when the factory throws.
            RCachePath path = this.GetPath();
            return path == null ? "Redis cache (no node available)" : string.Format("Redis cache {0}:{1}", path.Host, path.Port);
        }

        public override IKCacheManager CreateNewInstance()
        {
            // The new instance copies the settings and shares the static SyncedVersions map, but
            // it opens its own connection on first use.
            RCacheManager manager = new RCacheManager(this.useLocalCache, this.closeClientFlag);
            manager.SetDefaultRegion(this.DefaultRegion, this.Area);
            manager.LogSwitch = this.LogSwitch;
            return manager;
        }

        public override object Clone()
        {
            return this.CreateNewInstance();
        }

        public void UpdateVersion()
        {
            // The version is null when there is no node or Redis fails, so a change from a number
            // to null also counts as a change.
            string version = this.Execute(c => c.GetValue(this.VersionKey), (string)null, false);
            string synced;
            // The first call for a region only records the version. For example, if "7" was synced
            // and Redis now holds "9", the local copy of the region is cleared and "9" is stored.
            if (SyncedVersions.TryGetValue(this.RealRegion, out synced) && synced != version)
            {
                base.ClearRegion();
            }
            SyncedVersions[this.RealRegion] = version;
        }

        public override object Get(string key)
        {
            if (!this.Switch || key == null)
            {
                return null;
            }
            if (this.useLocalCache)
            {
                // The region is handed to AsyncRedisVersionManager before the local copy is read.
                AsyncRedisVersionManager.Instance().AsyncVersion(this.Area, this.DefaultRegion, this.RealRegion);
                object local = base.Get(key);
                if (local != null)
                {
                    return local;
                }
            }
            // A missing node, a Redis failure and an absent key all give null here.
            Stored stored = this.Execute(c => Deserialize(c.Get(this.DataKey(key))), (Stored)null, this.useLocalCache);
            if (stored == null)
            {
                // Without local caching the local store is still checked, because Put writes there
                // when no node is available. With local caching a Redis miss is final, since the
                // local copy was already checked.
                return this.useLocalCache ? null : base.Get(key);
            }
            if (this.useLocalCache)
            {
                object localVersion = null;
                // The local copy gets DefTimeSpan rather than the lifetime left in Redis, and its
                // local version is discarded.
                this.PutLocal(key, stored.Value, this.DefTimeSpan, stored.Tags, ref localVersion);
            }
            return stored.Value;
        }

        public override bool Put(string key, object value, TimeSpan ts, List<string> tags, ref object version)
        {
            if (!this.Switch || key == null)
            {
                return false;
            }
            if (ts.TotalSeconds <= 0)
            {
                ts = this.DefTimeSpan;
            }
            // The caller's version is copied into a local because a ref parameter cannot be used
            // inside a lambda.
            object expected = version;
            long newVersion = -1;
            bool written = this.Execute(c =>
            {
                Stored old = Deserialize(c.Get(this.DataKey(key)));
                long oldVersion = old == null ? 0 : old.Version;
                // Only a non-null version checked against an existing entry can fail. Example: the
                // caller holds 3 and Redis holds 4, so nothing is written, version becomes 4 and
                // Put returns false. A missing entry always accepts the write, with version 1.
                if (expected != null && old != null && Convert.ToInt64(expected) != oldVersion)
                {
                    newVersion = oldVersion;
                    return false;
                }
                // The tags are copied, so later changes to the caller's list do not change what is
                // stored.
                Stored stored = new Stored { Value = value, Tags = tags == null ? new List<string>() : new List<string>(tags), Version = oldVersion + 1 };
                c.Set(this.DataKey(key), Serialize(stored), ts);
                foreach (string tag in stored.Tags)
                {
                    // Tag sets only ever gain keys here. A key that expires stays listed, and
                    // GetByTags skips keys whose entry is gone.
                    c.AddItemToSet(this.TagKey(tag), key);
                }
                // Increments the region counter so that other processes drop their local copies of
                // this region.
                c.IncrementValue(this.VersionKey);
                newVersion = stored.Version;
                return true;
            }, false, true);
            // The local copy is replaced whenever local caching is on. When no node is available
            // it is the only store, and its result and version are returned instead.
            if (this.useLocalCache || !this.HasNode)
            {
                object localVersion = null;
                this.RemoveLocal(key);
                bool local = this.PutLocal(key, value, ts, tags, ref localVersion);
                if (!this.HasNode)
                {
                    version = localVersion;
                    return local;
                }
            }
            // newVersion stays -1 when the lambda never ran or threw, and the caller's version is
            // then left unchanged.
            if (newVersion >= 0)
            {
                version = newVersion;
            }
            return written;
        }

        public override bool Remove(string key)
        {
            if (key == null)
            {
                return false;
            }
            bool removed = this.Execute(c =>
            {
                bool existed = c.Remove(this.DataKey(key));
                // The counter is incremented even when the key did not exist.
                c.IncrementValue(this.VersionKey);
                return existed;
            }, false, true);
            // RemoveLocal runs first, so the local copy is removed even when Redis fails. The
            // result is true if either store held the key.
            return this.RemoveLocal(key) || removed;
        }

        public override List<KeyValuePair<string, object>> GetByTags(List<string> tags, GetBy by)
        {
            if (!this.Switch || tags == null || tags.Count == 0)
            {
                return new List<KeyValuePair<string, object>>();
            }
            // With no node, all tagged data lives in the local store.
            if (!this.HasNode)
            {
                return base.GetByTags(tags, by);
            }
            return this.Execute(c =>
            {
                List<KeyValuePair<string, object>> found = new List<KeyValuePair<string, object>>();
                // Keys listed under a tag whose entry has expired, or does not deserialize to
                // Stored, are left out.
                foreach (string key in this.FindKeys(c, tags, by))
                {
                    Stored stored = Deserialize(c.Get(this.DataKey(key)));
                    if (stored != null)
                    {
                        found.Add(new KeyValuePair<string, object>(key, stored.Value));
                    }
                }
                return found;
            }, new List<KeyValuePair<string, object>>(), true);
        }

        public override List<KeyValuePair<string, bool>> RemoveByTags(List<string> tags, GetBy by)
        {
            if (tags == null || tags.Count == 0)
            {
                return new List<KeyValuePair<string, bool>>();
            }
            // Local copies are removed first, so they are removed even when Redis is unreachable.
            // With no node the returned list is empty, even though local entries were removed.
            base.RemoveByTags(tags, by);
            if (!this.HasNode)
            {
                return new List<KeyValuePair<string, bool>>();
            }
            return this.Execute(c =>
            {
                List<KeyValuePair<string, bool>> results = new List<KeyValuePair<string, bool>>();
                foreach (string key in this.FindKeys(c, tags, by))
                {
                    results.Add(new KeyValuePair<string, bool>(key, c.Remove(this.DataKey(key))));
                }
                // With All, only keys that carry every tag are deleted, so the tag sets may still
                // list other live keys and are kept. In any other mode every listed key is deleted
                // and the sets are dropped.
                if (by != GetBy.All)
                {
                    c.RemoveAll(tags.Select(t => this.TagKey(t)));
                }
                c.IncrementValue(this.VersionKey);
                return results;
            }, new List<KeyValuePair<string, bool>>(), true);
        }

        public override bool ClearRegion()
        {
            base.ClearRegion();
            return this.Execute(c =>
            {
                // Data and tag keys are found by pattern. The version key has a different prefix,
                // so it survives and is incremented instead.
                List<string> keys = c.SearchKeys("KC:" + this.RealRegion + ":*");
                keys.AddRange(c.SearchKeys("KCT:" + this.RealRegion + ":*"));
                c.RemoveAll(keys);
                c.IncrementValue(this.VersionKey);
                return true;
            }, false, true);
        }

        public override void Dispose()
        {
            // Only the kept connection is released here; with closeClientFlag each call has
            // already closed its own.
            if (this.client != null)
            {
                this.client.Dispose();
                this.client = null;
            }
        }

        /// <summary>
        /// Looks the node up on every access, so the answer follows node failures and recoveries.
        /// </summary>
        private bool HasNode
        {
            get { return this.GetPath() != null; }
        }

        private string DataKey(string key)
        {
            return "KC:" + this.RealRegion + ":" + key;
        }

        private string TagKey(string tag)
        {
            return "KCT:" + this.RealRegion + ":" + tag;
        }

        private string VersionKey
        {
            get { return "KCV:" + this.RealRegion; }
        }

        /// <summary>
        /// Example: tag a lists {k1,k2} and tag b lists {k2,k3}. All yields {k2}; any other mode
        /// yields {k1,k2,k3}. The first tag's set seeds the result in every mode.
        /// </summary>
        private IEnumerable<string> FindKeys(IRedisClient c, List<string> tags, GetBy by)
        {
            HashSet<string> keys = null;
            foreach (string tag in tags)
            {
                HashSet<string> members = c.GetAllItemsFromSet(this.TagKey(tag));
                if (keys == null)
                {
                    keys = members;
                }
                else if (by == GetBy.All)
                {
                    keys.IntersectWith(members);
                }
                else
                {
                    keys.UnionWith(members);
                }
            }
            return keys ?? new HashSet<string>();
        }

        private RCachePath GetPath()
        {
            try
            {
                // A null Area is passed as an empty string, and any exception is treated as having
                // no available node.
                return RCacheManagerFactory.Instance.GetCachePath(this.Area ?? string.Empty, this.DefaultRegion);
            }
            catch (Exception)
            {
                return null;
            }
        }

        /// <summary>
        /// 在区域所在节点上执行；没有可用节点或Redis出错时返回fallback（出错时记日志）
        /// </summary>
        private T Execute<T>(Func<IRedisClient, T> action, T fallback, bool logError)
        {
            // Without a node the action never runs and nothing is logged.
            RCachePath path = this.GetPath();
            if (path == null)
            {
                return fallback;
            }
            RedisClient current = null;
            try
            {
                // A new connection is opened when connections are not kept, none is open yet, or
                // the region now maps to a different node object. The old connection is closed
                // first.
                if (this.closeClientFlag || this.client == null || this.clientPath != path)
                {
                    if (this.client != null)
                    {
                        this.client.Dispose();
                        this.client = null;
                    }
                    current = new RedisClient(path.Host, path.Port);
                    current.Password = string.IsNullOrEmpty(path.Password) ? null : path.Password;
                    if (!this.closeClientFlag)
                    {
                        this.client = current;
                        this.clientPath = path;
                    }
                }
                else
                {
                    current = this.client;
                }
                return action(current);
            }
            catch (Exception ex)
            {
                if (logError || this.LogSwitch)
                {
                    Logger.Error("RCacheManager", string.Format("Redis缓存操作失败（区域{0}）。", this.RealRegion), ex);
                }
                // A kept connection that failed is dropped so the next call reconnects; a per-call
                // connection is closed in finally instead.
                if (current != null && current == this.client)
                {
                    this.client = null;
                    current.Dispose();
                }
                return fallback;
            }
            finally
            {
                if (this.closeClientFlag && current != null)
                {
                    current.Dispose();
                }
            }
        }

        private static byte[] Serialize(Stored stored)
        {
            using (MemoryStream stream = new MemoryStream())
            {
                new BinaryFormatter().Serialize(stream, stored);
                return stream.ToArray();
            }
        }

        private static Stored Deserialize(byte[] data)
        {
            // Absent or empty data reads as no entry, and data of any other type also yields null
            // through the as cast.
            if (data == null || data.Length == 0)
            {
                return null;
            }
            using (MemoryStream stream = new MemoryStream(data))
            {
                return new BinaryFormatter().Deserialize(stream) as Stored;
            }
        }
    }
}

/*
 * Stores a dictionary in the shared cache under a generated or given id, so the id can be passed
 * around instead of the data in a query string. The data is served back only within a time window
 * and only to a limited number of distinct readers. SetData bundles the data with metadata:
 * creation time in Unix seconds, lifetime, read limit, list of readers and a session flag. GetData
 * checks that metadata, records the reader and rewrites the entry, and ClearData removes it early.
 * All three build the same prefixed key in one cache area and region.
 */
using Kingdee.BOS.Log;
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Web;

namespace Kingdee.BOS.Util
{
    /// <summary>
    /// 时限数据保护类用于替代QueryString安全传输数据的操作
    /// 设定有效时限（单步操作超时）和访问次数（免刷新误操作被多次获取）
    /// </summary>
    public class TimeLimitedDataProtector
    {
        /// <summary>
        /// Prefixed to each id to form the cache key that SetData, GetData and ClearData all
        /// rebuild.
        /// </summary>
        private const string CACHE_KEY = "DataProtector_";
        private const string REGION = "Kingdee.BOS.Util";
        private const string AREA = "TimeLimitedDataProtector";

        /// <summary>
        /// 设置时限数据
        /// </summary>
        /// <param name="data">数据集合</param>
        /// <param name="expTime">超时时间(秒)</param>
        /// <param name="maxTimesUsed">最大获取次数</param>
        /// <param name="ignoreSameSession">忽略相同Session的次数计数</param>
        /// <returns>进入限时保护区的key</returns>
        public static string SetData(Dictionary<string, object> data, int expTime = 180, int maxTimesUsed = -1, bool ignoreSameSession = true)
            => SetData(null, data, expTime, maxTimesUsed, ignoreSameSession);

        /// <summary>
        /// A blank customDataId gets a new GUID, which is what the caller must keep to read the
        /// data back. Null data stores nothing and returns null.
        /// </summary>
        public static string SetData(string customDataId, Dictionary<string, object> data, int expTime = 180, int maxTimesUsed = -1, bool ignoreSameSession = true)
        {
            if(data == null) return null;

            ConcurrentDictionary<string, object> cacheValue = new ConcurrentDictionary<string, object>();
            // Unix time in seconds as a double; GetData recomputes "now" with the same formula
            // before comparing.
            double now = (DateTime.UtcNow - new DateTime(1970, 1, 1, 0, 0, 0, DateTimeKind.Utc)).TotalSeconds;

            // Metas
            string id = string.IsNullOrWhiteSpace(customDataId) ? Guid.NewGuid().ToString() : customDataId; ;
            cacheValue["Id"] = id;
            cacheValue["CreatedTime"] = now;
            cacheValue["ExpTime"] = expTime;
            // -1 means no read limit; 0 lets no reader through, because the first check finds 0 <=
            // 0 and clears the entry.
            cacheValue["MaxTimesUsed"] = maxTimesUsed;
            cacheValue["SessionIdsUsed"] = new List<string>();
            cacheValue["IgnoreSameSession"] = ignoreSameSession;
            // Data
            cacheValue["Data"] = data;

            string cacheKeyId = CACHE_KEY + id;
            // expTime is in seconds, so the default 180 gives a three-minute cache lifetime.
            TimeSpan expiration = new TimeSpan(0, 0, expTime);

            CacheUtil.SetCache(AREA, REGION, cacheKeyId, cacheValue, expiration);

            return id;
        }

        /// <summary>
        /// Returns the data, or null when the id is blank, the entry is missing or outside its
        /// window, the read limit is used up, or anything throws; every null case except a blank id
        /// is logged.
        /// </summary>
        public static Dictionary<string, object> GetData(string id, string sessionId = null)
        {
            try
            {
                if(string.IsNullOrWhiteSpace(id)) return null;
                string cacheKeyId = CACHE_KEY + id;

                ConcurrentDictionary<string, object> cacheValue = CacheUtil.GetCache(AREA, REGION, cacheKeyId) as ConcurrentDictionary<string,object>;
                if (cacheValue is object)
                {
                    // 通过缓存cahche的expiration控制
                    double createdTime = Convert.ToDouble(cacheValue["CreatedTime"]);
                    int expTime = Convert.ToInt32(cacheValue["ExpTime"]);
                    double now = (DateTime.UtcNow - new DateTime(1970, 1, 1, 0, 0, 0, DateTimeKind.Utc)).TotalSeconds;
                    // The window is checked against the stored CreatedTime because the rewrite
                    // below passes the full expTime to the cache again; this check is what keeps a
                    // late read from extending the data's life.
                    if(createdTime <= now && now <= createdTime + expTime)
                    {
                        // 数据可获取
                        bool ignoreSameSession = Convert.ToBoolean( cacheValue["IgnoreSameSession"] );
                        int maxTimesUsed = Convert.ToInt32(cacheValue["MaxTimesUsed"]);
                        List<String> sessionIdsUsed = (cacheValue["SessionIdsUsed"] == null)?new List<String>(): cacheValue["SessionIdsUsed"] as List<String>;

                        // Without a caller-supplied session id, the current web request's session
                        // id is used when one exists.
                        if (ObjectUtils.IsNullOrEmptyOrWhiteSpace(sessionId))
                        {
                            HttpContext current = HttpContext.Current;
                            sessionId = current != null && current.Session != null && current.Session.SessionID!=null?current.Session.SessionID:null;
                        }
                        // With ignoreSameSession on, a known session is counted once and may read
                        // again. Otherwise, or when no session is known, a fresh GUID makes every
                        // read count as a new reader.
                        sessionId = ignoreSameSession && !ObjectUtils.IsNullOrEmptyOrWhiteSpace(sessionId) ? sessionId : Guid.NewGuid().ToString();
                        // Example with maxTimesUsed 2: sessions A and B are recorded at counts 0
                        // and 1; session C finds count 2, so the entry is cleared and null
                        // returned, and A then gets nothing either. Readers already in the list
                        // skip this block.
                        if (maxTimesUsed > -1 && !sessionIdsUsed.Contains(sessionId))
                        {
                            int hittedCount = sessionIdsUsed.Count;
                            if (maxTimesUsed <= hittedCount)
                            {
                                // 达到获取次数限制后删除已有缓存
                                CacheUtil.ClearCache(AREA, REGION, cacheKeyId);
                                Logger.Error("BOS", $"TimeLimitedDataProtector.GetData: ID={id} 已超出获取次数{maxTimesUsed}限制, 相同Session{(ignoreSameSession?"不":"")}加入计数", null);
                                return null;
                            }
                            else
                            {
                                // 再取数据的同时记录取的sessionId
                                TimeSpan expiration = new TimeSpan(0, 0, expTime);
                                // The updated reader list is written back into the entry, and the
                                // whole entry is stored again so later reads see it.
                                sessionIdsUsed.Add(sessionId);
                                cacheValue["SessionIdsUsed"] = sessionIdsUsed;
                                CacheUtil.SetCache(AREA, REGION, cacheKeyId, cacheValue, expiration);
                            }
                        }

                        return cacheValue["Data"] as Dictionary<string, object>;
                    }
                    else
                    {
                        Logger.Error("BOS", $"TimeLimitedDataProtector.GetData: ID={id} 获取数据已超时（限时设置{expTime/60}分钟）", null);
                        return null;
                    }
                }
                else
                {
                    Logger.Error("BOS", $"TimeLimitedDataProtector.GetData: ID={id} 对应id的cache为null", null);
                    return null;
                }
            }
            catch(Exception ex)
            {
                Logger.Error("BOS", $"TimeLimitedDataProtector.GetData: ID={id} - 错误:{ex.Message}", ex);
                return null;
            }
        }

        /// <summary>
        /// Removes the entry before its time runs out; blank ids are ignored.
        /// </summary>
        public static void ClearData(string id)
        {
            if(string.IsNullOrWhiteSpace(id) ) return;

            string cacheKeyId = CACHE_KEY + id;
            CacheUtil.ClearCache(AREA, REGION, cacheKeyId);
        }
    }
}

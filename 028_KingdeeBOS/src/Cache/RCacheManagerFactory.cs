/*
 * Provides one shared factory that reads Redis cache settings from a configuration file and hands
 * out cache managers: Redis-backed ones when the switch is on, otherwise ones from
 * KCacheManagerFactory. The private constructor calls InitSetting, keeps the enabled nodes that
 * have both a host and a port, and builds a RedisServiceMonitor. The monitor builds a node locator
 * from the nodes not marked Dead and starts a heartbeat timer if any node is Dead. GetCachePath
 * joins area and region into one key and asks the monitor which node serves it. ClearAllCache
 * bypasses the monitor and empties each enabled node directly.
 */
using Kingdee.BOS.Log;
using Kingdee.BOS.Util;
using ServiceStack.Redis;
using System;
using System.Collections.Generic;
using System.Configuration;
using System.Linq;
namespace Kingdee.BOS.Cache
{
public class RCacheManagerFactory
    {
        private const string RAMgerRegion = "RAMgerRegion";

        /// <summary>
        /// 配置器
        /// </summary>
        private RCacheSetting _setting;
        /// <summary>
        /// Configuration opened by InitSetting; the constructor passes it on to the
        /// RedisServiceMonitor.
        /// </summary>
        private Configuration _cacheConfig;

        /// <summary>
        /// Filled only by the constructor, with nodes that are switched on and have both a host and
        /// a port.
        /// </summary>
        private List<RCachePath> listNodes = new List<RCachePath>();

        /// <summary>
        /// Volatile so the unlocked null check in Instance sees a fully published instance.
        /// </summary>
        private static volatile RCacheManagerFactory Ins = null;
        /// <summary>
        /// Shared by Instance and InitSetting. InitSetting runs inside Instance's lock on the same
        /// thread, and the same thread may take a Monitor lock again.
        /// </summary>
        private static object _lockObj = new object();

        private RedisServiceMonitor _redisServiceMonitor;

        /// <summary>
        /// Redis 开关
        /// KCache.config的Switch配置项即为该开关
        /// </summary>
        public bool Switch
        {
            get
            {
                if (_setting == null)
                    return false;
                return this._setting.Switch;
            }
            set
            {
                // Dereferences _setting without a check; the constructor sets this only after
                // confirming _setting is not null.
                this._setting.Switch = value;
            }
        }

        public bool LogSwitch
        {
            get
            {
                if (this._setting == null)
                {
                    return false;
                }
                // The comparison ignores case, so "on" or "On" also turns logging on.
                return this._setting.LogSwitch.ToUpperInvariant() == "ON";
            }
        }

        private RCacheManagerFactory()
        {
            this.InitSetting();
            // If settings failed to load or the switch is off, no monitor is created and
            // _redisServiceMonitor stays null.
            if (this._setting != null && Switch && this._setting.CachePaths != null)
            {
                foreach (RCachePath cachePath in _setting.CachePaths)
                {
                    if (!cachePath.Switch || ObjectUtils.IsNullOrEmptyOrWhiteSpace(cachePath.Host) || ObjectUtils.IsNullOrEmptyOrWhiteSpace(cachePath.Port))
                    {
                        Logger.Info("RedisSessionlessCacheManager", "KCache.config配置文件没有定义缓存服务器地址或端口。");
                        continue;
                    }
                    listNodes.Add(cachePath);
                }
                if (listNodes.Count == 0)
                {
                    Logger.Info("RedisSessionlessCacheManager", "KCache.config配置文件缓存服务器节点配置不正确。");
                    // Turning the switch off makes GetCacheManager fall back to
                    // KCacheManagerFactory.
                    Switch = false;
                    return;
                }

                _redisServiceMonitor = new RedisServiceMonitor(_cacheConfig, listNodes, this._setting.HeartbeatInterval);

                var watchNodes = listNodes.Where(p => p.WatchStatus != RCachePath.enum_WatchStatus.Dead).ToList();
                if (watchNodes.Count > 0)
                {
                    //如果存在可用的节点，则建立对应的Redis节点池
                    _redisServiceMonitor.BuilderNodeLocator(watchNodes);
                }

                // For example, with 3 valid nodes of which 1 is Dead, 2 differs from 3, so the
                // timer starts.
                if (watchNodes.Count != listNodes.Count)
                {
                    //如果存在不可用节点，最开始就来监控它们
                    _redisServiceMonitor.StartExcuteHeartbeatTimer();
                }
            }
        }


        /// <summary>
        /// Does nothing when the constructor created no monitor.
        /// </summary>
        public void Watch()
        {
            if (_redisServiceMonitor != null)
            {
                this._redisServiceMonitor.Watch();
            }
        }

        internal RCachePath GetCachePath(string area, string region)
        {
            region.Replace(".", "_");
            area.Replace(".", "_");

            // For example, area "A" and region "R" give the key "A_R".
            var realRegion = GetRealRegion(area, region);
            var path = _redisServiceMonitor.GetCachePath(realRegion);
            return path;
        }

        /// <summary>
        /// 获取缓存管理器实例
        /// </summary>
        public static RCacheManagerFactory Instance
        {
            get
            {
                if (Ins == null)
                {
                    lock (_lockObj)
                    {
                        if (Ins == null)
                        {
                            Ins = new RCacheManagerFactory();
                        }
                    }
                }
                return Ins;
            }
        }

        /// <summary>
        /// 初始化
        /// </summary>
        private void InitSetting()
        {
            if (_setting == null)
            {
                lock (_lockObj)
                {
                    ExeConfigurationFileMap filemap = null;
                    try
                    {
                        if (_setting == null)
                        {
                            // First tries the application's own config file in the base directory,
                            // named after the app domain's friendly name plus ".config".
                            string configPath = AppDomain.CurrentDomain.BaseDirectory + AppDomain.CurrentDomain.FriendlyName + ".config";
                            filemap = new ExeConfigurationFileMap();
                            filemap.ExeConfigFilename = configPath;
                            _cacheConfig = ConfigurationManager.OpenMappedExeConfiguration(filemap, ConfigurationUserLevel.None);
                            // GetSection returns null when the section is absent, which sends the
                            // code on to the second location.
                            this._setting = (RCacheSetting)_cacheConfig.GetSection(RCacheSetting.SectionName);
                        }
                        //取不到，则从BosWeb目录读配置
                        if (_setting == null)
                        {
                            string configPath = this.GetPathParent(this.GetPathParent(this.GetType().Assembly.CodeBase)) + @"\APP_DATA\KCache.config";
                            filemap = new ExeConfigurationFileMap();
                            filemap.ExeConfigFilename = configPath;
                            _cacheConfig = ConfigurationManager.OpenMappedExeConfiguration(filemap, ConfigurationUserLevel.None);

                            this._setting = (RCacheSetting)_cacheConfig.GetSection(RCacheSetting.SectionName);
                        }
                    }
                    catch (Exception ex)
                    {
                        CacheUtil.WriteExceptionLog(ex);
                    }
                    finally
                    {
                        filemap = null;
                    }
                }
            }
        }


        private string GetPathParent(string path)
        {
            string key = path.Replace("\\", "/").Replace("file:///", "");
            var arrKey = key.Split("/".ToCharArray());
            //如果将最后排除后大于1，则去掉上个以为目录, 否则等于根目录
            if (arrKey.Length > 1)
            {
                // Cuts the last segment and its slash. For "C:/site/bin/x.dll", that removes 5 + 1
                // characters and leaves "C:/site/bin".
                key = key.Substring(0, key.Length - arrKey[arrKey.Length - 1].Length - 1);
            }
            key = key.Replace("/", "\\");
            return key;
        }


        /// <summary>
        /// 获取实际的缓存分区
        /// </summary>
        string GetRealRegion(string area, string region)
        {
            // When area is blank, only the region is used: area "" and region "R" give "R".
            return (string.IsNullOrWhiteSpace(area) ? "" : (area + "_")) + region;
        }


        public void ClearAllCache()
        {
            try
            {
                // Applies the constructor's node filter, but to the raw settings rather than
                // listNodes. It opens a fresh client for each node, and the first exception ends
                // the loop for the remaining nodes.
                if (this._setting != null && this.Switch && this._setting.CachePaths != null)
                {
                    foreach (RCachePath path in this._setting.CachePaths)
                    {
                        if (!path.Switch || ObjectUtils.IsNullOrEmptyOrWhiteSpace(path.Host) || ObjectUtils.IsNullOrEmptyOrWhiteSpace(path.Port))
                        {
                            continue;
                        }
                        using (IRedisClient redisClient = new RedisClient(path.Host, path.Port))
                        {
                            var keys = redisClient.GetAllKeys();
                            if (keys != null && keys.Count > 0)
                            {
                                redisClient.RemoveAll(keys);
                            }
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                Logger.Error("ClearAllCache", "清除Redis缓存失败。", ex);
            }
        }

        public List<string> GetAllRegion(string area)
        {
           return new List<string>();
        }

        public Kingdee.BOS.Cache.IKCacheManager GetCacheManager(string region, string area)
        {
            // Defaults to no local cache and closeClientFlag true.
            return GetCacheManager(region, area, false, true);
        }

        public Kingdee.BOS.Cache.IKCacheManager GetCacheManager(string region, string area, bool useLocalCache, bool closeClientFlag)
        {
            if (Switch)
            {
                // Created fresh on every call; the two flags are passed through to RCacheManager
                // unchanged.
                RCacheManager rCache = new RCacheManager(useLocalCache, closeClientFlag);
                rCache.SetDefaultRegion(region, area);
                rCache.LogSwitch = LogSwitch;
                return rCache;
            }
            // Used whenever the switch is off, including after a failed settings load or when no
            // valid node was found.
            return KCacheManagerFactory.Instance.GetCacheManager(region, area);
        }
    }
}

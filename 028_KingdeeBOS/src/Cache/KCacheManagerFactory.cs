/*
 * A process-wide singleton reads the KCacheSetting section once, on first access, and keeps it for
 * the life of the process. Each GetCacheManager call builds a new manager. It takes the configured
 * cache type, creates that type's manager class by reflection, falls back to LocalKCacheManager,
 * and gives the manager an item setting in which the global, type and item switches are combined.
 * Because managers are new objects, settings a caller changes on one manager stay with that
 * manager. Changes to the configuration file take effect only in a new process.
 */
using System;
using System.Configuration;
using Kingdee.BOS.Log;
using Kingdee.BOS.Util;

namespace Kingdee.BOS.Cache
{
    /// <summary>
    /// 本地缓存管理器工厂。配置取自宿主进程配置文件或站点APP_DATA\KCache.config中的KCacheSetting节：
    /// CacheTypeID指定所用的缓存类型，类型的Type为缓存管理器类（缺省为进程内的LocalKCacheManager），
    /// 类型下的Item按区域（ID）给出开关和缓存秒数。没有配置时缓存打开，每项缓存3600秒。
    /// </summary>
    public class KCacheManagerFactory
    {
        /// <summary>
        /// Expiry time in seconds when neither a cache type nor an item gives one.
        /// </summary>
        private const double DefaultTimespan = 3600d;

        /// <summary>
        /// The field is volatile so that the lock-free first check in Instance never sees a
        /// reference to a partly constructed factory.
        /// </summary>
        private static volatile KCacheManagerFactory ins = null;
        private static readonly object lockObj = new object();

        /// <summary>
        /// This is null when no section was found or loading failed. Every property treats null as
        /// "on, with default times".
        /// </summary>
        private KCacheSetting setting;

        private KCacheManagerFactory()
        {
            this.setting = LoadSection<KCacheSetting>(KCacheSetting.SectionName, this.GetType());
        }

        /// <summary>
        /// 获取工厂实例
        /// </summary>
        public static KCacheManagerFactory Instance
        {
            get
            {
                if (ins == null)
                {
                    lock (lockObj)
                    {
                        // The second check stops two threads that both saw null from each creating
                        // a factory.
                        if (ins == null)
                        {
                            ins = new KCacheManagerFactory();
                        }
                    }
                }
                return ins;
            }
        }

        /// <summary>
        /// 缓存总开关（未配置时打开）
        /// </summary>
        public bool Switch
        {
            get { return this.setting == null || this.setting.Switch; }
        }

        /// <summary>
        /// 日志开关（配置LogSwitch为ON时打开）
        /// </summary>
        public bool LogSwitch
        {
            get
            {
                // Any casing of "on" enables logging, and a missing value disables it.
                return this.setting != null && this.setting.LogSwitch != null
                    && this.setting.LogSwitch.ToUpperInvariant() == "ON";
            }
        }

        /// <summary>
        /// 获取指定区域的缓存管理器，区域名为空时用default。总开关或区域开关关闭时，返回的管理器Switch为false，
        /// 读取总是不命中，写入不保存。
        /// </summary>
        public IKCacheManager GetCacheManager(string region, string area)
        {
            KCacheType cacheType = null;
            // The type name is resolved only when the setting, its type list and the selected type
            // name are all present. Otherwise cacheType stays null and the local manager with
            // default times is used.
            if (this.setting != null && this.setting.CacheTypes != null && !string.IsNullOrWhiteSpace(this.setting.CacheType))
            {
                cacheType = this.setting.CacheTypes[this.setting.CacheType];
            }
            AbstractKCacheManager manager = CreateManager(cacheType);
            // A blank region uses the "default" item, while SetDefaultRegion still receives the
            // original region value.
            manager.ItemSetting = this.GetItemSetting(cacheType, string.IsNullOrWhiteSpace(region) ? "default" : region);
            if (cacheType != null)
            {
                manager.CacheServerDescription = cacheType.Description;
            }
            manager.SetDefaultRegion(region, area);
            return manager;
        }

        private static AbstractKCacheManager CreateManager(KCacheType cacheType)
        {
            // Any failure, such as an unknown type name, a class that does not derive from
            // AbstractKCacheManager, or a constructor that throws, is logged and falls back to the
            // in-process manager.
            if (cacheType != null && !string.IsNullOrWhiteSpace(cacheType.TypeName))
            {
                try
                {
                    // Type.GetType needs an assembly-qualified name for types outside the calling
                    // assembly and core library, and returns null otherwise.
                    Type type = Type.GetType(cacheType.TypeName);
                    if (type != null && typeof(AbstractKCacheManager).IsAssignableFrom(type))
                    {
                        return (AbstractKCacheManager)Activator.CreateInstance(type);
                    }
                    Logger.Info("KCacheManagerFactory", string.Format("缓存类型{0}无法创建，使用本地缓存。", cacheType.TypeName));
                }
                catch (Exception ex)
                {
                    CacheUtil.WriteExceptionLog(ex);
                }
            }
            return new LocalKCacheManager();
        }

        /// <summary>
        /// 区域的缓存项设置：配置中该区域的项，没有时取default项，都没有时为打开、缓存类型的时长。
        /// 返回的是新对象，改动它不影响配置。
        /// </summary>
        private KCacheSetItem GetItemSetting(KCacheType cacheType, string region)
        {
            KCacheSetItem configured = null;
            if (cacheType != null && cacheType.Items != null)
            {
                // A missing region item falls back to the "default" item of the same cache type.
                configured = cacheType.Items[region] ?? cacheType.Items["default"];
            }
            KCacheSetItem item = new KCacheSetItem();
            item.ID = region;
            // Example: with a "default" item of 600 seconds and no item for the region, the result
            // is 600. With no items at all and a type timespan of 1800, it is 1800. With no cache
            // type, it is 3600.
            item.Timespan = configured != null ? configured.Timespan : (cacheType != null ? cacheType.Timespan : DefaultTimespan);
            // All three switches must be on. For example, the global switch on, the type switch on
            // and the item switch off gives false.
            item.Switch = this.Switch && (cacheType == null || cacheType.Switch) && (configured == null || configured.Switch);
            return item;
        }

        /// <summary>
        /// 读取配置节：先读宿主进程的配置文件，没有时读站点APP_DATA\KCache.config（程序集在站点bin下）。
        /// 读取出错只记日志，返回null。
        /// </summary>
        internal static T LoadSection<T>(string sectionName, Type anchor) where T : ConfigurationSection
        {
            try
            {
                ExeConfigurationFileMap filemap = new ExeConfigurationFileMap();
                // The configuration file of the host process is BaseDirectory plus the domain's
                // friendly name plus ".config".
                filemap.ExeConfigFilename = AppDomain.CurrentDomain.BaseDirectory + AppDomain.CurrentDomain.FriendlyName + ".config";
                Configuration config = ConfigurationManager.OpenMappedExeConfiguration(filemap, ConfigurationUserLevel.None);
                T section = config.GetSection(sectionName) as T;
                if (section != null)
                {
                    return section;
                }
                // The anchor assembly is taken to sit in the site's bin folder, so the folder
                // above bin is the site root.
                string binDir = System.IO.Path.GetDirectoryName(new Uri(anchor.Assembly.CodeBase).LocalPath);
                string siteDir = System.IO.Path.GetDirectoryName(binDir);
                filemap = new ExeConfigurationFileMap();
                filemap.ExeConfigFilename = System.IO.Path.Combine(siteDir, "APP_DATA", "KCache.config");
                // A missing file means "no configuration", not an error.
                if (!System.IO.File.Exists(filemap.ExeConfigFilename))
                {
                    return null;
                }
                config = ConfigurationManager.OpenMappedExeConfiguration(filemap, ConfigurationUserLevel.None);
                return config.GetSection(sectionName) as T;
            }
            catch (Exception ex)
            {
                CacheUtil.WriteExceptionLog(ex);
                // Any exception while reading leaves the factory unconfigured instead of failing
                // startup.
                return null;
            }
        }
    }
}

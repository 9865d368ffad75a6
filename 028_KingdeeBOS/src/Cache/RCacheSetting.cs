/*
 * Maps the RCacheSetting configuration section. It holds a required master switch, a log switch,
 * the heartbeat period in seconds, and the CachePath node elements written directly inside the
 * section, which RCachePaths collects and keys by host and port.
 */
using System.Configuration;

namespace Kingdee.BOS.Cache
{
    /// <summary>
    /// Redis缓存配置节（KCache.config的RCacheSetting节）：总开关、日志开关、心跳间隔秒数和各缓存服务器节点。
    /// </summary>
    public class RCacheSetting : ConfigurationSection
    {
        public static string SectionName = "RCacheSetting";

        /// <summary>
        /// 总开关，只有ON（不分大小写）为打开
        /// </summary>
        public bool Switch
        {
            // A missing value or any value other than ON means off, which is stricter than the
            // per-node switch.
            get { return InnerSwitch != null && InnerSwitch.ToUpperInvariant() == "ON"; }
            set { InnerSwitch = value ? "ON" : "OFF"; }
        }

        [ConfigurationProperty("Switch", IsRequired = true)]
        public string InnerSwitch
        {
            get { return (string)base["Switch"]; }
            set { base["Switch"] = value; }
        }

        [ConfigurationProperty("LogSwitch", DefaultValue = "OFF")]
        public string LogSwitch
        {
            // Returned as the raw string; it is not parsed into a flag here.
            get { return (string)base["LogSwitch"]; }
            set { base["LogSwitch"] = value; }
        }

        /// <summary>
        /// 检查不可用节点的间隔秒数
        /// </summary>
        [ConfigurationProperty("HeartbeatInterval", DefaultValue = 30)]
        public int HeartbeatInterval
        {
            // The default is 30 seconds, and RedisServiceMonitor also falls back to 30 when it
            // receives zero or less.
            get { return (int)base["HeartbeatInterval"]; }
            set { base["HeartbeatInterval"] = value; }
        }

        /// <summary>
        /// 缓存服务器节点（CachePath元素直接写在节内）
        /// </summary>
        [ConfigurationProperty("", IsDefaultCollection = true)]
        public RCachePaths CachePaths
        {
            get { return (RCachePaths)base[""]; }
        }
    }

    /// <summary>
    /// Redis缓存服务器节点集合，按Host:Port区分
    /// </summary>
    public class RCachePaths : ConfigurationElementCollection
    {
        protected override ConfigurationElement CreateNewElement()
        {
            return new RCachePath();
        }

        protected override object GetElementKey(ConfigurationElement element)
        {
            RCachePath path = (RCachePath)element;
            // Two CachePath elements with the same host and port produce the same key, for example
            // "h:6379".
            return path.Host + ":" + path.Port;
        }

        public override ConfigurationElementCollectionType CollectionType
        {
            // With BasicMap, nodes are written as plain CachePath children with no add, remove or
            // clear tags.
            get { return ConfigurationElementCollectionType.BasicMap; }
        }

        protected override string ElementName
        {
            get { return "CachePath"; }
        }
    }
}

/*
 * Describes one Redis node read from configuration. It also carries a WatchStatus that
 * RedisServiceMonitor sets at runtime and that is never written back to the file.
 */
using System.Configuration;

namespace Kingdee.BOS.Cache
{
    /// <summary>
    /// 一个Redis缓存服务器节点：地址、端口、密码、开关，以及运行时的监控状态。
    /// </summary>
    public class RCachePath : ConfigurationElement
    {
        /// <summary>
        /// 节点监控状态
        /// </summary>
        public enum enum_WatchStatus
        {
            /// <summary>
            /// 可用
            /// </summary>
            Alive = 0,

            /// <summary>
            /// 不可用
            /// </summary>
            Dead = 1
        }

        [ConfigurationProperty("Host", IsRequired = true)]
        public string Host
        {
            get { return (string)base["Host"]; }
            set { base["Host"] = value; }
        }

        /// <summary>
        /// Port 6379 is used when the attribute is absent.
        /// </summary>
        [ConfigurationProperty("Port", DefaultValue = 6379)]
        public int Port
        {
            get { return (int)base["Port"]; }
            set { base["Port"] = value; }
        }

        [ConfigurationProperty("Password", DefaultValue = "")]
        public string Password
        {
            get { return (string)base["Password"]; }
            set { base["Password"] = value; }
        }

        /// <summary>
        /// 节点开关，未配置或为ON（不分大小写）时打开
        /// </summary>
        public bool Switch
        {
            // Unlike the section-wide switch in RCacheSetting, an empty or whitespace value counts
            // as on. Any value other than ON, such as off or yes, counts as off.
            get { return string.IsNullOrWhiteSpace(InnerSwitch) || InnerSwitch.ToUpperInvariant() == "ON"; }
            set { InnerSwitch = value ? "ON" : "OFF"; }
        }

        [ConfigurationProperty("Switch", DefaultValue = "ON")]
        public string InnerSwitch
        {
            get { return (string)base["Switch"]; }
            set { base["Switch"] = value; }
        }

        /// <summary>
        /// 运行时监控状态（不保存到配置）
        /// </summary>
        public enum_WatchStatus WatchStatus { get; set; }
    }
}

/*
 * Holds the "environment" settings of the workflow section and exposes them through ILogConfig:
 * the log source, an implementation class name and a log level, each with its own default.
 */
using System;
using System.Configuration;
using Kingdee.BOS.Log;

namespace Kingdee.BOS.Workflow
{
    /// <summary>
    /// 环境配置
    /// </summary>
    [Serializable]
    public class EnvironmentConfiguration : ConfigurationElement, ILogConfig
    {
        /// <summary>
        /// 来源：默认为workflow
        /// </summary>
        [ConfigurationProperty("Source", DefaultValue = "workflow")]
        public string Source
        {
            // Defaults to "workflow" when the attribute is absent.
            get { return (string)this["Source"]; }
            set { this["Source"] = value; }
        }

        /// <summary>
        /// 实现类
        /// </summary>
        [ConfigurationProperty("ImplementClass", DefaultValue = null)]
        public string ImplementClass
        {
            get { return (string)this["ImplementClass"]; }
            set { this["ImplementClass"] = value; }
        }

        /// <summary>
        /// 日记级别
        /// 具体参考LogLevel
        /// </summary>
        [ConfigurationProperty("LogLevel", DefaultValue = LogLevel.Info)]
        public LogLevel LogLevel
        {
            get { return (LogLevel)this["LogLevel"]; }
            set { this["LogLevel"] = value; }
        }
    }
}

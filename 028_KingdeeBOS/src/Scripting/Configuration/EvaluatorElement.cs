/*
 * Configuration elements for the scripting section. Each evaluator element gives a name, an
 * IExpressionEvaluator type, a base function library script and cache limits. EvaluatorCollection
 * keys the elements by name, so names must be unique. Attributes that are left out take
 * EvaluatorConfig's defaults: bfl is empty, cacheCapacity is 2000, minCacheMinutes is 10 and
 * maxCacheMinutes is 120. EvaluatorConfig's element constructor copies these values.
 */
using System.Configuration;

namespace Kingdee.BOS.Scripting.Configuration
{
    /// <summary>
    /// scripting配置节中的一个表达式计算器（evaluator元素）：名称、实现类型、基础函数库脚本和编译缓存参数
    /// </summary>
    public class EvaluatorElement : ConfigurationElement
    {
        /// <summary>
        /// Required, and the key in EvaluatorCollection; a second element with the same name
        /// clashes with the first.
        /// </summary>
        [ConfigurationProperty("name", IsRequired = true, IsKey = true)]
        public string Name
        {
            get { return (string)this["name"]; }
            set { this["name"] = value; }
        }

        /// <summary>
        /// 实现IExpressionEvaluator的类型（"类型全名,程序集"）
        /// </summary>
        [ConfigurationProperty("type", IsRequired = true)]
        public string EvaluatorType
        {
            get { return (string)this["type"]; }
            set { this["type"] = value; }
        }

        /// <summary>
        /// 基础函数库脚本
        /// </summary>
        [ConfigurationProperty("bfl", DefaultValue = "")]
        public string BFL
        {
            get { return (string)this["bfl"]; }
            set { this["bfl"] = value; }
        }

        /// <summary>
        /// 编译结果缓存的条数
        /// </summary>
        [ConfigurationProperty("cacheCapacity", DefaultValue = EvaluatorConfig.DefaultCacheCapacity)]
        public int CacheCapacity
        {
            // Read straight from the attribute; this element does not check the value's range.
            get { return (int)this["cacheCapacity"]; }
            set { this["cacheCapacity"] = value; }
        }

        /// <summary>
        /// 编译结果至少保留的分钟数
        /// </summary>
        [ConfigurationProperty("minCacheMinutes", DefaultValue = EvaluatorConfig.DefaultMinCacheMinutes)]
        public int MinCacheMinutes
        {
            get { return (int)this["minCacheMinutes"]; }
            set { this["minCacheMinutes"] = value; }
        }

        /// <summary>
        /// 编译结果最多保留的分钟数
        /// </summary>
        [ConfigurationProperty("maxCacheMinutes", DefaultValue = EvaluatorConfig.DefaultMaxCacheMinutes)]
        public int MaxCacheMinutes
        {
            // Not compared with MinCacheMinutes here, so any pair of values passes through.
            get { return (int)this["maxCacheMinutes"]; }
            set { this["maxCacheMinutes"] = value; }
        }
    }

    /// <summary>
    /// 表达式计算器配置集合（evaluators元素）
    /// </summary>
    public class EvaluatorCollection : ElementCollection<EvaluatorElement>
    {
        /// <summary>
        /// Keys entries by Name and names each child element "evaluator".
        /// </summary>
        protected override object GetElementKey(ConfigurationElement element)
        {
            return ((EvaluatorElement)element).Name;
        }

        protected override string ElementName
        {
            get { return "evaluator"; }
        }
    }
}

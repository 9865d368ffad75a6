/*
 * Holds one evaluator's settings, built either from a name and type with the default values or
 * from an EvaluatorElement. The defaults are shared with EvaluatorElement's attribute defaults.
 * All properties are read-only after construction.
 */
using Kingdee.BOS.Scripting.Configuration;

namespace Kingdee.BOS.Scripting
{
    /// <summary>
    /// 一个表达式计算器的配置
    /// </summary>
    public class EvaluatorConfig
    {
        /// <summary>
        /// Internal constants so that EvaluatorElement can use them as attribute defaults; a change
        /// here changes both.
        /// </summary>
        internal const int DefaultCacheCapacity = 2000;
        internal const int DefaultMinCacheMinutes = 10;
        internal const int DefaultMaxCacheMinutes = 120;

        public EvaluatorConfig(string name, string evaluatorType)
        {
            this.Name = name;
            this.EvaluatorType = evaluatorType;
            this.BFL = string.Empty;
            this.CacheCapacity = DefaultCacheCapacity;
            this.MinCacheMinutes = DefaultMinCacheMinutes;
            this.MaxCacheMinutes = DefaultMaxCacheMinutes;
        }

        /// <summary>
        /// The chained constructor sets the defaults first, and the element's values then overwrite
        /// all four.
        /// </summary>
        public EvaluatorConfig(EvaluatorElement element)
            : this(element.Name, element.EvaluatorType)
        {
            this.BFL = element.BFL;
            this.CacheCapacity = element.CacheCapacity;
            this.MinCacheMinutes = element.MinCacheMinutes;
            this.MaxCacheMinutes = element.MaxCacheMinutes;
        }

        public string Name { get; private set; }

        /// <summary>
        /// 实现IExpressionEvaluator的类型（"类型全名,程序集"）
        /// </summary>
        public string EvaluatorType { get; private set; }

        /// <summary>
        /// 基础函数库脚本，每次计算前先执行
        /// </summary>
        public string BFL { get; private set; }

        public int CacheCapacity { get; private set; }

        public int MinCacheMinutes { get; private set; }

        public int MaxCacheMinutes { get; private set; }
    }
}

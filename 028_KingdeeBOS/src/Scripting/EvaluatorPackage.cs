/*
 * Ordered list of evaluator configs; the first one appended is the default. ExpressionFactory
 * falls back to Default, which has only the Python evaluator, when no config gives a default.
 */
using System.Collections.Generic;

namespace Kingdee.BOS.Scripting
{
    /// <summary>
    /// 配置的表达式计算器，按配置顺序；第一个为默认计算器
    /// </summary>
    public class EvaluatorPackage
    {
        private readonly List<EvaluatorConfig> configs = new List<EvaluatorConfig>();

        /// <summary>
        /// 没有配置时用的包：只有Python计算器
        /// </summary>
        public static EvaluatorPackage Default
        {
            get
            {
                // A new package is built on every access to Default, so changes to one copy do not
                // affect later copies.
                EvaluatorPackage package = new EvaluatorPackage();
                package.Append(new EvaluatorConfig("python", typeof(PyExpressionEvaluator).AssemblyQualifiedName));
                return package;
            }
        }

        public void Append(EvaluatorConfig config)
        {
            this.configs.Add(config);
        }

        /// <summary>
        /// 默认计算器的配置
        /// </summary>
        public EvaluatorConfig DefaultEvaluator
        {
            // Null for an empty package; ExpressionFactory then falls back to Default.
            get { return this.configs.Count == 0 ? null : this.configs[0]; }
        }
    }
}

/*
 * Creates the default expression evaluator. The scripting configuration is read once, lazily, and
 * the built-in Python package is used when it has no default.
 */
using System;
using Kingdee.BOS.Scripting.Configuration;

namespace Kingdee.BOS.Scripting
{
    /// <summary>
    /// 表达式计算器工厂：按应用程序配置（scripting节，没有时用Python计算器）创建并初始化计算器
    /// </summary>
    public static class ExpressionFactory
    {
        private static readonly Lazy<EvaluatorPackage> Package = new Lazy<EvaluatorPackage>(ConfigurationInitializer.Initialize);

        /// <summary>
        /// 创建默认的表达式计算器
        /// </summary>
        public static IExpressionEvaluator Create()
        {
            EvaluatorConfig config = Package.Value.DefaultEvaluator ?? EvaluatorPackage.Default.DefaultEvaluator;
            // Type.GetType with throwOnError true throws if the type name cannot be loaded; every
            // call makes a new evaluator and initializes it with the config.
            Type type = Type.GetType(config.EvaluatorType, true);
            IExpressionEvaluator evaluator = (IExpressionEvaluator)Activator.CreateInstance(type);
            evaluator.InitializeEvaluator(config);
            return evaluator;
        }
    }
}

/*
 * Builds the evaluator package from application configuration. Initialize reads the scripting
 * section and falls back to the default package when the section or its evaluator list is missing
 * or empty. Otherwise it creates a new package holding one EvaluatorConfig per configured element,
 * in configuration order. An unreadable section or any invalid element throws, so a partly built
 * package is never returned.
 */
using System;
using System.Configuration;
using Kingdee.BOS.Resource;

namespace Kingdee.BOS.Scripting.Configuration
{
    internal static class ConfigurationInitializer
    {
        public static EvaluatorPackage Initialize()
        {
            BOScriptConfiguration config = LoadConfig();
            return InitializeFromConfig(config);
        }

        private static BOScriptConfiguration LoadConfig()
        {
            BOScriptConfiguration config = null;
            try
            {
                // The as cast yields null when the section is absent or of another type. Only
                // errors raised while reading are caught; they are rethrown with a localized
                // message naming the section, and the original is kept as the inner exception.
                config = ConfigurationManager.GetSection(BOScriptConfiguration.SectionName) as BOScriptConfiguration;
            }
            catch (Exception ex)
            {
                throw new Exception(
                    ResManager.LoadKDString("加载表达式配置项失败，请确保", "002016030001114", SubSystemType.BASE) +
                    BOScriptConfiguration.SectionName +
                    ResManager.LoadKDString("在应用程序配置文件中存在", "002016030001117", SubSystemType.BASE), ex);
            }
            return config;
        }

        private static EvaluatorPackage InitializeFromConfig(BOScriptConfiguration config)
        {
            // A section that is present but lists zero evaluators also yields the default package
            // rather than an empty one.
            if (config == null || config.Evaluators == null || config.Evaluators.Count == 0)
            {
                return EvaluatorPackage.Default;
            }
            return InitializeEvaluatorsFromConfig(config.Evaluators);
        }

        private static EvaluatorPackage InitializeEvaluatorsFromConfig(EvaluatorCollection collection)
        {
            EvaluatorPackage package = new EvaluatorPackage();
            foreach (object obj in collection)
            {
                // Each element must be an EvaluatorElement with a non-blank name and type. The
                // first failing check throws a localized error and stops the whole load.
                EvaluatorElement evaluator = obj as EvaluatorElement;
                if (evaluator == null)
                {
                    throw new Exception(
                        ResManager.LoadKDString("发现了无效的表达式解析器配置项（evaluator）", "002016030001120", SubSystemType.BASE));
                }
                if (string.IsNullOrWhiteSpace(evaluator.Name))
                {
                    throw new Exception(
                        ResManager.LoadKDString("表达式配置项的名称不能为空（evaluator.name）", "002016030001123", SubSystemType.BASE));
                }
                if (string.IsNullOrWhiteSpace(evaluator.EvaluatorType))
                {
                    throw new Exception(
                        ResManager.LoadKDString("表达式配置项的类型不能为空（evaluator.type）", "002016030001126", SubSystemType.BASE));
                }
                package.Append(new EvaluatorConfig(evaluator));
            }
            return package;
        }
    }
}

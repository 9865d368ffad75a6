/*
 * Holds the engine configuration in a static property that stays null until InitializeEnviroment
 * stores one; each later call replaces it.
 */
using Kingdee.BOS.Workflow.Engine;

namespace Kingdee.BOS.Workflow
{
    public class WorkflowEnvironment
    {
        /// <summary>
        /// 配置信息
        /// </summary>
        public static EnvironmentConfiguration Config { get; private set; }

        /// <summary>
        /// 工作流引擎框架初始化
        /// </summary>
        /// <param name="config"></param>
        public static void InitializeEnviroment(EnvironmentConfiguration config)
        {
            Config = config;
        }
    }
}

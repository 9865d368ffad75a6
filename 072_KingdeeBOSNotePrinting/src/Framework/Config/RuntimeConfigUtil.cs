/*
 * Reads typed settings from a RuntimeConfig as extension methods, each falling back to a fixed
 * default through GetVariableWithDefault when the key is absent. ConsoleDebugInfo gates debug
 * output with a per-category switch that outranks a general one. It builds the message only after
 * the gate passes and appends it to the config's shared builder under a lock. InvokePluginMethod
 * calls a named function in the config's compiled script after initializing the Python runtime,
 * and returns null whenever the function cannot be called.
 */
using Kingdee.BOS.Core.Util;
using Kingdee.BOS.Util;
using System;
using System.Collections.Generic;

namespace Kingdee.BOS.NotePrinting.Framework.Config
{
    /// <summary>
    /// 获取相关的配置属性，未获取到相应属性时给默认值
    /// </summary>
    internal static class RuntimeConfigUtil
    {
        public static int GetLruCacheCapacity(this RuntimeConfig config)
        {
            // Without the LruCache_Capacity key the capacity is 500.
            return config.GetVariableWithDefault<int>("LruCache_Capacity", 500);
        }

        /// <summary>
        /// 获取签字信息的获取方式
        /// <para>0 == 设计时配置方式</para>
        /// <para>1 == 数据库存方式（单据体字段：签批时间，单据体字段：签批人）</para>
        /// </summary>
        /// <returns></returns>
        public static int GetWorkflowESignautreOption(this RuntimeConfig config)
        {
            return config.GetVariableWithDefault<int>("Data_WorkFlow_ProcessNode_ESignature", 0);
        }

        public static IList<object> GetStatOriginalFieldList(this RuntimeConfig config)
        {
            // The list getters return null when their key is absent, so callers must handle null.
            return config.GetVariableWithDefault<IList<object>>("Stat_Original_FieldList", null);
        }

        public static IList<object> GetDynamicExpression(this RuntimeConfig config)
        {
            return config.GetVariableWithDefault<IList<object>>("Test_DynamicExpression", null);
        }

        public static IList<object> GetGroupDynamicExpressions(this RuntimeConfig config)
        {
            return config.GetVariableWithDefault<IList<object>>("Test_GroupDynamicExpression", null);
        }

        public static bool EnableWaterMark(this RuntimeConfig config)
        {
            // Both test switches default to true when unset.
            return config.GetVariableWithDefault<bool>("Test_EnableWaterMark", true);
        }

        public static bool ThrowDebugMessage(this RuntimeConfig config)
        {
            return config.GetVariableWithDefault<bool>("Test_ThrowDebugMsg", true);
        }

        /// <summary>
        /// 输出调试信息到控制台
        /// </summary>
        public static void ConsoleDebugInfo(this RuntimeConfig config, string propKey, Func<string> getDebugMsgFunc)
        {
            // A value of true from the category key is kept in debugOn and turns output on even when
            // the general ConsoleDebugInfo switch is false.
            bool debugOn = false;
            //优先从分类属性中获取
            //单类属性控制打印信息相对于通用属性控制优先级更高
            if (!ObjectUtils.IsNullOrEmptyOrWhiteSpace(propKey)
                    && config.GetVariable<bool>(string.Format("{0}_{1}", "ConsoleDebugInfo", propKey), out debugOn)
                    && !debugOn)
                return;

            // Unless the category key has already turned output on, the general ConsoleDebugInfo
            // key decides, and it counts as false when unset.
            debugOn = debugOn || config.GetVariableWithDefault<bool>("ConsoleDebugInfo", false);
            if (!debugOn)
                return;

            // The message delegate runs only after both switches pass, so disabled output costs no
            // formatting; a blank result appends nothing.
            string debugMsg = getDebugMsgFunc.Invoke();
            if (ObjectUtils.IsNullOrEmptyOrWhiteSpace(debugMsg))
                return;

            // Concurrent callers share DebugMsgBuilder, so appends are serialized by locking on
            // the config object.
            lock (config)
            {
                // With propKey "Calc" and message "x=1" the appended line is "Calc x=1"; a blank
                // propKey leaves the message unprefixed.
                config.DebugMsgBuilder.AppendLine($"{(ObjectUtils.IsNullOrEmptyOrWhiteSpace(propKey) ? string.Empty : propKey + " ")}{debugMsg}");
            }
        }

        /// <summary>
        /// 调用脚本里的插件
        /// </summary>
        /// <param name="name"></param>
        /// <param name="args"></param>
        /// <returns></returns>
        public static object InvokePluginMethod(this RuntimeConfig config, string name, object[] args)
        {
            // Null comes back for a null config, no compiled code, or no def of that name in the
            // script, so callers cannot tell a skipped call from a function that returned null.
            if (config == null || config.CompiledCode == null)
                return null;

            if (!config.HasPyDefMethod(name))
            {
                return null;
            }

            // The runtime is initialized just before the call, which goes through scope, and the
            // args array is handed over as a single object value.
            config.PythonInitialize();
            return PythonUtil.InvokePy(config.scope, name, (object)args);
        }

        /// <summary>
        /// 从运行配置类中取指定配置的值
        /// </summary>
        /// <typeparam name="T"></typeparam>
        /// <param name="config"></param>
        /// <param name="key"></param>
        /// <param name="defaultVal"></param>
        /// <returns></returns>
        private static T GetVariableWithDefault<T>(this RuntimeConfig config, string key, T defaultVal)
        {
            T val;
            // A key that is present returns its stored value, even when that value equals the
            // default.
            if (config.GetVariable<T>(key, out val))
                return val;
            return defaultVal;
        }
    }
}

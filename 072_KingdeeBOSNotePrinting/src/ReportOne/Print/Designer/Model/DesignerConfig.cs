/*
 * Keeps per-database designer settings that come from a Python script run with IronPython.
 * InitConfig runs the script for one dbkey, skips the module names Python defines itself, and
 * stores every other top-level variable in a static concurrent dictionary under the key
 * "dbkey_name". Readers such as ControlDockFill build the same key, cast the stored value and fall
 * back to a default. The dictionary is shared by all callers for the life of the process, which is
 * why InitConfig clears a dbkey's old entries before loading new ones.
 */
using System;
using System.Collections.Concurrent;
using System.Linq;
using IronPython.Hosting;
using Kingdee.BOS.Log;
using Kingdee.BOS.Util;
using Microsoft.Scripting.Hosting;

namespace Kingdee.BOS.NotePrinting.ReportOne.Print.Designer.Model
{
    public static class DesignerConfig
    {
        private static ConcurrentDictionary<string, object> Dict = new ConcurrentDictionary<string, object>();

        private const string KW_BUILTINS = "__builtins__";
        private const string KW_DOC = "__doc__";
        private const string KW_NAME = "__name__";
        private const string KW_FILE = "__file__";

        /// <summary>
        /// An empty dbkey returns before anything is cleared. Empty content clears the dbkey and
        /// stores nothing. Any exception, including script syntax and runtime errors, is logged and
        /// swallowed, which leaves the dbkey cleared and keeps only the entries stored before the
        /// failure.
        /// </summary>
        public static void InitConfig(string dbkey, string content)
        {
            try
            {
                if (StringUtils.IsEmpty(dbkey)) return;
                ClearByDBKey(dbkey);


                if (StringUtils.IsEmpty(content)) return;

                var engine = Python.CreateEngine();
                // Compiles and executes the whole script in a fresh scope, so only names defined
                // by this run are read back.
                CompiledCode compiledCode = engine.CreateScriptSourceFromString(content).Compile();
                ScriptScope scriptScope = engine.CreateScope();
                compiledCode.Execute(scriptScope);


                var allNames = scriptScope.GetVariableNames();
                if (ListUtils.IsEmpty<string>(allNames)) return;

                object value;
                string key;

                foreach (string name in allNames)
                {
                    // Names that Python defines for every module are skipped, compared without
                    // regard to case.
                    if (StringUtils.EqualsIgnoreCase(name, KW_BUILTINS)
                        || StringUtils.EqualsIgnoreCase(name, KW_DOC)
                        || StringUtils.EqualsIgnoreCase(name, KW_NAME)
                        || StringUtils.EqualsIgnoreCase(name, KW_FILE))
                    {
                        continue;
                    }
                    scriptScope.TryGetVariable(name, out value);
                    // Example: dbkey "db1" and the script line "NotePrint_Control_ControlDockFill
                    // = True" give the key "db1_NotePrint_Control_ControlDockFill" with a boolean
                    // true value.
                    key = dbkey + "_" + name;
                    Dict[key] = value;
                }
            }
            catch (Exception ex)
            {
                Logger.Error("NotePrint.DesignerConfig", "InitConfig", ex);
            }
        }

        /// <summary>
        /// 获取key相应的value
        /// </summary>
        /// <typeparam name="T"></typeparam>
        /// <param name="key">配置项名字，其中子项有 dbkey_key 构成</param>
        /// <param name="value">out-> key对应的值</param>
        /// <returns>key存在且值可转换时返回true，否则返回false</returns>
        private static bool GetVariable<T>(string key, out T value)
        {
            object v;
            if (Dict.TryGetValue(key, out v))
            {
                try
                {
                    // This is an unboxing or reference cast, not a conversion. A stored Python
                    // integer read as bool fails, the failure is logged, and the caller gets
                    // default(T) and false.
                    value = (T)v;
                    return true;
                }
                catch (Exception ex)
                {
                    var msg = string.Format("value({0}, key:{2}) can not convert to targetType{1}", v, typeof(T), key);
                    Logger.Error("NotePrint.DesignerConfig", msg, ex);
                }
            }
            value = default(T);
            return false;
        }

        /// <summary>
        /// 根据dbkey清除配置
        /// </summary>
        /// <param name="dbkey"></param>
        public static void ClearByDBKey(string dbkey)
        {
            if (StringUtils.IsEmpty(dbkey) || ListUtils.IsEmpty(Dict)) return;


            // Selects every key that contains dbkey anywhere, not only as a prefix. The matches
            // are copied into an array before any removal starts.
            var keys = Dict.Keys.Where(p => p.Contains(dbkey)).ToArray();
            if (ListUtils.IsEmpty(keys)) return;

            object v = null;
            foreach (string k in keys)
            {
                if (Dict.Keys.Contains(k))
                {
                    Dict.TryRemove(k, out v);
                }
            }
        }

        /// <summary>
        /// 获取key相应的value，如果key不存在，则返回defaultVal
        /// </summary>
        /// <typeparam name="T"></typeparam>
        /// <param name="key">配置项名字，其中子项有 dbkey_key 构成</param>
        /// <param name="defaultVal">默认值，在key不存在时用该值兜底</param>
        /// <returns>key存在时返回value，key不存在时返回defaultVal</returns>
        private static T GetVariableWithDefault<T>(string key, T defaultVal)
        {
            T retval;
            if (GetVariable<T>(key, out retval)) return retval;
            else return defaultVal;
        }


        /// <summary>
        /// true 如果主控件充满PageControl, false (默认值) 则为貼紧左上角。
        /// </summary>
        /// <param name="dbKey"></param>
        /// <returns></returns>
        public static bool ControlDockFill(string dbKey)
        {
            // Reads the value stored for the script variable NotePrint_Control_ControlDockFill
            // under this dbKey, and returns false when it is missing or not a bool.
            dbKey += "_NotePrint_Control_ControlDockFill";
            return GetVariableWithDefault<bool>(dbKey, false);
        }
    }
}

/*
 * Hands out IronPython script engines from a small pool and calls Python functions held in a
 * script scope. GetScriptEngine advances a shared counter round-robin over slots 0 to
 * PythonEngineMaxNum minus one, creates an engine the first time a slot is used, and keeps it for
 * later calls. The InvokePy overloads fetch a variable by name as a delegate with the matching
 * number of arguments and call it, returning null when no such delegate is found. The obsolete
 * overloads first check the name against a dictionary keyed by function definition text.
 */
using Kingdee.BOS.Core.Util;
using Microsoft.Scripting;
using Microsoft.Scripting.Hosting;
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Security.Cryptography;

namespace Kingdee.BOS.Core.Util
{
    public static class PythonUtil
    {

        /// <summary>
        /// Pool keyed by slot index; engines are created on first use and are not removed here.
        /// </summary>
        static readonly ConcurrentDictionary<int, ScriptEngine> engines = new ConcurrentDictionary<int, ScriptEngine>();

        static int counter = 0;

        /// <summary>
        /// 根据配置中的数量，轮询的方式获取一个引擎。
        /// 随机获取其实效果类似。
        /// 不要用一个引擎，因为需要保持单例，否则解析会很慢
        /// </summary>
        /// <returns></returns>
        public static ScriptEngine GetScriptEngine()
        {
            // Wrapping to 0 at int.MaxValue keeps the counter non-negative, so the modulo below
            // stays a valid slot index; for example, with PythonEngineMaxNum 4, successive calls
            // give slots 1, 2, 3, 0, 1.
            if (counter == int.MaxValue)
            {
                counter = 0;
            }
            else 
            {
                counter++; 
            }

            var tmpIndex = counter % KDConfiguration.Current.PythonEngineMaxNum;

            if (!engines.ContainsKey(tmpIndex)) 
            {
                engines[tmpIndex] = IronPython.Hosting.Python.CreateEngine();
            }

            return engines[tmpIndex];
        }

        public static object InvokePy(this ScriptScope scope, string name)
        {
            // A missing name gives null rather than an exception; the function's own return value
            // is passed back unchanged.
            if (scope.TryGetVariable<Func<object>>(name, out Func<object> fun))
            {
                return fun();
            }
            else
            {
                return null;
            }
        }

        public static object InvokePy(this ScriptScope scope, string name, object args)
        {
            if (scope.TryGetVariable<Func<object, object>>(name, out Func<object, object> fun))
            {
                return fun(args);
            }
            else
            {
                return null;
            }
        }

        public static object InvokePy(this ScriptScope scope, string name, object args1, object args2)
        {
            if (scope.TryGetVariable<Func<object, object, object>>(name, out Func<object, object, object> fun))
            {
                return fun(args1, args2);
            }
            else
            {
                return null;
            }
        }

        [Obsolete]
        public static object InvokePy(this ScriptScope scope, string name, Dictionary<string, string> dictMethodList)
        {
            // The key looked up is the definition text with no space after "def", e.g.
            // "defOnLoad():".
            var funcMethodName = "def" + name + "():";
            if (dictMethodList.ContainsKey(funcMethodName) == true)
            {
                if (scope.TryGetVariable<Func<object>>(name, out Func<object> fun))
                {
                    return fun();
                }
            }
            return null;
        }

        [Obsolete]
        public static object InvokePy(this ScriptScope scope, string name, object args, Dictionary<string, string> dictMethodList)
        {
            // The function runs if any key contains "def" followed by the name; this is a
            // substring test, so the name OnLoad matches both "defOnLoad(e):" and "defOnLoadBill".
            foreach (var dictItem in dictMethodList)
            {
                if (dictItem.Key.Contains("def"+ name + "(e):")
                    || dictItem.Key.Contains("def" + name))
                {
                    if (scope.TryGetVariable<Func<object, object>>(name, out Func<object, object> fun))
                    {
                        return fun(args);
                    }
                }
            }
            return null;
        }

        [Obsolete]
        public static object InvokePy(this ScriptScope scope, string name, object args1, object args2, Dictionary<string, string> dictMethodList)
        {
            foreach (var dictItem in dictMethodList)
            {
                if (dictItem.Key.Contains("def" + name + "(e):")
                    || dictItem.Key.Contains("def" + name))
                {
                    if (scope.TryGetVariable<Func<object, object, object>>(name, out Func<object, object, object> fun))
                    {
                        return fun(args1, args2);
                    }
                }
            }
            return null;
        }

    }
}

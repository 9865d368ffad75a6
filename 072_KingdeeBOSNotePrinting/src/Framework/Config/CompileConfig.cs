/*
 * Loads an embedded Python script once, runs it with a runtime context built over a concurrent
 * dictionary, and then serves that dictionary through static lookups. The private constructor of
 * the single static instance reads the resource and passes non-blank text to CompiledExecute,
 * which compiles it through NPyProcessUnit and executes it with a meta object made from the map.
 * GetVariable reads the map, with a typed overload that casts, and GetPyLoadPath builds on it to
 * return the script folder only when that folder exists.
 */
using Kingdee.BOS.NotePrinting.Framework.Calculate.ExpressionContext;
using Kingdee.BOS.NotePrinting.Framework.ProcessUnit;
using Kingdee.BOS.Util;
using System;
using System.IO;
using System.Reflection;
using System.Collections.Concurrent;
using Microsoft.Scripting;


namespace Kingdee.BOS.NotePrinting.Framework.Config
{
    internal class CompileConfig
    {
        private const string CompileResource = "Kingdee.BOS.NotePrinting.Framework.NotePrintScripts.CompileOptions.py";        

        /// <summary>
        /// Created when the type is first used, so the script runs at most once per app domain and
        /// every static lookup reads this one instance's map.
        /// </summary>
        private static readonly CompileConfig _configObj = new CompileConfig();

        /// <summary>
        /// 配置类中的变量值并发集
        /// </summary>
        private ConcurrentDictionary<string, object> ConcurrentMap { get; set; }

        private CompileConfig()
        {
            ConcurrentMap = new ConcurrentDictionary<string, object>();
            var assembly = Assembly.GetExecutingAssembly();
            // When the script is not embedded, all loading is skipped and the map stays empty, so
            // every lookup returns false.
            var resInfo = assembly.GetManifestResourceInfo(CompileResource);
            if (resInfo != null)
            {
                string pyContent = null;
                using (Stream resStream = assembly.GetManifestResourceStream(CompileResource))
                {
                    if (resStream != null && resStream.CanRead)
                    {
                        using (System.IO.StreamReader reader = new System.IO.StreamReader(resStream))
                        {
                            pyContent = reader.ReadToEnd();
                        }
                    }
                }
                if (!ObjectUtils.IsNullOrEmptyOrWhiteSpace(pyContent))
                {
                    var context = new ConcurrentMapExpContext(ConcurrentMap);
                    CompiledExecute(pyContent);
                }
            }
        }

        /// <summary>
        /// 运行脚本文件
        /// </summary>
        /// <param name="pyContent"></param>
        private void CompiledExecute(string pyContent)
        {
            // Any exception from compiling or running is discarded, so construction still
            // completes and the map keeps whatever entries it held when the failure happened.
            try
            {
                NPyCompileArg compileArg = new NPyCompileArg()
                {
                    CodeKind = SourceCodeKind.AutoDetect,
                    PyFileContent = pyContent
                };
                NPyProcessUnit processUnit = new NPyProcessUnit(null);
                processUnit.Compile(compileArg);
                // Compile stores its output on the argument object, so Result is read only after
                // Compile returns.
                var compiledCode = compileArg.Result;
                var context = new ConcurrentMapExpContext(ConcurrentMap);
                var metaObj = processUnit.CreateMetaObj(context); //构造运行时脚本上下文
                NPyExecuteArg executeArg = new NPyExecuteArg()
                {
                    CompiledCode = compiledCode,
                    MetaObjectProvider = metaObj
                };

                processUnit.Execute(executeArg);
            }
            catch (Exception)
            {
            }
        }

        /// <summary>
        /// 获取配置变量值
        /// </summary>
        /// <param name="key"></param>
        /// <param name="value"></param>
        /// <returns></returns>
        public static bool GetVariable(string key, out object value)
        {
            return _configObj.ConcurrentMap.TryGetValue(key, out value);
        }

        /// <summary>
        /// 获取配置变量值
        /// </summary>
        /// <typeparam name="T"></typeparam>
        /// <param name="key"></param>
        /// <param name="value"></param>
        /// <returns></returns>
        public static bool GetVariable<T>(string key, out T value)
        {
            object val;
            if (_configObj.ConcurrentMap.TryGetValue(key, out val))
            {
                // A stored value of another type throws InvalidCastException here, and a stored
                // null with a value-type T throws NullReferenceException; only a missing key
                // yields default(T) and false.
                value = (T)val;
                return true;
            }
            value = default(T);
            return false;
        }

        /// <summary>
        /// 取脚本加载路径
        /// </summary>
        /// <returns></returns>
        public static string GetPyLoadPath()
        {
            string path;
            // The return value is ignored: on a miss path stays null, so the checks below return
            // null for a missing, blank or non-existent folder.
            GetVariable<string>("PyFilePath", out path);
            if (!ObjectUtils.IsNullOrEmptyOrWhiteSpace(path) && System.IO.Directory.Exists(path))
                return path;
            return null;
        }
    }
}

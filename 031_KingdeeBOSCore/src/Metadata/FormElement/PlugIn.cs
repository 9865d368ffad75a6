/*
 * Describes one plug-in attached to a form by class name, type code, enabled flag, execution order
 * and an optional Python script. Id always reads back ClassName, while the Id setter stores its
 * value in the base element. The plug-in's own script is compiled with IronPython on first request
 * and cached per instance. A shared base script, read from an embedded resource, is compiled once
 * and cached in a static field used by every instance.
 */
using Kingdee.BOS.Orm.DataEntity;
using Microsoft.Scripting.Hosting;
using System;
using System.ComponentModel;
using System.IO;

namespace Kingdee.BOS.Core.Metadata.FormElement
{
    /// <summary>
    /// 插件
    /// </summary>
    [Serializable]
    public class PlugIn : Element
    {
        public const int PlugInType_FormPlugIn = 0;
        /// <summary>
        /// 普通清单插件
        /// </summary>
        public const int PlugInType_ListPlugIn = 1;
        public const int PlugInType_ServicePlugIn = 2;
        public const int PlugInType_WebFormBuilderPlugIn = 3;

        private static CompiledCode compiledBaseCode;

        /// <summary>
        /// Per-instance cache for GenerateCompiledPython; it is not serialized, so a deserialized
        /// copy compiles again on first use.
        /// </summary>
        [NonSerialized]
        private CompiledCode compliedPythonCode;

        /// <summary>
        /// Sets IsEnabled to true; the keyed constructor does not set it, so there it keeps the
        /// bool default false.
        /// </summary>
        public PlugIn()
        {
            IsEnabled = true;
        }

        public PlugIn(string key)
            : base(key)
        {
        }

        public override string Key
        {
            get
            {
                return base.Key;
            }

            set
            {
                base.Key = value;
            }
        }
        /// <summary>
        /// Id就是类名
        /// </summary>
        /// <value></value>
        public override string Id
        {
            get
            {
                return ClassName;
            }

            set
            {
                base.Id = value;
            }
        }

        /// <summary>
        /// 插件类名
        /// </summary>
        [SimpleProperty(true)]
        public string ClassName { get; set; }

        /// <summary>
        /// 插件类型
        /// </summary>
        [SimpleProperty]
        public short PlugInType { get; set; }

        /// <summary>
        /// 与插件对应的Python脚本
        /// </summary>
        [SimpleProperty]
        public ScriptString PyScript { get; set; }

        /// <summary>
        /// Follows the ShouldSerialize naming pattern: returns true only when PyScript is non-null
        /// and its text is non-empty.
        /// </summary>
        private bool ShouldSerializePyScript()
        {
            if (this.PyScript == null || this.PyScript.ToString().Length == 0)
                return false;
            return true;
        }

        private ScriptString GetDefaultValuePyScript()
        {
            return new ScriptString("");
        }

        /// <summary>
        /// 插件是否可用
        /// 扩展可在不修改插件的情况下关闭插件
        /// </summary>
        [SimpleProperty]
        [DefaultValue(true)]
        public bool IsEnabled { get; set; }

        /// <summary>
        /// 扩展中配置是否允许标识插件不允许继承（禁用插件）
        /// </summary>
        [SimpleProperty(ExtendUnDeser = true)]
        [DefaultValue(false)]
        public bool IsExtendUnEdit { get; set; }

        /// <summary>
        /// 插件的执行顺序,按插件顺序从低到高执行
        /// </summary>
        [SimpleProperty]
        public int OrderId { get; set; }

        /// <summary>
        /// 插件描述
        /// </summary>
        public string Description { get; set; }

        /// <summary>
        /// 返回编译后的python代码
        /// </summary>
        /// <returns></returns>
        public CompiledCode GenerateCompiledPython()
        {
            // Compiles only on the first call; later calls return the cached code even if PyScript
            // has been replaced since.
            if (compliedPythonCode == null)
            {
                ScriptEngine pyEngine = IronPython.Hosting.Python.CreateEngine();
                // The cast uses ScriptString's implicit conversion to string, which yields the raw
                // script text.
                compliedPythonCode = pyEngine.CreateScriptSourceFromString((string)this.PyScript).Compile();
            }
            return compliedPythonCode;
        }

        public CompiledCode GetBaseCode()
        {
            if (compiledBaseCode == null)
            {
                // The resource name must match the manifest name exactly, since
                // GetManifestResourceStream returns null when no such resource exists.
                using (Stream manifestResourceStream = typeof(PlugIn).Assembly.GetManifestResourceStream("Kingdee.BOS.Core.Metadata.FormElement.PluginBase.py"))
                {
                    using (StreamReader streamReader = new StreamReader(manifestResourceStream))
                    {
                        string code = streamReader.ReadToEnd();
                        // A separate engine is created for this compile, independent of any engine
                        // used in GenerateCompiledPython.
                        ScriptEngine ironEngine = IronPython.Hosting.Python.CreateEngine();
                        compiledBaseCode = ironEngine.CreateScriptSourceFromString(code).Compile();
                    }
                }
            }
            return compiledBaseCode;
        }
    }
}

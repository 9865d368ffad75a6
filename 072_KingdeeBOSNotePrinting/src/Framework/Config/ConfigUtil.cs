/*
 * Reads embedded Python scripts and assembles runtime configurations from them. A configuration is
 * built from four scripts in a fixed order: the default options, the user's config script, the
 * user's precompiled code, then the system compile options. CreateConfig executes them one by one
 * into one RuntimeConfig, while GetRuntimeConfigDic joins their text in the same order and keeps
 * only the plain values it defines. The class also checks a script's syntax and picks the print
 * templates whose config asks to economize paper.
 */
using System;
using System.Reflection;
using System.IO;
using System.Text;
using System.Collections.Generic;
using Kingdee.BOS.NotePrinting.Framework.ProcessUnit;
using Kingdee.BOS.Resource;
using Kingdee.BOS.Util;
using Microsoft.Scripting;
using Microsoft.Scripting.Actions;
using IronPython.Runtime;
using IronPython.Runtime.Types;
using Kingdee.BOS;
using Kingdee.BOS.ServiceHelper;
using Kingdee.BOS.Core.NotePrint;
using System.Xml;
using Kingdee.BOS.Log;

namespace Kingdee.BOS.NotePrinting.Framework.Config
{
	/// <summary>
	/// 配置文件辅助类
	/// </summary>
	public static class ConfigUtil
	{
		/// <summary>
		/// 读取资源文件
		/// </summary>
		/// <param name="resName">资源文件名</param>
		/// <returns>资源文件内容</returns>
		internal static string GetResourceContent(string resName)
		{
			Assembly assembly = Assembly.GetExecutingAssembly();
			var manifestRes = assembly.GetManifestResourceInfo(resName);
			// A missing resource name gives null instead of an exception; an unreadable stream
			// also ends in null.
			if (manifestRes == null) return null;
			using (var fileStream = assembly.GetManifestResourceStream(resName))
			{
				if (fileStream != null && fileStream.CanRead)
				{
					using (var reader = new StreamReader(fileStream))
					{
						return reader.ReadToEnd();
					}
				}
			}
			return null;
		}

		/// <summary>
		/// 通过类名获取静态脚本源代码
		/// <see cref="DefaultCfgInfo"/>
		/// </summary>
		/// <param name="type"></param>
		/// <returns></returns>
		public static string GetConfigContent(string type)
		{
			if (ObjectUtils.IsNullOrEmptyOrWhiteSpace(type))
				return null;
			// Names match exactly and case-sensitively; an unknown name gives null.
			switch (type)
			{
				case "DefaultCfgInfo":
					return DefaultCfgInfo.CfgInfo.Content;
				case "ApiDocumentCfgInfo":
					return ApiDocumentCfgInfo.CfgInfo.Content;
				case "VersionCfgInfo":
					return VersionCfgInfo.CfgInfo.Content;
				default:
					return null;
			}
		}

		/// <summary>
		/// 配置脚本合法性验证
		/// </summary>
		/// <param name="content"></param>
		/// <returns></returns>
		public static string ValidateConfig(string content)
		{
			// Returns null when the script is blank or compiles, and a localized message with the
			// error position only for a syntax error.
			if (ObjectUtils.IsNullOrEmptyOrWhiteSpace(content))
				return null;
			var compileArg = new NPyCompileArg()
			{
				CodeKind = SourceCodeKind.AutoDetect,
				PyFileContent = content
			};
			try
			{
				var config = new RuntimeConfig(null, null);
				config.CompiledExecuteThrow(compileArg);
				return null;
			}
			catch (SyntaxErrorException ex)
			{
				return string.Format(ResManager.LoadKDString("表达式编译异常，异常信息:{0}", "00215212000005330"), ex.Message) +
				       string.Format(ResManager.LoadKDString("(异常代码位置:{0})", "00215212000005331"), ex.RawSpan);
			}
			catch (Exception)
			{
			}
			// Reached only after a non-syntax exception, which is treated like success.
			return null;
		}

		/// <summary>
		/// 获取复合用户语法检查配置<see cref="UserCfgInfo"/>
		/// </summary>
		/// <param name="configContent">配置文件内容,非静态部分</param>
		/// <param name="codeContent">预编译内容</param>
		/// <returns>运行时配置</returns>
		internal static RuntimeConfig CreateConfig(string configContent, string codeContent)
		{
			// The scripts run in list order against the same config.
			var cfgInfoList = GetCfgInfoList(configContent, codeContent);
			var config = new RuntimeConfig(null, null);
			foreach (ICfgInfo cfgInfo in cfgInfoList)
			{
				cfgInfo.Execute(config);
			}
			return config;
		}

		/// <summary>
		/// 过滤咨文打印模版类型
		/// </summary>
		/// <param name="templateIds"></param>
		/// <returns></returns>
		public static List<string> GetEconomizeTemplateIds(Context ctx, List<string> templateIds)
		{
			var filterIds = new List<string>();
			// Each template is loaded and its /DocRoot/Config text is run as a user config in a
			// fresh RuntimeConfig; the id is kept when that config asks to economize paper.
			if (templateIds.IsEmpty()) return filterIds;
			try
			{
				foreach (string templateId in templateIds)
				{
					var util = MetaDataServiceHelper.Load(ctx, templateId, true) as NotePrintMetadata;
					if (util == null) continue;
					XmlDocument _objXMLDoc = XmlUtils.LoadSecureXmlDocByStr(util.Xml);
					XmlNode cfgNode = _objXMLDoc.SelectSingleNode("/DocRoot/Config");
					// Templates without a config node, or with empty config text, are left out.
					if (cfgNode == null) continue;
					string cfgContent = cfgNode.InnerText;
					if (StringUtils.IsEmpty(cfgContent)) continue;
					var config = new RuntimeConfig(null, null);
					new UserCfgInfo(cfgContent).Execute(config);
					if (RuntimeConfigArgUtil.IsTemplateEconomizePaper(config))
					{
						filterIds.Add(templateId);
					}
				}
			}
			catch (Exception ex)
			{
				// An exception stops the loop, is logged, and the ids gathered so far are
				// returned.
				LoggerWithContext.Error(ctx, "NotePrint", "ConfigUtil.GetEconomizeTemplateIds", ex);
			}
			
			return filterIds;
		}

		/// <summary>
		/// 获取复合语法检查<see cref="UserCfgInfo"/>配置<see cref="ICfgInfo"/>集合
		/// </summary>
		/// <param name="configContet">非静态配置文件内容</param>
		/// <param name="codeContent">预编译代码</param>
		/// <returns><see cref="ICfgInfo"/>集合</returns>
		private static List<ICfgInfo> GetCfgInfoList(string configContet, string codeContent)
		{
			return new List<ICfgInfo>
			{
				DefaultCfgInfo.CfgInfo,	//预定义的语言支持对象
				new UserCfgInfo(configContet),			//用户自定义语言支持对象
				new UserCodeInfo(codeContent),			//预编译代码
				SysCfgInfo.CfgInfo
			};
		}

		/// <summary>
		/// 客户端会存储一个Runtime Dictionary
		/// </summary>
		/// <param name="configContent">配置脚本</param>
		/// <param name="codeContent">预编译内容</param>
		/// <returns>RuntimeConfig.Dictionary(DynamicSnippet 空间)对应的属性集合</returns>
		public static Dictionary<string, object> GetRuntimeConfigDic(string configContent, string codeContent)
		{
			//静态配置内容和动态配置内容不能反向加载
			//擦除一条不能解析的配置节导致引擎无法编译
			var bufferWriter = new StringBuilder(512);
			bufferWriter.AppendLine(DefaultCfgInfo.CfgInfo.Content);
			bufferWriter.AppendLine(RemoveUnresolvableContent(configContent));
			bufferWriter.AppendLine(codeContent);
			bufferWriter.AppendLine(SysCfgInfo.CfgInfo.Content);
			var cfgConfig = new RuntimeConfig(null, null);
			Dictionary<string, object> dic = cfgConfig.GetRuntimeConfigDic(bufferWriter.ToString());
			Dictionary<string, object> filterDic = null;

			if (dic != null && dic.Count > 0)
			{
				// Keys compare case-insensitively, so names that differ only in case collapse to
				// the later one.
				filterDic = new Dictionary<string, object>(dic.Count, 
					StringComparer.OrdinalIgnoreCase);
				foreach (KeyValuePair<string, object> kv in dic)
				{
					// Modules, types, functions and imported namespaces are dropped, so only data
					// values remain.
					if (kv.Value is PythonModule
						|| kv.Value is PythonType
						|| kv.Value is PythonFunction
						|| kv.Value is NamespaceTracker
						|| kv.Value is TypeGroup)
					{
						continue;
					}
					filterDic[kv.Key] = kv.Value;
				}
			}
			// Null when the scripts define nothing, not an empty dictionary.
			return filterDic;
		}

		private static string RemoveUnresolvableContent(string content)
		{
			// Content is returned unchanged unless it mentions IronPython.Runtime; only then are
			// IronPython.Runtime and Microsoft.Scripting.Actions statements removed.
			if (string.IsNullOrWhiteSpace(content))	return content;
			if (content.IndexOf("IronPython.Runtime", StringComparison.OrdinalIgnoreCase) < 0)	return content;
			var bufferWriter = new StringBuilder(content.Length);
			// Each ';', '\n' or '\r' ends a statement, and kept parts are rejoined with ';' and a
			// newline; e.g. "a=1;from IronPython.Runtime import X\nb=2" becomes "a=1;\nb=2;\n".
			string[] lines = content.Split(new string[] { ";", "\n", "\r" }, StringSplitOptions.RemoveEmptyEntries);
			int index = 0, len = lines.Length;
			for (; index < len; index++)
			{
				string text = lines[index];
				if (text.IndexOf("IronPython.Runtime", StringComparison.OrdinalIgnoreCase) > -1)
					continue;
				if (text.IndexOf("Microsoft.Scripting.Actions",StringComparison.OrdinalIgnoreCase) > -1)
					continue;
				bufferWriter.Append(text).Append(";").AppendLine();
			}
			return bufferWriter.ToString();
		}
	}
}

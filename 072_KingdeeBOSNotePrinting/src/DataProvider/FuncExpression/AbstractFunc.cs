using IronPython.Compiler.Ast;
using Kingdee.BOS.Core.Metadata;
using static Kingdee.BOS.NotePrinting.DataProvider.Query.BillDataSource;
using System.Collections.Concurrent;
using System.Collections.Generic;

namespace Kingdee.BOS.NotePrinting.DataProvider.FuncExpression
{
	/// <summary>
	/// 单据查询时，表达式函数抽象基类
	/// </summary>
	internal abstract class AbstractFunc
	{
		/// <summary>
		/// 函数名
		/// </summary>
		/// <returns></returns>
		public abstract string GetFunctionKey();

		/// <summary>
		/// 创建新的函数实例
		/// </summary>
		public abstract AbstractFunc CreateNewInstance();

		/// <summary>
		/// 获取函数实现的委托
		/// </summary>
		/// <returns></returns>
		public abstract object GetFuncDelegate();

		/// <summary>
		/// 初始化运行时参数
		/// </summary>
		/// <param name="args"></param>
		public virtual void InitRuntimeArgs(object[] args)
		{
		}

		/// <summary>
		/// AST表达式里获取函数引用的字段
		/// </summary>
		/// <param name="walkArgs"></param>
		/// <returns></returns>
		public virtual List<string> GetRefFields(IList<Arg> walkArgs)
		{
			return null;
		}

		internal virtual void RegistFunc(ConcurrentDictionary<string, AbstractFunc> funcMap)
		{
			// A later registration under the same key replaces the earlier instance.
			funcMap.AddOrUpdate(GetFunctionKey(), this, (key, val) => this);
		}

		/// <summary>
		/// 从原生表达式字符串中匹配函数引用的字段
		/// </summary>
		/// <param name="regexValue"></param>
		/// <returns></returns>
		public virtual List<string> GetRegexMatchFields(string regexValue, RegexMatchOption option)
		{
			return null;
		}


		/// <summary>
		/// 从字符串中指定位置参数是字段的函数表达式中获取字段
		/// </summary>
		/// <param name="regexValue"></param>
		/// <param name="argIdx"></param>
		/// <returns></returns>
		protected internal List<string> TakeFieldWithArgString(string regexValue, RegexMatchOption option, int argIdx)
		{
			// A plain comma split, so a comma inside an argument moves later arguments to the
			// wrong index.
			var parms = regexValue.Split(',');
			if (parms.Length <= argIdx)
				return null;
			var argStr = parms[argIdx];
			// Strips surrounding single quotes; for 'FMaterialId', FMaterialId is returned.
			var fieldKey = argStr.TrimStart('\'').TrimEnd('\'');
			if (option != null && option.FormMetaData != null)
			{
				// The key counts only if it is a field of the form; otherwise null is returned.
				var field = option.FormMetaData.BusinessInfo.GetField(fieldKey);
				if (field != null)
				{
					return new List<string> { fieldKey };
				}
			}
			return null;
		}


	}


	/// <summary>
	/// 表达式字段匹配的正则参数
	/// </summary>
	internal class RegexMatchOption
	{
		public FormMetadata FormMetaData;
		public string EntityKey;
	}
}

/*
 * Implements the expression function BaseDataPKValue, which returns the primary key of a base-data
 * field on the current bill object. The field key comes from the first argument: a constant in the
 * parsed expression, or the first comma-separated part of the raw string.
 */
using Kingdee.BOS.Core.Metadata.FieldElement;
using static Kingdee.BOS.NotePrinting.DataProvider.Query.BillDataSource;
using Kingdee.BOS.Orm.DataEntity;
using Kingdee.BOS.Util;
using System;
using System.Collections.Generic;
using IronPython.Compiler.Ast;

namespace Kingdee.BOS.NotePrinting.DataProvider.FuncExpression
{
	/// <summary>
	/// 根据基础资料字段获取主键ID
	/// </summary>
	internal class BaseDataPKValue : AbstractFunc
	{
		BillFuncExpressionContext ExpContext;

		public override string GetFunctionKey()
		{
			return "BaseDataPKValue";
		}
		public override AbstractFunc CreateNewInstance()
		{
			return new BaseDataPKValue();
		}

		public override List<string> GetRefFields(IList<Arg> walkArgs)
		{
			if (!(walkArgs.Count > 0) || walkArgs[0] == null)
				return null;
			var A1exp = walkArgs[0].Expression as ConstantExpression;
			if (A1exp == null)
				return null;
			return new List<string> { ObjectUtils.Object2String(A1exp.Value).Trim() };
		}

		public override List<string> GetRegexMatchFields(string regexValue, RegexMatchOption option)
		{
			return TakeFieldWithArgString(regexValue, option, 0);
		}

		/// <summary>
		/// Must run before the delegate is used: args[0] supplies the bill context that
		/// GetBaseDataPKValue reads.
		/// </summary>
		public override void InitRuntimeArgs(object[] args)
		{
			if (args == null || args.Length <= 0)
				return;
			ExpContext = (args[0] as BillFuncExpressionContext);
		}

		public override object GetFuncDelegate()
		{
			return new Func<string, object>(GetBaseDataPKValue);
		}

		private object GetBaseDataPKValue(string fieldKey)
		{
			object result = null;
			if (ObjectUtils.IsNullOrEmptyOrWhiteSpace(fieldKey))
				return result;
			var field = ExpContext.BillBusinessInfo.GetField(fieldKey.Trim());
			if (ObjectUtils.IsNullOrEmptyOrWhiteSpace(field))
				return result;
			// The key is read from the companion property named field key plus "_Id", e.g.
			// "FSupplier" reads "FSupplier_Id"; the result is null when the field or that property
			// is missing.
			var idFieldkey = fieldKey + "_Id";
			if (ExpContext.BillDynamicObj.DynamicObjectType.Properties.ContainsKey(idFieldkey))
				result = ExpContext.BillDynamicObj[idFieldkey];
			return result;
		}
	}
}

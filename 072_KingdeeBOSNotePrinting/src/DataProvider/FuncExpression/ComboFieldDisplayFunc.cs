/*
 * Implements the expression function ComboFieldDisplay, which turns a combo field's stored value
 * on the current bill into its display text. The field key is taken from the first argument. The
 * bill context set by InitRuntimeArgs supplies the business info, bill object, provider and view.
 */
using Kingdee.BOS.Core.Metadata.EntityElement;
using Kingdee.BOS.Core.Metadata.FieldElement;
using static Kingdee.BOS.NotePrinting.DataProvider.Query.BillDataSource;
using Kingdee.BOS.NotePrinting.Util;
using Kingdee.BOS.Util;
using System;
using System.Collections.Generic;
using IronPython.Compiler.Ast;

namespace Kingdee.BOS.NotePrinting.DataProvider.FuncExpression
{
	/// <summary>
	/// 根据下拉列表字段获取显示值
	/// </summary>
	internal class ComboFieldDisplayFunc : AbstractFunc
	{
		BillFuncExpressionContext ExpContext;

		public override string GetFunctionKey()
		{
			return "ComboFieldDisplay";
		}
		public override AbstractFunc CreateNewInstance()
		{
			return new ComboFieldDisplayFunc();
		}

		public override List<string> GetRefFields(IList<Arg> walkArgs)
		{
			if (ListUtils.IsEmpty(walkArgs))
				return null;
			if (walkArgs[0] == null)
				return null;
			var A1exp = walkArgs[0].Expression as ConstantExpression;
			if (A1exp == null)
				return null;
			var fieldKey = ObjectUtils.Object2String(A1exp.Value).Trim();
			return new List<string> { fieldKey };
		}

		public override List<string> GetRegexMatchFields(string regexValue, RegexMatchOption option)
		{
			return TakeFieldWithArgString(regexValue, option, 0);
		}

		public override void InitRuntimeArgs(object[] args)
		{
			if (ListUtils.IsEmpty(args))
				return;
			ExpContext = (args[0] as BillFuncExpressionContext);
		}

		public override object GetFuncDelegate()
		{
			return new Func<string, object>(GetComboFieldDisplay);
		}

		private object GetComboFieldDisplay(string fieldKey)
		{
			object result = null;
			// Returns null without a context, a provider or the provider's form metadata, since
			// the field's layout appearance comes from that metadata.
			if (ObjectUtils.IsNullOrEmptyOrWhiteSpace(fieldKey) || ExpContext == null || ExpContext.DataProvider == null || ExpContext.DataProvider.FormMetadata == null)
				return result;
			fieldKey = fieldKey.Trim();
			var field = ExpContext.BillBusinessInfo.GetField(fieldKey);
			// Only combo fields are formatted; any other field type gives null.
			if (!(field is ComboField))
				return result;
			string value = null;
			if (ExpContext.BillDynamicObj.DynamicObjectType.Properties.ContainsKey(fieldKey))
				value = ObjectUtils.Object2String(ExpContext.BillDynamicObj[fieldKey]);
			// An empty stored value gives null; otherwise the value is formatted through the
			// field's appearance in the provider's layout and the context's view.
			if (!StringUtils.IsEmpty(value))
			{
				var appearance = ExpContext.DataProvider.FormMetadata.GetLayoutInfo().GetFieldAppearance(fieldKey);
				result = FormatUtil.FormatValue(appearance, value, ExpContext.View);
			}
			return result;
		}
	}
}

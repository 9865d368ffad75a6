/*
 * Resolves names during expression evaluation: values from the base context win, and only when
 * none is found and a function library is attached does the name become a function delegate. The
 * name is prefixed and looked up in FunctionManage, which builds a fresh function definition bound
 * either to the plain data object or to the dictionary data, depending on configuration.
 */
using System;
using System.Collections.Generic;
using Kingdee.BOS.Core.Metadata.Expression.FuncDefine;
using Kingdee.BOS.Resource;
using Kingdee.BOS.Scripting;

namespace Kingdee.BOS.Core.Metadata.Expression
{
	public class BOSFuncExpressionContext : BOSExpressionContext
	{
		object _dyObj;

		IDictionary<string, object> _dyObj2;

		private FunctionManage _funcLib;

		public BOSFuncExpressionContext(Context bosContext, object dyObj) : base(bosContext)
		{
			this._dyObj = dyObj;
		}

		[Obsolete("弃用，该方法不再维护，请使用BOSFuncExpressionContext(Context bosContext, dynamic dyObj, IDictionary<string, object> dyObj2, FunctionManage funcLib)")]
		public BOSFuncExpressionContext(Context bosContext, object dyObj, FunctionManage funcLib) : base(bosContext)
		{
			this._dyObj = dyObj;
			this._funcLib = funcLib;
		}

		public BOSFuncExpressionContext(Context bosContext, object dyObj, IDictionary<string, object> dyObj2, FunctionManage funcLib) : base(bosContext)
		{
			this._dyObj = dyObj;
			this._dyObj2 = dyObj2;
			this._funcLib = funcLib;
		}

		public override bool TryGetValue(string key, out object value)
		{
			bool result = false;
			result = base.TryGetValue(key, out value);
			if (!result && this._funcLib != null)
			{
				// Functions are registered under their AppearanceClass key, so that key must carry
				// this prefix and match its case.
				key = $"BOS_{key}";
				// Wrapping the key in semicolons forces a whole-entry, case-insensitive match
				// against the semicolon-delimited setting: with ";BOS_AVG;" the name "avg" matches
				// but "av" does not. The V2 path also needs the dictionary, which the two- and
				// three-argument constructors leave null.
				if (this._dyObj2 != null && KDConfiguration.Current.FuncsForNewLogic.IndexOf(";" + key + ";", StringComparison.OrdinalIgnoreCase) > -1)
				{
					result = this._funcLib.TryGetFuncDelegateV2(base.BosContext, key, this._dyObj2, out value);
				}
				else
				{
					// Every other name goes through the object-based path.
					result = this._funcLib.TryGetFuncDelegate(base.BosContext, key, this._dyObj, out value);
				}
			}
			return result;
		}
	}
}

/*
 * Exposes a two-argument expression function that returns one property of the parameter object
 * belonging to the bill type chosen on the active row. GetFunctionDefine and GetFunctionDefineV2
 * build instances bound to a context and a row dictionary, and GetFuncDefine hands out the
 * delegate the expression engine calls. On each call the field's referenced object supplies the
 * bill type Id, IExprFuncService loads the parameter object for that Id and the business info, and
 * the named property is read from it.
 */
using System;

using Kingdee.BOS.Core.DependencyRules;
using Kingdee.BOS.Core.DynamicForm;

namespace Kingdee.BOS.Core.Metadata.Expression.FuncDefine
{
	/// <summary>
	/// 单据类型参数取值,提供定义的函数
	/// </summary>
	[Serializable]
	public class BillTypeParamFuncDefine : AbstractFuncDefine
	{
		/// <summary>
		/// 构造函数
		/// </summary>
		public BillTypeParamFuncDefine() { }

		/// <summary>
		/// 构造函数
		/// </summary>
		public BillTypeParamFuncDefine(object obj)
		{
			this.m_obj = obj;
		}

		/// <summary>
		/// 构造函数
		/// </summary>
		public BillTypeParamFuncDefine(Context ctx, object obj)
		{
			this.m_ctx = ctx;
			this.m_obj = obj;
		}

		/// <summary>
		/// 构造函数V2,缓存了列表视图
		/// </summary>
		/// <param name="ctx"></param>
		/// <param name="obj"></param>
		public BillTypeParamFuncDefine(Context ctx, System.Collections.Generic.IDictionary<string, object> obj)
		{
			this.m_ctx = ctx;
			this.m_objV2 = obj;
		}

		/// <summary>
		/// 获取定义的函数
		/// </summary>
		/// <returns></returns>
		public override object GetFuncDefine()
		{
			return new Func<string, string, object>(GetBillTypeParameter);
		}

		private object GetBillTypeParameter(string billTypeFieldKey, string PropertyName)
		{
			object ret = null;
			object billTypeValue = null;//返回值
			string billTypeID = "";

			System.Collections.Generic.IDictionary<string, object> vObj = null;

			// When both dictionaries are set the V2 one wins; the V1 object is used only if it is
			// itself an IDictionary<string, object>.
			if (this.m_objV2 != null)
			{
				vObj = (this.m_objV2);
			}
			else 
			{//V1逻辑,性能较差
				vObj = (this.m_obj as System.Collections.Generic.IDictionary<string, object>);
			}
			// The dictionary must hold ActiveInfo and ActiveObject, and ActiveObject must be an
			// IBOSDynamicRow because its Model supplies the service.
			BusinessInfo businessInfo = vObj["ActiveInfo"] as BusinessInfo;

			IBOSDynamicRow dyRow = vObj["ActiveObject"] as IBOSDynamicRow;

			var model = dyRow.Model;
			if (!string.IsNullOrWhiteSpace(billTypeFieldKey))
			{
				// Read as dynamic, so ActiveObject is resolved at run time: a value without that
				// member throws, and a non-DynamicObject ActiveObject leaves billTypeID empty.
				dynamic billTypeObj = dyRow.GetFieldValue(billTypeFieldKey);

				var distObj = billTypeObj.ActiveObject;
				if (distObj is Orm.DataEntity.DynamicObject)
				{
					billTypeID = (distObj as Orm.DataEntity.DynamicObject)["Id"].ToString();
				}
			}

			var exprFunc = dyRow.Model.GetService<IExprFuncService>();
			// A blank field key skips the lookup above and the service is called with the empty
			// Id.
			ret = exprFunc.GetBillTypeParameter(m_ctx, businessInfo, billTypeID);

			// Any result that is not a DynamicObject, null included, makes the function return
			// null.
			if (ret is Orm.DataEntity.DynamicObject)
			{
				var param = (Orm.DataEntity.DynamicObject)ret;
				billTypeValue = param[PropertyName];
			}
			return billTypeValue;
		}

		/// <summary>
		/// 表达式函数定义-V1性能较差，后续版本删除（V1）
		/// </summary>
		/// <param name="ctx"></param>
		/// <param name="obj">obj:对象，业务对象，必须实现属性ActiveObject，ActiveInfo ，ActiveObject为IBOSDynamicRow的类</param>
		/// <returns>表达式函数定义</returns>
		/// <remarks></remarks>
		public override IFuncDefine GetFunctionDefine(Context ctx, object obj)
		{
			return new BillTypeParamFuncDefine(ctx, obj);
		}
		/// <summary>
		/// 表达式函数定义-V2，实现了新的传参逻辑, 该接口会缓存列表视图
		/// </summary>
		/// <param name="ctx"></param>
		/// <param name="obj">obj:对象，业务对象，必须实现属性ActiveObject，ActiveInfo ，ActiveObject为IBOSDynamicRow的类</param>
		/// <returns>表达式函数定义</returns>
		/// <remarks></remarks>
		public override IFuncDefine GetFunctionDefineV2(Context ctx, System.Collections.Generic.IDictionary<string, object> obj)
		{
			return new BillTypeParamFuncDefine(ctx, obj);
		}
	}
}

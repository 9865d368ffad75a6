/*
 * Exposes a three-argument expression function that reads one property from a bill type parameter
 * object of a given parameter form. It follows the same path as BillTypeParamFuncDefine, except
 * that the parameter form Id goes to IExprFuncService in place of the business info, and the bill
 * type field may hold the Id directly as a string.
 */
using System;
using System.Collections.Generic;

using Kingdee.BOS.Core.DependencyRules;
using Kingdee.BOS.Core.DynamicForm;

namespace Kingdee.BOS.Core.Metadata.Expression.FuncDefine
{
	/// <summary>
	/// 单据类型参数取值,提供定义的函数
	/// </summary>
	[Serializable]
	public class BillTypeParamNewFuncDefine : AbstractFuncDefine
	{
		/// <summary>
		/// 构造函数
		/// </summary>
		public BillTypeParamNewFuncDefine() { }

		/// <summary>
		/// 构造函数
		/// </summary>
		public BillTypeParamNewFuncDefine(object obj)
		{
			this.m_obj = obj;
		}

		/// <summary>
		/// 构造函数
		/// </summary>
		public BillTypeParamNewFuncDefine(Context ctx, object obj)
		{
			this.m_ctx = ctx;
			this.m_obj = obj;
		}

		/// <summary>
		/// 构造函数V2,缓存了列表视图
		/// </summary>
		/// <param name="ctx"></param>
		/// <param name="obj"></param>
		public BillTypeParamNewFuncDefine(Context ctx, System.Collections.Generic.IDictionary<string, object> obj)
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
			// Arguments as seen by expressions: bill type field key, property name, parameter form
			// Id.
			return new Func<string, string, string, object>(GetBillTypeParameter);
		}

		private object GetBillTypeParameter(string billTypeFieldKey, string PropertyName, string paramFormId)
		{
			object ret = null;
			object billTypeValue = null;//返回值
			string billTypeID = "";
			System.Collections.Generic.IDictionary<string, object> vObj = null;

			// The V2 dictionary takes precedence; the V1 object is used only when it is itself an
			// IDictionary<string, object> holding ActiveInfo and ActiveObject.
			if (this.m_objV2 != null)
			{
				vObj = (this.m_objV2);
			}
			else 
			{//V1逻辑,性能较差
				vObj = (this.m_obj as System.Collections.Generic.IDictionary<string, object>);
			}


			BusinessInfo businessInfo = vObj["ActiveInfo"] as BusinessInfo;

			// ActiveObject must be an IBOSDynamicRow, since its Model provides IExprFuncService.
			IBOSDynamicRow dyRow = vObj["ActiveObject"] as IBOSDynamicRow;

			var model = dyRow.Model;
			if (!string.IsNullOrWhiteSpace(billTypeFieldKey))
			{
				dynamic billTypeObj = dyRow.GetFieldValue(billTypeFieldKey);

				// A string value is taken as the Id unchanged; any other value goes through
				// dynamic, so one lacking ActiveObject throws at run time and a non-DynamicObject
				// ActiveObject leaves the Id empty.
				if (billTypeObj is string)
				{
					billTypeID = Convert.ToString(billTypeObj);
				}
				else
				{
					var distObj = billTypeObj.ActiveObject;
					if (distObj is Orm.DataEntity.DynamicObject)
					{
						billTypeID = (distObj as Orm.DataEntity.DynamicObject)["Id"].ToString();
					}
				}
			}

			var exprFunc = dyRow.Model.GetService<IExprFuncService>();
			// paramFormId is forwarded as given; with a blank field key the bill type Id stays
			// empty.
			ret = exprFunc.GetBillTypeParameter(m_ctx, paramFormId, billTypeID);
			// A result that is not a DynamicObject, null included, yields null.
			if (ret is Orm.DataEntity.DynamicObject)
			{
				var param = (Orm.DataEntity.DynamicObject)ret;
				billTypeValue = param[PropertyName];
			}
			return billTypeValue;
		}

		/// <summary>
		/// 表达式函数定义-V1性能较差，后续版本删除
		/// </summary>
		/// <param name="ctx"></param>
		/// <param name="obj">obj:对象，业务对象，必须实现属性ActiveObject，ActiveInfo ，ActiveObject为IBOSDynamicRow的类</param>
		/// <returns>表达式函数定义</returns>
		/// <remarks></remarks>
		public override IFuncDefine GetFunctionDefine(Context ctx, object obj)
		{
			return new BillTypeParamNewFuncDefine(ctx, obj);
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
			return new BillTypeParamNewFuncDefine(ctx, obj);
		}
	}
}

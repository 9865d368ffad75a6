using System;

using Kingdee.BOS.Core.DependencyRules;
using Kingdee.BOS.Core.DynamicForm;
using Kingdee.BOS.Orm.DataEntity;

namespace Kingdee.BOS.Core.Metadata.Expression.FuncDefine
{
	/// <summary>
	/// 是否浮动换算率
	/// </summary>
	[Serializable]
	public class IsFloatUnitConvert : AbstractFuncDefine
	{
		/// <summary>
		/// 构造函数
		/// </summary>
		public IsFloatUnitConvert() { }

		/// <summary>
		/// 构造函数
		/// </summary>
		/// <param name="obj"></param>
		public IsFloatUnitConvert(object obj)
		{
			this.m_obj = obj;
		}

		/// <summary>
		/// 构造函数
		/// </summary>
		/// <param name="ctx"></param>
		/// <param name="obj"></param>
		public IsFloatUnitConvert(Context ctx, object obj)
		{
			this.m_obj = obj;
			this.m_ctx = ctx;
		}

		/// <summary>
		/// 构造函数V2,缓存了列表视图
		/// </summary>
		/// <param name="ctx"></param>
		/// <param name="obj"></param>
		public IsFloatUnitConvert(Context ctx, System.Collections.Generic.IDictionary<string, object> obj)
		{
			this.m_ctx = ctx;
			this.m_objV2 = obj;
		}

		/// <summary>
		/// 表达式函数定义--该函数后续版本不再使用（V1）
		/// </summary>
		/// <param name="ctx"></param>
		/// <param name="obj">obj:业务对象，必须实现属性ActiveObject，ActiveInfo ，ActiveObject为IBOSDynamicRow的类</param>
		/// <returns>表达式函数定义</returns>
		/// <remarks></remarks>
		public override IFuncDefine GetFunctionDefine(Context ctx, object obj)
		{
			return new IsFloatUnitConvert(ctx, obj);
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
			return new IsFloatUnitConvert(ctx, obj);
		}

		/// <summary>
		/// 获取定义的函数
		/// </summary>
		/// <returns></returns>
		/// <remarks></remarks>
		public override object GetFuncDefine()
		{
			return new Func<string, string, string, bool>(IsFloatUnitConv);
		}
		/// <summary>
		/// 是否浮动换算率
		/// </summary>
		/// <param name="materialIdKey">物料的FKEY</param>
		/// <param name="sourceUnitKey">源单位KEY</param>
		/// <param name="targetUnitKey">目标单位KEY</param>
		/// <returns>是否存在浮动换算率</returns>
		private bool IsFloatUnitConv(string materialIdKey, string sourceUnitKey, string targetUnitKey)
		{
			Boolean ret = false;
			System.Collections.Generic.IDictionary<string, Object> vObj = null;
			// The V2 dictionary is preferred. Otherwise m_obj must be an IDictionary containing
			// "ActiveObject".
			if (this.m_objV2 != null)
			{
				vObj = (this.m_objV2);
			}
			else
				vObj = (this.m_obj as System.Collections.Generic.IDictionary<string, Object>);

			var dyRow = vObj["ActiveObject"] as IBOSDynamicRow;

			var model = dyRow.Model;

			// Values are read through the model by field key, not from the row. The key names are
			// passed in from the formula.
			DynamicObject materialObj = model.GetValue(materialIdKey) as DynamicObject;
			DynamicObject sourceUnitObj = model.GetValue(sourceUnitKey) as DynamicObject;
			DynamicObject targetUnitObj = model.GetValue(targetUnitKey) as DynamicObject;
			// If the material or either unit is not set, this returns false without calling the
			// service.
			if (materialObj == null || sourceUnitObj == null || targetUnitObj == null)
			{
				return ret;
			}
			var exprFunc = model.GetService<IExprFuncService>();
			// Each "Id" value must be boxed as Int64. Any other boxed type makes the cast throw.
			ret = exprFunc.IsFloadUnitConvert(m_ctx, (Int64)materialObj["Id"], (Int64)sourceUnitObj["Id"], (Int64)targetUnitObj["Id"]);
			return ret;
		}
	}
}

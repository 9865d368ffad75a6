/*
 * Carries the inputs for checking an expression against form data: the context, form model, row
 * model, business metadata, the key of the active entity, the condition and the function library.
 * Each constructor fills a different subset from what the caller has. Only the model-based and
 * metadata-based constructors fall back to the first entry's key when no entity key is given.
 * ActiveRow and ErrorTip are never set here and stay null until a caller assigns them.
 */
using System;
using Kingdee.BOS.Core.DependencyRules.RowModel;
using Kingdee.BOS.Core.DynamicForm;
using Kingdee.BOS.Core.Metadata.Expression.FuncDefine;
using Kingdee.BOS.Orm.DataEntity;
using Kingdee.BOS.Scripting;

namespace Kingdee.BOS.Core.Metadata.Util
{
	[Serializable]
	public class VerifyExpressionParameter
	{
		public Context Context { get; set; }

		public IDynamicFormModel Model { get; set; }

		public DynamicRowModel RowModel { get; set; }

		public BusinessInfo BusinessInfo { get; set; }

		public string ActiveEntityKey { get; set; }

		public DynamicObject ActiveRow { get; set; }

		public FunctionManage FuncLib { get; set; }

		public BOSExpression Condition { get; set; }

		public string ErrorTip { get; set; }

		public VerifyExpressionParameter(DynamicRowModel rowModel, BOSExpression condition, FunctionManage funcLib)
		{
			// Context, Model and BusinessInfo are read only from an attached model; a row model
			// without one leaves all three null.
			if (rowModel.Model != null)
			{
				Context = rowModel.Model.Context;
				Model = rowModel.Model;
				BusinessInfo = rowModel.Model.BillBusinessInfo;
			}
			RowModel = rowModel;
			// Unlike the other constructors, the entity key always comes from the row model's
			// active table, with no fallback.
			ActiveEntityKey = rowModel.ActiveTable.Entity.Key;
			FuncLib = funcLib;
			Condition = condition;
		}

		public VerifyExpressionParameter(IDynamicFormModel model, string activeEntityKey, BOSExpression condition, FunctionManage funcLib)
		{
			if (string.IsNullOrEmpty(activeEntityKey))
			{
				// A null or empty key selects the first entry, so a bill with no entries throws
				// here.
				activeEntityKey = model.BillBusinessInfo.Entrys[0].Key;
			}
			Context = model.Context;
			Model = model;
			BusinessInfo = model.BillBusinessInfo;
			ActiveEntityKey = activeEntityKey;
			FuncLib = funcLib;
			Condition = condition;
		}

		/// <summary>
		/// Used where no form model exists: Model and RowModel stay null.
		/// </summary>
		public VerifyExpressionParameter(Context context, BusinessInfo businessInfo, string activeEntityKey, BOSExpression condition, FunctionManage funcLib)
		{
			if (string.IsNullOrEmpty(activeEntityKey))
			{
				activeEntityKey = businessInfo.Entrys[0].Key;
			}
			Context = context;
			BusinessInfo = businessInfo;
			ActiveEntityKey = activeEntityKey;
			FuncLib = funcLib;
			Condition = condition;
		}
	}
}

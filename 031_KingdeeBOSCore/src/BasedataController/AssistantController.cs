/*
 * Builds the filter text for auxiliary data lookups: it starts from the base filter, excludes
 * forbidden items unless the model is a common filter model, limits results to the parent chosen
 * in the control field, and finally restricts them to the field's lookup type and to document
 * status C.
 */
using Kingdee.BOS.Core.BasedataController.Args;
using Kingdee.BOS.Core.CommonFilter;
using Kingdee.BOS.Core.DependencyRules;
using Kingdee.BOS.Core.DynamicForm;
using Kingdee.BOS.Core.Metadata;
using Kingdee.BOS.Util;
using System;

namespace Kingdee.BOS.Core.BasedataController
{
	/// <summary>
	/// 辅助资料控制器
	/// </summary>
	[Serializable]
	public class AssistantController : AbstractBasedataController
	{
		/// <summary>
		/// 构建基础资料根据字段过滤条件
		/// </summary>
		/// <param name="e"></param>
		/// <returns></returns>
		public override string BuildCoreFilter(BuildCoreFilterArgs e)
		{
			string filter = base.BuildCoreFilter(e);

			#region 数据类型过滤

			// Built here but appended last, so the type and status condition always ends the
			// filter.
			string dataType = string.Format("FID = '{0}' AND FDOCUMENTSTATUS='{1}'", e.Field.LookUpObjectID, "C");

			// 列表过滤要显示禁用的辅助资料
			if (!(e.Model is ICommonFilterModel))
			{
				// Common filter models skip this, so list filters can still offer forbidden
				// entries.
				filter = StringUtils.JoinFilterString(filter, string.Format("FForbidStatus <>'{0}'", "B"), "AND");
			}

			#endregion

			#region 受控制字段过滤

			if (!string.IsNullOrEmpty(e.Field.ControlFieldKey))
			{
				BOSDynamicRow row = GetDynamicRow(e.Model, e.ActiveRow, e.Field);
				if (row != null)
				{
					// The value is read as dynamic so that Id is resolved at runtime; if the
					// control field is empty, no parent restriction is added.
					dynamic ctrlFieldValue = row.GetFieldValue(e.Field.ControlFieldKey);
					if (ctrlFieldValue != null)
					{
						object ctrlId = ctrlFieldValue.Id;
						filter = StringUtils.JoinFilterString(filter, string.Format("FParentId = '{0}'", ctrlId), "AND");
					}
				}
			}

			#endregion

			return StringUtils.JoinFilterString(filter, dataType, "AND");
		}
	}
}

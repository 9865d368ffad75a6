/*
 * Requires a BOM value on each row whose material has the inventory property with id 10003 marked
 * as affecting plan. Validate scans the material's MaterialInvPty collection to recompute
 * IsCheckAffectPlan for each row. It adds a BOM001 error when the flag is set and the BomName
 * field is empty.
 */
using System;
using System.Data;
using System.Text;

using Kingdee.BOS;
using Kingdee.BOS.App;
using Kingdee.BOS.App.Data;
using Kingdee.BOS.Core.Bill;
using Kingdee.BOS.Core.DynamicForm;
using Kingdee.BOS.Core.Metadata;
using Kingdee.BOS.Core.Report;
using Kingdee.BOS.Orm;
using Kingdee.BOS.Orm.DataEntity;
using Kingdee.BOS.Core.Metadata.ConvertElement.ServiceArgs;
using Kingdee.BOS.Util;
using Kingdee.BOS.Core.Metadata.EntityElement;
using Kingdee.BOS.Core.Validation;
using Kingdee.BOS.Core;
using Kingdee.BOS.Resource;

namespace IxbeNo.MFG.App.ServiceValidator
{
	/// <summary>
    /// mes计划单(投料单 ,产品入库单,生产订单,领料单)服务端检查BOM版本是否影响计划，影响计划必录BOM插件，实现类。
    /// </summary>
	public class MaterialPlanBomValueValidator : AbstractMfgServiceValidator
	{
		/// <summary>
        /// 物料字段名
        /// </summary>
		public string MaterialName { get; set; }
		/// <summary>
        /// BOM字段名
        /// </summary>
		public string BomName { get; set; }
		/// <summary>
        /// 表名(分录或分录行分录)
        /// </summary>
		public string TabName { get; set; }
		/// <summary>
        /// 物料影响独立基本计划,
        /// </summary>
		public bool IsCheckAffectPlan { get; set; }
		/// <summary>
        /// 服务端校验
        /// </summary>
		/// <param name="dataEntities">数据包</param>
		/// <param name="validateContext">检查上下文</param>
		/// <param name="ctx">上下文</param>
		public override void Validate(ExtendedDataEntity[] dataEntities, ValidateContext validateContext, Context ctx)
		{
			// A null package returns before the base validation runs.
			if (dataEntities == null)
			{
				return;
			}
			base.Validate(dataEntities, validateContext, ctx);
			Entity entity = vContext.BusinessInfo.GetEntity(EntityKey);
			foreach (ExtendedDataEntity extendedDataEntity in dataEntities)
			{
				// Recomputed for each row and overwriting any value set on the property, so one
				// row's result does not carry into the next.
				IsCheckAffectPlan = false;
				// Rows with no material or no MaterialInvPty are skipped without error.
				if ((DynamicObject)extendedDataEntity[MaterialName] != null && ((DynamicObject)extendedDataEntity[MaterialName])["MaterialInvPty"] != null)
				{
					DynamicObjectCollection dynamicObjectCollection = ((DynamicObject)extendedDataEntity[MaterialName])["MaterialInvPty"] as DynamicObjectCollection;
					foreach (DynamicObject item in dynamicObjectCollection)
					{
						string text = item["InvPtyId_Id"].ToString();
						// Any matching entry sets the flag, and later entries never clear it.
						if (text == "10003" && Convert.ToBoolean(item["IsAffectPlan"]))
						{
							IsCheckAffectPlan = true;
						}
					}
					// An affect-plan material with a BOM filled in passes; one without a BOM
					// fails.
					if (IsCheckAffectPlan && (DynamicObject)extendedDataEntity[BomName] == null)
					{
						// This point is reached only when the flag is true, so {4} always holds
						// the BOM-version-affects-plan label; {3} is empty for a header entity and
						// otherwise carries the row's Seq.
						StringBuilder stringBuilder = new StringBuilder(string.Format(ResManager.LoadKDString("{0}{1}{2}{3}物料勾选了{4}， {5}没有录入，{6}{7}不成功！", "015064000012530", SubSystemType.MFG), BillName, extendedDataEntity.BillNo, entity.Name, (entity is HeadEntity) ? "" : string.Format(ResManager.LoadKDString("第{0}行", "015064000002269", SubSystemType.MFG), extendedDataEntity["Seq"].ToString()), IsCheckAffectPlan ? ResManager.LoadKDString("BOM版本影响计划", "015064000003224", SubSystemType.MFG) : string.Empty, ResManager.LoadKDString("BOM版本", "015064000003225", SubSystemType.MFG), BillName, OperationName));
						// Logged at ErrorLevel.Error rather than FatalError, keyed by the row's
						// Id, DataEntityIndex and RowIndex.
						validateContext.AddError(extendedDataEntity.DataEntity, new ValidationErrorInfo("", extendedDataEntity["Id"].ToString(), extendedDataEntity.DataEntityIndex, extendedDataEntity.RowIndex, "BOM001", stringBuilder.ToString(), ResManager.LoadKDString("BOM版本", "015064000003225", SubSystemType.MFG), ErrorLevel.Error));
					}
				}
			}
		}
	}
}

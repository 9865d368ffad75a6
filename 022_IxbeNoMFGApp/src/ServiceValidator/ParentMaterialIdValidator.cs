/*
 * Flags bills whose entry rows have a product code that is empty or differs from the material on
 * the source order entry they came from. Source entry IDs from every row of every bill are
 * gathered first, and one query maps them to material IDs through LoadMoEntrys. A second pass
 * compares each row's product code with that mapped material. Each bill gets at most one error,
 * which lists its failing row numbers. SrcFormId chooses the form being queried and the order name
 * shown in the message.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Kingdee.BOS;
using Kingdee.BOS.Core.Validation;
using Kingdee.BOS.Orm.DataEntity;
using IxbeNo.Core.MFG.EntityHelper;
using Kingdee.BOS.App.Core;
using Kingdee.BOS.Util;
using Kingdee.BOS.Core.Metadata;
using Kingdee.BOS.Core.SqlBuilder;
using Kingdee.BOS.Core;
using Kingdee.BOS.Core.Enums;
using Kingdee.BOS.Resource;

namespace IxbeNo.MFG.App.ServiceValidator
{
	/// <summary>
	/// 校验“产品编码”是否符合当前生产订单分录的物料编码
	/// </summary>
	public class ParentMaterialIdValidator : AbstractMfgServiceValidator
	{
		/// <summary>
		/// 源单单据类型
		/// </summary>
		public string SrcFormId { get; set; }

		/// <summary>
		/// 来源分录内码字段名
		/// </summary>
		public string SrcEntryIdStr { get; set; }
		#region 字段定义
		/// <summary>
		/// 产品编码
		/// </summary>
		private string parentMaterialIdStr = "ParentMaterialId";
		public string ParentMaterialIdStr
		{
			get { return parentMaterialIdStr; }
			set { parentMaterialIdStr = value; }
		}
		/// <summary>
		/// 物料编码
		/// </summary>
		private string materialIdStr = "FMaterialId";
		public string MaterialIdStr
		{
			get { return materialIdStr; }
			set { materialIdStr = value; }
		}
		#endregion

		/// <summary>
		/// Both passes read the fixed "Entity" collection; only the field names are configurable.
		/// </summary>
		public override void Validate(ExtendedDataEntity[] dataEntities, ValidateContext validateContext, Context ctx)
		{
			base.Validate(dataEntities, validateContext, ctx);
			if (ListUtils.IsEmpty(dataEntities))
			{
				return;
			}
			List<long> srcEntryIds = new List<long>();
			string srcFormName = ResManager.LoadKDString("生产订单", "015064000012819", SubSystemType.MFG);
			// Any form ID other than "PRD_MO" switches the message wording to the subcontract
			// order label.
			if (SrcFormId != "PRD_MO")
			{
				srcFormName = ResManager.LoadKDString("委外订单", "015064000012820", SubSystemType.MFG);
			}

			foreach (ExtendedDataEntity extRow in dataEntities)
			{
				DynamicObject bill = extRow.DataEntity as DynamicObject;
				DynamicObjectCollection entryRows = bill["Entity"] as DynamicObjectCollection;

				foreach (DynamicObject row in entryRows)
				{
					// Rows without a source entry (ID 0 or less) are left out of the query.
					long srcEntryId = row.GetDynamicValue<long>(SrcEntryIdStr, 0);// 来源分录
					if (srcEntryId > 0)
					{
						srcEntryIds.Add(srcEntryId);
					}
				}
			}
			// With no source entries at all, nothing is queried and no row is checked, including
			// rows with an empty product code.
			if (ListUtils.IsEmpty(srcEntryIds))
			{
				return;
			}
			Dictionary<long, long> moEntryMaterialIds = LoadMoEntrys(srcEntryIds, SrcFormId);// 分录Id，物料Id
			foreach (ExtendedDataEntity extRow in dataEntities)
			{
				string errInfo = string.Empty;
				DynamicObject bill = extRow.DataEntity as DynamicObject;
				DynamicObjectCollection entryRows = bill["Entity"] as DynamicObjectCollection;
				List<long> seqs = new List<long>();

				foreach (DynamicObject row in entryRows)
				{
					long srcEntryId = row.GetDynamicValue<long>(SrcEntryIdStr, 0);// 来源分录
					long materialId = 0;
					// If the source entry is not found, or the row has none, materialId stays 0,
					// so any product code on that row is treated as a mismatch.
					moEntryMaterialIds.TryGetValue(srcEntryId, out materialId);// 分录对应的物料Id

					long parentMaterialId = row.GetDynamicValue<long>(ParentMaterialIdStr + "_Id", 0);
					// Example: product code 0 fails; product code 12 with source material 12
					// passes; 12 against 15 fails.
					if (parentMaterialId == 0 || parentMaterialId != materialId)
					{
						long seq = row.GetDynamicValue<long>("Seq", 0);
						seqs.Add(seq);
					}
				}
				if (ListUtils.IsEmpty(seqs))
				{
					continue;
				}
				// Row numbers are deduplicated and joined with commas, so seqs [2, 5, 2] appear as
				// "2,5".
				errInfo = string.Format(ResManager.LoadKDString("{0}第{1}行的产品编码为空或与其{2}分录的物料编码不一致", "015064000012821", SubSystemType.MFG),
					BillName,
					string.Join(",", seqs.Distinct().ToList()),
					srcFormName);
				// Uses the backing field directly; with the default value the error field key
				// becomes "FParentMaterialId".
				validateContext.AddError(bill, new ValidationErrorInfo(
					"F" + parentMaterialIdStr,
					bill.GetDynamicValue<string>("Id", null),
					extRow.DataEntityIndex,
					extRow.RowIndex,
					parentMaterialIdStr,
					errInfo.ToString(),
					ResManager.LoadKDString("产品编码检查", "015064000012822", SubSystemType.MFG),
					ErrorLevel.Error));
			}
		}

		/// <summary>
		/// 查找生产入库单的来源分录对应的物料Id
		/// </summary>
		protected Dictionary<long, long> LoadMoEntrys(List<long> moeIds, string formId)
		{
			QueryBuilderParemeter paramater = new QueryBuilderParemeter()
			{
				FormId = formId,
				SelectItems = SelectorItemInfo.CreateItems(MaterialIdStr, "FTreeEntity_FEntryId as FENTRYID")
			};
			// Builds the joined table expression from the distinct ID count and the @spPKValue
			// parameter that is added below.
			var tableDesValue = StringUtils.GetSqlWithCardinality(moeIds.Distinct().Count(), "@spPKValue", 1, true);
			// Join entries to the ID table on "FTreeEntity_FEntryId", so only rows for requested
			// entries come back.
			ExtJoinTableDescription tableDes = new ExtJoinTableDescription()
			{
				TableName = tableDesValue,
				TableNameAs = "sp",
				FieldName = "FId",
				ScourceKey = "FTreeEntity_FEntryId"
			};
			paramater.ExtJoinTables.Add(tableDes);
			paramater.SqlParams.Add(new Kingdee.BOS.SqlParam("@spPKValue", KDDbType.udt_inttable, moeIds.Distinct().ToArray()));
			DynamicObjectCollection collection = AppServiceContext.QueryService.GetDynamicObjectCollection(this.Context, paramater, null);
			Dictionary<long, long> dicValue = new Dictionary<long, long>();
			foreach (DynamicObject row in collection)
			{
				long key = row.GetDynamicValue<long>("FENTRYID", 0);
				// If an entry ID repeats in the results, only its first material is kept.
				if (!dicValue.Keys.Contains(key))
				{
					dicValue.Add(key, row.GetDynamicValue<long>(this.MaterialIdStr, 0));
				}
			}
			return dicValue;
		}
	}
}

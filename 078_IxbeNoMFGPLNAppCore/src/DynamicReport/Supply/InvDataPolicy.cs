/*
 * Adds inventory stock to the supply report as one supply source. It points the supply query at
 * the STK_Inventory form, names the material, stock-org and warehouse fields, and builds the
 * select list that maps inventory columns onto the ResultStandar aliases. There is no bill-type or
 * date field, so both return null. There are no entry rows either, so the entry-id name is empty
 * and the row-level columns are filled with literals.
 */
using System.Collections.Generic;
using Kingdee.BOS.Contracts.Report;
using Kingdee.BOS.Core.Metadata;
using Kingdee.BOS.Core.Metadata.FieldElement;
using Kingdee.BOS.Core.Report;
using Kingdee.BOS.Core.Report.PlugIn.Args;
using Kingdee.BOS.Core.SqlBuilder;
using Kingdee.BOS.Orm.DataEntity;
using Kingdee.BOS.ServiceHelper;
using Kingdee.BOS.Util;
using static IxbeNo.MFG.PLN.App.Core.MrpModelService;

namespace IxbeNo.MFG.PLN.App.Core.DynamicReport.Supply
{
	/// <summary>
	/// 库存数据
	/// </summary>
	public class InvDataPolicy : AbstractSupplyDataPolicy
	{
		public InvDataPolicy(DataPolicyContext context) : base(context)
		{
		}

		/// <summary>
		/// 单据类型字段
		/// </summary>
		protected override Field BillTypeField { get { return null; } }

		/// <summary>
		/// 供应日期信息（日期、需求日期、计划日期或其它日期）
		/// </summary>
		protected override Field DateField { get { return null; } }


		/// <summary>
		/// 物料信息
		/// </summary>
		protected override Field MaterialField { get { return TargetFormMetadata.BusinessInfo.GetField("FMaterialId"); } }

		/// <summary>
		/// 库存组织
		/// </summary>
		protected override Field OrgField { get { return TargetFormMetadata.BusinessInfo.GetField("FStockOrgId"); } }

		/// <summary>
		/// 仓库
		/// </summary>
		protected override Field StockField { get { return TargetFormMetadata.BusinessInfo.GetField("FStockId"); } }

		/// <summary>
		/// 数据策略号
		/// </summary>
		protected override string MrpMdlNumber => "MRP_DP_INV_S";

		/// <summary>
		/// 查询项
		/// </summary>
		protected override List<string> SelectedItems
		{
			get
			{
				// The base columns come first, then the twelve aliases below, in the same order
				// the other supply policies here append them.
				List<string> selectedItems = base.SelectedItems;
				// Inventory rows have no bill number, so the warehouse name fills the bill-number
				// column. The blank line number and the 0 entry id that follow keep the same
				// column set as the other sources.
				selectedItems.Add(string.Format("FStockId.FName AS {0}", ResultStandar.BillNo));//供应单据编码
				selectedItems.Add(string.Format("{0} AS {1}", "''", ResultStandar.Seq));//供应行号
				selectedItems.Add(string.Format("{0} AS {1}", "FID", ResultStandar.Id));//供应内码ID
				selectedItems.Add(string.Format("{0} AS {1}", "0", ResultStandar.EntryId));//供应分录内码ID
				selectedItems.Add(string.Format("{0} AS {1}", "FMtoNo", ResultStandar.MtoNo));//供应MTO号（可为空）
				selectedItems.Add(string.Format("{0} AS {1}", "FBomId", ResultStandar.BomId));//供应BOM版本（可为空）
				selectedItems.Add(string.Format("{0} AS {1}", "FAuxPropId", ResultStandar.AuxPropId));//供应辅助属性ID（可为空）
				selectedItems.Add(string.Format("{0} AS {1}", "FBaseUnitId", ResultStandar.BaseUnitId));//供应基本单位ID（可为空）
				selectedItems.Add(string.Format("{0} AS {1}", "''", ResultStandar.DocumentStatus));//供应单据状态
				selectedItems.Add(string.Format("{0} AS {1}", "FBaseQty", ResultStandar.BusinessQty));//供应业务数量
				selectedItems.Add(string.Format("{0} AS {1}", "0", ResultStandar.ExcuteQty));//供应已执行业务数量
				// The whole base quantity counts as available, with 0 already executed. For
				// example, 120 on hand reports 120 as both business and available quantity.
				selectedItems.Add(string.Format("{0} AS {1}", "FBaseQty", ResultStandar.SupplyQty));//可用数量
				return selectedItems;
			}
		}

		/// <summary>
		/// 分录ID字段名
		/// </summary>
		public override string GetEntryId => string.Empty;

		/// <summary>
		/// 单据标识
		/// </summary>
		protected override string TargetFormId { get { return "STK_Inventory"; } }
	}
}

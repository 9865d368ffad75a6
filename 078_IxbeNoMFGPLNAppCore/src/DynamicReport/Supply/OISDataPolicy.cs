/*
 * Adds entries of STK_MISCELLANEOUS stock-in bills to the supply report, one row per FEntity
 * entry. The overrides name the bill-type, date, material, stock-org and warehouse fields, and the
 * select list maps each entry onto the ResultStandar aliases. No sales-order link fields are
 * overridden here, and NeedSelectFilterFields returns null. No extra where condition is added
 * beyond the base filter.
 */
using System.Collections.Generic;
using Kingdee.BOS;
using Kingdee.BOS.Contracts.Report;
using Kingdee.BOS.Core.Metadata;
using Kingdee.BOS.Core.Metadata.FieldElement;
using Kingdee.BOS.Core.Report;
using Kingdee.BOS.Core.Report.PlugIn.Args;
using Kingdee.BOS.Orm.DataEntity;
using Kingdee.BOS.Util;
using static IxbeNo.MFG.PLN.App.Core.MrpModelService;

namespace IxbeNo.MFG.PLN.App.Core.DynamicReport.Supply
{
	/// <summary>
	/// 其它入库数据
	/// </summary>
	public class OISDataPolicy : AbstractSupplyDataPolicy
	{
		public OISDataPolicy(DataPolicyContext context) : base(context)
		{
		}

		/// <summary>
		/// 单据类型字段
		/// </summary>
		protected override Field BillTypeField { get { return TargetFormMetadata.BusinessInfo.GetField("FBillTypeID"); } }

		/// <summary>
		/// 供应日期信息（日期、需求日期、计划日期或其它日期）
		/// </summary>
		protected override Field DateField { get { return TargetFormMetadata.BusinessInfo.GetField("FDate"); } }


		/// <summary>
		/// 物料信息
		/// </summary>
		protected override Field MaterialField { get { return TargetFormMetadata.BusinessInfo.GetField("FMATERIALID"); } }

		/// <summary>
		/// 库存组织
		/// </summary>
		protected override Field OrgField { get { return TargetFormMetadata.BusinessInfo.GetField("FStockOrgId"); } }

		/// <summary>
		/// 仓库
		/// </summary>
		protected override Field StockField { get { return TargetFormMetadata.BusinessInfo.GetField("FStockId"); } }

		/// <summary>
		/// 不映射字段
		/// </summary>
		protected override List<string> NeedSelectFilterFields { get { return null; } }

		/// <summary>
		/// 数据策略号
		/// </summary>
		protected override string MrpMdlNumber => "MRP_DP_OIS_S";

		/// <summary>
		/// 查询项
		/// </summary>
		protected override List<string> SelectedItems
		{
			get
			{
				// The base columns come first, then the same twelve aliases, in the same order as
				// every other supply policy here.
				List<string> selectedItems = base.SelectedItems;
				selectedItems.Add(string.Format("{0} AS {1}", "FBillNo", ResultStandar.BillNo));//供应单据编码
				// Line number and entry id both come from FEntity, matching GetEntryId. This makes
				// each entry of a bill its own supply row.
				selectedItems.Add(string.Format("{0} AS {1}", "FEntity_FSEQ", ResultStandar.Seq));//供应行号
				selectedItems.Add(string.Format("{0} AS {1}", "FID", ResultStandar.Id));//供应内码ID
				selectedItems.Add(string.Format("{0} AS {1}", "FEntity_FEntryID", ResultStandar.EntryId));//供应分录内码ID
				selectedItems.Add(string.Format("{0} AS {1}", "FMTONO", ResultStandar.MtoNo));//供应MTO号（可为空）
				selectedItems.Add(string.Format("{0} AS {1}", "FBOMID", ResultStandar.BomId));//供应BOM版本（可为空）
				selectedItems.Add(string.Format("{0} AS {1}", "FAuxPropId", ResultStandar.AuxPropId));//供应辅助属性ID（可为空）
				selectedItems.Add(string.Format("{0} AS {1}", "FBASEUNITID", ResultStandar.BaseUnitId));//供应基本单位ID（可为空）
				selectedItems.Add(string.Format("{0} AS {1}", "FDocumentStatus", ResultStandar.DocumentStatus));//供应单据状态
				selectedItems.Add(string.Format("{0} AS {1}", "FBASEQTY", ResultStandar.BusinessQty));//供应业务数量
				selectedItems.Add(string.Format("{0} AS {1}", "0", ResultStandar.ExcuteQty));//供应已执行业务数量
				// A stock-in entry counts in full: business and available quantity are both
				// FBASEQTY, and 0 is executed. For example, an entry of 50 supplies 50.
				selectedItems.Add(string.Format("{0} AS {1}", "FBASEQTY", ResultStandar.SupplyQty));//可用数量
				return selectedItems;
			}
		}

		/// <summary>
		/// 分录ID字段名
		/// </summary>
		public override string GetEntryId => "FEntity_FEntryID";

		/// <summary>
		/// 单据标识
		/// </summary>
		protected override string TargetFormId { get { return "STK_MISCELLANEOUS"; } }
	}
}

/*
 * Adds purchase-order entries (PUR_PurchaseOrder) to the supply report, one row per FPOOrderEntry
 * entry. The overrides name the bill-type, delivery-date, material and receive-org fields, and the
 * FDEMAND* fields link each entry to its demand. No DInterId field is overridden here, unlike the
 * production and planned-order policies. The select list reports the stock base quantity as
 * business quantity and computes the part still open in SQL as available quantity.
 */
using System.Collections.Generic;
using Kingdee.BOS;
using Kingdee.BOS.Contracts.Report;
using Kingdee.BOS.Core.Metadata;
using Kingdee.BOS.Core.Metadata.FieldElement;
using Kingdee.BOS.Core.Report;
using Kingdee.BOS.Core.Report.PlugIn.Args;
using Kingdee.BOS.Orm.DataEntity;
using static IxbeNo.MFG.PLN.App.Core.MrpModelService;

namespace IxbeNo.MFG.PLN.App.Core.DynamicReport.Supply
{
	/// <summary>
	/// 采购订单数据
	/// </summary>
	public class PODataPolicy : AbstractSupplyDataPolicy
	{
		public PODataPolicy(DataPolicyContext context) : base(context)
		{
		}

		/// <summary>
		/// 单据类型字段
		/// </summary>
		protected override Field BillTypeField { get { return TargetFormMetadata.BusinessInfo.GetField("FBillTypeID"); } }

		/// <summary>
		/// 供应日期信息（日期、需求日期、计划日期或其它日期）
		/// </summary>
		protected override Field DateField { get { return TargetFormMetadata.BusinessInfo.GetField("FDeliveryDate"); } }


		/// <summary>
		/// 物料信息
		/// </summary>
		protected override Field MaterialField { get { return TargetFormMetadata.BusinessInfo.GetField("FMaterialId"); } }

		/// <summary>
		/// 库存组织
		/// </summary>
		protected override Field OrgField { get { return TargetFormMetadata.BusinessInfo.GetField("FReceiveOrgId"); } }

		/// <summary>
		/// 需求单据编号
		/// </summary>
		protected override Field DBillNo { get { return TargetFormMetadata.BusinessInfo.GetField("FDEMANDBILLNO"); } }

		/// <summary>
		/// 需求单据序号
		/// </summary>
		protected override Field DSeq { get { return TargetFormMetadata.BusinessInfo.GetField("FDEMANDBILLENTRYSEQ"); } }

		/// <summary>
		/// 需求类型
		/// </summary>
		protected override Field DFormId { get { return TargetFormMetadata.BusinessInfo.GetField("FDEMANDTYPE"); } }

		/// <summary>
		/// 需求单据分录内码
		/// </summary>
		protected override Field DEntryId { get { return TargetFormMetadata.BusinessInfo.GetField("FDEMANDBILLENTRYID"); } }

		/// <summary>
		/// 数据策略号
		/// </summary>
		protected override string MrpMdlNumber => "MRP_DP_PO_S";

		/// <summary>
		/// 查询项
		/// </summary>
		protected override List<string> SelectedItems
		{
			get
			{
				// The base columns come first, then the twelve aliases, in the same order as every
				// other supply policy here.
				List<string> selectedItems = base.SelectedItems;
				selectedItems.Add(string.Format("{0} AS {1}", "FBillNo", ResultStandar.BillNo));//供应单据编码
				// Line number and entry id come from FPOOrderEntry, matching GetEntryId, so each
				// order line is a separate supply row.
				selectedItems.Add(string.Format("{0} AS {1}", "FPOOrderEntry_FSeq", ResultStandar.Seq));//供应行号
				selectedItems.Add(string.Format("{0} AS {1}", "FID", ResultStandar.Id));//供应内码ID
				selectedItems.Add(string.Format("{0} AS {1}", "FPOOrderEntry_FEntryID", ResultStandar.EntryId));//供应分录内码ID
				selectedItems.Add(string.Format("{0} AS {1}", "FMtoNo", ResultStandar.MtoNo));//供应MTO号（可为空）
				selectedItems.Add(string.Format("{0} AS {1}", "FBomId", ResultStandar.BomId));//供应BOM版本（可为空）
				selectedItems.Add(string.Format("{0} AS {1}", "FAuxPropId", ResultStandar.AuxPropId));//供应辅助属性ID（可为空）
				selectedItems.Add(string.Format("{0} AS {1}", "FBaseUnitId", ResultStandar.BaseUnitId));//供应基本单位ID（可为空）
				selectedItems.Add(string.Format("{0} AS {1}", "FDocumentStatus", ResultStandar.DocumentStatus));//供应单据状态
				selectedItems.Add(string.Format("{0} AS {1}", "FStockBaseQty", ResultStandar.BusinessQty));//供应业务数量
				selectedItems.Add(string.Format("{0} AS {1}", "0", ResultStandar.ExcuteQty));//供应已执行业务数量
				// Available quantity is the stock base quantity minus FSTOCKBASESTOCKINQTY minus
				// FBASECHECKCUTPAYQTY. For example, 100 - 70 - 5 = 25 still open.
				selectedItems.Add(string.Format("{0} AS {1}", "FStockBaseQty - FSTOCKBASESTOCKINQTY - FBASECHECKCUTPAYQTY", ResultStandar.SupplyQty));//可用数量
				return selectedItems;
			}
		}

		/// <summary>
		/// 分录ID字段名
		/// </summary>
		public override string GetEntryId => "FPOOrderEntry_FEntryID";

		/// <summary>
		/// 单据标识
		/// </summary>
		protected override string TargetFormId { get { return "PUR_PurchaseOrder"; } }
	}
}

/*
 * Adds the FEntityCoby rows of planned orders (PLN_PLANORDER) to the supply report, one supply row
 * per such entry. The material, firm-finish-date, auxiliary-property and unit columns are the
 * *Coby fields of that entry. Bill type, document status, MTO number and the sales-order link
 * fields use the same names as PLDataPolicy, so each row carries its planned order's demand
 * reference. Available quantity is FCopyBaseYieldQty, while business quantity is the firm
 * quantity.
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
	/// 计划订单副本数据
	/// </summary>
	public class PLCOBYDataPolicy : AbstractSupplyDataPolicy
	{
		public PLCOBYDataPolicy(DataPolicyContext context) : base(context)
		{
		}

		/// <summary>
		/// 单据类型字段
		/// </summary>
		protected override Field BillTypeField { get { return TargetFormMetadata.BusinessInfo.GetField("FBillTypeID"); } }

		/// <summary>
		/// 供应日期信息（日期、需求日期、计划日期或其它日期）
		/// </summary>
		protected override Field DateField { get { return TargetFormMetadata.BusinessInfo.GetField("FFirmFinishDateCoby"); } }


		/// <summary>
		/// 物料信息
		/// </summary>
		protected override Field MaterialField { get { return TargetFormMetadata.BusinessInfo.GetField("FMaterialIdCoby"); } }

		/// <summary>
		/// 库存组织
		/// </summary>
		protected override Field OrgField { get { return TargetFormMetadata.BusinessInfo.GetField("FInStockOrgId"); } }

		/// <summary>
		/// 需求单据编号
		/// </summary>
		protected override Field DBillNo { get { return TargetFormMetadata.BusinessInfo.GetField("FSaleOrderNo"); } }

		/// <summary>
		/// 需求单据序号
		/// </summary>
		protected override Field DSeq { get { return TargetFormMetadata.BusinessInfo.GetField("FSaleOrderEntrySeq"); } }

		/// <summary>
		/// 需求类型
		/// </summary>
		protected override Field DFormId { get { return TargetFormMetadata.BusinessInfo.GetField("FDemandType"); } }

		/// <summary>
		/// 需求单据内码
		/// </summary>
		protected override Field DInterId { get { return TargetFormMetadata.BusinessInfo.GetField("FSaleOrderId"); } }

		/// <summary>
		/// 需求单据分录内码
		/// </summary>
		protected override Field DEntryId { get { return TargetFormMetadata.BusinessInfo.GetField("FSaleOrderEntryId"); } }

		/// <summary>
		/// 数据策略号
		/// </summary>
		protected override string MrpMdlNumber => "MRP_DP_PLCOBY_S";

		/// <summary>
		/// 查询项
		/// </summary>
		protected override List<string> SelectedItems
		{
			get
			{
				// The base columns come first, then the twelve aliases, in the same order as the
				// other supply policies here.
				List<string> selectedItems = base.SelectedItems;
				selectedItems.Add(string.Format("{0} AS {1}", "FBillNo", ResultStandar.BillNo));//供应单据编码
				// Line number and entry id come from FEntityCoby, matching GetEntryId. Rows are
				// keyed by that entry, not by the planned order.
				selectedItems.Add(string.Format("{0} AS {1}", "FEntityCoby_FSEQ", ResultStandar.Seq));//供应行号
				selectedItems.Add(string.Format("{0} AS {1}", "FID", ResultStandar.Id));//供应内码ID
				selectedItems.Add(string.Format("{0} AS {1}", "FEntityCoby_FEntryID", ResultStandar.EntryId));//供应分录内码ID
				selectedItems.Add(string.Format("{0} AS {1}", "FMtoNo", ResultStandar.MtoNo));//供应MTO号（可为空）
				selectedItems.Add(string.Format("{0} AS {1}", "FBOMIDCopy", ResultStandar.BomId));//供应BOM版本（可为空）
				selectedItems.Add(string.Format("{0} AS {1}", "FAuxPropIdCoby", ResultStandar.AuxPropId));//供应辅助属性ID（可为空）
				selectedItems.Add(string.Format("{0} AS {1}", "FBaseUnitIDCoby", ResultStandar.BaseUnitId));//供应基本单位ID（可为空）
				selectedItems.Add(string.Format("{0} AS {1}", "FDocumentStatus", ResultStandar.DocumentStatus));//供应单据状态
				// Business quantity is the firm quantity and available quantity is the yield
				// quantity. For example, firm 10 with yield 9.5 reports 10 as business and 9.5 as
				// available.
				selectedItems.Add(string.Format("{0} AS {1}", "FBaseFirmQtyCoby", ResultStandar.BusinessQty));//供应业务数量
				selectedItems.Add(string.Format("{0} AS {1}", "0", ResultStandar.ExcuteQty));//供应已执行业务数量
				selectedItems.Add(string.Format("{0} AS {1}", "FCopyBaseYieldQty", ResultStandar.SupplyQty));//可用数量
				return selectedItems;
			}
		}

		/// <summary>
		/// 分录ID字段名
		/// </summary>
		public override string GetEntryId => "FEntityCoby_FEntryID";

		/// <summary>
		/// 单据标识
		/// </summary>
		protected override string TargetFormId { get { return "PLN_PLANORDER"; } }
	}
}

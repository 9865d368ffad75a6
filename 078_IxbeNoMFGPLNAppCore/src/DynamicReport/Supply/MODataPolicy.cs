/*
 * Adds production orders (PRD_MO) to the supply report, one row per tree-entity entry. The
 * overrides name the bill-type, planned-finish-date, material and stock-in-org fields, and the D*
 * fields link each order back to its sales order. The available quantity is computed in SQL from
 * the yield and stock-in columns. When the query parameters carry production-order statuses,
 * OnPrepareWhereFilter narrows the query to those FStatus values after the base filter is built.
 * With no statuses it leaves the base filter as it is.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Kingdee.BOS;
using Kingdee.BOS.Contracts.Report;
using Kingdee.BOS.Core.Metadata;
using Kingdee.BOS.Core.Metadata.FieldElement;
using Kingdee.BOS.Core.Report;
using Kingdee.BOS.Core.Report.PlugIn.Args;
using Kingdee.BOS.Core.SqlBuilder;
using Kingdee.BOS.Orm.DataEntity;
using Kingdee.BOS.Util;
using static IxbeNo.MFG.PLN.App.Core.MrpModelService;

namespace IxbeNo.MFG.PLN.App.Core.DynamicReport.Supply
{
	/// <summary>
	/// 生产订单数据
	/// </summary>
	public class MODataPolicy : AbstractSupplyDataPolicy
	{
		public MODataPolicy(DataPolicyContext context) : base(context)
		{
		}

		/// <summary>
		/// 单据类型字段
		/// </summary>
		protected override Field BillTypeField { get { return TargetFormMetadata.BusinessInfo.GetField("FBillType"); } }

		/// <summary>
		/// 供应日期信息（日期、需求日期、计划日期或其它日期）
		/// </summary>
		protected override Field DateField { get { return TargetFormMetadata.BusinessInfo.GetField("FPlanFinishDate"); } }


		/// <summary>
		/// 物料信息
		/// </summary>
		protected override Field MaterialField { get { return TargetFormMetadata.BusinessInfo.GetField("FMaterialId"); } }

		/// <summary>
		/// 库存组织
		/// </summary>
		protected override Field OrgField { get { return TargetFormMetadata.BusinessInfo.GetField("FStockInOrgId"); } }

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
		protected override Field DFormId { get { return TargetFormMetadata.BusinessInfo.GetField("FReqSrc"); } }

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
		protected override string MrpMdlNumber => "MRP_DP_MO_S";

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
				selectedItems.Add(string.Format("{0} AS {1}", "FTreeEntity_FSeq", ResultStandar.Seq));//供应行号
				selectedItems.Add(string.Format("{0} AS {1}", "FID", ResultStandar.Id));//供应内码ID
				selectedItems.Add(string.Format("{0} AS {1}", "FTreeEntity_FEntryId", ResultStandar.EntryId));//供应分录内码ID
				selectedItems.Add(string.Format("{0} AS {1}", "FMTONO", ResultStandar.MtoNo));//供应MTO号（可为空）
				selectedItems.Add(string.Format("{0} AS {1}", "FBomId", ResultStandar.BomId));//供应BOM版本（可为空）
				selectedItems.Add(string.Format("{0} AS {1}", "FAuxPropId", ResultStandar.AuxPropId));//供应辅助属性ID（可为空）
				selectedItems.Add(string.Format("{0} AS {1}", "FBaseUnitId", ResultStandar.BaseUnitId));//供应基本单位ID（可为空）
				selectedItems.Add(string.Format("{0} AS {1}", "FDocumentStatus", ResultStandar.DocumentStatus));//供应单据状态
				selectedItems.Add(string.Format("{0} AS {1}", "FBaseUnitQty", ResultStandar.BusinessQty));//供应业务数量(这里要注意计划单数据来源，也有文本，后续确认)
				selectedItems.Add(string.Format("{0} AS {1}", "0", ResultStandar.ExcuteQty));//供应已执行业务数量
				// Open quantity is yield minus qualified, failed, scrapped and remade stock-in,
				// plus the re-stocked quantity. For example, 100 - 60 - 5 - 2 - 3 + 1 = 31 still
				// to come in.
				selectedItems.Add(string.Format("{0} AS {1}", 
					"FBaseYieldQty-FStockInQuaQty-FStockInFailQty-FBaseStockInScrapQty-FBaseStockInReMadeQty+FBaseReStkQty",
					ResultStandar.SupplyQty));//可用数量
				return selectedItems;
			}
		}

		/// <summary>
		/// 默认需要检查单据状态的过滤条件
		/// </summary>
		protected override List<string> FilterFields
		{
			// The status condition in OnPrepareWhereFilter reads the FSTATUS entry of the table
			// map built from this list, so FStatus must stay in it.
			get { return new List<string> { "FStatus" }; }
		}

		/// <summary>
		/// 分录ID字段名
		/// </summary>
		public override string GetEntryId => "FTreeEntity_FEntryId";

		/// <summary>
		/// 单据标识
		/// </summary>
		protected override string TargetFormId { get { return "PRD_MO"; } }

		protected override void OnPrepareWhereFilter(QueryObject queryObj, List<SqlParam> sqlParams)
		{
			// The base filter runs first, so the status condition is added on top of whatever the
			// base has put in SQLWhere.
			base.OnPrepareWhereFilter(queryObj, sqlParams);
			// An empty or absent status list means no status restriction, so every
			// production-order status is kept.
			if (ListUtils.IsEmpty(this.DataPolicyContext.QueryParameter.MoStatus))
			{
				return;
			}
			// The map gives the table prefix for FStatus, so the condition names the right table.
			// Each status is quoted, and single quotes inside a value are doubled so they stay
			// within its literal. For example, statuses 3 and 4 give <prefix>FStatus IN ('3','4').
			// A null status is passed through unchanged.
			Dictionary<string, string> dictionary = base.GetFiledTableMap(queryObj, FilterFields);
			//过滤单据状态
			string str = string.Format("{0}FStatus IN ('{1}')",
				dictionary["FSTATUS"],
				string.Join("','", this.DataPolicyContext.QueryParameter.MoStatus.Select(s => s == null ? s : s.Replace("'", "''"))));
			queryObj.SQLWhere = SQLWhereAppend(queryObj.SQLWhere, str);
		}
	}
}

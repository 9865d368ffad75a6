/*
 * Adds planned orders (PLN_PLANORDER) to the supply report at header level, one row per planned
 * order. Firm quantity is reported as business quantity and yield quantity as available quantity.
 * OnPrepareWhereFilter then builds a release-status condition for each group of bill types taken
 * from DSBillInfos: types with CsdNoApprove set also admit release status 0, the others only 1 and
 * 2. These group conditions are joined with OR, and the result is joined to the base where clause
 * with AND.
 */
using System.Collections.Generic;
using System.Linq;
using Kingdee.BOS;
using Kingdee.BOS.Contracts.Report;
using Kingdee.BOS.Core.Metadata;
using Kingdee.BOS.Core.Metadata.FieldElement;
using Kingdee.BOS.Core.Report;
using Kingdee.BOS.Core.Report.PlugIn.Args;
using Kingdee.BOS.Core.SqlBuilder;
using Kingdee.BOS.Orm;
using Kingdee.BOS.Orm.DataEntity;
using Kingdee.BOS.Util;
using IxbeNo.Core.MFG.EntityHelper;
using static IxbeNo.MFG.PLN.App.Core.MrpModelService;

namespace IxbeNo.MFG.PLN.App.Core.DynamicReport.Supply
{
	/// <summary>
	/// 计划订单数据
	/// </summary>
	public class PLDataPolicy : AbstractSupplyDataPolicy
	{
		public PLDataPolicy(DataPolicyContext context) : base(context)
		{
		}

		/// <summary>
		/// 单据类型字段
		/// </summary>
		protected override Field BillTypeField { get { return TargetFormMetadata.BusinessInfo.GetField("FBillTypeID"); } }

		/// <summary>
		/// 供应日期信息（日期、需求日期、计划日期或其它日期）
		/// </summary>
		protected override Field DateField { get { return TargetFormMetadata.BusinessInfo.GetField("FFirmFinishDate"); } }


		/// <summary>
		/// 物料信息
		/// </summary>
		protected override Field MaterialField { get { return TargetFormMetadata.BusinessInfo.GetField("FMaterialId"); } }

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
		protected override string MrpMdlNumber => string.Empty;

		/// <summary>
		/// 默认需要检查单据状态的过滤条件
		/// </summary>
		protected override List<string> FilterFields
		{
			// OnPrepareWhereFilter reads the FRELEASESTATUS and FBILLTYPEID entries of the table
			// map built from this list, so both fields must stay.
			get { return new List<string> { "FBillTypeID", "FReleaseStatus" }; }
		}

		/// <summary>
		/// 查询项
		/// </summary>
		protected override List<string> SelectedItems
		{
			get
			{
				List<string> selectedItems = base.SelectedItems;
				selectedItems.Add(string.Format("{0} AS {1}", "FBillNo", ResultStandar.BillNo));//供应单据编码
				// The line number is '' and the entry id is 0 because rows are read per planned
				// order; this matches the empty GetEntryId.
				selectedItems.Add(string.Format("{0} AS {1}", "''", ResultStandar.Seq));//供应行号
				selectedItems.Add(string.Format("{0} AS {1}", "FID", ResultStandar.Id));//供应内码ID
				selectedItems.Add(string.Format("{0} AS {1}", "0", ResultStandar.EntryId));//供应分录内码ID
				selectedItems.Add(string.Format("{0} AS {1}", "FMtoNo", ResultStandar.MtoNo));//供应MTO号（可为空）
				selectedItems.Add(string.Format("{0} AS {1}", "FBomId", ResultStandar.BomId));//供应BOM版本（可为空）
				selectedItems.Add(string.Format("{0} AS {1}", "FAuxPropId", ResultStandar.AuxPropId));//供应辅助属性ID（可为空）
				selectedItems.Add(string.Format("{0} AS {1}", "FBaseUnitId", ResultStandar.BaseUnitId));//供应基本单位ID（可为空）
				selectedItems.Add(string.Format("{0} AS {1}", "FDocumentStatus", ResultStandar.DocumentStatus));//供应单据状态
				selectedItems.Add(string.Format("{0} AS {1}", "FBaseFirmQty", ResultStandar.BusinessQty));//供应业务数量
				selectedItems.Add(string.Format("{0} AS {1}", "0", ResultStandar.ExcuteQty));//供应已执行业务数量
				selectedItems.Add(string.Format("{0} AS {1}", "FBaseYieldQty", ResultStandar.SupplyQty));//可用数量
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
		protected override string TargetFormId { get { return "PLN_PLANORDER"; } }

		protected override void OnPrepareWhereFilter(QueryObject queryObj, List<SqlParam> sqlParams)
		{
			// The base filter runs first. The release-status condition is then joined with AND to
			// whatever SQLWhere it produced.
			base.OnPrepareWhereFilter(queryObj, sqlParams);

			// The map supplies the table prefixes for the release status and bill type used in
			// every condition below.
			Dictionary<string, string> dictionary = base.GetFiledTableMap(queryObj, FilterFields);


			//计划订单过滤条件：审核状态为审核； || 审核状态为暂存，单据类型为采购计划订单，销售计划订单，委外计划订单；或 || 审核状态为制单，单据类型 采购计划订单，销售计划订单。
			//需要将计划订单单据类型分类
			//全部类型的单据计划订单类型：采购计划订单，销售计划订单，委外计划订单
			//需要跳过审核的激活单据类型：采购计划订单
			List<DynamicObject> approveBills = new List<DynamicObject>();
			List<DynamicObject> noneApproveBills = new List<DynamicObject>();
			// Splits the bill types by CsdNoApprove, read with true as the default value. Flagged
			// types go to approveBills and the rest go to noneApproveBills.
			foreach (var plType in DSBillInfos)
			{
				if (plType.GetDynamicObjectItemValue<bool>("CsdNoApprove", true))
				{
					approveBills.Add(plType);
				}
				else
				{
					noneApproveBills.Add(plType);
				}
			}

			//最终过滤条件集合
			List<string> finalFilters = new List<string>();
			{
				//不需要审核的计划订单
				if (!ListUtils.IsEmpty(approveBills))
				{
					// One type gives ='A' and several give IN('A','B'). This group admits release
					// status 0, 1 or 2.
					var plTypes = approveBills.Select(s => s.GetDynamicValue<string>("BillTypeId_Id", null)).ToList();
					string plTypesStr = plTypes.Count== 1 ? string.Format("='{0}'", plTypes.First()) : string.Format(" IN('{0}')", string.Join("','", plTypes));
					finalFilters.Add(string.Format(" ( {0}FRELEASESTATUS IN('0','1','2') AND {1}FBILLTYPEID {2} ) ",
						dictionary["FRELEASESTATUS"],
						dictionary["FBILLTYPEID"],
						plTypesStr));
				}
				//需要审核的计划订单（需要考虑此部分为空）
				{
					// This block also runs when the first group added nothing, so at least one
					// condition exists after it. The second group admits only release status 1 or
					// 2.
					if (!ListUtils.IsEmpty(noneApproveBills) || ListUtils.IsEmpty(finalFilters))
					{
						var plTypes = noneApproveBills.Select(s => s.GetDynamicValue<string>("BillTypeId_Id", null)).ToList();
						string plTypesStr = plTypes.Count == 1 ? string.Format("='{0}'", plTypes.First()) : string.Format(" IN('{0}')", string.Join("','", plTypes));
						finalFilters.Add(string.Format(" ( {0}FRELEASESTATUS IN('1','2') AND {1}FBILLTYPEID {2} ) ",
							dictionary["FRELEASESTATUS"],
							dictionary["FBILLTYPEID"],
							plTypesStr));
					}

					//如果此时没有添加过滤条件，则添加通用的待审核和已审核的条件
					if (ListUtils.IsEmpty(finalFilters))
					{
						finalFilters.Add(string.Format(" ( {0}FRELEASESTATUS IN('1','2') ) ", dictionary["FRELEASESTATUS"]));
					}
				}

				// Example: type A flagged and types B and C not flagged give ( ( p.FRELEASESTATUS
				// IN('0','1','2') AND p.FBILLTYPEID ='A' ) OR ( p.FRELEASESTATUS IN('1','2') AND
				// p.FBILLTYPEID IN('B','C') ) ), where p is the prefix from the map.
				string finalFilterStr = string.Format(" ({0}) ", string.Join(" OR ", finalFilters));
				// Joining with AND keeps the base conditions and also requires this release-status
				// condition.
				queryObj.SQLWhere = StringUtils.JoinFilterString(queryObj.SQLWhere, finalFilterStr, "AND");
			}
		}
	}
}

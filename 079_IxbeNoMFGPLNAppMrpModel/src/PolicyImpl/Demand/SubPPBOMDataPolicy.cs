/*
 * Supplies MRP demand rows from subcontract material lists. The properties name the target form's
 * fields used for material, demand organization and need date. OnPrepareQueryObject appends SQL
 * joins to the subcontract order entry and header and to the selected demand option of the current
 * plan schema. Before processing, a subcontract strategy may replace the contents of
 * RelativeDataEntities. The ATO subclass is limited to scheduled runs where ATO write-off by
 * shipped quantity applies. It skips the strategy replacement, uses its own filter and joins, and
 * copies executed quantities into every demand quantity.
 */
using Kingdee.BOS.Core.CommonFilter;
using Kingdee.BOS.Core.List;
using Kingdee.BOS.Core.Metadata;
using Kingdee.BOS.Core.Metadata.FieldElement;
using Kingdee.BOS.Core.Metadata.FormElement;
using Kingdee.BOS.Core.Metadata.QueryElement;
using Kingdee.BOS.Core.SqlBuilder;
using Kingdee.BOS.Core.Validation;
using Kingdee.BOS.Log;
using Kingdee.BOS.Orm;
using Kingdee.BOS.Orm.DataEntity;
using Kingdee.BOS.Orm.Metadata.DataEntity;
using Kingdee.BOS.Resource;
using Kingdee.BOS.Util;
using IxbeNo.Core.MFG;
using IxbeNo.Core.MFG.EntityHelper;
using IxbeNo.Core.MFG.EnumConst;
using static IxbeNo.Core.MFG.EnumConst.Enums.PLN_MrpModel;
using IxbeNo.Core.MFG.Utils;
using static IxbeNo.MFG.Common.BusinessEntity.PLN.MrpCalcBillView;
using IxbeNo.MFG.Common.BusinessEntity.PLN;
using IxbeNo.MFG.Common.BusinessEntity.PLN.MrpModel;
using IxbeNo.MFG.PLN.App.MrpModel.PolicyImpl.ComStrategy.SubPolicy;
using System.Collections.Generic;
using System.Linq;
using System.Text;

namespace IxbeNo.MFG.PLN.App.MrpModel.PolicyImpl.Demand
{
	[MrpProgressItem("P0024", "10")]
	public class SubPPBOMDataPolicy : AbstractDemandDataPolicy
	{
		#region 虚方法
		/// <summary>
		/// 需求信息计算日志的标识
		/// </summary>
		protected override string LogKeyString
		{
			get
			{
				return ResManager.LoadKDString("委外用料清单", "015095000003069", SubSystemType.MFG);
			}
		}

		protected override Enu_MrpLogDetailClass DetialClass
		{
			get
			{
				return Enu_MrpLogDetailClass.KdCalcDemSubPPBomInfo;
			}
		}

		/// <summary>
		/// 需求订单表体的物料字段。
		/// </summary>
		protected override BaseDataField MaterialField
		{
			get
			{
				return this.TargetFormMetadata.BusinessInfo.GetField("FMaterialID2") as BaseDataField;
			}
		}
		/// <summary>
		/// 需求订单表体的需求组织字段。
		/// </summary>
		protected override Field DemandOrgField
		{
			get
			{
				return this.TargetFormMetadata.BusinessInfo.GetField("FSubOrgId");
			}
		}
		/// <summary>
		/// 需求订单表体的需求日期字段。
		/// </summary>
		protected override Field BizFinishDateField
		{
			get
			{
				// Returns null instead of reading field metadata while no target form metadata is
				// set.
				if (this.TargetFormMetadata != null)
				{
					return this.TargetFormMetadata.BusinessInfo.GetField("FNeedDate2");
				}
				return null;
			}
		}

		/// <summary>
		/// 按委外策略处理待处理的数据后再执行基类处理
		/// </summary>
		/// <param name="processObjects"></param>
		protected override void BeforeProcessDataEntities(IEnumerable<DynamicObject> processObjects)
		{
			// The strategy runs first so that the base processing works on the replaced set of
			// related entities.
			this.ProcessPPbomSubStrategy(processObjects);
			base.BeforeProcessDataEntities(processObjects);
		}
		#endregion

		/// <summary>
		/// 按平台策略特殊处理待处理的数据集合
		/// </summary>
		public virtual void ProcessPPbomSubStrategy(IEnumerable<DynamicObject> processObjects)
		{
			// Replacement happens only when the global context asks for subcontract material lists
			// to be recalculated.
			if (this.MrpGlobalDataContext.IsPPBomSubReCal)
			{
				SubStrategyProvider service = ExtendServiceProvider.GetService<SubStrategyProvider>();
				IEnumerable<DynamicObject> processObjs2 = service.SubPPBomSubStrategy.BeforeProcessDataEntities(processObjects);

				// An empty strategy result leaves RelativeDataEntities untouched. Otherwise the
				// list is cleared and refilled, so later steps see only the rows the strategy
				// returned.
				if (!ListUtils.IsEmpty<DynamicObject>(processObjs2))
				{
					RelativeDataEntities.Clear();

					foreach (var processObj in processObjs2)
					{
						RelativeDataEntities.Add(processObj);
					}

					processObjects = RelativeDataEntities;
				}
			}
		}

		/// <summary>
		/// 构建查询对象，如果需求单据母版是一个单据体，做子类化使用
		/// </summary>
		/// <param name="queryInfo"></param>
		/// <returns></returns>
		protected override void OnPrepareQueryObject(QueryObject queryObj, QueryInfo queryInfo)
		{
			base.OnPrepareQueryObject(queryObj, queryInfo);
			this.PrepareSubReqFilter(queryObj, queryInfo);
		}

		/// <summary>
		/// 子类重载
		/// </summary>
		/// <inheritdoc/>
		public virtual void PrepareSubReqFilter(QueryObject queryObj, QueryInfo queryInfo)
		{
			Field entryField = this.TargetFormMetadata.BusinessInfo.GetField("FSubReqEntryId1");
			EntityTable entityTableInfo = this.GetQueryTableInfo(queryInfo, entryField);

			// Only entries whose subcontract status lies strictly between 1 and 6, on uncancelled
			// orders with cancel status 'A', are joined. Both run modes produce the same
			// comparison.
			StringBuilder sbJoin = new StringBuilder();

			// 关联委外订单
			sbJoin.AppendFormat(" inner join t_sub_reqorderentry sube_a on sube_a.fentryid={0}.{1} ", entityTableInfo.TableNameAs, entryField.FieldName)
				.AppendFormat(" and sube_a.fstatus {2} '{0}' and sube_a.fstatus<'{1}' \r\n", 1, 6, this.MrpGlobalDataContext.RunMode == Enu_ModelRunMode.SingleRun ? ">" : ">");
			sbJoin.AppendFormat(" inner join t_sub_reqorder sub on sube_a.fid=sub.fid and sub.fcancelstatus='{0}' ", 'A');

			// The extra inner join drops entries whose MRP-calculated flag is not '0'.
			if (this.MrpGlobalDataContext.IsOnlyNoCalDemandBill)
			{//只重算新改委外订单时，增加关联委外订单附表未计算标识的条件
				sbJoin.AppendLine(" inner join T_SUB_REQORDERENTRY_A sua on sua.fentryId=sube_a.fentryid and sua.FISMRPCAL='0' ");
			}

			// Rows are kept only when the current schema has a selected demand option for the
			// order's form and bill type.
			sbJoin.AppendFormat(" inner join t_pln_mrpdemandoption mdo on mdo.fisselect='1' ");
			sbJoin.AppendFormat(" and mdo.fformid=sub.fformid ");
			sbJoin.AppendFormat(" and mdo.fbilltypeid=sub.fbilltype ");
			sbJoin.AppendFormat(" and mdo.fid=ho.fid and mdo.fid={0} ", this.MrpGlobalDataContext.SchemaDataView.Id);

			// The joins are appended after the base has prepared the query, so they extend the
			// FROM clause it built.
			queryObj.SQLFrom += sbJoin.ToString();
		}
	}

	/// <summary>
	/// ATO委外用料清单－报告消料模式需求信息
	/// </summary>
	[MrpProgressItem("P0024", "10")]
	public class SubPPBOMDataCloseForAtoPolicy : SubPPBOMDataPolicy
	{/// <summary>
	 /// 重写基类方法，在数据查询前执行一些特殊逻辑
	 /// 如果不是单据运行或者没有任何ATO物料时需要重写该方法
	 /// </summary>
		protected override bool BeforeExecuteDataPolicy()
		{
			// A true result from the base, or a single run, is returned at once without reading
			// any ATO settings.
			bool skipPolicy = base.BeforeExecuteDataPolicy() || this.MrpGlobalDataContext.RunMode == Enu_ModelRunMode.SingleRun;
			if (skipPolicy)
			{
				return skipPolicy;
			}
			// ATO consumption needs both ATO materials in scope and multi-organization write-off
			// to be enabled.
			if (!this.MrpGlobalDataContext.IsHasAtoMaterial || !this.MrpGlobalDataContext.IsEnableMultiOrgWriteOff)
			{
				skipPolicy = true;
			}
			if (!skipPolicy)
			{
				DynamicObject dynamicObject = this.MrpGlobalDataContext.SchemaDataView.OtherOptionList.FirstOrDefault<PlanSchemaDataView.OtherOption>().DataEntity["ATOSchemeId"] as DynamicObject;
				// When the first other-option has no ATO scheme, skipPolicy stays false and the
				// policy runs.
				if (dynamicObject != null)
				{
					DynamicObjectCollection collection = dynamicObject["WriteOffParam"] as DynamicObjectCollection;
					// The first write-off parameter row decides the outcome: ATOWithShippedQty
					// false means skip.
					bool dynamicValue = collection.FirstOrDefault<DynamicObject>().GetDynamicValue<bool>("ATOWithShippedQty", false);
					if (!dynamicValue)
					{
						skipPolicy = true;
					}
				}
			}
			return skipPolicy;
		}
		/// <inheritdoc/>
		public override void ProcessPPbomSubStrategy(IEnumerable<DynamicObject> processObjects)
		{

		}

		#region 虚属性
		/// <summary>
		/// 需求单据的过滤条件
		/// </summary>
		protected override string FilterString
		{
			get
			{
				// Only material types '1' or '3' flagged for MRP with a positive net consumed
				// quantity are kept. For example, picked 10, good return 2, incoming defect return
				// 1 and return 0 give 7, so the row is kept.
				return " (FMaterialType='1' or FMaterialType='3') and FIsMrpRun='1' and ( FBasePickedQty - FBaseGoodReturnQty - FBaseIncDefectReturnQty + FBaseReturnQty) >0 ";
			}

		}
		#endregion
		/// <summary>
		/// 编辑过滤条件
		/// </summary>
		/// <inheritdoc/>
		public override void PrepareSubReqFilter(QueryObject queryObj, QueryInfo queryInfo)
		{
			Field entryField = this.TargetFormMetadata.BusinessInfo.GetField("FSubReqEntryId1");
			Field baseNoPickedQtyField = this.TargetFormMetadata.BusinessInfo.GetField("FBaseNoPickedQty");
			EntityTable entityTableInfo = this.GetQueryTableInfo(queryInfo, entryField);
			EntityTable noPickedQtyTable = this.GetQueryTableInfo(queryInfo, baseNoPickedQtyField);

			// Unlike the base join, entries are kept when status is at least 6, or below 6 with
			// zero base not-picked quantity. The material data row must also be flagged ATO.
			StringBuilder sbJoin = new StringBuilder();

			// 关联委外订单
			sbJoin.AppendFormat(" inner join t_sub_reqorderentry sube_a on sube_a.fentryid={0}.{1} ", entityTableInfo.TableNameAs, entryField.FieldName)
				.AppendFormat(" and   (sube_a.fstatus >='{0}' or (sube_a.fstatus < '{0}' and {1}.FBASENOPICKEDQTY =0) ) \r\n"
				, 6, noPickedQtyTable.TableNameAs);
			sbJoin.AppendFormat(" and {0}.FISATO = '1' ", this.MrpGlobalDataContext.T_MRP_MATERIALDATA_C);

			sbJoin.AppendFormat(" inner join t_sub_reqorder sub on sube_a.fid=sub.fid and sub.fcancelstatus='{0}' ", 'A');

			if (this.MrpGlobalDataContext.IsOnlyNoCalDemandBill)
			{//只重算新改委外订单时，增加关联委外订单附表未计算标识的条件
				sbJoin.AppendLine(" inner join T_SUB_REQORDERENTRY_A sua on sua.fentryId=sube_a.fentryid and sua.FISMRPCAL='0' ");
			}

			sbJoin.AppendFormat(" inner join t_pln_mrpdemandoption mdo on mdo.fisselect='1' ");
			sbJoin.AppendFormat(" and mdo.fformid=sub.fformid ");
			sbJoin.AppendFormat(" and mdo.fbilltypeid=sub.fbilltype ");
			sbJoin.AppendFormat(" and mdo.fid=ho.fid and mdo.fid={0} ", this.MrpGlobalDataContext.SchemaDataView.Id);

			queryObj.SQLFrom += sbJoin.ToString();
		}
		/// <summary>
		/// 对需求数据进行处理
		/// </summary>
		/// <param name="dataEntity"></param>
		/// <param name="bCancel"></param>
		protected override void PreprocessDataObject(DynamicObject dataEntity, ref bool bCancel)
		{
			// The chain assigns right to left, so BaseExecQty is copied into the order, demand,
			// base and gross quantities before the base preprocessing runs.
			DemandData demanData = (DemandData)dataEntity;
			//ATO委外 信息字段赋值关系: 基本计算数量＝实际报工消料数量,主计量单位计算数量＝实际报工消料数量,需求数量＝实际报工消料数量
			demanData.BaseGrossQty = demanData.BaseQty = demanData.BaseDemandQty = demanData.BaseOrderQty = demanData.BaseExecQty;
			base.PreprocessDataObject(dataEntity, ref bCancel);
			// Set after the base call, so any demand quantity the base assigned is overwritten by
			// the executed quantity, and the type becomes "9".
			demanData.DemandQty = demanData.ExecQty;
			demanData.DemandType = "9";
		}
	}
}

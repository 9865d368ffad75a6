/*
 * Builds and loads reserve-link data for MRP demand contexts, and the substitution links tied to a
 * substitute BOM entry. The batch GetMrpReserveLinkData loads reserve links for all demands at
 * once and builds one shared OperateOption from them. It adds purchase-order link info to that
 * option and, when simulated date adjustment is on, prior PPBom dates. It then runs the per-demand
 * overload, which rebuilds each context's MrpRelationLinkDataList. BuildSubsManualReserveLinkData
 * later walks those links and, depending on the isUseAllReserveLink flag, finds substitute links
 * either by a direct SQL query or from the srcBomentry dictionary held in the option.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using Kingdee.BOS;
using Kingdee.BOS.Contracts;
using Kingdee.BOS.Core.BusinessFlow.ReserveLogic;
using Kingdee.BOS.Core.DynamicForm;
using Kingdee.BOS.Orm;
using Kingdee.BOS.Orm.DataEntity;
using Kingdee.BOS.Util;
using IxbeNo.Core.MFG;
using IxbeNo.Core.MFG.EnumConst;
using IxbeNo.Core.MFG.EntityHelper;
using IxbeNo.Core.MFG.PLN.MrpEntity;
using IxbeNo.MFG.App;
using static IxbeNo.MFG.Common.BusinessEntity.ENG.BomView;
using static IxbeNo.MFG.Common.BusinessEntity.PLN.MrpCalcBillView;
using IxbeNo.MFG.Common.BusinessEntity.PLN.MrpModel;
using IxbeNo.MFG.Contracts.PLN.Reserve;
using IxbeNo.MFG.PLN.App.MrpModel;
using IxbeNo.MFG.PLN.App.MrpModel.Util;

namespace IxbeNo.MFG.PLN.App.Core
{
	/// <summary>
	/// ReserveLinkService
	/// </summary>
	public partial class ReserveLinkService : IReserveLinkService, IReserveServiceInBusinessFlow
	{
		// 用计划订单关联的替代资源 生成 替代关联
		public IOperationResult BuildSubsManualReserveLinkData(
			Context ctx, 
			MrpDemandContext mrpDemandContext,
			TreeEntity subsBomEntityData,
			OperateOption reserveLinkDicOption,
			IExtendServiceProvider serviceProvider)
		{
			IOperationResult result = new OperationResult();
			// FuncResult is the same context passed in, updated in place, so the caller reads the
			// attached substitution lists from it.
			result.FuncResult = mrpDemandContext;
			DemandData demanddata = (DemandData)mrpDemandContext.DemandDataEntity;
			bool isUseAllReserveLink = false;
			// The flag picks the lookup: false queries the database per link, true reads the
			// preloaded srcBomentry dictionary from the option.
			reserveLinkDicOption.TryGetVariableValue("isUseAllReserveLink", out isUseAllReserveLink);
			foreach (var reservelinkinfo in mrpDemandContext.MrpRelationLinkDataList)
			{
				MrpReserveLinkView reservelinkOri = (MrpReserveLinkView)reservelinkinfo.ReserveLinkDataEntity;
				var rslDynData = (IEnumerable<DynamicObject>)null;
				if (isUseAllReserveLink == false)
				{
					rslDynData = FindSubsManualReserveLinkData(ctx, reservelinkinfo, subsBomEntityData, serviceProvider);
				}
				else
				{
					rslDynData = FindSubsManualReserveLinkData(ctx, reservelinkinfo, subsBomEntityData, reserveLinkDicOption, serviceProvider);
				}

				// The SQL overload returns null when the link has no source form, leaving the list
				// as it was; the dictionary overload always returns a list, so on that path the
				// list is always cleared.
				if (rslDynData != null)
				{
					// 替代关联数据先清空,不然会出现替代资源的关联关系会重复
					reservelinkinfo.MrpSubstitutionDataList.Clear();
					foreach (var subsAlt in rslDynData)
					{
						// 替代关联如果已生成了需求单据,则忽略
						var OriOrderFormID = subsAlt.GetDynamicObjectItemValue("DemandFormID_Id", string.Empty);
						// Links that already carry a demand form id are skipped, so only links not
						// yet turned into demand bills become substitution data.
						if (!ObjectUtils.IsNullOrEmptyOrWhiteSpace(OriOrderFormID))
						{
							continue;
						}
						
						var rslDynCollection = subsAlt["Entity"] as DynamicObjectCollection;
						// The supply org is read from the first entry row of the link only.
						var merggedOrgId = rslDynCollection.FirstOrDefault().GetDynamicObjectItemValue("SupplyOrgId_Id", 0L);
						
						// Each substitution pairs the substitute BOM entry with the original
						// link's BaseDemandQty, and takes its demand org from the demand rather
						// than from the link.
						reservelinkinfo.MrpSubstitutionDataList.Add(new MrpSubstitutionData
						{
							ReserveLinkDataEntity = subsAlt,
							SubsMtrlDataInfo = new MrpBomEntryExtInfo(subsBomEntityData, reservelinkOri.BaseDemandQty),
							DemandOrgId = demanddata.DemandOrgId_Id,
							SupplyOrgId = merggedOrgId,
						});
					}
				}
			}
			return result;
		}
		
		// 根据来源单据信息查询关联关系
		private IEnumerable<DynamicObject> FindSubsManualReserveLinkData(
			Context ctx,
			MrpRelationLinkData mrpRelationLinkData,
			TreeEntity subsBomEntityData,
			IExtendServiceProvider serviceProvider)
		{
			var metaContext = serviceProvider.GetService<MrpMetadataContext>();
			var globalContext = serviceProvider.GetService<MrpGlobalDataContext>();
			var result = (IEnumerable<DynamicObject>)null;
			var reservelink = (MrpReserveLinkView)mrpRelationLinkData.ReserveLinkDataEntity;
			// Without a source form there is nothing to match on, so null is returned.
			if (ObjectUtils.IsNullOrEmptyOrWhiteSpace(reservelink.SrcFormID_Id))
			{
				return result;
			}
			
			StringBuilder builder = new StringBuilder();
			// The query selects only the reserve-link primary key column, and LoadData is given
			// that SQL together with the MRP reserve-link object type.
			builder.AppendFormat(
				"select t1.{0} from {1} as t1 inner join {2} t2 ",
				globalContext.MrpDynamicMetaContainer.ReserveLinkMetaData_MRP.BusinessInfo.GetForm().PkFieldName,
				TABLE_PLN_RESERVELINK, TABLE_PLN_RESERVELINKENTRY);
			builder.AppendFormat(" on t1.fid = t2.fid ");
			builder.AppendFormat(" where t1.fmaterialid = {0} ", subsBomEntityData.MATERIALIDCHILD_Id);
			// Single quotes are doubled so the source values stay inside their SQL string
			// literals.
			builder.AppendFormat(" and t1.fsrcformid = '{0}' ", Convert.ToString(reservelink.SrcFormID_Id).Replace("'", "''"));
			builder.AppendFormat(" and t1.fsrcinterid = '{0}' ", Convert.ToString(reservelink.SrcInterID).Replace("'", "''"));
			builder.AppendFormat(" and t1.fsrcentryid = '{0}' ", Convert.ToString(reservelink.SrcEntryID).Replace("'", "''"));
			// Matching both the child material and the BOM entry id ties the link to this exact
			// substitute row.
			builder.AppendFormat(" and t1.fbomentryid = {0} ", subsBomEntityData.Id);
			// ToString("D") renders the enum as its numeric value text, which is the form the link
			// type is compared in, here and in the dictionary overload.
			builder.AppendFormat(" and t2.flinktype = '{0}' ", Enums.PLN_ReserveModel.Enu_ReserveBuildType.PurchaseOrder.ToString("D"));

			result = MFGDataManagerUtil.LoadData(
				ctx,
				globalContext.MrpDynamicMetaContainer.ReserveLinkMetaData_MRP.BusinessInfo.GetDynamicObjectType(),
				builder.ToString(),
				false).OfType<DynamicObject>();
			return result;
		}
		
		private IEnumerable<DynamicObject> FindSubsManualReserveLinkData(
			Context ctx,
			MrpRelationLinkData mrpRelationLinkData,
			TreeEntity subsBomEntityData,
			OperateOption reserveDicOption,
			IExtendServiceProvider serviceProvider)
		{
			var metaContext = serviceProvider.GetService<MrpMetadataContext>();
			var globalContext = serviceProvider.GetService<MrpGlobalDataContext>();
			var result = new List<DynamicObject>();
			var reservelink = (MrpReserveLinkView)mrpRelationLinkData.ReserveLinkDataEntity;
			if (ObjectUtils.IsNullOrEmptyOrWhiteSpace(reservelink.SrcFormID_Id))
			{
				return result;
			}

			var srcReserveLinkList = new Dictionary<string, List<DynamicObject>>();
			srcReserveLinkList = reserveDicOption.GetVariableValue<Dictionary<string, List<DynamicObject>>>("srcBomentry");
			var buildSrcformIdReserveLink = new List<DynamicObject>();
			// The lookup key is the source bill key plus "#" plus the BOM entry id; for example, a
			// bill key K and entry id 100 give "K#100".
			var srcformBillKey = MFGFormBusinessUtil.GetBillPkKey(reservelink.SrcFormID_Id, reservelink.SrcInterID, reservelink.SrcEntryID, "") +
			                     "#" + subsBomEntityData.Id;
			srcReserveLinkList.TryGetValue(srcformBillKey, out buildSrcformIdReserveLink);
			// No links under that key means no substitutes, so an empty list is returned.
			if (ListUtils.IsEmpty(buildSrcformIdReserveLink))
			{
				return result;
			}

			// Each link is paired with each of its entry rows before filtering, so a link with two
			// purchase-order entries appears twice; Distinct below drops such repeats.
			var subList = buildSrcformIdReserveLink.SelectMany(p => p["Entity"] as DynamicObjectCollection, 
				(p, c) => new { p = p, c = c })
				.Where(a => a.p.GetDynamicObjectItemValue("Material_Id", 0L) == subsBomEntityData.MATERIALIDCHILD_Id
				            && a.c["LinkType"].ToString() == Enums.PLN_ReserveModel.Enu_ReserveBuildType.PurchaseOrder.ToString("D")).Select(a => a.p).ToList();
			if (!ListUtils.IsEmpty(subList))
			{
				result = subList.Distinct().ToList();
			}
			return result;
		}
		
		public IOperationResult GetMrpReserveLinkData(
			Context ctx,
			List<MrpDemandContext> lstMrpDemandContext,
			IExtendServiceProvider serviceProvider)
		{
			IOperationResult result = new OperationResult();
			// Empty input returns a result whose FuncResult is not set.
			if (ListUtils.IsEmpty(lstMrpDemandContext))
			{
				return result;
			}

			result.FuncResult = lstMrpDemandContext;
			var globalContext = serviceProvider.GetService<MrpGlobalDataContext>();
			var srcDemandData = lstMrpDemandContext.Select(p => p.DemandDataEntity).ToList();
			var destInfoList = GetMrpBillInfo(srcDemandData).ToList();
			var destDemandDatas = serviceProvider.GetService<IReserveLinkQueryService>()
				.GetReserveLinkByLLCDemand(
					ctx,
					destInfoList, // 目标信息
					globalContext.MrpDynamicMetaContainer.ReserveLinkMetaData_MRP.BusinessInfo);

			// One option built from all loaded links is shared by every per-demand call below, so
			// the query runs once for the whole batch.
			var reserveDicOption = AppServiceContext.CreateReserveOption(destDemandDatas.ToList());

			#region 计算采购订单是否是补货采购
			var subOrderLinkPo = MrpNetCalcUtil.GetSubOrderLinkPo(
				ctx,
				destInfoList,
				serviceProvider);

			// Stored under "subOrderLinkPo" so later steps reading the option can tell which
			// purchase orders are linked.
			reserveDicOption.SetVariableValue("subOrderLinkPo", subOrderLinkPo);
			#endregion

			#region 修改的时候	获取之前的日期
			// Prior PPBom and parent dates are fetched and put into the option only when simulated
			// date adjustment is on.
			if (globalContext.IsSimulateAdjustWillInDate)
			{
				var ppBomparentTemp = MrpNetCalcUtil.GetPPBomAndParentDateInfo(ctx, srcDemandData, serviceProvider);
				MrpNetCalcUtil.SetPPBomDateInfoToOption(ppBomparentTemp, reserveDicOption);
			}
			#endregion
			
			foreach (var mrpDemandContext in lstMrpDemandContext)
			{
				GetMrpReserveLinkData(ctx, mrpDemandContext, reserveDicOption, serviceProvider);
			}
			return result;
		}

		public IOperationResult GetMrpReserveLinkData(
			Context ctx, 
			MrpDemandContext mrpDemandContext, 
			IExtendServiceProvider serviceProvider)
		{
			// The single-context overload goes through the batch path so its option is built the
			// same way as for many contexts.
			return GetMrpReserveLinkData(ctx, new List<MrpDemandContext> { mrpDemandContext }, serviceProvider);
		}

		public IOperationResult GetMrpReserveLinkData(
			Context ctx, 
			MrpDemandContext mrpDemandContext,
			OperateOption reserveDicOption,
			IExtendServiceProvider serviceProvider)
		{
			bool isUseAllReserveLink = false;
			IOperationResult result = new OperationResult();
			result.FuncResult = mrpDemandContext;
			reserveDicOption.TryGetVariableValue("isUseAllReserveLink", out isUseAllReserveLink);
			var globalContext = serviceProvider.GetService<MrpGlobalDataContext>();
			DemandData demanddata = (DemandData)mrpDemandContext.DemandDataEntity;
			// Cleared first so repeated calls for the same context do not pile up links.
			mrpDemandContext.MrpRelationLinkDataList.Clear();
			// Demands marked BomBuildSrc take the source-based path whatever the flag says; any
			// other demand needs isUseAllReserveLink to be true, or an exception is thrown.
			if (MrpNetCalcUtil.HasDemandExtendAttribute(demanddata, Enums.PLN_MrpModel.Enu_MrpDemandExtendControl.BomBuildSrc))
			{
				GetOrCreateReserveLinkDataBySrc(ctx, mrpDemandContext, reserveDicOption, serviceProvider);
			}
			else if (isUseAllReserveLink)
			{
				GetOrCreateReserveLinkData(ctx, mrpDemandContext, reserveDicOption, serviceProvider);
			}
			else
			{
				throw new Exception("GetMrpReserveLinkData's reserveDicOption Dictionary Is Need isUseAllReserveLink param! ");
			}
			
			// Every link found is stamped with the global ComputeId as its GenerateId.
			foreach (var reservelinkOri in mrpDemandContext.MrpRelationLinkDataList)
			{
				((MrpReserveLinkView)reservelinkOri.ReserveLinkDataEntity).GenerateId = globalContext.ComputeId;
			}

			// If any entry of any link is a purchase-order link, the demand is marked
			// ReserveSrcPHSource.
			if (mrpDemandContext.MrpRelationLinkDataList.SelectMany(o => ((MrpReserveLinkView)o.ReserveLinkDataEntity).EntityList)
			    .Any(o => o.LinkType.Equals(Enums.PLN_ReserveModel.Enu_ReserveBuildType.PurchaseOrder.ToString("D"))))
				MrpNetCalcUtil.AddDemandExtendAttribute(demanddata, Enums.PLN_MrpModel.Enu_MrpDemandExtendControl.ReserveSrcPHSource);
			return result;
		}
	}
}

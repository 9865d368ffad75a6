/*
 * Matches a demand row's existing reserve links against the parent supply rows it came from, and
 * decides how much of each link to keep. GetOrUpdateExistReserveLink starts the surplus at the
 * order quantity and sorts the links. It pairs each link with a parent row and shrinks or drops
 * it, then hands links that found no parent to ProcessNoparentDemand. CreateNewReserveLinkBySrc
 * and ProcessNoparentDemand both rely on CalcDemandQtyByParentBySrc to split a quantity across
 * parent rows in list order. The ref dSurplusQty is the shared remaining quantity that every step
 * draws down.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Kingdee.BOS;
using Kingdee.BOS.Contracts;
using Kingdee.BOS.Log;
using Kingdee.BOS.Orm;
using Kingdee.BOS.Orm.DataEntity;
using Kingdee.BOS.Resource;
using Kingdee.BOS.Util;
using IxbeNo.Core.MFG;
using IxbeNo.Core.MFG.EntityHelper.DLinq;
using static IxbeNo.Core.MFG.EnumConst.Enums.PLN_MrpModel;
using IxbeNo.Core.MFG.PLN.MrpEntity;
using IxbeNo.Core.MFG.PLN.PLNStruct;
using IxbeNo.Core.MFG.PLN.Reserved;
using static IxbeNo.MFG.Common.BusinessEntity.PLN.MrpCalcBillView;
using IxbeNo.MFG.Common.BusinessEntity.PLN.MrpModel;
using IxbeNo.MFG.Contracts.PLN.Reserve;
using IxbeNo.MFG.PLN.App.MrpModel;
using IxbeNo.MFG.PLN.App.MrpModel.Util;
using IxbeNo.MFG.Common.BusinessEntity.PLN;

namespace IxbeNo.MFG.PLN.App.Core
{
    public partial class ReserveLinkService : IReserveLinkService, IReserveServiceInBusinessFlow
	{
		/// <summary>
		/// Creates new reserve links for the remaining surplus, one per parent row that receives a
		/// positive share, and returns the demand's fixed scrap quantity. Shares come from
		/// CalcDemandQtyByParentBySrc. Each share is capped again by the running surplus before it
		/// is subtracted, so dSurplusQty never goes below zero.
		/// </summary>
		private decimal CreateNewReserveLinkBySrc(Context ctx, IExtendServiceProvider serviceProvider, MrpDemandContext mrpDemandContext, List<SupplyRowInfo> parentBillReserveInfo, ref decimal dSurplusQty)
		{
			serviceProvider.GetService<MrpGlobalDataContext>();
			DemandData demandData = (DemandData)mrpDemandContext.DemandDataEntity;
			decimal baseFixScrapQty = demandData.BaseFixScrapQty;
			Dictionary<SupplyRowInfo, decimal> collectDicBySrc = this.CalcDemandQtyByParentBySrc(serviceProvider, mrpDemandContext, parentBillReserveInfo, dSurplusQty);
			foreach (SupplyRowInfo supplyRowInfo in parentBillReserveInfo)
			{
				if (dSurplusQty > 0.0M)
				{
					decimal num = 0.0M;
					// Parent rows the split left out, such as rows after the quantity ran out or
					// rows with zero BaseQty, get zero and create no link.
					if (!collectDicBySrc.TryGetValue(supplyRowInfo, out num))
					{
						num = 0.0M;
					}
					if (dSurplusQty >= num)
					{
						dSurplusQty -= num;
					}
					else
					{
						num = dSurplusQty;
						dSurplusQty = 0.0M;
					}
					if (num > 0.0M)
					{
						this.CreateNewReserveLink(ctx, mrpDemandContext, serviceProvider, num, baseFixScrapQty, supplyRowInfo);
					}
				}
			}
			return baseFixScrapQty;
		}

		/// <summary>
		/// Fits the existing reserve links to the demand row and sets dSurplusQty to what is left
		/// of the order quantity after kept links are subtracted. Parent rows that a link claims
		/// are removed from parentBillReserveInfo. The rows still in the list on return are the
		/// ones no link claimed.
		/// </summary>
		private void GetOrUpdateExistReserveLink(Context ctx, MrpDemandContext mrpDemandContext, IExtendServiceProvider serviceProvider, OperateOption reserveDicOption, ref List<SupplyRowInfo> parentBillReserveInfo, ref decimal dSurplusQty)
		{
			MrpGlobalDataContext service = serviceProvider.GetService<MrpGlobalDataContext>();
			serviceProvider.GetService<MrpMetadataContext>();
			DemandData demandRowView = (DemandData)mrpDemandContext.DemandDataEntity;
			MaterialData materialData = (MaterialData)mrpDemandContext.MaterialDataEntity;
			bool accurateLinkMode = MrpNetCalcUtil.HasDemandExtendAttribute(demandRowView, Enu_MrpDemandExtendControl.AccurateReserveLink);
			dSurplusQty = demandRowView.BaseOrderQty;
			List<MrpReserveLinkView> list = new List<MrpReserveLinkView>();
			list = this.GetAccurateReserveData(ctx, demandRowView, parentBillReserveInfo, serviceProvider, reserveDicOption);
			// With no existing links, the surplus stays at the full order quantity.
			if (ListUtils.IsEmpty<MrpReserveLinkView>(list))
			{
				return;
			}
			this.UpdateLinkDemandDateByDemandRow(demandRowView, (from p in list
			select p.DataEntity).ToList<DynamicObject>(), serviceProvider);
			List<MrpReserveLinkView> sortedLinks = list;
			List<MrpReserveLinkView> unmatchedLinks = new List<MrpReserveLinkView>();
			if (list.Count > 1)
			{
				// Links with a higher source-form priority, then a higher priority, then a larger
				// quantity are served first, so these take the surplus before others run out.
				sortedLinks.Sort("SrcFomIdPriority DESC ,Priority DESC,BaseDemandQty DESC");
			}
			if (StringUtils.EqualsIgnoreCase(demandRowView.RelationFormId_Id, "SAL_SaleOrder"))
			{
				foreach (MrpReserveLinkView mrpReserveLinkView in sortedLinks)
				{
					// A sales-order link may not reserve more than the order asks for; the excess
					// is logged and the link is clamped to the order quantity.
					if (mrpReserveLinkView.BaseDemandQty > demandRowView.BaseOrderQty)
					{
						string text = string.Format(ResManager.LoadKDString("销售订单:{0}，分录内码:{1},进入MRP时预留关系表头记录的需求数量比销售订单需求数量要大，预留关系需求数量:{2},订单需求数量:{3}，请检查！", "0151515153517000012559", SubSystemType.MFG, new object[0]), new object[]
						{
							demandRowView.RelationBillNo,
							demandRowView.RelationEntryId,
							mrpReserveLinkView.BaseDemandQty,
							demandRowView.BaseOrderQty
						});
						LoggerWithContext.Error(ctx, "PLN_MFG", text, new Exception(text));
						mrpReserveLinkView.BaseDemandQty = demandRowView.BaseOrderQty;
					}
				}
			}
			// num is a pool of quantity for production or subcontract BOM demand. Without parents
			// it is the executed quantity. Otherwise it is whatever the parents' expanded need
			// exceeds the order quantity by, and zero if not. The partial-reservation branch below
			// draws on this pool.
			decimal num = 0.0M;
			if (demandRowView.RelationFormId_Id == "PRD_PPBOM" || demandRowView.RelationFormId_Id == "SUB_PPBOM")
			{
				if (ListUtils.IsEmpty<SupplyRowInfo>(parentBillReserveInfo))
				{
					num = demandRowView.BaseExecQty;
				}
				else
				{
					decimal parentBaseQty = parentBillReserveInfo.Sum((SupplyRowInfo p) => p.BaseQty);
					decimal yieldRate = parentBillReserveInfo.First<SupplyRowInfo>().YieldRate;
					decimal parentExpandNeedQty = this.GetParentExpandNeedQty(ctx, mrpDemandContext, service, parentBaseQty, yieldRate);
					if (parentExpandNeedQty > dSurplusQty)
					{
						num = parentExpandNeedQty - dSurplusQty;
					}
				}
			}
			MrpRelationLinkData mrpRelationLinkData = null;
			// Parent rows are indexed two ways, by source bill and by source bill entry. This lets
			// a link be matched at either level below.
			Dictionary<BillInfoStruct, IGrouping<BillInfoStruct, SupplyRowInfo>> dicSrcbillInfo = (from g in parentBillReserveInfo
			group g by new BillInfoStruct
			{
				SrcFormID_Id = g.SrcDemandInfo.FormID,
				SrcInterID = g.SrcDemandInfo.InterID
			} into k
			select k).ToDictionary((IGrouping<BillInfoStruct, SupplyRowInfo> k) => k.Key);
			Dictionary<BillInfoStruct, IGrouping<BillInfoStruct, SupplyRowInfo>> dicSrcEntryInfo = (from g in parentBillReserveInfo
			group g by new BillInfoStruct
			{
				SrcFormID_Id = g.SrcDemandInfo.FormID,
				SrcInterID = g.SrcDemandInfo.InterID,
				SrcEntryId = g.SrcDemandInfo.EntryID
			} into k
			select k).ToDictionary((IGrouping<BillInfoStruct, SupplyRowInfo> k) => k.Key);
			foreach (MrpReserveLinkView sortedLink in sortedLinks)
			{
				this.SetReserveTypeAndPriority(sortedLink, demandRowView);
				if (dSurplusQty <= 0.0M)
				{
					mrpDemandContext.SurplusReservelink.Add(sortedLink.DataEntity);
				}
				else
				{
					decimal baseFixScrapQty = 0.0M;
					decimal keptLinkQty = sortedLink.BaseDemandQty;
					SupplyRowInfo supplyRowInfo = null;
					// A link with no source form takes the first parent row still unclaimed.
					if (string.IsNullOrWhiteSpace(sortedLink.SrcFormID_Id))
					{
						supplyRowInfo = parentBillReserveInfo.FirstOrDefault<SupplyRowInfo>();
					}
					else
					{
						IGrouping<BillInfoStruct, SupplyRowInfo> billGroup;
						dicSrcbillInfo.TryGetValue(new BillInfoStruct
						{
							SrcFormID_Id = sortedLink.SrcFormID_Id,
							SrcInterID = sortedLink.SrcInterID
						}, out billGroup);
						IGrouping<BillInfoStruct, SupplyRowInfo> entryGroup;
						dicSrcEntryInfo.TryGetValue(new BillInfoStruct
						{
							SrcFormID_Id = sortedLink.SrcFormID_Id,
							SrcInterID = sortedLink.SrcInterID,
							SrcEntryId = sortedLink.SrcEntryID
						}, out entryGroup);
						// Intersecting with parentBillReserveInfo ignores rows already removed by
						// an earlier link, so no parent row is claimed twice. Requirement orders
						// match at bill level; every other source must match the exact entry.
						SupplyRowInfo billParentRow = ListUtils.IsEmpty<SupplyRowInfo>(billGroup) ? null : billGroup.Intersect<SupplyRowInfo>(parentBillReserveInfo).FirstOrDefault<SupplyRowInfo>();
						SupplyRowInfo entryParentRow = ListUtils.IsEmpty<SupplyRowInfo>(entryGroup) ? null : entryGroup.Intersect<SupplyRowInfo>(parentBillReserveInfo).FirstOrDefault<SupplyRowInfo>();
						supplyRowInfo = ((sortedLink.SrcFormID_Id == "PLN_REQUIREMENTORDER") ? billParentRow : entryParentRow);
					}
					if (supplyRowInfo != null)
					{
						// Claimed rows leave the list so later links and ProcessNoparentDemand
						// cannot reuse them.
						parentBillReserveInfo.Remove(supplyRowInfo);
						if (accurateLinkMode)
						{
							keptLinkQty = supplyRowInfo.BaseQty;
						}
						else
						{
							// The fixed scrap quantity is charged only while no relation link has
							// been recorded yet for this demand, so it is counted once.
							if (mrpDemandContext.MrpRelationLinkDataList.Count > 0)
							{
								baseFixScrapQty = 0.0M;
							}
							else
							{
								baseFixScrapQty = demandRowView.BaseFixScrapQty;
							}
							decimal parentNeedQty = 0.0M;
							if (!mrpDemandContext.NotNeedSearchParentNeedQty)
							{
								parentNeedQty = this.GetParentExpandNeedQty(ctx, mrpDemandContext, service, supplyRowInfo, baseFixScrapQty);
							}
							decimal reservedQty = sortedLink.BaseDemandQty;
							// When the link reserves less than the parent needs, the gap is first
							// used to pay off the num pool and the rest is added to the link.
							// Example: reserved 30, need 50 and num 5 give a gap of 20, so the
							// link grows to 45 and num becomes 0. With num 25 the link stays at 30
							// and num drops to 5. Otherwise the link is set to the parent need.
							if (reservedQty < parentNeedQty && parentNeedQty != demandRowView.BaseOrderQty)
							{
								parentNeedQty -= reservedQty;
								if (parentNeedQty >= num)
								{
									parentNeedQty -= num;
									reservedQty += parentNeedQty;
									num = 0.0M;
								}
								else
								{
									num -= parentNeedQty;
									parentNeedQty = 0.0M;
								}
							}
							else
							{
								reservedQty = parentNeedQty;
								parentNeedQty = 0.0M;
							}
							keptLinkQty = reservedQty;
							if (keptLinkQty > dSurplusQty)
							{
								keptLinkQty = dSurplusQty;
							}
						}
						// A positive kept quantity records a relation link. The link is then
						// rewritten with the kept quantity, the scrap quantity and the claimed
						// parent row's source identifiers.
						if (keptLinkQty > 0.0M)
						{
							mrpRelationLinkData = new MrpRelationLinkData
							{
								ReserveLinkDataEntity = sortedLink.DataEntity
							};
							mrpDemandContext.MrpRelationLinkDataList.Add(mrpRelationLinkData);
							this.WritebackManualReserveLinkData(ctx, mrpDemandContext, mrpRelationLinkData);
							sortedLink.BaseFixScrapQty = baseFixScrapQty;
							sortedLink.BaseDemandQty = keptLinkQty;
							sortedLink.SrcBillNo = supplyRowInfo.SrcDemandInfo.BillNo;
							sortedLink.SrcEntryID = supplyRowInfo.SrcDemandInfo.EntryID;
							sortedLink.SrcFormID_Id = supplyRowInfo.SrcDemandInfo.FormID;
							sortedLink.SrcInterID = supplyRowInfo.SrcDemandInfo.InterID;
						}
						else
						{
							// A parent was found but the computed quantity was zero. The link is
							// kept as a no-parent link, clipped to the remaining surplus.
							if (dSurplusQty >= sortedLink.BaseDemandQty)
							{
								keptLinkQty = sortedLink.BaseDemandQty;
							}
							else
							{
								keptLinkQty = (sortedLink.BaseDemandQty = dSurplusQty);
							}
							mrpRelationLinkData = this.NoParentDemand(mrpDemandContext, demandRowView, sortedLink);
						}
					}
					else
					{
						// Links with no matching parent row consume nothing here and are settled
						// after the loop.
						keptLinkQty = 0.0M;
						unmatchedLinks.Add(sortedLink);
					}
					dSurplusQty -= keptLinkQty;
				}
			}
			if (!ListUtils.IsEmpty<MrpReserveLinkView>(unmatchedLinks))
			{
				this.ProcessNoparentDemand(mrpDemandContext, demandRowView, parentBillReserveInfo, unmatchedLinks, ref dSurplusQty, serviceProvider);
			}
		}

		/// <summary>
		/// Settles links that found no parent row. If the surplus is used up, each link is added to
		/// SurplusReservelink unless it is already there. Otherwise the remaining parent rows are
		/// served first, and only what they leave is spread over these links in order. Example:
		/// surplus 100, parents take 60, links of 30 and 30. The first link keeps 30, the second
		/// shrinks to 10, and dSurplusQty ends at 60, because the parents' share is not subtracted
		/// from it.
		/// </summary>
		private void ProcessNoparentDemand(MrpDemandContext mrpDemandContext, DemandData demandRowView, List<SupplyRowInfo> parentBillReserveInfo, List<MrpReserveLinkView> noParentLstRervelinks, ref decimal dSurplusQty, IExtendServiceProvider serviceProvider)
		{
			if (ListUtils.IsEmpty<MrpReserveLinkView>(noParentLstRervelinks))
			{
				return;
			}
			decimal num = dSurplusQty;
			if (num <= 0.0M)
			{
				foreach (MrpReserveLinkView mrpReserveLinkView in noParentLstRervelinks)
				{
					if (!mrpDemandContext.SurplusReservelink.Contains((DynamicObject)mrpReserveLinkView))
					{
						mrpDemandContext.SurplusReservelink.Add((DynamicObject)mrpReserveLinkView);
					}
				}
				return;
			}
			decimal parentsTakenQty = 0.0M;
			if (!ListUtils.IsEmpty<SupplyRowInfo>(parentBillReserveInfo))
			{
				Dictionary<SupplyRowInfo, decimal> dictionary;
				if (MrpNetCalcUtil.HasDemandExtendAttribute(demandRowView, Enu_MrpDemandExtendControl.AccurateReserveLink))
				{
					// Accurate reserve mode splits by the parent rows' own quantities; the other
					// mode uses CalcDemandQtyByParentQty.
					dictionary = this.CalcDemandQtyByParentBySrc(serviceProvider, mrpDemandContext, parentBillReserveInfo, num);
				}
				else
				{
					dictionary = this.CalcDemandQtyByParentQty(mrpDemandContext, demandRowView, parentBillReserveInfo, num, serviceProvider);
				}
				parentsTakenQty = dictionary.Sum((KeyValuePair<SupplyRowInfo, decimal> p) => p.Value);
			}
			num -= parentsTakenQty;
			foreach (MrpReserveLinkView noParentLink in noParentLstRervelinks)
			{
				// Once the quantity left for these links is spent, every further link is returned
				// as surplus untouched.
				if (num <= 0.0M)
				{
					mrpDemandContext.SurplusReservelink.Add(noParentLink.DataEntity);
				}
				else
				{
					decimal noParentKeptQty = noParentLink.BaseDemandQty;
					if (num >= noParentLink.BaseDemandQty)
					{
						noParentKeptQty = noParentLink.BaseDemandQty;
					}
					else
					{
						// The last link that only partly fits is shrunk to what is left.
						noParentKeptQty = (noParentLink.BaseDemandQty = num);
					}
					this.NoParentDemand(mrpDemandContext, demandRowView, noParentLink);
					num -= noParentKeptQty;
					dSurplusQty -= noParentKeptQty;
				}
			}
		}

		/// <summary>
		/// Splits demandQty over parent rows greedily in list order, giving each row up to its
		/// BaseQty. Example: demandQty 10 with rows of 4, 8 and 3 gives 4 and 6, and the third row
		/// gets nothing. Rows with zero share are left out of the result, and an empty parent list
		/// yields an empty dictionary. The fixed scrap quantity read here does not affect the
		/// result.
		/// </summary>
		private Dictionary<SupplyRowInfo, decimal> CalcDemandQtyByParentBySrc(IExtendServiceProvider serviceProvider, MrpDemandContext mrpDemandContext, List<SupplyRowInfo> parentBillReserveInfo, decimal demandQty)
		{
			Dictionary<SupplyRowInfo, decimal> dictionary = new Dictionary<SupplyRowInfo, decimal>();
			if (ListUtils.IsEmpty<SupplyRowInfo>(parentBillReserveInfo))
			{
				return dictionary;
			}
			serviceProvider.GetService<MrpGlobalDataContext>();
			DemandData demandData = (DemandData)mrpDemandContext.DemandDataEntity;
			decimal num = demandQty;
			decimal baseFixScrapQty = demandData.BaseFixScrapQty;
			foreach (SupplyRowInfo supplyRowInfo in parentBillReserveInfo)
			{
				if (num > 0.0M)
				{
					decimal baseQty = supplyRowInfo.BaseQty;
					if (num >= baseQty)
					{
						num -= baseQty;
					}
					else
					{
						baseQty = num;
						num = 0.0M;
					}
					if (baseQty > 0.0M)
					{
						dictionary[supplyRowInfo] = baseQty;
					}
				}
			}
			return dictionary;
		}
	}
}

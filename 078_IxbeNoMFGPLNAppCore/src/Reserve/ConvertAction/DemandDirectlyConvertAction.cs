/*
 * Splits existing demand-driven reservation links when selected demand rows are converted to
 * reservations. Do gathers the source, supply and reserve bills of every convert row, loads their
 * reservation links once into ReserveLinkDataInDb, and indexes them in ReserveLinkViewDicCache.
 * For each link grouped under a row's source entry, SplitLinkByCurrentDemand clones it onto the
 * row's supply bill, moves the matching quantity and supply entries into the clone, and shrinks
 * the original. The results are written to the shared ReservelinkData and DeleteLinks lists, so
 * the caller must supply both before Do runs.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Kingdee.BOS;
using Kingdee.BOS.Core.BusinessFlow.ReserveLogic;
using Kingdee.BOS.Core.BusinessPolicyModel;
using Kingdee.BOS.Core.Metadata;
using Kingdee.BOS.Orm;
using Kingdee.BOS.Orm.DataEntity;
using Kingdee.BOS.Util;
using IxbeNo.Core.MFG.PLN.Reserved;
using IxbeNo.Core.MFG.PLN.Reserved.PlugIn;
using IxbeNo.MFG.Common.BusinessEntity.PLN;
using IxbeNo.MFG.Common.BusinessEntity.PLN.Reserve;
using IxbeNo.MFG.PLN.App.MrpModel.Util;

namespace IxbeNo.MFG.PLN.App.Core.Reserve.ConvertAction
{
	/// <summary>
	/// 按需转预留
	/// </summary>
	public class DemandDirectlyConvertAction : ReserveLogicaUnit<ReserveDefaultPolicyElement>
	{
		#region 输入参数

		/// <summary>
		/// 预留条件插件
		/// </summary>
		[InputProperty]
		public ReserveLinkPlugInProxy EventProxy { get; set; }

		/// <summary>
		/// 上下文
		/// </summary>
		[InputProperty]
		public Context Context { get; set; }

		/// <summary>
		/// 预留选项
		/// </summary>
		[InputProperty]
		public OperateOption Option { get; set; }

		/// <summary>
		/// 预留表单元数据
		/// </summary>
		[InputProperty]
		public FormMetadata LinkMetaData { get; set; }

		/// <summary>
		/// 服务
		/// </summary>
        [InputProperty]
		public ReserveDataService DataService { get; set; }
		
		/// <summary>
		/// 预留预留转换行
		/// </summary>
		[InputProperty]
		public IEnumerable<ConvertSelectRow> ConvertRows { get; set; }
		#endregion

		#region 输出参数

		/// <summary>
		/// 查询到库中已有的预留关系数据
		/// </summary>
        [InputProperty, OutputProperty]
		public List<ReserveLinkView> ReserveLinkDataInDb { get; set; }

		/// <summary>
		/// 已有预留关系缓存数据
		/// </summary>
		[InputProperty, OutputProperty]
		public ReserveLinkCacheManage ReserveLinkViewDicCache { get; set; }

		/// <summary>
		/// 当前行 物料下的预警信息
		/// </summary>
		[InputProperty, OutputProperty]
		public List<ReserveWarningViewWithDb> WarningLinks { get; set; }

		/// <summary>
		/// 可用库存信息
		/// </summary>
		[OutputProperty]
		public Dictionary<string, decimal> FreeInventoryInfo { get; set; }

		/// <summary>
		/// 要删除的关系数据
		/// </summary>
		[OutputProperty, InputProperty]
		public List<DynamicObject> DeleteLinks { get; set; }
		
		/// <summary>
		/// 待转预留的
		/// </summary>
		[InputProperty, OutputProperty]
		public List<DynamicObject> ReservelinkData { get; set; }

		#endregion

		/// <summary>
		/// 策略名称
		/// </summary>
		public override string Name => "DemandDirectlyConvertAction";
		
		/// <summary>
		/// 执行动作
		/// </summary>
		public override void Do()
		{
			//获取转换的行
			if (ListUtils.IsEmpty(ConvertRows))
			{
				return;
			}

			// Every convert row is read as a ReserveLinkSupplyRow here, so both its source bill
			// and its supply bill join the query set.
			var currBills = new List<OriBillInfo>();
			var linkOriBills = ConvertRows.Select(p => p.SrcBillInfo).ToList();
			List<OriBillInfo> supplyOriBills = ConvertRows.Select(p => (p as ReserveLinkSupplyRow).SupplyBillInfo).ToList();
			currBills.AddRange(linkOriBills);
			currBills.AddRange(supplyOriBills);
			// 需要查询计划订单做下特殊处理，根据实际已占用预留查询 跟踪ID为空的
			foreach (var supplyBillInfo in supplyOriBills)
			{
				if (StringUtils.EqualsIgnoreCase(supplyBillInfo.FormID, "PLN_PLANORDER"))
				{
					// A plan order is also queried with an empty entry ID, so reservations
					// recorded at plan-order header level load too; SplitLinkByCurrentDemand looks
					// these up with the same trailing-empty key.
					currBills.Add(new OriBillInfo(supplyBillInfo.FormID, supplyBillInfo.InterID, string.Empty));
				}
			}
			
			// 完整的关系数据（不需要添加任意过滤条件）
			this.ReserveLinkDataInDb = DataService.GetAllRelationLinkViewInReserve(currBills, LinkMetaData.BusinessInfo, false);
			// The cache is built from the loaded links, so the lookups below never go back to the
			// database.
			this.ReserveLinkViewDicCache = new ReserveLinkCacheManage(this.ReserveLinkDataInDb);
			// 遍历转换行
			foreach (var currRow in ConvertRows)
			{
				// 当前关系行
				var currentKey =
					$"{currRow.SrcBillInfo.FormID}||{currRow.SrcBillInfo.InterID}||{currRow.SrcBillInfo.EntryID}";
				var currLinks = new List<ReserveLinkView>();
				// 键值查询不到可以认为是为添加之前的分支，不用处理
				if (ReserveLinkViewDicCache.ReserveLinkDemandGroups.TryGetValue(currentKey, out currLinks))
				{
					foreach (var item in currLinks)
					{
						// Each link under the same source entry is split against the same row, and
						// each split shrinks that link in place.
						SplitLinkByCurrentDemand(item, currRow);
					}
				}
			}
		}

        /// <summary>
		/// 按当前的按需分支进行分离关系
		/// </summary>
		/// <param name="oriLink"></param>
		/// <param name="tarGetRow"></param>
		private void SplitLinkByCurrentDemand(ReserveLinkView oriLink, ConvertSelectRow tarGetRow)
		{
			// The clone starts from the original's header values; its demand side is then moved to
			// the row's supply bill.
			var newLink = ReserveLinkExtend.CloneLinkView(oriLink, false);
			// 修改供应，需求便于后续方法的处理 - 有些属性没有值需要取原有关系里的
			newLink.DemandFormID_Id = ((ReserveLinkSupplyRow)tarGetRow).SupplyBillInfo.FormID;
			newLink.DemandInterID = ((ReserveLinkSupplyRow)tarGetRow).SupplyBillInfo.InterID;
			newLink.DemandEntryID = ((ReserveLinkSupplyRow)tarGetRow).SupplyBillInfo.EntryID;
			newLink.DemandBillNO = ((ReserveLinkSupplyRow)tarGetRow).SupplyBillInfo.BillNo;
            // Fixed scrap is copied from the row only when the cloned link already carries some; a
            // link without fixed scrap stays at zero.
            if (newLink.BaseFixScrapQty > 0)
			{
                // 固定损耗量若大于0，则认为一定有损耗
				newLink.BaseFixScrapQty = ((ReserveLinkSupplyRow)tarGetRow).BaseFixScrapQty; // 对固定损耗处理
			} 
			
			if(((ReserveLinkSupplyRow)tarGetRow).BaseNumerator > 0)
			{
				newLink.BaseNumerator= ((ReserveLinkSupplyRow)tarGetRow).BaseNumerator; //辅助单位分子
			}
			if(((ReserveLinkSupplyRow)tarGetRow).BaseDenominator > 0)
			{
				newLink.BaseDenominator = ((ReserveLinkSupplyRow)tarGetRow).BaseDenominator;//辅助单位分母
			}
			// The scrap rate always ends equal to the row's value, because it is overwritten
			// whenever the two differ.
			if(newLink.ScrapRate != ((ReserveLinkSupplyRow)tarGetRow).Scraprate)
			{
				newLink.ScrapRate=((ReserveLinkSupplyRow)tarGetRow).Scraprate; // 变动变动损耗
			}
			if ((tarGetRow as ReserveLinkSupplyRow).SupplyMaterialID > 0)
			{
				newLink.Material_Id = (tarGetRow as ReserveLinkSupplyRow).SupplyMaterialID;
			}

			if ((tarGetRow as ReserveLinkSupplyRow).SupplyOrgID > 0)
			{
				newLink.DemandOrgID_Id = (tarGetRow as ReserveLinkSupplyRow).SupplyOrgID;
			}
			newLink.SupRate = 100; //供应比率
			// A default date, or one not after DateTime.MinValue, leaves the cloned demand date
			// unchanged.
			if ((tarGetRow as ReserveLinkSupplyRow).SupplyDate != null && (tarGetRow as ReserveLinkSupplyRow).SupplyDate > DateTime.MinValue)
			{
				newLink.DemandDate = (tarGetRow as ReserveLinkSupplyRow).SupplyDate;
			}
			// 复制出来的实体
			var newLinkEntitys = oriLink.EntityList.ToList();
			// 清空
			newLink.EntityList.Clear();

			decimal currQty = (tarGetRow as ReserveLinkSupplyRow).BaseSupplyQty; // 当前供应数量
			// The key joins form, internal ID and entry ID with "||", the same shape the
			// supply-grouped cache uses.
			var supplyBillNoKey = $"{(tarGetRow as ReserveLinkSupplyRow).ReserveBillInfo.FormID}||{(tarGetRow as ReserveLinkSupplyRow).ReserveBillInfo.InterID}||{(tarGetRow as ReserveLinkSupplyRow).ReserveBillInfo.EntryID}";
			// 计划订单特殊处理为了扩展算法一致
			if ((tarGetRow as ReserveLinkSupplyRow).SupplyBillInfo.FormID.EqualsIgnoreCase("PLN_PLANORDER"))
			{
				supplyBillNoKey = $"{(tarGetRow as ReserveLinkSupplyRow).SupplyBillInfo.FormID}||{(tarGetRow as ReserveLinkSupplyRow).SupplyBillInfo.InterID}||";
			}

			decimal beDemadNumber = 0;
			//过滤下不是当前按需关系的预留下游--避免这种情况：工单关系为2-3-1，计划订单关系1-3000，转单按工单2转预留时将按需1的也做拆包了
			List<KeyValuePair<ReserveLinkView.Entity, ReserveLinkView>> sameSupplyList = null;
			// If nothing is grouped under this supply, currQty stays the row's BaseSupplyQty.
			if (ReserveLinkViewDicCache.ReserveDataGbSupplyInfos.TryGetValue(supplyBillNoKey, out sameSupplyList))
			{
				foreach (var demandLink in sameSupplyList)
				{
					// Only entries whose link has the same source as oriLink are counted, so other
					// demands reserved on the same supply are not split.
					if (demandLink.Value.SrcFormID_Id.EqualsIgnoreCase(oriLink.SrcFormID_Id)
						&& demandLink.Value.SrcInterID.EqualsIgnoreCase(oriLink.SrcInterID)
						&& demandLink.Value.SrcEntryID.EqualsIgnoreCase(oriLink.SrcEntryID))
					{
						beDemadNumber += demandLink.Key.BaseSupplyQty;
					}
				}

				// The summed supply quantity is expanded to the parent's need, using the clone's
				// values and the row's yield rate.
				currQty = DataService.GetParentExpandNeedQty(beDemadNumber, newLink, (tarGetRow as ReserveLinkSupplyRow).YieldRate);
			}


			// 按精度相等时取当前供应数量
			if (MrpMathUtil.IsEqual(currQty, (tarGetRow as ReserveLinkSupplyRow).BaseSupplyQty, (int)oriLink.BaseDemandUnitId.Precision))
			{
				currQty = (tarGetRow as ReserveLinkSupplyRow).BaseSupplyQty;
			}
			
			// Demand moves from the original link to the clone; with 30 on the original and
			// currQty 10, the original keeps 20 and the clone gets 10.
			oriLink.BaseDemandQty -= currQty;
			//按实际转数拆分预留
			newLink.BaseDemandQty = currQty;
			var sortSql = "SupplyPriority DESC,ConsumPriority ASC,SupplyDate ASC";
			// Supply entries are taken in order: higher supply priority first, then lower consume
			// priority, then earlier supply date. The returned entries become the clone's supply.
			var rightCloneEntitys = ReserveLinkExtend.SplictLinkSupplyInConvert(oriLink, currQty, sortSql);
			foreach (var entity in rightCloneEntitys)
			{
				// 添加到按需当前按需行
				newLink.EntityList.Add(entity);
			}

			// 新的关系
			if (newLink.EntityList.Count > 0)
			{
				// A clone that received no supply entries is discarded.
				this.ReservelinkData.Add(newLink.DataEntity);
			}
			
			// Entries that the split reduced to zero or below are dropped from the original.
			var oldNeedRemove = newLinkEntitys.Where(p => p.BaseSupplyQty <= 0).ToList();
			foreach (var item in oldNeedRemove)
			{
				oriLink.EntityList.Remove(item);
			}
			// 重新计算固定损耗
			if (oriLink.EntityList.Count <= 0)
			{
				// When the original has no supply left, its fixed scrap moves to the clone, so the
				// scrap is not lost with the deleted link.
				if (oriLink.BaseFixScrapQty > 0)
				{
					newLink.BaseFixScrapQty = oriLink.BaseFixScrapQty;
					oriLink.BaseFixScrapQty = 0;
				}
			
				// 要删除的关系
				this.DeleteLinks.Add(oriLink.DataEntity);
				// Removing the original from ReserveLinkDataInDb keeps later steps that use the
				// loaded links from seeing it again.
				this.ReserveLinkDataInDb.Remove(oriLink);
			}
			else if (!this.ReservelinkData.Contains(oriLink.DataEntity))
			{
				// 原关系修改过后，添加到预留列表（如果修改生效的话）
				this.ReservelinkData.Add(oriLink.DataEntity);
			}
		}
    }
}

/*
 * Turns reservation rows into link objects, keeps the ones that carry supply entries, saves them
 * and writes operation logs. CreateNewReEntry copies one reservation row's supply fields into a
 * new link row of a given entity. GetPPBomSupplyData builds MRP supply-entity objects and groups
 * them by the demand row they serve. GetNoEmptyEntryLink flattens those groups and drops links
 * whose "Entity" collection is empty. ReserveLinkSave then assigns primary keys and saves each
 * object type as a batch, and WriteLog records one log entry per affected child-item row. WriteLog
 * reads the ppbomDatas field, so it finds only rows already stored there.
 */
using Kingdee.BOS;
using Kingdee.BOS.Core.DynamicForm.PlugIn;
using Kingdee.BOS.Core.Log;
using Kingdee.BOS.Core.Metadata;
using Kingdee.BOS.Core.Metadata.EntityElement;
using Kingdee.BOS.Orm.DataEntity;
using Kingdee.BOS.Resource;
using Kingdee.BOS.ServiceHelper;
using Kingdee.BOS.Util;
using IxbeNo.Core.MFG.EntityHelper;
using static IxbeNo.MFG.Common.BusinessEntity.PLN.MrpCalcBillView;
using System;
using System.Collections.Generic;
using System.Linq;

namespace IxbeNo.MFG.PRD.Business.PlugIn.DynamicForm
{
	/// <summary>
	/// 生产订单创建预留表单插件
	/// </summary>
	public partial class MoReserve : AbstractDynamicFormPlugIn
	{
		// 生产订单 集合
		private List<DynamicObject> moDatas = new List<DynamicObject>();
		// 子项订单集合
		private List<DynamicObject> ppbomDatas = new List<DynamicObject>();
		// 子项需求单据体与 损耗需求单据体集合 集合
		private Dictionary<long, List<DynamicObject>> moEntryChildDatas = new Dictionary<long, List<DynamicObject>>();

		/// <summary>
		/// 子项物料Ids集合
		/// </summary>
		public List<long> lstChildMtrlIds = new List<long>();
		/// <summary>
		/// 需求组织Id集合
		/// </summary>
		public List<long> lstDemandOrgIds = new List<long>();
		/// <summary>
		/// 供应组织Ids集合
		/// </summary>
		public List<long> lstSupplyOrgIds = new List<long>();
		/// <summary>
		/// 领料组织
		/// </summary>
		public List<long> lstIssueMtrlOrgIds = new List<long>();
		/// <summary>
		/// 需求单据MRPKey
		/// </summary>
		public List<string> lstDemandPlanKeys = new List<string>();
		/// <summary>
		/// 交付关系集合
		/// </summary>
		public List<DynamicObject> pcPlatDatas = new List<DynamicObject>();

		/// <summary>
		/// 创建新的预留关系
		/// </summary>
		/// <param name="linkEntity"></param>
		/// <param name="reserveData"></param>
		private DynamicObject CreateNewReEntry(
			Entity linkEntity,
			DynamicObject reserveData)
		{
			// The new row takes its shape from linkEntity, so every field name set below must
			// exist on that entity's type or the set will not land.
			DynamicObject newLink = new DynamicObject(linkEntity.DynamicObjectType);
			// 供应单据
			string supplyFormId = reserveData.GetDynamicValue<string>("RSUPPLYFORMID_Id", null);
			// Source fields carry an R prefix or Demand/Base wording, and target fields use Supply
			// names; keep each pair in sync when either form's fields change.
			newLink.SetDynamicObjectItemValue("SupplyFormID_Id", supplyFormId);

			string suyPlyInterId = reserveData.GetDynamicValue<string>("RSUPPLYINTERID", null);
			newLink.SetDynamicObjectItemValue("SupplyInterID", suyPlyInterId);

			string supplyEntryId = reserveData.GetDynamicValue<string>("RSUPPLYENTRYID", null);
			newLink.SetDynamicObjectItemValue("SupplyEntryID", supplyEntryId);

			string supplyBillno = reserveData.GetDynamicValue<string>("RSUPPLYBILLNO", null);
			newLink.SetDynamicObjectItemValue("SupplyBillNO", supplyBillno);

			string supplyEntityKey = reserveData.GetDynamicValue<string>("RSupplyEntityKey", null);
			newLink.SetDynamicObjectItemValue("SupplyEntityKey", supplyEntityKey);

			// 供应物料Id
			long srcMaterialId = reserveData.GetDynamicValue<long>("RMtrlId_Id", 0);
			newLink.SetDynamicObjectItemValue("SupplyMaterialID_Id", srcMaterialId);

			// 供应组织Id
			long supplyOrgId = reserveData.GetDynamicValue<long>("SupplyOrgId_Id", 0);
			newLink.SetDynamicObjectItemValue("SupplyOrgId_Id", supplyOrgId);

			// 供应日期
			DateTime supplyDate = reserveData.GetDynamicValue<DateTime>("SupplyDate", default);
			newLink.SetDynamicObjectItemValue("SupplyDate", supplyDate);

			// 供应仓库
			long supplyStockId = reserveData.GetDynamicValue<long>("RStockId_Id", 0);
			newLink.SetDynamicObjectItemValue("SupplyStockID_Id", supplyStockId);

			// 供应仓位
			long supplyStockLocId = reserveData.GetDynamicValue<long>("RSTOCKLOCID_ID", 0);
			newLink.SetDynamicObjectItemValue("SupplyStockLocID_ID", supplyStockLocId);

			// BOMId
			long bomId = reserveData.GetDynamicValue<long>("RBomID_Id", 0);
			newLink.SetDynamicObjectItemValue("SupplyBomID_Id", bomId);

			// 批号
			long supplyLotId = reserveData.GetDynamicValue<long>("RLot_Id", 0);
			newLink.SetDynamicObjectItemValue("SupplyLot_Id", supplyLotId);
			DynamicObject supplyLot = reserveData.GetDynamicValue<DynamicObject>("RLot", null);
			newLink.SetDynamicObjectItemValue("SupplyLot", supplyLot);
			string supplyLotNum = reserveData.GetDynamicValue<string>("RLot_Text", null);
			newLink.SetDynamicObjectItemValue("SupplyLot_Text", supplyLotNum);

			// 供应MTO号
			string mtoNo = reserveData.GetDynamicValue<string>("RMTONO", null);
			newLink.SetDynamicObjectItemValue("SupplyMtoNO", mtoNo);

			// 供应项目号
			string projNo = reserveData.GetDynamicValue<string>("RSUPPLYPROJECTNO", null);
			newLink.SetDynamicObjectItemValue("SupplyProjectNO", projNo);

			// 基本计量单位
			long srcBaseUnitId = reserveData.GetDynamicValue<long>("BASEDEMANDUNITID_Id", 0);
			newLink.SetDynamicObjectItemValue("BaseSupplyUnitID_Id", srcBaseUnitId);
			// 基本单位 预留数量
			decimal baseLabelOptQty = reserveData.GetDynamicValue<decimal>("NBASERSUPPLYQTY", 0);
			newLink.SetDynamicObjectItemValue("BaseSupplyQty", baseLabelOptQty);

			// 供应辅助属性
			long supplyAuxPropId = reserveData.GetDynamicValue<long>("RAuxpropID_ID", 0);
			newLink.SetDynamicObjectItemValue("SupplyAuxpropID_ID", supplyAuxPropId);

			// 供应优先级
			int supplyPriority = reserveData.GetDynamicValue<int>("RSupplyPriority", 0);
			newLink.SetDynamicObjectItemValue("SupplyPriority", supplyPriority);

			// 良率
			decimal yieldRate = reserveData.GetDynamicValue<decimal>("RYieldRate", 0);
			newLink.SetDynamicObjectItemValue("YieldRate", yieldRate);

			// Inventory supply rows keep only the string ids. Other supply forms also get numeric
			// copies of the header and entry ids. Convert.ToInt64 gives 0 for a null header id and
			// throws on text that is not a whole number.
			if (supplyFormId != "STK_Inventory")
			{
				// 供应单据内码
				newLink.SetDynamicObjectItemValue("IntSupplyId", Convert.ToInt64(suyPlyInterId));
				// 供应单据体内码
				newLink.SetDynamicObjectItemValue("IntSuppyEntryId",
					supplyEntryId.IsNullOrEmptyOrWhiteSpace() ? 0 : Convert.ToInt64(supplyEntryId));
			}

			// 关联类型-预留
			newLink.SetDynamicObjectItemValue("LinkType", "0");
			return newLink;
		}

		/// <summary>
		/// 获取子项订单锁库数据
		/// </summary>
		/// <param name="reserveDatas">预留数据集合</param>
		private Dictionary<string, List<DynamicObject>> GetPPBomSupplyData(List<DynamicObject> reserveDatas)
		{
			// 关联关系集合
			Dictionary<string, List<DynamicObject>> lstNewLinks = new Dictionary<string, List<DynamicObject>>();
			// Empty input returns the empty dictionary early, so the MRP form metadata is not
			// loaded.
			if (reserveDatas.IsEmpty()) { return lstNewLinks; }
			// The supply entity of the MRP calculation form supplies the object type for each new
			// supply row.
			var formMeta = MetaDataServiceHelper.Load(this.Context, "PLN_MRPCALCBILL", true) as FormMetadata;
			Entity suplyEntity = formMeta.BusinessInfo.GetEntity("FSupplyEntity");
			// Groups rows by demand form, header id and entry id, joined with "||". For example,
			// form A, header 1 and entry 2 give the key "A||1||2". A null part becomes an empty
			// segment. GroupBy already makes the keys unique, so ToDictionary cannot hit a
			// duplicate key.
			foreach (var item in reserveDatas.GroupBy(g => g.GetDynamicValue<string>("DemandFormID_Id", null) + "||" + g.GetDynamicValue<string>("DemandInterID", null) + "||" + g.GetDynamicValue<string>("DemandEntryID", null)).ToDictionary(d => d.Key))
			{
				// 需求单据 属于一张物料需求单
				List<DynamicObject> reLinks = new List<DynamicObject>();
				foreach (var supply in item.Value)
				{
					// Each reservation row gets a fresh supply object that supplyLinkData wraps.
					// Only NewLink itself is collected, so the values set through the wrapper must
					// end up on it.
					var NewLink = new DynamicObject(suplyEntity.DynamicObjectType);
					var supplyLinkData = new SupplyData(NewLink);
					// Here the supply form and ids fill the Relation fields, unlike
					// CreateNewReEntry, which writes them to Supply fields.
					supplyLinkData.RelationFormId_Id = supply.GetDynamicValue<string>("RSUPPLYFORMID_Id", null);
					supplyLinkData.RelationInterId = supply.GetDynamicValue<string>("RSUPPLYINTERID", null);
					supplyLinkData.RelationEntryId = supply.GetDynamicValue<string>("RSUPPLYENTRYID", null);
					supplyLinkData.RelationEntityKey = supply.GetDynamicValue<string>("RSupplyEntityKey", null);
					supplyLinkData.MaterialId_Id = supply.GetDynamicValue<long>("RMtrlId_Id", 0);
					supplyLinkData.BaseUnitID_Id = supply.GetDynamicValue<long>("BASEDEMANDUNITID_Id", 0);
					supplyLinkData.SupplyOrgId_Id = supply.GetDynamicValue<long>("SupplyOrgId_Id", 0);
					supplyLinkData.SupplyDate = supply.GetDynamicValue<DateTime>("SupplyDate", default);
					supplyLinkData.StockId_Id = supply.GetDynamicValue<long>("RStockId_Id", 0);
					supplyLinkData.StockLocId_Id = supply.GetDynamicValue<long>("RSTOCKLOCID_ID", 0);
					supplyLinkData.AuxPropId_Id = supply.GetDynamicValue<long>("RAuxpropID_ID", 0);
					supplyLinkData.BomId_Id = supply.GetDynamicValue<long>("RBomID_Id", 0);
					supplyLinkData.MtoNo = supply.GetDynamicValue<string>("RMTONO", null);
					supplyLinkData.Lot_Id = supply.GetDynamicValue<long>("RLot_Id", 0);
					supplyLinkData.Lot_Text = supply.GetDynamicValue<string>("RLot_Text", null);
					supplyLinkData.ProjectNo = supply.GetDynamicValue<string>("RSUPPLYPROJECTNO", null);
					supplyLinkData.BaseSupplyQty = supply.GetDynamicValue<decimal>("NBASERSUPPLYQTY", 0);
					supplyLinkData.Priority = supply.GetDynamicValue<int>("RSupplyPriority", 0);
					supplyLinkData.YieldRate = supply.GetDynamicValue<decimal>("RYieldRate", 0);
					reLinks.Add(NewLink);
				}
				// One list per demand row, in the order the grouping produced the reservation
				// rows.
				lstNewLinks.Add(item.Key, reLinks);
			}
			return lstNewLinks;
		}

		/// <summary>
		/// 获取不为空的关联关系
		/// </summary>
		/// <param name="lstNewLinks">关联关系集合</param>
		private List<DynamicObject> GetNoEmptyEntryLink(Dictionary<string, List<DynamicObject>> lstNewLinks)
		{
			List<DynamicObject> reLinks = new List<DynamicObject>();
			// An empty dictionary returns an empty list, so callers can pass the result on without
			// a null check.
			if (lstNewLinks.IsEmpty()) { return reLinks; }
			foreach (var item in lstNewLinks.Values)
			{
				foreach (var link in item)
				{
					// Reads each link's child collection named "Entity". A link counts as empty
					// when that collection holds no rows.
					var suppleys = link["Entity"] as DynamicObjectCollection;
					if (suppleys.IsEmpty())
					{
						continue;
					}
					// Links keep their original order across groups, so the result lines up with
					// the grouped input minus the skipped links.
					reLinks.Add(link);
				}
			}
			return reLinks;
		}

		/// <summary>
		/// 预留关系保存
		/// </summary>
		/// <param name="reserveLinks">预留关系集合</param>
		private DynamicObject[] ReserveLinkSave(DynamicObject[] reserveLinks)
		{
			// Each group shares one DynamicObjectType, so AutoSetPrimaryKey can take the type as
			// its key.
			var linkGroup = reserveLinks.GroupBy(p => p.DynamicObjectType);
			foreach (var item in linkGroup)
			{
				DynamicObject[] needSaveLinks = item.ToArray();
				// Keys are set on the objects before saving, so the saved rows carry ids.
				DBServiceHelper.AutoSetPrimaryKey(this.Context, needSaveLinks, item.Key);
				// The save runs once per object type.
				BusinessDataServiceHelper.Save(this.Context, needSaveLinks);
			}
			// Returns the same array it was given, with primary keys now set on its objects.
			return reserveLinks;
		}

		/// <summary>
		/// 记录日志
		/// </summary>
		/// <param name="ppbomEntryIds">子项物料订单</param>
		private void WriteLog(List<long> ppbomEntryIds)
		{
			// Nothing to log for an empty id list, so the filter and log write are skipped.
			if (ppbomEntryIds.IsEmpty()) { return; }
			// This local hides the ppbomDatas field. It keeps only the field's rows whose
			// PPBOMENTRYID is in the given list, so ids with no row there produce no log entry.
			var ppbomDatas = this.ppbomDatas.Where(w => ppbomEntryIds.Contains(w.GetDynamicValue<long>("PPBOMENTRYID", 0))).ToList();
			List<LogObject> lstLogObject = new List<LogObject>();
			foreach (DynamicObject ppbomData in ppbomDatas)
			{
				string ppbomFoceNo = ppbomData.GetDynamicValue<string>("PPrdBillNo", null);
				int ppbomSeq = ppbomData.GetDynamicValue<int>("PPrdSeq", 0);
				DynamicObject mtrlData = ppbomData.GetDynamicValue<DynamicObject>("PMtrlId", null);
				string materialNum = string.Empty;
				string desc = string.Empty;
				// With material data present the message names the child material number.
				// Otherwise a shorter message names only the order number and sequence, joined as
				// "bill/seq", for example "MO001/3".
				if (!mtrlData.IsNullOrEmpty())
				{
					materialNum = mtrlData.GetDynamicValue<string>("Number", null);
					desc = string.Format(ResManager.LoadKDString("生产订单{0}下的子项物料{1}预留创建成功", "0151515153530000025220", SubSystemType.MFG), ppbomFoceNo + "/" + ppbomSeq, materialNum);
				}
				else
				{
					desc = string.Format(ResManager.LoadKDString("生产订单{0}预留创建成功", "0151515153530000025221", SubSystemType.MFG), ppbomFoceNo + "/" + ppbomSeq);
				}
				// One log object per matching row; all share the same operation name, object type
				// and subsystem id.
				lstLogObject.Add(new LogObject
				{
					Description = desc,
					Environment = OperatingEnvironment.WebApi,
					OperateName = ResManager.LoadKDString("预留创建", "0151515153530000025222", SubSystemType.MFG),
					ObjectTypeId = "PRD_REQORDERRESERVE",
					SubSystemId = "47"
				});
			}
			// The batch write is called only when at least one row matched.
			if (lstLogObject.Count > 0)
			{
				LogServiceHelper.BatchWriteLog(this.Context, lstLogObject);
			}
		}

	}
}

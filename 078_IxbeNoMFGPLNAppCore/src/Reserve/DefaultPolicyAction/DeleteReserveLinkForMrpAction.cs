/*
 * Deletes MRP reservation links, first tidying the link set so that the deletion also covers
 * redundant links. MegerLink moves links with no entry rows into DeleteLinks. It then pools the
 * remaining in-memory links with stored links that still have entries, and merges links that share
 * the same source, parent and demand keys. Do then fires the before-delete event, records the
 * deleted ids on the operation result and deletes them through the data service. DeleteLinks and
 * ReservelinkData are changed in place, and ReservelinkData is handed on as output.
 */
using Kingdee.BOS;
using Kingdee.BOS.App.Core.PlugInProxy;
using Kingdee.BOS.Core.BusinessPolicyModel;
using Kingdee.BOS.Core.Metadata;
using Kingdee.BOS.Orm;
using Kingdee.BOS.Orm.DataEntity;
using Kingdee.BOS.Util;
using IxbeNo.Core.MFG.EntityHelper;
using IxbeNo.Core.MFG.PLN.Reserved;
using IxbeNo.Core.MFG.PLN.Reserved.PlugIn;
using IxbeNo.Core.MFG.PLN.Reserved.PlugIn.Args;
using IxbeNo.MFG.Common.BusinessEntity.PLN.MrpModel;
using System;
using System.Collections.Generic;
using System.Linq;

namespace IxbeNo.MFG.PLN.App.Core.Reserve.DefaultPolicyAction
{
	public class DeleteReserveLinkForMrpAction : ReserveLogicaUnit<ReserveDefaultPolicyElement>
	{
		public override string Name
		{
			get
			{
				return "DeleteReserveLinkAction";
			}
		}

		[InputProperty]
		public ReserveLinkPlugInProxy EventProxy { get; set; }

		[InputProperty]
		public Context Context { get; set; }

		[InputProperty]
		public OperateOption Option { get; set; }

		[InputProperty]
		public BusinessInfo ReserveLinkBusinessInfo { get; set; }

		[InputProperty]
		public DynamicFormModelProxy LinkModelProxy { get; set; }

		[InputProperty]
		public FormMetadata LinkMetaData { get; set; }

		[InputProperty]
		public ReserveDataService DataService { get; set; }

		[InputProperty]
		public List<MrpReserveLinkView> ReserveLinkDataInDb { get; set; }

		[InputProperty]
		public List<DynamicObject> DeleteLinks { get; set; }

		[InputProperty]
		[OutputProperty]
		public List<DynamicObject> ReservelinkData { get; set; }

		public override void Do()
		{
			// The action stops only when both lists are empty. Merging alone can fill DeleteLinks,
			// so an empty DeleteLinks is not enough to skip the work.
			if (ListUtils.IsEmpty(DeleteLinks) && ListUtils.IsEmpty(ReservelinkData))
			{
				return;
			}

			// Merging runs first so that links absorbed by a merge are included in the event, the
			// recorded ids and the delete.
			MegerLink();
			EventProxy.FireBeforeDeleteLinks(new ReserveLinkDeleteEvenArgs(DeleteLinks));
			List<object> list = (from p in DeleteLinks
								 select p["Id"]).ToList();
			// The ids are stored on the result before the delete call, so they are recorded even
			// if that call throws.
			base.ReserveOperationResult.DeleteLinkId = list;
			DataService.DeleteReserveLink(list, LinkMetaData);
		}

		public void MegerLink()
		{
			// A link whose "Entity" collection has no rows reserves nothing, so it is queued for
			// deletion.
			List<DynamicObject> DeleteLinkTemp = (from p in ReservelinkData
							  where (p["Entity"] as DynamicObjectCollection).Count <= 0
							  select p).ToList();
			DeleteLinks.AddRange(DeleteLinkTemp);
			// After this step, ReservelinkData holds only links that still have entry rows.
			ReservelinkData.RemoveAll((DynamicObject p) => DeleteLinks.Contains(p));
			List<DynamicObject> allLinks = new List<DynamicObject>();
			allLinks.AddRange(ReservelinkData);
			if (ReserveLinkDataInDb != null && ReserveLinkDataInDb.Count > 0)
			{
				List<MrpReserveLinkView> mrpReserveLinkViewTemp = new List<MrpReserveLinkView>();
				mrpReserveLinkViewTemp.AddRange(ReserveLinkDataInDb);
				// A stored link joins the pool only if it has entries and is not already in memory
				// or marked for deletion. This stops one link from being counted twice in a group.
				mrpReserveLinkViewTemp.RemoveAll((MrpReserveLinkView p) => ListUtils.IsEmpty(p.EntityList) || allLinks.Contains((DynamicObject)p) || DeleteLinks.Contains((DynamicObject)p));
				if (!ListUtils.IsEmpty(mrpReserveLinkViewTemp))
				{
					allLinks.AddRange(mrpReserveLinkViewTemp.Select((MrpReserveLinkView p) => p.DataEntity).ToList());
				}
			}
			// The nine trimmed key fields default to "" when missing, so links that lack the same
			// fields fall into the same group.
			var enumerable = from p in allLinks
							 group p by new
							 {
								 SrcFormID = p.GetDynamicObjectItemValue<string>("SrcFormID_Id", "").Trim(),
								 SrcInterID = p.GetDynamicObjectItemValue<string>("SrcInterID", "").Trim(),
								 SrcEntryID = p.GetDynamicObjectItemValue<string>("SrcEntryID", "").Trim(),
								 ParentFormID = p.GetDynamicObjectItemValue<string>("ParentFormID_Id", "").Trim(),
								 ParentInterID = p.GetDynamicObjectItemValue<string>("ParentInterID", "").Trim(),
								 ParentEntryID = p.GetDynamicObjectItemValue<string>("ParentEntryID", "").Trim(),
								 DemandFormID = p.GetDynamicObjectItemValue<string>("DemandFormID_Id", "").Trim(),
								 DemandInterID = p.GetDynamicObjectItemValue<string>("DemandInterID", "").Trim(),
								 DemandEntryID = p.GetDynamicObjectItemValue<string>("DemandEntryID", "").Trim()
							 };
			foreach (var item in enumerable)
			{
				List<DynamicObject> list = item.ToList();
				// A group with a single link has nothing to merge and is left unchanged.
				if (list.Count > 1)
				{
					List<DynamicObject> outMegeDyList = new List<DynamicObject>();
					// Example: an in-memory link and a stored link with identical keys form one
					// group. The call returns one merged link and puts the absorbed link into
					// outMegeDyList, which goes to DeleteLinks.
					DynamicObject dynamicObject = ReserveLinkExtend.MegerReserveLink(list, out outMegeDyList, false);
					DeleteLinks.AddRange(outMegeDyList);
					// The merged link can be a stored one that is not yet in ReservelinkData.
					// Adding it makes it flow on as output without a duplicate.
					if (!ReservelinkData.Contains(dynamicObject))
					{
						ReservelinkData.Add(dynamicObject);
					}
				}
			}

			// Merging can absorb links that are still in ReservelinkData, so they are removed
			// again here.
			ReservelinkData.RemoveAll((DynamicObject p) => DeleteLinks.Contains(p));
		}
	}
}

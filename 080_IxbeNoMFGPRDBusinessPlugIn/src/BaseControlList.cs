/*
 * Rewrites bill-tracking results for production documents. Each method takes a BillNode from
 * tracking and, when the source and target form keys match its case, builds a new BillNode for the
 * target form. The new node's link ids come from a service-helper lookup or from caller-supplied
 * ids or replacement relations. In most other cases the incoming node is returned as is. The
 * methods share no state beyond View.Context, so callers pick the overload for their form pair in
 * any order.
 */
using Kingdee.BOS.BusinessEntity.BillTrack;
using Kingdee.BOS.Core.Interaction;
using Kingdee.BOS.Core.List;
using Kingdee.BOS.Core.List.PlugIn;
using Kingdee.BOS.Core.List.PlugIn.Args;
using Kingdee.BOS.Orm.DataEntity;
using Kingdee.BOS.Resource;
using Kingdee.BOS.Util;
using IxbeNo.BD.ServiceHelper;
using IxbeNo.MFG.BusinessCommon.BillPlugIn;
using IxbeNo.MFG.ServiceHelper.PRD;
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;

namespace IxbeNo.MFG.PRD.Business.PlugIn
{
	/// <summary>
	/// Base list plug-in whose protected helpers let derived list plug-ins redirect a tracked node
	/// to different entry ids before it is shown.
	/// </summary>
	public class BaseControlList : AbstractMFGListPlugIn
	{
		/// <summary>
		/// Redirects a PPBOM node to PRD_MO. Each PPBOM link id goes through Convert.ToInt64, so
		/// every link id must be numeric. The ids are looked up through MOServiceHelper, and the
		/// returned FMOENTRYID values become the new node's link ids.
		/// </summary>
		protected BillNode GetReplacedTrackResult(BillNode trackResult, string targetFormKey)
		{
			BillNode result;
			if (trackResult.FormKey.Equals("PRD_PPBOM", StringComparison.OrdinalIgnoreCase) && targetFormKey.Equals("PRD_MO", StringComparison.OrdinalIgnoreCase))
			{
				DynamicObjectCollection dynamicObjectCollection = MOServiceHelper.GetMoEntityIdsByPPBomEntityId(this.View.Context, (from o in trackResult.LinkIds
				select Convert.ToInt64(o)).ToList<long>());
				// A fresh node is built, so only the link ids set below reach the result; no other
				// property of the PPBOM node is carried over.
				trackResult = BillNode.Create("PRD_MO", "", null);
				trackResult.AddLinkCopyData((from o in dynamicObjectCollection
				select ((object)o["FMOENTRYID"]).ToString()).ToList<string>());
				result = trackResult;
			}
			else
			{
				result = trackResult;
			}
			return result;
		}

		/// <summary>
		/// Takes its link ids from replacement relations instead of a lookup.
		/// </summary>
		protected BillNode GetReplacedTrackResultForMoveMtrl(BillNode trackResult, string targetFormKey, List<ReplaceRelation> replaceRelations)
		{
			BillNode result;
			if (trackResult.FormKey.Equals("PRD_PPBOM", StringComparison.OrdinalIgnoreCase) && targetFormKey.Equals("PRD_MOVEMTRL", StringComparison.OrdinalIgnoreCase))
			{
				List<ReplaceRelation> source = replaceRelations;
				// replaceRelations must hold an entry whose TargetFormId matches targetFormKey
				// ignoring case, or the member access below fails on the null from FirstOrDefault.
				Func<ReplaceRelation, bool> predicate = (ReplaceRelation o) => o.TargetFormId.EqualsIgnoreCase(targetFormKey);
				// Only the first matching relation is used, and its TargetLinkId values are turned
				// into strings with Convert.ToString.
				List<string> linkIds = (from o in source.Where(predicate).FirstOrDefault<ReplaceRelation>().TargetLinkId
				select Convert.ToString(o)).ToList<string>();
				trackResult = BillNode.Create("PRD_MOVEMTRL", "", null);
				trackResult.AddLinkCopyData(linkIds);
				result = trackResult;
			}
			else
			{
				result = trackResult;
			}
			return result;
		}

		protected BillNode GetReplacedTrackResultForIssueMtrl(BillNode trackResult, string targetFormKey, List<ReplaceRelation> replaceRelations)
		{
			BillNode result;
			if (trackResult.FormKey.Equals("PRD_PPBOM", StringComparison.OrdinalIgnoreCase) && targetFormKey.Equals("PRD_ISSUEMTRNOTICE", StringComparison.OrdinalIgnoreCase))
			{
				List<ReplaceRelation> source = replaceRelations;
				Func<ReplaceRelation, bool> predicate = (ReplaceRelation o) => o.TargetFormId.EqualsIgnoreCase(targetFormKey);
				List<string> linkIds = (from o in source.Where(predicate).FirstOrDefault<ReplaceRelation>().TargetLinkId
				select Convert.ToString(o)).ToList<string>();
				trackResult = BillNode.Create("PRD_ISSUEMTRNOTICE", "", null);
				trackResult.AddLinkCopyData(linkIds);
				// Unlike the move-material variant, this sets the link entry to FDetailEntity,
				// which is the entity these link ids are tied to for up/down tracking.
				trackResult.TrackUpDownLinkEntry = "FDetailEntity";
				result = trackResult;
			}
			else
			{
				result = trackResult;
			}
			return result;
		}

		/// <summary>
		/// Applies only when the source is PRD_MO and the target is PRD_FeedMtrl, PRD_ReturnMtrl or
		/// PRD_INSTOCK. For example, PRD_MO to PRD_INSTOCK goes to the lookup, while PRD_MO to
		/// PRD_PickMtrl returns trackResult untouched.
		/// </summary>
		protected BillNode GetReplacedTrackResult(BillNode trackResult, List<long> moEntryIdList, string sourceFormKey, string targetFormKey)
		{
			BillNode result;
			if ((!targetFormKey.Equals("PRD_FeedMtrl", StringComparison.OrdinalIgnoreCase) && !targetFormKey.Equals("PRD_ReturnMtrl", StringComparison.OrdinalIgnoreCase) && !targetFormKey.Equals("PRD_INSTOCK", StringComparison.OrdinalIgnoreCase)) || !sourceFormKey.Equals("PRD_MO", StringComparison.OrdinalIgnoreCase))
			{
				result = trackResult;
			}
			else
			{
				// Exactly one of the three checks below fills this, because the guard above limits
				// the target to those keys.
				DynamicObjectCollection dynamicObjectCollection = null;
				if (targetFormKey.Equals("PRD_FeedMtrl", StringComparison.OrdinalIgnoreCase))
				{
					dynamicObjectCollection = FeedMtrlServiceHelper.GetFeedEntryIdsByMoEntryIds(this.View.Context, moEntryIdList);
				}
				if (targetFormKey.Equals("PRD_ReturnMtrl", StringComparison.OrdinalIgnoreCase))
				{
					dynamicObjectCollection = ReturnMtrServiceHelper.GetRetEntryIdsByMoEntryIds(this.View.Context, moEntryIdList);
				}
				if (targetFormKey.Equals("PRD_INSTOCK", StringComparison.OrdinalIgnoreCase))
				{
					dynamicObjectCollection = InStockServiceHelper.GetInstockEntryIdsByMoEntryIds(this.View.Context, moEntryIdList);
				}
				// An empty lookup keeps the original node here, while the prepare-material and
				// move-material variants return an empty target node instead.
				if (dynamicObjectCollection == null || dynamicObjectCollection.Count<DynamicObject>() <= 0)
				{
					result = trackResult;
				}
				else
				{
					// The FENTRYID values from the lookup become the new node's link ids.
					trackResult = BillNode.Create(targetFormKey, "", null);
					trackResult.AddLinkCopyData((from o in dynamicObjectCollection
					select ((object)o["FENTRYID"]).ToString()).ToList<string>());
					result = trackResult;
				}
			}
			return result;
		}

		/// <summary>
		/// Maps prepare-material header ids to pick-material entry ids. It applies only for
		/// PRD_PREPAREMTRL to PRD_PickMtrl.
		/// </summary>
		protected BillNode GetReplacedTrackResultFORPM(BillNode trackResult, List<string> prepareMtrlFIDLst, string sourceFormKey, string targetFormKey)
		{
			BillNode result;
			if (!targetFormKey.Equals("PRD_PickMtrl", StringComparison.OrdinalIgnoreCase) || !sourceFormKey.Equals("PRD_PREPAREMTRL", StringComparison.OrdinalIgnoreCase))
			{
				result = trackResult;
			}
			else
			{
				DynamicObjectCollection dynamicObjectCollection = null;
				if (targetFormKey.Equals("PRD_PickMtrl", StringComparison.OrdinalIgnoreCase))
				{
					dynamicObjectCollection = PickMtrlServiceHelper.GetPickEntryIdsByPMFID(this.View.Context, prepareMtrlFIDLst);
				}
				// With no pick entries, an empty PRD_PickMtrl node is returned, so tracking shows
				// no pick lines rather than the original result.
				bool noPmPickEntries = dynamicObjectCollection == null || dynamicObjectCollection.Count<DynamicObject>() <= 0;
				if (noPmPickEntries)
				{
					trackResult = BillNode.Create(targetFormKey, "", null);
					result = trackResult;
				}
				else
				{
					trackResult = BillNode.Create(targetFormKey, "", null);
					trackResult.AddLinkCopyData((from o in dynamicObjectCollection
					select ((object)o["FENTRYID"]).ToString()).ToList<string>());
					result = trackResult;
				}
			}
			return result;
		}

		/// <summary>
		/// Maps move-material entry ids to pick or return entry ids through their source business
		/// entry id. It applies only when the source is PRD_MOVEMTRL.
		/// </summary>
		protected BillNode GetReplacedTrackResultForMoveMtrl(BillNode trackResult, List<long> moveMtrlEntryIds, string sourceFormKey, string targetFormKey)
		{
			BillNode result;
			if ((!targetFormKey.Equals("PRD_PickMtrl", StringComparison.OrdinalIgnoreCase) && !targetFormKey.Equals("PRD_ReturnMtrl", StringComparison.OrdinalIgnoreCase)) || !sourceFormKey.Equals("PRD_MOVEMTRL", StringComparison.OrdinalIgnoreCase))
			{
				result = trackResult;
			}
			else
			{
				List<long> list = null;
				if (targetFormKey.Equals("PRD_PickMtrl", StringComparison.OrdinalIgnoreCase))
				{
					list = PickMtrlServiceHelper.GetPickEntryIdsBySrcBizEntryID(this.View.Context, moveMtrlEntryIds);
				}
				if (targetFormKey.Equals("PRD_ReturnMtrl", StringComparison.OrdinalIgnoreCase))
				{
					list = ReturnMtrServiceHelper.GetReturnEntryIdsBySrcBizEntryID(this.View.Context, moveMtrlEntryIds);
				}
				// As in the prepare-material case, no matches give a target node with no links.
				if (list.IsEmpty<long>())
				{
					trackResult = BillNode.Create(targetFormKey, "", null);
					result = trackResult;
				}
				else
				{
					trackResult = BillNode.Create(targetFormKey, "", null);
					trackResult.AddLinkCopyData((from o in list
					select o.ToString()).ToList<string>());
					result = trackResult;
				}
			}
			return result;
		}

		/// <summary>
		/// Always replaces the node, whatever the incoming trackResult holds. Matching is
		/// case-insensitive through ToUpper, so "prd_pickmtrl" selects the pick lookup.
		/// </summary>
		protected BillNode GetPRDReplacedTrackResultForTransfer(BillNode trackResult, List<long> prdEntryList, string targetFormKey)
		{
			List<string> list = new List<string>();
			string left = targetFormKey.ToUpper();
			bool keyMatches = left == "PRD_RETURNMTRL";
			DynamicObjectCollection source;
			DynamicObjectCollection pickEntryIds;
			DynamicObjectCollection feedEntryIds;
			if (keyMatches)
			{
				source = ReturnMtrServiceHelper.GetRetEntryIdsByPrdEntryIdsForTransfer(this.View.Context, prdEntryList);
				list.AddRange(from z in source
				select ((object)z["FENTRYID"]).ToString());
			}
			else
			{
				// A target other than return, pick or feed material leaves list empty, and the
				// result is a node with no links under that target key.
				keyMatches = (left == "PRD_PICKMTRL");
				if (keyMatches)
				{
					pickEntryIds = PickMtrlServiceHelper.GetPickEntryIdsByPrdEntryIdsForTransfer(this.View.Context, prdEntryList);
					list.AddRange(from z in pickEntryIds
					select ((object)z["FENTRYID"]).ToString());
				}
				else
				{
					keyMatches = (left == "PRD_FEEDMTRL");
					if (keyMatches)
					{
						feedEntryIds = FeedMtrlServiceHelper.GetFeedEntryIdsByPrdEntryIdsForTransfer(this.View.Context, prdEntryList);
						list.AddRange(from z in feedEntryIds
						select ((object)z["FENTRYID"]).ToString());
					}
				}
			}
			trackResult = BillNode.Create(targetFormKey, "", null);
			trackResult.AddLinkCopyData(list);
			return trackResult;
		}

		/// <summary>
		/// Redirects a PPBOM node to PRD_MonEndTransfer. The given entryIds are used directly as
		/// link ids with no lookup, so the caller must supply month-end transfer entry ids.
		/// </summary>
		protected BillNode GetReplacedTrackResult(BillNode trackResult, string targetFormKey, List<long> entryIds)
		{
			BillNode result;
			if (trackResult.FormKey.Equals("PRD_PPBOM", StringComparison.OrdinalIgnoreCase) && targetFormKey.Equals("PRD_MonEndTransfer", StringComparison.OrdinalIgnoreCase))
			{
				trackResult = BillNode.Create("PRD_MonEndTransfer", "", null);
				trackResult.AddLinkCopyData((from o in entryIds
				select o.ToString()).ToList<string>());
				result = trackResult;
			}
			else
			{
				result = trackResult;
			}
			return result;
		}
	}
}

/*
 * Builds a workflow activity-instance object from an approval assignment, gathering its activity,
 * process, history and receivers in one place. ConvertModel takes the explicit assign or falls
 * back to approvalAssign.Assign, then copies the process and activity ids. It converts the process
 * definition only when a process instance with a version is given. It parses the activity's
 * back-link ids into a history map and creates one receiver instance for each receiver. Approval
 * items are indexed by receiver id, and the passed current item takes the place of its stored
 * copy. The receiver that matches the current item becomes CurrentReceiver.
 */
using Kingdee.BOS.Orm.DataEntity;
using Kingdee.BOS.Util;
using Kingdee.BOS.Workflow.Elements;
using Kingdee.BOS.Workflow.Interface;
using Kingdee.BOS.Workflow.Model;
using System;
using System.Collections.Generic;

namespace Kingdee.BOS.Workflow.Assignment
{
	public static class ExApprovalAssign
	{
		/// <summary>
		/// Returns null when there is neither an explicit assign nor an approvalAssign.Assign. An
		/// explicit assign always takes precedence over the one held by approvalAssign.
		/// </summary>
		public static IActivityInstance ConvertModel(this ApprovalAssign approvalAssign, ProcessInst processInst, Assign assign, ApprovalItem currentItem)
		{
			IActivityInstance activityInstance = null;
			if (approvalAssign != null && assign == null)
			{
				assign = approvalAssign.Assign;
			}
			if (assign == null)
			{
				return activityInstance;
			}
			activityInstance = new WfActivityInstance();
			activityInstance.ActivityInstanceId = assign.ActivityInstanceId;
			activityInstance.HistoryActivityIds = new Dictionary<string, int>();
			activityInstance.ProcessInstance = new WfProcessInstance();
			activityInstance.ProcessInstance.ProcessInstanceId = assign.ProcessInstanceId;
			if (processInst != null)
			{
				ProcessDefineVersion processVersion = processInst.ProcessVersion;
				if (processVersion != null)
				{
					activityInstance.ProcessInstance.VersionDefine = processVersion.ProcessDefine.ConvertModel();
				}
			}
			ActivityInst activityInst = assign.ActivityInst;
			if (activityInst != null)
			{
				activityInstance.ActivityName = activityInst.ActivityName;
				activityInstance.ActivityDefineId = activityInst.ActivityDefineId;
				activityInstance.PreviousLineIds = activityInst.PreLineIds.ToIntList(',');
				// BackActInstIds is a comma list of "id:number" pairs. For "a:3,b:x,a:5" the map
				// gets only a→3: b is dropped because "x" fails to parse, and the second a is
				// skipped because the first key is kept.
				string[] array = activityInst.BackActInstIds.Split(new char[]
				{
					','
				}, StringSplitOptions.RemoveEmptyEntries);
				for (int i = 0; i < array.Length; i++)
				{
					string text = array[i];
					int num = 0;
					string[] idParts = text.Split(new char[]
					{
						':'
					}, StringSplitOptions.RemoveEmptyEntries);
					if (idParts.Length >= 2 && int.TryParse(idParts[1], out num) && !activityInstance.HistoryActivityIds.ContainsKey(idParts[0]))
					{
						activityInstance.HistoryActivityIds.Add(idParts[0], num);
					}
				}
			}
			List<IReceiverInstance> list = new List<IReceiverInstance>();
			activityInstance.ReceiverList = list;
			DynamicObjectViewCollection<Receiver> receivers = assign.Receivers;
			// Keyed by receiver id. When several approval items share a receiver, the first one
			// met keeps the slot and the later ones are ignored.
			IDictionary<long, ApprovalItem> dictionary = new Dictionary<long, ApprovalItem>();
			if (receivers != null)
			{
				DynamicObjectViewCollection<ApprovalItem> approvalItems = approvalAssign != null ? approvalAssign.ApprovalItems : null;
				if (approvalItems != null)
				{
					foreach (ApprovalItem current in approvalItems)
					{
						ApprovalItem approvalItem = current;
						// Substituting currentItem gives the receiver the caller's in-memory item
						// rather than the stored item with the same ApprovalItemId.
						if (currentItem != null && currentItem.ApprovalItemId == approvalItem.ApprovalItemId)
						{
							approvalItem = currentItem;
						}
						if (!dictionary.ContainsKey(approvalItem.ReceiverId))
						{
							dictionary.Add(approvalItem.ReceiverId, approvalItem);
						}
					}
				}
				foreach (Receiver receiverItem in receivers)
				{
					IReceiverInstance receiverInstance = new WfReceiverInstance();
					list.Add(receiverInstance);
					receiverInstance.ReceiverInstanceId = receiverItem.Id;
					receiverInstance.ReceiverUserId = (long)receiverItem.ReceiverId;
					receiverInstance.ActivityInstance = activityInstance;
					receiverInstance.TaskTitle = receiverItem.Title;
					if (dictionary.ContainsKey((long)receiverItem.ReceiverId))
					{
						dictionary[(long)receiverItem.ReceiverId].ConvertModel(receiverInstance);
					}
					// Runs after the dictionary item is applied, so the current item's values are
					// written last. If several receivers share the current receiver id, the last
					// of them becomes CurrentReceiver.
					if (currentItem != null && currentItem.ReceiverId == (long)receiverItem.ReceiverId)
					{
						currentItem.ConvertModel(receiverInstance);
						activityInstance.CurrentReceiver = receiverInstance;
					}
				}
			}
			return activityInstance;
		}
	}
}

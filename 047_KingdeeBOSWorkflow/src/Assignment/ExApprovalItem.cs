/*
 * Copies an approval item's completed time, result name and disposition onto a receiver instance,
 * creating one when none is given.
 */
using System.Runtime.CompilerServices;
using Kingdee.BOS.Workflow.Interface;
using Kingdee.BOS.Workflow.Model;

namespace Kingdee.BOS.Workflow.Assignment
{
	public static class ExApprovalItem
	{
		public static IReceiverInstance ConvertModel(this ApprovalItem approvalItem, IReceiverInstance receiverInstance)
		{
			IReceiverInstance receiverInstance2 = receiverInstance;
			// A null approvalItem returns the given instance untouched, possibly null. Otherwise
			// the same instance passed in is updated and returned.
			if (approvalItem != null)
			{
				if (receiverInstance2 == null)
				{
					receiverInstance2 = new WfReceiverInstance();
				}
				receiverInstance2.ActionDate = approvalItem.CompletedTime;
				receiverInstance2.ActionItem = approvalItem.ResultName;
				receiverInstance2.ActionOpinion = approvalItem.Disposition;
			}
			return receiverInstance2;
		}
	}
}

/*
 * Carries the outcome of one network-control request: the success flag, message, conflicting
 * records and the ids involved.
 */
using System.Collections.Generic;

namespace Kingdee.BOS.Core.BaseData.NetworkCtrl
{
	public class AllocationNetworkCtrlResult
	{
		/// <summary>
		/// Only IsNoNeedCtrl is set here. ConflictNetworkCtrlRecords stays null until a caller
		/// assigns it.
		/// </summary>
		public AllocationNetworkCtrlResult()
		{
			this.IsNoNeedCtrl = false;
		}

		public List<AllocationNetworkCtrlRecord> ConflictNetworkCtrlRecords { get; set; }

		public string Message { get; set; }

		public bool IsSuccessed { get; set; }

		public bool IsNoNeedCtrl { get; set; }

		public string AllocationNetworkCtrlId { get; set; }

		public string PKId { get; set; }

		public string ObjectId { get; set; }

		public string LockOBJPKId { get; set; }

		public string NetworkCtrlId { get; set; }
	}
}

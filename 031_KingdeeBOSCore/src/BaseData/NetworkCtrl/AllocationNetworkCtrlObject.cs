/*
 * Describes one object to be placed under allocation network control: its form, primary key,
 * control type, user, orgs and station.
 */
using Kingdee.BOS.Core.Metadata;
using System;

namespace Kingdee.BOS.Core.BaseData.NetworkCtrl
{
	public class AllocationNetworkCtrlObject
	{
		public string Id { get; set; }

		public AllocationNetworkCtrlObject()
		{
			// A new GUID with its hyphens removed, so each instance starts with its own
			// 32-character Id.
			this.Id = Guid.NewGuid().ToString().Replace("-", "");
		}

		public string Number { get; set; }

		public string Name { get; set; }

		public string OperationDesc { get; set; }

		public string MetaObjectId { get; set; }

		public BusinessInfo BaseBusinessInfo { get; set; }

		public string PKId { get; set; }

		public string NetworkCtrlId { get; set; }

		public string Token { get; set; }

		public AllocationNetworkCtrlType NetworkCtrlType { get; set; }

		public long UserId { get; set; }

		public long CreateOrgId { get; set; }

		public long UseOrgId { get; set; }

		public string Station { get; set; }
	}
}

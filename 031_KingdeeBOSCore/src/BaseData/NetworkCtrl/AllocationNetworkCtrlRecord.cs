/*
 * Holds one network-control record. AllocationNetworkCtrlResult lists records of this type as
 * conflicts, each with its ids, token, lock type, user, orgs and station.
 */
namespace Kingdee.BOS.Core.BaseData.NetworkCtrl
{
	public class AllocationNetworkCtrlRecord
	{
		public string Id { get; set; }

		public long UserId { get; set; }

		public string Number { get; set; }

		public string Name { get; set; }

		public string Description { get; set; }

		public string ObjectId { get; set; }

		public string LockOBJPKId { get; set; }

		public string NetworkCtrlId { get; set; }

		public string Token { get; set; }

		public CtrlLockType CtrlType { get; set; }

		public long CreateOrgId { get; set; }

		public long UseOrgId { get; set; }

		public string OBJTagetPKId { get; set; }

		public string CtrlObjectId { get; set; }

		public string Station { get; set; }
	}
}

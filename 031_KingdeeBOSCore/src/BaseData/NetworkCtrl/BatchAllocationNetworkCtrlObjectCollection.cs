/*
 * Narrows the object collection to one form and one control type. The override drops any object
 * whose MetaObjectId differs, ignoring case, from ObjectTypeId, or whose NetworkCtrlType differs.
 * It then passes the rest to the base add, which applies its own PKId and duplicate checks.
 */
using Kingdee.BOS.Util;

namespace Kingdee.BOS.Core.BaseData.NetworkCtrl
{
	public class BatchAllocationNetworkCtrlObjectCollection : AllocationNetworkCtrlObjectCollection
	{
		public string ObjectTypeId { get; set; }

		public AllocationNetworkCtrlType NetworkCtrlType { get; set; }

		/// <summary>
		/// Both filters have public setters, so changing them later affects only later adds, not
		/// objects already stored.
		/// </summary>
		public BatchAllocationNetworkCtrlObjectCollection(string objectTypeId, AllocationNetworkCtrlType networkCtrlType)
		{
			this.ObjectTypeId = objectTypeId;
			this.NetworkCtrlType = networkCtrlType;
		}

		public override void AddNetworkCtrlObject(AllocationNetworkCtrlObject allocationNetworkCtrlObject)
		{
			if (allocationNetworkCtrlObject == null)
			{
				return;
			}
			if (!StringUtils.EqualsIgnoreCase(allocationNetworkCtrlObject.MetaObjectId, this.ObjectTypeId))
			{
				return;
			}
			if (allocationNetworkCtrlObject.NetworkCtrlType != this.NetworkCtrlType)
			{
				return;
			}
			base.AddNetworkCtrlObject(allocationNetworkCtrlObject);
		}
	}
}

/*
 * Keeps network-control objects keyed by their PKId, in a KDDictionaryIgnoreCase. Adds and removes
 * silently ignore null objects and empty keys, and the list getters return fresh snapshots.
 */
using Kingdee.BOS.DataEntity;
using Kingdee.BOS.Util;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

namespace Kingdee.BOS.Core.BaseData.NetworkCtrl
{
	[Serializable]
	public class AllocationNetworkCtrlObjectCollection : IEnumerable<AllocationNetworkCtrlObject>, IEnumerable
	{
		public AllocationNetworkCtrlObjectCollection()
		{
			this._pkIdKeyItems = new KDDictionaryIgnoreCase<AllocationNetworkCtrlObject>();
		}

		/// <summary>
		/// Skips null objects and objects with an empty PKId. When the PKId is already present, the
		/// stored object is kept and the new one is dropped. This method is virtual so that
		/// subclasses can add filters before calling it.
		/// </summary>
		public virtual void AddNetworkCtrlObject(AllocationNetworkCtrlObject allocationNetworkCtrlObject)
		{
			if (allocationNetworkCtrlObject == null)
			{
				return;
			}
			if (StringUtils.IsEmpty(allocationNetworkCtrlObject.PKId))
			{
				return;
			}
			AllocationNetworkCtrlObject allocationNetworkCtrlObject2 = null;
			if (!this._pkIdKeyItems.TryGetValue(allocationNetworkCtrlObject.PKId, out allocationNetworkCtrlObject2))
			{
				this._pkIdKeyItems.Add(allocationNetworkCtrlObject.PKId, allocationNetworkCtrlObject);
			}
		}

		/// <summary>
		/// Removes whatever entry is stored under this object's PKId, even if it is a different
		/// instance with the same key.
		/// </summary>
		public void RemoveNetworkCtrlObject(AllocationNetworkCtrlObject allocationNetworkCtrlObject)
		{
			if (allocationNetworkCtrlObject == null)
			{
				return;
			}
			if (StringUtils.IsEmpty(allocationNetworkCtrlObject.PKId))
			{
				return;
			}
			AllocationNetworkCtrlObject allocationNetworkCtrlObject2 = null;
			if (this._pkIdKeyItems.TryGetValue(allocationNetworkCtrlObject.PKId, out allocationNetworkCtrlObject2))
			{
				this._pkIdKeyItems.Remove(allocationNetworkCtrlObject.PKId);
			}
		}

		public void RemoveByPKId(string pkId)
		{
			if (StringUtils.IsEmpty(pkId))
			{
				return;
			}
			AllocationNetworkCtrlObject allocationNetworkCtrlObject = null;
			if (this._pkIdKeyItems.TryGetValue(pkId, out allocationNetworkCtrlObject))
			{
				this._pkIdKeyItems.Remove(pkId);
			}
		}

		public AllocationNetworkCtrlObject GetNetworkCtrlObject(string pkId)
		{
			if (StringUtils.IsEmpty(pkId))
			{
				return null;
			}
			AllocationNetworkCtrlObject result = null;
			if (this._pkIdKeyItems.TryGetValue(pkId, out result))
			{
				return result;
			}
			return null;
		}

		/// <summary>
		/// Builds a new list each call, so changing the returned list does not touch the
		/// collection.
		/// </summary>
		public List<AllocationNetworkCtrlObject> GetNetworkCtrlObjects()
		{
			return (from c in this._pkIdKeyItems
			select c.Value).ToList<AllocationNetworkCtrlObject>();
		}

		public List<string> GetPKIds()
		{
			return (from c in this._pkIdKeyItems
			select c.Key).ToList<string>();
		}

		/// <summary>
		/// Yields the stored objects in the dictionary's own enumeration order, without their keys.
		/// </summary>
		public IEnumerator<AllocationNetworkCtrlObject> GetEnumerator()
		{
			foreach (KeyValuePair<string, AllocationNetworkCtrlObject> keyValuePair in this._pkIdKeyItems)
			{
				yield return keyValuePair.Value;
			}
			yield break;
		}

		IEnumerator IEnumerable.GetEnumerator()
		{
			return this.GetEnumerator();
		}

		private KDDictionaryIgnoreCase<AllocationNetworkCtrlObject> _pkIdKeyItems = null;
	}
}

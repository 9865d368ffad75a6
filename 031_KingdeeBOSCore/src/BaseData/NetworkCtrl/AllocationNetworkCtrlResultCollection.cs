/*
 * Keeps network-control results for one object type, keyed by PKId in a KDDictionaryIgnoreCase.
 * Adds filter out results for other object types, and the list getters return fresh snapshots.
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
	public class AllocationNetworkCtrlResultCollection : IEnumerable<AllocationNetworkCtrlResult>, IEnumerable
	{
		/// <summary>
		/// Fixed by the constructor. AddNetworkCtrlResult compares it against each result's
		/// ObjectId.
		/// </summary>
		public string ObjectTypeId { get; private set; }

		public AllocationNetworkCtrlResultCollection(string objectTypeId)
		{
			this._pkIdKeyItems = new KDDictionaryIgnoreCase<AllocationNetworkCtrlResult>();
			this.ObjectTypeId = objectTypeId;
		}

		/// <summary>
		/// A result is skipped when it is null, when its PKId is empty, or when its ObjectId
		/// differs from ObjectTypeId, ignoring case. It is also skipped when its PKId is already
		/// stored, so the first result for a key is kept. For example, in a collection built for
		/// "ABC", a result with ObjectId "abc" is accepted, and one with "ABD" is ignored.
		/// </summary>
		public virtual void AddNetworkCtrlResult(AllocationNetworkCtrlResult allocationNetworkCtrlResult)
		{
			if (allocationNetworkCtrlResult == null)
			{
				return;
			}
			if (StringUtils.IsEmpty(allocationNetworkCtrlResult.PKId))
			{
				return;
			}
			if (!StringUtils.EqualsIgnoreCase(allocationNetworkCtrlResult.ObjectId, this.ObjectTypeId))
			{
				return;
			}
			AllocationNetworkCtrlResult allocationNetworkCtrlResult2 = null;
			if (!this._pkIdKeyItems.TryGetValue(allocationNetworkCtrlResult.PKId, out allocationNetworkCtrlResult2))
			{
				this._pkIdKeyItems.Add(allocationNetworkCtrlResult.PKId, allocationNetworkCtrlResult);
			}
		}

		/// <summary>
		/// Removal looks only at the PKId. It does not apply the ObjectId check that
		/// AddNetworkCtrlResult uses.
		/// </summary>
		public void RemoveNetworkCtrlResult(AllocationNetworkCtrlResult allocationNetworkCtrlResult)
		{
			if (allocationNetworkCtrlResult == null)
			{
				return;
			}
			if (StringUtils.IsEmpty(allocationNetworkCtrlResult.PKId))
			{
				return;
			}
			AllocationNetworkCtrlResult allocationNetworkCtrlResult2 = null;
			if (this._pkIdKeyItems.TryGetValue(allocationNetworkCtrlResult.PKId, out allocationNetworkCtrlResult2))
			{
				this._pkIdKeyItems.Remove(allocationNetworkCtrlResult.PKId);
			}
		}

		public void RemoveByPKId(string pkId)
		{
			if (StringUtils.IsEmpty(pkId))
			{
				return;
			}
			AllocationNetworkCtrlResult allocationNetworkCtrlResult = null;
			if (this._pkIdKeyItems.TryGetValue(pkId, out allocationNetworkCtrlResult))
			{
				this._pkIdKeyItems.Remove(pkId);
			}
		}

		public AllocationNetworkCtrlResult GetNetworkCtrlResult(string pkId)
		{
			if (StringUtils.IsEmpty(pkId))
			{
				return null;
			}
			AllocationNetworkCtrlResult result = null;
			if (this._pkIdKeyItems.TryGetValue(pkId, out result))
			{
				return result;
			}
			return null;
		}

		/// <summary>
		/// Returns a new list on each call, built from the stored values.
		/// </summary>
		public List<AllocationNetworkCtrlResult> GetNetworkCtrlResults()
		{
			return (from c in this._pkIdKeyItems
			select c.Value).ToList<AllocationNetworkCtrlResult>();
		}

		public List<string> GetPKIds()
		{
			return (from c in this._pkIdKeyItems
			select c.Key).ToList<string>();
		}

		/// <summary>
		/// Yields the stored results in the dictionary's enumeration order.
		/// </summary>
		public IEnumerator<AllocationNetworkCtrlResult> GetEnumerator()
		{
			foreach (KeyValuePair<string, AllocationNetworkCtrlResult> keyValuePair in this._pkIdKeyItems)
			{
				yield return keyValuePair.Value;
			}
			yield break;
		}

		IEnumerator IEnumerable.GetEnumerator()
		{
			return this.GetEnumerator();
		}

		private KDDictionaryIgnoreCase<AllocationNetworkCtrlResult> _pkIdKeyItems = null;
	}
}

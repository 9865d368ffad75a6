/*
 * Treats two release rows as equal when form id, inter id, entity key and entry id all match; the
 * hash comes from the row's own GetHashCode.
 */
using Kingdee.BOS.Core.BusinessFlow.ReserveLogic;
using IxbeNo.Core.MFG.PLN.Reserved;
using System.Collections.Generic;

namespace IxbeNo.MFG.PLN.App.MrpModel.PolicyImpl.DSData
{
	public class ReleaseRowCompary : IEqualityComparer<ReleaseRowInfo>
	{
		public bool Equals(ReleaseRowInfo x, ReleaseRowInfo y)
		{
			return x.FormID.Equals(y.FormID) && x.InterID.Equals(y.InterID) && x.EntityKey.Equals(y.EntityKey) && x.EntryID.Equals(y.EntryID);
		}

		public int GetHashCode(ReleaseRowInfo obj)
		{
			return obj.GetHashCode();
		}
	}
}

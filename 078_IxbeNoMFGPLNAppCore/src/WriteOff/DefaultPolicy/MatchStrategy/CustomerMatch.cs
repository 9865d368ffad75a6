/*
 * Treats a zero customer master id on either side as a wildcard; otherwise both sides need the
 * same customer master.
 */
using System;

namespace IxbeNo.MFG.PLN.App.Core.WriteOff.DefaultPolicy.MatchStrategy
{
	public class CustomerMatch : AbstractMatchStrategy
	{
		public override bool Match(WriteOffMatchEventArgs e)
		{
			// For example, 0 and 5 match, and 3 and 5 do not.
			return 0L == e.WObj.CustMasterId || 0L == e.FObj.CustMasterId || object.Equals(e.FObj.CustMasterId, e.WObj.CustMasterId);
		}
	}
}

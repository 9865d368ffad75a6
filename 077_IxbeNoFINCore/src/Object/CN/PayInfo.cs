/*
 * Bundles payment summary figures: two integer counts and three decimal amounts, each starting at
 * zero.
 */
using System;
namespace IxbeNo.FIN.Core.Object.CN
{
	public class PayInfo
	{
		public int NeedSubmitCount
		{
			get;
			set;
		}

		public int NeedPayCount
		{
			get;
			set;
		}

		public decimal PaidAmount
		{
			get;
			set;
		}

		public decimal PayingAmount
		{
			get;
			set;
		}

		public decimal PlanAmount
		{
			get;
			set;
		}
	}
}

/*
 * Bundles receipt summary figures: four integer counts and one decimal ReceivableAmount, each
 * starting at zero.
 */
using System;
namespace IxbeNo.FIN.Core.Object.CN
{
	public class RecInfo
	{
		public int NeedRecCount
		{
			get;
			set;
		}

		public int NeedSubmitCount
		{
			get;
			set;
		}

		public int NeddRecBillCount
		{
			get;
			set;
		}

		public int ReceiptCount
		{
			get;
			set;
		}

		public decimal ReceivableAmount
		{
			get;
			set;
		}
	}
}

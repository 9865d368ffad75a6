/*
 * Two plain carriers. TradeDetailParams holds the account, currency, date and filter values of a
 * transaction detail query, with the dates kept as strings and the ids as longs. WBLogin pairs an
 * id with a description.
 */
using System;

namespace IxbeNo.FIN.Core.Object.WB
{
	public class TradeDetailParams
	{
		public long OrgId { get; set; }
		public string AccNo { get; set; }
		public string Currency { get; set; }
		public string OpenBank { get; set; }
		public string NOName { get; set; }
		public string RequestTime { get; set; }
		public string StartDate { get; set; }
		public string EndDate { get; set; }
		public Int64 AccId { get; set; }
		public Int64 CurrencyId { get; set; }
		public char TransType { get; set; }

		public string FilterString { get; set; }
	}

	public class WBLogin
	{
		public string Id { get; set; }
		public string Description { get; set; }
	}
}

/*
 * Plain result row for a bank balance query, with account, currency and bank fields. Most balance
 * fields are strings, while freezeBalance and onlineBalance are decimals, so the string ones must
 * be parsed before any arithmetic.
 */
using System;

namespace IxbeNo.FIN.Core.Object.WB
{
	public class BalanceQueryResult
	{
		public long AccNoID { get; set; }
		public string AccNo { get; set; }
		public string Currency { get; set; }
		public string CurrentBalance { get; set; }
		public string AvailableBalance { get; set; }
		public string LastDayAvlBalance { get; set; }
		public string OpenBank { get; set; }
		public string NOName { get; set; }
		public string TempTb { get; set; }
		public string balanceDateTime { get; set; }
		public decimal freezeBalance { get; set; }
		public decimal onlineBalance { get; set; }
	}
}

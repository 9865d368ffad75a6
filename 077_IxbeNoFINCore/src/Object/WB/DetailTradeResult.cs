/*
 * Plain row for one bank transaction detail, holding account, counterparty and serial fields, with
 * amounts as decimals and TradeTime as a DateTime.
 */
using System;

namespace IxbeNo.FIN.Core.Object.WB
{
	public class DetailTradeResult
	{
		public string AccNo { get; set; }
		public DateTime TradeTime { get; set; }
		public string Currency { get; set; }
		public string OpenBank { get; set; }
		public string NOName { get; set; }
		public string OppBankNo { get; set; }
		public string OppName { get; set; }
		public string OppOpenBank { get; set; }
		public string OppOpenBankNo { get; set; }
		public string SettleNo { get; set; }
		/// <summary>
		/// Entry and out amounts are two separate fields rather than one signed value, and both
		/// default to zero when not filled.
		/// </summary>
		public Decimal EnterAmount { get; set; }
		public Decimal OutAmount { get; set; }
		public Decimal AvailableBalance { get; set; }

		public string Exp { get; set; }
		public string TempTb { get; set; }
		public string DetailID { get; set; }
	
		public string FlowSerialNo { get; set; }
		public string RqstSerialNo { get; set; }
		public string RspSerialNo { get; set; }
		public string TransType { get; set; }
		/// <summary>
		/// PayOrRecType and IsBankcharge are single chars, so an unfilled value is '\0' rather than
		/// a letter.
		/// </summary>
		public char PayOrRecType { get; set; }
		public string ReceiptNo { get; set; }
		public char IsBankcharge { get; set; }

		public string KDRetFlag { get; set; }
		public string AccountsNo { get; set; }
		public string BusinessNo { get; set; }
		public string GoodsName { get; set; }
		public string BusinessType { get; set; }
		public string BnkSeqNo { get; set; }
		public string Reserveds { get; set; }
		public string Reserved2 { get; set; }
		public string Reserved3 { get; set; }
		/// <summary>
		/// SubAccountType is typed by the SubAccountType enum and holds that enum's zero value
		/// until assigned.
		/// </summary>
		public SubAccountType SubAccountType { get; set; }
		public string SubAccount { get; set; }
		public string RefundNo { get; set; }
		/// <summary>
		/// Fid and UnitTypeId default to 0 when the row is not filled from data.
		/// </summary>
		public long Fid { get; set; }
		public string UnitType { get; set; }
		public long UnitTypeId { get; set; }
	}
}

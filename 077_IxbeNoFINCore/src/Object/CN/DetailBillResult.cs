/*
 * Holds one detailed bill row as public fields: keys, dates, debit, credit and balance amounts in
 * both transaction and local currency, voucher data and counterparty data. Only CreateDate and
 * ApproveDate are nullable, so an unset Date reads as DateTime.MinValue. The char fields such as
 * VchStatus default to the null character, and BillTypeId is the only property.
 */
using System;
namespace IxbeNo.FIN.Core.Object.CN
{
	public class DetailBillResult
	{
		public long CurrencyId;
		public long OrgId;
		public DateTime Date;
		public string BillNo;
		public long Fid;
		public string FormId;
		public long FEntryID;
		public string Desc;
		public long UserId;
		public decimal DebitAmount;
		public decimal CreditAmount;
		public long AcctMasterId;
		public long InAcctMasterId;
		public long AuditorId;
		public DateTime? CreateDate;
		public string SettleNo;
		public long SettleTypeId;
		public decimal BalanceAmount;
		public long DebitCount;
		public long CreditCount;
		public long LocCurrencyId;
		public long LocCurrencyDecimal;
		public string VchGroupName;
		public long VchId;
		public char VchStatus;
		public char VchIsPost;
		public string VchBillNo;
		public decimal DebitAmountLocal;
		public decimal CreditAmountLocal;
		public decimal BalanceAmountLocal;
		public string ContactUnitType;
		public long ContactUnit;
		public long PurposeID;
		public char Blend;
		public long OppositeAccountID;
		public string OppositeAccountName;
		public string OPPOSITEBANKACCOUNT;
		public string OPPOSITECCOUNTNAME;
		public char IsValid;
		public long VchGroupId;
		public DateTime? ApproveDate;

		public string BillTypeId
		{
			get;
			set;
		}

		public DetailBillResult()
		{
		}
	}
}

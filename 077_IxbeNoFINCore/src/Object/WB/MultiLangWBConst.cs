/*
 * Supplies localized message templates for bank submission and audit notices. Each property calls
 * ResManager.LoadKDString on every read, passing a default text, a resource key and the FIN
 * subsystem; nothing is cached. Each text has one {0} slot for the amount, which the caller fills.
 */
using Kingdee.BOS.Resource;
using System;

namespace IxbeNo.FIN.Core.Object.WB
{
	public class MultiLangWBConst
	{
		public string SubmitBankForRecRefund
		{
			get
			{
				return ResManager.LoadKDString("您对收款退款单提交银行,金额{0},", "003281000007801", SubSystemType.FIN);
			}
		}

		public string SubmitBankForPayBill
		{
			get
			{
				return ResManager.LoadKDString("您对付款单提交银行,金额{0},", "003281000007807", SubSystemType.FIN);
			}
		}

		public string AuditForRecRefund
		{
			get
			{
				return ResManager.LoadKDString("您审核的收款退款单,金额{0},", "003281000007804", SubSystemType.FIN);
			}
		}

		public string AuditForPayBill
		{
			get
			{
				return ResManager.LoadKDString("您审核的付款单,金额{0},", "003281000007810", SubSystemType.FIN);
			}
		}

		public string SubmitBankForPaySettleBill
		{
			get
			{
				return ResManager.LoadKDString("您对付款结算单提交银行,金额{0},", "003195000023817", SubSystemType.FIN);
			}
		}

		public string AuditForPaySettleBill
		{
			get
			{
				return ResManager.LoadKDString("您审核的付款结算单,金额{0},", "003195000023818", SubSystemType.FIN);
			}
		}

		public string AuditForLinkPayBill
		{
			get
			{
				return ResManager.LoadKDString("您审核的联动支付单,金额{0},", "003195000039407", SubSystemType.FIN);
			}
		}
	}
}

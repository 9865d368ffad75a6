/*
 * Bundles counts of submittable, failed and unconfirmed transactions with an ErrorLogs collection
 * that stays null until assigned.
 */
using Kingdee.BOS.Orm.DataEntity;
using System;
namespace IxbeNo.FIN.Core.Object.CN
{
	public class EBankInfo
	{
		public int NeedSubmitCount
		{
			get;
			set;
		}

		public int FailTransactionCount
		{
			get;
			set;
		}

		public int UnconfirmedTransactionCount
		{
			get;
			set;
		}

		public DynamicObjectCollection ErrorLogs
		{
			get;
			set;
		}
	}
}

/*
 * Gathers the values for one sales confirmation: organization, settlement type, account, currency
 * and customer keys, the source number and id, amounts, date, comment and an isReceiveAdvance
 * flag. The customer appears twice, as the FCustomer key and as the loaded FCustomerObj, and this
 * class does not keep the two in step.
 */
using Kingdee.BOS;
using Kingdee.BOS.Orm.DataEntity;
using System;
namespace IxbeNo.FIN.Core.Object.CN
{
	public class MobSalesComfirmInfo
	{
		public long FReceiveOrgId
		{
			get;
			set;
		}

		public long FSettleOrgId
		{
			get;
			set;
		}

		public long FSALEORGID
		{
			get;
			set;
		}

		public long FSETTLETYPEID
		{
			get;
			set;
		}

		public long FACCOUNTID
		{
			get;
			set;
		}

		public DynamicObject FCustomerObj
		{
			get;
			set;
		}

		public long FCustomer
		{
			get;
			set;
		}

		public string fSrcNumber
		{
			get;
			set;
		}

		public long fSrcId
		{
			get;
			set;
		}

		public long FCURRENCYID
		{
			get;
			set;
		}

		public decimal FPayAmount
		{
			get;
			set;
		}

		public decimal FLongShortAmount
		{
			get;
			set;
		}

		public DateTime FDate
		{
			get;
			set;
		}

		public string FComment
		{
			get;
			set;
		}

		public bool isReceiveAdvance
		{
			get;
			set;
		}
	}
}

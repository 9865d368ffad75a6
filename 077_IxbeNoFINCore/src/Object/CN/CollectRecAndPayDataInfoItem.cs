/*
 * Describes one detail line held in CollectRecAndPayDataInfo.infoItems: a settlement type key,
 * bank and opposite-bank account fields, region names, three decimal amounts and a due date, all
 * as plain auto-properties.
 */
using Kingdee.BOS;
using System;
namespace IxbeNo.FIN.Core.Object.CN
{
	public class CollectRecAndPayDataInfoItem
	{
		public long settleType
		{
			get;
			set;
		}

		public string bankActNo
		{
			get;
			set;
		}

		public string bankname
		{
			get;
			set;
		}

		public string oppoBankName
		{
			get;
			set;
		}

		public string oppoBankActName
		{
			get;
			set;
		}

		public string oppoBankActNo
		{
			get;
			set;
		}

		public string provinceName
		{
			get;
			set;
		}

		public string cityName
		{
			get;
			set;
		}

		public string distryName
		{
			get;
			set;
		}

		public decimal recOrPayAmt
		{
			get;
			set;
		}

		public decimal payableAmt
		{
			get;
			set;
		}

		public decimal relatepayAmt
		{
			get;
			set;
		}

		public DateTime fdueDate
		{
			get;
			set;
		}
	}
}

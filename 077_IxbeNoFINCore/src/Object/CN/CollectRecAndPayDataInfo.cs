/*
 * Groups one collection or payment summary record: display names for customer, currency,
 * organizations, group, person and department, plus the date, amount, form id, business type and
 * contact data. Its detail lines are kept in infoItems. Every member is a plain auto-property with
 * no validation.
 */
using Kingdee.BOS;
using System;
using System.Collections.Generic;
namespace IxbeNo.FIN.Core.Object.CN
{
	public class CollectRecAndPayDataInfo
	{
		public string customeName
		{
			get;
			set;
		}

		public string currencyNo
		{
			get;
			set;
		}

		public string currencyName
		{
			get;
			set;
		}

		public string payOrgName
		{
			get;
			set;
		}

		public string settleOrgName
		{
			get;
			set;
		}

		public string purOrSaleOrgName
		{
			get;
			set;
		}

		public DateTime Date
		{
			get;
			set;
		}

		public string purOrSaleGroupName
		{
			get;
			set;
		}

		public string purOrSalerName
		{
			get;
			set;
		}

		public decimal payOrRecAmt
		{
			get;
			set;
		}

		public string purOrSaleDeptName
		{
			get;
			set;
		}

		public string billtypeName
		{
			get;
			set;
		}

		public string FormId
		{
			get;
			set;
		}

		public int businessType
		{
			get;
			set;
		}

		public string contactType
		{
			get;
			set;
		}

		public string contactName
		{
			get;
			set;
		}

		public string payOrRecType
		{
			get;
			set;
		}

		public string payOrgRecName
		{
			get;
			set;
		}

		/// <summary>
		/// Null until a caller assigns a list; items cannot be added before one is created.
		/// </summary>
		public List<CollectRecAndPayDataInfoItem> infoItems
		{
			get;
			set;
		}
	}
}

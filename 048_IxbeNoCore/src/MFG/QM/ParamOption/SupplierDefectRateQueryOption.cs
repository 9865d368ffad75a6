/*
 * Holds the filter inputs for a supplier defect rate query: organizations, a date range, one
 * supplier and one workshop, a material range by id and by number, and lists of business types,
 * bill statuses and QC statuses. The constructor creates only BaseQueryOption and OrgIds, so the
 * three string lists start null.
 */
using Kingdee.BOS.Orm.DataEntity;
using IxbeNo.Core.MFG.EnumConst;
using System;
using System.Collections.Generic;

namespace IxbeNo.Core.MFG.QM.ParamOption
{
	public class SupplierDefectRateQueryOption
    {
		public SupplierDefectRateQueryOption()
		{
			this.BaseQueryOption = new QueryOption();
			this.OrgIds = new List<long>();
		}

		public QueryOption BaseQueryOption { get; set; }

		public List<long> OrgIds { get; set; }

		public DateTime BeginDate { get; set; }

		public DateTime EndDate { get; set; }

		public long SupplierId { get; set; }

		public long WorkShopId { get; set; }
		
		public long BeginMaterialId { get; set; }

		public long EndMaterialId { get; set; }

		public List<string> BusinessType { get; set; }

		public List<string> BillStatus { get; set; }

		public List<string> QCStatus { get; set; }

        /// <summary>
        /// 开始物料编码
        /// </summary>
        public string BeginMaterialNumber { get; set; }

        /// <summary>
        /// 结束物料编码
        /// </summary>
        public string EndMaterialNumber { get; set; }
	}
}

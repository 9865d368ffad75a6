/*
 * Holds the filter inputs for a material defect rate query: organizations, a date range, supplier
 * and workshop ranges given by id and by number, one material, and lists of business types, bill
 * statuses and QC statuses. The constructor creates BaseQueryOption and an empty OrgIds, so those
 * two are never null on a new object. BusinessType, BillStatus and QCStatus stay null until a
 * caller sets them.
 */
using Kingdee.BOS.Orm.DataEntity;
using IxbeNo.Core.MFG.EnumConst;
using System;
using System.Collections.Generic;

namespace IxbeNo.Core.MFG.QM.ParamOption
{
	public class MtrlDefectRateQueryOption
    {
		public MtrlDefectRateQueryOption()
		{
			this.BaseQueryOption = new QueryOption();
			this.OrgIds = new List<long>();
		}

		public QueryOption BaseQueryOption { get; set; }

		public List<long> OrgIds { get; set; }

		public DateTime BeginDate { get; set; }

		public DateTime EndDate { get; set; }

		public long BeginSupplierId { get; set; }

		public long EndSupplierId { get; set; }

		public long BeginWorkShopId { get; set; }

		public long EndWorkShopId { get; set; }

		public long MaterialId { get; set; }

		public List<string> BusinessType { get; set; }

		public List<string> BillStatus { get; set; }

		public List<string> QCStatus { get; set; }

		public long MasterId { get; set; } //界面选择的是供应商时为供应商组织ID，界面选择的是客户时为客户ID

        /// <summary>
        /// 开始供应商编码
        /// </summary>
        public string BeginSupplierNumber { get; set; }

        /// <summary>
        /// 结束供应商编码
        /// </summary>
        public string EndSupplierNumber { get; set; }

        /// <summary>
        /// 开始车间编码
        /// </summary>
        public string BeginWorkShopNumber { get; set; }

        /// <summary>
        /// 结束车间编码
        /// </summary>
        public string EndWorkShopNumber { get; set; }

	}
}

/*
 * Holds the filter inputs for a supplier query. These are organizations and inspection
 * organizations, a date range, supplier and material ranges given both by id and by number,
 * business types and bill statuses, a summary basis and an only-sum-rows flag. The constructor
 * creates BaseQueryOption, OrgIds and InspectOrgIds, so those three are never null on a new
 * object. BusinessType and BillStatus stay null until set.
 */
using Kingdee.BOS.Orm.DataEntity;
using IxbeNo.Core.MFG.EnumConst;
using System;
using System.Collections.Generic;

namespace IxbeNo.Core.MFG.QM.ParamOption
{
	public class SupQueryOption
    {
		public SupQueryOption()
		{
			this.BaseQueryOption = new QueryOption();
			this.OrgIds = new List<long>();
            this.InspectOrgIds = new List<long>();
		}

		public QueryOption BaseQueryOption { get; set; }

		public List<long> OrgIds { get; set; }


        public List<long> InspectOrgIds { get; set; }

		public DateTime BeginDate { get; set; }

		public DateTime EndDate { get; set; }

		/// <summary>
		/// The id range and the number range are separate members, and nothing in this class keeps
		/// them in step.
		/// </summary>
		public long BeginSupplierId { get; set; }

		public long EndSupplierId { get; set; }
		
		public long BeginMaterialId { get; set; }

		public long EndMaterialId { get; set; }

		public List<string> BusinessType { get; set; }

		public List<string> BillStatus { get; set; }

        /// <summary>
        /// 开始供应商编码
        /// </summary>
        public string BeginSupplierNumber { get; set; }

        /// <summary>
        /// 结束供应商编码
        /// </summary>
        public string EndSupplierNumber { get; set; }

        /// <summary>
        /// 开始物料编码
        /// </summary>
        public string BeginMaterialNumber { get; set; }

        /// <summary>
        /// 结束物料编码
        /// </summary>
        public string EndMaterialNumber { get; set; }

        /// <summary>
        /// 统计口径
        /// </summary>
        public string SummaryBasis { get; set; }

        /// <summary>
        /// 只显示汇总行
        /// </summary>
        public bool IsOnlySumRow { get; set; }
    }
}

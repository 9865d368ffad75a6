/*
 * Holds the filter inputs for a workshop query. These are organizations and inspection
 * organizations, a date range, workshop and material ranges given both by id and by number, bill
 * statuses, a summary basis and an only-sum-rows flag. The constructor creates BaseQueryOption,
 * OrgIds and InspectOrgIds, so those three are never null on a new object. BillStatus stays null
 * until set.
 */
using Kingdee.BOS.Orm.DataEntity;
using IxbeNo.Core.MFG.EnumConst;
using System;
using System.Collections.Generic;

namespace IxbeNo.Core.MFG.QM.ParamOption
{
	public class WShopQueryOption
    {
		public WShopQueryOption()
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
		public long BeginWorkShopId { get; set; }

		public long EndWorkShopId { get; set; }

		public long BeginMaterialId { get; set; }

		public long EndMaterialId { get; set; }

		public List<string> BillStatus { get; set; }

        /// <summary>
        /// 开始车间编码
        /// </summary>
        public string BeginWorkShopNumber { get; set; }

        /// <summary>
        /// 结束车间编码
        /// </summary>
        public string EndWorkShopNumber { get; set; }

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

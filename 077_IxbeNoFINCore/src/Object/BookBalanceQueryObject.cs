using System;
using System.Collections.Generic;

namespace IxbeNo.FIN.Core.Object
{
    /// <summary>
    /// The range is a pair of year and period. Order compares year first, so 2023/12 comes before
    /// 2024/1.
    /// </summary>
    [Serializable]
    public class BookBalanceQueryObject
    {
        /// <summary>
        /// 账簿LIST
        /// </summary>
        public List<long> LstBookId { get; set; }

        /// <summary>
        /// 起始年
        /// </summary>
        public int BeginYear { get; set; }

        /// <summary>
        /// 起始期间
        /// </summary>
        public int BeginPeriod { get; set; }

        /// <summary>
        /// 结束年
        /// </summary>
        public int EndYear { get; set; }

        /// <summary>
        /// 结束期间
        /// </summary>
        public int EndPeriod { get; set; }

        /// <summary>
        /// 科目ID列表
        /// </summary>
        public List<long> LstAccountId { get; set; }

        /// <summary>
        /// 是否取得数量
        /// </summary>
        public bool IsContainQty { get; set; }

        /// <summary>
        /// 科目(含数量)ID列表
        /// </summary>
        public List<long> LstAccountQtyId { get; set; }
    }
}

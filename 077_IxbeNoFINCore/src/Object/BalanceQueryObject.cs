using System;
using System.Collections.Generic;

namespace IxbeNo.FIN.Core.Object
{
    /// <summary>
    /// A period-based query. Every list is null until assigned, and the range is compared year
    /// first, then period.
    /// </summary>
    [Serializable]
    public class BalanceQueryObject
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
        /// 辅助账
        /// </summary>
        public List<long> LstDetailId { get; set; }

        /// <summary>
        /// 币别列表
        /// </summary>
        public List<long> LstCurrencyId { get; set; }

        /// <summary>
        /// 是否包含未过账(查询科目余额时,通常设置为true:按当前仓储状态的所有账套累计额来求的余额)
        /// </summary>
        public bool IsIncludeUnPost { get; set; }

        /// <summary>
        /// 期初余额包含调整期间(true:取自然月+月末调整期数据;false:只取自然月数据)
        /// </summary>
        public bool IsContainAdjustPeriod { get; set; }
    }

    /// <summary>
    /// 科目余额查询对象【按日期】
    /// </summary>
    [Serializable]
    public class BalanceQueryObjectByDate
    {
        /// <summary>
        /// 账簿LIST
        /// </summary>
        public List<long> LstBookId { get; set; }

        /// <summary>
        /// 起始日期
        /// </summary>
        public DateTime BeginDate { get; set; }

        /// <summary>
        /// 结束日期
        /// </summary>
        public DateTime EndDate { get; set; }

        /// <summary>
        /// 科目ID列表
        /// </summary>
        public List<long> LstAccountId { get; set; }

        /// <summary>
        /// 辅助账
        /// </summary>
        public List<long> LstDetailId { get; set; }

        /// <summary>
        /// 币别列表
        /// </summary>
        public List<long> LstCurrencyId { get; set; }

        /// <summary>
        /// 是否包含未过账(查询科目余额时,通常设置为true:按当前仓储状态的所有账套累计额来求的余额)
        /// </summary>
        public bool IsIncludeUnPost { get; set; }

        /// <summary>
        /// 期初余额包含调整期间(true:取自然月+月末调整期数据;false:只取自然月数据)
        /// </summary>
        public bool IsContainAdjustPeriod { get; set; }
    }

}

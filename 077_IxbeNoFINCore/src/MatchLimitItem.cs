namespace IxbeNo.FIN.Core
{
    /// <summary>
    /// 认领匹配条件影响预测匹配结果的子项单位
    /// </summary>
    public class MatchLimitItem
    {

        /// <summary>
        /// -1 means no limit is set, so zero remains a real limit amount.
        /// </summary>
        public MatchLimitItem()
        {
            LimitAmount = -1;
        }


        /// <summary>
        /// 单据_分录_ID
        /// </summary>
        public long EntryID { get; set; }

        /// <summary>
        /// 下推之前的单据分录ID
        /// </summary>
        public long SrcEntryID { get; set; }

        /// <summary>
        /// 匹配项的快速匹配条件
        /// </summary>
        public decimal LimitAmount { get; set; }


        /// <summary>
        /// 单据_主表_ID
        /// </summary>
        public long Fid { get; set; }

        /// <summary>
        /// 下推前的单据_主表_ID
        /// </summary>
        public long SrcFid { get; set; }
    }
}

namespace Kingdee.BOS.Core.NotePrint
{
    /// <summary>
    /// 账簿连续打印的一份报表：所在账簿号、账簿上的起止页码及标题
    /// </summary>
    public class MoveRptPrintData
    {
        /// <summary>
        /// 打印记录
        /// </summary>
        public long RecordId { get; set; }

        /// <summary>
        /// 账簿号
        /// </summary>
        public int BookNumber { get; set; }

        /// <summary>
        /// 账簿上的起始页码
        /// </summary>
        public int StartPageNumber { get; set; }

        /// <summary>
        /// 账簿上的终止页码
        /// </summary>
        public int EndPageNumber { get; set; }

        public string Title { get; set; }
    }
}

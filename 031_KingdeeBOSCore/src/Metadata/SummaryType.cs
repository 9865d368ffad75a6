namespace Kingdee.BOS.Core.Metadata
{
    /// <summary>
    /// These are integer codes for the summary types. NONE_VALUE is -1.
    /// </summary>
    public class SummaryType
    {
        /// <summary>
        /// 求和
        /// </summary>
        public const int SUM_VALUE = 1;

        /// <summary>
        /// 统计个数
        /// </summary>
        public const int COUNT_VALUE = 2;

        /// <summary>
        /// 最大值
        /// </summary>
        public const int MAX_VALUE = 3;

        /// <summary>
        /// 最小值
        /// </summary>
        public const int MIN_VALUE = 4;

        /// <summary>
        /// 平均值
        /// </summary>
        public const int AVERAGE_VALUE = 5;

        /// <summary>
        /// 不统计
        /// </summary>
        public const int NONE_VALUE = 0 - 1;

        /// <summary>
        /// 大数据求和
        /// </summary>
        public const int BIGSUM_VALUE = 6;


        /// <summary>
        /// 获取统计类型名称
        /// </summary>
        /// <param name="summaryType"></param>
        /// <returns></returns>
        public static string GetSummaryTypeName(int summaryType)
        { 
            // Only sum, max, min and average have names. COUNT_VALUE, BIGSUM_VALUE, NONE_VALUE and
            // any unknown code all map to "none".
            switch(summaryType)
            {
                case SUM_VALUE:
                    return "sum";

                case MAX_VALUE:
                    return "max";

                case MIN_VALUE:
                    return "min";

                case AVERAGE_VALUE:
                    return "average";

                default:
                    return "none";
            }
        }
    }
}

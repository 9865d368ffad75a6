namespace Kingdee.BOS.NotePrinting.Export.ToPDF.Utils
{
    /// <summary>
    /// Rounds a value to a fixed number of decimals by formatting it and parsing it back.
    /// </summary>
    internal static class MathExtension
    {
        /// <summary>
        /// 1位小数
        /// </summary>
        private const string strNum1 = "0.0";

        /// <summary>
        /// 2位小数
        /// </summary>
        private const string strNum2 = "0.00";

        /// <summary>
        /// 3位小数
        /// </summary>
        private const string strNum3 = "0.000";

        /// <summary>
        /// 4位小数
        /// </summary>
        private const string strNum4 = "0.0000";

        /// <summary>
        /// 保留有效小数
        /// </summary>
        /// <param name="value">double类型</param>
        /// <param name="num">保留小数位数</param>
        /// <returns></returns>
        /// <summary>
        /// DIP to point as an extension (GraphicsDpi.DIPToPoint), the form the page model calls.
        /// </summary>
        public static double DIPToPoint(this double value)
        {
            return GraphicsDpi.DIPToPoint(value);
        }

        public static double ToFixed(this double value, int num)
        {
            string strNum = string.Empty;
            switch (num)
            {
                case 1:
                    strNum = strNum1;
                    break;
                case 2:
                    strNum = strNum2;
                    break;
                case 3:
                    strNum = strNum3;
                    break;
                case 4:
                    strNum = strNum4;
                    break;
                default:
                    // For any other count, builds the pattern with that many zeros; for example, 5
                    // gives "0.00000". A count of 0 gives "0." and rounds to a whole number.
                    strNum = "0.".PadRight(num + 2, '0');
                    break;
            }
            // Both formatting and parsing use the current culture, so they stay consistent with
            // each other.
            return double.Parse(value.ToString(strNum));
        }
    }
}

/*
 * Cleans user-supplied sheet names so Excel will accept them and keeps a row-count limit constant.
 * GetValidSheetName is called by ExcelBuildParameter before a sheet is registered.
 */
using System.Linq;
using Kingdee.BOS.Util;

namespace Kingdee.BOS.Excel
{
    internal static class ExcelTool
    {
        /// <summary>
        /// Excel 2010 中每个sheet的行数最大为1048576，列数最大为16384
        /// </summary>
        public const int Excel2010MaxCount = 1000000;

        /// <summary>
        /// Sheet名称中不允许出现的字符
        /// </summary>
        private static readonly string[] IllegalExcelSheetName = { ":", "：", @"\", "/", "?", "？", "*", "[", "]", "'" };

        /// <summary>
        /// 获取Excel的Sheet名称，已经过滤了非法字符
        /// </summary>
        /// <param name="sheetName"></param>
        /// <returns></returns>
        public static string GetValidSheetName(string sheetName)
        {
            var result = "Sheet1";
            sheetName = sheetName.Trim();
            if (ObjectUtils.IsNullOrEmptyOrWhiteSpace(sheetName))
            {
                return result;
            }
            // Each listed string is removed in turn, so "A/B:C" becomes "ABC". A name made only of
            // these characters falls back to "Sheet1".
            sheetName = IllegalExcelSheetName
                .Aggregate(
                    sheetName,
                    (current, t) => current.Replace(t, string.Empty));
            if (ObjectUtils.IsNullOrEmptyOrWhiteSpace(sheetName))
            {
                return result;
            }

            // 超过31个字符的长度后，取后面的部分
            if (sheetName.Length > 31)
            {
                // Only the last 31 characters are kept. For a 40-character name, this is
                // Substring(9, 31).
                sheetName = sheetName.Substring(sheetName.Length - 31, 31);
            }

            return sheetName;
        }
    }
}

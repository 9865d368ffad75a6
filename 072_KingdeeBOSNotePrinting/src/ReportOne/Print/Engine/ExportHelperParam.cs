/*
 * Settings for an export helper: the print cache manager and a culture LCID, which the constructor
 * defaults to 2052, the Windows LCID for Simplified Chinese (PRC).
 */
using Kingdee.BOS.NotePrinting.Framework.PrintImpl;

namespace Kingdee.BOS.NotePrinting.ReportOne.Print.Engine
{
    public sealed class ExportHelperParam
    {
        /// <summary>
        /// 缓存管理器
        /// </summary>
        public PrintCacheManager PrintCacheManager { get; set; }
        /// <summary>
        /// Language LCID
        /// </summary>
        public int CultureLanguage { get; set; }

        public ExportHelperParam()
        {
            CultureLanguage = 2052;
        }
    }
}

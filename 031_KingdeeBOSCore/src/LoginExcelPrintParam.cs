using System;
using Kingdee.BOS.Core.NotePrint;
using Kingdee.BOS.JSON;

namespace Kingdee.BOS.Core
{
    /// <summary>
    /// Excel打印指令参数: what the local print service is asked to do, for which form page, with
    /// the print data.
    /// </summary>
    public class LoginExcelPrintParam
    {
        /// <summary>
        /// 打印动作
        /// </summary>
        public ExcelPrintAction ActionType { get; set; }

        /// <summary>
        /// 业务对象标识
        /// </summary>
        public string FormId { get; set; }

        /// <summary>
        /// 页面标识
        /// </summary>
        public string PageId { get; set; }

        /// <summary>
        /// 发起指令的操作
        /// </summary>
        public string ActionNumber { get; set; }

        /// <summary>
        /// 打印数据
        /// </summary>
        public JSONObject PrintParam { get; set; }
    }
}

using System;

namespace Kingdee.BOS.Core.NotePrint
{
    /// <summary>
    /// Who printed a record and when; Printer holds a user id.
    /// </summary>
    public class PrintUpdateInfo
    {
        /// <summary>
        /// 打印日期
        /// </summary>
        public DateTime PrintDateTime { get; set; }

        /// <summary>
        /// 打印人
        /// </summary>
        public long Printer { get; set; }
    }
}

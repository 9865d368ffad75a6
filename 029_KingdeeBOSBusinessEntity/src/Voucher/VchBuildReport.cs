/*
 * Report on voucher generation for one business bill. Header fields identify the bill type, id and
 * number, the user and the operation date, and Entry collects pairs of form key and message.
 */
using System;
using System.Collections.Generic;
namespace Kingdee.BOS.BusinessEntity.Voucher
{
    /// <summary>
    /// 凭证生成报告
    /// </summary>
    public class VchBuildReport
    {
        /// <summary>
        /// Entry starts as an empty list, so callers can add rows without a null check.
        /// </summary>
        public VchBuildReport()
        {
            Entry = new List<VchBuildReportEntry>();
        }
        public string BillType { get; set; }

        public long FID { get; set; }

        public string BillNo { get; set; }

        public long UserID { get; set; }

        public DateTime OpDate { get; set; }

        public List<VchBuildReportEntry> Entry { get; set; }
    }

    public class VchBuildReportEntry
    {
        /// <summary>
        /// 凭证表单ID
        /// </summary>
        public string BizBillFormKey { get; set; }
        /// <summary>
        /// 错误信息
        /// </summary>
        public string Message { get; set; }
    }
}

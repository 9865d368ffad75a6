/*
 * Carries the user, report and sheet details for one print. UserPrintSetting uses IsSample,
 * SheetId and SheetSampleId to choose which saved setting to load, and the header parser reads the
 * caption, sheet name, user name and auditor as keyword values.
 */
using System;

namespace Kingdee.BOS.WinForm.SoldeRelCtl
{
    /// <summary>
    /// 打印上下文
    /// </summary>
    public class PrintContext
    {
        public long UserId
        {
            get;
            set;
        }
        public string UserName
        {
            get;
            set;
        }
        public Guid ReportId { get; set; }
        public string ReportName { get; set; }
        public string ReportCaption { get; set; }
        public Guid SheetId { get; set; }
        public bool IsSample { get; set; }
        public Guid SheetSampleId { get; set; }
        public string SheetName { get; set; }
        public string Auditor { get; set; }
    }
}

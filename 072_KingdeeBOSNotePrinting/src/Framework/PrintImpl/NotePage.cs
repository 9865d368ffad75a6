/*
 * Holds one rendered page: its XAML, runtime model and print info, plus the bill, template, job
 * item and sequence identifiers that tie the page to its source.
 */
using Kingdee.BOS.NotePrinting.ReportOne.Print.Common;
using Kingdee.BOS.NotePrinting.ReportOne.Print.Engine;

namespace Kingdee.BOS.NotePrinting.Framework.PrintImpl
{
    public class NotePage
    {
        public string Xaml;

        public RuntimeModel RuntimeModel;

        public R1PrintInfo R1PrintInfo;

        /// <summary>
        /// 满足财年会计年度需求,所以每个打印数据包含单据的标识,但在打印机保存时需要剔除掉
        /// </summary>
        public string BillId;

        /// <summary>
        /// 业务类型的打印优化之后,需要知道打印数据是来自哪个模板,所以每个打印数据存储模板标识,
        /// 但在打印机保存打印数据时需要剔除掉
        /// </summary>
        public string TemplateId;

        public int Index;

        /// <summary>
        /// A 1-based number across the whole print, set from NotePrintPageCount when pages are
        /// written to cross-site files.
        /// </summary>
        public int PageSeq;

        public string PrintJobItemId;
    }
}

using System;
using Kingdee.BOS.Core.Report;

namespace Kingdee.BOS.NotePrinting.Framework.PrintImpl
{
    /// <summary>
    /// Runtime parameters of printing a moving report into books: the title expression, the record
    /// printed, and the check whether a book still takes a report's pages (a book holds
    /// bookTotalPage pages, else the parameter's BookPageLimit; an empty book always takes the
    /// report, so a report is never split and never left out).
    /// </summary>
    public class MoveRptPrintParamRuntime
    {
        public MoveRptPrintParamRuntime(MoveRptPrintParam param, int bookTotalPage)
        {
            this.TitleExpression = param.TitleExpression;
            int limit = bookTotalPage > 0 ? bookTotalPage : param.BookPageLimit;
            this.CheckPageSizeDelegate = (bookIdx, pageUseCount, pageCount) =>
                limit <= 0 || pageUseCount == 0 || pageUseCount + pageCount <= limit;
        }

        public string TitleExpression { get; private set; }

        public long RecordId { get; set; }

        /// <summary>
        /// (book index, pages already used in it, pages of the report) → whether the report fits.
        /// </summary>
        public Func<int, int, int, bool> CheckPageSizeDelegate { get; private set; }
    }
}

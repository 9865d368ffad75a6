/*
 * Chooses the print implementation for a NotePrintImplement by the type of its PrintView. System
 * report views get SysRptPrintImpl, list or bill views get BillPrintImpl, and any other view gets
 * null, which the callers skip. The overload without a print job serves the cross-template path
 * and covers list and bill views only.
 */
using Kingdee.BOS.NotePrinting.Framework.PrintImpl;
using Kingdee.BOS.Core.DynamicForm.PlugIn;
using Kingdee.BOS.NotePrinting.Resources;
using Kingdee.BOS.Core.Metadata;
using Kingdee.BOS.Core.NotePrint;
using Kingdee.BOS.NotePrinting.Util;
using Kingdee.BOS.Core.Enums;
using Kingdee.BOS.NotePrinting.ReportOne.Common;
using Kingdee.BOS.Util;
using Kingdee.BOS.Core.DynamicForm;
using Kingdee.BOS.NotePrinting.ReportOne;
using Kingdee.BOS.Core.Report;
using Kingdee.BOS.Core.List;
using Kingdee.BOS.Core.Bill;

namespace Kingdee.BOS.NotePrinting.Framework.PrintImpl
{
    /// <summary>
    /// 打印实现类工厂
    /// </summary>
    static class PrintImplFactory
    {
        /// <summary>
        /// 得到打印实现对象
        /// </summary>
        /// <param name="printImpl">打印实现上下文</param>
        /// <returns>打印实现对象描述</returns>
        public static AbstractPrintImpl GetPrintImplObj(NotePrintImplement printImpl, PrintJob printJob)
        {
            // 如果是系统报表
            if (printImpl.PrintView is ISysReportView)
            {
                // The system report check runs first, so a view that is both a system report and a
                // list or bill view gets SysRptPrintImpl.
                return new SysRptPrintImpl(printImpl, printJob);
            }
            // 如果是列表或单据视图
            else if (printImpl.PrintView is IListView || printImpl.PrintView is IBillView)
            {
                return new BillPrintImpl(printImpl, printJob);
            }
            return null;
        }

        /// <summary>
        /// 得到打印实现对象
        /// </summary>
        public static AbstractPrintImpl GetPrintImplObj(NotePrintImplement printImpl)
        {
            if (printImpl.PrintView is IListView || printImpl.PrintView is IBillView)
            {
                // Built without a job, because the cross-template path prints all jobs through
                // this single object.
                return new BillPrintImpl(printImpl);
            }
            return null;
        }

    }
}

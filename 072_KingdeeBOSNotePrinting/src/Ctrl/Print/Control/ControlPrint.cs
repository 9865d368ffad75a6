/*
 * Entry point for printing a job through a KDPrinter. print checks that the job has tasks and then
 * calls doPrint in normal mode. The test methods run doPrint on the printer's current job in
 * single or multi-paper test mode. A cancel flag is cleared at the start of each run, set by
 * cancel and read by isCancel, and papers are fetched by index from the printer's job.
 */
using System.Drawing.Printing;
using System.Windows.Forms;

using Kingdee.BOS.NotePrinting.Ctrl.Print.Config.UI;
using Kingdee.BOS.NotePrinting.Ctrl.Print.PrintJob;
using Kingdee.BOS.NotePrinting.Ctrl.Print.UI.Component;

namespace Kingdee.BOS.NotePrinting.Ctrl.Print.Control
{
    /// <summary>
    /// <p>控件打印类，两种打印方式：各个页面完全一样，各个页面不完全一样。</p>
    /// </summary>
    public class ControlPrint
    {
        /// <summary>
        /// Mode values passed to doPrint as isTestPrint.
        /// </summary>
        public static int NORMAL_PRINT = 0;
        public static int TEST_SINGLE = 1;
        public static int TEST_MULTI = 2;

        private KDPrinter printer;

        /*
         * 打印提示信息
         */
        private Form printingPrompt;
        private System.Windows.Forms.Label promptPanel;

        private int pageCount;
        private bool _isCancel = false;

        public ControlPrint(KDPrinter ctrlprint)
        {
            this.printer = ctrlprint;
        }

        /// <summary>
        /// <p>这个函数包含了打印提示等东西，方便调用的。</p>
        /// <p>如果没有特殊要求，指定打印任务列表，修改几个参数就可以了!!</p>
        /// <p>指定打印任务列表并不包括设置打印任务列表的名字。</p>
        /// <p>客户端打印入口</p>
        /// </summary>
        public void print(IPrintJob printJob)
        {
            if (canPaint(printJob))
            {
                _isCancel = false;
                // Normal printing passes 0 copies; the test modes pass 1 or the caller's count.
                doPrint(printJob, NORMAL_PRINT, 0);
            }
        }


        protected void doPrint(IPrintJob mulContent, int isTestPrint, int copies)
        { }

        public void doPrintTest()
        {
            _isCancel = false;
            doPrint(printer.GetPrintJob(), TEST_SINGLE, 1);
        }

        /*
         * 测试多页
         */
        public void doMultiPaperPrintTest(int copies)
        {
            _isCancel = false;
            doPrint(printer.GetPrintJob(), TEST_MULTI, copies);
        }

        /*
   * 访问打印任务中的每个页面
   */
        protected bool canPaint(IPrintJob printJob)
        {
            // print skips a null job, or one with no tasks, without reporting anything.
            if (printJob == null)
            {
                return false;
            }
            if (printJob.GetTaskCount() <= 0)
            {
                return false;
            }

            return true;
        }

        public Paper getPaper(int index)
        {
            // AbstractExport.export calls this with 0, 1, 2, … and stops at the first null result.
            Paper paper = printer.GetPrintJob().GetPaper(index);
            if (paper != null && printer.isDynamicPaper())
            {
            }
            return paper;
        }

        public KDPrinter getJob()
        {
            return printer;
        }


        private void showPrintingPrompt()
        {
        }

        /// <summary>
        /// <p>异步打印要求打印提示界面做的显示工作</p>
        /// </summary>
        public void updatePrintingPrompt(int res, int pageIndex)
        {
           
        }

        public bool isCancel()
        {
            return _isCancel;
        }

        public void cancel()
        {
            _isCancel = true;
        }

        public Paper getTestPaper(bool testType)
        {
            return printer.GetPrintJob().GetTestPaper(testType);
        }
    }
}

/*
 * Template for exporting a printer's papers. export calls begin, then exportPaper for each paper
 * from index 0 upward until ControlPrint.getPaper returns null, then end. begin and end do nothing
 * unless overridden, and exportPaper receives the same file-name prefix each time along with the
 * paper's index.
 */
using System;

namespace Kingdee.BOS.NotePrinting.Ctrl.Print.IO
{
    /// <summary>
    /// 输出功能
    /// </summary>
    public abstract class AbstractExport
    {
        public virtual void begin(String fileNamePre, KDPrinter printer)
        { }

        public void export(String fileNamePre, KDPrinter printer)
        {
            begin(fileNamePre, printer);
            Control.ControlPrint ctrlPrint = printer.GetControlPrint();
            int i = 0;
            while (true)
            {
                UI.Component.Paper paper = ctrlPrint.getPaper(i);
                if (paper == null)
                {
                    break;
                }
                exportPaper(paper, fileNamePre, i);
                i++;
            }
            end();
        }

        protected abstract void exportPaper(UI.Component.Paper paper, String fileNamePre, int index);

        public virtual void end()
        {
        }
    }
}

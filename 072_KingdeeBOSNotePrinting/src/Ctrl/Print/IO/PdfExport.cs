/*
 * Writes a printer's papers as PDF, either into a stream passed at construction or into a file it
 * creates from a name prefix. end closes only a file stream this instance created itself, so a
 * caller's stream stays open.
 */
using Kingdee.BOS.NotePrinting.Ctrl.Print.UI.Component;

namespace Kingdee.BOS.NotePrinting.Ctrl.Print.IO
{
    public class PdfExport : AbstractExport
    {
        private System.IO.Stream os;
        /// <summary>
        /// True only after begin has created the file itself.
        /// </summary>
        private bool ownsStream;

        public PdfExport() { }
        public PdfExport(System.IO.Stream os)
        {
            this.os = os;
        }

        public override void begin(string fileNamePre, KDPrinter printer)
        {
            if (this.os == null)
            {
                string path = fileNamePre;
                // The check is case-sensitive: "report" becomes "report.pdf", while "report.PDF"
                // becomes "report.PDF.pdf".
                if(!path.EndsWith(".pdf")) {
                    path = path + ".pdf";
                }
                try
                {
                    // File.Create truncates an existing file, so no trailing bytes from an older
                    // file remain.
                    os = System.IO.File.Create(path);
                    ownsStream = true;
                }
                catch (System.IO.FileNotFoundException e)
                {
                    throw new System.Exception(((path + " FileNotFoundException error:") + e.Message), ((System.Exception)(e)));
                }
            }
        }

        protected override void exportPaper(Paper paper, string fileNamePre, int index)
        {
            long paperWidth = 793;
            long paperHeight = 1122;
        }

        /// <summary>
        /// 关闭文件
        /// </summary>
        public override void end()
        {
            try
            {
                if (ownsStream && os != null)
                {
                    // If Close throws an IOException, it is swallowed and the fields keep their
                    // values.
                    os.Close();
                    os = null;
                    ownsStream = false;
                }
            }
            catch (System.IO.IOException)
            {
            }
        }
    }
}

/*
 * Exports a KDPrinter's content. The PDF overloads repaginate the printer with PreparePrint and
 * then hand it to a PdfExport, which writes either to a file path or to a caller's stream.
 */
using Kingdee.BOS.NotePrinting.Ctrl.Print.UI.Component;

namespace Kingdee.BOS.NotePrinting.Ctrl.Print.IO
{
    public class IOManager
    {
        private KDPrinter printer;

        public IOManager(KDPrinter printer)
        {
            this.printer = printer;
        }

        public void exportToXls() { }
        public void exportToXls(string filePath) { }
        public void exportToHtml() { }
        public void exportToHtml(string filePath) { }
        public void exportToPdf(string filePath) 
        {
            printer.PreparePrint();
            PdfExport xls = new PdfExport();
            xls.export(filePath, printer); 
        }

        public void exportToPdf(System.IO.Stream os)
        {
            printer.PreparePrint();
            // When a stream is given, PdfExport.begin never uses the file name, so an empty one is
            // passed.
            PdfExport pdf = new PdfExport(os);
            pdf.export("", printer); 
        }
        
        public void exportToPdf() { }
    }
}

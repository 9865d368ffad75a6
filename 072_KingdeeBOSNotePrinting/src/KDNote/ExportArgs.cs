/*
 * Carries a sheet name and a PDF title as two public fields.
 */
namespace Kingdee.BOS.NotePrinting.KDNote
{
    public class ExportArgs
    {

        public string SheetName;

        public string PdfTitle;
    }
}

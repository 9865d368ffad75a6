// Kingdee.BOS.Web — plain stand-in for the note-printing export engine (a renderer): no print template renderer
// runs here, so no file is exported (an empty list, which the callers report as "nothing exported").
using System.Collections.Generic;
using Kingdee.BOS.Core.DynamicForm;
using Kingdee.BOS.Core.NotePrint;

namespace Kingdee.BOS.Web.Printing
{
    public class NoteExportService
    {
        public virtual List<string> GetExportFiles(IDynamicFormView view, List<PrintOperationItem> printItems, ExportFileType fileType, ExportType exportType)
        {
            return new List<string>();
        }
    }
}

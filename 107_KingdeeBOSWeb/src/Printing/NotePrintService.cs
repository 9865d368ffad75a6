// Kingdee.BOS.Web — plain stand-in for the note-printing engine (a renderer): no print template renderer runs
// here, so a print job gives no pages ({"pagesXaml": []}).
using System.Collections.Generic;
using Kingdee.BOS.Core.DynamicForm;
using Kingdee.BOS.Core.NotePrint;
using Kingdee.BOS.JSON;

namespace Kingdee.BOS.Web.Printing
{
    public class NotePrintService
    {
        public virtual JSONObject GetReportForMobile(IDynamicFormView view, List<PrintJob> printJobs, string operation)
        {
            JSONObject result = new JSONObject();
            result.Put("pagesXaml", new JSONArray());
            return result;
        }
    }
}

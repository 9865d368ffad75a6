/*
 * An error entry that names a report object by its type prompt and id joined by a space, such as
 * "Text t1".
 */
using Kingdee.BOS.NotePrinting.ReportOne.Common.Element;

namespace Kingdee.BOS.NotePrinting.ReportOne.Common.GUI.Property.Check
{
    public class ReportEleErrorInfo : ErrorInfo
    {
        public ReportEleErrorInfo(IReportObject ro)
            :base(ro.GetTypePrompt()+" "+ro.GetId())
        {
            
        }
    }
}

/*
 * A page is both a report object and a container, adding model resync on resize and string-keyed
 * extension properties.
 */
using Kingdee.BOS.NotePrinting.ReportOne.Common.Element;

namespace Kingdee.BOS.NotePrinting.ReportOne.Common.Model
{
    public interface IR1Page : IReportObject, IContainer
    {
        void SyncModelWhenResized(ReportModel model);

        void setExtendProperty(string key, object value);
        object getExtendProperty(string key);
    }
}

/*
 * Exposes a report UI's title setter and its ReportModel.
 */
namespace Kingdee.BOS.NotePrinting.ReportOne.Common.GUI
{
    public interface IReportUI
    {
        void setTitle(string title);

        ReportModel getModel();
    }
}

/*
 * Draws the report object given by setReportObject onto Graphics for a PageContainer.
 */
using System.Drawing;

namespace Kingdee.BOS.NotePrinting.ReportOne.Common.Renderer
{
    public interface IReportObjectRenderer
    {
        void setReportObject(Element.IReportObject obj);

		void draw(Graphics graphics, GUI.Core.PageContainer c);
    }
}

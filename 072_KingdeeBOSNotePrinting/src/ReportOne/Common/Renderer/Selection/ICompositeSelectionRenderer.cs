/*
 * Draws selection marks for one element path inside the composite object given by
 * setCompositeObject; isCurrent flags the current selection.
 */
using Kingdee.BOS.NotePrinting.ReportOne.Common.Element;
using Kingdee.BOS.NotePrinting.ReportOne.Common.Model.IO;
using System.Drawing;

namespace Kingdee.BOS.NotePrinting.ReportOne.Common.Renderer.Selection
{
	public interface ICompositeSelectionRenderer
    {
        void setCompositeObject(ICompositeObject co);

        void drawSelected(Graphics g, ElementPath elePath, bool isCurrent);
    }
}

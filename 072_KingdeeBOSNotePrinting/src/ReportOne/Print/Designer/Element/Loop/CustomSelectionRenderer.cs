/*
 * Keeps the composite object it is attached to as an AbstractReportObject, and in drawSelected
 * takes the last element of the selected path.
 */
namespace Kingdee.BOS.NotePrinting.ReportOne.Print.Designer.Element.Loop
{
	public class CustomSelectionRenderer : Kingdee.BOS.NotePrinting.ReportOne.Common.Renderer.Selection.ICompositeSelectionRenderer
	{
		private Kingdee.BOS.NotePrinting.ReportOne.Common.Element.AbstractReportObject _loopArea;

		public void setCompositeObject(Kingdee.BOS.NotePrinting.ReportOne.Common.Model.IO.ICompositeObject co)
		{
			// co is cast directly, so an object that is not an AbstractReportObject throws
			// InvalidCastException. CustomList passes itself here.
			_loopArea = (Kingdee.BOS.NotePrinting.ReportOne.Common.Element.AbstractReportObject)co;
		}

		public void drawSelected(System.Drawing.Graphics g, Kingdee.BOS.NotePrinting.ReportOne.Common.Element.ElementPath elePath, bool isCurrent)
		{
			Kingdee.BOS.NotePrinting.ReportOne.Common.Element.IElement ele = (Kingdee.BOS.NotePrinting.ReportOne.Common.Element.IElement)elePath.getLastPathComponent();
		}

		private int ext()
		{
			return 1;
		}
	}
}

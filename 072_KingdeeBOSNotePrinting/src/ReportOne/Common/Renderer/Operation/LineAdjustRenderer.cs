/*
 * Holds only a static dark-gray color and declares no methods.
 */
using System.Drawing;
using System.Windows.Forms;

namespace Kingdee.BOS.NotePrinting.ReportOne.Common.Renderer.Operation
{
	public class LineAdjustRenderer
	{
		static Color operColor = Color.DarkGray;
	}
}

/*
 * A panel that double-buffers its drawing and repaints itself whenever it is resized, which suits
 * the redrawn ruler.
 */
using System.Windows.Forms;

namespace Kingdee.BOS.NotePrinting.ReportOne.Common.GUI.Ruler
{
    /// <summary>
    ///标尺控件
    /// </summary>
    public class RulerPanel : Panel
    {
        public RulerPanel()
        {
            DoubleBuffered = true;
            ResizeRedraw = true;
        }
    }
}

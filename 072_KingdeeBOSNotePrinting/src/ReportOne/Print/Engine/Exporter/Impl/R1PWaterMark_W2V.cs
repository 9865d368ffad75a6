/*
 * Converts a watermark widget into a WaterMarkPainter built from the widget's ID and Option. All
 * setup happens in that constructor, so ExportSpecial copies nothing further.
 */
using Kingdee.BOS.NotePrinting.Ctrl.Print.UI.Component;
using Kingdee.BOS.NotePrinting.Framework;
using Kingdee.BOS.NotePrinting.ReportOne.Print.Engine.Widget;
using Kingdee.BOS.Core.NotePrint;

namespace Kingdee.BOS.NotePrinting.ReportOne.Print.Engine.Exporter.Impl
{
    /// <summary>
    /// </summary>
    /// <remarks></remarks>
    internal class R1PWaterMark_W2V : AR1PNode_W2V
    {
        /// <summary>
        /// </summary>
        /// <param name="node"></param>
        /// <returns></returns>
        /// <remarks></remarks>
        protected override IPainter CreateViewt(IPrintWidget node)
        {
            var wordMark = node as PWWaterMark;
            // A node that is not a PWWaterMark gets no painter, and null is returned to the
            // caller.
            if (wordMark == null) return null;
            return new WaterMarkPainter(wordMark.ID, wordMark.Option);
        }

        /// <summary>
        /// </summary>
        /// <param name="widget"></param>
        /// <param name="view"></param>
        /// <remarks></remarks>
        protected override void ExportSpecial(IPrintWidget widget, IPainter view)
        {
        }
    }
}

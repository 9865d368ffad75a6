/*
 * Declares a paintable node of a print page. Painters form a tree through addPainter,
 * removePainter, setParent and getParent. Each has float bounds that can be set whole or by
 * location, plus a Style, a Layer, a background and an IRender for its text. painting draws the
 * node onto a Graphics with a PainterInfo. Each painter carries note page flags and indexes:
 * first, last, current and overall.
 */
using Kingdee.BOS.Log;
using Kingdee.BOS.NotePrinting.ZENTEDEX.Render;
using Kingdee.BOS.NotePrinting.ZENTEDEX.Render.R1Print;
using Kingdee.BOS.NotePrinting.ZENTEDEX.Style;
using Kingdee.BOS.NotePrinting.ReportOne.Common.Element.Properties;
using Kingdee.BOS.NotePrinting.ReportOne.Print.Common;
using Kingdee.BOS.NotePrinting.ReportOne.Print.Engine.FontMeasurer;
using Kingdee.BOS.NotePrinting.ReportOne.Print.Engine.View;
using Kingdee.BOS.NotePrinting.Ctrl.Print.Config;
using Kingdee.BOS.NotePrinting.Ctrl.Print.UI.View;
using Kingdee.BOS.NotePrinting.Framework.Config;
using Kingdee.BOS.NotePrinting.Resources;
using Kingdee.BOS.NotePrinting.Util;
using Kingdee.BOS.Util;
using System;
using System.Collections;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Drawing.Text;
using System.Text.RegularExpressions;

namespace Kingdee.BOS.NotePrinting.Ctrl.Print.UI.Component
{
    /// <summary>
    /// A paintable item of a print page: bounds, style, layer, parent and children, and how it paints itself.
    /// </summary>
    public interface IPainter
    {
        int AllNotePageIdx { get; set; }
        string ControlKey { get; set; }
        int CurPrintInstanceNotePageIdx { get; set; }
        Color GetBackGround();
        bool IsFirstNotePage { get; set; }
        bool IsHorizontalFill { get; set; }
        bool IsLastNotePage { get; set; }
        bool IsUseStretchInPdfExport { get; set; }
        bool IsVerticalFill { get; set; }
        int Layer { get; set; }
        ParentBorderProperty ParentBorderProperty { get; set; }
        IRender Render { get; set; }
        Style Style { get; set; }
        string TemplateId { get; set; }
        void addPainter(IPainter painter);
        float getHeight();
        /// <summary>
        /// Bounds are a RectangleF, while IRender.DrawText takes an integer Rectangle, so bounds
        /// need converting, for example with Rectangle.Round, before they are passed to the render.
        /// </summary>
        RectangleF getPainterBounds();
        PointF getPainterLocation();
        IPainter getParent();
        float getWidth();
        float getX();
        float getY();
        bool isBlackWhite();
        bool isEditable();
        /// <summary>
        /// PainterInfo is the same type that IPrintJob.GetPrintPainterInfo returns.
        /// </summary>
        void painting(Graphics g, PainterInfo info);
        void removePainter(IPainter painter);
        void setBackGround(Color color);
        void setPainterBounds(float x, float y, float width, float height);
        void setPainterExtend(float extend);
        void setPainterLocation(float x, float y);
        void setParent(IPainter parent);
    }
}

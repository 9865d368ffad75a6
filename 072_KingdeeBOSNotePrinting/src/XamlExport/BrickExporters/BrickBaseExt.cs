/*
 * Extension methods that, for a printing brick, return the bricks nested inside it and the offset
 * at which those nested bricks sit. A caller walking the brick tree uses them to reach children
 * and place them. Both methods test the runtime type in order, and the first match wins.
 */
using DevExpress.XtraPrinting;
using System.Collections.Generic;
using System.Drawing;

namespace Kingdee.BOS.NotePrinting.XamlExport.BrickExporters
{
    [System.Obsolete("废弃，请使用Kingdee.BOS.NotePrinting.Util.DevContorlExtension")]
    public static class BrickBaseExt
    {
        public static PointF InnerBrickListOffset(this BrickBase brick)
        {
            if (brick is CompositeBrick)
            {
                return (brick as CompositeBrick).Offset;
            }

            if (brick is BrickContainer)
            {
                var container = (BrickContainer)brick;
                // The child's own location is cancelled and BrickOffsetY is added, so a child at
                // (5, 10) with BrickOffsetY 30 gives the offset (-5, 20).
                return new PointF(-container.Brick.Location.X, container.BrickOffsetY - container.Brick.Location.Y);
            }

            return PointF.Empty;
        }

        public static IList<Brick> InnerBrickList(this BrickBase brick)
        {
            if (brick is Page)
            {
                return (brick as Page).InnerBricks;
            }

            if (brick is CompositeBrick)
            {
                return (brick as CompositeBrick).InnerBricks;
            }

            if (brick is BrickContainerBase)
            {
                var container = (BrickContainerBase)brick;
                // The single contained brick is wrapped in a new one-item list, so changing this
                // list does not change the container.
                return new List<Brick> { container.Brick };
            }

            if (brick is Brick)
            {
                return (brick as Brick).Bricks;
            }

            // Unmatched types get an empty list rather than null, so callers can iterate the
            // result directly.
            return new List<Brick>();
        }
    }
}

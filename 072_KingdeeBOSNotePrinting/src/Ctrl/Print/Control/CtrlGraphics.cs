/*
 * Graphics helpers that return the Graphics passed in, so callers keep drawing on the same object.
 * A null input gives null.
 */
using System.Drawing;


namespace Kingdee.BOS.NotePrinting.Ctrl.Print.Control
{
    public class CtrlGraphics
    {
        public static Graphics createGraphics(Graphics g)
        {
            if (g == null)
            {
                return null;
            }

            return g;
        }

        public static Graphics createGraphics(Graphics g, float x, float y, float width, float height, float extend)
        {
            return g;
        }

        public static Graphics createPreviewLineGraphics(Graphics g)
        {
            return g;
        }
    }
}

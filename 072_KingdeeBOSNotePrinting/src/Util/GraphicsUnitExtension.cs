using System.Drawing;
using DevExpress.XtraPrinting;

namespace Kingdee.BOS.NotePrinting.Util
{
    /// <summary>
    /// Converts a length between graphics units (e.g. pixels to points), as the font measurers call
    /// it on a float.
    /// </summary>
    internal static class GraphicsUnitExtension
    {
        public static float Convert(this float value, GraphicsUnit fromUnit, GraphicsUnit toUnit)
        {
            return GraphicsUnitConverter.Convert(value, fromUnit, toUnit);
        }
    }
}

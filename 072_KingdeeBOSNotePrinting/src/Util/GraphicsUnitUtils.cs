/*
 * Thin wrappers over the DevExpress unit converter that rescale a value or a size between two DPI
 * values. The GraphicsUnit overload first maps each unit to its DPI through GraphicsDpi.UnitToDpi.
 */
using DevExpress.XtraPrinting;
using System;
using System.Drawing;
using System.Text;

namespace Kingdee.BOS.NotePrinting.Util
{
    internal static class GraphicsUnitUtils
    {
        public static float Convert(float val, GraphicsUnit fromUnit, GraphicsUnit toUnit)
        {
            return GraphicsUnitConverter.Convert(val, GraphicsDpi.UnitToDpi(fromUnit), GraphicsDpi.UnitToDpi(toUnit));
        }

        public static float ConvertByDpi(float val, float fromDpi, float toDpi)
        {
            return GraphicsUnitConverter.Convert(val, fromDpi, toDpi);
        }

        public static SizeF Convert(SizeF srcSize, float fromDpi, float toDpi)
        {
            return GraphicsUnitConverter.Convert(srcSize, fromDpi, toDpi);
        }
    }
}

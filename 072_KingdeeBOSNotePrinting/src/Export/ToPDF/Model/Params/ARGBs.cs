/*
 * Shared colors: Black is opaque black, alpha 255 with zero channels.
 */
namespace Kingdee.BOS.NotePrinting.Export.ToPDF.Model.Params
{
    internal static class ARGBs
    {
        public static ARGB Black = new ARGB(255, 0, 0, 0);
    }
}

/*
 * Holds one color as four int channels, alpha first, with no range check. ToString joins them as
 * "alpha,red,green,blue", so opaque black prints "255,0,0,0".
 */
namespace Kingdee.BOS.NotePrinting.Export.ToPDF.Model
{
    internal struct ARGB
    {
        public int Alpha { get; set; }
        public int Red { get; set; }
        public int Green { get; set; }
        public int Blue { get; set; }
        public ARGB(int alpha, int red, int green, int blue)
        {
            Alpha = alpha;
            Red = red;
            Green = green;
            Blue = blue;
        }
        public override string ToString()
        {
            return string.Format("{0},{1},{2},{3}", Alpha.ToString(), Red.ToString(), Green.ToString(), Blue.ToString());
        }
    }
}
